/*
 * Shows a single text-input dialog and reports the result through static properties rather than
 * callbacks. StartDialog creates it from a resource prefab under the given parent. OK saves the
 * field text and sets IsEnd, cancel and CloseDialog clear IsEnd, and all three start the close
 * animation. CloseAnimaEnd then drops the instance and destroys the object, after which InputText
 * and IsEnd read as empty and false, so callers must read them while the dialog still exists.
 */
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ダイアログ - テキスト入力
/// </summary>
public class DialogTextInput : MonoBehaviour
{
    /// <summary>
    /// Set by a successful StartDialog and cleared in CloseAnimaEnd; while it is set, StartDialog
    /// returns false.
    /// </summary>
    private static DialogTextInput m_Instance;      // 自身のインスタンス

    [SerializeField] private InputField m_InputField;       // 入力フィールド
    [SerializeField] private Text m_TextField;              // 入力テキスト

    private Animator m_Animator;        // アニメーター
    private bool m_IsEnd;               // 終了フラグ
    private string m_InputText = string.Empty;      // 入力テキスト

    public static DialogTextInput Instance { get { return m_Instance; } }           // 外部アクセス用プロパティ
    public static string InputText { get { return m_Instance != null ? m_Instance.m_InputText : string.Empty; } }                   // 外部アクセス用プロパティ
    public static bool IsEnd { get { return m_Instance != null ? m_Instance.m_IsEnd : false; } }                    // 外部アクセス用プロパティ

    /// <summary>
    /// ダイアログ開始
    /// </summary>
    /// <param name="_text"></param>
    public static bool StartDialog(RectTransform _parant, string _text)
    {
        // 2重起動不可
        if (m_Instance != null) { return false; }

        // ゲームオブジェクト初期化
        GameObject dialogObject = Instantiate(Resources.Load(DialogPrefabPath.DIALOG_TEXT_INPUT)) as GameObject;
        // A failed load, or a prefab without this component, makes StartDialog return false.
        if (dialogObject == null) { return false; }

        // コンポーネント指定
        m_Instance = dialogObject.GetComponent<DialogTextInput>();
        if (m_Instance == null)
        {
            Destroy(dialogObject);
            return false;
        }

        // 親を設定
        RectTransform rect = m_Instance.GetComponent<RectTransform>();
        if (rect == null)
        {
            Destroy(dialogObject);
            return false;
        }

        // 表示位置をゲーム本体に合わせる
        rect.SetParent(_parant);
        rect.anchoredPosition3D = Vector3.zero;
        // Fills the parent's size at its origin with unit scale.
        rect.sizeDelta = _parant.sizeDelta;
        rect.localScale = Vector3.one;

        m_Instance.m_InputField.inputType = InputField.InputType.Standard;
        m_Instance.m_InputField.text = _text;
        // _text only prefills the field; InputText stays empty until OK is pressed, so a cancel
        // reports an empty string.
        m_Instance.m_InputText = string.Empty;

        m_Instance.m_Animator = m_Instance.GetComponent<Animator>();

        return true;
    }

    /// <summary>
    /// 「OK」ボタン押下
    /// </summary>
    public void PushButtonOK()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        m_InputText = m_InputField.text;
        m_IsEnd = true;

        // ダイアログ閉じる
        m_Instance.m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// 「キャンセル」ボタン押下
    /// </summary>
    public void PushButtonCansel()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // A cancel leaves IsEnd false and InputText empty.
        m_Instance.m_IsEnd = false;

        // ダイアログ閉じる
        m_Instance.m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// ダイアログ破棄
    /// </summary>
    public static void CloseDialog()
    {
        if (m_Instance == null) { return; }

        m_Instance.m_IsEnd = false;

        // ダイアログ閉じる
        m_Instance.m_Animator.SetTrigger("Close");
    }

    public void OpenAnimaEnd()
    {
        // クリック許可
        EventSystemMonitor.SetActive(true);
    }

    /// <summary>
    /// Ends the dialog's life; after this, InputText and IsEnd fall back to empty and false.
    /// </summary>
    public void CloseAnimaEnd()
    {
        // クリック許可
        EventSystemMonitor.SetActive(true);

        // ダイアログの削除
        m_Instance = null;
        Destroy(gameObject);
    }

    public void InputValueChange()
    {
        // Mirrors the field into m_TextField on each change.
        m_TextField.text = m_InputField.text;
    }
}
