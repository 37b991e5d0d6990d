/*
 * Edits the gravity scale of the selected part through a slider, with a default toggle that
 * restores the value from the part's registered information. SetParam loads the part's
 * GravityScale into the slider. Each slider change updates the label, clears the default toggle
 * and, after initialisation, marks the edit. On OK, UpdatePartsParam writes the slider value back
 * to the part, truncated to two decimals.
 */
using UnityEngine;
using jp.co.lanvivia.qcraft;
using jp.co.lanvivia.physics.craft;

public class PartsParamGravityScale : MonoBehaviour {

	//-------------------------------------------------------
	// Instance.
	private static PartsParamGravityScale m_Instance;

	//-------------------------------------------------------
	[SerializeField]
	private UnityEngine.UI.Slider m_GravityScaleSlider = null;
	[SerializeField]
	private UnityEngine.UI.Text m_GravityScaleText = null;
	[SerializeField]
	private UnityEngine.UI.Toggle m_Default = null;

	[SerializeField]
	private Animator m_ButtonAnimator = null;

	//-----------------------------------------
	//ボタンの通知処理の制御
	private bool m_isDateRenewal = false;
	private bool m_IsInit = true;

	//-------------------------------------------------------
	// for MonoBehaviour.
	void Awake() {
		m_Instance = this;
	}

	//-------------------------------------------------------
	public static void SetParam( CraftParts _cp ) {

		if( m_Instance == null ) { return; }

		m_Instance.m_GravityScaleSlider.value	= _cp.GravityScale;
		m_Instance.m_Default.isOn				= false;	

		m_Instance.gameObject.SetActive( true );

		m_Instance.m_IsInit = false;
	}
	//-------------------------------------------------------
	public static bool UpdatePartsParam( bool _update , CraftParts _cp ) {
		if( m_Instance == null ) { return _update; }
		if( m_Instance.gameObject.activeSelf == false ) { return _update; }

		// 初期値設定.
		if ( m_Instance.m_Default.isOn == true ) {
			var info = PartsManager.GetPartsInformation(_cp.Uuid);
			// With no registered information, the default falls back to a scale of 1.
			m_Instance.m_GravityScaleSlider.value = (info != null) ? info.gravityScale : 1.0f;	
			m_Instance.m_isDateRenewal = true;
		}

		if ( m_Instance.m_isDateRenewal == false )
		{
			return _update;
		}
		//	0.01までで丸め込み処理
		float SliderValue = (m_Instance.m_GravityScaleSlider.value < 0 ) ? (m_Instance.m_GravityScaleSlider.value * -1.0f) : m_Instance.m_GravityScaleSlider.value;
		SliderValue = Mathf.Floor(SliderValue * 100)/100;
		SliderValue *= (m_Instance.m_GravityScaleSlider.value < 0 )? -1 : 1.0f;
		// _update turns true only when the truncated value differs from the stored scale.
		if ( _cp.GravityScale != SliderValue)
		{
			_cp.GravityScale = SliderValue;
			_update = true;
		}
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
	public void ChangeGravityScaleValue() {
		// The label shows the raw slider value, not the truncated value that gets stored.
		m_GravityScaleText.text	= m_GravityScaleSlider.value.ToString();
		m_Default.isOn = false;

		if ( m_IsInit == false )
		{
			m_isDateRenewal = true;

			m_ButtonAnimator.SetBool("IsUpdate", true);
		}
	}
	//-------------------------------------------------------
	public void ChangeDefaultToggle() {
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		
		if ( m_IsInit == false )
		{
			m_ButtonAnimator.SetBool("IsUpdate", true);
		}
	}
}
