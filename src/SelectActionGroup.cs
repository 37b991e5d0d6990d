/*
 * One button either releases the selected permanent group or confirms the selected temporary
 * group. The static instance set in AwakeProcess lets SetIcon swap the icon to match the selection
 * and hide the button for any part that is not a group.
 */
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using jp.co.lanvivia.physics.craft.define;
/// <summary>
/// 選択物のグループ解除又はグループ化する機能
/// </summary>
public class SelectActionGroup : SelectActionBase
{
	private static SelectActionGroup m_Instance;
	//	アイコン画像
	[SerializeField]
	private Sprite m_GroupIcon;
	//	アイコン画像
	[SerializeField]
	private Sprite m_ReleaseIcon;

	protected override void AwakeProcess ()
	{
		base.AwakeProcess ();
		m_Instance = this;
	}

	/// <param name="_eventData">event data param</param>
	protected override void PointerUp( PointerEventData _eventData )
	{
		base.PointerUp( _eventData );
		// With nothing selected, the release does nothing beyond the base handling.
		if( ! SelectCursor.IsSelect() )
		{
			return ;
		}
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		CraftParts parts = SelectCursor.GetSelectParts();
		if( parts.CompareTag(Tag.TAG_GROUP) )
		{
			PartsManager.ReleaseGroupParts();
		}
		else if( parts.CompareTag(Tag.TAG_GROUP_TEMP) )
		{
			PartsManager.SetGroupParts();
		}
	}
	/// <summary>
	/// Does nothing before an instance has woken or while nothing is selected, leaving the button
	/// as it was.
	/// </summary>
	public static void SetIcon()
	{
		if( m_Instance == null )
		{
			return ;
		}
		if( ! SelectCursor.IsSelect() )
		{
			return ;
		}
		CraftParts parts = SelectCursor.GetSelectParts();
		if( parts.CompareTag(Tag.TAG_GROUP) )
		{
			m_Instance.m_Image.sprite = m_Instance.m_ReleaseIcon;
			m_Instance.gameObject.SetActive( true );
		}
		else if( parts.CompareTag(Tag.TAG_GROUP_TEMP) )
		{
			m_Instance.m_Image.sprite = m_Instance.m_GroupIcon;
			m_Instance.gameObject.SetActive( true );
		}
		else
		{
			// Any other tag hides the button.
			m_Instance.gameObject.SetActive( false );
		}
	}
}
