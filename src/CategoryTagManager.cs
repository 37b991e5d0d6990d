using System.Collections.Generic;

/// <summary>
/// カテゴリータグマネージャー.
/// </summary>
public static class CategoryTagManager
{
    /// <summary>
    /// タグリスト.
    /// </summary>
    private static List<TagData> m_TagList = null;

    /// <summary>
    /// タグリストを設定する.
    /// </summary>
    /// <param name="_list">タグリスト</param>
	public static void SetTagList(List<TagData> _list)
    {
        m_TagList = _list;
    }

    /// <summary>
    /// タグ名を取得する.
    /// </summary>
    /// <param name="_tagid">タグID</param>
    /// <returns>タグ名</returns>
    public static string GetTagName(int _tagid)
    {
        // With no list set, lookups return an empty name or ID 0, and GetTagListToUsable returns
        // null rather than an empty list.
        if (m_TagList == null)
            return string.Empty;

        TagData tag = m_TagList.Find(x => x.TagID == _tagid);
        if (tag == null)
            return string.Empty;

        return tag.TagName;
    }

    /// <summary>
    /// クラフト用タグの表示名リストを取得する.
    /// </summary>
    /// <returns>クラフト用タグの表示名リスト</returns>
    public static List<string> GetTagListToUsable()
    {
        if (m_TagList == null)
            return null;

        List<string> list = new List<string>();

        foreach (var tag in m_TagList)
        {
            // Only tags flagged for crafting are offered, in list order.
            if (tag.UsableForCraft == true)
                list.Add(tag.TagName);
        }

        return list;
    }

    /// <summary>
    /// タグ表示名からタグIDを得る.
    /// </summary>
    /// <param name="_name">タグ表示名</param>
    /// <returns>タグID</returns>
    public static int GetTagID(string _name)
    {
        if (m_TagList == null)
            return 0;

        // Matches by exact display name; if names are duplicated, the first tag in the list wins.
        TagData tag = m_TagList.Find(x => x.TagName.Equals(_name));
        if (tag == null)
            return 0;

        return tag.TagID;
    }
}
