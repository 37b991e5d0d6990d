using UnityEngine;

/// <summary>
/// お知らせページ
/// </summary>
public class InfoPageManager : MonoBehaviour
{
	/// <summary>
	/// お知らせを表示する
	/// </summary>
	public void ViewInformation()
	{
	}
}
