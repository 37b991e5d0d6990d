/*
 * Upload confirmation whose Yes button works only once m_CaptureImage has a sprite. In menu mode
 * the thumbnail comes from SceneStraideData.SlotData.Thumbnail, which a coroutine polls every
 * frame until it exists or loading is cancelled. In craft mode it is captured from the parts in
 * Init. In craft mode, Yes removes the held dialog and runs the NG-word check before opening the
 * step-upload dialog. In menu mode it marks this dialog as held and opens the step-upload dialog
 * directly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogCheckUpload : DialogBase
{
	[SerializeField]
	private Image m_CaptureImage;
	[SerializeField]
	private Button m_ButtonUpload;
	[SerializeField]
	private Text m_ButtonUploadText;

	private Texture2D	m_Texture;
	/// <summary>
	/// Starts true so the first menu-mode Init loads the thumbnail. It is cleared when loading
	/// finishes or the dialog closes, and the cleared flag also ends a pending LoadThumbnail loop.
	/// </summary>
	private bool m_IsLoadThumbnail = true;
	private bool m_IsGotoUpload;

	protected override void Init ()
	{
		base.Init ();

		// メニューシーンから呼んだ場合
		if ( jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode == jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.MENU )
		{
			if ( m_IsLoadThumbnail )
			{
				StartCoroutine ( this.LoadThumbnail () );
			}
		}
		else
		{
			// 表示用画像の取得
			jp.co.lanvivia.physics.craft.PartsManager.SortPartsToCapture ();
	        CaptureManager.GetCaptureSmall ( out m_Texture, m_CaptureImage );
			jp.co.lanvivia.physics.craft.PartsManager.SortParts ();
		}

		// Also runs at once, so in menu mode the button starts dimmed unless a sprite is already
		// set. LoadThumbnail checks again when it finishes.
		CheckGotoUpload ();
	}

	private IEnumerator LoadThumbnail ()
	{
		while ( null == SceneStraideData.SlotData.Thumbnail )
		{
			if ( false == m_IsLoadThumbnail )
			{
				yield break;
			}

			yield return null;
		}

		SceneStraideData.SlotData.Thumbnail.LoadCaptureImage ( out m_Texture, m_CaptureImage );
		m_IsLoadThumbnail = false;

		CheckGotoUpload ();
	}

	private void CheckGotoUpload ()
	{
		
		if ( null != m_CaptureImage.sprite )
		{
			// Uボタンの色を明るくする
			m_ButtonUpload.targetGraphic.color = new Color ( 1.0f, 0.5f, 1.0f, 0.5f );
			m_ButtonUploadText.color = Color.white;
			m_IsGotoUpload = true;
		}
		else
		{
			// Uボタンの色を暗くする
			m_ButtonUpload.targetGraphic.color = new Color ( 0.5f, 0.5f, 0.5f, 0.5f );
			m_ButtonUploadText.color = new Color ( 1.0f, 1.0f, 1.0f, 0.25f );
			m_IsGotoUpload = false;
		}
	}


    /// <summary>
    /// 公開処理へ進む（機体段階公開確認ダイアログを開く）
    /// </summary>
	public void PushYes ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		if ( false == m_IsGotoUpload )
		{
			return;
		}

		// 【機体作成】
		if ( jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode == jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.CRAFT )
		{
			DialogManager.RemoveHoldDialog ();

			CraftDataConnectLoader.StartCheckNgword ( () => {
				DialogManager.StartDialogStepUpload ();
			} );
		}
		// 【メニューシーン】
		else
		{
            // With IsClosedHold set, a later close keeps this object and its texture. On ReInit,
            // m_IsLoadThumbnail is already false, so Init does not load the thumbnail again.
            IsClosedHold = true;

		    DialogManager.StartDialogStepUpload ();
		}
    }
	

	public void PushNo ()
	{
        SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

        // ダイアログを閉じる
		CloseDialog ();
	}

    protected override void ClosedProcess()
    {
        base.ClosedProcess();
        m_IsLoadThumbnail = false;
    }

    protected override void DestroyProcess ()
	{
		base.DestroyProcess ();
		// テクスチャの解放
		if( null != m_Texture )
		{
			Destroy ( m_Texture );
		}
	}
}
