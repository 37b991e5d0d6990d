/*
 * Confirmation dialog for deleting every part. Both buttons play the button sound, call
 * EventSystemMonitor.SetActive(false), close the dialog and reopen settings with
 * DialogManager.StartSettings. Only PushDelete calls PartsManager.AllDeleteParts first.
 */
using UnityEngine;


/// <summary>
/// 機体削除確認ダイアログ
/// </summary>
public class DialogCheckAllDelete : DialogBase
{
	/// <summary>
	/// 機体の全削除（削除選択時）
	/// </summary>
	public void PushDelete ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// パーツ一括削除
		jp.co.lanvivia.physics.craft.PartsManager.AllDeleteParts();

		// ダイアログが開いているので、画面のタップは無効にしておく
		EventSystemMonitor.SetActive ( false );

		CloseDialog ();
		DialogManager.StartSettings ();
	}


	/// <summary>
	/// 機体の削除をキャンセル
	/// </summary>
	public void PushCancel ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// ダイアログが開いているので、画面のタップは無効にしておく
		EventSystemMonitor.SetActive ( false );

		CloseDialog ();
		DialogManager.StartSettings ();
	}

}
