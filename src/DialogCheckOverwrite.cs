/*
 * Overwrite confirmation that shows the selected save slot number and, on Yes, starts
 * CraftDataConnectLoader.StartUploadCraftData. SetNextConnectParam supplies the public flag and
 * callbacks. If it was not called, both callbacks are null and m_IsPublic keeps its Inspector
 * value. Yes does not close the dialog itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogCheckOverwrite : DialogBase
{

	[SerializeField]
	private Text m_SlotNo;
	[SerializeField]
	private bool m_IsPublic;

	private System.Action m_SuccessfulAfter;
	private System.Action m_FailAfter;

	protected override void Init ()
	{
		base.Init ();
		int id = SceneStraideData.SelectSaveSlotID;
		// Pads the id to three digits by hand: 7 gives 007, 42 gives 042, and 123 stays 123.
		if ( id < 10 ) {
			m_SlotNo.text = "(スロット番号00" + id.ToString () + ")";
		} else if ( id < 100 ) {
			m_SlotNo.text = "(スロット番号0" + id.ToString () + ")";
		} else {
			m_SlotNo.text = "(スロット番号" + id.ToString () + ")";
		}
	}


	public void PushYes ()
	{
		SoundManager.PlaySE ( SoundManager.SEDATA.SE_BUTTON );

		CraftDataConnectLoader.StartUploadCraftData ( m_IsPublic, m_SuccessfulAfter, m_FailAfter );
	}


	public void PushNo ()
	{
		SoundManager.PlaySE ( SoundManager.SEDATA.SE_BUTTON );
		// ダイアログを閉じる
		CloseDialog ();
	}

	/// <summary>
	/// 次の接続でパラメータを指定する
	/// </summary>
	/// <param name="_public">公開するかどうか</param>
	/// <param name="_successfulAfter">成功後</param>
	/// <param name="_failAfter">失敗後</param>
	public void SetNextConnectParam( bool _public,  System.Action _successfulAfter, System.Action _failAfter )
	{
		m_IsPublic = _public;
		m_SuccessfulAfter = _successfulAfter;
		m_FailAfter = _failAfter;
	}
}
