/*
 * Shows the stored transfer ID on open and copies it to the clipboard on request, then shows an
 * alert confirming the copy.
 */
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログ - 引き継ぎ情報コード出力
/// </summary>
public class DialogShowHandoffCode : DialogBase
{
    /// <summary>
    /// Holds GameData.TransferId, which is an empty string when no ID is stored; the copy button
    /// copies whatever this text holds.
    /// </summary>
    [SerializeField] Text m_HandoffCodeView;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // 表示コードを設定する
        m_HandoffCodeView.text = GameData.TransferId;
    }

    /// <summary>
    /// 「引き継ぎコードをコピー」ボタン押下
    /// </summary>
    public void PushCopyHandoffCode()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // クリップボードにコピーする
        UtilityPlugin.CopyClipBoard(m_HandoffCodeView.text);

        // 注意メッセージを出す
        SNSManager.AlertView("コピー", "引き継ぎIDをコピーしました。");
    }
}
