/*
 * Lets the player select and drag a placed part through its select collider. m_PointerID is
 * static, so the first pointer to press any part is tracked until it lifts and all other pointers
 * are ignored. A press selects the part, a drag moves it by the pointer's world-space movement,
 * and a release writes a history entry only if the part was dragged.
 */
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 配置パーツに触れた際の制御
/// </summary>
public class PartsTouchEvent : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	//	マルチタッチ制御のための変数
	private static int m_PointerID = -1;

	public Camera m_GameCamera;
	public CraftParts m_CraftParts;

	private bool m_IsDrag;
	private Vector3 m_PrevPos = Vector3.zero;


	void Start()
	{
		m_GameCamera = Camera.main;
	}

	void Update()
	{
	}
	/// <summary>
	/// タッチ
	/// </summary>
	/// <param name="_eventData">event data param</param>
	public void OnPointerDown(PointerEventData _eventData)
	{
		// Presses are ignored while a multiple-selection drag is running.
		if( MultipleSelectManager.IsDrag )
		{
			return ;
		}
		//	マルチタッチを制御
		if( m_PointerID < 0 )
		{
			m_PointerID = _eventData.pointerId;
		}
		else
		{
			return ;
		}
		// An already selected part only marks the cursor as pushed, with no sound, sorting or
		// re-selection.
		if( SelectCursor.IsSelect( m_CraftParts ) )
		{
			SelectCursor.IsPush = true;
			return ;
		}
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		PartsManager.SortParts();
		PartsManager.SelectParts( m_CraftParts );
		SelectCursor.IsPush = true;
	}
	/// <summary>
	/// ドラッグ状態
	/// </summary>
	/// <param name="_eventData">event data param</param>
	public void OnDrag( PointerEventData _eventData )
	{
		if( m_PointerID != _eventData.pointerId )
		{
			return ;
		}
		if( ! SelectCursor.IsSelect( m_CraftParts ) )
		{
			return ;
		}
		if( ! m_IsDrag )
		{
			// The first drag event only records the start point, so the part moves from the second
			// event on.
			m_PrevPos = m_GameCamera.ScreenToWorldPoint( _eventData.position );
			m_IsDrag = true;
			SelectCursor.StartCloseCursor();
		}
		else
		{
			Vector3 pos = m_GameCamera.ScreenToWorldPoint( _eventData.position );
			// Subtracting prev minus current moves the part by exactly the pointer's world
			// movement; z is left unchanged.
			Vector3 diff = m_PrevPos - pos;
			m_CraftParts.transform.localPosition -= new Vector3( diff.x, diff.y, 0 );
			SelectCursor.Reselect();
			m_PrevPos = pos;
		}
	}
	/// <summary>
	/// ドラッグ解除
	/// </summary>
	/// <param name="_eventData">event data param</param>
	public void OnPointerUp( PointerEventData _eventData )
	{
		if( m_PointerID != _eventData.pointerId )
		{
			return ;
		}
		if( m_IsDrag )
		{
			// Taps without movement add no history entry.
			HistoryManager.SetHistorys( m_CraftParts.GetDeployDataList() );
		}
		m_IsDrag = false;
		SelectCursor.SetActive( true );
		SelectCursor.IsPush = false;
		m_PointerID = -1;
	}
}
