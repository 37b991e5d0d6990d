/*
 * Rotates the selected part like SelectActionRotation, but in 15-degree steps. Drag angle collects
 * in m_NowRotZ, which PointerDown resets to zero. Once the collected angle reaches 15 in either
 * direction, the part turns one step and is snapped to a multiple of 15. A history entry is
 * written on release only after a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 選択物の回転
/// </summary>
public class SelectActionRotation15 : SelectActionBase
{
	//	スライドした際の角度上昇速度
	private float m_Speed = 0.05f;
	//	現在角度
	private float m_NowRotZ;

	/// <param name="_eventData">event data param</param>
	protected override void PointerDown( PointerEventData _eventData )
	{
		base.PointerDown( _eventData );
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		m_NowRotZ = 0;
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
		// Example: m_NowRotZ 10 and angleZ 6 give areaZ 16, which passes 15; a part at 32 degrees
		// goes to 47, m_NowRotZ becomes 47 % 15 = 2, and the part is set to 45 degrees.
		float areaZ = angleZ + m_NowRotZ;
		m_NowRotZ += angleZ;
		if( Mathf.Abs( areaZ ) >= 15 )
		{
			float rotZ = SelectCursor.GetSelectParts().transform.localRotation.eulerAngles.z;
			rotZ += areaZ > 0 ? 15 : -15;
			// After a step, m_NowRotZ holds the part angle's remainder, not the leftover drag, and
			// this carries into the next step.
			m_NowRotZ = rotZ % 15;
			SelectCursor.GetSelectParts().transform.localRotation = Quaternion.Euler( 0, 0, rotZ - m_NowRotZ );
			SelectCursor.Reselect();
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
