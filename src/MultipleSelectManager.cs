/*
 * Turns a pointer drag in craft mode into a box selection of parts. Pressing the pointer clears
 * any current selection and anchors a rectangle at the press point in world space. Dragging
 * stretches that rectangle and shows the MultipleSelecter sized to it. Releasing reads the parts
 * the selecter's trigger collected, then selects a single part or temporarily groups several, and
 * finally clears and hides the box.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;

public class MultipleSelectManager : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    // 自身のインスタンス
    private static MultipleSelectManager m_Instance;

    // カーソルの親
    [SerializeField]
    private Transform m_CursorParant;
    private MultipleSelecter m_MultipleSelect;

    private bool m_IsDrag = false;
    private Rect m_Rect = new Rect();

    /** ドラック中かどうか */
    public static bool IsDrag
    {
        get { return m_Instance != null ? m_Instance.m_IsDrag : false; }
    }

    /** 起動時呼び出し */
    void Awake()
    {
        // A second instance destroys its own object, so the static field keeps the first one.
        if (m_Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        m_Instance = this;
    }

    void Start()
    {
        // The selection box is created once under the cursor parent and stays hidden until a drag
        // begins.
        GameObject go = Instantiate(Resources.Load(CraftPrefabPath.MULTIPLE_SELECTER)) as GameObject;
        m_MultipleSelect = go.GetComponent<MultipleSelecter>();
        m_MultipleSelect.transform.SetParent(m_CursorParant);
        m_MultipleSelect.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData _eventData)
    {
        if (CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.CRAFT) { return; }
        // Only the first touch starts a selection; with no touch active (mouse input) any press does.
        if (Input.touchCount > 0 && _eventData.pointerId != Input.touches[0].fingerId) { return; }
        m_IsDrag = true;
        if (SelectCursor.IsSelect()) 
        { 
            PartsManager.DeselectParts();
            PartsManager.SortParts();
        }
        // Both corners start at the press point; only xMax and yMax follow the drag, so width or
        // height turn negative when dragging left or down.
        Vector3 pos = Camera.main.ScreenToWorldPoint(_eventData.position);
        m_Rect.xMin = pos.x;
        m_Rect.xMax = pos.x;
        m_Rect.yMin = pos.y;
        m_Rect.yMax = pos.y;
    }

    public void OnDrag(PointerEventData _eventData)
    {
        if (CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.CRAFT) { return; }
        m_MultipleSelect.gameObject.SetActive(true);
        Vector3 pos = Camera.main.ScreenToWorldPoint(_eventData.position);
        m_Rect.xMax = pos.x;
        m_Rect.yMax = pos.y;
        m_MultipleSelect.SetSize(m_Rect);
    }

    public void OnPointerUp(PointerEventData _eventData)
    {
        if (CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.CRAFT) { return; }
        List<GameObject> selectArray = m_MultipleSelect.SelectList;
        if (selectArray.Count == 1)  // 選択がひとつならグループにはせず単製タップ操作
        {
            SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
            PartsManager.SelectParts(selectArray[0].GetComponent<CraftParts>());
        }
        else if (selectArray.Count > 1)
        {
            SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

            PartsManager.TempGrouping(selectArray);
        }

        // The selecter's list is used directly, so it is emptied here before the box is hidden and
        // IsDrag is reset.
        m_MultipleSelect.SelectList.Clear();
        m_MultipleSelect.gameObject.SetActive(false);
        m_IsDrag = false;
    }
}
