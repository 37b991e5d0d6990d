/*
 * Fills a vertical ScrollRect with one prefab page of 20 save slots per craft page, and makes
 * scrolling settle on whole pages. SetPage builds the pages, then InitScroll waits a frame and
 * places the view on the page that holds the selected save slot. The settle logic works in two
 * steps: PageScroll tracks the position and starts auto-scroll once dragging stops, and Update
 * eases toward the target page and snaps to it. GotoPage starts the same easing for a button press
 * and marks it so PageScroll does not interfere. Static members work through the instance
 * registered in AwakeProcess.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// クラフトページクラス
/// </summary>
public class MenuPageCraft : MenuPageBase {
	/// <summary>
	/// 1枚の画面に表示数
	/// </summary>
	private const int PAGE_ICON_NUM = 20;

	/// <summary>
	/// 最大ページ数
	/// </summary>
	private const int MAX_PAGE_NUM = 5;

	/// <summary>
	/// 自分のインスタンス
	/// </summary>
	static private MenuPageCraft m_Instance = null;

	/// <summary>
	/// ページを切り替えるScrollView
	/// </summary>
	[SerializeField]
	private ScrollRect m_ScrollView;

	/// <summary>
	/// Position seen by the previous PageScroll call; a change below 0.001 from it is taken to mean
	/// scrolling has stopped. It is reset to 0 after each snap.
	/// </summary>
	private float m_PrevScrollValue = 0.0f;

	/// <summary>
	/// オート処理をするかどうか
	/// </summary>
	[SerializeField]
	private bool m_AutoScroll = false;

	/// <summary>
	/// ボタンクリックによるスクロールかどうか
	/// </summary>
	private bool m_ButtonScroll = false;

	/// <summary>
	/// ページの最大値
	/// </summary>
	[SerializeField]
	private int m_PageNum = 1;

	/// <summary>
	/// 現在のページインデックス
	/// </summary>
	[SerializeField]
	private int m_PageIndex = 1;

	/// <summary>
	/// 目的の位置
	/// </summary>
	[SerializeField]
	private float m_TargetValue = 1.0f;

	/// <summary>
	/// 各ポイントに移す位置
	/// </summary>
	[SerializeField]
	private float m_PageBrakePoint = 1.0f;

	/// <summary>
	/// 初期化フラグ
	/// </summary>
	private bool m_IsInit = true;

	//==================================以下プロパティ================================
	/// <summary>
	/// このクラスのページ数プロパティ
	/// </summary>
	static public int PageNum {
		get {
			// Reads 0 while no craft page exists.
			return m_Instance != null ? m_Instance.m_PageNum : 0;
		}
	}

	/// <summary>
	/// 生成されたときの処理
	/// </summary>
	override protected void AwakeProcess() {
		base.AwakeProcess();

		// Runs from the base class Awake, so the instance is set before any Start method runs.
		m_Instance = this;
	}

	/// <summary>
	/// ページ準備
	/// </summary>
	void Start () {
		// The page parent is found by child name only here, so a SetViewPage call before Start has
		// no parent to show or hide.
		m_PageParant = transform.FindChild("SelectPage").gameObject;

		// ページ余Padding調整
		SetPadding();
	}

	/// <summary>
	/// Paddingの値を調整する
	/// </summary>
	private void SetPadding() {
		// Compares the screen's height-to-width ratio with 540/810, about 0.667. Example: a 1200
		// by 1600 screen gives 0.75, a rate of 1.125, and 0.125 × 320 = 40 px added to the top and
		// bottom padding.
		float DEFAULT_ASPECT = 540f / 810f;

		float DeviceAspect = (float)Screen.height / (float)Screen.width;

		// デバイスアスペクト比とのデフォルトアスペクト比の割合
		float AspectRate = DeviceAspect / DEFAULT_ASPECT;

		VerticalLayoutGroup vlg = m_ScrollView.content.GetComponent<VerticalLayoutGroup>();

		if(AspectRate > 1.0f) {
			float padding = ((AspectRate - 1.0f) * 100.0f * 3.2f);
			vlg.padding.top += Mathf.FloorToInt(padding);
			vlg.padding.bottom += Mathf.FloorToInt(padding);
		}
		else if(AspectRate < 1.0f) {
			// Example: a 960 by 1600 screen gives 0.6, a rate of 0.9, and 0.1 × 312.5 = 31.25,
			// which floors to 31 px removed from the top and bottom padding.
			float padding = ((1.0f - AspectRate) * 100.0f * 3.125f);
			vlg.padding.top -= Mathf.FloorToInt(padding);
			vlg.padding.bottom -= Mathf.FloorToInt(padding);
		}
	}

	/// <summary>
	/// セーブスロットに値をセットする
	/// </summary>
	/// <param name="_pageNum"></param>
	/// <param name="_list"></param>
	static public void SetPage(int _pageNum, List<CraftSlotData> _list) {
		if(m_Instance == null) {
			return;
		}

		// One page is instantiated for each of _pageNum; positioning is left to InitScroll.
		m_Instance.m_PageNum = _pageNum;

		for(int i = 0; i < m_Instance.m_PageNum; ++i) {
			m_Instance.LoadPage(i,_list);
		}

		m_Instance.StartCoroutine(m_Instance.InitScroll());
	}

	/// <summary>
	/// スクロール初期化
	/// </summary>
	/// <returns></returns>
	IEnumerator InitScroll() {
		// Waits one frame, so the scroll position is set after the frame in which the pages were
		// added.
		yield return null;

		PageIndexMarker.Init(m_PageNum, this);

		// Slot IDs start at 1, so subtracting 1 before dividing maps slots 1 to 20 to page 0 and
		// slot 25 to page 1.
		m_PageIndex = (SceneStraideData.SelectSaveSlotID - 1) / PAGE_ICON_NUM;

		// Gives the normalized scroll distance between pages; with 5 pages it is 0.25. A single
		// page counts as one step, so it sits at the top.
		m_PageBrakePoint = 1.0f / Mathf.Max(1, m_PageNum - 1);

		// With 5 pages and page index 1, this gives 1 − 0.25 = 0.75; page 0 is always at the top
		// (1.0).
		m_ScrollView.verticalNormalizedPosition = 1.0f - (m_PageIndex * m_PageBrakePoint);

		PageIndexMarker.SetPagePoint(m_PageIndex);

		// Once this is false, showing the page no longer requests the craft list again.
		m_IsInit = false;

		SlotThumbnailLoader.StartLoadThumbnail(GetComponentsInChildren<SaveSlotCheck>());
	}

	/// <summary>
	/// ページを読み込む
	/// </summary>
	/// <param name="_index">ページ位置</param>
	/// <param name="_list">値をセットする配列</param>
	/// <returns></returns>
	private GameObject LoadPage(int _index,List<CraftSlotData> _list) {
		// Pages are stacked under the scroll content in the order they are loaded, and the
		// content's VerticalLayoutGroup lays them out.
		GameObject target = Instantiate(Resources.Load("Prefab/01_Menu/Craft/Page")) as GameObject;

		// ScrollRectに貼り付け
		target.GetComponent<RectTransform>().SetParent(m_ScrollView.content);
		target.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		// Scale is reset after reparenting, so the page keeps its prefab size inside the scaled
		// canvas.
		target.GetComponent<RectTransform>().localScale = Vector3.one;

		// ページ上の描画値をセット
		for(int j = 1; j <= PAGE_ICON_NUM; ++j) {
			// Children Slot_1 to Slot_20 get slot IDs continuing from earlier pages. For example,
			// page index 2 and slot 5 get ID 2 × 20 + 5 = 45.
			Transform slotParent = target.GetComponent<RectTransform>().FindChild("Slot_" + j);

			SaveSlotCheck saveSlotComp = slotParent.GetComponent<SaveSlotCheck>();

			saveSlotComp.InitSaveSlot(_index * PAGE_ICON_NUM + j, _list);
		}

		return target;
	}

	private void Update() {
		// ドラッグ中は何もしない
		if(Input.GetMouseButton(0)) {
			// While the mouse button or a touch is held, easing is skipped so it does not fight
			// the drag.
			return;
		}


		if(!m_AutoScroll) {
			return;
		}

		// オート補間処理
		float value = m_ScrollView.verticalNormalizedPosition + (m_TargetValue - m_ScrollView.verticalNormalizedPosition) / 4.0f;

		// Each frame covers a quarter of the remaining distance. For example, going from 1.0
		// toward 0.75 gives 0.9375, then 0.890625. The result is clamped to 0..1.
		value = Mathf.Max(0, value);
		value = Mathf.Min(1, value);

		// Snaps once within 0.001 of the target or at either end. The target is then reset to the
		// current page's rest position, which PageScroll compares against.
		if(Mathf.Abs(m_TargetValue - value) <= 0.001f || value <= 0.0f || 1.0f <= value) {
			m_ScrollView.verticalNormalizedPosition = m_TargetValue;

			m_TargetValue = 1.0f - (m_PageIndex * m_PageBrakePoint);

			m_PrevScrollValue = 0.0f;
			m_AutoScroll = false;
			m_ButtonScroll = false;
		} else {
			m_ScrollView.verticalNormalizedPosition = value;
		}

	}

	/// <summary>
	/// ページを切り替える
	/// </summary>
	/// <param name="_value"></param>
	public void PageScroll(float _value) {

		// The page index, and with it the page marker, follows the live position even during a
		// button-driven scroll.
		SetPageIndex(m_ScrollView.verticalNormalizedPosition);


		// 自動スクロール中なら中断
		if(m_ButtonScroll) {
			return;
		}

		// もし目的地点と現在地点が等しいのなら
		if(m_ScrollView.verticalNormalizedPosition == m_TargetValue) {
			return;
		}

		// 範囲値を下回っていたら
		if(m_ScrollView.verticalNormalizedPosition < 0.0f) {
			return;
		}

		// 範囲値を上回っていたら
		if(m_ScrollView.verticalNormalizedPosition > 1.0f) {
			return;
		}

		// When the position moved less than 0.001 since the last call, the drag is taken as
		// finished and easing toward the nearest page starts.
		float sub = m_ScrollView.verticalNormalizedPosition - m_PrevScrollValue;

		if(Mathf.Abs(sub) < 0.001f) {
			m_TargetValue = 1.0f - (m_PageIndex * m_PageBrakePoint);

			m_AutoScroll = true;
		}

		m_PrevScrollValue = m_ScrollView.verticalNormalizedPosition;
	}

	/// <summary>
	/// ページ位置をセットする
	/// </summary>
	/// <param name="_value"></param>
	/// <returns>変更ならtrueを返す</returns>
	private bool SetPageIndex(float _value) {
		// The position is flipped so 0 means the first page. Example with 5 pages: a position of
		// 0.6 becomes 0.4, 0.4 / 0.25 truncates to 1, and the remainder 0.15 is over 0.125, so the
		// index becomes 2.
		_value = 1.0f - _value;

		int newPageIndex = (int)(_value / m_PageBrakePoint);

		float sub = Mathf.Abs(_value % m_PageBrakePoint);

		// 1 / 2あたりで四捨五入のようなものをする
		if(sub > m_PageBrakePoint / 2.0f) {
			++newPageIndex;
		}

		// もし前回とページ番号が変わっていなければ
		if(m_PageIndex == newPageIndex) {
			return false;
		}

		m_PageIndex = newPageIndex;

		// 何ページ目かを表すUI更新
		PageIndexMarker.SetPagePoint(m_PageIndex);

		return true;
	}

	/// <summary>
	/// 指定のページへ
	/// </summary>
	/// <param name="_index"></param>
	public void GotoPage(int _index) {
		// The index is not range-checked; only the target is clamped. For example, index 6 with a
		// step of 0.25 gives −0.5, which is clamped to 0.
		m_PageIndex = _index;

		// 何ページ目かを表すUI更新
		PageIndexMarker.SetPagePoint(m_PageIndex);

		m_TargetValue = 1.0f - (m_PageIndex * m_PageBrakePoint);

		// 行き過ぎた数値を丸める
		m_TargetValue = Mathf.Max(0, m_TargetValue);
		m_TargetValue = Mathf.Min(1, m_TargetValue);

		m_AutoScroll = true;
		// Setting this flag makes PageScroll skip its settle logic until Update's snap clears it.
		m_ButtonScroll = true;
	}

	/// <summary>
	/// スクロールの状態を変更
	/// </summary>
	/// <param name="_flag"></param>
	public void SetScrollActive(bool _flag) {
		m_ScrollView.enabled = _flag;

		// Every toggle also snaps the view to the stored page, which drops any partial drag.
		m_ScrollView.verticalNormalizedPosition = 1.0f - m_PageIndex * m_PageBrakePoint;
	}

	/// <summary>
	/// 表示時にクラフトリストを取得する
	/// </summary>
	/// <param name="_flag"></param>
	public override void SetViewPage(bool _flag) {
		base.SetViewPage(_flag);

		// 一回一度Viewされているかどうか判別
		if(_flag && m_IsInit) {
			// m_IsInit stays true until InitScroll completes, so each showing before then requests
			// the craft list again.
			CraftInformationConnecter.StartGetCraftList();
		}
	}

	// ================================================
	//=================とりあえずデバック用=============/
	// ================================================
	/// <summary>
	/// ロックページの解除アニメーションを開始する
	/// </summary>
	public void StartUnlockAnima() {
		// A running auto-scroll is finished at once, so the lock page is acted on at the final
		// page position.
		if(m_AutoScroll) {
			m_ScrollView.verticalNormalizedPosition = m_TargetValue;
			m_AutoScroll = false;
		}

		// Only the first LockPage found under this page is used; if there is none, nothing
		// happens.
		LockPage lp = GetComponentInChildren<LockPage>();

		if(lp == null) {
			return;
		}

		lp.StartUnlockAnima();
	}
		
	public void UnlockPage() {
		if(m_AutoScroll) {
			m_ScrollView.verticalNormalizedPosition = m_TargetValue;
			m_AutoScroll = false;
		}
	
		LockPage lp = GetComponentInChildren<LockPage>();

		if(lp == null) {
			return;
		}

		Destroy(lp.gameObject);
	}

	static public void UpDateSaveSlot() {
		if(m_Instance == null) {
			return;
		}
		
		// Every SaveSlotCheck under this page is refreshed, including slots on pages that are not
		// in view.
		SaveSlotCheck[] slotArray = m_Instance.GetComponentsInChildren<SaveSlotCheck>();
		
		foreach(SaveSlotCheck slot in slotArray) {
			slot.UpDataSlot();
		}
	}

}
