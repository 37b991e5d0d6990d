/*
 * Shows and applies the mirror flags of the selected part: an X and a Y reversal toggle, plus a
 * default toggle that clears both. SetParam copies the part's IsReversalX and IsReversalY into the
 * toggles. It dims and locks the Y toggle unless the part carries the parts, clear-target or
 * text-object tag; for a temporary group, at least one member must carry one. On OK the manager
 * calls UpdatePartsParam, which hands both toggle states to UpdateReversal once a user edit has
 * set m_isDateRenewal or the default toggle is on. ResetToggle then clears that flag for the next
 * opening.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft.define;

public class PartsParamDesplay : MonoBehaviour {

	//-------------------------------------------------------
	// Instance.
	private static PartsParamDesplay m_Instance;

	//-------------------------------------------------------

	[SerializeField]
	private UnityEngine.UI.Text m_TitleText = null;
	[SerializeField]
	private UnityEngine.UI.Text m_CautionText = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_ReversalXaxis = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_ReversalYaxis = null;
	[SerializeField]
	private UnityEngine.UI.Text m_ReversalYaxisText = null;
	[SerializeField]
	private GameObject m_ReversalYaxisOverlay = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_Default = null;

	private bool m_IsUpdate = false;
	
	//-----------------------------------------
	//ボタンの通知処理の制御
	private bool m_IsInit = true;
	private bool m_isDateRenewal = false;

	[SerializeField]
	private Animator m_ButtonAnimator = null;

	//-------------------------------------------------------
	// for MonoBehaviour.
	void Awake() {
		m_Instance = this;
	}

	//-------------------------------------------------------
	public static void SetParam(CraftParts _cp) {
		if( m_Instance == null ) { return; }

		m_Instance.m_ReversalXaxis.isOn				= _cp.IsReversalX;
		m_Instance.m_ReversalYaxis.isOn				= _cp.IsReversalY;
		m_Instance.m_Default.isOn					= false;

		// パーツとクリア用足場矩形はYフラグを保持する.
		bool flag = m_Instance.CheckUseParamToPartsTag(_cp.tag);
		if ( _cp.CompareTag( Tag.TAG_GROUP_TEMP ) == true ) {
			var parts = _cp.GroupList.Find( x => m_Instance.CheckUseParamToPartsTag( x.tag ) == true );
			flag = parts != null;
		}

		m_Instance.SetUse( flag );

		m_Instance.m_IsInit = false;
	}

	//-------------------------------------------------------
	private bool CheckUseParamToPartsTag( string _tag ) {
		return ( _tag.Equals( Tag.TAG_PARTS ) == true ) ||
				( _tag.Equals( Tag.TAG_CLEAR_TARGET ) == true ) ||
				( _tag.Equals( Tag.TAG_TEXT_OBJECT ) == true );
	}

	//-------------------------------------------------------
	private void SetUse( bool _flag ) {
		// Disabling the Toggle component stops Y input while the overlay covers it; the X toggle
		// is never locked here.
		m_ReversalYaxis.enabled			= _flag;
		m_ReversalYaxisOverlay.SetActive( _flag == false );

		m_TitleText.color				= _flag ? Color.white : new Color( 0.25f , 0.25f , 0.25f , 1.0f );
		m_CautionText.color				= _flag ? Color.white : new Color( 0.25f , 0.25f , 0.25f , 1.0f );

		m_ReversalYaxisText.color		= _flag ? Color.white : new Color( 0.25f , 0.25f , 0.25f , 1.0f );
	}

	//-------------------------------------------------------
	public static bool UpdatePartsParam( bool _update , CraftParts _cp ) {
		if( m_Instance == null ) { return _update; }
		if( m_Instance.gameObject.activeSelf == false ) { return _update; }
	
		// 矩形関連.
		if ( _cp.CompareTag( Tag.TAG_CLEAR_RANGE ) == true ) { return _update; }
		if ( _cp.CompareTag( Tag.TAG_NOT_DRAW ) == true ) { return _update; }

		// 棒つなぎの矩形.
		if ( _cp.CompareTag( Tag.TAG_GROUP ) == true ) { return _update; }

		m_Instance.m_IsUpdate = true;

		// 初期値設定.
		if ( m_Instance.m_Default.isOn == true ) {
			m_Instance.m_ReversalXaxis.isOn = false;
			m_Instance.m_ReversalYaxis.isOn = false;
			
			// Here the default toggle is switched off again after it has reset both reversal
			// toggles.
			m_Instance.m_Default.isOn = false;

			m_Instance.m_isDateRenewal = true;
		}

		if ( m_Instance.m_isDateRenewal == false )
		{
			m_Instance.m_IsUpdate = false;

			return _update;
		}

		// 問い合わせ.
		if ( _cp.UpdateReversal( m_Instance.m_ReversalXaxis.isOn , m_Instance.m_ReversalYaxis.isOn ) == true ) {
			_update = true;
		}

		// _updateフラグの変更.
		m_Instance.m_IsUpdate = false;

		return _update;
	}
		//新規にシーンに入った時はすべてOFFにして確定が動かにようにする
	public static void ResetToggle()
	{
		if( m_Instance == null ) { return; }

		m_Instance.m_Default.isOn = false;

		m_Instance.m_isDateRenewal = false;
	}


	//-------------------------------------------------------
	// Publics.
	public void ChangeValueReversalX() {
		if ( m_IsInit == false )
		{
			if ( m_IsUpdate == false )
			{
				m_isDateRenewal = true;

				// 効果音を再生する.
				SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

				m_ButtonAnimator.SetBool("IsUpdate", true);
			}
		}
	}

	//-------------------------------------------------------
	public void ChangeValueReversalY() {
		if ( m_IsInit == false )
		{
			if ( m_IsUpdate == false )
			{
				m_isDateRenewal = true;

				// 効果音を再生する.
				SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

				m_ButtonAnimator.SetBool("IsUpdate", true);
			}
		}
	}

	//-------------------------------------------------------
	public void ChangeValueDefault() {
		// The default toggle only marks a pending change for the OK button; UpdatePartsParam sets
		// the renewal flag itself when it sees the toggle on.
		if ( m_IsInit == false )
		{
			if ( m_IsUpdate == false )
			{
				// 効果音を再生する.
				SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

				m_ButtonAnimator.SetBool("IsUpdate", true);
			}
		}
	}

}
