/*
 * Asks for a user name on the title screen. The start button works only once the toggle is on and
 * the name is not empty, and it then passes the name to TitleManager.StartUserNameUpDate. Init
 * turns the toggle off and leaves the name field as the prefab set it; the rule button opens the
 * policy page in the browser.
 */
using System;
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログ - ユーザー名更新(タイトル用)
/// </summary>
public class DialogUpDateUserNameToTitle : DialogBase
{
    [SerializeField] private InputField m_EditName;
    [SerializeField] private Toggle m_Toggle;
    [SerializeField] private Button m_ButtonStart;
    [SerializeField] private Text m_ButtonStartText;

    private bool m_isGotoMain;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();
        m_Toggle.isOn = false;

        CheckGotoMain();
    }

    public void EndEditUserName()
    {
        // 改行を取る
        m_EditName.text = m_EditName.text.Replace("\n", string.Empty);

        CheckGotoMain();
    }

    public void ChangeToggleValue()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CheckGotoMain();
    }

    private void CheckGotoMain()
    {
        // Both conditions are rechecked after every name edit and toggle change; only the colours
        // show the result, so PushButtonStart checks m_isGotoMain itself.
        if (m_Toggle.isOn && !string.IsNullOrEmpty(m_EditName.text))
        {
            m_ButtonStart.targetGraphic.color = new Color(1.0f, 0.5f, 1.0f, 0.5f);
            m_ButtonStartText.color = Color.white;
            m_isGotoMain = true;
        }
        else
        {
            m_ButtonStart.targetGraphic.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            m_ButtonStartText.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            m_isGotoMain = false;
        }
    }

    public void PushButtonRule()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        Application.OpenURL("http://www.company.example/contents/q/craft/policy");
    }

    public void PushButtonStart()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        if (!m_isGotoMain) return;

        // Marks the dialog held before the name update starts.
        IsClosedHold = true;
        TitleManager.StartUserNameUpDate(m_EditName.text);		// ユーザー名変更
    }
}
