using UnityEngine;

/// <summary>
/// ヘルプページ
/// </summary>
public class HelpPageManager : MonoBehaviour
{
	/// <summary>
	/// クラフトのヘルプのURL
	/// </summary>
	[SerializeField]
	private string m_CraftHelpUrl = "http://www.app.example/contents/q/craft/help/craft";

	/// <summary>
	/// クラフトのヘルプを表示する
	/// </summary>
	public void ViewCraft()
	{
		WebViewManager.Init();
		WebViewManager.SetMargins(280, 100, 0, 0);
		WebViewManager.SetURL(m_CraftHelpUrl);
		WebViewManager.SetActive(true);
	}
}
