/*
 * Marks the selected part as a clear target or an ordinary part through a single toggle, by
 * switching the part's tag and recolouring it. SetParam shows whether the part already has the
 * clear-target tag. It locks the toggle unless the part, or a member of a temporary group, has the
 * parts or clear-target tag. On OK, UpdatePartsParam rewrites the tag only after the toggle's
 * handler has set m_isDateRenewal.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft.define;

public class PartsParamTarget : MonoBehaviour {

	//-------------------------------------------------------
	// Instance.
	private static PartsParamTarget m_Instance;

	//-------------------------------------------------------
	[SerializeField]
	private UnityEngine.UI.Toggle m_ClearTarget = null;
	[SerializeField]
	private UnityEngine.UI.Text m_TitleText = null;
	[SerializeField]
	private UnityEngine.UI.Text m_CautionText = null;
	[SerializeField]
	private UnityEngine.UI.Text m_ToggleText = null;
	[SerializeField]
	private GameObject m_ToggleOverlay = null;

	private bool m_IsUpdate = false;

	[SerializeField]
	private Animator m_ButtonAnimator = null;

	private bool m_isDateRenewal = false;

	//-----------------------------------------
	//ボタンの通知処理の制御
	private bool m_IsInit = true;

	//-------------------------------------------------------
	// for MonoBehaviour.
	void Awake() {
		m_Instance = this;
	}

	//-------------------------------------------------------
	public static void SetParam( CraftParts _cp ) {
		if( m_Instance == null ) { return; }

		// Reflects the selected object's own tag; for a temporary group, the group object's tag is
		// checked, not its members' tags.
		m_Instance.m_ClearTarget.isOn				= _cp.CompareTag( Tag.TAG_CLEAR_TARGET );

		// 取得可能オブジェクトパーツのみターゲットパラメーターを保持する.
		bool flag = m_Instance.CheckUseParamToPartsTag( _cp.tag );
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
				( _tag.Equals( Tag.TAG_CLEAR_TARGET ) == true );
	}

	//-------------------------------------------------------
	private void SetUse( bool _flag ) {
		m_ClearTarget.enabled		= _flag;
		m_ToggleOverlay.SetActive( _flag == false );

		m_TitleText.color			= _flag ? Color.white : new Color( 0.25f , 0.25f , 0.25f , 1.0f );
		m_CautionText.color			= _flag ? Color.white : new Color( 0.25f , 0.25f , 0.25f , 1.0f );

		// The toggle label uses a bright tone when the toggle can be used and a dark tone when it
		// is locked, instead of white and grey.
		m_ToggleText.color			= _flag ? new Color( 1.0f , 0.823f , 0.0f ) : new Color( 0.25f , 0.2f , 0.0f );
	}

	//-------------------------------------------------------
	public static bool UpdatePartsParam( bool _update , CraftParts _cp ) {
		if( m_Instance == null ) { return _update; }
		if( m_Instance.gameObject.activeSelf == false ) { return _update; }

		// 矩形関連.
		if ( _cp.CompareTag( Tag.TAG_CLEAR_RANGE ) == true ) { return _update; }
		if ( _cp.CompareTag( Tag.TAG_NOT_DRAW ) == true ) { return _update; }
		if ( _cp.CompareTag( Tag.TAG_GROUP ) == true ) { return _update; }

		// テキスト.
		if ( _cp.CompareTag( Tag.TAG_TEXT_OBJECT ) == true ) { return _update; }

		m_Instance.m_IsUpdate = true;

		if ( m_Instance.m_isDateRenewal == false )
		{
			m_Instance.m_IsUpdate = false;

			return _update;
		}

		// ターゲット系.
		if ( m_Instance.m_ClearTarget.isOn == true ) {
			// Only an actual tag change calls ChangeColor and sets _update; a part that already
			// carries the wanted tag is left alone.
			if ( _cp.CompareTag( Tag.TAG_CLEAR_TARGET ) == false ) {
				_cp.tag = Tag.TAG_CLEAR_TARGET;
				_cp.ChangeColor();
				_update = true;
			}
		}
		else {
			// With the toggle off, any other tag that got past the filters above is replaced by
			// the parts tag.
			if ( _cp.CompareTag( Tag.TAG_PARTS ) == false ) {
				_cp.tag = Tag.TAG_PARTS;
				_cp.ChangeColor();
				_update = true;
			}
		}
		
		// _updateフラグの変更.
		m_Instance.m_IsUpdate = false;

		return _update;
	}

	//-------------------------------------------------------
	// Publics.
	public void ChangeToggleValue() {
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
	}
}
