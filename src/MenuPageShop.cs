/*
 * Builds the shop page from its prefab when it is shown, stretched onto this rect, and destroys it
 * when hidden.
 */
using UnityEngine;

/// <summary>
/// ショップページを制御するクラス
/// </summary>
public class MenuPageShop : MenuPageBase {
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
				GameObject shopPage = Instantiate(Resources.Load("Prefab/01_Menu/Shop/ShopPage")) as GameObject;
				shopPage.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>());
				shopPage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				shopPage.GetComponent<RectTransform>().offsetMin = Vector2.zero;

				shopPage.GetComponent<RectTransform>().localScale = Vector3.one;

				m_PageParant = shopPage;
			}
			m_PageParant.gameObject.SetActive(true);
		}
		else {
			if(m_PageParant != null) {
				Destroy(m_PageParant);
			}
		}
	}
	
}
