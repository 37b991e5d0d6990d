/*
 * Edits the user name held by RankingManager. Init prefills it, every finished edit strips
 * newlines and rechecks it, and the change button sends it to RankingManager.StartUserNameUpDate
 * only when it is not empty.
 */
using System;
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログ - ユーザー名更新
/// </summary>
public class DialogUpDateUserName : DialogBase
{
    [SerializeField] private InputField m_EditName;
    [SerializeField] private Button m_ButtonChange;
    [SerializeField] private Text m_ButtonChangeText;

    /// <summary>
    /// Set by CheckGotoMain; true only for a non-empty name.
    /// </summary>
    private bool m_isGotoMain;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();
        m_EditName.text = RankingManager.GetUserName();

        CheckGotoMain();
    }

    public void EndEditUserName()
    {
        // 改行を取る
        m_EditName.text = m_EditName.text.Replace("\n", string.Empty);

        CheckGotoMain();
    }

    private void CheckGotoMain()
    {
        if (!string.IsNullOrEmpty(m_EditName.text))
        {
            // Only the colours change, not Button.interactable, so presses still arrive and
            // PushButtonChange checks m_isGotoMain itself; a name made only of spaces counts as
            // non-empty.
            m_ButtonChange.targetGraphic.color = new Color(1.0f, 0.5f, 1.0f, 0.5f);
            m_ButtonChangeText.color = Color.white;
            m_isGotoMain = true;
        }
        else
        {
            m_ButtonChange.targetGraphic.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            m_ButtonChangeText.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            m_isGotoMain = false;
        }
    }

    public void PushButtonChange()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        if (!m_isGotoMain) return;

        // The dialog is marked held before the name update starts.
        IsClosedHold = true;
        RankingManager.StartUserNameUpDate(m_EditName.text);		// ユーザー名変更
    }

    /// <summary>
    /// 「閉じる」ボタン押下
    /// </summary>
    public void PushButtonClose()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CloseDialog();
    }
}
