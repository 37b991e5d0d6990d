/*
 * Runs one fade between scenes at a time. StartFadeOut creates the fade object, keeps it across
 * scene loads and starts the fade-out animation, and FadeOutAction runs the caller's action, such
 * as loading the next scene. StartFadeIn then blocks clicks and starts the fade-in, and
 * FadeInAction unblocks them, runs its action and destroys the object. RemoveFade drops the fade
 * at once without running either action.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft;

/// <summary>
/// シーン間フェード管理
/// </summary>
public class FadeManager : MonoBehaviour
{
    /// <summary>
    /// Non-null from StartFadeOut until FadeInAction or RemoveFade; in the meantime a second
    /// StartFadeOut returns false.
    /// </summary>
    private static FadeManager m_Instance;

    private Animator m_Animator;
    private System.Action m_FadeOutEndAction;
    private System.Action m_FadeInEndAction;
    private bool m_IsStartFadeIn = false;

    /// <summary>
    /// シングルトン用プロパティ
    /// </summary>
    public static FadeManager Instance { get { return m_Instance; } }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// フェードアウト開始
    /// </summary>
    /// <param name="_endAction">終了時コールバック</param>
    public static bool StartFadeOut(System.Action _endAction)
    {
        // 2重起動不可
        if (m_Instance != null) { return false; }

        // ゲームオブジェクト生成
        GameObject fadeManager = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/FadeManager"));    // ゲームオブジェクト生成

        // コンポーネント取得
        m_Instance = fadeManager.GetComponent<FadeManager>();                   // コンポーネント生成
        m_Instance.m_FadeOutEndAction = _endAction;
        m_Instance.m_Animator = m_Instance.GetComponent<Animator>();
        m_Instance.m_Animator.SetTrigger("FadeOut");

        // Lets the fade object outlive a LoadScene run from the fade-out action.
        DontDestroyOnLoad(m_Instance);

        return true;
    }

    /// <summary>
    /// 画面が暗転しきった状態時処理
    /// </summary>
    public void FadeOutAction()
    {
        if (m_FadeOutEndAction != null) m_FadeOutEndAction();
    }

    /// <summary>
    /// フェードイン開始(アニメーション組み込み先から使用する)
    /// </summary>
    public static void StartFadeIn(System.Action _endAction = null)
    {
        if (m_Instance == null) { return; }

        // クリック禁止
        EventSystemMonitor.SetActive(false);

        m_Instance.m_FadeInEndAction = _endAction;
        // FadeInAction does nothing until this flag is set.
        m_Instance.m_IsStartFadeIn = true;
        m_Instance.m_Animator.SetTrigger("FadeIn");
    }

    /// <summary>
    /// 画像が開いている状態時処理
    /// </summary>
    public void FadeInAction()
    {
        if (!m_IsStartFadeIn) { return; }

        // クリック許可
        EventSystemMonitor.SetActive(true);

        if (m_FadeInEndAction != null) m_FadeInEndAction();
        // Cleared first so a new fade can start.
        m_Instance = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// フェード除去
    /// </summary>
    public static void RemoveFade()
    {
        if (m_Instance == null) { return; }

        // クリック許可
        EventSystemMonitor.SetActive(true);

        Destroy(m_Instance.gameObject);
        m_Instance = null;
    }
}
