/*
 * Dialog for leaving craft mode, with three choices. Not saving fades out, resets history, sets
 * the next menu page to CRAFT and the play mode to MENU, then loads 01_MainMenu. Saving captures
 * small and large thumbnails, saves the parts list locally with them, frees the textures and
 * uploads as non-public. Only the upload's success callback sets the menu state and fades to the
 * main menu. Cancel only closes the dialog.
 */
using UnityEngine;

public class DialogCheckReturn : DialogBase
{
    /// <summary>
    /// メインメニューに戻る
    /// </summary>
    private void GotoMainMenu()
    {
        // フェードアウト時に履歴の破棄とメニューシーンに移動させる処理を実行する
        FadeManager.StartFadeOut(()=>
        {
            // 履歴の破棄
	        HistoryManager.ResetHistory();
            // メニューの機体作成ページに戻す
            SceneStraideData.NextMenuPage = jp.co.lanvivia.physics.craft.define.MENU_PAGE.CRAFT;
	        // 機体作成モードから出たことにする
        	jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode = jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.MENU;
            // シーンの移動
            UnityEngine.SceneManagement.SceneManager.LoadScene("01_MainMenu");
        });
    }

    /// <summary>
    /// 保存して戻る
    /// </summary>
	public void PushSaveReturn()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// SortPartsToCapture runs before both captures and SortParts right after them, the same
		// pairing used in DialogCheckSave and DialogCheckUpload.
		Texture2D texSmall = null;
		Texture2D texLarge = null;
		// サムネイルの取得
		jp.co.lanvivia.physics.craft.PartsManager.SortPartsToCapture();
        CaptureManager.GetCaptureSmall(out texSmall);
        CaptureManager.GetCaptureLarge(out texLarge);
		jp.co.lanvivia.physics.craft.PartsManager.SortParts();
		// アップロードに必要な情報を取得
		jp.co.lanvivia.physics.craft.ThumbnailData thumbSmall = new jp.co.lanvivia.physics.craft.ThumbnailData ( texSmall.EncodeToPNG (), texSmall.width, texSmall.height );
		jp.co.lanvivia.physics.craft.ThumbnailData thumbLarge = new jp.co.lanvivia.physics.craft.ThumbnailData ( texLarge.EncodeToPNG (), texLarge.width, texLarge.height );
		// 機体データの保存
		jp.co.lanvivia.physics.craft.PartsManager.SavePartsList ( thumbSmall, thumbLarge );

		// 解放
		Destroy ( texSmall );
		// The textures are no longer needed once EncodeToPNG has copied their pixels into the byte
		// arrays held by the ThumbnailData objects.
		Destroy ( texLarge );
        
		// The failure callback is null, so a failed upload neither closes this dialog nor changes
		// scene. Unlike GotoMainMenu, this path does not call HistoryManager.ResetHistory.
		CraftDataConnectLoader.StartUploadCraftData (false, new System.Action ( () => {
        	SceneStraideData.NextMenuPage = jp.co.lanvivia.physics.craft.define.MENU_PAGE.CRAFT;
        	jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode = jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.MENU;
            FadeManager.StartFadeOut(() =>
            {
		        jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode = jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.MENU;
                UnityEngine.SceneManagement.SceneManager.LoadScene("01_MainMenu");
            });
        } ), null);
	}

	/// <summary>
	/// 保存しないで戻る
	/// </summary>
	public void PushNotSaveReturn()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
        
        GotoMainMenu();
	}


	/// <summary>
	/// どこにも行かない
	/// </summary>
	public void PushCancel ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// ダイアログが開いているので、画面のタップは無効にしておく
		EventSystemMonitor.SetActive ( false );


		// ダイアログを閉じる
		CloseDialog ();
	}

}
