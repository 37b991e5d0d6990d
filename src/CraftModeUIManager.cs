/*
 * Drives the craft-mode screen. The one live instance, set in Awake, backs static accessors, so
 * other managers can read the selected category, the previous category, the page scroll value and
 * the cache of downloaded assets without holding a reference. Most button handlers play the button
 * sound, drop any current selection through PartsManager, and then switch
 * CraftStateManager.PlayMode or open a dialog. Hiding goes through SetActive, which plays a close
 * animation and blocks input via EventSystemMonitor until CloseUI runs. Selection-dependent
 * buttons and the history button are opened or closed from outside through CheckUseSelectUI and
 * ButtonHistoryActive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using jp.co.zenvelia.resman.res;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.qcraft;

public class CraftModeUIManager : MonoBehaviour {
	// 変数定義
	private static CraftModeUIManager m_Instance;
	/// <summary>
	/// Its width drives the horizontal inset that Start applies to the left and right UI groups.
	/// </summary>
	[SerializeField]
	private RectTransform m_Canvas;
	/// <summary>
	/// These buttons only apply with a part selected; CheckUseSelectUI enables and animates all of
	/// them together.
	/// </summary>
	[SerializeField]
	private List<Button> m_SelectButtonList = new List<Button>();
	/// <summary>履歴ボタン</summary>
	[SerializeField]
	private Button m_ButtonHistory;
	/// <summary>
	/// Stays as set in the scene until CheckGotoPhysics activates it.
	/// </summary>
	[SerializeField]
	private GameObject m_ButtonPysics;
	/// <summary>アニメーション情報</summary>
	private Animator m_Animator;
	/// <summary>選択中のカテゴリー</summary>
	private CraftPartsCategory m_SelectCategory;
	/// <summary>一つ前のカテゴリー</summary>
	private CraftPartsCategory m_LastSelectCategory; 
	/// <summary>ページのスクロール記録用</summary>
	[SerializeField]
	private float m_PageScrollValue = 1.0f;
	/// <summary>ダウンロード済みのデータ</summary>
	private Dictionary<string, GameAsset> m_LoadedGameAssetList = new Dictionary<string, GameAsset>();
	/// <summary>ロードしたパーツのUUID</summary>
	private List<string> m_LoadedUuidList = new List<string>();

	/// <summary>
	/// 選択中のカテゴリー
	/// </summary>
	public static CraftPartsCategory SelectCategory {
		// With no instance, the static getters return null (or 1.0 for the scroll value) and the
		// setters silently drop the value.
		get { return m_Instance != null ? m_Instance.m_SelectCategory : null; }
		set {
			if(m_Instance == null) { return; }
			m_Instance.m_SelectCategory = value;
		}
    }
	/// <summary>
	/// 一つ前のカテゴリー
	/// </summary>
	public static CraftPartsCategory LastSelectCategory {
		get { return m_Instance != null ? m_Instance.m_LastSelectCategory : null; }
		set {
			if (m_Instance == null) { return; }
			m_Instance.m_LastSelectCategory = value;
		}
    }

	/// <summary>
	/// ページのスクロール値
	/// </summary>
	public static float PageScrollValue {
		get { return m_Instance != null ? m_Instance.m_PageScrollValue : 1.0f; }
		set {
			if (m_Instance == null) { return; }
			m_Instance.m_PageScrollValue = value;
		}
	}

	/// <summary>
	/// サーバーからダウンロード済みのペイロード
	/// </summary>
	public static Dictionary<string, GameAsset> LoadedGameAssetList {
		// Returns the instance's own dictionary, so changes made through it persist until
		// OnDestroy releases them.
		get { return m_Instance != null ? m_Instance.m_LoadedGameAssetList : null; }
    }

	/// <summary>
	/// サーバーからダウンロード済みのUUID
	/// </summary>
	public static List<string> LoadedUuidList {
		get { return m_Instance != null ? m_Instance.m_LoadedUuidList : null; }
    }

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Awake() {
		// The last instance to wake becomes the one that every static accessor reads through.
		m_Instance = this;
		m_Animator = GetComponent<Animator>();
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	void Start() {
		// UIの横幅調整
		float marginPos = (m_Canvas.rect.width - 810.0f) / 4.0f;

		{
			// A quarter of the canvas width beyond 810 becomes the inset. For example, a width of
			// 1290 gives (1290-810)/4 = 120, so each direct child of Left_UI gets x = 120 and each
			// child of Right_UI gets x = -120, with y kept.
			Transform leftUI = transform.FindChild("Left_UI");
			RectTransform rTransArray = leftUI.GetComponent<RectTransform>();
			// Enumerating a RectTransform visits only its direct children, not deeper descendants.
			foreach (RectTransform item in rTransArray) {
				item.anchoredPosition = new Vector2(marginPos, item.anchoredPosition.y);
			}
		}
		{
			Transform rightUI = transform.FindChild("Right_UI");
			RectTransform rTransArray = rightUI.GetComponent<RectTransform>();
			foreach (RectTransform item in rTransArray) {
				item.anchoredPosition = new Vector2(-1 * marginPos, item.anchoredPosition.y);
            }
			// The history button starts disabled; ButtonHistoryActive turns it on later from the
			// history size.
			m_ButtonHistory.enabled = false;
		}
    }

	/// <summary>
	/// 繰り返し処理
	/// </summary>
	void Update() {
	}
	
	/// <summary>
	/// 削除後処理
	/// </summary>
	void OnDestroy() {
		// Each UUID in the list must be a key in the dictionary or the lookup throws; the asset
		// reference is released before its entry is removed.
		foreach (var item in m_LoadedUuidList) {
			AssetLoadManager.Instance.ReleaseAssetRef(m_LoadedGameAssetList[item]);
			m_LoadedGameAssetList.Remove(item);
		}
		m_LoadedUuidList.Clear();
		m_LoadedGameAssetList.Clear();
    }
	
	/// <summary>
	/// パーツ一覧を開くボタンの処理
	/// </summary>
	public void PushButtonPartsList() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)
		DialogManager.StartPartsList();
	}
	/// <summary>
	/// パーツ削除ボタンの処理
	/// </summary>
	public void PushButtonPartsDelete() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		PartsManager.DeleteSelectParts();
	}
	/// <summary>
	/// セーブボタンの処理
	/// </summary>
	public void PushButtonSave() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		// Ends any active selection and re-sorts parts before deciding whether the screen can be
		// left.
		if(SelectCursor.IsSelect()) {
			PartsManager.DeselectParts();
			PartsManager.SortParts();
		}

		// 履歴が編集されているか
		if (HistoryManager.IsEdited) {
			// With unsaved edits, a confirmation dialog opens instead of leaving straight away.
			DialogManager.StartDialogCheckReturn();
        }else {
			// The scene change happens inside the callback given to the fade-out, where history is
			// reset and the main menu is told to open on the craft page.
			FadeManager.StartFadeOut(
				delegate () {
					HistoryManager.ResetHistory();
					SceneStraideData.NextMenuPage = define.MENU_PAGE.CRAFT;
					CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
					SceneManager.LoadScene("01_MainMenu");
				}
			);
		}

	}

	/// <summary>
	/// 物理エンジンに切り替えるボタンの処理
	/// </summary>
	public void PushButtonPhysicsMode() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		if (SelectCursor.IsSelect()) {
			PartsManager.DeselectParts();
			PartsManager.SortParts();
			// Unlike the other handlers, this one also hides the selection cursor.
			SelectCursor.SetActive(false);
		}

		ChangePhysics();
	}
	/// <summary>
	/// 物理エンジンに切り替える
	/// </summary>
	public void ChangePhysics() {
		// Sets the mode to CHANGE first, the mode for which GameUIManager.ChangeStateUI turns off
		// the event system. The built parts are saved before ChangePhysicsMode, and
		// GameUIManager's after-clear handler later restores them with LoadCraftPartsList.
		CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CHANGE;
		GridManager.ViewGrid(false);
		PartsManager.SavePartsList(null, null);   // 建造したパーツを保存
		ZoomModeUIManager.ResetZoom();  // ズームを初期化
		// クラフトから物理エンジンに切り替え
		PartsManager.ChangePhysicsMode();
	}

	/// <summary>
	/// 編集するパーツを切り替えるボタンの処理
	/// </summary>
	public void PushButtonZoomMode() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		if (SelectCursor.IsSelect()) {
			PartsManager.DeselectParts();
			PartsManager.SortParts();
		}
		CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.ZOOM;
	}

	/// <summary>
	/// パーツを複製するボタンの処理
	/// </summary>
	public void PushButtonDuplicate() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)
		PartsManager.ReplicateSelectParts();
	}

	/// <summary>
	/// パーツステータスを開く
	/// </summary>
	public static void OpenParams() {
		// Does nothing when no craft UI instance exists.
		if(m_Instance == null) { return; }

		// ステータスダイアログを開く
		DialogManager.StartPartsParam();
	}

	/// <summary>
	/// 目的地を設定するボタンの処理
	/// </summary>
	public void PushButtonGoal() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		// 設定ダイアログを開く
		DialogManager.StartSettings();
	}

	/// <summary>
	/// 編集履歴を開くボタンの処理
	/// </summary>
	public void PushButtonHistory() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		if (SelectCursor.IsSelect()) {
			PartsManager.DeselectParts();
			PartsManager.SortParts();
		}

		CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.HISTORY;
		HistoryModeUIManager.CheckButtonView();
    }

	/// <summary>
	/// RECボタンの表示を切り替える
	/// </summary>
	/// <param name="_flag">TRUEで表示状態、FALSEで非表示状態</param>
	public static void ButtonHistoryActive(bool _flag) {
		if (m_Instance == null) { return; }
		// Skipped while the craft UI is hidden; SetActive(true) calls this again after
		// reactivating, so the button state is applied then.
		if (m_Instance.gameObject.activeSelf == false) { return; }	// UI表示状態でなければ処理しない

		m_Instance.m_ButtonHistory.enabled = _flag;
		m_Instance.m_ButtonHistory.GetComponent<Animator>().SetTrigger(_flag == false ? "Close" : "Open");
    }

	/// <summary>
	/// 物理演算をテストするボタンの処理
	/// </summary>
	public void PushButtonTempPhysics() {
		// 選択中のパーツを取得
		if (!SelectCursor.IsSelect()) { return; }

		// With nothing selected, the handler returns before this, so no sound plays and the mode
		// is unchanged.
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)
		PartsManager.SelectPartsTempPhysics();
		CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.TEMP_PHYSICS;
	}

	/// <summary>
	/// ヘルプボタンの処理
	/// </summary>
	public void PushButtonHelp() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		// ブラウザで開く
		Application.OpenURL("http://wiki.example/qcraft");
	}

	/// <summary>
	/// オブジェクトの表示を切り替える
	/// </summary>
	/// <param name="_flag">オブジェクトを使用にするなら、TRUE。未使用にするならFALSE</param>
	public void SetActive(bool _flag) {
		// Showing activates the object at once and opens the history button only if history holds
		// entries. Hiding only triggers the close animation and blocks input, leaving the
		// deactivation to CloseUI.
		if (_flag) {
			gameObject.SetActive(true);
			ButtonHistoryActive(HistoryManager.HistorySize > 0);
		} else {
			if (gameObject.activeSelf) {
				AnimatorStateInfo stateInfo;
				stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
				int hashCode = stateInfo.fullPathHash;
				// Compares the current state's full-path hash so that Close is not triggered again
				// while the close state is already playing.
				if (hashCode != Animator.StringToHash("Base Layer.CraftUI_Close")) {
					m_Animator.SetTrigger("Close");
					EventSystemMonitor.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 画面装飾を非表示にする
	/// </summary>
	public void CloseUI() {
		// Lifts the input block that SetActive(false) set, before deactivating the object.
		EventSystemMonitor.SetActive(true);
		this.gameObject.SetActive(false);
    }

	/// <summary>
	/// 物理エンジンに切り替えれることを知らせる
	/// </summary>
	public static void CheckGotoPhysics() {
		if (m_Instance == null) { return; }
		// 物理エンジンボタンを表示させる
		m_Instance.m_ButtonPysics.SetActive(true);
    }

	/// <summary>
	/// 選択時に表示するボタンの表示状態を切り替える
	/// </summary>
	public static void CheckUseSelectUI() {
		if(m_Instance == null) { return; }

		// With no selection, every listed button is disabled and sent Close; with a selection,
		// every one is enabled and sent Open.
		CraftParts parts = SelectCursor.GetSelectParts();
		Animator anim = null;

		if(parts == null) {
			foreach(var button in m_Instance.m_SelectButtonList) {
				button.enabled = false;
				anim = button.GetComponent<Animator>();
				// Animators that are not initialized, such as those on inactive objects, are
				// skipped, so no trigger is set on them.
				if(anim != null && anim.isInitialized) {
					anim.SetTrigger("Close");
                }
			}
		} else {
			foreach (var button in m_Instance.m_SelectButtonList) {
				button.enabled = true;
				anim = button.GetComponent<Animator>();
				if (anim != null && anim.isInitialized) {
					anim.SetTrigger("Open");
				}
			}
		}
    }
}
