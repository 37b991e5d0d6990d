using System;
using System.Collections.Generic;
using UnityEngine;
using jp.co.lanvivia.physics.craft.define;

namespace jp.co.lanvivia.physics.craft
{
	// ゴール（クリア条件）マネージャー
	public class GoalManager : MonoBehaviour {

		// ゴールの状態
		public enum STATE { INI, PLAYING, CLEAR }

		/// <summary>
		/// A second name for STATE: GOAL_STATE.PLAYING is STATE.PLAYING.
		/// </summary>
		public static class GOAL_STATE {
			public const STATE PLAYING = STATE.PLAYING;
		}

		/// <summary>
		/// The clear-range type: the settings dropdown's index, read as an int there and as a
		/// CONDITION by the parts (0 is CONDITION.MY_IN_WHITEAREA).
		/// </summary>
		public struct ClearType {
			private int m_Value;
			public ClearType(int _value) { m_Value = _value; }
			public static implicit operator int(ClearType _type) { return _type.m_Value; }
			public static implicit operator CONDITION(ClearType _type) { return (CONDITION)_type.m_Value; }
		}

		// クリア条件の設定
		public static CONDITION ClearCondition { get; set; }
		public static TARGET_TYPE ClearTargerType { get; set; }
		public static int ClearTargetNum { get; set; }
		public static COMPARE_SIGN CompareSign { get; set; }
		private static int m_ClearType;

		// クリア済みか
		public static bool IsCleared { get; set; }

		public static STATE State { get; private set; }

		public static ClearType GetClearType() {
			return new ClearType(m_ClearType);
		}

		public static void SetClearType(int _type) {
			m_ClearType = _type;
		}


		/// <summary>
		/// JSON用に変換
		/// </summary>
		public static Dictionary<string, System.Object> ToJSON() {
			Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
			param.Add("clear_condition",	(long)ClearCondition);
			param.Add("clear_target_type",	(long)ClearTargerType);
			param.Add("clear_target_num",	(long)ClearTargetNum);
			param.Add("compare_sign",		(long)CompareSign);
			param.Add("clear_type",			(long)m_ClearType);

			return param;
		}


		/// <summary>
		/// JSONからパース（数値はlongでもdoubleでも読む）
		/// </summary>
		public static void ParseFromJSON(Dictionary<string, System.Object> _data) {
			if(_data == null){ return; }

			if(_data.ContainsKey("clear_condition"))	{ ClearCondition	= (CONDITION)Convert.ToInt32(_data["clear_condition"]); }
			if(_data.ContainsKey("clear_target_type"))	{ ClearTargerType	= (TARGET_TYPE)Convert.ToInt32(_data["clear_target_type"]); }
			if(_data.ContainsKey("clear_target_num"))	{ ClearTargetNum	= Convert.ToInt32(_data["clear_target_num"]); }
			if(_data.ContainsKey("compare_sign"))		{ CompareSign		= (COMPARE_SIGN)Convert.ToInt32(_data["compare_sign"]); }
			if(_data.ContainsKey("clear_type"))			{ m_ClearType		= Convert.ToInt32(_data["clear_type"]); }
		}


		// 以下はプレイ中のクリア判定（未実装）
		public static void ResetHitList() {
		}

		public static void StartClearCheck() {
		}

		public static void ClearedProcess() {
		}

		public static void GameClear() {
		}
	}
}
