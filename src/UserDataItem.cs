/*
 * A UI row showing a title, a value and a unit. LoadPrefab instantiates the row from Resources,
 * fills its three texts and attaches it under the given parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserDataItem : MonoBehaviour
{
    [SerializeField]
    private Text m_ItemTitle = null;
    [SerializeField]
    private Text m_ItemContent = null;
    [SerializeField]
    private Text m_ItemUnit = null;

    public void SetParam(string _title, string _content, string _unit)
    {
        // All three Text references must be assigned on the prefab; otherwise this throws.
        m_ItemTitle.text = _title;
        m_ItemContent.text = _content;
        m_ItemUnit.text = _unit;
    }

    //==================================================
    // Prefabロード処理
    //==================================================
    public static GameObject LoadPrefab(RectTransform _parant, string _title, string _content, string _unit)
    {
        // プレファブ取得
        GameObject obj = Instantiate(Resources.Load("Prefab/01_Menu/Ranking/UserDataItem")) as GameObject;
        // The prefab must carry a UserDataItem and a RectTransform.
        UserDataItem userDataItem = obj.GetComponent<UserDataItem>();
        userDataItem.SetParam(_title, _content, _unit);
        RectTransform rectTransform = obj.GetComponent<RectTransform>();
        rectTransform.SetParent(_parant);
        // SetParent keeps the world position by default, which can change the local scale, so the
        // scale is reset to 1 afterwards.
        rectTransform.localScale = Vector3.one;
        return obj;
    }
}
