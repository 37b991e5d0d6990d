/*
 * Runs the title scene's startup sequence. It signs in or registers a guest account, finishes a
 * pending handoff, fetches category tags and user data, downloads asset bundles, loads language
 * data, and then triggers the title animation. Each web call runs as a nested coroutine. Its
 * callback either stores results in QCraftWebApiPreference or SceneStraideData, or sets
 * m_IsWebapiFailed and opens a quit dialog, which stops the sequence at the next check. A static
 * instance reference lets outside code set the handoff-reset flag and submit a user name. That
 * name submission is what sets the rules-consent flag needed by GotoMainMenu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using jp.co.lanvivia;
using jp.co.lanvivia.physics;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using jp.co.lanvivia.physics.craft.webapi;
using jp.co.zenvelia.play;
using jp.co.zenvelia.resman.res;

using Self = TitleManager;

public class TitleManager : MonoBehaviour {

	/// <summary>
	/// シーン初回時に自身のインスタンスを参照する
	/// </summary>
	private static TitleManager m_Instance = null;

	/// <summary>
	/// Set by any failed account, tag or user-data call. Once set, nothing after the next check in
	/// InitializeProcess runs.
	/// </summary>
	private bool m_IsWebapiFailed = false;
	//シーンに初めてはいったとき利用規約をチェック
	private bool m_IsRuleConsent = false;

	//ダウンロード処理のアタッチ用
	private ResourceDownloader m_Downloader = null;
	/// <summary>
	/// Taken in DownloadAction, which reads its DiffAssetInformationList to decide which bundles to
	/// fetch.
	/// </summary>
	private AssetLoadManager m_AssetLoadManager = null;
	//フェーズが終了したかを記憶するフラグ
	private bool m_IsDone = false;
	//アプリのバージョンテキスト
	[SerializeField]
	private Text m_AppVersionText = null;
	private GoogleAnalyticsV3 m_GoogleAnalytics = null;
	/// <summary>
	/// Written from outside through IsHandoffReset. If it is true after the handoff dialog closes,
	/// the title scene is reloaded instead of registering a new account.
	/// </summary>
	private bool m_IsHandoffReset;

	/// <summary>
	/// Silently ignored if no title scene has run Awake yet.
	/// </summary>
	public static bool IsHandoffReset {
		set {
			if(m_Instance == null) {
				return;
			}
			m_Instance.m_IsHandoffReset = value;
		}
	}

	void Awake() {
		// The instance is set in Awake, so the static members work before Start begins the startup
		// coroutine.
		m_Instance = this;
		SNSManager.Initialize();
		UtilityPlugin.Initialize();

	}

	void Start() {
		Application.targetFrameRate = 60;
		FadeManager.RemoveFade();
		StartCoroutine(InitializeProcess());
	}

	void Update() {
	}

	private IEnumerator InitializeProcess() {

		// The flag is stored as the text of bool.ToString ("True" or "False") and defaults to
		// "False" when missing.
		m_IsRuleConsent = bool.Parse( PlayerPrefs.GetString( "isRuleConsent", false.ToString() ) );
		string userID = QCraftWebApiPreference.UserId;

		if(string.IsNullOrEmpty(userID)) {
			//ハンドオフコード入力
			DialogManager.StartDialogInputHandoffCode();
			// Waits until the dialog closes or the handoff connector object goes away, checking
			// once per frame.
			while(!DialogManager.IsClose() && HandoffCodeConnector.Instance != null) {
				yield return null;
			}

			if(m_IsHandoffReset) {
				FadeManager.StartFadeOut(() => SceneManager.LoadScene("00_Title"));
				yield break;
			}

			//ゲストユーザアカウント登録処理
			yield return StartCoroutine("ExecRegisterUserAccount");

		} else {
			// ハンデオフIDがあった場合ハンドオフコードを表示して終了
			if(!string.IsNullOrEmpty(GameData.TransferId)) {
				//ハンドオフコード入力
				DialogManager.StartDialogInputHandoffCode();
				// If the transfer ID is cleared while the dialog is open, the sequence stops here.
				// If it is still set, the code-display dialog opens. Either way, sign-in and the
				// rest of startup do not run.
				while(!DialogManager.IsClose() && HandoffCodeConnector.Instance != null) {
					yield return null;
				}

				if(string.IsNullOrEmpty(GameData.TransferId)) {
					yield break;
				}
				DialogManager.StartDialogShowHandoffCode();
				yield break;
			}
			//ゲストユーザアカウント認証処理
			yield return StartCoroutine("ExecAuthUserAccount");
		}

		// A failed register or sign-in has its quit dialog showing; nothing more may start.
		if(this.m_IsWebapiFailed) {
			yield break;
		}

		// ハンドオフIDが消え忘れ
		yield return StartCoroutine("ExecFinishHandOff");
		// タグのリスト取得
		yield return StartCoroutine("ExecGetCategoryTagList");
		// ユーザ情報の取得
		yield return StartCoroutine("GetUserData");

		// Checked only after all three calls have run, so a failed tag fetch still lets
		// GetUserData run before startup stops.
		if(this.m_IsWebapiFailed) {
			yield break;
		}

		//ダウンロード処理のアタッチ
		GameObject downloaderObject = new GameObject("ResourceDownloader");
		m_Downloader = downloaderObject.AddComponent<ResourceDownloader>();
		yield return StartCoroutine(DownloadAction());

		// Closes any connecting indicator that the web calls or downloads left open, before the
		// language data loads.
		DialogManager.ForcedCloseConnecting();

		//DBの初期化
		yield return StartCoroutine(SystemLanguageManager.InitData());

		// Starts the title animation, which the rest of the title flow relies on.
		GetComponent<Animator>().SetTrigger("Start");
		yield break;
	}

	//ユーザアカウント登録output隔離接続用処理
	private IEnumerator ExecRegisterUserAccount() {
		//webapiによるユーザデータの作成
		QCraftWebApiRegisterUserAccount webApi = WebApiFactory.CreateWebApi<QCraftWebApiRegisterUserAccount>();
		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiRegisterUserAccount, QCraftWebApiRegisterUserAccountRequest, QCraftWebApiRegisterUserAccountResponse>(webApi, true,
		(_response) => {
			int lastError = _response.GetLastErrorCode();
			if(lastError == QCraftWebApiErrorCode.OK) {
				QCraftWebApiPreference.UserIdAsInteger = _response.UserId;
				QCraftWebApiPreference.UUID = _response.UUID;
				QCraftWebApiPreference.DisplayId = _response.DisplayId;
				return;
			}

			m_IsWebapiFailed = true;
			// dialog
			DialogManager.StartDialogCommon(
				"アプリ終了",
				() => { Application.Quit(); },
				"OK");

		},
		true));

		// Each web API object lives on its own GameObject, which is destroyed once the call and
		// its callback have finished.
		Destroy(webApi.gameObject);
		webApi = null;

	}

	//ユーザアカウント認証処理
	private IEnumerator ExecAuthUserAccount() {
		//webapiによるユーザ認証の作成
		QCraftWebApiAuthUserAccount webApi = WebApiFactory.CreateWebApi<QCraftWebApiAuthUserAccount>();
		// Sign-in sends the stored UUID. On success only the user ID and display ID are refreshed,
		// and the UUID stays unchanged.
		webApi.Request.UUID = QCraftWebApiPreference.UUID;
		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiAuthUserAccount, QCraftWebApiAuthUserAccountRequest, QCraftWebApiAuthUserAccountResponse>(webApi, true,
		(_response) => {
			int lastError = _response.GetLastErrorCode();
			if(lastError == QCraftWebApiErrorCode.OK) {
				QCraftWebApiPreference.UserIdAsInteger = _response.UserId;
				QCraftWebApiPreference.DisplayId = _response.DisplayId;
				return;
			}
			m_IsWebapiFailed = true;
			// dialog
			DialogManager.StartDialogCommon(
				"アプリ終了",
				() => { Application.Quit(); },
				"OK");

		},
		true));
		Destroy(webApi.gameObject);
		webApi = null;
	}

	//ユーザ名の格納
	public static void StartUserNameUpDate(string _userName) {
		if(m_Instance == null) {
			return;
		}
		// Runs on the title instance's coroutine host. Does nothing if no title scene exists.
		m_Instance.StartCoroutine(m_Instance.ExecUpDataUserInformation(_userName));
	}

	//ユーザ名のwebapi発行
	private IEnumerator ExecUpDataUserInformation(string _userName) {
		//webapiによるユーザ認証の作成
		QCraftWebApiUpDateUserInformation webApi = WebApiFactory.CreateWebApi<QCraftWebApiUpDateUserInformation>();
		webApi.Request.UserName = _userName;
		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiUpDateUserInformation, QCraftWebApiUpDateUserInformationRequest, QCraftWebApiUpDateUserInformationResponse>(webApi, true,
		(_response) => {
			int lastError = _response.GetLastErrorCode();
			if(lastError == QCraftWebApiErrorCode.OK) {
				// Success saves consent before calling GotoMainMenu, so that call goes on to load
				// the menu instead of reopening the name dialog.
				m_IsRuleConsent = true;
				PlayerPrefs.SetString( "isRuleConsent", m_IsRuleConsent.ToString() );
				PlayerPrefs.Save();
				SceneStraideData.UserName =_userName;
				GotoMainMenu();
			} else if( lastError == QCraftWebApiErrorCode.ERROR_NG_WORD ) {
				//ダイアログ
				DialogManager.StartDialogCommon(
						"その言葉は使えません！",
						null,
						"とじる");
			} else {
				// dialog
				DialogManager.StartDialogCommon(
					"アプリ終了",
					() => { Application.Quit(); },
					"OK");
			}
		},
		true));
		Destroy(webApi.gameObject);
		webApi = null;
	}

	//ハンドオフ処理にたいしての終了処理
	private IEnumerator ExecFinishHandOff() {
		//ハンドオフリクエスト取得
		QCraftWebApiFinishHandOffRequest _request =
			QCraftWebApiPreference.DeSerializeWebApi<QCraftWebApiFinishHandOffRequest>(GameData.FINISH_HANDOFF);
		// A null result means no handoff is waiting to be finished, so no call is made.
		if(_request == null) {
			yield break;
		}
		//終了api
		QCraftWebApiFinishHandOff _finishApi = WebApiFactory.CreateWebApi<QCraftWebApiFinishHandOff>();
		_finishApi.Request = _request;
		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiFinishHandOff, QCraftWebApiFinishHandOffRequest, QCraftWebApiFinishHandOffResponse>(_finishApi, true,
		(_response) => {
			//なんでも成功扱い
		}, true));
		// The stored request is cleared whatever the server answered, because the callback treats
		// every response as success.
		QCraftWebApiPreference.SerializeWebApi(null, GameData.FINISH_HANDOFF);

		Destroy(_finishApi.gameObject);
		_finishApi = null;
	}

	//ユーザ情報の取得
	private IEnumerator GetUserData() {
		QCraftWebApiGetUserData webApi = WebApiFactory.CreateWebApi<QCraftWebApiGetUserData>();
		// The stored user ID is narrowed to int for this request field.
		webApi.Request.TargetUserID = (int)QCraftWebApiPreference.UserIdAsInteger;
		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiGetUserData, QCraftWebApiGetUserDataRequest, QCraftWebApiGetUserDataResponse>(webApi, true,
		(_response) => {
			int lastError = _response.GetLastErrorCode();
			if(lastError == QCraftWebApiErrorCode.OK) {
				SceneStraideData.UserName = _response.UserData.Name;
				return;
			}
			m_IsWebapiFailed = true;
			// dialog
			DialogManager.StartDialogCommon(
				"アプリ終了",
				() => { Application.Quit(); },
				"OK");
		}, true));

		Destroy(webApi.gameObject);
		webApi = null;
	}

	//タグの一覧の取得
	private IEnumerator ExecGetCategoryTagList() {
		//webapiによるユーザ認証の作成
		QCraftWebApiGetCategoryTagList webApi = WebApiFactory.CreateWebApi<QCraftWebApiGetCategoryTagList>();
		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi<QCraftWebApiGetCategoryTagList, QCraftWebApiGetCategoryTagListRequest, QCraftWebApiGetCategoryTagListResponse>(webApi, true,
		(_response) => {
			int lastError = _response.GetLastErrorCode();
			if(lastError == QCraftWebApiErrorCode.OK) {
				CategoryTagManager.SetTagList(_response.TagDataList);
				return;
			}
			m_IsWebapiFailed = true;
			// dialog
			DialogManager.StartDialogCommon(
				"アプリ終了",
				() => { Application.Quit(); },
				"OK");
		},
		true));

		Destroy(webApi.gameObject);
		webApi = null;
	}

	//ダウンロード合わせの一連処理
	private IEnumerator DownloadAction() {
		m_AssetLoadManager = AssetLoadManager.Instance;

		AssetInformation manifestInfo = Resources.Load<AssetInformation>("AssetInformation/AssetBundleManifest");
		AssetInformation aaiInfo = Resources.Load<AssetInformation>("AssetInformation/AllAssetInformations");

		m_Downloader.InitAssetInformation(aaiInfo, manifestInfo);

		//****************************************
		// 最初のアセットのダウンロード(最新化)
		//****************************************
		Debug.Log("初期化用のファイルのダウンロード処理を実行.");
		DialogManager.StartConnectting();
		// フェーズが終了したかを記憶するフラグをリセットして
		m_IsDone = false;
		// One delegate serves all three phases. The downloader reports each phase's result through
		// it into m_IsDone.
		System.Action<bool> _finishDelegate = OnPhaseFinished;
		// Retries without limit. After each failed pass an error dialog must be closed before the
		// phase runs again.
		while(!m_IsDone) {
			yield return StartCoroutine(m_Downloader.DownloadInitialFiles(_finishDelegate));
			if(!m_IsDone) {
				DialogManager.CloseConnecting();
				yield return StartCoroutine(this.DisplayErrorDialog());
				DialogManager.StartConnectting();
			}
		}

		//****************************************
		// 差分のあったアセットのダウンロード
		//****************************************
		Debug.Log("差分のあったファイルのダウンロード処理を実行.");
		// The list is copied, so later changes to the manager's list do not affect this download.
		List<AssetInformation> diff = new List<AssetInformation>(m_AssetLoadManager.DiffAssetInformationList);
		bool isDownload = false;
		if(diff.Count > 0) {
			DialogManager.StartDownLoading();
			isDownload = true;
		}

		// フェーズが終了したかを記憶するフラグをリセットして
		m_IsDone = false;
		while(!m_IsDone) {
			// This phase runs even with an empty diff. The downloading display appears only when
			// at least one asset differs.
			yield return StartCoroutine(m_Downloader.DownloadDiffFiles(diff, _finishDelegate));
			if(!m_IsDone) {
				yield return StartCoroutine(this.DisplayErrorDialog());
				DialogManager.StartDownLoading();
			}
		}

		//ダウンロードしていたら100%になるまで進捗の確認
		if(isDownload) {
			// Polls progress every frame until it reaches 1, then holds for one more second.
			while(m_Downloader.Progress < 1f) {
				yield return null;
			}
			yield return new WaitForSeconds(1);
		}

		//****************************************
		// ダウンロードした各アセットバンドルの情報を確定
		//****************************************
		Debug.Log("ダウンロードの終了処理を実行.");
		DialogManager.StartConnectting();
		// フェーズが終了したかを記憶するフラグをリセットして
		m_IsDone = false;
		while(!m_IsDone) {
			yield return StartCoroutine(m_Downloader.FinishDownloading(_finishDelegate));
			if(!m_IsDone) {
				DialogManager.CloseConnecting();
				yield return StartCoroutine(this.DisplayErrorDialog());
				DialogManager.StartConnectting();
			}
		}
		DialogManager.CloseConnecting();

		//****************************************
		// 終了
		//****************************************
		Debug.Log("AssetBundleLoadLayerScript: Download Finished.");
		GameObject.Destroy(m_Downloader.gameObject);
		// The downloader object is destroyed here, so a later download needs a new one.
		yield return new WaitForSeconds(0.48f);
	}

	// ダウンロード処理の終了を通知するデリゲート
	private void OnPhaseFinished(bool result) {
		// m_IsDone stays false unless the downloader reports true, which makes the calling loop
		// retry.
		m_IsDone = result;
	}

	private IEnumerator DisplayErrorDialog() {
		DialogManager.StartDialogCommon("通信エラー", null, "OK");

		// Polls each frame so the retry waits until the user closes the error dialog.
		while(!DialogManager.IsClose()) {
			yield return null;
		}
	}

	public void OpenTitle() {

	}

	//メインメニューへの遷移
	public void GotoMainMenu() {
		// The thumbnail cache is cleared before the consent check, so it is deleted even when the
		// name dialog opens instead.
		this.DeleteThumbnailCache();

		if(!m_IsRuleConsent) {
			// Without consent the user-info dialog opens. A successful name update then calls this
			// method again.
			DialogManager.StartDialogUpDataUserInfoTitle();
			return;
		}

		SceneStraideData.SelectSaveSlotID = 0;
		// Menu page, play mode and scene load are set inside the fade-out callback, so they apply
		// only once the fade finishes.
		FadeManager.StartFadeOut(() =>
		{
			SceneStraideData.NextMenuPage = MENU_PAGE.CRAFT;
			CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
			SceneManager.LoadScene("01_MainMenu");
		});
	}

	/// <summary>
	/// サムネイルのキャッシュを削除する
	/// </summary>
	private void DeleteThumbnailCache() {
		if(GameData.ThumbnailCacheInfo == null) {
			return;
		}
		// Removes the stored thumbnail key for each listed slot, skipping null entries and slots
		// with no key, then drops the cache list itself.
		foreach( ThumbnailCacheData data in GameData.ThumbnailCacheInfo.List) {
			if( data == null) {
				continue;
			}
			if(!PlayerPrefs.HasKey("thum_cache_" +  data.SlotNo)) {
				continue;
			}
			PlayerPrefs.DeleteKey("thum_cache_" + data.SlotNo);
		}

		GameData.DeleteThumbnailCacheInfo();
	}

}
