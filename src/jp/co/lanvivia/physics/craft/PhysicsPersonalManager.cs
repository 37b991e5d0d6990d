/*
 * Scene singleton that holds the craft data for physics play and optional callbacks, which other
 * code sets and fires through static methods. StartPhysicsMode loads or takes a
 * PartsStorageManager and stores it. It then switches CraftStateManager to PHYSICS, which notifies
 * the UI and draw manager, and asks PartsManager to load the parts with the given callback.
 * UpDateEditData replaces the stored data without changing mode. ResetPhysics clears strokes, goal
 * hits and the clear count, then reloads the parts. Apart from ResetPhysics, each static method
 * does nothing, or returns false or null, until Awake has set the instance.
 */
using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
	public class PhysicsPersonalManager : MonoBehaviour
	{
		/// <summary>
		/// インスタンス
		/// </summary>
		static PhysicsPersonalManager m_Instance;
		
		/// <summary>
		/// Data from the last StartPhysicsMode or UpDateEditData call, read through EditData.
		/// </summary>
		private PartsStorageManager m_EditData;
 

		// 情報の一部が欠損していた場合の処理
		public System.Action m_MissingInformationProcess;
		/// <summary>
		/// With no instance the delegate is dropped, so callbacks must be set after Awake; setting
		/// null removes one.
		/// </summary>
		static public System.Action MissingInformationProcess { set { if( m_Instance == null ) { return; } m_Instance.m_MissingInformationProcess = value; } }
		
		/// <summary>
		/// Fires only when both the instance and a registered callback exist; otherwise it does
		/// nothing.
		/// </summary>
		static public void StartMissingInformationProcess()
		{
			if( m_Instance == null )
			{
				return;
			}
			
			if( m_Instance.m_MissingInformationProcess == null )
			{
				return;
			}
			
			m_Instance.m_MissingInformationProcess();
		}
		
		// 必要なアセット情報を見付けられなかった場合の処理
		public System.Action m_MissingAssetProcess;
		/// <summary>
		/// Same rules as MissingInformationProcess: dropped when there is no instance.
		/// </summary>
		static public System.Action MissingAssetProcess { set { if( m_Instance == null ) { return; } m_Instance.m_MissingAssetProcess = value; } }
		
		static public void StartMissingAssetProcess()
		{
			if( m_Instance == null )
			{
				return;
			}
			
			if( m_Instance.m_MissingAssetProcess == null )
			{
				return;
			}
			
			m_Instance.m_MissingAssetProcess();
		}
		
		
		/// <summary>
		/// クリア時処理
		/// </summary>
		private System.Action m_ProcessCleared;
		/// <summary>
		/// クリア後処理
		/// </summary>
		private System.Action m_ProcessAfterCleared;

		/// <summary>
		/// Null before Awake and until data is given.
		/// </summary>
		static public PartsStorageManager EditData { get { return ( m_Instance == null )? null : m_Instance.m_EditData; } }

		private void Awake()
		{
			// A later instance replaces the earlier one, along with its stored data and callbacks.
			m_Instance = this;
		}

		static public void StartPhysicsMode( System.Collections.Generic.Dictionary<string , object> _craftData , System.Action _loadEndCallback = null )
		{
			if( m_Instance == null )
			{
				return;
			}

			PartsStorageManager psm = PartsStorageManager.Load( _craftData );

			// If loading fails, nothing changes: the stored data, the mode and the callback are
			// all left untouched.
			if( psm == null )
			{
				return;
			}

			StartPhysicsMode( psm , _loadEndCallback );
		}
		
		static public void StartPhysicsMode( PartsStorageManager _psm , System.Action _loadEndCallback = null )
		{
			if( m_Instance == null )
			{
				return;
			}

			// On either early return, _loadEndCallback is never called.
			if( _psm == null )
			{
				return;
			}
			
			// 生データを保存
			m_Instance.m_EditData = _psm;
			
			// ロード完了を見てステートを変更する
			CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.PHYSICS;
			PartsManager.LoadPhysicsPartsList( _loadEndCallback );
			
		}
		
		
		//////////////////////////
		/// クリエイトモードから受け取るための処理
		//////////////////////////
		static public bool UpDateEditData( System.Collections.Generic.Dictionary<string , object> _craftData )
		{
			if( m_Instance == null )
			{
				return false;
			}
			
			m_Instance.m_EditData = null;
			// Returns true whenever an instance exists, even when Load yields null and the stored
			// data becomes null.
			m_Instance.m_EditData = PartsStorageManager.Load( _craftData );
			return true;
		}
		
		static public bool UpDateEditData( PartsStorageManager _psm )
		{
			if( m_Instance == null )
			{
				return false;
			}

			m_Instance.m_EditData = null;
			m_Instance.m_EditData = _psm;
			return true;
		}
		
		static public bool UpDateEditData( int _length , System.Collections.Generic.List<DeployParts> _list , System.Collections.Generic.Dictionary<string , object> _goal , System.Collections.Generic.Dictionary<string , object> _floor , bool _isCleared , System.Collections.Generic.Dictionary<string , object> _captureSmall , System.Collections.Generic.Dictionary<string , object> _captureLarge , string _title , int _tag , string _comment )
		{
			if( m_Instance == null )
			{
				return false;
			}
			
			m_Instance.m_EditData = null;
			// Builds a fresh PartsStorageManager from the separate fields and replaces the stored
			// data with it.
			m_Instance.m_EditData = PartsStorageManager.CreateData( _length , _list , _goal , _floor , _isCleared , _captureSmall , _captureLarge , _title , _tag , _comment );
			return true;
		}

		/// <summary>
		/// リセットボタン押下時に参照されるリセット用の処理
		/// </summary>
		static public void ResetPhysics( System.Action _loadEndCallback = null )
		{
			// Works without an instance; the steps run in this order and then the parts are
			// reloaded.
			PhysicsDrawManager.Reset();
			GoalManager.ResetHitList();
			
			ClearCount.ViewClearCount( false );

			PartsManager.LoadPhysicsPartsList( _loadEndCallback );
		}

		/// <summary>
		/// Dropped when there is no instance.
		/// </summary>
		static public System.Action ProcessCleared { set { if( m_Instance == null ) return; m_Instance.m_ProcessCleared = value; } }
		/// <summary>
		/// Fires the clear callback if one is set.
		/// </summary>
		static public void RunProcessCleared()
		{
			if( m_Instance == null )
			{
				return;
			}
			
			if( m_Instance.m_ProcessCleared == null )
			{
				return;
			}
			
			m_Instance.m_ProcessCleared();
		}
		
		static public System.Action ProcessAfterCleared { set { if( m_Instance == null ) return; m_Instance.m_ProcessAfterCleared = value; } }
		/// <summary>
		/// Fires the after-clear callback if one is set; does nothing otherwise.
		/// </summary>
		static public void RunProcessAfterCleared()
		{
			if( m_Instance == null )
			{
				return;
			}
			
			if( m_Instance.m_ProcessAfterCleared == null )
			{
				return;
			}
			
			m_Instance.m_ProcessAfterCleared();
		}
	}
}
