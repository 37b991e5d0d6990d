/// <summary>
/// シェアする内容
/// </summary>
public enum SHARE_TYPE
{
	USER_INFO,
	CRAFT_DATA,
}
