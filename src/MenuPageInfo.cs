/*
 * Shows the info page the same way as help: the prefab is built on first showing, stretched onto
 * this rect and destroyed on hiding. Unlike help, hiding only deactivates the web view without
 * removing it. StartWebView depends on the InfoPageManager found when the page is built, so the
 * page must be shown first.
 */
using UnityEngine;

/// <summary>
/// インフォメーションページを制御するクラス
/// </summary>
public class MenuPageInfo : MenuPageBase {
	/// <summary>
	/// インフォメーションマネージャ
	/// </summary>
	private InfoPageManager m_InfoPageManager;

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
				GameObject infoPage = Instantiate(Resources.Load("Prefab/01_Menu/Info/InfoPage")) as GameObject;
				infoPage.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>());
				infoPage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				infoPage.GetComponent<RectTransform>().offsetMin = Vector2.zero;

				infoPage.GetComponent<RectTransform>().localScale = Vector3.one;

				m_PageParant = infoPage;

				m_InfoPageManager = m_PageParant.GetComponent<InfoPageManager>();
			}
			m_PageParant.gameObject.SetActive(true);
		}
		else {
			// Webviewをかたずける
			WebViewManager.SetActive(false);

			if(m_PageParant != null) {
				Destroy(m_PageParant);
			}
		}
	}

	/// <summary>
	/// WebViewを開始させる経由
	/// </summary>
	public void StartWebView() {
		// m_InfoPageManager is set only when the page is built in SetViewPage.
		m_InfoPageManager.ViewInformation();
	}
}
