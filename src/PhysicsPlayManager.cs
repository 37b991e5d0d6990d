/*
 * Runs the play scene for the player's own craft. After the fade-in it installs the clear
 * callbacks and downloads the craft in the slot held on SceneStraideData, then loads its parts for
 * play. On clearing, the BGM stops and an arrival sound plays. After that, a slot already marked
 * cleared goes straight back to the main menu, while a first clear sets the cleared flag and
 * uploads the craft before leaving. Retry resets the physics in place, and each path out sets the
 * play mode to MENU before loading 01_MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jp.co.lanvivia.physics;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PhysicsPlayManager : MonoBehaviour {

	[SerializeField] private RectTransform m_Canvas;

	[SerializeField] private RectTransform m_ButtomRetryRT;
	[SerializeField] private RectTransform m_ButtomExitRT;

	private void Start() {

		Application.targetFrameRate = 60;

		// 画面幅を使って位置をそろえる
		float change = (m_Canvas.rect.width - 810.0f) / 4.0f;

		// The buttons shift by a quarter of the canvas width beyond 810, mirrored; e.g. a width of
		// 1130 gives (1130 - 810) / 4 = 80, so retry moves +80 and exit -80, and a narrower canvas
		// gives a negative shift.
		m_ButtomRetryRT.anchoredPosition = new Vector2(change , m_ButtomRetryRT.anchoredPosition.y);
		m_ButtomExitRT.anchoredPosition = new Vector2(-change , m_ButtomExitRT.anchoredPosition.y);
		
		// The callbacks are installed inside the fade-in callback, so they are in place before the
		// download that loads the parts starts.
		FadeManager.StartFadeIn(
			() =>
			{
				// 自分で作ったクラフト
				PhysicsPersonalManager.ProcessCleared = () => {
					SoundManager.StopBGM();
					SoundManager.PlaySE(SoundManager.SEDATA.SE_ARRIVAL);
				};

				PhysicsPersonalManager.ProcessAfterCleared = () => {


					// ClearFlag is read from the slot data on SceneStraideData, not from the
					// downloaded craft.
					if(SceneStraideData.SlotData.ClearFlag == true)
					{
						FadeManager.StartFadeOut(
							() =>
							{
								CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
								SceneManager.LoadScene("01_MainMenu");
							});
					}
					else
					{
						// The edit data is marked cleared first, so UploadCraftData sends the
						// craft with its clear state set.
						PhysicsPersonalManager.EditData.UpDateCleared(true);

						StartCoroutine(UploadCraftData());
					}
				};

				// The download uses SlotData.SlotNo, while UploadCraftData saves to
				// SelectSaveSlotID.
				StartCoroutine(DownloadOwnCraftData(SceneStraideData.SlotData.SlotNo));
			});
	}

	public void PushRetry() {

		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		// Passes null to ResetPhysics and stays in the scene; nothing is downloaded again.
		PhysicsPersonalManager.ResetPhysics(null);
	}

	public void PushExit() {

		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		FadeManager.StartFadeOut(
			() =>
			{
				CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
				SceneManager.LoadScene("01_MainMenu");
			});
	}




	/// <summary>
	/// クラフトデータを取得.
	/// </summary>
	/// <param name="_slotNo">スロット番号</param>
	/// <returns></returns>
	private IEnumerator DownloadOwnCraftData(int _slotNo)
	{
		QCraftWebApiDownloadOwnSlot webApi = WebApiFactory.CreateWebApi<QCraftWebApiDownloadOwnSlot>();
		webApi.Request.SlotNo = _slotNo;

		yield return StartCoroutine(
			WebApiCallManager.Instance.ExecWebApi<QCraftWebApiDownloadOwnSlot, QCraftWebApiDownloadOwnSlotRequest,QCraftWebApiDownloadOwnSlotResponse>(
				webApi,
				true,
				_response =>
				{
					// エラーコードの取得
					int code = _response.GetLastErrorCode();

					if(code == QCraftWebApiErrorCode.OK)
					{
						// クラフトデータの更新
						PhysicsPersonalManager.UpDateEditData(_response.CraftData);

						// Play parts are built only on success; on failure, closing the dialog
						// fades out to the main menu.
						PartsManager.LoadPhysicsPartsList();
					}
					else
					{
						DialogManager.StartDialogCommon("クラフトデータの取得に失敗しました。" ,
														() => {
															FadeManager.StartFadeOut(
																() =>
																{
																	CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
																	SceneManager.LoadScene("01_MainMenu");
																});
														} ,
														"とじる");
					}
				}
				,true));

		// Runs after the web call coroutine has finished, whether the result was success or an
		// error.
		Destroy(webApi.gameObject);
		webApi = null;
	}


	/// <summary>
	/// クラフトデータ送信.
	/// </summary>
	/// <returns></returns>
	private IEnumerator UploadCraftData()
	{
		QCraftWebApiUploadCraftData webApi = WebApiFactory.CreateWebApi<QCraftWebApiUploadCraftData>();
		// 保存先のスロット番号
		webApi.Request.SlotNo = SceneStraideData.SelectSaveSlotID;
		// 保存するデータ
		webApi.Request.CraftData = PhysicsPersonalManager.EditData;
		// 公開フラグ
		webApi.Request.PublicFlag = false;

		yield return StartCoroutine(
			WebApiCallManager.Instance.ExecWebApi<QCraftWebApiUploadCraftData, QCraftWebApiUploadCraftDataRequest,QCraftWebApiUploadCraftDataResponse>(
				webApi,
				true,
				_response =>
				{
					// エラーコードの取得
					int code = _response.GetLastErrorCode();

					// Both outcomes return to the main menu once the dialog is closed; only the
					// message differs, and a failed upload is not retried.
					if(code == QCraftWebApiErrorCode.OK)
					{
						DialogManager.StartDialogCommon("クリア情報を更新しました" ,
														() => {
															FadeManager.StartFadeOut(
																() =>
																{
																	CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
																	SceneManager.LoadScene("01_MainMenu");
																});
														} ,
														"とじる");
					}
					else
					{
						DialogManager.StartDialogCommon("クリア情報を更新に失敗しました。" ,
														() => {
															FadeManager.StartFadeOut(
																() =>
																{
																	CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
																	SceneManager.LoadScene("01_MainMenu");
																});
														} ,
														"とじる");
					}
				}
				,true));

		Destroy(webApi.gameObject);
		webApi = null;
	}
}
