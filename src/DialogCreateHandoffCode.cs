/*
 * A paged guide dialog that shows one page at a time with a "current / total" label. The back and
 * next buttons wrap around. Two buttons open the dialogs for creating or entering a handoff code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ========== クラフトID発行、入力ダイアログクラス ==========
public class DialogCreateHandoffCode : DialogBase
{
    // ========== インスペクター情報の定義 ==========
    [SerializeField]
    private List<GameObject> m_PageList;        // ページリスト
    [SerializeField]
    private Text m_PageIndex;                   // ページインデックス
    private int m_NowPageIndex;                 // 今見てるページ番号

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // The index starts at its default of 0, so the dialog opens on the first page.
        SetViewPage();
    }

    /// <summary>
    /// ページを見えるようにする
    /// </summary>
    private void SetViewPage()
    {
        for (int i = 0; i < m_PageList.Count; i++)
        {
            // Only the page whose index matches is active. All other pages are hidden.
            m_PageList[i].SetActive(i == m_NowPageIndex);
        }

        // Shows the index counted from one, for example "1 / 3".
        m_PageIndex.text = $"{m_NowPageIndex + 1} / {m_PageList.Count}";
    }

    /// <summary>
    /// ページを戻す
    /// </summary>
    public void PushBack()
    {
        // Adding Count before the modulo keeps the result non-negative: from 0 of 3 pages, (0 - 1
        // + 3) % 3 = 2. The list must not be empty, since Count is the divisor.
        m_NowPageIndex = (m_NowPageIndex - 1 + m_PageList.Count) % m_PageList.Count;
        SetViewPage();
    }

    /// <summary>
    /// ページを進める
    /// </summary>
    public void PushNext()
    {
        // Wraps from the last page to the first: with 3 pages, (2 + 1) % 3 = 0.
        m_NowPageIndex = (m_NowPageIndex + 1) % m_PageList.Count;
        SetViewPage();
    }

    /// <summary>
    /// クラフトID発行ダイアログを開く
    /// </summary>
    public void PushCreateID()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        IsClosedHold = true;
        DialogManager.StartDialogCheckCreateHandoffCode();
    }

    /// <summary>
    /// クラフトID入力ダイアログを開く
    /// </summary>
    public void PushInputID()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        IsClosedHold = true;
        DialogManager.StartDialogInputHandoffCode();
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void PushClose()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CloseDialog();
    }
}
