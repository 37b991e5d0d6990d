/*
 * Mirrors the floor manager's four edge flags in toggles. SetParam loads them and ends the loading
 * phase, after which a toggle change plays a sound and lights the update button. UpdatePartsParam
 * compares each toggle with its stored flag, writes all four through SetFlag, turns the button's
 * update state off and returns whether any flag differed.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.lanvivia.physics.craft;

public class SettingsFloor : MonoBehaviour {

	private static SettingsFloor m_Instance;
	[SerializeField] private Toggle m_ToggleTop;
	[SerializeField] private Toggle m_ToggleBottom;
	[SerializeField] private Toggle m_ToggleLeft;
	[SerializeField] private Toggle m_ToggleRight;
	
	[SerializeField] private Animator m_ButtonAnimator;

	// ロードを終えたか
	private bool m_IsInit = true;

	private void Awake()
	{
		m_Instance = this;
	}

	// パーツの情報をUIに反映させる
	public static void SetParam()
	{
		if(m_Instance == null)
		{
			return;
		}
		m_Instance.m_ToggleTop.isOn	= FloorManager.IsUseTop;
		m_Instance.m_ToggleBottom.isOn	= FloorManager.IsUseBottom;
		m_Instance.m_ToggleLeft.isOn	= FloorManager.IsUseLeft;
		m_Instance.m_ToggleRight.isOn	= FloorManager.IsUseRight;

		m_Instance.m_IsInit = false;
	}

	public void ChangeToggleValue()
	{
		// ロードし終わった後なら、数値の変更を反映させる
		if(!m_IsInit)
		{
			SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
			m_ButtonAnimator.SetBool("IsUpdate", true);
		}
	}

	public static bool UpdatePartsParam()
	{
		if( m_Instance == null )
		{
			return (false);
		}

		bool isUpdate = false;
		// 更新が入ったかチェック
		if( FloorManager.IsUseTop != m_Instance.m_ToggleTop.isOn )
			isUpdate = true;
		if( FloorManager.IsUseBottom != m_Instance.m_ToggleBottom.isOn )
			isUpdate = true;
		if( FloorManager.IsUseLeft != m_Instance.m_ToggleLeft.isOn )
			isUpdate = true;
		if( FloorManager.IsUseRight != m_Instance.m_ToggleRight.isOn )
			isUpdate = true;

		// まとめて更新しておく
		FloorManager.SetFlag(m_Instance.m_ToggleTop.isOn, m_Instance.m_ToggleBottom.isOn, m_Instance.m_ToggleLeft.isOn, m_Instance.m_ToggleRight.isOn) ;

		m_Instance.m_ButtonAnimator.SetBool("IsUpdate", false);

		return (isUpdate);
	}
}
