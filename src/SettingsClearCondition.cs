/*
 * Mirrors the goal manager's clear settings in five dropdowns. SetParam rebuilds the count choices
 * from the clear-target objects in the scene and then loads each stored value. UpdatePartsParam
 * compares every dropdown with its stored value, writes all of them back and reports whether
 * anything differed. The value-change handlers play a sound and light the update button only after
 * the first load and outside programmatic changes, which m_IsUpdate marks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;

public class SettingsClearCondition : MonoBehaviour {
	private static SettingsClearCondition m_Instance;

	[SerializeField] private Dropdown m_ClearTarget;
	[SerializeField] private Dropdown m_ClearRange;
	[SerializeField] private Dropdown m_ClearCondition;
	[SerializeField] private Dropdown m_ClearNum;
	[SerializeField] private Dropdown m_ClearNumSign;

	// 無限ループ防止
	private bool m_IsUpdate;

	// ロードを終えたか
	private bool m_IsInit = true;

	[SerializeField] private Animator m_ButtonAnimator;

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

		// Dropdown の選択肢を作成しておく
		m_Instance.CheckClearTargetNum();

		// 設定内容を順番に反映させる
		m_Instance.m_ClearTarget.value		= (int)GoalManager.ClearTargetType;
		m_Instance.m_ClearRange.value		= (int)GoalManager.GetClearType();
		m_Instance.m_ClearCondition.value	= (int)GoalManager.ClearCondition;
		m_Instance.m_ClearNum.value			= GoalManager.ClearTargetNum;
		m_Instance.m_ClearNumSign.value		= (int)GoalManager.CompareSign;
		// Called directly to sync the comparison-sign visibility with the loaded count.
		m_Instance.ChangeValueTargetNum();

		m_Instance.m_IsInit = false;
	}

	// シーン内のパーツの数からパーツを選択するDropdown に適応するパーツ数を作る
	private void CheckClearTargetNum()
	{
		// Dropdown の初期化
		if(m_ClearNum.options.Count > 1)
		{
			// Keeps only the first option and restores the one-row template height of 55.
			m_ClearNum.options.RemoveRange(1, m_ClearNum.options.Count - 1);
			m_ClearNum.template.sizeDelta = new Vector2(m_ClearNum.template.sizeDelta.x, 55f);
		}

		GameObject[] gos = GameObject.FindGameObjectsWithTag(Tag.TAG_CLEAR_TARGET);

		if(gos == null || gos.Length <= 0)
		{
			return;
		}
		List<string> options = new List<string>();

		int cnt = 1;
		for( int no = 0; no < gos.Length - 1; ++no)
		{
			CraftParts cp = gos[no].GetComponent<CraftParts>();
			if(cp == null)
			{
				continue;
			}
			options.Add(cnt.ToString() + "個");
			++cnt;
		}

		if(options.Count <= 0)
		{
			return;
		}

		// Dropdown  の選択肢追加
		m_ClearNum.AddOptions(options);

		// cnt ends at the option total including the kept first entry, so each row gets 55 units,
		// capped at 275: three options give 165, and six give 330, which is cut to 275.
		float size = cnt * 55.0f;
		// Dropdown の大きさ変更
		m_ClearNum.template.sizeDelta = new Vector2(m_ClearNum.template.sizeDelta.x,(size > 275f) ? 275f : size);

		// Value の調整
		if(m_ClearNum.value >= m_ClearNum.options.Count)
		{
			// Clamps a stored count that no longer fits the rebuilt list to its last entry.
			m_ClearNum.value = m_ClearNum.options.Count - 1;
		}
	}

	// クリア条件の対象のパーツの数を変更
	public void ChangeValueTargetNum()
	{
		// スイッチが入っていなくてかつ、UIを開いてから情報のロードを終えてかつ自動入力以外から値が変更されたなら
		if(!m_IsInit && !m_IsUpdate)
		{
			SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
			m_ButtonAnimator.SetBool("IsUpdate", true);
		}

		if(m_ClearNum.value == 0)
		{	// 指定数が 0個 のときは表示させない
			m_ClearNumSign.gameObject.SetActive(false);
			return;
		}

		m_ClearNumSign.gameObject.SetActive(true);
	}

	// クリア対象を選択
	public void ChangeValueClearTarget()
	{
		// スイッチが入っていなくてかつ、UIを開いてから情報のロードを終えてかつ自動入力以外から値が変更されたなら
		if(!m_IsInit && !m_IsUpdate)
		{
			SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
			m_ButtonAnimator.SetBool("IsUpdate", true);
		}
		// 条件 ==
		if(m_ClearTarget.value == 1)
		{
			// 「 条件 指定数 」はここでは変更しない
			m_IsUpdate = true;

			// Taking the index modulo 2 before removing options 2 and 3 keeps the selection valid,
			// e.g. 3 becomes 1; the dropdown must hold at least four options or RemoveRange
			// throws.
			m_ClearCondition.value %= 2;
			m_ClearCondition.options.RemoveRange(2, 2);
			m_ClearCondition.template.sizeDelta = new Vector2(m_ClearCondition.template.sizeDelta.x,130f);

			// The count row is hidden through the dropdown's parent object.
			m_ClearNum.transform.parent.gameObject.SetActive(false);

			m_IsUpdate = false;
		}	
		// 条件 != 
		else
		{
			List<string> options = new List<string>();

			options.Add("離れた");
			options.Add("離れ続ける");

			// Restores the two extra conditions removed in the other branch, and the template
			// grows to 260 to fit four rows.
			m_ClearCondition.AddOptions(options);
			m_ClearCondition.template.sizeDelta = new Vector2(m_ClearCondition.template.sizeDelta.x,260f);
			m_ClearNum.transform.parent.gameObject.SetActive(true);
		}
	}

	// 各ドロップダウンの値がUIの開いてる状態で変更されたか
	public void ChangeDropdownValue()
	{
		// スイッチが入っていなくて、ロードを終えてかつ自動入力以外から値が変更されたなら
		if(!m_IsInit && !m_IsUpdate)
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
		// Updateを呼ばないためのフラグ
		m_Instance.m_IsUpdate = true;

		bool isUpdate = false;
		// 更新が入ったかチェック
		if( (int)GoalManager.ClearTargetType != m_Instance.m_ClearTarget.value )
			isUpdate = true;
		if( (int)GoalManager.GetClearType() != m_Instance.m_ClearRange.value )
			isUpdate = true;
		if( (int)GoalManager.ClearCondition != m_Instance.m_ClearCondition.value )
			isUpdate = true;
		if( GoalManager.ClearTargetNum != m_Instance.m_ClearNum.value )
			isUpdate = true;
		if( (int)GoalManager.CompareSign != m_Instance.m_ClearNumSign.value )
			isUpdate = true;

		// まとめて更新しておく
		GoalManager.ClearTargetType	= (define.TARGET_TYPE)m_Instance.m_ClearTarget.value;
		// Every setting is written even when none differed.
		GoalManager.SetClearType(m_Instance.m_ClearRange.value);
		GoalManager.ClearCondition	= (define.CONDITION)m_Instance.m_ClearCondition.value;
		GoalManager.ClearTargetNum	= m_Instance.m_ClearNum.value;
		GoalManager.CompareSign		= (define.COMPARE_SIGN)m_Instance.m_ClearNumSign.value;
		// クリア目標がキューブだったとき、草原画面にいた場合は物理演算画面に飛ばします
		CraftModeUIManager.CheckGotoPhysics();

		m_Instance.m_IsUpdate = false;
		m_Instance.m_ButtonAnimator.SetBool("IsUpdate", false);

		return (isUpdate);
	}
}
