/*
 * Edits how the selected part moves through three toggles: kinematic, which is on when the part is
 * not kinematic, hinge, and default. The kinematic and hinge toggles switch each other off. The
 * hinge toggle is locked unless the part has the parts, group or clear-target tag; for a temporary
 * group, any member with one of these tags unlocks it. On OK, UpdatePartsParam applies the toggles
 * to IsKinematic and IsHinge once a user edit has set m_isDateRenewal or the default toggle is on,
 * and ResetToggle clears that state afterwards.
 */
using UnityEngine;
using jp.co.lanvivia.qcraft;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;

public class PartsParamMove : MonoBehaviour {

	//-------------------------------------------------------
	// Instance.
	private static PartsParamMove m_Instance;

	//-------------------------------------------------------
	[SerializeField]
	private UnityEngine.UI.Toggle m_KinematicToggle = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_HingeToggle = null;
	[SerializeField]
	private UnityEngine.UI.Text m_ToggleText = null;
	[SerializeField]
	private GameObject m_ToggleOverlay = null;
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

		// The kinematic toggle is inverted: a kinematic part shows it off.
		m_Instance.m_KinematicToggle.isOn	= ( _cp.IsKinematic == false );
		m_Instance.m_HingeToggle.isOn		= ( _cp.IsHinge == true );
		m_Instance.m_Default.isOn			= false;

		// ヒンジのみパーツを保持する.
		bool flag = m_Instance.CheckUseParamToPartsTag( _cp.tag );
		if ( _cp.CompareTag( Tag.TAG_GROUP_TEMP ) == true ) {
			var parts = _cp.GroupList.Find( x => m_Instance.CheckUseParamToPartsTag( x.tag ) == true );
			flag = parts != null;
		}

		m_Instance.SetUse( flag );

		// m_IsInit is cleared last, so on the first call the assignments above are made while the
		// handlers still skip their edit marking.
		m_Instance.m_IsInit = false;
	}

	//-------------------------------------------------------
	private bool CheckUseParamToPartsTag( string _tag ) {
		return ( _tag.Equals( Tag.TAG_PARTS ) == true ) ||
				( _tag.Equals( Tag.TAG_GROUP ) == true ) ||
				( _tag.Equals( Tag.TAG_CLEAR_TARGET ) == true );
	}

	//-------------------------------------------------------
	private void SetUse( bool _flag ) {
		m_HingeToggle.enabled			= _flag;
		m_ToggleOverlay.SetActive( _flag == false );

		m_ToggleText.color				= _flag ? Color.white : new Color( 0.25f , 0.25f , 0.25f , 1.0f );
	}

	//-------------------------------------------------------
	public static bool UpdatePartsParam( bool _update , CraftParts _cp ) {
		if( m_Instance == null ) { return _update; }
		if( m_Instance.gameObject.activeSelf == false ) { return _update; }
		m_Instance.m_IsUpdate = true;

		// 初期値設定.
		if ( m_Instance.m_Default.isOn == true ) {
			var info = PartsManager.GetPartsInformation(_cp.Uuid);
			// Default restores movement from the registered information. When none exists, parts,
			// group and clear-target objects get the toggle on (not kinematic) and other objects
			// get it off.
			m_Instance.m_KinematicToggle.isOn = ( info != null ) ? ( info.isKinematic == false ) 
																: m_Instance.CheckUseParamToPartsTag( _cp.tag );

			// A default reset always clears the hinge.
			m_Instance.m_HingeToggle.isOn			= false;
			m_Instance.m_Default.isOn				= false;

			m_Instance.m_isDateRenewal = true;
		}

		if ( m_Instance.m_isDateRenewal == false )
		{
			m_Instance.m_IsUpdate = false;

			return _update;
		}

		// ムーブ系.
		if ( _cp.IsKinematic == m_Instance.m_KinematicToggle.isOn ) {
			_cp.IsKinematic = !m_Instance.m_KinematicToggle.isOn ;
			_update = true;
		}

		// Clear-range, not-draw and text objects never get their hinge changed, even if the toggle
		// differs.
		if ( ( ( _cp.IsHinge != m_Instance.m_HingeToggle.isOn ) &&
				( _cp.CompareTag( Tag.TAG_CLEAR_RANGE ) == false ) &&
				( _cp.CompareTag( Tag.TAG_NOT_DRAW ) == false ) &&
				( _cp.CompareTag( Tag.TAG_TEXT_OBJECT ) == false ) )
				) {
			_cp.IsHinge = m_Instance.m_HingeToggle.isOn;
			// SetHingeAxis is called right after IsHinge changes and receives the new value.
			_cp.SetHingeAxis( _cp.IsHinge );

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
	public void ChangeKinematicValue() {
		if ( m_IsInit == false )
		{
			if ( m_IsUpdate == false )
			{
				// 効果音を再生する.
				SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

				m_isDateRenewal = true;

				m_ButtonAnimator.SetBool("IsUpdate", true);
			}
		}

		// 設定した状態は他のトグルをoffにする。
		if ( m_KinematicToggle.isOn == true ) {
			// m_IsUpdate is raised around switching the hinge off, so ChangeHingeValue skips the
			// sound and the renewal flag for that change made from code.
			m_IsUpdate = true;

			m_HingeToggle.isOn = false;

			m_IsUpdate = false;
		}
	}
	//-------------------------------------------------------
	public void ChangeHingeValue() {
		if ( m_IsInit == false )
		{
			if ( m_IsUpdate == false )
			{
				// 効果音を再生する.
				SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

				m_isDateRenewal = true;

				m_ButtonAnimator.SetBool("IsUpdate", true);
			}
		}

		// 設定した状態は他のトグルをoffにする。
		if ( m_HingeToggle.isOn == true ) {
			m_IsUpdate = true;
			
			m_KinematicToggle.isOn = false;
	
			m_IsUpdate = false;
		}
	}

	//-------------------------------------------------------
	public void ChangeDefaultToggle() {
		// Only plays the sound and raises the OK flag; UpdatePartsParam picks up the default
		// toggle itself.
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		if ( m_IsInit == false )
		{
			m_ButtonAnimator.SetBool("IsUpdate", true);
		}
	}
}
