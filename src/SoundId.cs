/// <summary>
/// 効果音の番号 : SoundManager の効果音リストの添字 (0 はボタン音、1 は成功音)
/// </summary>
public static class SceneDefine
{
	public enum SE
	{
		SE_DECISION = 0,
		SE_SUCCESS = 1,
	}
}
