/*
 * Explains why a slot cannot be edited: Init picks one of three inspector-set messages from the
 * selected slot's release state, and the close button plays the button sound and closes the
 * dialog.
 */
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログ - 編集不可
/// </summary>
public class DialogNotEdit : DialogBase
{
    [SerializeField] private Text m_Message;        // メッセージテキスト

    [SerializeField] private string m_MessageReview = "この問題は「審査中」のため編集できません。\n編集するには「非公開」にする必要があります。";
    [SerializeField] private string m_MessageStopRelease = "「公開停止中」のため編集できません。\n編集するには「非公開」にする必要があります。";
    [SerializeField] private string m_MessageRelease = "他のユーザーに「公開中」のため編集できません。\n編集するには「非公開」にする必要があります。";

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Integer division keeps only the digits from the ten-millions place up, e.g. 20000005 /
        // 10000000 = 2 selects the stopped-release message; a result other than 1, 2 or 3 leaves
        // m_Message's text unchanged.
        int tmpRelease = SceneStraideData.SlotData.ReleaseState / 10000000;
        if (tmpRelease == 1)
        {
            m_Message.text = m_MessageRelease;
        }
        else if (tmpRelease == 2)
        {
            m_Message.text = m_MessageStopRelease;
        }
        else if (tmpRelease == 3)
        {
            m_Message.text = m_MessageReview;
        }
    }

    /// <summary>
    /// 「閉じる」ボタン押下
    /// </summary>
    public void PushClose()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CloseDialog();
    }
}
