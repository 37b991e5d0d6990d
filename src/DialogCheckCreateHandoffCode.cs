/*
 * Yes/no dialog. Yes only starts HandoffCodeConnector.StartCreateHandoffCode and leaves this
 * dialog open. No just closes it.
 */
using UnityEngine;

public class DialogCheckCreateHandoffCode : DialogBase
{
	/// <summary>
	/// 引き継ぎコードを生成する
	/// </summary>
	public void PushYes ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		HandoffCodeConnector.StartCreateHandoffCode ();
	}


	/// <summary>
	/// どこにも行かない
	/// </summary>
	public void PushNo ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		// ダイアログを閉じる
		CloseDialog ();
	}
}
