/*
 * Lets the user enter a handoff code and send it through HandoffCodeConnector. CheckSend is the
 * single place that sets the field text, the send button's colors and the flag that allows
 * sending. Init calls it with an empty string, and every end of editing calls it again.
 * PushButtonSend only sends when that flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

// ========== クラフトID入力ダイアログクラス ==========
public class DialogInputHandoffCode : DialogBase
{
    // ========== インスペクター情報の定義 ==========
    [SerializeField]
    private InputField m_CodeInput;             // 入力フィールド
    [SerializeField]
    private Button m_ButtonSend;                // 送信ボタン
    [SerializeField]
    private Text m_ButtonSendText;              // 送信ボタンテキスト
    private bool m_IsSendOK;                    // クラフトID情報送信可能フラグ

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();
        // Starting from an empty code leaves the send button greyed out and sending disabled.
        CheckSend(string.Empty);
    }

    /// <summary>
    /// クラフトID情報送信可否の確認
    /// </summary>
    /// <param name="_code">入力されたクラフトドのクラフトID</param>
    private void CheckSend(string _code)
    {
        // Both null and empty count as no code. Whitespace such as " " counts as a code and
        // enables sending.
        if (string.IsNullOrEmpty(_code))
        {
            m_CodeInput.text = string.Empty;
            m_ButtonSend.targetGraphic.color = new Color(0.500f, 0.500f, 0.500f, 0.5f);
            m_ButtonSendText.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            m_IsSendOK = false;
        }
        else
        {
            // Writes the code back to the field and switches the button to pink with white text.
            m_CodeInput.text = _code;
            m_ButtonSend.targetGraphic.color = new Color(1.00f, 0.500f, 1.00f, 0.5f);
            m_ButtonSendText.color = Color.white;
            m_IsSendOK = true;
        }
    }

    /// <summary>
    /// クラフトID情報を送信
    /// </summary>
    public void PushButtonSend()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // The flag only changes when editing ends, so the send check reflects the last finished
        // edit.
        if (!m_IsSendOK)
        {
            return;
        }

        HandoffCodeConnector.StartHandoff(m_CodeInput.text);
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void PushButtonClose()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CloseDialog();
    }

    /// <summary>
    /// 入力終了時のクラフトID確認
    /// </summary>
    public void EndEditHandoffCode()
    {
        CheckSend(m_CodeInput.text);
    }
}
