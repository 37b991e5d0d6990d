using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
	/// <summary>
	/// 成果物消滅数カウント表示用クラス
	/// </summary>
	public class ClearCount : MonoBehaviour
	{
		// 呼び出し用
		private static ClearCount m_Instance;

		// Animator
		private Animator m_Animator;


		// 初期化
		private void Awake()
		{
			// Only the first instance is kept; later copies destroy their own GameObject.
			if(m_Instance != null){
				Destroy(this.gameObject);
				return;
			}
			m_Instance = this;
			m_Animator = GetComponent<Animator>();
		}
	
		// Use this for initialization
		private void Start ()
		{
			// The count starts hidden and is shown only through ViewClearCount.
			gameObject.SetActive(false);
		}
	
		// Update is called once per frame
		private void Update ()
		{
		}


		/// <summary>
		/// 成果物数の表示・非表示
		/// </summary>
		/// <param name="_flag"></param>
		public static void ViewClearCount(bool _flag){
			if( m_Instance == null ){ return; }

			// The count is shown only while the goal state is PLAYING; any other state hides it even
			// when asked to show.
			if(_flag && GoalManager.State == GoalManager.GOAL_STATE.PLAYING){
				m_Instance.gameObject.SetActive(true);
				m_Instance.m_Animator.ResetTrigger("isReset");
			}
			else{
				m_Instance.gameObject.SetActive(false);
			}
		}

		
		/// <summary>
		/// UIイベントを停止
		/// </summary>
		public void DisableUIEvent(){
			EventSystemMonitor.SetActive(false);
		}


		/// <summary>
		/// ゲームクリア
		/// </summary>
		public void Clear(){
			// Called on the animation's instance; hides itself before GoalManager.GameClear runs.
			m_Instance.m_Animator.SetTrigger("Initialize");
			m_Instance.m_Animator.SetTrigger("isReset");
			this.gameObject.SetActive(false);

			GoalManager.GameClear();
		}
	}
}
