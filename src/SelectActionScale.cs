/*
 * Scales the selected part along x and y while this button is dragged. The press point is stored,
 * the first drag event records a start point, and each later event multiplies each axis by one
 * plus half the pointer's world movement. The sign of the change depends on which side of the
 * press point the part lies. A history entry is written on release only after a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 選択物の拡大
/// </summary>
public class SelectActionScale : SelectActionBase
{
	private Vector3 m_PrevPos = Vector3.zero;
	private Vector3 m_DownPos = Vector3.zero;

	/// <param name="_eventData">event data param</param>
	protected override void PointerDown( PointerEventData _eventData )
	{
		base.PointerDown( _eventData );
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		// Converted with the main camera; per axis, it decides whether the movement grows or
		// shrinks the part.
		m_DownPos = Camera.main.ScreenToWorldPoint( _eventData.position );
	}
	/// <param name="_eventData">event data param</param>
	protected override void PointerDrag( PointerEventData _eventData )
	{
		base.PointerDrag( _eventData );
		if( ! SelectCursor.IsSelect() )
		{
			return ;
		}
		if( ! m_IsDrag )
		{
			m_PrevPos = m_UICamera.ScreenToWorldPoint( _eventData.position );
			m_IsDrag = true;
		}
		else
		{
			CraftParts parts = SelectCursor.GetSelectParts();
			if( parts == null )
			{
				return ;
			}
			Vector3 pos = m_UICamera.ScreenToWorldPoint( _eventData.position );
			// Example: pointer moves 0.2 units right with the part left of the press point: diff.x
			// is -0.1, flipped to 0.1, so x scale is multiplied by 1.1; with the part to the right
			// it is multiplied by 0.9.
			Vector3 diff = ( m_PrevPos - pos ) / 2;
			float diffX = diff.x;
			float diffY = diff.y;

			Vector3 vec = parts.transform.position;
			if( vec.x < m_DownPos.x )
			{
				diffX = -diffX;
			}
			if( vec.y < m_DownPos.y )
			{
				diffY = -diffY;
			}
			float x, y;
			x = parts.transform.localScale.x * ( diffX + 1 );
			y = parts.transform.localScale.y * ( diffY + 1 );
			// z scale is always set to 1.
			parts.transform.localScale = new Vector3( x, y, 1 );
			// Only the frame line is rebuilt; the select collider path is not refreshed here.
			parts.UpDateFrameLine();
			SelectCursor.Reselect();
			m_PrevPos = pos;
		}
	}
	/// <param name="_eventData">event data param</param>
	protected override void PointerUp( PointerEventData _eventData )
	{
		base.PointerUp( _eventData );
		if( m_IsDrag )
		{
			HistoryManager.SetHistorys( SelectCursor.GetSelectParts().GetDeployDataList() );
		}
	}
}
