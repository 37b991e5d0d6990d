/*
 * Issues and redeems hand-off codes, and a redeem replaces the locally stored user identity with
 * the one the server returns. Static entry points start the coroutines on a singleton component
 * that is created on demand. Issuing stores the code in GameData.TransferId and opens a dialog.
 * Redeeming stores the returned user ID, UUID and display ID in QCraftWebApiPreference, then makes
 * the finish call, whose success flags the title screen for a reset and clears TransferId. Once
 * the first call has succeeded, the redeem coroutine ends by clearing the singleton and destroying
 * its own GameObject, so the next use builds a fresh one.
 */
using System.Collections;
using UnityEngine;
using jp.co.lanvivia.physics.craft.webapi;

public class HandoffCodeConnector : MonoBehaviour
{
	private static HandoffCodeConnector m_Instance;

	public static HandoffCodeConnector Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject go = new GameObject("HandoffCodeConnector");
				m_Instance = go.AddComponent<HandoffCodeConnector>();
			}

			return m_Instance;
		}
	}

	public static void StartCreateHandoffCode()
	{
		if (Instance == null)
		{
			return;
		}

		Instance.StartCoroutine(Instance.CreateHandoffCode());
	}

	private IEnumerator CreateHandoffCode()
	{
		// A new API object is made for each call and destroyed afterwards, so calls share no
		// request state.
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCode webApi = jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCode>();

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCode, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCodeRequest, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCodeResponse>(webApi, true, delegate(jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCodeResponse _response)
		{
			int lastErrorCode = _response.GetLastErrorCode();

			if (lastErrorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				// On OK the code is kept in GameData.TransferId before the show-code dialog
				// starts. The redeem path clears it only after its finish call succeeds.
				GameData.TransferId = _response.HandOffCode;
				
				DialogManager.StartDialogShowHandoffCode();
			}
			else
			{
				// 正常にできなかったら何か処理を出す
				DialogManager.StartDialogCommon("引き継ぎIDの発行に失敗しました", null, "とじる", null, null, null, null);
			}

		}));

		Destroy(webApi.gameObject);
		// Nulls the local reference after the GameObject is queued for destruction.
		webApi = null;
	}

	public static void StartHandoff(string _handoffCode)
	{
		if (Instance == null)
		{
			return;
		}

		Instance.StartCoroutine(Instance.Handoff(_handoffCode));
	}

	/// <summary>
	/// Two steps in strict order. The hand-off call stores the new identity, and only if it
	/// succeeds is the finish call made. A failed first step shows a dialog that reopens code entry
	/// and stops here; one that got no response, its retry declined, stops here too.
	/// </summary>
	private IEnumerator Handoff(string _handoffCode)
	{
		// Set from the callbacks, which finish before each yield returns; after the first call it
		// decides whether the coroutine stops.
		bool _failed = false;

		QCraftWebApiHandOff _handOffApi = WebApiFactory.CreateWebApi<QCraftWebApiHandOff>();
		// The code is sent as given, with no check here; a code the server refuses comes back as
		// ERROR_BAD_REQUEST.
		_handOffApi.Request.HandOffCode = _handoffCode;

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiHandOff, QCraftWebApiHandOffRequest, QCraftWebApiHandOffResponse>(_handOffApi, true, delegate(QCraftWebApiHandOffResponse _response)
		{
			if (_response.GetLastErrorCode() == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				// The identity fields are written only on OK, so a failed redeem leaves the stored
				// user unchanged.
				QCraftWebApiPreference.UserIdAsInteger = new long?(_response.UserId);
				QCraftWebApiPreference.UUID = _response.UUID;
				QCraftWebApiPreference.DisplayId = _response.DisplayId;
				
				// Also records rule consent as the string "True" and saves PlayerPrefs at once, so
				// it persists even if the finish call never completes.
				PlayerPrefs.SetString("isRuleConsent", true.ToString());
				PlayerPrefs.Save();
			}
			else
			{
				if (_response.GetLastErrorCode() == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.ERROR_BAD_REQUEST)
				{
					// Both failure dialogs reopen code entry from their close callback; only the
					// text differs between a refused code and any other error.
					DialogManager.StartDialogCommon("無効な引き継ぎコードです", delegate
						{
							DialogManager.StartDialogInputHandoffCode();
						}, "とじる", null, null, null, null);
				}
				else
				{
					DialogManager.StartDialogCommon("[引き継ぎエラー]", delegate
						{
							DialogManager.StartDialogInputHandoffCode();
						}, "とじる", null, null, null, null);
				}
				
				_failed = true;
			}
		}));
		
		Destroy(_handOffApi.gameObject);

		if (_failed || _handOffApi.Response == null)
		{
			yield break;
		}

		// No request fields are set for the finish call here.
		QCraftWebApiFinishHandOff _finishApi = WebApiFactory.CreateWebApi<QCraftWebApiFinishHandOff>();

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiFinishHandOff, QCraftWebApiFinishHandOffRequest, QCraftWebApiFinishHandOffResponse>(_finishApi, true, delegate(QCraftWebApiFinishHandOffResponse _response)
		{
			if (_response.GetLastErrorCode() == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				// On success the title screen is flagged for a reset and the code issued earlier
				// is cleared.
				TitleManager.IsHandoffReset = true;

				GameData.TransferId = null;
			}
			else
			{
				// Only for a server exception or maintenance is the finish request stored through
				// SerializeWebApi under the GameData.FINISH_HANDOFF key; other error codes store
				// nothing.
				if (_response.GetLastErrorCode() == QCraftWebApiErrorCode.ERROR_SERVER_EXCEPTION
					|| _response.GetLastErrorCode() == QCraftWebApiErrorCode.ERROR_SERVER_MAINTENANCE)
				{
					jp.co.lanvivia.physics.craft.webapi.QCraftWebApiPreference.SerializeWebApi(_finishApi.Request, GameData.FINISH_HANDOFF);
				}

				_failed = true;
			}
		}));
		
		Destroy(_finishApi.gameObject);

		// Reached whether the finish call succeeds or fails, so the singleton is rebuilt on next
		// use. The early yield break above skips this and keeps the object.
		m_Instance = null;
		Destroy(base.gameObject);
	}
}
