using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 各種命令ボタンの制御ベース
/// </summary>
public class SelectActionBase : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	//	マルチタッチ制御のための変数
	private static int m_PointerID = -1;

	protected bool m_IsDrag;
	protected Image m_Image;
	protected Camera m_UICamera;
	//	UIカメラの取得
	public Camera UICamera
	{
		set
		{
			m_UICamera = value;
		}
	}

	void Awake()
	{
		AwakeProcess();
	}
	void Start () 
	{
	}
	
	void Update()
	{
		UpDateProcess();
	}
	protected virtual void AwakeProcess()
	{
		m_Image = GetComponent<Image>();
	}
	protected virtual void UpDateProcess()
	{
	}
	/// <param name="_eventData">event data param</param>
	public void OnPointerDown( PointerEventData _eventData )
	{
		//	マルチタッチを制御
		if( m_PointerID < 0 )
		{
			m_PointerID = _eventData.pointerId;
		}
		else if( m_PointerID != _eventData.pointerId )
		{
			return ;
		}
		m_IsDrag = false;
		PointerDown( _eventData );
		ChangeColor( true );
	}
	/// <param name="_eventData">event data param</param>
	public void OnDrag( PointerEventData _eventData )
	{
		//	マルチタッチを制御
		if( m_PointerID != _eventData.pointerId )
		{
			return ;
		}
		PointerDrag( _eventData );
	}
	/// <param name="_eventData">event data param</param>
	public void OnPointerUp( PointerEventData _eventData )
	{
		//	マルチタッチを制御
		if( m_PointerID != _eventData.pointerId )
		{
			return ;
		}
		// The cursor is refreshed before the subclass handles the release, so it reflects the
		// final state of the part.
		SelectCursor.Reselect();
		PointerUp( _eventData );
		m_IsDrag = false;
		ChangeColor( false );
		m_PointerID = -1;
	}
	/// <param name="_eventData">event data param</param>
	protected virtual void PointerDown( PointerEventData _eventData )
	{
	}
	/// <param name="_eventData">event data param</param>
	protected virtual void PointerDrag( PointerEventData _eventData )
	{
	}
	/// <param name="_eventData">event data param</param>
	protected virtual void PointerUp( PointerEventData _eventData )
	{
	}
	/// <param name="_isDown">flag of touch it</param>
	private void ChangeColor( bool _isDown )
	{
		// Yellow shows a button while it is held down, and cyan shows it when released.
		m_Image.color = _isDown ? Color.yellow : Color.cyan;
	}
	/// <summary>
	/// 重複選択対策で手を離されたことにする
	/// </summary>
	public void PushRelease()
	{
		m_IsDrag = false;
		ChangeColor( false );
	}
}
