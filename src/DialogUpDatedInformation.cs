using jp.co.lanvivia.physics.craft;
using UnityEngine;

/// <summary>
/// ダイアログ - アップデート情報通知
/// </summary>
public class DialogUpDatedInformation : DialogBase
{
    /// <summary>
    /// 「閉じる」ボタン押下
    /// </summary>
    public void PushClose()
    {
        // Plays the OK sound and closes the dialog.
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CloseDialog();
    }
}
