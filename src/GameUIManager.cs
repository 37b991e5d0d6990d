/*
 * Wires up the craft scene's UI and callbacks. Start installs the clear and load-failure handlers
 * into PhysicsPersonalManager, sets a 60 fps target and starts the fade-in. ChangeStateUI shows
 * the sub-UI that matches a play mode. The handlers live in static fields and are built only while
 * null, so after a scene reload the same delegates are reused and reassigned rather than rebuilt.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft;

/// <summary>
/// クラフトモード画面のボタンの処理を管理する
/// </summary>
public class GameUIManager : MonoBehaviour {
	// 変数定義
	private static GameUIManager m_Instance;
	[SerializeField]
	private GameObject m_EventSystem;
	/// <summary>クラフトモードのUI管理クラス</summary>
	[SerializeField]
	private CraftModeUIManager m_CraftModeUI;
	/// <summary>物理モードのUI管理クラス</summary>
	[SerializeField]
	private PhysicsModeUIManager m_PhysicsModeUI;
	/// <summary>拡大縮小モードのUI管理クラス</summary>
	[SerializeField]
	private ZoomModeUIManager m_ZoomModeUI;
	/// <summary>履歴モードのUI管理クラス</summary>
	[SerializeField]
	private HistoryModeUIManager m_HistoryModeUI;
	/// <summary>物理演算テストモードのUI管理クラス</summary>
	[SerializeField]
	private TempPhysicsModeUIManager m_TempPhysicsModeUI;

	// デリゲート変数定義
	private static System.Action s_processCleared = null;
	private static System.Action s_processAfterCleared = null;
	private static System.Action s_processMissingInformation = null;
	private static System.Action s_processMissingAsset = null;
	private static System.Action s_processDialogQuit = null;

	//==== 関数定義 ====

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake() {
		m_Instance = this;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	private void Start() {

		// クリア時の処理
		if (s_processCleared == null) {
			s_processCleared += delegate () {
				SoundManager.StopBGM();	// BGMを停止させる
				SoundManager.PlaySE(SoundManager.SEDATA.SE_ARRIVAL); // SE(物体到達音)
			};
		}
		PhysicsPersonalManager.ProcessCleared = s_processCleared;
		if (s_processAfterCleared == null) {
			// After a clear, tears down the physics run and rebuilds the craft view. It sets the
			// mode to CHANGE, clears the physics parts, goal hits and drawing, shows the grid,
			// reloads the saved craft parts, restores the zoom and resumes the build music.
			s_processAfterCleared += delegate () {
				CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CHANGE;
				PartsManager.RemovePhysicsPartsYard();
				GoalManager.ResetHitList();
				PhysicsDrawManager.Reset();
				GridManager.ViewGrid(true);
				PartsManager.LoadCraftPartsList();
				ZoomModeUIManager.RestartZoom();    // 拡大率を戻す
				SoundManager.PlayBGM(SoundManager.BGMDATA.BGM_BUILD);  // 建造BGMに戻す
			};
		}
		PhysicsPersonalManager.ProcessAfterCleared = s_processAfterCleared;

		// データが壊れている処理
		if (s_processMissingInformation == null) {
			s_processMissingInformation += delegate () {
				string str = "読み込みに失敗しました\n対象のパーツの情報が存在しません。";
				// The quit action is created on the first load failure and shared by both
				// missing-data handlers, so it is built only once.
				if(s_processDialogQuit == null) {
					s_processDialogQuit += delegate () {
						Application.Quit();
                    };
                }
				DialogManager.StartDialogCommon(str, s_processDialogQuit, "アプリ終了");
            };
		}
		PhysicsPersonalManager.MissingInformationProcess = s_processMissingInformation;
		if (s_processMissingAsset == null) {
			s_processMissingAsset += delegate () {
				string str = "読み込みに失敗しました\n対象のファイルが存在しません。";
				if(s_processDialogQuit == null) {
					s_processDialogQuit += delegate () {
						Application.Quit();
					};
				}
				DialogManager.StartDialogCommon(str, s_processDialogQuit, "アプリ終了");
            };
        }
		PhysicsPersonalManager.MissingAssetProcess = s_processMissingAsset;

		Application.targetFrameRate = 60; // フレームレートの設定
		FadeManager.StartFadeIn();
    }

	/// <summary>
	/// 表示しているUIを切り替える
	/// </summary>
	/// <param name="_mode">プレイモード</param>
	public static void ChangeStateUI(CraftStateManager.PLAY_MODE _mode) {
		// Each sub-UI receives true only for its own mode, so at most one is shown. CHANGE shows
		// none of them and also disables the event system, which blocks input during the switch.
		if (m_Instance == null) { return; }

		m_Instance.m_CraftModeUI.SetActive(_mode == CraftStateManager.PLAY_MODE.CRAFT);
		m_Instance.m_PhysicsModeUI.SetActive(_mode == CraftStateManager.PLAY_MODE.PHYSICS);
		m_Instance.m_ZoomModeUI.SetActive(_mode == CraftStateManager.PLAY_MODE.ZOOM);
		m_Instance.m_EventSystem.SetActive(_mode != CraftStateManager.PLAY_MODE.CHANGE);
		m_Instance.m_HistoryModeUI.SetActive(_mode == CraftStateManager.PLAY_MODE.HISTORY);
		m_Instance.m_TempPhysicsModeUI.SetActive(_mode == CraftStateManager.PLAY_MODE.TEMP_PHYSICS);
	}
}
