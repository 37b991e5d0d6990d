using UnityEngine;

/// <summary>
/// クラフト情報の通信 (一覧取得、情報更新、公開、非公開)
/// </summary>
public class CraftInformationConnecter : MonoBehaviour
{
	public static void StartGetCraftList()
	{
	}

	public static void StartReleaseCraftData(string _title, int _tagID, string _description)
	{
	}

	public static void StartCloseCraftData()
	{
	}

	public static void StartUpdataCraftInformation(string _title, int _tagID, string _description, bool _public)
	{
	}
}
