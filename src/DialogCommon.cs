/*
 * General-purpose message dialog that shows either OK alone or Yes and No. Button texts are found
 * in AwakeProcess, which runs during instantiation, so they exist before InitParams is called on
 * the returned dialog. Each button plays the sound, runs its stored action if there is one, then
 * closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 汎用ダイアログ
/// </summary>
public class DialogCommon : DialogBase {

	[SerializeField]
	private Button	m_ButtonYes;
	private Text	m_ButtonYesText;
	[SerializeField]
	private Button	m_ButtonNo;
	private Text	m_ButtonNoText;
	[SerializeField]
	private Button	m_ButtonOk;
	private Text	m_ButtonOkText;
	[SerializeField]
	private Text	m_Text;

	private System.Action	m_PushYesAction;
	private System.Action	m_PushNoAction;
	private System.Action	m_PushOkAction;


	protected override void AwakeProcess ()
	{
		base.AwakeProcess ();
		m_ButtonYesText = m_ButtonYes.GetComponentInChildren<Text> ();
		m_ButtonNoText = m_ButtonNo.GetComponentInChildren<Text> ();
		m_ButtonOkText = m_ButtonOk.GetComponentInChildren<Text> ();
	}

	public void InitParams ( string _message, System.Action _okAction, string _okText, System.Action _yesAction, string _yesText, System.Action _noAction, string _noText )
	{
		// Two buttons only when okAction is null and both the yes and no actions are set. Example:
		// ok=null, yes=A, no=B gives Yes/No. ok=C, yes=A, no=B gives OK only, running C, and A and
		// B are dropped. All three null gives OK only with no action.
		if ( null == _okAction && null != _yesAction && null != _noAction )
		{
			initParamsTwoButton ( _message, _yesAction, _yesText, _noAction, _noText );
		}
		else
		{
			InitParamsOneButton ( _message, _okAction, _okText );
		}

	}

	private void InitParamsOneButton ( string _message, System.Action _okAction, string _okText )
	{
		// 各ボタンを非表示（表示させないボタンは非表示）
		m_ButtonYes.gameObject.SetActive ( false );
		m_ButtonNo.gameObject.SetActive ( false );

		// 文章の設定
		m_Text.text = _message;

		// Ok
		m_PushOkAction = _okAction;
		m_ButtonOkText.text = _okText;
	}

	private void initParamsTwoButton ( string _message, System.Action _yesAction, string _yesText, System.Action _noAction, string _noText )
	{
		// 各ボタンを非表示（表示させないボタンは非表示）
		m_ButtonOk.gameObject.SetActive ( false );

		// 文章の設定
		m_Text.text = _message;

		// Yes
		m_PushYesAction = _yesAction;
		m_ButtonYesText.text = _yesText;


		// No
		m_PushNoAction = _noAction;
		m_ButtonNoText.text = _noText;
	}


	// Yes
	public void PushButtonYes ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		if ( null != m_PushYesAction )
		{
			m_PushYesAction();
		}

		// The action runs before CloseDialog, so anything it starts happens while this dialog
		// still exists.
		CloseDialog ();
	}

	// No
	public void PushButtonNo ()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		if ( null != m_PushNoAction )
		{
			m_PushNoAction();
		}

		CloseDialog ();
	}

    // Ok
    public void PushButtonOk()
    {
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

        if ( null != m_PushOkAction )
        {
            m_PushOkAction();
        }

        CloseDialog();
    }

}
