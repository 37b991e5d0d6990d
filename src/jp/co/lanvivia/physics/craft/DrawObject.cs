using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
	/// <summary>
	/// 書いた線の制御クラス
	/// </summary>
	public class DrawObject : MonoBehaviour {

		// 重ねて書いた数
		private int m_DrawCount = 0;
		public int DrawCount{
			get{ return m_DrawCount; }
			set{ m_DrawCount = value; }
		}

		/// <summary>
        /// この図形で生成されるべきオブジェクトの数を返す
        /// </summary>
        public int ObjectMass
        {
			// Capped at 99, for example a draw count of 150 gives 99.
			get{ return m_DrawCount <= 99 ? m_DrawCount : 99; }
        }


		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
			CheckFallLimit();
		}
		

		/// <summary>
		/// フィールド外侵入時の消滅処理
		/// </summary>
		private void CheckFallLimit(){
			// Removal only happens in PHYSICS mode, so shapes off the field stay while drawing.
			if(CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.PHYSICS){ return; }

			// 消滅判定
			if(!IsFieldOut()){ return; }

			// 画面表示用のコンポーネント取得
			SpriteRenderer [] spriteList = GetComponentsInChildren<SpriteRenderer>();

			// 見えている場合は消さない
			foreach(SpriteRenderer sprite in spriteList){
				// A shape still seen by any camera is kept even outside the bounds, and is checked
				// again next frame.
				if(sprite.isVisible){ return; }
			}
			// 削除
			//成果物の総描画数から減算
			PhysicsDrawManager.AddObjectCount(-m_DrawCount);
			Destroy(this.gameObject);
		}
	
		// フィールドから消失したか
		private bool IsFieldOut(){
			// フィールド外に落下
			if(this.transform.position.y > 50){ return true; }
			// The field is the box x in [-25, 25], y in [-50, 50]; leaving it on any side counts
			// as out.
			if(this.transform.position.y < -50){ return true; }

			// 左右
			if(this.transform.position.x > 25){ return true; }
			if(this.transform.position.x < -25){ return true; }

			return false;
		}
	}
}
