using System.Collections;
using UnityEngine;
using jp.co.lanvivia.physics.craft.webapi;

public class WebApiCallManager : MonoBehaviour
{
	const string SINGLE_BUTTON_STRING = "OK";

	const string RETRY_BUTTON_YES_STRING = "YES";
	const string RETRY_BUTTON_NO_STRING = "NO";

	private static WebApiCallManager m_Instance;

	public static WebApiCallManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				// Looks up an existing manager in the loaded scenes; it never creates one. It
				// returns null if none is present.
				m_Instance = (WebApiCallManager)FindObjectOfType(typeof(WebApiCallManager));
			}

			return m_Instance;
		}
	}

	void Awake()
	{
		// 他のシーンに移っても破棄されずに残り続ける
		if (this != WebApiCallManager.Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Keeps the calling coroutine waiting until a button is pressed. It reports true only for YES,
	/// and closing through NO reports false.
	/// </summary>
	private IEnumerator ShowRetryDialog(System.Action<bool> _result)
	{
		bool _retry = false;

		bool _isShowDialog = true;

		System.Action _yesFunc = delegate
		{
			_isShowDialog = false;
			_retry = true;
		};

		System.Action _noFunc = delegate
		{
			_isShowDialog = false;
		};

		DialogManager.StartDialogCommon("通信エラーが発生しました。\nリトライしますか？？",  null, null, _yesFunc, RETRY_BUTTON_YES_STRING, _noFunc, RETRY_BUTTON_NO_STRING);

		// ボタンが押されたら結果を返す
		while (_isShowDialog)
		{
			yield return null;
		}

		_result(_retry);
	}

	/// <summary>
	/// Used when retry is off. It always reports false, so ExecWebApi never runs the call again
	/// on this path.
	/// </summary>
	private IEnumerator ShowSingleButtonDialog(System.Action<bool> _result, string _msg)
	{
		bool _isShowDialog = true;
		
		System.Action _okFunc = delegate
		{
			_isShowDialog = false;
		};

		DialogManager.StartDialogCommon(_msg, _okFunc, SINGLE_BUTTON_STRING, null, null, null, null);

		// ボタンが押されたら処理終了
		while (_isShowDialog)
		{
			yield return null;
		}

		// リトライはしない
		_result(false);
	}

	/// <summary>
	/// showConnecting shows the connecting indicator while the call runs. The coroutine finishes only
	/// after any error dialog has been closed, so callers that yield on it also wait for the user.
	/// </summary>
	public IEnumerator ExecWebApi<API, REQUEST, RESPONSE>(API _api, bool showLostConnection, System.Action<RESPONSE> afterProcess, bool showConnecting = true) where API : WebApi<REQUEST, RESPONSE> where REQUEST : WebApiRequest, new() where RESPONSE : WebApiResponse, new()
	{
		RESPONSE _response = null;

		bool _result = false;
		System.Action<bool> _showResult = delegate(bool __result)
		{
			_result = __result;
		};

		if (showConnecting)
		{
			DialogManager.StartConnectting();

			// An open dialog closes first and the indicator opens after it; the call waits for it
			while (!DialogManager.IsClose() && FindObjectOfType<UIConnecting>() == null)
			{
				yield return null;
			}
		}

		// APIからのResponseを受け取る
		yield return base.StartCoroutine(_api.ExecWebApi(delegate(RESPONSE __response)
		{
			_response = __response;
		}));

		if (showConnecting)
		{
			DialogManager.CloseConnecting();
		}

		if (_response != null)
		{
			// エラーがなかったらレスポンスを渡す
			if (_response.GetLastErrorCode() == QCraftWebApiErrorCode.OK)
			{
				// OKならそのままプロセスを送る
			}
			else
			{
				// エラーが返ってきたら何らかの表示を出す

				// リトライさせるかどうかで出すものを変える
				if (showLostConnection)
				{
					// リトライ可能な場合はリトライ待機画面
					yield return this.StartCoroutine(this.ShowRetryDialog(_showResult));
				}
				else
				{
					// リトライ不可の場合はリトライを提示しないOKのみの場合
					yield return this.StartCoroutine(this.ShowSingleButtonDialog(_showResult, _response.GetDebugMessage()));
				}
			}
		}
		else
		{
			// レスポンスすら返ってこない場合
			// リトライさせるかどうかで出すものを変える
			if (showLostConnection)
			{
				// リトライ可能な場合はリトライ待機画面
				yield return this.StartCoroutine(this.ShowRetryDialog(_showResult));
			}
			else
			{
				// リトライ不可の場合はリトライを提示しないOKのみの場合
				yield return this.StartCoroutine(this.ShowSingleButtonDialog(_showResult, "通信エラーが発生しました。"));
			}
		}

		// リトライする場合は同じAPIをもう一度実行する
		if (showLostConnection)
		{
			if (_result)
			{
				yield return this.StartCoroutine(this.ExecWebApi<API, REQUEST, RESPONSE>(_api, showLostConnection, afterProcess, showConnecting));
				yield break;
			}
		}

		// The API object always ends up holding the final response, even when the callback is
		// skipped, so callers can read it from _api after the yield.
		_api.Response = _response;

		if (afterProcess != null && _response != null)
		{
			afterProcess(_response);
		}
	}

	public IEnumerator ExecWebApi<REQUEST, RESPONSE>(WebApi<REQUEST, RESPONSE> _api, bool showLostConnection, System.Action<RESPONSE> afterProcess, bool showConnecting = true) where REQUEST : WebApiRequest, new() where RESPONSE : WebApiResponse, new()
	{
		return ExecWebApi<WebApi<REQUEST, RESPONSE>, REQUEST, RESPONSE>(_api, showLostConnection, afterProcess, showConnecting);
	}
}
