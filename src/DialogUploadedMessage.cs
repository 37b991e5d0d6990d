/*
 * Closes the upload-complete message; in menu mode that is all it does, otherwise it returns to
 * the main menu.
 */
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ダイアログ - アップロード完了メッセージ
/// </summary>
public class DialogUploadedMessage : DialogBase
{
    /// <summary>
    /// 「閉じる」ボタン押下
    /// </summary>
    public void PuchClose()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // メニュー画面の場合は閉じるだけ
        if (CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.MENU)
        {
            CloseDialog();
        }
        else
        {
            // メニュー画面に戻る
            DialogManager.RemoveHoldDialog();
            // CloseDialog runs right after the fade starts, while the switch to the main menu's
            // craft page happens only in the fade-out callback, after the held dialog has been
            // removed.
            FadeManager.StartFadeOut(
            () =>
            {
                SceneStraideData.NextMenuPage = MENU_PAGE.CRAFT;
                CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
                SceneManager.LoadScene("01_MainMenu");
            });
            CloseDialog();
        }
    }
}
