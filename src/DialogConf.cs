/*
 * Shows one save slot's status and routes its buttons to the craft scene, the physics scene, or
 * the upload, info and share dialogs. Init reads the slot from SceneStraideData.SlotData once and
 * caches its public and cleared flags. Those two cached flags then decide both how the buttons
 * look and which actions the button handlers allow, so the visuals and the checks stay in step.
 * Scene changes run through a coroutine that pauses, closes the menu UI, sets the shared start
 * mode, then fades out and loads the scene.
 */
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// ========== サムネイル画像付きスロット情報を表示するダイアログクラス ==========
public class DialogConf : DialogBase
{
    // ========== インスペクター情報の定義 ==========
    [SerializeField]
    private Text m_No;                          // スロットNo.
    [SerializeField]
    private Button m_ButtonPublic;              // 公開/非公開ボタン
    [SerializeField]
    private GameObject m_PublicText;            // 公開状態時テキスト
    [SerializeField]
    private GameObject m_CloseText;             // 非公開状態時テキスト
    [SerializeField]
    private GameObject m_NotClearText;          // 未クリアテキスト
    [SerializeField]
    private Button m_ButtonShare;               // 共有コードボタン
    [SerializeField]
    private Text m_ButtonShareText;             // 共有コードボタンテキスト
    [SerializeField]
    private GameObject m_PlayButtonClear;       // クリアしている時のプレイボタン
    [SerializeField]
    private GameObject m_PlayButtonNotClear;    // クリアしていない時のプレイボタン
    private bool m_IsPublic;                    // 公開フラグ
    private bool m_IsCleared;                   // クリアフラグ

    [SerializeField]
    private Text m_CraftIDView;                 // クラフトIDを表示確認用

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Pads the slot number to three digits: 7 becomes "007", 42 becomes "042", and 123 or more
        // is shown as is.
        int slotNo = SceneStraideData.SlotData.SlotNo;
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

        // The flags are cached here and are not re-read later, so every handler works from the
        // state at open time.
        m_IsPublic = SceneStraideData.SlotData.PublicFlag;
        m_IsCleared = SceneStraideData.SlotData.ClearFlag;

        m_CraftIDView.gameObject.SetActive(false);

        if (m_IsPublic)
        {
            // In both branches the public button's tint depends only on the cleared flag: pink at
            // half alpha when cleared, grey at half alpha otherwise.
            m_ButtonPublic.targetGraphic.color = m_IsCleared ? new Color(1.0f, 0.5f, 1.0f, 0.5f) : new Color(0.5f, 0.5f, 0.5f, 0.5f); // カラーコード：FF80FF FF808080

            m_CloseText.SetActive(true);
            m_PublicText.SetActive(false);
            m_NotClearText.SetActive(false);
        }
        else
        {
            m_ButtonPublic.targetGraphic.color = m_IsCleared ? new Color(1.0f, 0.5f, 1.0f, 0.5f) : new Color(0.5f, 0.5f, 0.5f, 0.5f); // カラーコード：FF80FF FF808080

            m_CloseText.SetActive(false);
            // When not public, exactly one of the public text and the not-cleared text is shown,
            // chosen by the cleared flag.
            m_PublicText.SetActive(m_IsCleared);
            m_NotClearText.SetActive(!m_IsCleared);
        }

        m_PlayButtonClear.SetActive(m_IsCleared);
        m_PlayButtonNotClear.SetActive(!m_IsCleared);

        // The share button is only highlighted when the slot is both cleared and public, the same
        // condition PushShare checks before acting.
        m_ButtonShare.targetGraphic.color = m_IsCleared && m_IsPublic ? new Color(1.0f, 0.5f, 1.0f, 0.5f) : new Color(0.5f, 0.5f, 0.5f, 0.5f); // カラーコード：FF80FF FF808080
        m_ButtonShareText.color = (m_IsCleared && m_IsPublic) ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.25f); // カラーコード：FFFFFFFF FFFFFF40
    }

    /// <summary>
    /// クリアしていない時はクラフト編集へ。クリアしている時は非編集状態のまま表示(改変から遷移)の選択ダイアログを表示
    /// </summary>
    public void PushGotoCraft()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        IsClosedHold = true;

        // A cleared, public slot opens the not-edit choice dialog. Every other slot goes straight
        // to the craft scene.
        if (m_IsCleared && m_IsPublic)
        {
            DialogManager.StartDialogNotEdit();
        }
        else
        {
            // クラフト
            MainMenuManager.IsMoveScene = true;
            // These are set before the coroutine starts, so they stay in force during its 0.4
            // seconds of waits.
            EventSystemMonitor.SetActive(false);
            StartCoroutine(GotoCraftScene());
        }
    }

    /// <summary>
    /// 物理挙動にシーン遷移時の処理
    /// </summary>
    public void PushPhysics()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // Same entry sequence as the craft path, but it always moves scenes with no flag check.
        MainMenuManager.IsMoveScene = true;
        EventSystemMonitor.SetActive(false);
        StartCoroutine(GotoPhysicsScene());
    }

    /// <summary>
    /// クラフト編集へ遷移時の処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator GotoCraftScene()
    {
        // The first wait runs before the dialog, header and menu are closed. The second runs
        // before the loader is stopped, giving 0.4 s in all before the fade begins.
        yield return new WaitForSeconds(0.25f);

        CloseDialog();
        MainMenuHeader.CloseHeader();
        MainMenuManager.CloseMenu();

        yield return new WaitForSeconds(0.15f);
        SlotThumbnailLoader.IsLoadBreak = true;

        // The shared page and start mode must be set before the fade, because the next scene is
        // only loaded in the fade's completion callback.
        SceneStraideData.NextMenuPage = MENU_PAGE.CRAFT;
        CraftStateManager.CraftStartMode = CraftStateManager.PLAY_MODE.LOAD_CRAFT;

        FadeManager.StartFadeOut(() => SceneManager.LoadScene("02_Craft"));
    }

    /// <summary>
    /// 物理挙動に遷移時の処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator GotoPhysicsScene()
    {
        yield return new WaitForSeconds(0.25f);

        CloseDialog();
        MainMenuHeader.CloseHeader();
        MainMenuManager.CloseMenu();

        yield return new WaitForSeconds(0.15f);
        SlotThumbnailLoader.IsLoadBreak = true;

        SceneStraideData.NextMenuPage = MENU_PAGE.CRAFT;
        CraftStateManager.CraftStartMode = CraftStateManager.PLAY_MODE.LOAD_PHYSICS;

        // Both physics callbacks are cleared before the physics scene loads.
        PhysicsPersonalManager.ProcessCleared = null;
        PhysicsPersonalManager.ProcessAfterCleared = null;

        FadeManager.StartFadeOut(() => SceneManager.LoadScene("03_Physics"));
    }

    /// <summary>
    /// 共有コードをアップロード
    /// </summary>
    public void PushUpload()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // The button sound still plays when the press is refused because the slot is not cleared.
        if (!m_IsCleared)
        {
            return;
        }

        IsClosedHold = true;

        // An already public slot opens the private check dialog. A non-public slot opens the
        // first-upload check dialog.
        if (m_IsPublic)
        {
            // 再アップロードの確認
            DialogManager.StartDialogCheckPrivate();
        }
        else
        {
            // 初めてのアップロード確認
            DialogManager.StartDialogCheckUpload();
        }
    }

    /// <summary>
    /// 共有コード情報を表示
    /// </summary>
    public void PushInfo()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        IsClosedHold = true;
        DialogManager.StartDialogInfo();
    }

    /// <summary>
    /// 共有コードの共有
    /// </summary>
    public void PushShare()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // Needs both cleared and public. It passes the slot's craft ID and title plus the user
        // name to the share dialog.
        if (!m_IsCleared || !m_IsPublic)
        {
            return;
        }

        IsClosedHold = true;
        DialogManager.StartDialogShareCraftData(SceneStraideData.SlotData.CraftID, SceneStraideData.SlotData.Title, SceneStraideData.UserName);
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void PushCancel()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CloseDialog();
    }
}
