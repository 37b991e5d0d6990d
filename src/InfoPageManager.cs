using UnityEngine;

/// <summary>
/// お知らせページ
/// </summary>
public class InfoPageManager : MonoBehaviour
{
	/// <summary>
	/// お知らせのURL
	/// </summary>
	[SerializeField]
	private string m_InformationUrl = "http://www.app.example/contents/q/craft/information";

	/// <summary>
	/// お知らせを表示する (ヘッダーと左のメニューを避けて表示)
	/// </summary>
	public void ViewInformation()
	{
		WebViewManager.Init();
		WebViewManager.SetMargins(280, 100, 0, 0);
		WebViewManager.SetURL(m_InformationUrl);
		WebViewManager.SetActive(true);
	}
}
