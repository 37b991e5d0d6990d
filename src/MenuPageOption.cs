/*
 * Builds the option page from its prefab on first showing and refreshes its volume sliders from
 * the sound settings on every showing. On hiding, it saves the volume if a slider changed it,
 * destroys the page and drops the manager reference. The next showing therefore builds a new page
 * and reads the sliders again.
 */
using UnityEngine;

/// <summary>
/// オプションページを制御するクラス
/// </summary>
public class MenuPageOption : MenuPageBase {
	/// <summary>
	/// オプションページ制御クラス
	/// </summary>
	private OptionPageManager m_OptionPageManager;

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
				GameObject optionPage = Instantiate(Resources.Load("Prefab/01_Menu/Option/OptionPage")) as GameObject;
				optionPage.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>());
				optionPage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				optionPage.GetComponent<RectTransform>().offsetMin = Vector2.zero;

				optionPage.GetComponent<RectTransform>().localScale = Vector3.one;

				m_PageParant = optionPage;

				m_OptionPageManager = m_PageParant.GetComponent<OptionPageManager>();
			}

			// Runs on every showing, not only the first, so the sliders always start from the
			// current sound settings.
			if(m_OptionPageManager != null) {
				m_OptionPageManager.GetVolumeSlider();
			}

			m_PageParant.gameObject.SetActive(true);
		}
		else {
			if(m_OptionPageManager != null) {
				// ボリュームを保存
				m_OptionPageManager.SaveVolume();
			}
			

			if(m_PageParant != null) {
				Destroy(m_PageParant);
			}

			// Cleared so a hide with no page does not save through a manager whose page was
			// destroyed.
			m_OptionPageManager = null;
		}
	}
	
}
