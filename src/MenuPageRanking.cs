/*
 * Builds the ranking page from its prefab when it is first shown and destroys it when hidden.
 * Every showing also switches the ranking display to the user ranking.
 */
using UnityEngine;

/// <summary>
/// ランキングページを制御するクラス
/// </summary>
public class MenuPageRanking : MenuPageBase {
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
				GameObject rankingPage = Instantiate(Resources.Load("Prefab/01_Menu/Ranking/RankingPage")) as GameObject;
				rankingPage.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>());
				rankingPage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				rankingPage.GetComponent<RectTransform>().offsetMin = Vector2.zero;

				rankingPage.GetComponent<RectTransform>().localScale = Vector3.one;

				m_PageParant = rankingPage;
			}
			m_PageParant.gameObject.SetActive(true);

			// Runs on every showing, including when the page already existed.
			RankingManager.ChangeStateUserRanking();
		}
		else {
			if(m_PageParant != null) {
				Destroy(m_PageParant);
			}
		}
	}
	
}
