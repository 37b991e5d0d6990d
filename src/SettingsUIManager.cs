/*
 * Runs the settings dialog that hosts the floor and clear-condition panels. Init lays out the OK
 * and Cancel buttons and loads both panels. OK applies changes only when the button animator
 * reports pending edits, and UpdateSetting records a history entry with before and after snapshots
 * when either panel changed something.
 */
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUIManager : DialogBase {
	// デバック用 UI を管理
	GameObject m_DebugSettingsUI;
	[SerializeField] private Button m_ButtonOk;
	[SerializeField] private Button m_ButtonCancel;
	[SerializeField] private Animator m_ButtonAnimator;

	protected override void OpenedProcess()
	{
		base.OpenedProcess();
	}
		
	private void RemoveDebugSettings()
	{
		// Nulls the reference after destroying it, so repeated calls do nothing.
		if( m_DebugSettingsUI != null )
		{
			GameObject.Destroy( m_DebugSettingsUI ) ;
			m_DebugSettingsUI = null ;
		}
	}


	protected override void Init(){
		base.Init();

		float height;
		RectTransform rt_Ok;
		RectTransform rt_Cancel;

		Vector2 size = GetComponent<RectTransform>().sizeDelta;
		height = size.y / 2;

		// OKボタン
		rt_Ok = m_ButtonOk.GetComponent<RectTransform>();
		// Each button takes half the dialog height, stacked around the centre: a 400-high dialog
		// gives 200-high buttons at y -100 for OK and y 100 for Cancel.
		rt_Ok.anchoredPosition = new Vector2(50f, -(height / 2));
		rt_Ok.sizeDelta = new Vector2(rt_Ok.sizeDelta.x, height);
		// CANCELボタン
		rt_Cancel = m_ButtonCancel.GetComponent<RectTransform>();
		rt_Cancel.anchoredPosition = new Vector2(50f, (height / 2));
		rt_Cancel.sizeDelta = new Vector2(rt_Cancel.sizeDelta.x, height);

		SettingsFloor.SetParam();
		SettingsClearCondition.SetParam();
	}


	public void PushButtonOK()
	{
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		if(!m_ButtonAnimator.GetBool("IsUpdate"))
		{
			// With no pending edits the dialog stays open.
			return;
		}
		// ヒストリー
		{
			UpdateSetting();
		}

		RemoveDebugSettings();
		CloseDialog();
	}

	// 情報を更新するときに使う
	private void UpdateSetting()
	{
		// ヒストリー用に更新前の設定を保存しておく
		Dictionary<string, object> goalBefore = GoalManager.ToJSON();
		// The snapshots are taken before the panels write into the managers, otherwise before and
		// after would match.
		Dictionary<string, object> floorBefore = FloorManager.ToJSON();

		// クリア条件を更新 
		bool isGoalUpdate = SettingsClearCondition.UpdatePartsParam();
		// 床の設定を更新
		bool isFloorUpdate = SettingsFloor.UpdatePartsParam();

		// ヒストリー用に新しい設定を保存しておく
		Dictionary<string, object> goalAfter = GoalManager.ToJSON();
		Dictionary<string, object> floorAfter = FloorManager.ToJSON();

		// ヒストリーに登録
		if( isGoalUpdate || isFloorUpdate )
		{
			HistoryManager.SetHistorySetting( goalBefore, floorBefore, goalAfter, floorAfter );
		}
	}

	public void PushButtonClose()
	{	
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
		RemoveDebugSettings() ;
		CloseDialog();
	}

	public void PushButtonSave()
	{
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		UpdateSetting();

		// クラフトを保存
		RemoveDebugSettings();
		DialogManager.StartDialogCheckSave();
	}

	public void PushButtonAllDelete()
	{
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		RemoveDebugSettings();

		DialogManager.StartDialogCheckAllDelete();
	}
}
