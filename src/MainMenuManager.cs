/*
 * Switches the main menu between pages by driving an Animator, where the current layer-0 state
 * shows which page is on screen. Each Push method plays the button sound and returns early if the
 * Animator is already in that page's state. Otherwise it turns input off, removes any web view,
 * shows the target page, fires the page trigger and highlights the header. The matching AnimaEnd
 * method hides every other page and turns input back on; help and info first start their web view
 * and wait 0.5 s before restoring input. Static entry points reach the manager through the
 * instance stored in Awake and return a default when there is none.
 */
using UnityEngine;
using System.Collections;

using jp.co.lanvivia.physics.craft.define;


/// <summary>
/// メインメニューマネージャ
/// Craftや各ページの管理を行う
/// </summary>
public class MainMenuManager : MonoBehaviour {
	/// <summary>
	/// メニューの状態
	/// </summary>
	enum MENU_STATE {
		/// <summary>
		/// 初期状態
		/// </summary>
		INIT,

		/// <summary>
		/// ページ選択状態
		/// </summary>
		PAGE,

		/// <summary>
		/// ページ送り用の移動状態
		/// </summary>
		SWIPE
	}

	/// <summary>
	/// 画面などを閉じるためのトリガー名
	/// </summary>
	private const string TRIGGER_CLOSE = "Close";

	/// <summary>
	/// クラフトボタンを押したときのトリガー名	
	/// </summary>
	private const string TRIGGER_CRAFT = "Craft";

	/// <summary>
	/// ランキングボタンを押したときのトリガー名
	/// </summary>
	private const string TRIGGER_RANKING = "Ranking";

	/// <summary>
	/// ショップボタンを押したときのトリガー名
	/// </summary>
	private const string TRIGGER_SHOP = "Shop";

	/// <summary>
	/// ヘルプボタンを押したときのトリガー名
	/// </summary>
	private const string TRIGGER_HELP = "Help";

	/// <summary>
	/// オプションボタンを押したときのトリガー名
	/// </summary>
	private const string TRIGGER_OPTION = "Option";

	/// <summary>
	/// インフォメーションボタンを押したときのトリガー名
	/// </summary>
	private const string TRIGGER_INFO = "Info";

	/// <summary>
	/// クラフトリスト画面アニメーションパス
	/// </summary>
	private const string ANIMA_STATE_CRAFT = "Base Layer.CraftList";

	/// <summary>
	/// ランキング画面アニメーションパス
	/// </summary>
	private const string ANIMA_STATE_RANKING = "Base Layer.Ranking";

	/// <summary>
	/// ショップ画面アニメーションパス
	/// </summary>
	private const string ANIMA_STATE_SHOP = "Base Layer.Shop";

	/// <summary>
	/// ヘルプ画面アニメーションパス
	/// </summary>
	private const string ANIMA_STATE_HELP = "Base Layer.Help";

	/// <summary>
	/// オプション画面アニメーションパス
	/// </summary>
	private const string ANIMA_STATE_OPTION = "Base Layer.Option";

	/// <summary>
	/// インフォメーション画面アニメーションパス
	/// </summary>
	private const string ANIMA_STATE_INFO = "Base Layer.Info";

	/// <summary>
	/// インスタンス変数
	/// </summary>
	static private MainMenuManager m_Instance;

	/// <summary>
	/// 自分の状態を保持する
	/// </summary>
	[SerializeField]
	private MENU_STATE m_State = MENU_STATE.INIT;

	/// <summary>
	/// このシーンのCanvase
	/// </summary>
	[SerializeField]
	private Canvas m_Canvase;

	/// <summary>
	/// クラフト一覧画面
	/// </summary>
	[SerializeField]
	private MenuPageCraft m_PageCraft;

	/// <summary>
	/// ランキング画面
	/// </summary>
	[SerializeField]
	private MenuPageBase m_PageRanking;

	/// <summary>
	/// ショップ画面
	/// </summary>
	[SerializeField]
	private MenuPageBase m_PageShop;

	/// <summary>
	/// ヘルプ画面
	/// </summary>
	[SerializeField]
	private MenuPageHelp m_PageHelp;

	/// <summary>
	/// オプション画面
	/// </summary>
	[SerializeField]
	private MenuPageBase m_PageOption;

	/// <summary>
	/// インフォメーション画面
	/// </summary>
	[SerializeField]
	private MenuPageInfo m_PageInfo;

	/// <summary>
	/// Read and written only through the static IsMoveScene property, and cleared again by Init.
	/// </summary>
	private bool m_IsMoveScene = false;

	/// <summary>
	/// アニメーションを管理するコンポーネント
	/// </summary>
	Animator m_Animator;


	//=================とりあえずデバック=================/
	static public bool IsMoveScene {
		get {
			// With no manager in the scene this reads as false rather than throwing.
			return m_Instance != null ? m_Instance.m_IsMoveScene : false;
		}
		set {
			// Writes are silently dropped when no manager exists, so a later read still gives
			// false.
			if (m_Instance == null) {
				return;
			}

			m_Instance.m_IsMoveScene = value;
		}
	}
	//==================================================/


	/// <summary>
	/// 生成されたときに呼び出される
	/// </summary>
	void Awake() {
		// Every static method goes through this reference, so the most recently awakened manager
		// receives all static calls.
		m_Instance = this;

		// Every page check in this class reads layer 0 of this Animator, so it must sit on the
		// same GameObject.
		m_Animator = GetComponent<Animator>();
	}

	// Use this for initialization
	void Start () {
		SoundManager.PlayBGM(0);

		Application.targetFrameRate = 60;

		FadeManager.StartFadeIn();
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_State)
		{
		case MENU_STATE.INIT:
			break;

		case MENU_STATE.PAGE:
			break;

		case MENU_STATE.SWIPE:
			break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		// Init does its work only once: it moves the state from INIT to PAGE, and nothing in this
		// class sets INIT again, so later calls return here.
		if(m_State != MENU_STATE.INIT) {
			return;
		}

		// Only a request for the option page changes the start page; every other value of
		// NextMenuPage opens the craft page, and the header highlight is set to match.
		if(SceneStraideData.NextMenuPage == MENU_PAGE.OPTION) {
			// オプションから戻ってきた場合
			m_PageCraft.SetViewPage(false);
			m_PageOption.SetViewPage(true);
			m_Animator.SetTrigger(TRIGGER_OPTION);

			MainMenuHeader.SelectPage(MainMenuHeader.PAGE_INDEX.OPTION);
		}else{
			m_PageCraft.SetViewPage(true);
			m_Animator.SetTrigger(TRIGGER_CRAFT);

			MainMenuHeader.SelectPage(MainMenuHeader.PAGE_INDEX.CRAFT);
		}

		m_IsMoveScene = false;

		m_State = MENU_STATE.PAGE;
	}

	/// <summary>
	/// 状態をスワイプ状態に 
	/// </summary>
	static public void MoveStateSwipe() {
		if(m_Instance == null) {
			return;
		}

		
		// The full path hash of the current state is compared with the hash of the craft state
		// path, so the craft scroll is frozen only while the craft page is the one showing.
		AnimatorStateInfo nowAnimaState = m_Instance.m_Animator.GetCurrentAnimatorStateInfo(0);
		int id = nowAnimaState.fullPathHash;

		if(id == Animator.StringToHash(ANIMA_STATE_CRAFT)) {
			m_Instance.m_PageCraft.SetScrollActive(false);
		}

		m_Instance.m_State = MENU_STATE.SWIPE;
	}

	/// <summary>
	/// 状態をページ状態に戻す
	/// </summary>
	static public void ReturnStatePage() {
		if(m_Instance == null) {
			return;
		}

		// Scrolling is re-enabled whatever page is showing, and SetScrollActive also snaps the
		// craft list back to its current page position.
		m_Instance.m_PageCraft.SetScrollActive(true);

		m_Instance.m_State = MENU_STATE.PAGE;
	}

	// =========================
	// クラフト
	// =========================
	/// <summary>
	/// クラフトボタンを押したときの処理
	/// </summary>
	public void PushCraft() {
		// The sound plays even when the press is then ignored because the page is already open.
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		// Returning here keeps a repeat press from firing the trigger again and from turning input
		// off with no AnimaEnd call to turn it back on.
		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash(ANIMA_STATE_CRAFT)) {
			return;
		}

		// 入力制御
		EventSystemMonitor.SetActive(false);

		// Webviewを消す
		WebViewManager.RemoveWebView();

		// The target page is shown before its trigger fires, so it is visible during the
		// transition, while the old page stays up until CraftAnimaEnd hides it.
		m_PageCraft.SetViewPage(true);

		// アニメーションを開始
		m_Animator.SetTrigger(TRIGGER_CRAFT);

		// カラーを変更
		MainMenuHeader.SelectPage(MainMenuHeader.PAGE_INDEX.CRAFT);
	}

	/// <summary>
	/// クラフトアニメーションの終了時に呼び出される
	/// </summary>
	public void CraftAnimaEnd() {
		// Input was turned off in PushCraft and comes back only here, so this must run at the end
		// of every craft transition or the menu stays unresponsive.
		m_PageRanking.SetViewPage(false);
		m_PageShop.SetViewPage(false);
		m_PageHelp.SetViewPage(false);
		m_PageOption.SetViewPage(false);
		m_PageInfo.SetViewPage(false);

		// 入力制御
		EventSystemMonitor.SetActive(true);
	}

	// =========================
	// ランキング
	// =========================
	/// <summary>
	/// ランキングボタンを押したときの処理
	/// </summary>
	public void PushRanking() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		// Same order as PushCraft: guard on the current state, input off, web view removed, page
		// shown, trigger, header colour.
		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash(ANIMA_STATE_RANKING)) {
			return;
		}

		// 入力制御
		EventSystemMonitor.SetActive(false);

		// Webviewを消す
		WebViewManager.RemoveWebView();

		m_PageRanking.SetViewPage(true);

		// アニメーションを開始
		m_Animator.SetTrigger(TRIGGER_RANKING);

		// カラーを変更
		MainMenuHeader.SelectPage(MainMenuHeader.PAGE_INDEX.RANKING);
	}

	/// <summary>
	/// ランキングアニメーションの終了時に呼び出される
	/// </summary>
	public void RankingAnimaEnd() {
		// Hides every page except ranking, then restores input straight away because this page
		// starts no web view.
		m_PageCraft.SetViewPage(false);
		m_PageShop.SetViewPage(false);
		m_PageHelp.SetViewPage(false);
		m_PageOption.SetViewPage(false);
		m_PageInfo.SetViewPage(false);

		// 入力制御
		EventSystemMonitor.SetActive(true);
	}

	// =========================
	// ヘルプ
	// =========================
	/// <summary>
	/// ヘルプボタンを押したときの処理
	/// </summary>
	public void PushHelp() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash(ANIMA_STATE_HELP)) {
			return;
		}

		// 入力制御
		EventSystemMonitor.SetActive(false);

		// Webviewを消す
		WebViewManager.RemoveWebView();

		m_PageHelp.SetViewPage(true);

		// アニメーションを開始
		m_Animator.SetTrigger(TRIGGER_HELP);

		// カラーを変更
		MainMenuHeader.SelectPage(MainMenuHeader.PAGE_INDEX.HELP);
	}

	/// <summary>
	/// ヘルプアニメーションの終了時に呼び出される
	/// </summary>
	public void HelpAnimaEnd() {
		// The help web view is started only after the other pages are hidden. Input returns
		// through ReactiveEventsystem after 0.5 s instead of at once.
		m_PageCraft.SetViewPage(false);
		m_PageRanking.SetViewPage(false);
		m_PageShop.SetViewPage(false);
		m_PageOption.SetViewPage(false);
		m_PageInfo.SetViewPage(false);

		// Webviewを読み込む
		m_PageHelp.StartWebView();

		// 入力制御
		StartCoroutine(ReactiveEventsystem());
	}

	// =========================
	// オプション
	// =========================
	/// <summary>
	/// オプションボタンを押したときの処理
	/// </summary>
	public void PushOption() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		// Same sequence as the other Push methods, but for the option state and trigger.
		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash(ANIMA_STATE_OPTION)) {
			return;
		}

		// 入力制御
		EventSystemMonitor.SetActive(false);

		// Webviewを消す
		WebViewManager.RemoveWebView();

		m_PageOption.SetViewPage(true);

		// アニメーションを開始
		m_Animator.SetTrigger(TRIGGER_OPTION);

		// カラーを変更
		MainMenuHeader.SelectPage(MainMenuHeader.PAGE_INDEX.OPTION);
	}

	/// <summary>
	/// オプションアニメーションの終了時に呼び出される
	/// </summary>
	public void OptionAnimaEnd() {
		// Hides every page except option; the option page itself stays open, so its volume is
		// saved only when it is later hidden.
		m_PageCraft.SetViewPage(false);
		m_PageRanking.SetViewPage(false);
		m_PageShop.SetViewPage(false);
		m_PageHelp.SetViewPage(false);
		m_PageInfo.SetViewPage(false);

		// 入力制御
		EventSystemMonitor.SetActive(true);
	}

	// =========================
	// インフォメーション
	// =========================
	/// <summary>
	/// インフォメーションボタンを押したときの処理
	/// </summary>
	public void PushInfo() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		// Same sequence as the other Push methods, but for the info state and trigger.
		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash(ANIMA_STATE_INFO)) {
			return;
		}

		// 入力制御
		EventSystemMonitor.SetActive(false);

		// Webviewを消す
		WebViewManager.RemoveWebView();

		m_PageInfo.SetViewPage(true);

		// アニメーションを開始
		m_Animator.SetTrigger(TRIGGER_INFO);

		// カラーを変更
		MainMenuHeader.SelectPage(MainMenuHeader.PAGE_INDEX.INFO);
	}

	/// <summary>
	/// インフォメーションアニメーションの終了時に呼び出される
	/// </summary>
	public void InfoAnimaEnd() {
		// Like HelpAnimaEnd, this hides the other pages, starts the info web view and delays input
		// by 0.5 s.
		m_PageCraft.SetViewPage(false);
		m_PageRanking.SetViewPage(false);
		m_PageShop.SetViewPage(false);
		m_PageHelp.SetViewPage(false);
		m_PageOption.SetViewPage(false);

		// Webviewを読み込む
		m_PageInfo.StartWebView();

		// 入力制御
		StartCoroutine(ReactiveEventsystem());
	}

	/// <summary>
	/// イベントシステムを再有効化
	/// </summary>
	/// <returns></returns>
	IEnumerator ReactiveEventsystem() {
		// WaitForSeconds counts scaled time, so the 0.5 s delay grows if the time scale is
		// lowered.
		yield return new WaitForSeconds(0.5f);

		EventSystemMonitor.SetActive(true);
	}


	/// <summary>
	/// このシーンのCanvaseを返す
	/// </summary>
	/// <returns></returns>
	static public Canvas GetCanvase() {
		// Callers get null when no manager exists and must check for it.
		if(m_Instance == null) {
			return null;
		}

		return m_Instance.m_Canvase;
	}

	/// <summary>
	/// 現在開いているページのインデックスを返す
	/// </summary>
	/// <returns></returns>
	static public int GetNowPageIndex() {
		// Returns 0 with no manager, the same value as the craft page.
		if(m_Instance == null) {
			return 0;
		}

		AnimatorStateInfo nowAnimaState = m_Instance.m_Animator.GetCurrentAnimatorStateInfo(0);
		int id = nowAnimaState.fullPathHash;

		// The default 0 covers the craft state, the shop state and any state not listed here. The
		// numbers 1 to 4 match the cases in ChangePage.
		int ret = 0;

		if(id == Animator.StringToHash(ANIMA_STATE_RANKING)) {
			ret = 1;
		}else if(id == Animator.StringToHash(ANIMA_STATE_HELP)) {
			ret = 2;
		}else if(id == Animator.StringToHash(ANIMA_STATE_OPTION)) {
			ret = 3;
		}else if(id == Animator.StringToHash(ANIMA_STATE_INFO)) {
			ret = 4;
		}

		return ret;
	}

	/// <summary>
	/// 指定のページに切り替える
	/// </summary>
	/// <param name="_index">0 - クラフト , 1 - ランキング , 2 - ヘルプ , 3 - オプション , 4 - インフォメーション</param>
	static public bool ChangePage(int _index) {
		if(m_Instance == null) {
			return false;
		}

		// 今と同じなら何もしない
		if(GetNowPageIndex() == _index) {
			// When the requested page is already open, only info does anything: it re-initialises
			// its web view with fixed margins and shows it. Both paths return false.
			if(_index == 4) {
				WebViewManager.Init();
				WebViewManager.SetMargins(280,100,0,0);
				WebViewManager.SetActive(true);
			}

			return false;
		}

		// An index outside 0 to 4 matches no case but still returns true.
		switch(_index) {
		case 0:
			m_Instance.PushCraft();
			break;

		case 1:
			m_Instance.PushRanking();
			break;

		case 2:
			m_Instance.PushHelp();
			break;

		case 3:
			m_Instance.PushOption();
			break;

		case 4:
			m_Instance.PushInfo();
			break;
		}

		return true;
	}

	/// <summary>
	/// 画面を閉じる
	/// </summary>
	static public void CloseMenu() {
		if(m_Instance == null) {
			return;
		}

		// Only fires the close trigger; page visibility and input are left as they are.
		m_Instance.m_Animator.SetTrigger(TRIGGER_CLOSE);
	}

	// =================================================
	//=================とりあえずデバック用=================/
	// =================================================
	static public void StartUnlockAnima() {
		if(m_Instance == null) {
			return;
		}

		// Forwards to the craft page, which first finishes any running auto-scroll.
		m_Instance.m_PageCraft.StartUnlockAnima();
	}
		
	static public void UnlockCraftPage() {
		if(m_Instance == null) {
			return;
		}

		// Forwards to the craft page, which removes the first LockPage found under it.
		m_Instance.m_PageCraft.UnlockPage();
	}

}
