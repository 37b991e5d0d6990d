/*
 * Runs the main menu header: it registers itself as the static instance on Awake, tints its page
 * buttons to show which page is selected, and plays a close animation. Static methods do nothing
 * until an instance has woken.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインメニューのヘッダー
/// </summary>
public class MainMenuHeader : MonoBehaviour
{
	public enum PAGE_INDEX
	{
		CRAFT,
		RANKING,
		HELP,
		OPTION,
		INFO,
	}

	/// <summary>
	/// 画面などを閉じるためのトリガー名
	/// </summary>
	private const string TRIGGER_CLOSE = "Close";

	private static MainMenuHeader m_Instance;

	/// <summary>
	/// ページボタン (PAGE_INDEXの順)
	/// </summary>
	[SerializeField]
	private Button[] m_ButtonList;

	private Animator m_Animator;

	void Awake()
	{
		// The most recent Awake wins, and Unity's == treats a destroyed header as null, so the
		// static methods then return early.
		m_Instance = this;

		m_Animator = GetComponent<Animator>();
	}

	/// <summary>
	/// ヘッダーを閉じる
	/// </summary>
	public static void CloseHeader()
	{
		if(m_Instance == null) {
			return;
		}

		m_Instance.m_Animator.SetTrigger(TRIGGER_CLOSE);
	}

	/// <summary>
	/// 選択中のページを設定する (選択中のボタンは白、他は灰色)
	/// </summary>
	public static void SelectPage(PAGE_INDEX _index)
	{
		if(m_Instance == null) {
			return;
		}

		for(int i = 0; i < m_Instance.m_ButtonList.Length; ++i) {
			// An index with no matching button leaves every listed button grey; for example, INFO
			// (4) with only three buttons.
			m_Instance.m_ButtonList[i].targetGraphic.color = (i == (int)_index) ? Color.white : Color.gray;
		}
	}
}
