/*
 * Drives the temporary physics HUD. Start sets each Right_UI child's x to minus a quarter of the
 * canvas width beyond 810, and exit restores the pre-physics craft and returns to craft mode.
 * Closing follows the same animation and input-blocking handshake as the physics-mode HUD.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft;

public class TempPhysicsModeUIManager : MonoBehaviour {

	[SerializeField] private RectTransform m_Canvas;
	private Animator m_Animator;

	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	// Use this for initialization
	void Start ()
	{
		//幅出力  
		float dif =  (m_Canvas.rect.width-810) /4;

		//Right_UI
		Transform tr = transform.FindChild("Right_UI");
		foreach(RectTransform rt in tr.GetComponent<RectTransform>())
		{
			rt.anchoredPosition = new Vector2(-dif,rt.anchoredPosition.y);
		}
	}

	public void PushButtonExit()
	{
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
		// 物理演算前の状態に戻す
		PartsManager.TempPhysicsReturnCraft();

		// ステート移動
		CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CRAFT;
	}

	public void SetActive( bool _flag )
	{
		if( _flag == true )
		{
			gameObject.SetActive( true );

			return;
		}

		if( ! gameObject.activeSelf )
		{
			return;
		}

		AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0) ;
		// A close that is already under way is not triggered again.
		if (info.fullPathHash != Animator.StringToHash ("Base Layer.CraftUI_Close")) {
			EventSystemMonitor.SetActive( false );
			m_Animator.SetTrigger ("Close");
		}
	}

	public void CloseUI()
	{
		EventSystemMonitor.SetActive( true );
		gameObject.SetActive( false );
	}
}
