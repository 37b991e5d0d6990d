using System.Collections;

/// <summary>
/// 言語 (画像などの配列の添字)
/// </summary>
public enum LANGUAGE_TYPE
{
	JAPANESE,
	ENGLISH,
}

/// <summary>
/// 端末の言語設定の管理
/// </summary>
public static class SystemLanguageManager
{
	public static IEnumerator InitData()
	{
		yield break;
	}
}
