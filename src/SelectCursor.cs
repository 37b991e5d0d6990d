/*
 * Keeps the single selection cursor shown over the chosen craft part, plus the static API others
 * use to select, query, deselect and delete it. Selecting stores the part, moves the cursor by
 * projecting the part from the main camera into UI-camera space, records a temporary history
 * snapshot and opens the selection buttons. Deselecting releases the part, resets each child
 * action and starts the close animation. If no cursor exists, SetActive(true) creates one from a
 * Resources prefab.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft.define;

/// <summary>
/// カーソルの特殊機能クラス
/// </summary>
public class SelectCursor : MonoBehaviour {
	//==== 変数定義 ====
	private static SelectCursor m_Instance = null; // Instance取得用の変数

	[SerializeField]
	private Camera m_UICamera;		// フィールドのカメラ情報
	/// <summary>選択しているパーツ</summary>
	[SerializeField]
	private CraftParts m_Parts;
	/// <summary>カーソルの機能スクリプトの配列</summary>
	private SelectActionBase[] m_ActionList;
	/// <summary>アニメーター情報取得用</summary>
	private Animator m_Animator;

	/// <summary>ボタンを押し続けていられるようにするかどうか</summary>
	[SerializeField]
	private bool m_IsPush = false;
	//==== 関数定義 ====

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake() {
		// Instanceの設定
		if (m_Instance != null) {
			// A second cursor destroys its own object, so the first one stays the instance that
			// the static methods use.
			Destroy(this.gameObject);
		} else {
			m_Instance = this;
			m_Animator = GetComponent<Animator>();
		}
	}
	
	/// <summary>
	/// 開始時処理
	/// </summary>
	private void Start() {
		// The cursor starts hidden until a part is selected.
		SetActive(false);
	}

	/// <summary>
	/// 繰り返し処理
	/// </summary>
	private void Update() {

	}

	/// <summary>
	/// ボタンを押し続けていられるようにするかどうか
	/// </summary>
	public static bool IsPush {
		get { return m_Instance != null ? m_Instance.m_IsPush : false; }
		set {
			if (m_Instance == null) { return; }
			m_Instance.m_IsPush = value;
		}
	}

	/// <summary>
	/// パーツを選択する
	/// </summary>
	/// <param name="_parts">パーツ</param>
	public static void SelectParts(CraftParts _parts) {
		if(m_Instance == null) { return; }

		// パーツを設定して選択状態にする
		m_Instance.m_Parts = _parts;
		// Expects a non-null part; the cursor is positioned before the history snapshot and the UI
		// update.
		m_Instance.m_Parts.Select();

		// 更新処理
		Reselect();

		// 履歴を残す
		HistoryManager.SetTemporarily(_parts.GetDeployDataList());

		// UI等の表示切り替え
		SetActive(true);
		CraftModeUIManager.CheckUseSelectUI();
	}

	/// <summary>
	/// カーソルの更新処理
	/// </summary>
	public static void Reselect() {
		if (m_Instance == null) { return; }
		if (m_Instance.m_Parts == null) { return; }

		// 表示位置を変える
		Vector3 screenPos = Camera.main.WorldToScreenPoint(m_Instance.m_Parts.transform.position);
		// Projects the part to the screen with the main camera, then into UI-camera world space,
		// and clamps x to [-24, -16] and y to [-2.4, 2.5]. For example, x = -30 becomes -24 and x
		// = -10 becomes -16.
		Vector3 createPos = m_Instance.m_UICamera.ScreenToWorldPoint(screenPos);

		// X座標の補正
		float x = createPos.x;
		x = Mathf.Max(-24.0f, x);
		x = Mathf.Min(-16.0f, x);

		// Y座標の補正
		float y = createPos.y;
		y = Mathf.Max(-2.4f, y);
		y = Mathf.Min(2.5f, y);

		// 座標の変更
		m_Instance.GetComponent<RectTransform>().position = new Vector3(x, y, 0.0f);

		// アイコンの切り替え
		SelectActionGroup.SetIcon();
		// Refreshes which action icons are visible for the current part.
		SelectActionTextInput.SetIcon();
    }

	/// <summary>
	/// パーツの選択を解除する
	/// </summary>
	public static void DeselectParts() {
		if (m_Instance == null) { return; }
		if (m_Instance.m_Parts == null) { return; }

		// パーツの選択を解除する
		m_Instance.m_Parts.ReleaseSelect();
		// Cleared before the action resets and the UI check, so CheckUseSelectUI sees no selection
		// and closes the buttons.
		m_Instance.m_Parts = null;

		// フラグをリセットする
		SelectActionBase[] scripts = m_Instance.GetComponentsInChildren<SelectActionBase>();
		foreach(var script in scripts) {
			script.PushRelease();
		}

		// アニメーションをしてから、カーソルを消す
		StartCloseCursor();
		CraftModeUIManager.CheckUseSelectUI();
    }

	/// <summary>
	/// 選択しているパーツを削除する
	/// </summary>
	public static void DeleteSelectParts() {
		if (m_Instance == null) { return; }
		if (m_Instance.m_Parts == null) { return; }

		// パーツを削除する
		Destroy(m_Instance.m_Parts.gameObject);
		// Unlike DeselectParts, this destroys the part without ReleaseSelect, the action resets or
		// the close animation; only the selection buttons are updated.
		m_Instance.m_Parts = null;
		CraftModeUIManager.CheckUseSelectUI();
	}

	/// <summary>
	/// 選択しているかどうかを取得
	/// </summary>
	/// <returns>選択ならTRUE、未選択ならFALSE</returns>
	public static bool IsSelect() {
		if (m_Instance == null) { return false; }
		return m_Instance.m_Parts != null;
	}

	/// <summary>
	/// 指定したパーツを選択しているかどうか
	/// </summary>
	/// <param name="_cp">判定するパーツ</param>
	/// <returns>判定結果</returns>
	public static bool IsSelect(CraftParts _cp) {
		if(!IsSelect()) { return false; }
		return _cp.Equals(m_Instance.m_Parts);
    }

	/// <summary>
	/// 選択しているパーツの取得
	/// </summary>
	/// <returns>未選択ならNULL、パーツ情報</returns>
	public static CraftParts GetSelectParts() {
		if (!IsSelect()) { return null; }
		return m_Instance.m_Parts;
	}

	/// <summary>
	/// カーソルを使用にするかどうか
	/// </summary>
	/// <param name="_flag">使用にするなら、TRUE。未使用ならFALSE</param>
	public static void SetActive(bool _flag) {
		// Hiding with no cursor does nothing; showing with no cursor instantiates the prefab
		// first.
		if (_flag == false) {
			if (m_Instance == null) { return; }
		}

		// 作成できるかどうかでパーツの処理を変える
		if (m_Instance == null) {
			GameObject obj;
			obj = Instantiate(Resources.Load(CraftPrefabPath.SELECT_CURSOR)) as GameObject;
			m_Instance = obj.GetComponent<SelectCursor>();
			m_Instance.gameObject.name = "SelectObject";
			m_Instance.transform.SetParent(m_Instance.transform);
        }

		// コントローラーの参照を渡す
		if(m_Instance.m_ActionList == null) {
			// The action list is gathered only once, and each action is handed the UI camera it
			// uses to convert pointer positions.
			m_Instance.m_ActionList = m_Instance.GetComponentsInChildren<SelectActionBase>();
			foreach(var item in m_Instance.m_ActionList) {
				item.UICamera = m_Instance.m_UICamera;
			}
		}

		m_Instance.gameObject.SetActive(_flag);
	}

	/// <summary>
	/// 閉じる前のアニメーションを開始
	/// </summary>
	public static void StartCloseCursor() {
		if(m_Instance == null) { return; }

		// カーソルが非表示なら処理しない
		if (m_Instance.gameObject.activeSelf == false) { return; }

		AnimatorStateInfo stateInfo;
		stateInfo = m_Instance.m_Animator.GetCurrentAnimatorStateInfo(0);
		int hashCode = stateInfo.fullPathHash;
		// Skips the trigger while the close state is already current, so repeated deselects do not
		// restart it.
		if(hashCode != Animator.StringToHash("Base Layer.SelectCursor_Close")) {
			m_Instance.m_Animator.SetTrigger("Close");
		}
	}

	/// <summary>
	/// カーソルを閉じる
	/// </summary>
	public void CloseCursor() {
		// Performs the actual deactivation; StartCloseCursor only sets the animator trigger.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Transform情報を返す
	/// </summary>
	/// <returns>インスタンスなら、Instanceのトランスフォーム。それ以外はNULL</returns>
	public static Transform GetTransform() {
		if(m_Instance == null) { return null; }
		return m_Instance.transform;
	}
}
