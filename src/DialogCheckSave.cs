/*
 * Save confirmation that captures small and large thumbnails in Init and shows the small one in
 * m_CaptureImage. Save encodes both to PNG and saves the parts list locally, then runs the NG-word
 * check. Only if that check passes does it upload as non-public and open a common message dialog
 * whose callback clears HistoryManager.IsEdited. Cancel closes the dialog and reopens settings.
 * The textures live until DestroyProcess, so Save can be pressed more than once.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogCheckSave : DialogBase
{
	[SerializeField]
	private Image	m_CaptureImage;

	private Texture2D m_TextureSmall;
	private Texture2D m_TextureLarge;

	protected override void Init ()
	{
		base.Init ();

		// 表示用画像の取得
		jp.co.lanvivia.physics.craft.PartsManager.SortPartsToCapture ();
		// The small capture is also shown in m_CaptureImage. Both textures are owned by this
		// dialog and destroyed in DestroyProcess.
		CaptureManager.GetCaptureSmall ( out m_TextureSmall, m_CaptureImage );
		CaptureManager.GetCaptureLarge ( out m_TextureLarge );
		jp.co.lanvivia.physics.craft.PartsManager.SortParts ();
	}

	/// <summary>
	/// 機体の保存（はいを選択時）
	/// </summary>
	public void PushSave()
	{
        SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// アップロードに必要な情報を取得
		jp.co.lanvivia.physics.craft.ThumbnailData thumbSmall = new jp.co.lanvivia.physics.craft.ThumbnailData ( m_TextureSmall.EncodeToPNG (), m_TextureSmall.width, m_TextureSmall.height );
		jp.co.lanvivia.physics.craft.ThumbnailData thumbLarge = new jp.co.lanvivia.physics.craft.ThumbnailData ( m_TextureLarge.EncodeToPNG (), m_TextureLarge.width, m_TextureLarge.height );
		// 機体データの保存
		jp.co.lanvivia.physics.craft.PartsManager.SavePartsList ( thumbSmall, thumbLarge );

		// NGワードのチェック
		System.Action f_checkOkAction = () => {
			// データベース（リモート）にデータを送信
			CraftDataConnectLoader.StartUploadCraftData (false, () => {
				DialogManager.StartDialogCommon( "保存しました", () => {
					HistoryManager.IsEdited = false;
				}, "とじる", null, null, null, null );
			}, null );
		};
		CraftDataConnectLoader.StartCheckNgword ( f_checkOkAction );
	}


	/// <summary>
	/// 機体の保存をキャンセル
	/// </summary>
	public void PushCancel()
	{
        SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// ダイアログが開いているので、画面のタップは無効にしておく
		EventSystemMonitor.SetActive ( false );


		// ダイアログを閉じる
		CloseDialog ();
		DialogManager.StartSettings ();
	}


	protected override void DestroyProcess ()
	{
		base.DestroyProcess ();
		// 解放
		Destroy ( m_TextureSmall );
		Destroy ( m_TextureLarge );
	}
}
