/*
 * Dialog for switching a craft from public to private. The private button calls
 * CraftInformationConnecter.StartCloseCraftData only when the slot's PublicFlag is set. Cancel
 * closes the dialog.
 */
using UnityEngine;


/// <summary>
/// 公開状態遷移ダイアログ（公開→非公開）
/// </summary>
public class DialogCheckPrivate : DialogBase
{

	/// <summary>
	/// 機体データ非公開（非公開にするを選択時）
	/// </summary>
	public void PushPrivate ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		if( false == SceneStraideData.SlotData.PublicFlag )
		{
			return;
		}

		CraftInformationConnecter.StartCloseCraftData ();
	}


	/// <summary>
	/// 機体データのその他（やめるを選択時）
	/// </summary>
	public void PushCansel ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		// ダイアログを閉じる
		CloseDialog ();
	}
}
