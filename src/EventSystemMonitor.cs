/*
 * Caches the current EventSystem in a static field on first use, then toggles or reports the
 * active state of that object. Both methods give up quietly while no current EventSystem exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;							// イベントシステム使用

public class EventSystemMonitor
{
	private static	EventSystem	m_EventSystem = null;		// イベントマネージャ
	
	public static void SetActive( bool _flag )
	{
		if( m_EventSystem == null )
		{
			if( EventSystem.current == null )
			{
				return;
			}
			
			m_EventSystem	= EventSystem.current;
		}
		// Once cached, the reference still reaches the object after it has been deactivated, so
		// SetActive(true) can turn it back on.
		m_EventSystem.gameObject.SetActive( _flag );
	}
	
	public static bool IsActive()
	{
		if( m_EventSystem == null )
		{
			if( EventSystem.current == null )
			{
				return false;
			}
			
			m_EventSystem	= EventSystem.current;
		}
		
		return m_EventSystem.IsActive();
	}
}
