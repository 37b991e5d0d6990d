/*
 * Lazily created singleton that holds the current play mode and the mode to start in. Setting
 * PlayMode stores the value, then passes it to GameUIManager and then to PhysicsDrawManager.
 * CraftStartMode only stores its value.
 */
using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
	public class CraftStateManager
	{
		static CraftStateManager m_Instance;
		/// <summary>
		/// Built on first access from anywhere, with no locking.
		/// </summary>
		static public CraftStateManager Instance { get { if( m_Instance == null ) { m_Instance = new CraftStateManager(); } return m_Instance; } }

		public enum PLAY_MODE
		{
			TITLE,			// 使わない
			MENU,
			CRAFT,			// 使わない
			PHYSICS,
			ZOOM,
			HISTORY,		// 使わない
			CHANGE,			// 使わない
			TEMP_PHYSICS,	// 使わない
			LOAD_CRAFT,
			LOAD_PHYSICS
		}
		
		private PLAY_MODE m_PlayMode;
		/// <summary>
		/// 起動モード
		/// </summary>
		private PLAY_MODE m_CraftStartMode = PLAY_MODE.LOAD_PHYSICS;

		/// <summary>
		/// 再生モード
		/// ここでマネージャー側にモード切り替えを伝えている
		/// </summary>
		static public PLAY_MODE PlayMode {
			get
			{
				return Instance.m_PlayMode;
			}

			set
			{
				// Stored before notifying, so anything that reads PlayMode during the two calls
				// below sees the new mode.
				Instance.m_PlayMode = value;

				// 一連の流れ
				// GameUIManager側にモード変更の指示を送り
				GameUIManager.ChangeStateUI( Instance.m_PlayMode );
				// ぷるすでドローのマネージャーに状態を伝える
				PhysicsDrawManager.ChangeState( Instance.m_PlayMode );
			}
		}
		static public PLAY_MODE CraftStartMode { get { return Instance.m_CraftStartMode; } set { Instance.m_CraftStartMode = value; } }

	}
}
