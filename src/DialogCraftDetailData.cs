/*
 * Fills a detail dialog from one CraftDetailData: its text fields, counts and per-star vote
 * gauges. Init stretches the dialog to its parent's height. OpenedProcess shows the information
 * panel and resets its scrollbar. SetCraftDetailData must be called to fill the fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// ========== クラフト詳細情報を表示するダイアログクラス ==========
public class DialogCraftDetailData : DialogBase
{
    // ========== インスペクター情報の定義 ==========
    [SerializeField]
    private Text m_TitleText;                   // タイトル
    [SerializeField]
    private GameObject m_Information;           // 説明
    [SerializeField]
    private Text m_InformationCommentText;      // 説明
    [SerializeField]
    private Text m_InformationIdText;           // ID
    [SerializeField]
    private Text m_InformationStatusText;       // 状態
    [SerializeField]
    private Text m_InformationDateText;         // 作成日時
    [SerializeField]
    private Text m_InformationCreatorText;      // 製作者
    [SerializeField]
    private Text m_InformationTagText;          // タグ
    [SerializeField]
    private Text m_InformationMylistCountText;  // マイリスト数
    [SerializeField]
    private Text m_InformationPlayCountText;    // プレイ数
    [SerializeField]
    private Text m_InformationClearRateText;    // クリア率
    [SerializeField]
    private Scrollbar m_InformationScrollbar;   // 情報スクロールバー

    [SerializeField]
    private Text m_ReviewLikeCountText;         // フォロー件数
    [SerializeField]
    private Text m_ReviewDifficultyVoteSumText; // 難易度投票数合計
    [SerializeField]
    private Slider[] m_ReviewDifficultyVotes;   // 難易度投票ゲージ
    private CraftDetailData m_CraftDataInfo;    // クラフト詳細情報

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Keeps the current width and copies the parent's height, so the dialog fills its parent
        // vertically.
        var rt = transform as RectTransform;
        var pt = transform.parent as RectTransform;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, pt.sizeDelta.y);
    }

    /// <summary>
    /// ダイアログ開始後処理
    /// </summary>
    protected override void OpenedProcess()
    {
        base.OpenedProcess();

        m_Information.SetActive(true);
        // Resets the scrollbar to value 1 every time the dialog opens.
        m_InformationScrollbar.value = 1.0f;
    }

    /// <summary>
    /// クラフト詳細データをダイアログに設定する
    /// </summary>
    /// <param name="_detailData">クラフト詳細データ</param>
    public void SetCraftDetailData(CraftDetailData _detailData)
    {
        m_CraftDataInfo = _detailData;

        // The title is shown as the current release state in 【】 brackets, followed by the title.
        m_TitleText.text = $"【{m_CraftDataInfo.GetReleaseStateCurrent()}】{m_CraftDataInfo.Title}";
        m_InformationCommentText.text = m_CraftDataInfo.Description;
        m_InformationIdText.text = $"No. {m_CraftDataInfo.CraftID}";
        m_InformationStatusText.text = m_CraftDataInfo.GetReleaseStateCurrent();
        m_InformationDateText.text = m_CraftDataInfo.GetCreatedAtDateTime().ToString("yyyy/MM/dd HH:mm:ss");
        m_InformationCreatorText.text = m_CraftDataInfo.CraftUserName;
        m_InformationTagText.text = $"{CategoryTagManager.GetTagName(m_CraftDataInfo.CategoryTagID)}シリーズ";
        // "N0" adds group separators with no decimals, so 12345 becomes "12,345" in a culture that
        // uses commas.
        m_InformationMylistCountText.text = m_CraftDataInfo.MylistCount.ToString("N0");
        m_InformationPlayCountText.text = m_CraftDataInfo.PlayedCount.ToString("N0");
        // "N2" keeps two decimals, so a rate of 37.5 shows as "37.50%".
        m_InformationClearRateText.text = $"{m_CraftDataInfo.GetClearRate().ToString("N2")}%";

        m_ReviewLikeCountText.text = $"{m_CraftDataInfo.ThumbsupCount.ToString("N0")} 件";

        int votesSum = m_CraftDataInfo.StarCountList.Sum();
        m_ReviewDifficultyVoteSumText.text = $"評価件数 {votesSum.ToString("N0")} 件";

        // StarCountList is indexed by slider position, so it needs at least as many entries as
        // there are sliders.
        for (int i = 0; i < m_ReviewDifficultyVotes.Length; i++)
        {
            if (votesSum != 0)
            {
                // Each gauge shows its share of all votes. For counts {1, 3} the sum is 4, giving
                // values 0.25 and 0.75.
                m_ReviewDifficultyVotes[i].value = m_CraftDataInfo.StarCountList[i] / (float)votesSum;
            }
            else
            {
                // With no votes every gauge is set to 0, which avoids dividing by zero.
                m_ReviewDifficultyVotes[i].value = 0;
            }
        }
    }
}
