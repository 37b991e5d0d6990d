/*
 * Keeps one dialog or panel on screen at a time over a dim backdrop, driven through static methods
 * on the instance stored in Awake. Each Start method that finds a dialog already showing does two
 * things: it queues a call to itself in m_Action and asks that dialog to close. CloseDialog here
 * then clears the slot, keeps the backdrop on and runs the queued call. That call now finds the
 * slot empty and builds the new dialog from its prefab path under the parent canvas. Dialogs
 * flagged to be held on close are hidden and stacked in m_HoldList, and are reshown newest first
 * by RestartHoldDialog or by a close that has nothing queued.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using jp.co.lanvivia.physics.craft.define;

public class DialogManager : MonoBehaviour
{

	//インスタンス
	static private DialogManager m_Instance;

	//親キャンバス
	[SerializeField]
	RectTransform m_ParantCanvas;

	//背景用イメージ
	[SerializeField]
	Image m_BackImage;

	//アクション
	private System.Action m_Action;

	//表示ダイアログ
	[SerializeField]
	public DialogBase m_Dialog;

	//保持ダイアログ
	[SerializeField]
	List<DialogBase> m_HoldList = new List<DialogBase>();

	//FPS
	[SerializeField]
	Text m_FpsText;
	int    m_frameCount;
	float  m_Prevtime;

	// Use this for initialization
	void Awake ()
	{
		// Static methods only ever reach the instance that ran Awake last, and every one returns
		// early while this is null: IsClose says closed, IsHoldDialog says false, the rest do
		// nothing.
		m_Instance = this;
	}

	/// <summary>
	/// The backdrop starts hidden. Each Start method turns it on as it opens a dialog, and it is
	/// turned off only by CloseDialog's final branch or by ForcedCloseConnecting.
	/// </summary>
	void Start()
	{
		//最初に非表示にしておくこと
		m_BackImage.gameObject.SetActive(false);

		m_FpsText.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckFPS();
	}

	void CheckFPS()
	{
	}


	//-------------------------------------------------------------------
    // 閉じる状態かを返す

    static public bool IsClose()
	{
		// A dialog that has been asked to close but has not yet reached CloseDialog still counts
		// as open here, because within this class m_Dialog is left null only by CloseDialog and
		// ForcedCloseConnecting.
		if(m_Instance == null)
		{
			return true;
		}

 		if(m_Instance.m_Dialog == null)
		{
			return true;
		}

		return false;
	}

	//-------------------------------------------------------------------
    // 次へ繋げるアクション設定

	void SetNextAction(System.Action _action)
	{
		// Overwrites rather than chains. If two Start calls arrive while the same dialog is still
		// closing, only the later one opens once CloseDialog runs.
		m_Action = _action;
	}





	//-------------------------------------------------------------------
    // ダイアログを閉じる

    static public void CloseDialog()
	{
		// Returns at once with no manager or no current dialog, so calling it when nothing is
		// showing changes nothing.
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog == null)
		{
			return;
		}

		// A dialog flagged IsClosedHold is parked, hidden, at the end of the hold list instead of
		// being dropped; this method does not destroy it, so it can be reinitialised and shown
		// again later.
		if(m_Instance.m_Dialog.IsClosedHold)
		{
			// 閉じる時に保持する行動

			m_Instance.m_HoldList.Add(m_Instance.m_Dialog);

			// ダイアログを非表示
			m_Instance.m_Dialog.gameObject.SetActive(false);
		}

		// With nothing queued, the screen either falls back to the newest held dialog or returns
		// to its plain state. With a queued action, control passes to the next dialog.
		if(m_Instance.m_Action == null)
		{
			// The held dialog is reshown only when the closing dialog's IsConnect is false. For
			// example, with the hold list [A, B], B becomes current, is reinitialised and shown,
			// and the list ends as [A].
			if(m_Instance.m_HoldList.Count > 0 && m_Instance.m_Dialog.IsConnect == false)
			{
				// 最後に保持しているダイアログを起動
				m_Instance.m_Dialog = m_Instance.m_HoldList[m_Instance.m_HoldList.Count-1];
				// ReInit runs while the object is still inactive, before SetActive(true) makes it
				// visible again.
				m_Instance.m_Dialog.ReInit();
				m_Instance.m_Dialog.gameObject.SetActive(true);

				// 保持リストから削除
				m_Instance.m_HoldList.Remove(m_Instance.m_Dialog);
			}
			else
			{
				// Within CloseDialog only this branch hands input back. EventSystemMonitor is
				// enabled and the backdrop hidden, leaving no dialog current.
				m_Instance.m_Dialog = null;

				// EventSystemを有効にする
				EventSystemMonitor.SetActive(true);
				m_Instance.m_BackImage.gameObject.SetActive(false);
			}
		}
		else
		{
			// The slot is cleared before the action runs so that the Start method inside it sees
			// no current dialog and opens its prefab directly instead of queuing itself again. The
			// backdrop stays on across the switch.
			m_Instance.m_Dialog = null;
			m_Instance.m_BackImage.gameObject.SetActive(true);

			// 連続で実行し、フラグを切っておく
			m_Instance.m_Action();
			// Cleared after the call. Each action queued in this class is a Start call that finds
			// the slot empty and never touches m_Action, so nothing it sets is lost here.
			m_Instance.m_Action = null;
		}
	}

	//-------------------------------------------------------------------
    // ダイアログ呼び出しの連続処理を再設定する

    static public void RestartHoldDialog()
	{
		if(m_Instance == null)
		{
			return;
		}

		// With an empty hold list the call changes nothing, and any dialog on screen stays as it
		// is.
		if(m_Instance.m_HoldList.Count <= 0)
		{
			return;
		}

		// 現在開いているダイアログがある場合
		// 呼び出したダイアログがアクティブになっていない
		// アクティブになってない場合は削除
		if(m_Instance.m_Dialog != null)
		{
			// The current dialog is destroyed outright, without its close sequence and without
			// running or clearing m_Action, so the held dialog can take over the slot.
			Destroy(m_Instance.m_Dialog.gameObject);
			m_Instance.m_Dialog = null;
		}

		// Set on explicitly, since an earlier close may have hidden the backdrop in CloseDialog's
		// final branch.
		m_Instance.m_BackImage.gameObject.SetActive(true);

		// 最後に保持しているダイアログを起動
		m_Instance.m_Dialog = m_Instance.m_HoldList[m_Instance.m_HoldList.Count-1];
		// Same pop as in CloseDialog: take the last held entry, reinitialise it, show it, then
		// remove it from the list.
		m_Instance.m_Dialog.ReInit();
		m_Instance.m_Dialog.gameObject.SetActive(true);

		// 保持リストから削除
		m_Instance.m_HoldList.Remove(m_Instance.m_Dialog);
	}

	//-------------------------------------------------------------------
    // ダイアログ呼び出しの連続処理を解除する

    static public void RemoveHoldDialog()
	{
		if(m_Instance == null)
		{
			return;
		}
		if(m_Instance.m_HoldList.Count <= 0)
		{
			return;
		}

		// Every held dialog is destroyed and the list emptied. The dialog currently on screen and
		// any queued action are left alone.
		foreach( DialogBase db in m_Instance.m_HoldList )
		{
			Destroy(db.gameObject);
		}

		m_Instance.m_HoldList.Clear();
	}


	//-------------------------------------------------------------------
    // ダイアログ呼び出しの連続処理が存在しているかを返す

    static public bool IsHoldDialog()
	{
		if(m_Instance == null)
		{
			return false;
		}

		// True while at least one dialog waits in the hold list, which is exactly when
		// RestartHoldDialog has something to reshow.
		if(m_Instance.m_HoldList.Count <= 0)
		{
			return false;
		}

		return true;
	}



	//-------------------------------------------------------------------
    // 設定ダイアログを開始します

    static public void StartDialogConf()
	{
		if(m_Instance == null)
		{
			return;
		}

		// Shared by every Start method below. With a dialog showing, queue a call to this same
		// method and ask that dialog to close. The queued call runs from CloseDialog's action
		// branch and, finding the slot empty, takes the else path.
		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogConf(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			// m_Dialog takes whatever DialogBase.StartDialog returns. IsClose, CloseDialog and the
			// other methods then treat that object as current.
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CONF);
		}
	}

	//-------------------------------------------------------------------
    // サイトを開く時に確認ダイアログを開始する

    static public void StartDialogCheckBuy()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCheckBuy(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			// Same replace-then-open pattern as StartDialogConf, only with the DIALOG_CHECK_BUY
			// prefab.
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CHECK_BUY);
		}
	}




	//-------------------------------------------------------------------
    // 詳しく開始する

    static public void StartDialogInfo()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogInfo(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_INFO);
		}
	}

	//-------------------------------------------------------------------
    // 詳しく開始する編集する場合

    static public void StartDialogInfoEdit()
	{
		if(m_Instance == null)
		{
			return;
		}
		
		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogInfoEdit(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_INFO_EDIT);
		}
	}

		
	//-------------------------------------------------------------------
    // 機密保持確認で開始する

    static public void StartDialogCheckPrivate()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCheckPrivate(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CHECK_PRIVATE);
		}
	}





	//-------------------------------------------------------------------
    // 通信中ダイアログを開始します

    static public void StartConnectting()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// A request for the connecting indicator while one is already current is ignored, so
			// repeated calls during a request neither stack nor restart it. Any other current
			// dialog is closed first and the indicator follows it.
			if(m_Instance.m_Dialog.GetComponent<UIConnecting>() != null)
			{
				// 通信中
				return;
			}


			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartConnectting(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.UI_CONNECTING);
		}
	}

	//-------------------------------------------------------------------
    // 通信中ダイアログを閉じます

    static public void CloseConnecting()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog == null)
		{
			return;
		}

		// Only the connecting indicator is closed here. If the indicator has already been
		// replaced, for example by a message dialog, that dialog stays open.
		if(m_Instance.m_Dialog.GetComponent<UIConnecting>() == null)
		{
			// 通信中以外動いている場合は停止しない
			return;
		}

		// Skips the request when the dialog's IsClose is already true, so a close already under
		// way is not requested a second time.
		if(m_Instance.m_Dialog.IsClose)
		{
			return;
		}

		m_Instance.m_Dialog.CloseDialog();
	}

	//-------------------------------------------------------------------
    // 完全に通信中UIを強制中断する

    static public void ForcedCloseConnecting()
	{
		if(m_Instance == null)
		{
			return;
		}

		// The queued action and the backdrop are reset before the type check below, so both are
		// cleared even when a different dialog is current and left open.
		m_Instance.m_Action = null;
		m_Instance.m_BackImage.gameObject.SetActive(false);
		// Taps come back on here, as in CloseDialog's final branch, since the indicator goes
		// without a close that would reach it.
		EventSystemMonitor.SetActive(true);
		
		if(m_Instance.m_Dialog != null)
		{
			// Only a connecting indicator is destroyed here, at once and without its close
			// sequence; any other dialog is left to its own close.
			if(m_Instance.m_Dialog.GetComponent<UIConnecting>() == null)
			{
				return;
			}

			Destroy(m_Instance.m_Dialog.gameObject);
			// Destroy takes effect later in the frame, but the slot is emptied now, so IsClose
			// reports closed straight away.
			m_Instance.m_Dialog = null;
		}
	}


	//-------------------------------------------------------------------
    // ロード中ダイアログを開始する

    static public void StartLoading()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// Same guard as StartConnectting, keyed on UILoading.
			if(m_Instance.m_Dialog.GetComponent<UILoading>() != null)
			{
				// ロード中
				return;
			}

			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartLoading(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.UI_LOADING);
		}
	}

	//-------------------------------------------------------------------
    // ロード中ダイアログを閉じる

    static public void CloseLoading()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog == null)
		{
			return;
		}

		// Mirrors CloseConnecting for UILoading. Any other current dialog, the connecting
		// indicator included, is left running.
		if(m_Instance.m_Dialog.GetComponent<UILoading>() == null)
		{
			// ロード中以外動いている場合は停止しない
			return;
		}

		if(m_Instance.m_Dialog.IsClose)
		{
			return;
		}

		m_Instance.m_Dialog.CloseDialog();
	}


	//-------------------------------------------------------------------
    // ポシェット読み込み時の通信中ダイアログを開始します

    static public void StartDownLoading()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// Keyed on UIDownloading only. A current loading or connecting indicator without that
			// component is closed and replaced by this one rather than kept.
			if(m_Instance.m_Dialog.GetComponent<UIDownloading>() != null)
			{
				// ロード中
				return;
			}

			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDownLoading(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.UI_DOWNLOADING);
		}
	}

	//-------------------------------------------------------------------
    // 保存せずに戻るダイアログ開始する

    static public void StartDialogCheckReturn()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCheckReturn(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CHECK_RETURN);
		}
	}

	//-------------------------------------------------------------------
    // 最初に戻るダイアログ開始する

    static public void StartDialogCheckSave()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCheckSave(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CHECK_SAVE);
		}
	}


	//-------------------------------------------------------------------
    // 販売を消去でダイアログ開始する

    static public void StartDialogCheckAllDelete()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCheckAllDelete(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CHECK_ALL_DELETE);
		}
	}

	//-------------------------------------------------------------------
    // アップロードでダイアログ開始する

    static public void StartDialogCheckUpload()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCheckUpload(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CHECK_UPLOAD);
		}
	}

	//-------------------------------------------------------------------
    // アップロードフローでダイアログ開始する

    static public void StartDialogStepUpload()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogStepUpload(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			// Each upload step opens through the same pattern, so moving between check, step and
			// fixed upload closes one prefab before the next appears.
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_STEP_UPLOAD);
		}
	}

	//-------------------------------------------------------------------
    // 修正して再アップロードでダイアログ開始する

    static public void StartDialogFixedUpload()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogFixedUpload(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_FIXED_UPLOAD);
		}
	}

	//-------------------------------------------------------------------
    // 作業データを編集不可に設定するダイアログ開始する

    static public void StartDialogNotEdit()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogNotEdit(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_NOT_EDIT);
		}
	}

	//-------------------------------------------------------------------
    // 機密保持のため作業データを非表示にするダイアログ開始する

    static public void StartDialogClosedCraftData()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogClosedCraftData(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CLOSED_CRAFT_DATA);
		}
	}

	//-------------------------------------------------------------------
    // アップロードが成功しましたダイアログ開始する

    static public void StartDialogUpdatedInformation()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogUpdatedInformation(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_UPDATED_INFO);
		}
	}

	//-------------------------------------------------------------------
    // マイページでユーザー名をタイトルと一致させるかダイアログ開始する

    static public void StartDialogUpDataUserInfoTitle()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogUpDataUserInfoTitle(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_UPDATE_USER_INFO_TITLE);
		}
	}


	//-------------------------------------------------------------------
    // 変更通知ダイアログ開始する

    static public void StartDialogUpDataUserInfo()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogUpDataUserInfo(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_UPDATE_USER_INFO);
		}
	}

	//-------------------------------------------------------------------
    // アップロード完了メッセージダイアログ開始する

    static public void StartDialogUploadedMessage()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogUploadedMessage(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_UPLOADED_MESSAGE);
		}
	}

	//-------------------------------------------------------------------
    // 作業譲渡リクエスト受け入れのための認識番号入力開始する

    static public void StartDialogInputHandoffCode()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogInputHandoffCode(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_INPUT_HANDOFF_CODE);
		}
	}

	//-------------------------------------------------------------------
    // 作業の譲渡リクエストを作成するダイアログ開始する

    static public void StartDialogCreateHandoffCode()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCreateHandoffCode(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			// The handoff dialogs follow the same pattern; going from create to check to show
			// closes each one before the next is built.
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CREATE_HANDOFF_CODE);
		}
	}

	//-------------------------------------------------------------------
    // 作業の譲渡リクエストを作成の確認をするダイアログ開始する

    static public void StartDialogCheckCreateHandoffCode()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCheckCreateHandoffCode(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CHECK_CREATE_HANDOFF_CODE);
		}
	}

	//-------------------------------------------------------------------
    // 作業の譲渡リクエストの作成完了後、譲渡に使用する認識番号を表示するダイアログ開始する

    static public void StartDialogShowHandoffCode()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogShowHandoffCode(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_SHOW_HANDOFF_CODE);
		}
	}





	//-------------------------------------------------------------------
    // Share自ユーザー情報ダイアログを開始する

    static public void StartDialogShareUserInfo(string _userName, int _uploadCount, int _thumbsupCount)
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					// The lambda captures the arguments, so the call run after the close opens the
					// share dialog with the same values.
					StartDialogShareUserInfo(_userName, _uploadCount, _thumbsupCount); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_SHARE);
			// Both share methods build the same DIALOG_SHARE prefab, and which setter runs decides
			// what it shows. The setter runs in the same call, right after creation.
			m_Instance.m_Dialog.GetComponent<DialogShare>().SetShareUserData(_userName, _uploadCount, _thumbsupCount);
		}
	}

	//-------------------------------------------------------------------
    // Share作品情報ダイアログを開始する

    static public void StartDialogShareCraftData(long _craftId, string _title, string _userName)
	{
		if(m_Instance == null)
		{
			return;
		}
		
		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogShareCraftData(_craftId, _title, _userName); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_SHARE);
			// This needs a DialogShare component on the created root. GetComponent returns null
			// otherwise, and calling the setter would then throw.
			m_Instance.m_Dialog.GetComponent<DialogShare>().SetShareCraftData(_craftId, _title, _userName);
		}
	}

		
	//-------------------------------------------------------------------
    // ダイアログ表示

	static public void StartDialogCommon(string _message, System.Action _ok = null, string _okText = null, System.Action _yes = null, string _yesText = null, System.Action _no = null, string _noText = null)
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					// All seven arguments, callbacks included, are captured so the later call
					// builds an identical dialog. Null callbacks and texts pass unchanged to
					// InitParams.
					StartDialogCommon(_message, _ok, _okText, _yes, _yesText, _no, _noText); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_COMMON);
			m_Instance.m_Dialog.GetComponent<DialogCommon>().InitParams(_message, _ok, _okText, _yes, _yesText, _no, _noText);
		}
	}



	//-------------------------------------------------------------------
    // パーツ一覧を表示開始します

    static public void StartPartsList()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartPartsList(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			// Panels use DialogBase.StartUI instead of StartDialog. Even so, they take the same
			// slot and backdrop and are replaced and closed the same way as dialogs.
			m_Instance.m_Dialog = DialogBase.StartUI(m_Instance.m_ParantCanvas, DialogPrefabPath.UI_PARTS_LIST_VIEW);
		}
	}

	//-------------------------------------------------------------------
    // 設定を表示開始します

    static public void StartSettings()
	{
		if(m_Instance == null)
		{
			return;
		}
		
		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartSettings(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			// Opening settings while a panel such as the parts list is current closes that panel
			// first, just as it would a dialog.
			m_Instance.m_Dialog = DialogBase.StartUI(m_Instance.m_ParantCanvas, DialogPrefabPath.UI_SETTINGS);
		}
	}


	//-------------------------------------------------------------------
    // パーツ詳細情報を取得して開きます

    static public void StartPartsParam()
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartPartsParam(); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartUI(m_Instance.m_ParantCanvas, DialogPrefabPath.UI_PARAM_VIEW);
		}
	}





	//-------------------------------------------------------------------
    // 作品情報データを表示します

    static public void StartDialogCraftDetailData(CraftDetailData _detailData)
	{
		if(m_Instance == null)
		{
			return;
		}
		
		if(m_Instance.m_Dialog != null)
		{
			// ダイアログ開いている
			m_Instance.SetNextAction( ()=>
				{ 
					StartDialogCraftDetailData(_detailData); 
				});
			m_Instance.m_Dialog.CloseDialog();
		}
		else
		{
			m_Instance.m_BackImage.gameObject.SetActive(true);
			m_Instance.m_Dialog = DialogBase.StartDialog(m_Instance.m_ParantCanvas, DialogPrefabPath.DIALOG_CRAFT_DETAIL_DATA);

			// The detail data is set right after the prefab is created. This relies on
			// DialogCraftDetailData being on the returned root, or the call throws.
			m_Instance.m_Dialog.GetComponent<DialogCraftDetailData>().SetCraftDetailData(_detailData);
		}
	}
}
