/*
 * Collects the parts covered by the drag box. The manager sizes the box trigger collider through
 * SetSize. Trigger enter marks a part as multiple-selected and adds it to the list, and trigger
 * exit releases it and removes it. The manager reads the list on release and then clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;

public class MultipleSelecter : MonoBehaviour
{
    private BoxCollider2D m_Collider;
    private GameObject m_ViewImage;
    [SerializeField]
    private List<GameObject> m_SelectList = new List<GameObject>();

    /** 選択リストの取得 */
    public List<GameObject> SelectList
    {
        get { return m_SelectList; }
    }

    /** 起動時呼び出し */
    void Awake()
    {
        m_Collider = GetComponent<BoxCollider2D>();
        // Needs a child named ViewImage; without it FindChild returns null and the next line
        // throws.
        Transform viewImageObj = transform.FindChild("ViewImage");
        m_ViewImage = viewImageObj.gameObject;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /** 範囲指定 */
    public void SetSize(Rect _rect)
    {
        transform.position = _rect.center;
        // Absolute sizes handle the negative widths the manager's rectangle gets when dragged left
        // or down, and the center is correct for either sign.
        float x = Mathf.Abs(_rect.size.x);
        float y = Mathf.Abs(_rect.size.y);
        m_Collider.size = new Vector2(x, y);
        // ビューイメージは中心から伸びるので2で割っておく
        m_ViewImage.transform.localScale = new Vector3( x / 2.0f, y / 2.0f, 1.0f);
    }

    /** 選択リストに追加 */
    void AddCraftParts(GameObject _obj)
    {
        if (m_SelectList.Contains(_obj)) { return; }
        m_SelectList.Add(_obj);
    }

    /** トリガー接触時関数 */
    void OnTriggerEnter2D(Collider2D _collider)
    {
        // Colliders without a PartsTouchEvent or a linked part are ignored; each entered part is
        // listed at most once.
        PartsTouchEvent pce = _collider.GetComponent<PartsTouchEvent>();
        if (pce == null) { return; }
        CraftParts cParts = pce.m_CraftParts;
        if (cParts == null) { return; }
        cParts.MultipleSelect();
        AddCraftParts(cParts.gameObject);
    }

    /** トリガー退出時 */
    void OnTriggerExit2D(Collider2D _collider)
    {
        PartsTouchEvent pce = _collider.GetComponent<PartsTouchEvent>();
        if ( pce == null ) { return; }
        CraftParts cParts = pce.m_CraftParts;
        if (cParts == null) { return; }
        cParts.ReleaseSelect();
        m_SelectList.Remove(cParts.gameObject);
    }
}
