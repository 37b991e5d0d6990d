/*
 * On release, plays the button sound and opens the parameter panel through CraftModeUIManager,
 * whether or not a part is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 選択物のオプション設定
/// </summary>
public class SelectActionOption : SelectActionBase
{
	protected override void AwakeProcess ()
	{
		base.AwakeProcess ();
	}
	/// <param name="_eventData">event data param</param>
	protected override void PointerUp( PointerEventData _eventData )
	{
		base.PointerUp( _eventData );
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		CraftModeUIManager.OpenParams();
	}
}
