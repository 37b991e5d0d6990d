/*
 * Drives the physics-mode HUD through a single static instance. Start pushes the Left_UI children
 * right and the Right_UI children left by a quarter of the canvas width beyond 810.
 * SetActive(false) plays the close animation and blocks input until CloseUI re-enables it and
 * hides the object, recording whether the clear image was showing so IsClearEnd can report it.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft;

public class PhysicsModeUIManager : MonoBehaviour {

	private static PhysicsModeUIManager m_Instance;
	[SerializeField] private RectTransform m_Canvas;
	private Animator m_Animator;

	[SerializeField] private bool m_IsCleardEnd;
	public static bool IsClearEnd
	{
		get
		{
			return m_Instance != null ? m_Instance.m_IsCleardEnd : false;
		}
	}
	public static void ResetClearEndFlag()
	{
		if(m_Instance == null)
		{
			return;
		}
		
		m_Instance.m_IsCleardEnd = false;
	}

	private void Awake()
	{
		m_Instance = this;
		m_Animator = GetComponent<Animator>();
	}


	// Use this for initialization
	void Start ()
	{
		//幅出力  
		float dif =  (m_Canvas.rect.width-810) /4;
		//Left_UI
		Transform tr = transform.FindChild("Left_UI");
		if(tr != null)
		{
			foreach(RectTransform rt in tr.GetComponent<RectTransform>())
			{
				rt.anchoredPosition = new Vector2(dif,rt.anchoredPosition.y);
			}
		}

		//Right_UI
		tr = transform.FindChild("Right_UI");
		if(tr != null)
		{
			foreach(RectTransform rt in tr.GetComponent<RectTransform>())
			{
				rt.anchoredPosition = new Vector2(-dif,rt.anchoredPosition.y);
			}
		}

		ClearImage.SetActive(false);
	}

	public void PushButtonCraftMode()
	{
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
		// ゴール表示を消す
		ClearCount.ViewClearCount(false);
		ZoomModeUIManager.RestartZoom();

		PhysicsPersonalManager.RunProcessAfterCleared();
	}

	public void PushButtonRetry()
	{
		// 切り替え中じゃないとき
		if(CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.CHANGE)
		{
			return;
		}

		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
		// 引数がないからnullを入れておく
		PhysicsPersonalManager.ResetPhysics(null);
	}

	public void SetActive( bool _flag )
	{
		if( _flag == true )
		{
			gameObject.SetActive( true );

			m_IsCleardEnd = false;
			return;
		}

		if( ! gameObject.activeSelf )
		{
			return;
		}

		AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0) ;
		// Skips a second Close trigger when the close state is already playing.
		if (info.fullPathHash != Animator.StringToHash ("Base Layer.CraftUI_Close")) {
			EventSystemMonitor.SetActive( false );
			m_Animator.SetTrigger ("Close");
		}

		if(ClearImage.IsActive())
		{
			m_IsCleardEnd = true;
		}
	}

	public void CloseUI()
	{
		EventSystemMonitor.SetActive( true );
		gameObject.SetActive( false );
	}
}
