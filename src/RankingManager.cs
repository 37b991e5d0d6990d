/*
 * Switches a ranking screen between a user-statistics tab and a craft-ranking tab, and fills each
 * one from web requests the first time it is shown. PushUserData and PushCraftRanking swap the tab
 * sprites and call the static ChangeState methods. Those hide the other panel, then either start a
 * fetch coroutine or re-show a panel that is already loaded. Each web request object is created
 * through the factory, run through WebApiCallManager, and destroyed after the call returns. A name
 * change runs its own request and, on success, reloads the user data so the panel shows the new
 * name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// ランキング管理クラス
/// </summary>
public class RankingManager : MonoBehaviour {
	// シングルトン
	private static RankingManager m_Instance;

	/// <summary>ランキングの状態</summary>
	private enum RANKING_STATE
	{
		/// <summary>接続待ち</summary>
		CONNECTTING,
		/// <summary>ユーザランキング</summary>
		USER,
		/// <summary>クラフトランキング</summary>
		CRAFT,
	}	

	/// <summary>
	/// PushUserData and PushCraftRanking read this state to ignore a tap on the tab that is already
	/// selected.
	/// </summary>
	[SerializeField]
	private RANKING_STATE   m_State;

	[SerializeField]
	private RankingUserData m_UserData;			//ユーザーデータ
	[SerializeField]
	private RankingCraftData m_CraftData;		//クラフトデータ

	/// <summary>
	/// Index 0 is the user tab and index 1 the craft tab. The on and off sprite arrays are read
	/// with the same index, so each needs at least as many entries as there are buttons.
	/// </summary>
	[SerializeField]
	// ボタンリスト
	Button[] m_ButtonList;

	// ボタンが押されている状態の画像
	[SerializeField]
	Sprite[]	m_OnImageList;

	// ボタンが押されていない状態の画像
	[SerializeField]
	Sprite[]	m_OffImageList;

	/// <summary>ランキング情報を読み込んだかどうか</summary>
	private bool[] m_InitializeStates;

	private UserData m_CurrentUserData = null;

	/// <summary>A craft fetch is under way; switching back to the craft tab starts no second one.</summary>
	private bool m_IsCraftDataLoading = false;

	void Awake()
	{
		m_Instance = this;
	}

	void Start()
	{
		// This only marks the user tab as selected. The data itself loads only when a ChangeState
		// method runs.
		ChangeButtonImage(0);
	}

	/// <summary>
	/// ボタン画像の変更
	/// </summary>
	/// <param name="_index">変更する画像のインデックス</param>
	void ChangeButtonImage(int _index)
	{
		// 全ボタンループ
		for(int i = 0; i < m_ButtonList.Length; i++)
		{
			// ボタンの取得
			Image image = m_ButtonList[i].GetComponent<Image>();
			
			// 見つかった場合
			if(i == _index)
			{
				// 押されている状態の画像に
				image.sprite = m_OnImageList[i];
			}
			else
			{
				// 押されていない状態の画像に
				image.sprite = m_OffImageList[i];
			}
		}
	}

	/// <summary>
	/// 通信中にする
	/// </summary>
	public static void ChangeStateConnecting()
	{
		if( m_Instance == null )
			return;

		m_Instance.m_State = RANKING_STATE.CONNECTTING;
	}

	/// <summary>
	/// ユーザーランキングに変更する
	/// </summary>
	public static void ChangeStateUserRanking()
	{
		if( m_Instance == null )
			return;

		m_Instance.m_State = RANKING_STATE.USER;
		m_Instance.m_CraftData.gameObject.SetActive(false);

		if( !m_Instance.m_UserData.IsInitialized )
			m_Instance.StartCoroutine( m_Instance.GetUserData() );
		else
			m_Instance.m_UserData.gameObject.SetActive(true);
	}
		
	private IEnumerator GetUserData()
	{
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetUserData webApi
			= jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetUserData>();
		// The target is the locally stored user ID, so this loads the player's own statistics.
		webApi.Request.TargetUserID = (int)jp.co.lanvivia.physics.craft.webapi.QCraftWebApiPreference.UserIdAsInteger.Value;
	
		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi(
			webApi,
			true,
			_response =>
			{
				int errorCode = _response.GetLastErrorCode();
				if (errorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
				{
					SceneStraideData.UserName = _response.UserData.Name;

					m_CurrentUserData = _response.UserData;
					m_UserData.gameObject.SetActive(true);
					m_UserData.InitData(m_CurrentUserData);
				}
				else
				{
					// On failure the panel is hidden. If the panel was never filled, IsInitialized
					// is still false and the next switch to this tab requests the data again.
					m_UserData.gameObject.SetActive(false);
				}
			}));
		Destroy(webApi.gameObject);
		webApi = null;
	}

	/// <summary>
	/// クラフトランキングに変更する
	/// </summary>
	public static void ChangeStateCraftRanking()
	{
		if( m_Instance == null )
			return;

		m_Instance.m_State = RANKING_STATE.CRAFT;
		m_Instance.m_UserData.gameObject.SetActive(false);

		// While a fetch is running, this branch only re-shows the panel, and the running coroutine
		// fills it when its detail request succeeds.
		if( !m_Instance.m_CraftData.IsInitialized && !m_Instance.m_IsCraftDataLoading )
			m_Instance.StartCoroutine( m_Instance.GetCraftData() );
		else
			m_Instance.m_CraftData.gameObject.SetActive(true);
	}

	private IEnumerator GetCraftData()
	{
		// Each exit path below clears this flag again, so a failed or empty fetch can be retried
		// on the next tab switch.
		m_IsCraftDataLoading = true;

		// 1. Webサーバからクラフト一覧リストを取得
		List<CraftSlotData> craftSlotDataList = null;

		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetCraftList webApiGetCraftList
			= jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetCraftList>();

		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi(
			webApiGetCraftList,
			true,
			_response =>
			{
				int errorCode = _response.GetLastErrorCode();
				if (errorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
				{
					craftSlotDataList = _response.CraftSlotDataList;
				}
				//リストの取得に失敗してもキャンセルする
				else
				{
					// Closing the dialog hides the craft panel. craftSlotDataList stays null, so
					// the check below ends the fetch.
					DialogManager.StartDialogCommon("リストの取得に失敗しました", ()=> { m_CraftData.gameObject.SetActive(false);}, "とじる", null, null);
				}
			}));

		Destroy(webApiGetCraftList.gameObject);
		webApiGetCraftList = null;

		// The craft data is not marked initialized here, so a later switch to this tab retries.
		if (craftSlotDataList == null ||
			craftSlotDataList.Count == 0)
		{
			m_IsCraftDataLoading = false;
			yield break;
		}



		// 2. クラフト一覧リストの公開IDのみ抽出したリストを作成
		List<int> idList = craftSlotDataList
			.Where(_data => _data.PublicFlag)//公開フラグが立っているものを抜きだして
			.Select(_data => (int)_data.CraftID)//その要素のIDだけをselectする
			.ToList();//リストとしてリターンする
		


		// Only public crafts are ranked, and their IDs are cast to int for the detail request. For
		// example, three slots that all have PublicFlag false give an empty list and end the fetch
		// here.
		if (idList == null ||idList.Count <= 0)
		{
			m_IsCraftDataLoading = false;
			yield break;
		}

		
	
		// 3. WebサーバからクラフトのIDを取得したリストを投げてクラフトの詳細情報を取得
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetCraftDetailData webApiGetCraftDetailData
			= jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetCraftDetailData>();
		webApiGetCraftDetailData.Request.CraftIDList = idList;

		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi(
			webApiGetCraftDetailData,
			true,
			_response =>
			{
				int errorCode = _response.GetLastErrorCode();
				if (errorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
				{
					m_CraftData.gameObject.SetActive(true);
					// InitData marks the craft panel initialized, so later tab switches only show
					// it.
					m_CraftData.InitData(_response.CraftDetailDataList);
				}
				else
				{
					DialogManager.StartDialogCommon("リストの取得に失敗しました", ()=> { m_CraftData.gameObject.SetActive(false);}, "とじる", null, null);
				}
			}));

		Destroy(webApiGetCraftDetailData.gameObject);
		webApiGetCraftDetailData = null;
		m_IsCraftDataLoading = false;
	}
	/// <summary>
	/// ユーザボタン押したとき
	/// </summary>
	public void PushUserData()
	{
		// The sound plays even when the tap is then ignored because this tab is already selected.
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// 押した状態なら押さない
		if(m_State == RANKING_STATE.USER) return;

		// ボタンの変更
		ChangeButtonImage(0);

		// ユーザデータ状態に変更
		ChangeStateUserRanking();
	}

	/// <summary>
	/// クラフトランキングボタン押したとき
	/// </summary>
	public void PushCraftRanking()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		// 押した状態なら押さない
		if(m_State == RANKING_STATE.CRAFT) return;

		// ボタンの変更
		ChangeButtonImage(1);
		
		// クラフトランキング状態に変更
		ChangeStateCraftRanking();
	}

	public void PushChangeName()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		//ダイアログを子起動する
		DialogManager.StartDialogUpDataUserInfo();
	}

	public static void StartUserNameUpDate(string _userName)
	{
		if( m_Instance == null )
			return;
		
		// The request runs on the live instance, and without one the name change is dropped
		// silently.
		m_Instance.StartCoroutine( m_Instance.ExecUpDataUserInformation(_userName));
	}

	private IEnumerator ExecUpDataUserInformation(string _userName)
	{
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiUpDateUserInformation webApi
			= jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiUpDateUserInformation>();
		webApi.Request.UserName = _userName;

		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi(
			webApi,
			true,
			_response =>
			{
				int errorCode = _response.GetLastErrorCode();
				if (errorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
				{
					// On success the held dialog is removed and the user data is requested again,
					// so the panel and SceneStraideData.UserName pick up the new name.
					DialogManager.RemoveHoldDialog();
					m_Instance.StartCoroutine( m_Instance.GetUserData());
				}
				else if(errorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.ERROR_NG_WORD)
				{
					// A rejected word gets its own message, and any other error gets the generic
					// failure message.
					DialogManager.StartDialogCommon("その言葉は使えません！",null,"とじる");
				}
				else
				{
					DialogManager.StartDialogCommon("更新に失敗しました",null, "とじる");
				}
			}));
		Destroy(webApi.gameObject);
		webApi = null;
	}

	public static string GetUserName()
	{
		if( m_Instance == null )
			return string.Empty;

		if( m_Instance.m_UserData == null )
			return string.Empty;

		// The name is read from the user panel's label text, not from m_CurrentUserData.
		return m_Instance.m_UserData.GetUserName();
	}

}//class RankingManager
