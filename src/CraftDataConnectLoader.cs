/*
 * Runs three server exchanges as coroutines on a lazily created instance: downloading a save
 * slot's craft into the editor, uploading the current edit data, and checking the text of text
 * parts against the server's word filter before a continuation runs. Each exchange builds an API
 * object through WebApiFactory, runs it with WebApiCallManager.ExecWebApi and a response callback,
 * then destroys that object. An upload resets and then records the returned craft ID and title.
 * The word check collects texts through nested groups into a shared list and sends them one by
 * one, stopping at the first failure without calling the continuation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;

/// <summary>
/// クラフトデータ通信処理クラス
/// </summary>
public class CraftDataConnectLoader : MonoBehaviour
{
	//==================================================
	// 定数・変数定義 
	//==================================================
    private static CraftDataConnectLoader m_Instance = null;
    /// <summary>
    /// Set by CheckNgword on any non-OK response and read by CheckNgwordList after each word;
    /// StartCheckNgword resets it.
    /// </summary>
    private bool m_IsNgWordFailed = false;
    /// <summary>
    /// Reset to -1 at the start of every upload and set only on success, so after a failed upload
    /// it reads -1.
    /// </summary>
    private long m_LastUploadCraftID = -1;
    public string m_LastUploadCraftDataTitle = string.Empty;
    /// <summary>
    /// Texts gathered for one check pass; StartCheckNgword clears it before refilling.
    /// </summary>
    private List<string> m_NgwordCheckList = new List<string>();
    
	//==================================================
	// プロパティー取得(Singleton) 
	//==================================================
    public static CraftDataConnectLoader Instance
    {
        get {
            // Creates a GameObject carrying this component on first access; later accesses return
            // the same component.
            if (m_Instance == null) {
                
                // 生成失敗
                GameObject obj = new GameObject("CraftDataConnectLoader");
                if (obj == null) {
                    return null;
                }
                m_Instance = obj.AddComponent<CraftDataConnectLoader>();
            }
            return m_Instance;
        }
    }

    public long LastUploadCraftID
    {
        get { return m_LastUploadCraftID; }
    }

    public string LastUploadCraftDataTitle
    {
        get { return m_LastUploadCraftDataTitle; }
    }

	//==================================================
	// スロットデータダウンロード開始
	//==================================================
    public static void StartDownloadOwnCraftData(int _slotNo)
    {
        if (Instance == null) {
            return;
        }
        // The coroutine runs on this instance's GameObject, not on the caller's.
        Instance.StartCoroutine(Instance.DownloadOwnCraftData(_slotNo));
    }

	//==================================================
	// スロットデータダウンロード
	//==================================================
    private IEnumerator DownloadOwnCraftData(int _slotNo)
    {
        QCraftWebApiDownloadOwnSlot webApi = WebApiFactory.CreateWebApi<QCraftWebApiDownloadOwnSlot>();
        // Selects which save slot the server returns.
        webApi.Request.SlotNo = _slotNo;

        yield return StartCoroutine(
            WebApiCallManager.Instance.ExecWebApi<QCraftWebApiDownloadOwnSlot, QCraftWebApiDownloadOwnSlotRequest, QCraftWebApiDownloadOwnSlotResponse>(
            webApi,
            showConnecting:true, 
            afterProcess:(QCraftWebApiDownloadOwnSlotResponse _response) => {
                
				// Only OK loads the data into the editor; any other code shows a dialog instead.
				int error = _response.GetLastErrorCode();
				if(error == QCraftWebApiErrorCode.OK) {

					// The edit data is replaced first so the next line reads the downloaded craft;
					// if EditData is null, IsCleared becomes false.
					PhysicsPersonalManager.UpDateEditData( _response.CraftData );
					GoalManager.IsCleared = PhysicsPersonalManager.EditData != null && PhysicsPersonalManager.EditData.IsCleared;
					CraftModeUIManager.CheckUseSelectUI();
                    CraftModeUIManager.CheckGotoPhysics();
					PartsManager.LoadCraftPartsList();

				} else {

					// エラーダイアログ表示
					DialogManager.StartDialogCommon("クラフトデータのダウンロードに\n失敗しました", () => { 
						
						// クラフトモード起動(編集するロジックが無いため)
						CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CRAFT;
						// On failure the mode is forced to CRAFT before the same UI checks that
						// the success path runs.
						CraftModeUIManager.CheckUseSelectUI();
						CraftModeUIManager.CheckGotoPhysics();
					}, "OK" );
				}
			},
            showLostConnection:true ) );


        // webAPI削除
        Destroy( webApi.gameObject );
        // Runs only after ExecWebApi and its callback have finished, so the API object stays alive
        // for the whole call.
        webApi = null;
    }

	//==================================================
	// アップロード開始 
	//==================================================
    public static void StartUploadCraftData(bool _public, System.Action _successfulAfter, System.Action _failAfter ){
        if (Instance == null) {
            return;
        }
        Instance.StartCoroutine(Instance.UploadCraftData(_public, _successfulAfter, _failAfter));
    }

	//==================================================
	// アップロード
	//==================================================
    private IEnumerator UploadCraftData(bool _public, System.Action _successfulAfter, System.Action _failAfter )
    {
        QCraftWebApiUploadCraftData webApi = WebApiFactory.CreateWebApi<QCraftWebApiUploadCraftData>();
        // The slot comes from SceneStraideData, not from a parameter, and the payload is the
        // editor's current EditData.
        webApi.Request.SlotNo = SceneStraideData.SelectSaveSlotID;
        webApi.Request.CraftData = PhysicsPersonalManager.EditData;
        webApi.Request.PublicFlag = _public;
        // Cleared before the request so that no earlier upload's ID or title survives a failed
        // one.
        m_LastUploadCraftID = -1;
        m_LastUploadCraftDataTitle = string.Empty;

        yield return StartCoroutine(
            WebApiCallManager.Instance.ExecWebApi<QCraftWebApiUploadCraftData, QCraftWebApiUploadCraftDataRequest, QCraftWebApiUploadCraftDataResponse>(
            webApi,
            showConnecting:true, 
            afterProcess:(QCraftWebApiUploadCraftDataResponse _response) => {

				int error = _response.GetLastErrorCode();

				// Only OK calls _successfulAfter and only the generic error branch passes
				// _failAfter; the NG-word and part-count branches call neither callback.
				if(error == QCraftWebApiErrorCode.OK) {

					m_LastUploadCraftID = _response.CraftID;
                    // The title is read from the data that was sent, because the response only
                    // supplies the ID.
                    m_LastUploadCraftDataTitle = webApi.Request.CraftData.TitleText;

					if (_successfulAfter != null) {
						_successfulAfter();
					}

				} else if(error == QCraftWebApiErrorCode.ERROR_NG_WORD) {

					//「NGワード入力エラー」ダイアログ表示
					DialogManager.StartDialogCommon("その言葉は使えません！", () => { 
						// Closing the NG-word dialog reopens the upload confirmation dialog.
						DialogManager.StartDialogCheckUpload( );
					}, "とじる");

                } else if(error == QCraftWebApiErrorCode.ERROR_QUESTION_DATA_SIZE) {

                    // パーツ数オーバー
                    DialogManager.StartDialogCommon("配置されているパーツの数が\n上限を超えています。\nパーツ数を減らしてください。", null, "とじる");
				} else {

					// エラーダイアログ表示
					DialogManager.StartDialogCommon("アップロードに失敗しました。", _failAfter, "OK" );                                      
				}
			},
            showLostConnection:true ) );

        // webAPI削除
        Destroy( webApi.gameObject );
        webApi = null;
    }

	//==================================================
	// NGワードチェック開始
	//==================================================
    public static void StartCheckNgword( System.Action _afterProcess ) {
        // Without an instance the continuation runs at once and no check is made.
        if (Instance == null) {
			if (_afterProcess != null) {
				_afterProcess();
			} 
            return;
        }
        Instance.m_IsNgWordFailed = false;

        // A craft with zero parts has no text to check, so the continuation runs immediately.
        if (PhysicsPersonalManager.EditData.PartsNum <= 0) {
			if (_afterProcess != null) {
				_afterProcess();
			} 
            return;
        }

        Instance.m_NgwordCheckList.Clear();
        // Fills m_NgwordCheckList from the whole part tree, including parts inside groups.
        Instance.ListUpCheckList(PhysicsPersonalManager.EditData.PartsList);

        // No text parts means nothing to send, so the continuation runs immediately.
        if (Instance.m_NgwordCheckList.Count <= 0) {

			if (_afterProcess != null) {
				_afterProcess();
			} 
            return;
        }

        Instance.StartCoroutine(Instance.CheckNgwordList(_afterProcess));
    }

	//==================================================
	// NGワードチェック登録
	//==================================================
    private void ListUpCheckList(List<DeployParts> _list)
    {
        // Recursive: a group holding a text part and a subgroup with another text part adds both
        // messages, in list order.
        foreach (DeployParts dp in _list)
        {
            // Only exact tag matches count; parts with any other tag are skipped, and their
            // children are not searched.
            if (dp.PartsTag.Equals("Q_Craft_TextObject"))
            {
                m_NgwordCheckList.Add(dp.TextMessage);
            }
            else if (dp.PartsTag.Equals("Q_Craft_Group"))
            {
                ListUpCheckList(dp.GroupList);
            }
        }
    }

	//==================================================
	// NGワードチェック
	//==================================================
    private IEnumerator CheckNgwordList( System.Action _AfterProcess ) {
        // The connecting indicator opens before the first word; each word's call shows it while it runs and closes it after.
        DialogManager.StartConnectting();
        // Words are sent one at a time, and each request finishes before the next one starts.
        foreach( string str in m_NgwordCheckList)
        {
            yield return CheckNgword( str );
            // The failure dialog was already shown by CheckNgword; stopping here means
            // _AfterProcess never runs for a rejected word.
            if (m_IsNgWordFailed == true) {
                yield break;
            }
        }

        // Reached only after every word has come back OK.
        if (_AfterProcess != null) {
            _AfterProcess();
        }
    }

	//==================================================
	// NGワードチェック
	//==================================================
    private IEnumerator CheckNgword( string _checkText )
    {
        QCraftWebApiCheckNgword webApi = WebApiFactory.CreateWebApi<QCraftWebApiCheckNgword>();
        webApi.Request.CheckText = _checkText;

        yield return StartCoroutine(
            WebApiCallManager.Instance.ExecWebApi<QCraftWebApiCheckNgword, QCraftWebApiCheckNgwordRequest, QCraftWebApiCheckNgwordResponse>(
            webApi,
            showConnecting:true, 
            afterProcess:(QCraftWebApiCheckNgwordResponse _response) => {

				// OK leaves the flag false; every other code sets it and shows a dialog.
				int error = _response.GetLastErrorCode();

				if(error == QCraftWebApiErrorCode.OK) {

				} else if(error == QCraftWebApiErrorCode.ERROR_NG_WORD) {

                    m_IsNgWordFailed = true;

					// NGワードエラーダイアログ表示
					DialogManager.StartDialogCommon("その言葉は使えません！", null, "とじる" );
                } else {
                    // Any error other than NG-word also stops the pass, and the dialog shows its
                    // numeric code.
                    m_IsNgWordFailed = true;
					// エラー
					DialogManager.StartDialogCommon("失敗しました。\nエラーコード：" + error, null, "OK" );
				}
			},
            showLostConnection:false ) );

        // webAPI削除
        Destroy( webApi.gameObject );
        // Destroyed after the request completes, whatever the result.
        webApi = null;
    }
}
