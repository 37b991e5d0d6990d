// ========== 固定アップロード情報ダイアログクラス ==========
public class DialogFixedUpload : DialogBase
{
    /// <summary>
    /// 共有コードの共有
    /// </summary>
    public void PushShare()
    {
        // Shares the craft ID and title recorded by the loader's last upload, together with the
        // user name.
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        IsClosedHold = true;
        DialogManager.StartDialogShareCraftData(CraftDataConnectLoader.Instance.LastUploadCraftID,
                                                CraftDataConnectLoader.Instance.LastUploadCraftDataTitle,
                                                SceneStraideData.UserName);
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void PushClose()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // Closing does not call CloseDialog. It removes the held dialog, then opens the
        // uploaded-message dialog.
        DialogManager.RemoveHoldDialog();
        DialogManager.StartDialogUploadedMessage();
    }
}
