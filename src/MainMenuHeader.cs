using UnityEngine;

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

	private static MainMenuHeader m_Instance;

	void Awake()
	{
		m_Instance = this;
	}

	/// <summary>
	/// ヘッダーを閉じる
	/// </summary>
	public static void CloseHeader()
	{
	}

	/// <summary>
	/// 選択中のページを設定する
	/// </summary>
	public static void SelectPage(PAGE_INDEX _index)
	{
	}
}
