/*
 * Reports every 2D trigger enter and exit on this object's collider to GoalManager.SetHit, which
 * keeps the target the collider belongs to.
 */
using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
	/// <summary>
	/// クリア範囲（白いエリア）の当たり判定の設定
	/// </summary>
	public class HitCheckWall : MonoBehaviour {

		// 範囲の中に入ってクリアか（falseは外）
		[SerializeField]
		private bool m_IsClearInRange;

		// クリア判定に使うか
		[SerializeField]
		private bool m_IsClear;

		public void SelectClearInRange(bool _flag) {
			m_IsClearInRange = _flag;
		}

		public void SelectClear(bool _flag) {
			m_IsClear = _flag;
		}

		// 範囲に触れた・離れた物体をGoalManagerに知らせる
		private void OnTriggerEnter2D(Collider2D _collider) {
			GoalManager.SetHit(_collider, true);
		}

		private void OnTriggerExit2D(Collider2D _collider) {
			// An exit removes one entry, matching one earlier enter.
			GoalManager.SetHit(_collider, false);
		}
	}
}
