/*
 * Walks the user through a multi-page upload form. m_StepList holds the pages and m_StepIndex the
 * visible one, and the back and next buttons move between them until the last page shows a summary
 * and the upload button. Init fills the title, tag and comment either from the selected save slot
 * in menu mode or from the craft being edited, with fresh captures. In craft mode, reaching the
 * last page writes the form into the edit data that the upload then sends; in menu mode the upload
 * passes the form fields directly.
 */
using System;
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.UI;

public class DialogStepUpload : DialogBase
{
    [SerializeField] private GameObject[] m_StepList;
    [SerializeField] private int m_StepIndex;
    [SerializeField] private InputField m_EditTitle;
    [SerializeField] private Dropdown m_Tag;
    [SerializeField] private InputField m_EditComment;
    [SerializeField] private Image m_CaptureImage;
    [SerializeField] private GameObject m_ButtonNext;
    [SerializeField] private GameObject m_ButtonUpload;
    [SerializeField] private ScrollRect m_ConfView;
    [SerializeField] private Text m_ConfSlotID;
    [SerializeField] private Text m_ConfTitle;
    [SerializeField] private Text m_ConfTag;
    [SerializeField] private Text m_ConfComment;
    [SerializeField] private Image m_ConfCaptureImage;
    private Texture2D m_TextureSmall;
    private Texture2D m_TextureLarge;
    private bool m_IsCleared;

    /// <summary>
    /// Cuts the text to at most _limit characters, e.g. "abcdef" with 4 gives "abcd"; shorter text
    /// is returned as is.
    /// </summary>
    private string CheckTextSizeLimit(string _text, int _limit)
    {
        if (_text.Length <= _limit) { return _text; }

        return _text.Substring(0, _limit);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        m_StepIndex = 0;

        // Usable tags are appended after any options the dropdown already has, and the tag values
        // set below are indices into that combined list.
        m_Tag.AddOptions(CategoryTagManager.GetTagListToUsable());

        // Starts at 1, so page 0 keeps the active state it has in the prefab and is the page shown
        // first.
        for (int loop = 1; loop < m_StepList.Length; loop++)
        {
            m_StepList[loop].SetActive(false);
        }

        m_ButtonNext.SetActive(true);
        m_ButtonUpload.SetActive(false);

        if (CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.MENU)
        {
            InitToMenu();
        }
        else
        {
            InitToCraft();
        }
    }

    /// <summary>
    /// The captures are taken between the two sort calls, so the parts are in their capture
    /// arrangement only while the small and large images are made.
    /// </summary>
    private void InitToCraft()
    {
        // パーツを整頓する
        PartsManager.SortPartsToCapture();

        // キャプチャーを撮る
        CaptureManager.GetCaptureSmall(out m_TextureSmall, m_CaptureImage);
        // Only craft mode makes a large capture; in menu mode m_TextureLarge stays null.
        CaptureManager.GetCaptureLarge(out m_TextureLarge);

        // パーツを整頓する
        PartsManager.SortParts();

        m_EditTitle.text = PhysicsPersonalManager.EditData.TitleText;
        m_Tag.value = PhysicsPersonalManager.EditData.CategoryTag;
        m_EditComment.text = PhysicsPersonalManager.EditData.CommentText;

        // Kept for UpdateInfo when the last page is reached.
        m_IsCleared = GoalManager.IsCleared;
    }

    private void InitToMenu()
    {
        SceneStraideData.SlotData.Thumbnail.LoadCaptureImage(out m_TextureSmall, m_CaptureImage);

        m_EditTitle.text = SceneStraideData.SlotData.Title;
        m_Tag.value = SceneStraideData.SlotData.CategoryTagID;
        m_EditComment.text = SceneStraideData.SlotData.Description;

        m_IsCleared = SceneStraideData.SlotData.ClearFlag;
    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    protected override void DestroyProcess()
    {
        // Destroys the textures this dialog made; the null checks cover menu mode, where no large
        // texture exists.
        base.DestroyProcess();

        // キャプチャー破棄
        if (m_TextureSmall != null) { Destroy(m_TextureSmall); }
        if (m_TextureLarge != null) { Destroy(m_TextureLarge); }
    }

    /// <summary>
    /// Only "\n" is removed, e.g. "ab\ncd" becomes "abcd".
    /// </summary>
    public void EndEditTitle()
    {
        // 改行を取る
        m_EditTitle.text = m_EditTitle.text.Replace("\n", string.Empty);
    }

    /// <summary>
    /// 「次へ」ボタン押下
    /// </summary>
    public void PushNext()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // The next button is hidden once the last page is reached, which keeps m_StepIndex inside
        // m_StepList.
        m_StepList[m_StepIndex].SetActive(false);

        m_StepIndex++;

        m_StepList[m_StepIndex].SetActive(true);

        // Reaching the last page swaps in the upload button and copies the form into the summary
        // fields.
        if (m_StepIndex >= m_StepList.Length - 1)
        {
            m_ButtonNext.SetActive(false);
            m_ButtonUpload.SetActive(true);

            // スロットIDを001～099のようにも変換
            int slotId = SceneStraideData.SelectSaveSlotID;
            // Pads to three digits, e.g. 7 gives "007" and 42 gives "042"; 100 and above are shown
            // as they are.
            if (slotId < 10)
                m_ConfSlotID.text = "00" + slotId.ToString();
            else if (slotId < 100)
                m_ConfSlotID.text = "0" + slotId.ToString();
            else
                m_ConfSlotID.text = slotId.ToString();
            m_ConfTitle.text = m_EditTitle.text;
            m_ConfTag.text = m_Tag.captionText.text;
            m_ConfComment.text = m_EditComment.text;
            m_ConfCaptureImage.sprite = m_CaptureImage.sprite;
            // A value of 1 scrolls the summary back to its top, since the view may have been
            // scrolled on an earlier visit.
            m_ConfView.verticalNormalizedPosition = 1.0f;

            // クラフト時は情報の更新を行う
            if (CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.CRAFT)
            {
                // Runs on every arrival at the last page in craft mode; the tag is stored as the
                // ID looked up from the caption text, not as the dropdown index.
                PhysicsPersonalManager.EditData.UpdateThumbnail(m_TextureSmall, m_TextureLarge);
                PhysicsPersonalManager.EditData.UpdateInfo(
                                                            m_IsCleared,
                                                            m_EditTitle.text,
                                                            CategoryTagManager.GetTagID(m_Tag.captionText.text),
                                                            m_EditComment.text);
            }
        }
    }

    /// <summary>
    /// 「アップロード」ボタン押下
    /// </summary>
    public void PushUpload()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // Menu mode sends the form fields directly, passing the dropdown index as the tag; craft
        // mode uploads the edit data written in PushNext.
        if (CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.MENU)
        {
            CraftInformationConnecter.StartReleaseCraftData(
                                                                 m_EditTitle.text, // タイトル
                                                                 m_Tag.value,      // カテゴリタグ
                                                                 m_EditComment.text); // 説明
        }
        else
        {
            CraftDataConnectLoader.StartUploadCraftData(true,
                                                            () =>
                                                            {
                                                                // The first callback opens the upload-fixed dialog
                                                                // and clears the history's edited flag; no second
                                                                // callback is given.
                                                                DialogManager.StartDialogFixedUpload();
                                                                HistoryManager.IsEdited = false;
                                                            },
                                                            null);
        }
    }

    /// <summary>
    /// 「戻る」ボタン押下
    /// </summary>
    public void PushPrev()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // インデックス0の場合はダイアログ閉じる
        if (m_StepIndex <= 0)
        {
            CloseDialog();

            return;
        }

        m_StepList[m_StepIndex].SetActive(false);

        m_StepIndex--;

        m_StepList[m_StepIndex].SetActive(true);

        // Leaving the last page brings back the next button and hides the upload button.
        if (m_StepIndex < m_StepList.Length - 1)
        {
            m_ButtonNext.SetActive(true);
            m_ButtonUpload.SetActive(false);
        }
    }
}
