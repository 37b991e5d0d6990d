using System;
using System.Collections.Generic;
using UnityEngine;
using jp.co.lanvivia.physics.craft.define;

namespace jp.co.lanvivia.physics.craft
{
	/// <summary>
	/// ゴール（クリア条件）マネージャー: the settings and the clear check are static; the scene's instance runs the
	/// check once a frame while PLAYING.
	/// </summary>
	public class GoalManager : MonoBehaviour {

		// ゴールの状態（INI: 判定前・リセット後、PLAYING: 判定中、CLEAR: クリア）
		public enum GOAL_STATE { INI, PLAYING, CLEAR }

		// クリア条件の設定
		public static CONDITION ClearCondition { get; set; }
		public static TARGET_TYPE ClearTargetType { get; set; }
		public static int ClearTargetNum { get; set; }
		public static COMPARE_SIGN CompareSign { get; set; }
		// クリア範囲（設定の番号: MY_IN_WHITEAREA(0)が白いエリアの中、1が外）
		private static CONDITION m_ClearType;

		// クリア済みか
		public static bool IsCleared { get; set; }

		public static GOAL_STATE State { get; private set; }

		// クリア範囲に触れているクリア対象（HitCheckWallが出し入れする。重なる範囲の数だけ入る）
		private static List<GameObject> m_HitList = new List<GameObject>();

		public static CONDITION GetClearType() {
			return m_ClearType;
		}

		public static void SetClearType(int _type) {
			m_ClearType = (CONDITION)_type;
		}


		/// <summary>
		/// Each scene's check starts clean: not running, no target in range, not cleared, the settings at their defaults.
		/// </summary>
		private void Awake() {
			State = GOAL_STATE.INI;
			m_HitList.Clear();
			IsCleared = false;
			ClearCondition = CONDITION.MY_IN_WHITEAREA;
			ClearTargetType = TARGET_TYPE.CLEAR_TARGET;
			ClearTargetNum = 0;
			CompareSign = COMPARE_SIGN.OR_MORE;
			m_ClearType = CONDITION.MY_IN_WHITEAREA;
		}


		/// <summary>
		/// JSON用に変換
		/// </summary>
		public static Dictionary<string, System.Object> ToJSON() {
			Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
			param.Add("clear_condition",	(long)ClearCondition);
			param.Add("clear_target_type",	(long)ClearTargetType);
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
			if(_data.ContainsKey("clear_target_type"))	{ ClearTargetType	= (TARGET_TYPE)Convert.ToInt32(_data["clear_target_type"]); }
			if(_data.ContainsKey("clear_target_num"))	{ ClearTargetNum	= Convert.ToInt32(_data["clear_target_num"]); }
			if(_data.ContainsKey("compare_sign"))		{ CompareSign		= (COMPARE_SIGN)Convert.ToInt32(_data["compare_sign"]); }
			if(_data.ContainsKey("clear_type"))			{ m_ClearType		= (CONDITION)Convert.ToInt32(_data["clear_type"]); }
		}


		/// <summary>
		/// Empties the hit list and ends the check (retry, back to craft); hides the clear image.
		/// </summary>
		public static void ResetHitList() {
			m_HitList.Clear();
			State = GOAL_STATE.INI;
			ClearImage.SetActive(false);
		}

		public static void StartClearCheck() {
			State = GOAL_STATE.PLAYING;
		}

		/// <summary>
		/// HitCheckWall: a collider came into (or left) a clear range. Kept is the target it belongs to: the part tagged
		/// as clear target, or the drawn object, by the target type.
		/// </summary>
		public static void SetHit(Collider2D _collider, bool _isHit) {
			string targetTag = ( ClearTargetType == TARGET_TYPE.DRAW_OBJECT ) ? Tag.TAG_DRAW_ROOT : Tag.TAG_CLEAR_TARGET;
			for( Transform t = _collider.transform; t != null; t = t.parent ) {
				if( !t.CompareTag(targetTag) ) { continue; }
				if( _isHit ) { m_HitList.Add(t.gameObject); } else { m_HitList.Remove(t.gameObject); }
				return;
			}
		}

		/// <summary>
		/// The conditions that clear on the spot clear as soon as they are met; the "continue" ones show ClearCount while
		/// met (hidden, its count starts again), and its count's end calls GameClear.
		/// </summary>
		private void Update() {
			if( State != GOAL_STATE.PLAYING ) { return; }

			bool isMet = IsMet();
			if( ClearCondition == CONDITION.MY_IN_WHITEAREA_CONTINUE || ClearCondition == CONDITION.LEAVE_CONTINUE ) {
				ClearCount.ViewClearCount(isMet);
			}
			else if( isMet ) {
				GameClear();
			}
		}

		/// <summary>
		/// Counts the targets on the clear side: those touching a clear range (with the range set to the outside of the
		/// white area, those not), the other side for the "leave" conditions. Met with at least one: for drawn objects
		/// any one, for clear targets all of them when the count is 0, else the count or more (or less).
		/// </summary>
		private static bool IsMet() {
			bool isDraw = ( ClearTargetType == TARGET_TYPE.DRAW_OBJECT );
			GameObject[] targets = GameObject.FindGameObjectsWithTag(isDraw ? Tag.TAG_DRAW_ROOT : Tag.TAG_CLEAR_TARGET);
			bool isInside = ( m_ClearType == CONDITION.MY_IN_WHITEAREA ) != ( ClearCondition == CONDITION.LEAVE || ClearCondition == CONDITION.LEAVE_CONTINUE );
			int num = 0;
			foreach( GameObject target in targets ) {
				if( m_HitList.Contains(target) == isInside ) { num++; }
			}

			if( num <= 0 ) { return false; }
			if( isDraw ) { return true; }
			if( ClearTargetNum <= 0 ) { return num >= targets.Length; }
			return ( CompareSign == COMPARE_SIGN.OR_LESS ) ? num <= ClearTargetNum : num >= ClearTargetNum;
		}

		/// <summary>
		/// クリア: marks the craft cleared, runs the scene's clear process and shows the clear image.
		/// </summary>
		public static void GameClear() {
			State = GOAL_STATE.CLEAR;
			IsCleared = true;
			PhysicsPersonalManager.RunProcessCleared();
			ClearImage.SetActive(true);
		}

		/// <summary>
		/// The clear image's animation end: what the scene does after a clear.
		/// </summary>
		public static void ClearedProcess() {
			PhysicsPersonalManager.RunProcessAfterCleared();
		}
	}
}
