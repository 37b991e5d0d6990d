using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using jp.co.lanvivia.physics.craft.webapi;

public class ThumbnailCacheData
{
	public long CraftID;
	public int SlotNo;
	public string AppVersion = string.Empty;
	public string CreatedAt = string.Empty;

	public ThumbnailCacheData()
	{
	}

	public ThumbnailCacheData(CraftSlotData _slotData)
	{
		this.CraftID = _slotData.CraftID;
		this.SlotNo = _slotData.SlotNo;
		this.AppVersion = _slotData.AppVersion;
		this.CreatedAt = _slotData.CreatedAt;
	}

	public void ParseFromJSON(Dictionary<string, object> _json)
	{
		// Each key is optional, and a missing key leaves the current value. JSON numbers arrive
		// boxed as long, so they are unboxed as long before narrowing.
		if (_json.ContainsKey("craft_id"))
		{
			this.CraftID = (long)_json["craft_id"];
		}
		if (_json.ContainsKey("slot_no"))
		{
			this.SlotNo = (int)((long)_json["slot_no"]);
		}
		if (_json.ContainsKey("app_version"))
		{
			this.AppVersion = (string)_json["app_version"];
		}
		if (_json.ContainsKey("created_at"))
		{
			this.CreatedAt = (string)_json["created_at"];
		}
	}

	public void ToJSON(Dictionary<string, object> _json)
	{
		_json.Add("craft_id", this.CraftID);
		// Written as long to match the type that ParseFromJSON unboxes.
		_json.Add("slot_no", (long)this.SlotNo);
		_json.Add("app_version", this.AppVersion);
		_json.Add("created_at", this.CreatedAt);
	}
}
public class HandoffCodeConnector : MonoBehaviour
{
	private static HandoffCodeConnector m_Instance;

	/// <summary>
	/// Creates a hidden host object on first use, so static callers need no object placed in the
	/// scene.
	/// </summary>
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
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCode webApi = jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCode>();

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCode, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCodeRequest, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCodeResponse>(webApi, true, delegate(jp.co.lanvivia.physics.craft.webapi.QCraftWebApiCreateHandOffCodeResponse _response)
		{
			int lastErrorCode = _response.GetLastErrorCode();

			if (lastErrorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				// The code is stored before the dialog opens, so it is already in GameData when
				// the dialog is shown.
				GameData.TransferId = _response.HandOffCode;
				
				DialogManager.StartDialogShowHandoffCode();
			}
			else
			{
				// 正常にできなかったら何か処理を出す
				DialogManager.StartDialogCommon("引き継ぎIDの発行に失敗しました", null, "とじる", null, null, null, null);
			}

		}));

		// Each call builds its own API object through the factory, and it is destroyed once the
		// request is done.
		Destroy(webApi.gameObject);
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
		bool _failed = false;

		QCraftWebApiHandOff _handOffApi = WebApiFactory.CreateWebApi<QCraftWebApiHandOff>();
		_handOffApi.Request.HandOffCode = _handoffCode;

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiHandOff, QCraftWebApiHandOffRequest, QCraftWebApiHandOffResponse>(_handOffApi, true, delegate(QCraftWebApiHandOffResponse _response)
		{
			if (_response.GetLastErrorCode() == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				// Replaces this device's saved user ID, UUID and display ID with the ones the
				// server returned.
				QCraftWebApiPreference.UserIdAsInteger = new long?(_response.UserId);
				QCraftWebApiPreference.UUID = _response.UUID;
				QCraftWebApiPreference.DisplayId = _response.DisplayId;
				
				// Stored as bool.ToString() text, matching how other settings here are read back
				// with bool.Parse.
				PlayerPrefs.SetString("isRuleConsent", true.ToString());
				PlayerPrefs.Save();
			}
			else
			{
				if (_response.GetLastErrorCode() == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.ERROR_BAD_REQUEST)
				{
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

		QCraftWebApiFinishHandOff _finishApi = WebApiFactory.CreateWebApi<QCraftWebApiFinishHandOff>();

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiFinishHandOff, QCraftWebApiFinishHandOffRequest, QCraftWebApiFinishHandOffResponse>(_finishApi, true, delegate(QCraftWebApiFinishHandOffResponse _response)
		{
			if (_response.GetLastErrorCode() == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				// A successful finish clears the stored transfer code and raises the title-side
				// reset flag.
				TitleManager.IsHandoffReset = true;

				GameData.TransferId = null;
			}
			else
			{
				// Only server-exception and maintenance failures keep the finish request in
				// preferences under this key. Other errors drop it.
				if (_response.GetLastErrorCode() == QCraftWebApiErrorCode.ERROR_SERVER_EXCEPTION
					|| _response.GetLastErrorCode() == QCraftWebApiErrorCode.ERROR_SERVER_MAINTENANCE)
				{
					jp.co.lanvivia.physics.craft.webapi.QCraftWebApiPreference.SerializeWebApi(_finishApi.Request, GameData.FINISH_HANDOFF);
				}

				_failed = true;
			}
		}));
		
		Destroy(_finishApi.gameObject);

		// The static reference is cleared before the object is destroyed, so the next Instance
		// access builds a new connector. Both outcomes of the finish call reach this point.
		m_Instance = null;
		Destroy(base.gameObject);
	}
}
public static class SceneStraideData
{
	/// <summary>
	/// Static fields carry the chosen menu page, save slot and user name across scene loads.
	/// </summary>
	public static jp.co.lanvivia.physics.craft.define.MENU_PAGE NextMenuPage;

	public static int SelectSaveSlotID;
	public static CraftSlotData SlotData;

	public static string UserName = string.Empty;
}
public class ShareSnsConnector : MonoBehaviour
{
	private static ShareSnsConnector m_Instance;

	private jp.co.lanvivia.physics.craft.ThumbnailData m_Thumbnail;
	private Texture2D m_Texture;

	/// <summary>
	/// Starts true, so the body of InitSNS runs once per connector instance.
	/// </summary>
	private bool m_isInit = true;

	public static ShareSnsConnector Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject go = new GameObject("ShareSnsConnector");
				m_Instance = go.AddComponent<ShareSnsConnector>();
			}

			return m_Instance;
		}
	}

	public void InitSNS()
	{
		if (!m_isInit)
		{
			return;
		}

		m_isInit = false;
	}

	public void PostToTwitter(string _msg)
	{
		this.StartCoroutine(this.TweetMessage(_msg));
	}

	private IEnumerator TweetMessage(string _msg)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			// 圏外の場合は何かメッセージを出してその場から一歩も動けない
			
			DialogManager.StartDialogCommon("現在圏外の状態であるため、通信が行えません。\n電波状況の良い場所に移動していただき、\n再度お試しください。", null,
			                                "OK", null, null,
			                                null, null);
			yield break;
		}

		SNSManager.OAuthRequest();

		int timeout = 0;
		// Waits up to 60 frames for authorisation, about one second at 60 fps. If it times out,
		// nothing is posted and no message is shown.
		while (!SNSManager.IsAccessTwitter() && timeout < 60)
		{
			yield return null;
			timeout++;
		}
		if (timeout >= 60)
		{
			yield break;
		}

		SNSManager.PostTweet(_msg, "_j");
	}

	public void PostToTwitterWithPicture(string _msg, long _craftID)
	{
		this.StartCoroutine(this.TweerWithImage(_msg, _craftID));
	}

	private IEnumerator TweerWithImage(string _msg, long _craftID)
	{
		// 何故か1フレーム待たないとSharedJpgImageがnullになるしそのまま通信しようとしてエラーになるのでこの下に記述しないで下さい
		yield return null;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			// 圏外の場合は何かメッセージを出してその場から一歩も動けない

			DialogManager.StartDialogCommon("現在圏外の状態であるため、通信が行えません。\n電波状況の良い場所に移動していただき、\n再度お試しください。", null,
			                                "OK", null, null,
			                                null, null);
			yield break;
		}

		SNSManager.OAuthRequest();

		int timeout = 0;
		while (!SNSManager.IsAccessTwitter() && timeout < 60)
		{
			yield return null;
			timeout++;
		}
		if (timeout >= 60)
		{
			yield break;
		}

		// Sets m_Thumbnail to the large image from the server or the small fallback thumbnail; with
		// no response and its retry declined it stays null, and nothing is posted.
		yield return GetThumbnailLarge(_craftID);

		if (this.m_Thumbnail == null)
		{
			yield break;
		}

		this.m_Thumbnail.LoadCaptureImage(out this.m_Texture);

		// The tweet is sent with the image encoded as PNG. m_Texture is kept until the next
		// RemoveThumbnail, which destroys it.
		SNSManager.PostTweet(_msg, this.m_Texture.EncodeToPNG(), "_j");
	}

	private IEnumerator GetThumbnailLarge(long _craftID)
	{
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLarge webApi = jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLarge>();

		webApi.Request.CraftID = _craftID;

		// Clears the previous thumbnail and destroys its texture first. Otherwise a failed request
		// would fall through to the old image instead of the fallback below.
		this.RemoveThumbnail();

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLarge, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLargeRequest, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLargeResponse>(webApi, true, delegate(jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLargeResponse _response)
		{
			int lastErrorCode = _response.GetLastErrorCode();

			if (lastErrorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				this.m_Thumbnail = _response.Thumbnail;
			}

			// Fallback whenever the reply held no thumbnail. In the menu it reads the slot chosen
			// in SceneStraideData.SlotData, and during crafting it reads the small thumbnail of
			// the slot being edited.
			if (this.m_Thumbnail == null)
			{
				// なんらかのエラーを吐いた場合はスロットデータに入っているサムネイルを保存する
				
				if (jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode == jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.MENU)
				{
					this.m_Thumbnail = SceneStraideData.SlotData.Thumbnail;
				}
				else
				{
					// クラフト中はエディットに入ってるスロット情報からサムネを持ってくる
					this.m_Thumbnail = new jp.co.lanvivia.physics.craft.ThumbnailData(jp.co.lanvivia.physics.craft.PhysicsPersonalManager.EditData.ThumbnailSmall);
				}
			}

			// Brings back a dialog that was put on hold while the request ran.
			if (DialogManager.IsHoldDialog())
			{
				DialogManager.RestartHoldDialog();
			}
		}));

		Destroy(webApi.gameObject);
		webApi = null;
	}

	public void PostToLine(string _msg)
	{
		SNSManager.PostLine(_msg);
	}

	private void RemoveThumbnail()
	{
		this.m_Thumbnail = null;

		if (this.m_Texture != null)
		{
			UnityEngine.Object.Destroy(this.m_Texture);
			this.m_Texture = null;
		}
	}
}
public class SoundManager : MonoBehaviour
{
	[SerializeField] private AudioSource m_BgmSource;
	[SerializeField] private AudioSource m_SeSource;

	[SerializeField] private bool m_IsUseBGM = true;
	[SerializeField] private bool m_IsUseSE = true;

	[SerializeField] private List<AudioClip> m_BgmList = new List<AudioClip>();
	[SerializeField] private List<AudioClip> m_SeList = new List<AudioClip>();

	private static SoundManager m_Instance;

	/// <summary>
	/// 効果音の番号 : m_SeList の添字
	/// </summary>
	public static class SEDATA
	{
		public const int SE_BUTTON = 0;
		public const int SE_ARRIVAL = 1;
	}

	/// <summary>
	/// BGMの番号 : m_BgmList の添字
	/// </summary>
	public static class BGMDATA
	{
		public const int BGM_BUILD = 1;
	}

	/// <summary>
	/// Only the first SoundManager survives scene loads. Any later copy destroys itself, so its
	/// inspector lists are ignored.
	/// </summary>
	void Awake()
	{
		if (m_Instance != null)
		{
			Destroy(this.gameObject);
			return;
		}

		m_Instance = this;

		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
	{
		// PlayerPrefに保存している各サウンドの使用設定を取る
		m_IsUseBGM = bool.Parse(PlayerPrefs.GetString("IsBGM", true.ToString()));
		m_IsUseSE = bool.Parse(PlayerPrefs.GetString("IsSE", true.ToString()));

		// PlayerPrefsに保存しているサウンドの音量を取る
		SoundManager.LoadVolume();
	}

	void Update()
	{
	}

	public static void PlayBGM(int _index)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		if (!m_Instance.m_IsUseBGM)
		{
			// 使用しない設定なら止める
			return;
		}

		// Asking for the clip that is already playing does not restart it. The index must be
		// within m_BgmList.
		if (m_Instance.m_BgmSource.isPlaying && m_Instance.m_BgmSource.clip == m_Instance.m_BgmList[_index])
		{
			return;
		}

		m_Instance.m_BgmSource.clip = m_Instance.m_BgmList[_index];
		m_Instance.m_BgmSource.Play();
	}

	public static void StopBGM()
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		m_Instance.m_BgmSource.Stop();
	}

	public static void PlaySE(int _index)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		if (!m_Instance.m_IsUseSE)
		{
			return;
		}

		// One source serves all sound effects, so a new effect cuts off the one still playing.
		m_Instance.m_SeSource.clip = m_Instance.m_SeList[_index];
		m_Instance.m_SeSource.Play();
	}

	public static void ChangeBGMVolume(float _value)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		// While BGM is turned off, volume changes are dropped, and GetBGMVolume reports 0 instead
		// of the source volume.
		if (!m_Instance.m_IsUseBGM)
		{
			// 音その者を使用しない設定なら動く必要なし
			return;
		}

		m_Instance.m_BgmSource.volume = _value;
	}

	public static void ChangeSEVolume(float _value)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		if (!m_Instance.m_IsUseSE)
		{
			// 音その者を使用しない設定なら動く必要なし
			return;
		}

		m_Instance.m_SeSource.volume = _value;
	}

	public static float GetBGMVolume()
	{
		if (m_Instance == null)
		{
			return 0;
		}

		if (!m_Instance.m_IsUseBGM)
		{
			return 0;
		}

		return m_Instance.m_BgmSource.volume;
	}

	public static float GetSEVolume()
	{
		if (m_Instance == null)
		{
			return 0;
		}

		if (!m_Instance.m_IsUseSE)
		{
			return 0;
		}

		return m_Instance.m_SeSource.volume;
	}

	public static void SaveVolume()
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		// Saves the sources' actual volumes even when a sound type is turned off, so the stored
		// values are left unchanged by the off setting.
		PlayerPrefs.SetFloat("BGM_Volume", m_Instance.m_BgmSource.volume);
		PlayerPrefs.SetFloat("SE_Volume", m_Instance.m_SeSource.volume);

		PlayerPrefs.Save();
	}

	public static void LoadVolume()
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		// Full volume, 1.0, when nothing has been saved yet.
		m_Instance.m_BgmSource.volume = PlayerPrefs.GetFloat("BGM_Volume", 1.0f);
		m_Instance.m_SeSource.volume = PlayerPrefs.GetFloat("SE_Volume", 1.0f);
	}
}
public class TagData
{
	/// <summary>
	/// Defaults stay in place when a key is missing: ID -1, empty name, usable for crafting.
	/// </summary>
	private int m_TagID = -1;
	private string m_TagName = string.Empty;
	private bool m_UsableForCraft = true;

	public int TagID
	{
		get
		{
			return this.m_TagID;
		}
	}
	public string TagName
	{
		get
		{
			return this.m_TagName;
		}
	}
	public bool UsableForCraft
	{
		get
		{
			return this.m_UsableForCraft;
		}
	}

	public void ParseFromJSON(Dictionary<string, object> _json)
	{
		if (_json.ContainsKey("tag_id"))
		{
			this.m_TagID = (int)((long)_json["tag_id"]);
		}
		if (_json.ContainsKey("tag_name"))
		{
			this.m_TagName = (string)_json["tag_name"];
		}
		if (_json.ContainsKey("usable_for_create"))
		{
			this.m_UsableForCraft = (bool)_json["usable_for_create"];
		}
	}

	public void ToJSON(Dictionary<string, object> _json)
	{
		// The ID is added as an int, while ParseFromJSON expects a long. A dictionary written here
		// and read straight back without going through JSON text would fail that cast.
		_json.Add("tag_id", this.m_TagID);
		_json.Add("tag_name", this.m_TagName);
		_json.Add("usable_for_create", this.m_UsableForCraft);
	}

	/// <summary>
	/// Every element must be a Dictionary&lt;string, object&gt;, or the cast throws. An empty array
	/// yields an empty list.
	/// </summary>
	public static List<TagData> ParseFromJsonArray(List<object> _jsonArray)
	{
		List<TagData> ret = new List<TagData>();

		foreach (object item in _jsonArray)
		{
			TagData tagData = new TagData();
			tagData.ParseFromJSON((Dictionary<string, object>)item);
			ret.Add(tagData);
		}

		return ret;
	}

	public static List<Dictionary<string, object>> ToJsonArray(List<TagData> _src)
	{
		List<Dictionary<string, object>> ret = new List<Dictionary<string, object>>();

		foreach (TagData tagData in _src)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			tagData.ToJSON(dic);
			ret.Add(dic);
		}

		return ret;
	}
}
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
public class WebViewManager
{
	private static WebViewObject m_Instance;

	/// <summary>
	/// Safe to call more than once: the web view is created and initialised only on the first call.
	/// </summary>
	public static void Init()
	{
		if (m_Instance != null)
		{
			return;
		}

		GameObject go = new GameObject("WebView");
		m_Instance = go.AddComponent<WebViewObject>();

		m_Instance.Init(null, true);
	}

	public static void SetMargins(int _left, int _top, int _right, int _bottom)
	{
		if (m_Instance == null)
		{
			return;
		}

		// ネイティブの解像度へ変換するする
		float _rateX = Screen.width / 960.0f;
		float _rateY = Screen.height / 640.0f;

		_left = (int)(_left * _rateX);
		_right = (int)(_right * _rateX);

		_top = (int)(_top * _rateY);
		_bottom = (int)(_bottom * _rateY);


		m_Instance.SetMargins(_left, _top, _right, _bottom);
	}

	public static void SetURL(string _url)
	{
		if (m_Instance == null)
		{
			return;
		}

		m_Instance.LoadURL(_url);
	}

	public static void SetActive(bool _flag)
	{
		if (m_Instance == null)
		{
			return;
		}

		// Visibility is changed only when it differs from the current state.
		if (_flag)
		{
			if (!m_Instance.GetVisibility())
			{
				m_Instance.SetVisibility(true);
			}
		}
		else
		{
			if (m_Instance.GetVisibility())
			{
				m_Instance.SetVisibility(false);
			}
		}
	}

	public static void ChangeCallback(Action<float[]> cb)
	{
	}

	/// <summary>
	/// The view object is kept, so a later SetURL works without calling Init again. Loading a blank
	/// page clears what was shown.
	/// </summary>
	public static void RemoveWebView()
	{
		if (m_Instance == null)
		{
			return;
		}

		m_Instance.LoadURL("about:blank");
		m_Instance.SetVisibility(false);
	}
}
