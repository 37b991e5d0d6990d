/*
 * Debug settings panel that toggles the physics start-asleep option and uploads or downloads craft
 * data through the web API. Each push handler deselects parts, hides the panel and asks for
 * confirmation. YES shows a connecting dialog and starts a coroutine; NO brings back the settings
 * dialog and the panel. Each coroutine fills a request object, runs it through WebApiCallManager
 * and reports success or the error code in a dialog whose OK button restores the panel. It then
 * destroys the request's GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;

public class DebugSettingsUI : MonoBehaviour {

	[SerializeField] private GameObject m_Parant;
	[SerializeField] private Toggle m_DebugmRigidBodySleep;
	[SerializeField] private InputField m_CraftIDInput;

	private void Awake() {

		// The toggle shows the inverse of IsStartRigidBodySleep, so a checked box means bodies do
		// not start asleep; ChangeDebugToggleValue writes the inverse back.
		m_DebugmRigidBodySleep.isOn = !PartsManager.IsStartRigidBodySleep;
	}

	public void ChangeDebugToggleValue() {

		PartsManager.IsStartRigidBodySleep = !m_DebugmRigidBodySleep.isOn;
	}


	public void PushDebugCraftDataUpLoad() {

		System.Action yes = () =>
		{
            Texture2D smallImg = null;
            Texture2D largeImg = null;

            // Parts are put in capture order for both screenshots, and SortParts restores the
            // order before SavePartsList runs.
            PartsManager.SortPartsToCapture();

            CaptureManager.GetCaptureSmall(out smallImg);
            CaptureManager.GetCaptureLarge(out largeImg);

            PartsManager.SortParts();

            // Both captures are encoded to PNG with their pixel sizes, and only then are the
            // textures destroyed.
            ThumbnailData icon = new ThumbnailData(smallImg.EncodeToPNG(),smallImg.width,smallImg.height);
            ThumbnailData screenshot = new ThumbnailData(largeImg.EncodeToPNG(),largeImg.width,largeImg.height);

            PartsManager.SavePartsList(icon , screenshot);

            GameObject.Destroy(smallImg);
            GameObject.Destroy(largeImg);

			DialogManager.StartConnectting();
			// Started by name, so the string must match the DebugUpload method name exactly.
			StartCoroutine("DebugUpload");
		};

		System.Action no = () =>
		{
			DialogManager.StartSettings();
			m_Parant.SetActive(true);
		};

		PartsManager.DeselectParts();
		// The panel stays hidden while a dialog is open; NO and the OK button of each result
		// dialog set it active again.
		m_Parant.SetActive(false);

		DialogManager.StartDialogCommon("現在の状態をアップロードしますか？" , null , null , yes , "YES" , no , "NO");
	}

	private IEnumerator DebugUpload()
	{
		QCraftWebApiUploadCraftData webApi = WebApiFactory.CreateWebApi<QCraftWebApiUploadCraftData>();
		// 保存先のスロット番号
		webApi.Request.SlotNo = SceneStraideData.SelectSaveSlotID;
		// 保存するデータ
		webApi.Request.CraftData = PhysicsPersonalManager.EditData;
		// 公開フラグ
		webApi.Request.PublicFlag = false;

		// The yield waits for the whole ExecWebApi coroutine, so the request's GameObject is
		// destroyed only after the call has finished.
		yield return StartCoroutine(
			WebApiCallManager.Instance.ExecWebApi<QCraftWebApiUploadCraftData, QCraftWebApiUploadCraftDataRequest,QCraftWebApiUploadCraftDataResponse>(
				webApi,
				true,
				_response =>
				{
					// エラーコードの取得
					int code = _response.GetLastErrorCode();

					if(code == QCraftWebApiErrorCode.OK)
					{
						// Shows the craft ID the server returned in webApi.Response.
						DialogManager.StartDialogCommon("成功しました。\nクラフトID：" + webApi.Response.CraftID,
														() =>
														{
															DialogManager.StartSettings();
															m_Parant.SetActive(true);
														}
														,"OK");
					}
					else
					{
						DialogManager.StartDialogCommon("失敗しました。\nエラーコード：" + code,
														() =>
														{
															DialogManager.StartSettings();
															m_Parant.SetActive(true);
														}
														,"OK");
					}
				}
				,true));

		Destroy(webApi.gameObject);
		webApi = null;
	}

	public void PushDebugCraftDataDownLoad() {

		// An empty or non-numeric ID does nothing, so DebugDownload's int.Parse always succeeds.
		int craftId;
		if(!int.TryParse(m_CraftIDInput.text, out craftId))
			return;

		System.Action yes = () =>
		{
			DialogManager.StartConnectting();
			StartCoroutine("DebugDownload");
		};

		System.Action no = () =>
		{
			DialogManager.StartSettings();
			m_Parant.SetActive(true);
		};

		PartsManager.DeselectParts();
		m_Parant.SetActive(false);

		DialogManager.StartDialogCommon("CraftID : " + m_CraftIDInput.text + "\nダウンロードしますか？" , null , null , yes , "YES" , no , "NO");
	}

	private IEnumerator DebugDownload()
	{
		QCraftWebApiDebugDownloadCraftData webApi = WebApiFactory.CreateWebApi<QCraftWebApiDebugDownloadCraftData>();

		// The ID is read from the input field again rather than taken from craftId in the push
		// handler.
		webApi.Request.CraftID = int.Parse(m_CraftIDInput.text);

		yield return StartCoroutine(
			WebApiCallManager.Instance.ExecWebApi<QCraftWebApiDebugDownloadCraftData, QCraftWebApiDebugDownloadCraftDataRequest,QCraftWebApiDebugDownloadCraftDataResponse>(
				webApi,
				true,
				_response =>
				{
					// エラーコードの取得
					int code = _response.GetLastErrorCode();

					if(code == QCraftWebApiErrorCode.OK)
					{
						// History is reset before the downloaded craft replaces the edit data, so
						// one history does not span both crafts.
						HistoryManager.ResetHistory();

						PhysicsPersonalManager.UpDateEditData(webApi.Response.CraftData);

						DialogManager.StartDialogCommon("成功しました。" , () =>
						{
							// The parts are rebuilt from the new edit data only when OK is
							// pressed, not as soon as the download completes.
							PartsManager.LoadCraftPartsList();
							DialogManager.StartSettings();
							m_Parant.SetActive(true);
						} , "OK");
					}
					else
					{
						DialogManager.StartDialogCommon("失敗しました。\nエラーコード：" + code,
														() =>
														{
															DialogManager.StartSettings();
															m_Parant.SetActive(true);
														}
														,"OK");
					}
				}
				,true));

		Destroy(webApi.gameObject);
		webApi = null;
	}
}
