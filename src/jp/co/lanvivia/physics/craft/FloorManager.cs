/*
 * Turns four wall objects (top, bottom, left, right) on or off from per-side flags, and can write
 * those flags out to a dictionary. The flags come from the inspector, from SetFlag or from a
 * parsed JSON dictionary. Every change ends in SetViewFloor, so each wall's active state follows
 * its flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
	// フロアマネージャー
	public class FloorManager : MonoBehaviour {

		// 呼び出し用
		private static FloorManager m_Instance;

		// フロアオブジェクト
		private GameObject	m_Top;
		private GameObject	m_Bottom;
		private GameObject	m_Left;
		private GameObject	m_Right;

		// シミュレート用
		[SerializeField]
		private bool		m_IsUseTop = false;
		[SerializeField]
		private bool		m_IsUseBottom = true;
		[SerializeField]
		private bool		m_IsUseLeft = true;
		[SerializeField]
		private bool		m_IsUseRight = true;
		public static bool IsUseTop {
			// When no instance exists, each side reports true, including top, whose serialized
			// default is false.
			get{ return m_Instance != null ? m_Instance.m_IsUseTop : true; }
		}
		public static bool IsUseBottom {
			get{ return m_Instance != null ? m_Instance.m_IsUseBottom : true; }
		}
		public static bool IsUseLeft {
			get{ return m_Instance != null ? m_Instance.m_IsUseLeft : true; }
		}
		public static bool IsUseRight {
			get{ return m_Instance != null ? m_Instance.m_IsUseRight : true; }
		}


		// 初期セット
		private void Awake() {
			// Only the first instance becomes the shared one; a later instance still looks up its
			// own children below.
			if(m_Instance == null){ m_Instance = this; }

			// All four children must exist under these exact names, or reading .gameObject from
			// the missing result throws.
			m_Top	  = transform.FindChild("BlockTop").gameObject;
			m_Bottom  = transform.FindChild("BlockBottom").gameObject;
			m_Left	  = transform.FindChild("BlockLeft").gameObject;
			m_Right	  = transform.FindChild("BlockRight").gameObject;
		}
	
		// Use this for initialization
		void Start () {
			SetViewFloor();
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		/// <summary>
		/// 使用フロアのセット
		/// </summary>
		public static void SetFlag(bool _top, bool _bottom, bool _left, bool _right) {
			// Before any instance has awoken this returns without storing the flags, so they are
			// lost.
			if(m_Instance == null){ return; }

			m_Instance.m_IsUseTop	= _top;
			m_Instance.m_IsUseBottom= _bottom;
			m_Instance.m_IsUseLeft	= _left;
			m_Instance.m_IsUseRight = _right;

			// 壁の配置
			m_Instance.SetViewFloor();
		}

		/// <summary>
		/// フロアの配置更新
		/// </summary>
		public void SetViewFloor() {
			m_Top.SetActive(m_IsUseTop);
			m_Bottom.SetActive(m_IsUseBottom);
			m_Left.SetActive(m_IsUseLeft);
			m_Right.SetActive(m_IsUseRight);
		}


		/// <summary>
		/// JSON用に変換
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, System.Object> ToJSON() {
			if(m_Instance == null){ return null; }

			Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
			// These four keys are the ones ParseFromJSON reads, so this output can be passed
			// straight back into it.
			param.Add("is_floor_top",		m_Instance.m_IsUseTop);
			param.Add("is_floor_bottom",	m_Instance.m_IsUseBottom);
			param.Add("is_floor_left",		m_Instance.m_IsUseLeft);
			param.Add("is_floor_right",		m_Instance.m_IsUseRight);
			
			return param;
		}
		
		
		/// <summary>
		/// JSONからパース
		/// </summary>
		/// <param name="_data"></param>
		public static void ParseFromJSON(Dictionary<string, System.Object> _data) {
			// With no instance or no data, the flags stay as they are. An absent key also keeps
			// its current flag, while a present value that is not a boxed bool throws on the cast.
			if(m_Instance == null){ return; }
			if(_data == null){ return; }

			// 上下左右の使用フラグを取得
			if(_data.ContainsKey("is_floor_top")) 	  { m_Instance.m_IsUseTop	 = (bool)_data["is_floor_top"]; }
			if(_data.ContainsKey("is_floor_bottom"))  { m_Instance.m_IsUseBottom = (bool)_data["is_floor_bottom"]; }
			if(_data.ContainsKey("is_floor_left"))	  { m_Instance.m_IsUseLeft	 = (bool)_data["is_floor_left"]; }
			if(_data.ContainsKey("is_floor_right"))	  { m_Instance.m_IsUseRight	 = (bool)_data["is_floor_right"]; }

			// フロア配置状態を更新
			m_Instance.SetViewFloor();

		}
	}
}
