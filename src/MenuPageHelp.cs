/*
 * Shows the help page by building its prefab the first time the page is shown and stretching it
 * onto this object's rect. Hiding hides the web view, clears its callback, removes it and destroys
 * the page. A destroyed Unity object compares equal to null, so the next showing builds a fresh
 * page. StartWebView requires the page to have been shown first, because only then is the help
 * manager found.
 */
using UnityEngine;

/// <summary>
/// ヘルプページを制御するクラス
/// </summary>
public class MenuPageHelp : MenuPageBase {
	/// <summary>
	/// ヘルプマネージャ
	/// </summary>
	private HelpPageManager m_HelpPageManager;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// 貼り付ける
	/// </summary>
	/// <param name="_flag"></param>
	public override void SetViewPage(bool _flag) {
		if(_flag) {
			// ページが無い場合
			if(m_PageParant == null) {
				GameObject helpPage = Instantiate(Resources.Load("Prefab/01_Menu/Help/HelpPage")) as GameObject;
				helpPage.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>());
				// Zero offsets put the page's edges exactly on its anchors, so a stretched prefab
				// fills this rect.
				helpPage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				helpPage.GetComponent<RectTransform>().offsetMin = Vector2.zero;

				helpPage.GetComponent<RectTransform>().localScale = Vector3.one;

				m_PageParant = helpPage;

				m_HelpPageManager = m_PageParant.GetComponent<HelpPageManager>();
			}
			m_PageParant.gameObject.SetActive(true);
		}
		else {
			// Webviewをかたずける
			WebViewManager.SetActive(false);
			WebViewManager.ChangeCallback(null);
			WebViewManager.RemoveWebView();

			if(m_PageParant != null) {
				Destroy(m_PageParant);
			}
		}
	}
	
	/// <summary>
	/// WebViewを開始させる経由
	/// </summary>
	public void StartWebView() {
		// m_HelpPageManager is set only when the page is built in SetViewPage.
		m_HelpPageManager.ViewCraft();
	}
}
