/*
 * Shows the current slot's number, public state, title, tag and description, and loads its capture
 * image once the thumbnail data exists. The m_IsLoadThumbnail flag links the loading coroutine to
 * the buttons: leaving the dialog clears it so the wait stops. Scrolling is turned off in Init and
 * only turned on in OpenedProcess when the content is taller than the view. The texture produced
 * by the load is destroyed with the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ========== 共有コード---情報ダイアログクラス ==========
public class DialogInfo : DialogBase
{
    // ========== インスペクター情報の定義 ==========
    [SerializeField]
    private Text m_No;                          // スロットNo.
    [SerializeField]
    private Text m_Condition;                   // 公開中
    [SerializeField]
    private Text m_Title;                       // 共有コード名
    [SerializeField]
    private Text m_Tag;                         // タグ「未分類」など
    [SerializeField]
    private Text m_Comment;                     // 説明文
    [SerializeField]
    private Image m_CaptureImage;               // キャプチャ画像
    [SerializeField]
    private ScrollRect m_Scroll;                // スクロールバー
    private Texture2D m_Texture;                // キャプチャー用テクスチャ
    /// <summary>
    /// Starts true so Init launches the load. The coroutine, PushEdit or PushCancel set it to
    /// false.
    /// </summary>
    private bool m_IsLoadThumbnail = true;                 // 共有コード情報読み込み中フラグ

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Scrolling stays off until OpenedProcess can compare the sizes.
        m_Scroll.enabled = false;
        m_Scroll.verticalScrollbar.gameObject.SetActive(false);

        int slotNo = SceneStraideData.SlotData.SlotNo;
        // Pads to three digits in the same way as the slot dialog: 5 becomes "005", 42 becomes
        // "042".
        if (slotNo < 10)
        {
            m_No.text = "00" + slotNo;
        }
        else if (slotNo < 100)
        {
            m_No.text = "0" + slotNo;
        }
        else
        {
            m_No.text = "" + slotNo;
        }

        if (m_IsLoadThumbnail)
        {
            StartCoroutine(LoadThumbnail());
        }

        m_Condition.text = (SceneStraideData.SlotData.PublicFlag) ? "公開中" : "非公開";
        m_Title.text = SceneStraideData.SlotData.Title;
        m_Tag.text = CategoryTagManager.GetTagName(SceneStraideData.SlotData.CategoryTagID);
        m_Comment.text = SceneStraideData.SlotData.Description;
    }

    /// <summary>
    /// サムネイル情報を読み込む
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadThumbnail()
    {
        // Checks once per frame until the thumbnail exists. It stops early without loading if the
        // flag has been cleared by leaving the dialog.
        while (SceneStraideData.SlotData.Thumbnail == null)
        {
            if (!m_IsLoadThumbnail)
            {
                yield break;
            }

            yield return null;
        }

        // The texture comes back through the out parameter and is kept so DestroyProcess can free
        // it.
        SceneStraideData.SlotData.Thumbnail.LoadCaptureImage(out m_Texture, m_CaptureImage);
        m_IsLoadThumbnail = false;
    }

    /// <summary>
    /// ダイアログ開始後処理
    /// </summary>
    protected override void OpenedProcess()
    {
        base.OpenedProcess();

        var rtY = m_Scroll.GetComponent<RectTransform>().sizeDelta.y;
        var ctY = m_Scroll.content.sizeDelta.y;

        // Scrolling is enabled only when the content is taller than the view, for example a
        // content height of 650 in a 400-high view.
        if (rtY < ctY)
        {
            m_Scroll.enabled = true;
            m_Scroll.verticalScrollbar.gameObject.SetActive(true);
        }
        else
        {
            m_Scroll.enabled = false;
            m_Scroll.verticalScrollbar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 破棄後処理
    /// </summary>
    protected override void DestroyProcess()
    {
        base.DestroyProcess();

        // Frees only a texture that was actually obtained. If the load never ran, the field stays
        // null.
        if (m_Texture != null)
        {
            Destroy(m_Texture);
        }
    }

    /// <summary>
    /// 編集ダイアログを開く
    /// </summary>
    public void PushEdit()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        IsClosedHold = true;
        // Clears the flag so a pending thumbnail wait ends before the edit dialog opens.
        m_IsLoadThumbnail = false;
        DialogManager.StartDialogInfoEdit();
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void PushCancel()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        m_IsLoadThumbnail = false;
        CloseDialog();
    }
}
