using UnityEngine;

/// <summary>
/// ヘルプページ
/// </summary>
public class HelpPageManager : MonoBehaviour
{
	/// <summary>
	/// クラフトのヘルプを表示する
	/// </summary>
	public void ViewCraft()
	{
	}
}
