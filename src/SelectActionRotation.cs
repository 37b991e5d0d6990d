/*
 * Rotates the selected part continuously while this button is dragged. Each drag event turns the
 * pointer delta into degrees, delta times m_Speed times 10, and picks signs by the quadrant of the
 * pointer relative to the selection cursor, so circling the cursor turns the part. A history entry
 * is written on release only after a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 選択物の回転
/// </summary>
public class SelectActionRotation : SelectActionBase
{
	//	スライドした際の角度上昇速度
	private float m_Speed = 0.05f;

	/// <param name="_eventData">event data param</param>
	protected override void PointerDown( PointerEventData _eventData )
	{
		base.PointerDown( _eventData );
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
	}
	/// <param name="_eventData">event data param</param>
	protected override void PointerDrag( PointerEventData _eventData )
	{
		base.PointerDrag( _eventData );
		if( ! SelectCursor.IsSelect() )
		{
			return ;
		}
		m_IsDrag = true;

		Vector3 pos = m_UICamera.ScreenToWorldPoint( _eventData.position );
		float angleZ = 0;
		float diffAngleX, diffAngleY;
		diffAngleX = _eventData.delta.x * m_Speed * 10;
		diffAngleY = _eventData.delta.y * m_Speed * 10;
		Vector3 cursorPos = SelectCursor.GetTransform().position;
		// Example: pointer above-left of the cursor, dragged 10 pixels left with no vertical
		// movement: diffAngleX is -5, so angleZ is 5 and the part turns 5 degrees
		// counter-clockwise.
		if( cursorPos.x > pos.x )
		{
			if( cursorPos.y < pos.y )
			{
				angleZ = -diffAngleY - diffAngleX;
			}
			else
			{
				angleZ = -diffAngleY + diffAngleX;
			}
		}
		else
		{
			if( cursorPos.y < pos.y )
			{
				angleZ = diffAngleY - diffAngleX;
			}
			else
			{
				angleZ = diffAngleY + diffAngleX;
			}
		}
		// Applied as a delta about the part's own z axis, so turns accumulate.
		SelectCursor.GetSelectParts().transform.Rotate( 0, 0, angleZ, Space.Self );
		SelectCursor.Reselect();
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
