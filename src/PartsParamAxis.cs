/*
 * Lets the user pick a fixed z rotation for the selected part from four toggles (90, 180, 270 and
 * default), which switch each other off, and writes the rotation to the part when the dialog is
 * confirmed. The static m_Instance lets the dialog manager call SetParam when it opens,
 * UpdatePartsParam on OK and ResetToggle afterwards, in that order. The toggle handlers play a
 * sound, set m_isDateRenewal and raise the shared animator's IsUpdate flag. UpdatePartsParam
 * writes nothing unless m_isDateRenewal was set or the default toggle is on.
 */
using UnityEngine;

public class PartsParamAxis : MonoBehaviour {

	//-------------------------------------------------------
	// Instance.
	private static PartsParamAxis m_Instance;

	//-------------------------------------------------------
	
	[SerializeField]
	private UnityEngine.UI.Toggle m_Togle90 = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_Togle180 = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_Togle270 = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_Default = null;
	

	/// <summary>
	/// True only while UpdatePartsParam runs, so the Change handlers, which test it, do not treat
	/// toggles changed from code as user edits.
	/// </summary>
	private bool m_IsUpdate = false;

	//-----------------------------------------
	//ボタンの通知処理の制御
	private bool m_IsInit = true;
	/// <summary>
	/// Set by a user edit in this panel, it decides whether UpdatePartsParam touches the part;
	/// ResetToggle clears it again.
	/// </summary>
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
		
		// All toggles start off, so the panel shows no choice whatever the part's current angle
		// is.
		m_Instance.m_Togle90.isOn		= false;
		m_Instance.m_Togle180.isOn		= false;
		m_Instance.m_Togle270.isOn		= false;
	
		m_Instance.m_Default.isOn		= false;

		m_Instance.gameObject.SetActive( true );

		m_Instance.m_IsInit = false;

	}

	//-------------------------------------------------------
	public static bool UpdatePartsParam( bool _update , CraftParts _cp ) {
		if( m_Instance == null ) { return _update; }
		if( m_Instance.gameObject.activeSelf == false ) { return _update; }

		m_Instance.m_IsUpdate = true;

		// Starts from the part's current z angle. When _update is already true from an earlier
		// panel and no toggle is on, the same z is written back, and the Euler call below drops
		// any x and y rotation.
		float angle = _cp.transform.localRotation.eulerAngles.z;

		// 初期値設定.
		if (m_Instance.m_Default.isOn == true )
		{
			angle = 0.0f;
			m_Instance.m_Togle90.isOn = false;
			m_Instance.m_Togle180.isOn = false;
			m_Instance.m_Togle270.isOn = false;

			_update = true;
			m_Instance.m_isDateRenewal = true;
		}

		if ( m_Instance.m_isDateRenewal == false )
		{
			m_Instance.m_IsUpdate = false;

			return _update;
		}

		// 角度系.
		if ( m_Instance.m_Togle90.isOn == true ) {
			// Toggle names and written angles differ: the 90 toggle writes 270 degrees and the 270
			// toggle writes 90. If several toggles were on, the last check wins.
			angle = 270.0f;

			_update = true;
		}

		if ( m_Instance.m_Togle180.isOn == true ) {
			angle = 180.0f;

			_update = true;
		}

		if ( m_Instance.m_Togle270.isOn == true ) {
			angle = 90.0f;

			_update = true;
		}

		// 回転角度変更の適用.
		if ( _update ) {
			_cp.transform.localRotation = Quaternion.Euler( 0.0f , 0.0f , angle );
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
	public void ChangeValue90() {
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

		// 設定した状態は他の角度をoffにする。
		if ( m_Togle90.isOn == true ) {
			m_Togle180.isOn = false;
			m_Togle270.isOn = false;

			m_Default.isOn = false;
		}
	}
	//-------------------------------------------------------
	public void ChangeValue180() {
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

		// 設定した状態は他の角度をoffにする。
		if ( m_Togle180.isOn == true ) {
			m_Togle90.isOn = false;
			m_Togle270.isOn = false;

			m_Default.isOn = false;
		}
	}

	//-------------------------------------------------------
	public void ChangeValue270() {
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


		// 設定した状態は他の角度をoffにする。
		if ( m_Togle270.isOn == true ) {
			m_Togle90.isOn = false;
			m_Togle180.isOn = false;

			m_Default.isOn = false;
		}
	}

	//-------------------------------------------------------
	public void ChangeValueDefault() {
		if ( m_IsInit == false )
		{
			if ( m_IsUpdate == false )
			{
				// 効果音を再生する.
				SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

				m_ButtonAnimator.SetBool("IsUpdate", true);
			}
		}

		// 設定した状態は他の角度をoffにする。
		if ( m_Default.isOn == true ) {
			m_Togle90.isOn = false;
			m_Togle180.isOn = false;
			m_Togle270.isOn = false;
		}
	}
}
