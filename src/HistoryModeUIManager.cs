/*
 * Drives the history panel that steps the craft back and forth through the edits recorded in
 * HistoryManager. The prev and next handlers read HistoryManager.HistoryIndex and pick the record
 * to replay. They dispatch on its ActionType to a History* method, which destroys scene objects by
 * name, respawns parts through PartsManager coroutines, reapplies part parameters or reparses goal
 * and floor JSON. They then move the index and refresh the buttons through the static
 * CheckButtonView. SetActive(true) records the index when the panel opens, so PushBottonExit can
 * tell whether browsing changed the craft.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft.define;

public class HistoryModeUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by the static CheckButtonView, which does nothing while this is still
    /// null.
    /// </summary>
    private static HistoryModeUIManager m_Instance = null;
    /// <summary>
    /// 前の履歴ボタン
    /// </summary>
    [SerializeField]
    private HistoryMoveButton m_ButtonPrev;
    /// <summary>
    /// 次の履歴ボタン
    /// </summary>
    [SerializeField]
    private HistoryMoveButton m_ButtonNext;

    /// <summary>
    /// 履歴の数
    /// </summary>
    [SerializeField]
    private Text m_HistoryNum;

    /// <summary>
    /// キャンバス
    /// </summary>
    [SerializeField]
    private RectTransform m_Canvas;

    /// <summary>
    /// アニメーター
    /// </summary>
    private Animator m_Animator;

    /// <summary>
    /// 表示開始時の履歴の位置
    /// </summary>
    private int m_HistoryIndex = -1;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        m_Instance = this;
        // The Animator is needed by SetActive(false), which reads its current state and fires the
        // Close trigger.
        m_Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start ()
    {
        // Moves each child of Right_UI left by a quarter of the canvas width beyond 810 units,
        // keeping its y. For a canvas 1210 wide, (1210 - 810) / 4 = 100, so each child ends at x =
        // -100. A canvas narrower than 810 gives a negative offset and moves them right instead.
        float _posx = (m_Canvas.rect.width - 810.0f) / 4.0f;
        Transform _right = transform.FindChild("Right_UI");
        RectTransform _list = _right.GetComponent<RectTransform>();
        // Enumerating a RectTransform visits its direct children only, not deeper descendants.
        foreach (RectTransform _rt in _list)
        {
            _rt.anchoredPosition = new Vector2(-_posx, _rt.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 次の履歴ボタンが押されたとき
    /// </summary>
    public void PushButtonNext()
    {
        // HistoryIndex runs from 0 to HistorySize and counts how many records are applied; redo
        // replays the record at the index and then advances. When the index equals the size there
        // is nothing to redo, and a negative index is treated as 0.
        int _index = HistoryManager.HistoryIndex;
        int _size = HistoryManager.HistorySize;
        if (_index >= _size)
        {
            return;
        }
        if (_index < 0)
        {
            _index = 0;
        }

        // ボタン音
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // Each record holds PrevData and NextData; the NEXT direction tells the handler to move
        // the scene from the first state to the second.
        CraftHistory _ch = HistoryManager.GetHistory(_index);
        switch (_ch.ActionType)
        {
        case ACTION_TYPE.ADD:
            HistoryAdd(HISTORY_ACTION.NEXT, _ch);
            break;
        case ACTION_TYPE.DELETE:
            HistoryDelete(HISTORY_ACTION.NEXT, _ch);
            break;
        case ACTION_TYPE.UPDATE:
            HistoryParams(HISTORY_ACTION.NEXT, _ch);
            break;
        case ACTION_TYPE.ALL_DELETE:
            HistoryAllDelete(HISTORY_ACTION.NEXT, _ch);
            break;
        case ACTION_TYPE.GROUP:
            HistoryGroup(HISTORY_ACTION.NEXT, _ch);
            break;
        case ACTION_TYPE.SETTING:
            HistorySetting(HISTORY_ACTION.NEXT, _ch);
            break;
        }
        // Advances past the replayed record: with 3 records and index 2, record 2 is reapplied and
        // the index becomes 3, which hides the next button.
        HistoryManager.HistoryIndex = _index + 1;
        CheckButtonView();
    }

    /// <summary>
    /// 前の履歴ボタンが押されたとき
    /// </summary>
    public void PushButtonPrev()
    {
        // Undo replays the record just below the index, so index 0 means there is nothing to undo;
        // an index past the end is clamped so the last record is undone.
        int _index = HistoryManager.HistoryIndex - 1;
        int _size = HistoryManager.HistorySize;
        if (_index < 0)
        {
            return;
        }
        if (_index >= _size)
        {
            _index = _size - 1;
        }

        // ボタン音
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // In the PREV direction each handler restores the state stored in PrevData.
        CraftHistory _ch = HistoryManager.GetHistory(_index);
        switch (_ch.ActionType)
        {
        case ACTION_TYPE.ADD:
            HistoryAdd(HISTORY_ACTION.PREV, _ch);
            break;
        case ACTION_TYPE.DELETE:
            HistoryDelete(HISTORY_ACTION.PREV, _ch);
            break;
        case ACTION_TYPE.UPDATE:
            HistoryParams(HISTORY_ACTION.PREV, _ch);
            break;
        case ACTION_TYPE.ALL_DELETE:
            HistoryAllDelete(HISTORY_ACTION.PREV, _ch);
            break;
        case ACTION_TYPE.GROUP:
            HistoryGroup(HISTORY_ACTION.PREV, _ch);
            break;
        case ACTION_TYPE.SETTING:
            HistorySetting(HISTORY_ACTION.PREV, _ch);
            break;
        }
        // The index drops to the undone record; from 3, record 2 is undone and the index becomes
        // 2.
        HistoryManager.HistoryIndex = _index;
        CheckButtonView();
    }


    /// <summary>
    /// 戻るボタンが押されたとき
    /// </summary>
    public void PushBottonExit()
    {
        // ボタン音
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // 物理演算モードへ
        CraftModeUIManager.CheckGotoPhysics();

        // 履歴の位置が変わっていたらクリア状態を消す
        if (m_HistoryIndex != HistoryManager.HistoryIndex)
        {
            // Moving through history changes the craft, so an earlier clear no longer counts and
            // the craft is flagged as edited; if the index is back where it was when the panel
            // opened, both are left untouched.
            jp.co.lanvivia.physics.craft.GoalManager.IsCleared = false;
            HistoryManager.IsEdited = true;
        }

        // クラフトモードに戻す
        jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode = jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.CRAFT;

        // パーツの再ソート
        jp.co.lanvivia.physics.craft.PartsManager.SortParts();
    }

    /// <summary>
    /// パーツの追加
    /// </summary>
    void HistoryAdd(HISTORY_ACTION _action, CraftHistory _ch)
    {
        // NextData of an ADD record lists the parts that were added. Undo destroys the scene
        // objects with those names. Redo first destroys any that still exist, then respawns the
        // whole list asynchronously.
        if (_action == HISTORY_ACTION.PREV)
        {
            // パーツを消す
            foreach (jp.co.lanvivia.physics.craft.DeployParts _dp in _ch.NextData.PartsList)
            {
                GameObject _go = GameObject.Find(_dp.ObjectName);
                if (_go != null)
                {
                    Destroy(_go);
                }
            }
        }
        else
        {
            // パーツを生成する
            foreach (jp.co.lanvivia.physics.craft.DeployParts _dp in _ch.NextData.PartsList)
            {
                // Removing objects that already carry these names before spawning means only the
                // respawned objects hold them afterwards.
                GameObject _go = GameObject.Find(_dp.ObjectName);
                if (_go != null)
                {
                    Destroy(_go);
                }
            }
            // The spawn runs as a coroutine on this component, so the parts may appear over later
            // frames. GetNewLoadUUIDList builds the UUID list from the same parts list.
            StartCoroutine(jp.co.lanvivia.physics.craft.PartsManager.AddCraftPartsToLoadAsset(_ch.NextData.PartsList, jp.co.lanvivia.physics.craft.PartsManager.GetNewLoadUUIDList(_ch.NextData.PartsList)));
        }
    }

    /// <summary>
    /// パーツの削除
    /// </summary>
    void HistoryDelete(HISTORY_ACTION _action, CraftHistory _ch)
    {
        // PrevData of a DELETE record lists the removed parts. Undo clears any same-named objects
        // and then respawns them. Redo destroys them again.
        if (_action == HISTORY_ACTION.PREV)
        {
            // パーツを生成する
            foreach (jp.co.lanvivia.physics.craft.DeployParts _dp in _ch.PrevData.PartsList)
            {
                GameObject _go = GameObject.Find(_dp.ObjectName);
                if (_go != null)
                {
                    Destroy(_go);
                }
            }
            StartCoroutine(jp.co.lanvivia.physics.craft.PartsManager.AddCraftPartsToLoadAsset(_ch.PrevData.PartsList, jp.co.lanvivia.physics.craft.PartsManager.GetNewLoadUUIDList(_ch.PrevData.PartsList)));
        }
        else
        {
            // パーツを消す
            foreach (jp.co.lanvivia.physics.craft.DeployParts _dp in _ch.PrevData.PartsList)
            {
                GameObject _go = GameObject.Find(_dp.ObjectName);
                if (_go != null)
                {
                    Destroy(_go);
                }
            }
        }
    }

    /// <summary>
    /// パーツのパラメータ変更
    /// </summary>
    void HistoryParams(HISTORY_ACTION _action, CraftHistory _ch)
    {
        // UPDATE records store full part data on both sides; undo applies PrevData and redo
        // applies NextData.
        if (_action == HISTORY_ACTION.PREV)
        {
            HistoryParams(_ch.PrevData.PartsList);
        }
        else
        {
            HistoryParams(_ch.NextData.PartsList);
        }
    }
    void HistoryParams(List<jp.co.lanvivia.physics.craft.DeployParts> _list)
    {
        // Parts are matched to scene objects by ObjectName. Entries with no such object, or with
        // no CraftParts component, are skipped without notice. Each match takes all of its stored
        // values through SetDeployData.
        foreach (jp.co.lanvivia.physics.craft.DeployParts _dp in _list)
        {
            GameObject _go = GameObject.Find(_dp.ObjectName);
            if (_go == null)
            {
                continue;
            }
            CraftParts _cp = _go.GetComponent<CraftParts>();
            if (_cp == null)
            {
                continue;
            }
            // データをセットする
            _cp.SetDeployData(_dp);
        }
    }

    /// <summary>
    /// 全パーツの削除
    /// </summary>
    void HistoryAllDelete(HISTORY_ACTION _action, CraftHistory _ch)
    {
        // Undo respawns every part in PrevData without first clearing same-named objects; redo
        // destroys the objects named in PrevData, the parts that existed before the delete.
        if (_action == HISTORY_ACTION.PREV)
        {
            // パーツを生成する
            StartCoroutine(jp.co.lanvivia.physics.craft.PartsManager.AddCraftPartsToLoadAsset(_ch.PrevData.PartsList, jp.co.lanvivia.physics.craft.PartsManager.GetNewLoadUUIDList(_ch.PrevData.PartsList)));
        }
        else
        {
            // パーツを消す
            foreach (jp.co.lanvivia.physics.craft.DeployParts _dp in _ch.PrevData.PartsList)
            {
                GameObject _go = GameObject.Find(_dp.ObjectName);
                if (_go != null)
                {
                    Destroy(_go);
                }
            }
        }
    }

    /// <summary>
    /// パーツの利用の切り替え
    /// </summary>
    void HistoryGroup(HISTORY_ACTION _action, CraftHistory _ch)
    {
        // GROUP records swap one set of parts for another: undo removes the parts in NextData and
        // respawns those in PrevData, and redo does the reverse.
        if (_action == HISTORY_ACTION.PREV)
        {
            HistoryGroup(_ch.PrevData.PartsList, _ch.NextData.PartsList);
        }
        else
        {
            HistoryGroup(_ch.NextData.PartsList, _ch.PrevData.PartsList);
        }
    }

    void HistoryGroup(List<jp.co.lanvivia.physics.craft.DeployParts> _add, List<jp.co.lanvivia.physics.craft.DeployParts> _del)
    {
        // パーツを消す
        foreach(jp.co.lanvivia.physics.craft.DeployParts _dp in _del)
        {
            // Objects that are not found are skipped, so a part that is already gone does not stop
            // the loop.
            GameObject _go = GameObject.Find(_dp.ObjectName);
            if (_go == null)
            {
                continue;
            }
            Destroy(_go);
        }
        // パーツを生成する
        StartCoroutine(jp.co.lanvivia.physics.craft.PartsManager.AddCraftPartsToLoadAsset(_add, jp.co.lanvivia.physics.craft.PartsManager.GetNewLoadUUIDList(_add)));
    }

    /// <summary>
    /// 設定を変える
    /// </summary>
    void HistorySetting(HISTORY_ACTION _action, CraftHistory _ch)
    {
        // SETTING records hold goal and floor conditions as JSON; the chosen side is parsed back
        // into GoalManager first and then FloorManager.
        if (_action == HISTORY_ACTION.PREV)
        {
            // クリア条件を変更する
            jp.co.lanvivia.physics.craft.GoalManager.ParseFromJSON(_ch.PrevData.GoalCondition);

            // フィールドのパラメータを変更する
            jp.co.lanvivia.physics.craft.FloorManager.ParseFromJSON(_ch.PrevData.FloorCondition);
        }
        else
        {
            // クリア条件を変更する
            jp.co.lanvivia.physics.craft.GoalManager.ParseFromJSON(_ch.NextData.GoalCondition);

            // フィールドのパラメータを変更する
            jp.co.lanvivia.physics.craft.FloorManager.ParseFromJSON(_ch.NextData.FloorCondition);
        }
    }

    /// <summary>
    /// ボタンの表示切り替え
    /// </summary>
    public static void CheckButtonView()
    {
        // Static so other code can refresh the panel after changing history; it does nothing
        // before an instance has awoken.
        if (m_Instance == null)
        {
            return;
        }

        // With no records both buttons are hidden and the counter text keeps its last value.
        if (HistoryManager.HistorySize <= 0)
        {
            m_Instance.m_ButtonPrev.SetActive(false);
            m_Instance.m_ButtonNext.SetActive(false);
            return;
        }

        // Prev shows whenever the index is above 0, and next whenever the index is below the size.
        m_Instance.m_ButtonPrev.SetActive(HistoryManager.HistoryIndex > 0);
        m_Instance.m_ButtonNext.SetActive(HistoryManager.HistoryIndex < HistoryManager.HistorySize);
        // The counter shows states, not records: HistorySize records give HistorySize + 1 states.
        // With 3 records it reads 1/4 at index 0 and 4/4 after all three are redone.
        m_Instance.m_HistoryNum.text = System.Convert.ToString(HistoryManager.HistoryIndex + 1) + "/" + System.Convert.ToString(HistoryManager.HistorySize + 1);
    }

    /// <summary>
    /// メニューの表示切り替え
    /// </summary>
    public void SetActive(bool _flag)
    {
        // Opening stores the current index as the baseline that PushBottonExit compares against.
        if (_flag)
        {
            gameObject.SetActive(true);
            m_HistoryIndex = HistoryManager.HistoryIndex;
        }
        else if (gameObject.activeSelf == true)
        {
            // Nothing happens if the object is already inactive, and the trigger is not fired
            // again while the layer-0 state is already CraftUI_Close. Otherwise input is turned
            // off through EventSystemMonitor for the close animation.
            AnimatorStateInfo _sInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
            int _stateID = _sInfo.fullPathHash;
            if (_stateID != Animator.StringToHash("Base Layer.CraftUI_Close"))
            {
                EventSystemMonitor.SetActive(false);
                m_Animator.SetTrigger("Close");
            }
        }
    }

    /// <summary>
    /// UIを閉じる
    /// </summary>
    public void CloseUI()
    {
        // Turns EventSystemMonitor back on after the SetActive(false) close path turned it off,
        // then hides the panel.
        EventSystemMonitor.SetActive(true);
        gameObject.SetActive(false);
    }
}
