/*
 * Shows the clear screen through an Animator bool, picking one of two sprites by how many drawings
 * exist, and reads that same bool back as its visible state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.lanvivia.physics.craft
{
	/// <summary>
	/// 成果物消滅クリアスクリーン用クラス
	/// </summary>
	public class ClearImage : MonoBehaviour{

		// 呼び出し用
		private static ClearImage m_Instance;

		// クリア用ビュー画像
		[SerializeField]
		private Image m_Image;
		[SerializeField]
		private Sprite[] m_SpriteList;

		// アニメーター
		private Animator m_Animator;


		// 初期化
		private void Awake()
		{
			// Each Awake overwrites the static reference, so the static methods act on whichever
			// instance woke last.
			m_Instance = this;
			m_Animator = GetComponent<Animator>();
		}


		/// <summary>
		/// 表示制御
		/// </summary>
		/// <param name="_flag"></param>
		public static void SetActive(bool _flag){
			if( m_Instance == null ){ return; }

			if( _flag ){
				// A draw count of 0 or 1 selects the first sprite, and 2 or more selects the
				// second; hiding leaves the current sprite unchanged.
				if( PhysicsDrawManager.DrawCount <= 1 ){
					m_Instance.m_Image.sprite = m_Instance.m_SpriteList[0];
				}
				else{
					m_Instance.m_Image.sprite = m_Instance.m_SpriteList[1];
				}
			}

			m_Instance.m_Animator.SetBool("isVIew", _flag);
		}


		/// <summary>
		/// クリア
		/// </summary>
		public void ClearedProcess(){
			// イベントシステムを有効化
			EventSystemMonitor.SetActive(true);

			// クリア条件の消滅処理
			GoalManager.ClearedProcess();
		}

		/// <summary>
		/// 表示されているか
		/// </summary>
		/// <returns></returns>
		public static bool IsActive(){
			if( m_Instance == null ){ return false; }
			return m_Instance.m_Animator.GetBool("isVIew");
		}
	}
}
