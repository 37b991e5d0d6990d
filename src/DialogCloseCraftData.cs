using UnityEngine;


/// <summary>
/// 非公開機体説明ダイアログ
/// </summary>
public class DialogCloseCraftData : DialogBase
{
	/// <summary>
	/// とじるを押下
	/// </summary>
	public void PushClose ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		// ダイアログを閉じる
		CloseDialog ();
	}

}
