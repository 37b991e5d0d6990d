/*
 * Keeps a weight slider and a reset-to-default toggle in step with a selected part. SetParam loads
 * the part's weight and greys the controls out unless its tag, or for a temporary group any
 * member's tag, allows editing. UpdatePartsParam then pushes the slider value back part by part,
 * and ResetToggle clears the toggle and the change flag once all parts are done. Until the first
 * SetParam, m_IsInit keeps UI callbacks from marking changes.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using UnityEngine.UI;
using jp.co.lanvivia.physics.craft.define;

public class PartsParamWeight : MonoBehaviour {

	private static PartsParamWeight m_Instance;

	[SerializeField] private Text m_TitleText;
	[SerializeField] private Text m_Text;
	[SerializeField] private Text m_ToggleText;
	[SerializeField] private GameObject m_WeightOverlay;
	[SerializeField] private GameObject m_ToggleOverlay;
	[SerializeField] private GameObject m_SliderOverlay;
	[SerializeField] private GameObject m_handleOverlay;
	[SerializeField] private Slider m_WeightSlider;
	[SerializeField] private Text m_WeightText;
	[SerializeField] private Toggle m_Default;
	[SerializeField] private Animator m_ButtonAnimator;

	// データが更新されたことを知らせるフラグ
	private bool m_isDateRenewal;
	// ロードを終えたか
	private bool m_IsInit = true;

	private void Awake()
	{
		m_Instance = this;
	}

	// パーツの情報をUIに反映させる
	public static void SetParam( CraftParts _cp )
	{
		if(m_Instance == null)
		{
			return;
		}

		// 重さの更新
		m_Instance.m_WeightSlider.value = _cp.Weight;
		
		// 設定のリセット
		m_Instance.m_Default.isOn = false;

		// 設定可能かどうか
		bool flag = m_Instance.CheckUseParamToPartsTag( _cp.tag );

		// A temporary group is editable when at least one member carries an editable tag, which
		// overrides the result for the group's own tag; an empty list gives false.
		if( _cp.CompareTag( Tag.TAG_GROUP_TEMP ) )
		{
			List<GameObject> pieces = _cp.GroupList;
			GameObject childPartsForCheck = pieces.Find( (GameObject x) => {
				return m_Instance.CheckUseParamToPartsTag( x.tag );
			} );
			flag = (childPartsForCheck != null);
		}

		m_Instance.SetUse( flag );

		m_Instance.m_IsInit = false;
	}

	// その物体がフリックパラメータを弄れるか
	private bool CheckUseParamToPartsTag( string _tag )
	{
		return ( 
				_tag.Equals(Tag.TAG_PARTS)
				|| _tag.Equals(Tag.TAG_GROUP)
				|| _tag.Equals(Tag.TAG_CLEAR_TARGET)
		);
	}

	// UIを使うか使わないかを制御
	private void SetUse( bool _flag )
	{
		m_WeightSlider.enabled = _flag;
		m_Default.enabled = _flag;

		m_WeightOverlay.SetActive( ! _flag );
		m_ToggleOverlay.SetActive( ! _flag );
		m_SliderOverlay.SetActive( ! _flag );
		m_handleOverlay.SetActive( ! _flag );

		m_TitleText.color = (_flag ? Color.white : new Color(0.25f,0.25f,0.25f,1.0f));
		m_Text.color = (_flag ? Color.white : new Color(0.25f,0.25f,0.25f,1.0f));
		m_ToggleText.color = (_flag ? Color.white : new Color(0.25f,0.25f,0.25f,1.0f));
	}

	// UIの情報をパーツに反映する
	public static bool UpdatePartsParam( bool _update, CraftParts _cp )
	{
		if(m_Instance == null)
		{
			// Each early return hands back the caller's flag unchanged, so results can be
			// accumulated across parts.
			return ( _update );
		}

		// このウィンドウが開けていないときは、数値の更新を行わない
		if( m_Instance.gameObject.activeSelf == false )
		{
			return ( _update );
		}

		// クリア時の範囲マーカーはここでは変更させない
		if( _cp.CompareTag( Tag.TAG_CLEAR_RANGE ) )
		{
			return ( _update );
		}

		if( _cp.CompareTag( Tag.TAG_NOT_DRAW ) )
		{
			return ( _update );
		}

		if( _cp.CompareTag( Tag.TAG_TEXT_OBJECT ) )
		{
			return ( _update );
		}

		// デフォトルトのスイッチが入っているか
		if( m_Instance.m_Default.isOn == true )
		{
			// With the toggle on, the slider takes the master mass for this UUID, or the part's
			// own weight if there is no master entry; e.g. a master mass of 2.5 on a part weighing
			// 1.0 sets the slider to 2.5, and the part is rewritten below.
			string uuid = _cp.Uuid;
			// マスターデータを先に取得する
			jp.co.lanvivia.qcraft.CraftPartsInformation cpi = PartsManager.GetPartsInformation( uuid );

			// 無かった
			if( cpi == null )
				m_Instance.m_WeightSlider.value = _cp.Weight;
			else
			// あった
				m_Instance.m_WeightSlider.value = cpi.mass;

			// データを更新した
			m_Instance.m_isDateRenewal = true;
		}

		// データが更新されているか
		if( ! m_Instance.m_isDateRenewal )
		{
			return ( _update );
		}

		// 重さ
		if( _cp.Weight != m_Instance.m_WeightSlider.value ) 
		{
			_cp.Weight = m_Instance.m_WeightSlider.value;
			_update = true;
		}

		return ( _update );
	}

	// 全ての物体の更新が終わった後の処理
	public static void ResetToggle()
	{
		if(m_Instance == null)
		{
			return;
		}

		// デフォルトフラグを下ろしておく
		m_Instance.m_Default.isOn = false;
		// Must run after the per-part updates, otherwise later parts would find the change flag
		// and the toggle already cleared.
		m_Instance.m_isDateRenewal = false;
	}

	public void ChangeWeightValue()
	{
		m_WeightText.text = m_WeightSlider.value.ToString();

		// スイッチからの流れで起動されていないなら
		m_Default.isOn = false;

		if(!m_IsInit)
		{
			// データが更新された
			m_isDateRenewal = true;
			m_ButtonAnimator.SetBool("IsUpdate", true);
		}
	}

	public void ChangeDefaultToggle()
	{
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		// ロードし終わってかつ、他の場所からの物体更新により発火したものでないとき
		if(!m_IsInit)
		{
			m_ButtonAnimator.SetBool("IsUpdate", true);
		}
	}
}
