/**
 * パーツの操作履歴を保存するクラス
 * 操作内容はCraftHistoryに記述
 */
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;

/** 履歴管理静的クラス */
public class HistoryManager
{
    // 履歴メモリ数制限
    private const int HISTORY_NUM = 50;
    // インスタンス
    private static HistoryManager m_Instance;
    // 一時記憶
    private CraftHistory m_Temporarily;
    // 編集されたか
    private bool m_IsEdited;

    // 履歴リスト
    private List<CraftHistory> m_HistoryList = new List<CraftHistory>();
    // ヒストリーインデックス
    private int m_Index = -1;

    /** プロパティインスタンス */
    public static HistoryManager Instance
    {
        // Creates the single instance on first access, so the Instance != null checks in the other
        // members always see a value.
        get { if (m_Instance == null) { m_Instance = new HistoryManager(); } return m_Instance; }
    }

    /** ヒストリーサイズ */
    public static int HistorySize
    {
        get { return Instance != null ? Instance.m_HistoryList.Count : 0; }
    }

    /** ヒストリーインデックス */
    public static int HistoryIndex
    {
        // m_Index is -1 after Init or ResetHistory and equals the count after each AddHistory, one
        // past the newest entry. The setter takes any value unchecked, and a value below the count
        // marks entries for removal by the next AddHistory.
        get { return Instance != null ? Instance.m_Index : -1; }
        set { Instance.m_Index = value; }
    }

    /** ヒストリーが編集されたか */
    public static bool IsEdited
    {
        get { return Instance != null ? Instance.m_IsEdited : false; }
        set { if (Instance == null) { return; } Instance.m_IsEdited = value; }
    }

    /** 初期化処理 */
    public static void Init()
    {
        // Keeps m_Temporarily and the history button state, unlike ResetHistory.
        HistoryIndex = -1;
        IsEdited = false;
        Instance.m_HistoryList.Clear();
    }

    /** 一時記憶に何もないときに保存する */
    public static void SetTemporarily(List<DeployParts> _dpList)
    {
        if (Instance == null) { return; }
        // Later calls keep the same pending object and replace its PrevData parts, so the newest
        // snapshot becomes the before state of the next record.
        if (Instance.m_Temporarily == null) { Instance.m_Temporarily = new CraftHistory(_dpList); }
        else
        {
            Instance.m_Temporarily.PrevData.ClearPartList();
            Instance.m_Temporarily.PrevData.AddParts(_dpList);
        }
    }

    /** 追加履歴の保存 */
    public static void SetHistoryToAdd(DeployParts _dp)
    {
        if (Instance == null) { return; }
        if (Instance.m_Temporarily == null) { Instance.m_Temporarily = new CraftHistory(); }
        // An addition has no before state, so PrevData is emptied and the added part goes into
        // NextData.
        Instance.m_Temporarily.ActionType = define.ACTION_TYPE.ADD;
        Instance.m_Temporarily.PrevData.ClearPartList();
        Instance.m_Temporarily.NextData.AddParts(_dp);

        Instance.AddHistory(Instance.m_Temporarily);
        // The stored entry is replaced by a new pending one, so later operations write to a fresh
        // object and not to the entry already in the list.
        Instance.m_Temporarily = new CraftHistory(_dp);
    }

    /** 追加履歴の保存複数 */
    public static void SetHistoryToAdds(List<DeployParts> _dpList)
    {
        if (Instance == null) { return; }
        if (Instance.m_Temporarily == null) { Instance.m_Temporarily = new CraftHistory(); }
        Instance.m_Temporarily.ActionType = define.ACTION_TYPE.ADD;
        Instance.m_Temporarily.PrevData.ClearPartList();
        Instance.m_Temporarily.NextData.AddParts(_dpList);

        Instance.AddHistory(Instance.m_Temporarily);
        Instance.m_Temporarily = new CraftHistory(_dpList);
    }

    /** 削除履歴の保存  */
    public static void SetHistoryToDelete(List<DeployParts> _dpList)
    {
        if (Instance == null) { return; }
        // Without a pending entry nothing is recorded; otherwise its PrevData is kept as the
        // before state and NextData is emptied.
        if (Instance.m_Temporarily == null) { return; }
        Instance.m_Temporarily.ActionType = define.ACTION_TYPE.DELETE;
        Instance.m_Temporarily.NextData.ClearPartList();
        Instance.AddHistory(Instance.m_Temporarily);
        Instance.m_Temporarily = new CraftHistory(_dpList);
    }

    /** 削除履歴の保存  */
    public static void SetHistoryToAllDelete(List<CraftParts> _list)
    {
        if (Instance == null) { return; }

        // Built from each part's deploy data as a standalone entry, so m_Temporarily is neither
        // used nor replaced.
        CraftHistory ch = new CraftHistory();
        ch.ActionType = define.ACTION_TYPE.ALL_DELETE;
        ch.PrevData.ClearPartList();
        foreach (CraftParts cp in _list)
        {
            ch.PrevData.AddParts(cp.GetDeployData());
        }
        ch.NextData.ClearPartList();
        Instance.AddHistory(ch);
    }

    /** グループ化履歴の保存 */
    public static void SetHistoryGroup(List<DeployParts> _dpList)
    {
        if (Instance == null) { return; }
        if (_dpList.Count <= 0) { return; }
        if (Instance.m_Temporarily == null) { return; }
        Instance.m_Temporarily.ActionType = define.ACTION_TYPE.GROUP;
        Instance.m_Temporarily.NextData.AddParts(_dpList);
        Instance.AddHistory(Instance.m_Temporarily);
        Instance.m_Temporarily = new CraftHistory(_dpList);
    }

    /** 設定変更履歴の保存 */
    public static void SetHistorySetting(Dictionary<string, object> _prevGoal, Dictionary<string, object> _prevFloor, Dictionary<string, object> _nextGoal, Dictionary<string, object> _nextFloor)
    {
        if (Instance == null) { return; }
        CraftHistory ch = new CraftHistory();
        ch.ActionType = define.ACTION_TYPE.SETTING;
        ch.PrevData.GoalCondition = _prevGoal;
        ch.PrevData.FloorCondition = _prevFloor;
        ch.NextData.GoalCondition = _nextGoal;
        ch.NextData.FloorCondition = _nextFloor;
        Instance.AddHistory(ch);
    }

    /** 変更履歴の保存 */
    public static void SetHistory(DeployParts _dp)
    {
        if (Instance == null) { return; }
        if (Instance.m_Temporarily == null) { return; }
        Instance.m_Temporarily.ActionType = define.ACTION_TYPE.UPDATE;
        Instance.m_Temporarily.NextData.AddParts(_dp);
        Instance.AddHistory(Instance.m_Temporarily);
        Instance.m_Temporarily = new CraftHistory(_dp);
    }

    /** 変更履歴の保存複数　*/
    public static void SetHistorys(List<DeployParts> _dpList)
    {
        if (Instance == null) { return; }
        if (_dpList.Count <= 0) { return; }
        if (Instance.m_Temporarily == null) { return; }
        Instance.m_Temporarily.ActionType = define.ACTION_TYPE.UPDATE;
        Instance.m_Temporarily.NextData.AddParts(_dpList);
        Instance.AddHistory(Instance.m_Temporarily);
        Instance.m_Temporarily = new CraftHistory(_dpList);
    }

    /** 履歴の保存 */
    private void AddHistory(CraftHistory _ch)
    {
        // ヒストリーが戻った状態なら
        if (m_Index >= 0 && m_HistoryList.Count > 0 && m_Index < m_HistoryList.Count)
        { m_HistoryList.RemoveRange(m_Index, m_HistoryList.Count - m_Index); }

        // After stepping back, the entries from m_Index on are removed first: with 5 entries and
        // m_Index 3, RemoveRange(3, 2) leaves 3, the append makes 4, and m_Index becomes 4.
        // m_Index is set after CheckLimit so that it matches the trimmed count.
        m_HistoryList.Add(_ch);
        // フラグリセット
        GoalManager.IsCleared = false;
        // Every recorded operation clears the goal-cleared flag set on the line above and marks
        // the history as edited.
        m_IsEdited = true;
        // 履歴保存上限チェック
        CheckLimit();
        // 現在地更新
        m_Index = m_HistoryList.Count;
    }

    /** 上限チェック */
    private void CheckLimit()
    {
        if (m_HistoryList.Count >= 1) { CraftModeUIManager.ButtonHistoryActive(true); }
        else { CraftModeUIManager.ButtonHistoryActive(false); }

        if (m_HistoryList.Count < HISTORY_NUM) { return; }
        // Once the count reaches HISTORY_NUM, the oldest entries are dropped to one below the
        // limit: at 50 entries num is 1, which leaves 49.
        int num = m_HistoryList.Count - HISTORY_NUM + 1;
        if (num <= 0) { return; }
        m_HistoryList.RemoveRange(0, num);
    }

    /** 履歴のリセット */
    public static void ResetHistory()
    {
        // Also drops the pending entry, so delete, group and update records do nothing until
        // SetTemporarily or an add creates a new one; IsEdited is left unchanged.
        if (Instance == null) { return; }
        Instance.m_HistoryList.Clear();
        Instance.m_Index = -1;
        Instance.m_Temporarily = null;
        CraftModeUIManager.ButtonHistoryActive(false);
    }

    /// <summary>
    /// Returns null outside 0 to count minus one, so passing m_Index right after an add yields
    /// null.
    /// </summary>
    public static CraftHistory GetHistory(int _index)
    {
        if (Instance == null) { return null; }
        if (_index < 0) { return null; }
        if (_index >= Instance.m_HistoryList.Count) { return null; }
        return Instance.m_HistoryList[_index];
    }
}
