/*
 * Runs the server calls for a player's crafts: fetching the paged list, updating a craft's title,
 * tag and description, and switching whether it is published. Each public entry point is static
 * and starts a coroutine on a singleton component that is created on first use. Each coroutine
 * builds a web API object from the factory, runs it through WebApiCallManager, handles the reply
 * in a callback, then destroys the API's GameObject. Update and release both act on the craft in
 * SceneStraideData.SlotData and, on success, copy the server's values back into it through
 * SetSlotData. Publishing is an update followed by a release, and the release runs only if the
 * update succeeded.
 */
using UnityEngine;
using System.Collections;
using jp.co.lanvivia.physics.craft.webapi;

/// <summary>
/// クラフト情報の通信 (一覧取得、情報更新、公開、非公開)
/// </summary>
public class CraftInformationConnecter : MonoBehaviour
{
	/// <summary>
	/// Set only by the Instance getter, which makes a new GameObject named after the class whenever
	/// this is null.
	/// </summary>
	private static CraftInformationConnecter m_Instance = null;

	//==================================================
	// インスタンス取得(Singleton)
	//==================================================
	public static CraftInformationConnecter Instance
	{
		get {
			if (m_Instance == null) {
				GameObject obj = new GameObject("CraftInformationConnecter");
				m_Instance = obj.AddComponent<CraftInformationConnecter>();
			}
			return m_Instance;
		}
	}

	//==================================================
	// クラフト一覧取得開始
	//==================================================
	public static void StartGetCraftList()
	{
		// The coroutine runs on the singleton's component, so it stops if that GameObject is
		// destroyed.
		Instance.StartCoroutine(Instance.GetCraftList());
	}

	//==================================================
	// クラフト一覧取得 : ページ数とスロットをクラフトページに渡す
	//==================================================
	private IEnumerator GetCraftList()
	{
		QCraftWebApiGetCraftList webApi = WebApiFactory.CreateWebApi<QCraftWebApiGetCraftList>();

		// Yielding on the nested StartCoroutine makes this coroutine wait until the call and its
		// callback have finished, so the Destroy below runs afterwards.
		yield return StartCoroutine(
			WebApiCallManager.Instance.ExecWebApi<QCraftWebApiGetCraftList, QCraftWebApiGetCraftListRequest, QCraftWebApiGetCraftListResponse>(
			webApi, true, (QCraftWebApiGetCraftListResponse _response) => {
				if (_response.GetLastErrorCode() == QCraftWebApiErrorCode.OK) {
					// On success the page count and slot list go straight to the craft menu page.
					// On any other code a failure dialog opens with one close button and no
					// callback.
					MenuPageCraft.SetPage(_response.CraftPageCount, _response.CraftSlotDataList);
				} else {
					DialogManager.StartDialogCommon("リストの取得に失敗しました", null, "とじる");
				}
			}));

		// webAPI削除
		Destroy(webApi.gameObject);
	}

	//==================================================
	// 公開開始 : 情報を更新してから公開する
	//==================================================
	public static void StartReleaseCraftData(string _title, int _tagID, string _description)
	{
		// Passing true makes UpdateCraftInformation go on to ReleaseCraftData after a successful
		// update, and it skips the update-only dialog.
		StartUpdateCraftInformation(_title, _tagID, _description, true);
	}

	//==================================================
	// 非公開開始
	//==================================================
	public static void StartCloseCraftData()
	{
		// Closing uses the same release call as publishing, with no update first. Only the success
		// dialog that is passed in differs.
		Instance.StartCoroutine(Instance.ReleaseCraftData(DialogManager.StartDialogClosedCraftData));
	}

	//==================================================
	// 情報更新開始 : _public なら更新後に公開する
	//==================================================
	public static void StartUpdateCraftInformation(string _title, int _tagID, string _description, bool _public)
	{
		Instance.StartCoroutine(Instance.UpdateCraftInformation(_title, _tagID, _description, _public));
	}

	//==================================================
	// 情報更新 (/craft/update)
	//==================================================
	private IEnumerator UpdateCraftInformation(string _title, int _tagID, string _description, bool _public)
	{
		// Set inside the callback, which finishes before the yield below returns, and read
		// afterwards to decide whether to go on to release.
		bool isUpdated = false;
		QCraftWebApiUpdateCraftInformation webApi = WebApiFactory.CreateWebApi<QCraftWebApiUpdateCraftInformation>();
		// SceneStraideData.SlotData must already hold the selected slot before any update or
		// release, because its CraftID names the craft sent to the server.
		webApi.Request.CraftID = SceneStraideData.SlotData.CraftID;
		webApi.Request.CraftUpdateData.Title = _title;
		webApi.Request.CraftUpdateData.CategoryTagID = _tagID;
		webApi.Request.CraftUpdateData.Description = _description;

		yield return StartCoroutine(
			WebApiCallManager.Instance.ExecWebApi<QCraftWebApiUpdateCraftInformation, QCraftWebApiUpdateCraftInformationRequest, QCraftWebApiUpdateCraftInformationResponse>(
			webApi, true, (QCraftWebApiUpdateCraftInformationResponse _response) => {
				int error = _response.GetLastErrorCode();
				if (error == QCraftWebApiErrorCode.OK) {
					isUpdated = true;
					SetSlotData(_response.CraftSlotData);
					// When publishing, the success dialog is left to the release step, so a failed
					// release shows only its own failure dialog.
					if (!_public) {
						DialogManager.StartDialogUpdatedInformation();
					}
				} else if (error == QCraftWebApiErrorCode.ERROR_NG_WORD) {
					// ERROR_NG_WORD gets its own message, separate from other errors, so the
					// player sees that the entered words were refused.
					DialogManager.StartDialogCommon("その言葉は使えません！", null, "とじる");
				} else {
					DialogManager.StartDialogCommon("更新に失敗しました", null, "とじる");
				}
			}));

		// Destroyed only after the yield above, when the callback has already read the response.
		Destroy(webApi.gameObject);

		// 公開する場合は続けて公開状態を切り替える
		if (isUpdated && _public) {
			// Yielding the IEnumerator directly runs it as a nested coroutine, so the release call
			// starts only after the update has completed.
			yield return ReleaseCraftData(DialogManager.StartDialogUpdatedInformation);
		}
	}

	//==================================================
	// 公開状態の切り替え (/craft/release) : 公開中なら非公開、非公開なら公開になる
	//==================================================
	private IEnumerator ReleaseCraftData(System.Action _successfulAfter)
	{
		QCraftWebApiReleaseCraftData webApi = WebApiFactory.CreateWebApi<QCraftWebApiReleaseCraftData>();
		webApi.Request.CraftID = SceneStraideData.SlotData.CraftID;

		yield return StartCoroutine(
			WebApiCallManager.Instance.ExecWebApi<QCraftWebApiReleaseCraftData, QCraftWebApiReleaseCraftDataRequest, QCraftWebApiReleaseCraftDataResponse>(
			webApi, true, (QCraftWebApiReleaseCraftDataResponse _response) => {
				if (_response.GetLastErrorCode() == QCraftWebApiErrorCode.OK) {
					SetSlotData(_response.CraftSlotData);
					// Called after SetSlotData, so the slot values and the slot display are
					// already updated when the success dialog opens.
					_successfulAfter();
				} else {
					DialogManager.StartDialogCommon("更新に失敗しました", null, "とじる");
				}
			}));

		Destroy(webApi.gameObject);
	}

	//==================================================
	// サーバーの値を選択中のスロットに写してスロット表示を更新し、保持中のダイアログは閉じる
	//==================================================
	private static void SetSlotData(CraftSlotData _data)
	{
		// Writes into the object held by SceneStraideData.SlotData in place, so every holder of
		// that reference sees the new values. CraftID, SlotNo, Thumbnail and the other fields keep
		// their old values.
		CraftSlotData slot = SceneStraideData.SlotData;
		slot.Title = _data.Title;
		slot.CategoryTagID = _data.CategoryTagID;
		slot.Description = _data.Description;
		slot.ReleaseState = _data.ReleaseState;
		slot.PublicFlag = _data.PublicFlag;
		MenuPageCraft.UpDateSaveSlot();

		// Runs after the display refresh and removes any held dialog.
		DialogManager.RemoveHoldDialog();
	}
}
