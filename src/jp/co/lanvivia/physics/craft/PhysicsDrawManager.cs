/*
 * Turns pointer strokes in physics mode into rigid bodies. A press makes a root under this
 * manager, and each drag point adds a sphere prefab. Points near earlier spheres are skipped, and
 * wide gaps are filled with spheres 0.16 apart. On release or on an obstruction, the root gets a
 * Rigidbody2D with mass equal to its sphere count. Spheres are refused near question-layer
 * colliders, and drags only draw over draw-area colliders. Counters live on the single instance
 * and are read statically. Reset clears them and destroys all strokes.
 */
using UnityEngine;
using UnityEngine.EventSystems;							// イベントシステム使用

namespace jp.co.lanvivia.physics.craft
{

	/// <summary>
	/// ドローモード時制御
	/// </summary>
	public class PhysicsDrawManager : MonoBehaviour , IDragHandler , IPointerDownHandler , IPointerUpHandler
	{

		private const float CIRCLE_POS_Z = -1f;

		/// <summary>
		/// 状態
		/// </summary>
		private enum State
		{
			IDLE,
			DRAW,
			COMPLEMENT,
			UNKNOWN
		}

		/// <summary>
		/// インスタンス
		/// </summary>
		public static PhysicsDrawManager m_Instance;

		/// <summary>
		/// Physics material given to each sphere's collider.
		/// </summary>
		public PhysicsMaterial2D m_DefaultBall;

		/// <summary>
		/// Position of the last sphere placed in the current stroke; set to zero when a new root is
		/// made.
		/// </summary>
		private Vector3 m_LastPos;
		private GameObject m_CreateParent;
		/// <summary>
		/// Last sphere placed or touched in this stroke; gap filling starts from it.
		/// </summary>
		private Transform m_PrevObject;
		/// <summary>
		/// Number of drag points that landed on an existing sphere instead of placing one; only
		/// used for the mass cap.
		/// </summary>
		private int m_AddMass;
		/// <summary>
		/// Spheres of the current stroke, fill-in spheres included; cleared when a new root is
		/// made.
		/// </summary>
		private System.Collections.Generic.List<Transform> m_HistoryList;
		/// <summary>
		/// Count of finalized, non-empty strokes since Awake or Reset.
		/// </summary>
		[SerializeField] private int m_DrawCnt;
		/// <summary>
		/// Sum of the body masses given to those strokes.
		/// </summary>
		[SerializeField] private int m_DrawMass;
		/// <summary>
		/// True from root creation until Update, OnDrag or OnPointerUp clears it. While it is set,
		/// no new root can be made, even after a forced finish.
		/// </summary>
		private bool m_IsCreateRoot;
		private bool m_IsDrawing;
		[SerializeField] private Camera m_GameCamera;
		
		// shared系
		static public int DrawCount { get { return ( m_Instance == null )? 0 : m_Instance.m_DrawCnt; } }
		/// <summary>
		/// Both static counters read 0 while no instance exists.
		/// </summary>
		static public int DrawMass { get { return ( m_Instance == null )? 0 : m_Instance.m_DrawMass; } }
		public bool IsDrawing { get { return m_IsDrawing; } }

		/// <summary>
		/// 累計ドロー数（複数のゲームのドロー数）
		/// ドローはトータルにたまる
		/// </summary>
		[SerializeField] private int m_ToralCount;
		
		/// <summary>
		/// 累計ドロー数（フィールド上のみのドロー数）
		/// ドロー消去、オブジェクトの消滅でカウンタが減算する
		/// </summary>
		[SerializeField] private int m_FieldCount;

		/// <summary>
		/// Spheres made by CreateObject since the last finalize, minus one when a gap fill hits an
		/// obstacle.
		/// </summary>
		private int m_TempCount;

		/// <summary>
		/// True at start and after Reset; the next finished stroke runs
		/// PartsManager.SetRigidBodyParam once and clears it.
		/// </summary>
		private bool m_IsReset = true;
		
		static public int TotalDrawCount { get { return ( m_Instance == null )? 0 : m_Instance.m_ToralCount; } }
		static public int FieldDrawCount { get { return ( m_Instance == null )? 0 : m_Instance.m_FieldCount; } }
		/// <summary>
		/// 生成時処理
		/// </summary>
		private void Awake()
		{
			// The most recently awakened instance wins.
			m_Instance = this;

			m_DrawCnt = 0;
			m_DrawMass = 0;
			m_PrevObject = null;
			m_HistoryList = new System.Collections.Generic.List<Transform>();
			m_IsCreateRoot = false;

			// カメラ設定を取得
			m_GameCamera = Camera.main;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Start()
		{
		}
		
		/// <summary>
		/// 更新処理
		/// </summary>
		private void Update()
		{
			if( !m_IsCreateRoot )
			{
				return;
			}

			// Finalizes a stroke left open once the goal state is no longer PLAYING; it waits
			// while play continues.
			if( GoalManager.State == GoalManager.GOAL_STATE.PLAYING )
			{
				return;
			}
		
			AddRigidComponent();
			m_IsCreateRoot = false;
		}		

		static public void ChangeState( CraftStateManager.PLAY_MODE _mode )
		{
			if( m_Instance == null )
			{
				return;
			}

			// Stroke roots are children of this object, so they are shown only in PHYSICS mode.
			m_Instance.gameObject.SetActive( _mode == CraftStateManager.PLAY_MODE.PHYSICS );
		}

		/// <summary>
		/// ルート生成
		/// ペンツールを押下後にルート生成
		/// </summary>
		/// <param name="_touch">タッチ位置</param>
		private void CreateDrawRoot( Vector3 _touch )
		{
			// ドローのルートが生成されていなかったら
			if( m_CreateParent == null && !m_IsCreateRoot )
			{
				// No stroke may start within 0.2 of a question-layer collider.
				int mask = 1 << LayerMask.NameToLayer( jp.co.lanvivia.physics.craft.define.Layer.QUESTION_LAYER );
				Collider2D obj = Physics2D.OverlapCircle( _touch , 0.2f , mask  );
				if( obj != null )
				{
					return;
				}
				
				m_CreateParent = new GameObject( "DRAW_ROOT" );
				m_CreateParent.tag = jp.co.lanvivia.physics.craft.define.Tag.TAG_DRAW_ROOT;
				// Parenting under the manager lets Reset and ChangeState reach every stroke.
				m_CreateParent.transform.SetParent( transform );
				m_CreateParent.layer = LayerMask.NameToLayer( jp.co.lanvivia.physics.craft.define.Layer.DRAW_AREA_LAYER );
				m_LastPos = Vector3.zero;
				m_AddMass = 0;
				m_HistoryList.Clear();

				m_IsCreateRoot = true;
			}		
		}

		/// <summary>
		/// 線を引く処理
		/// ドラッグで動いた時にの時に、生成されるコライダーで描く
		/// </summary>
		/// <param name="_touch">タッチ位置</param>
		private void DrawLine( Vector3 _touch )
		{
			// Called again after OnPointerDown; the guard inside makes this harmless.
			CreateDrawRoot( _touch );

			// ルートが存在していなかったら
			if( m_CreateParent == null )
			{
				// After a forced finish, the root is null but m_IsCreateRoot stays set. The rest
				// of that drag draws nothing until the pointer is released.
				return;
			}

			// 前回描画位置と今回描画位置が同じ場合
			if( _touch == m_LastPos )
			{
				return;
			}

			// 前回描画位置と今回描画位置の距離が0.1に満たない場合
			if( Vector3.Distance( _touch , m_LastPos ) < 0.1f )
			{
				return;
			}

			// 履歴を参照して描画距離と貯まっているオブジェクトの距離が0.15に満たない場合
			for( int i = 0 , max = m_HistoryList.Count ; i < max ; ++i )
			{
				// 現在地と比較して重なりがある場合
				if( Vector3.Distance( m_HistoryList[i].position , _touch ) < 0.15f )
				{
					// 描画を行わなくても生成したオブジェクトと重なるので
					// 重なった場合の生成オブジェクトをカウント
					m_PrevObject = m_HistoryList[i];
					m_AddMass++;
					return;
				}
			}

			PhysicsMaterial2D mat = m_DefaultBall;
			
			int mask = 1 << LayerMask.NameToLayer( jp.co.lanvivia.physics.craft.define.Layer.QUESTION_LAYER );
			Collider2D obj = Physics2D.OverlapCircle( _touch , 0.22f , mask );
			if( obj != null )
			{
				// Being near an obstacle only skips this point; the stroke stays open.
				m_IsDrawing = false;
				return;
			}

			m_IsDrawing = true;

			// オブジェクト生成
			GameObject add = CreateObject( _touch , mat , Color.white );
			// 生成されなかった場合
			if( add == null )
			{
				// ここで生成を見切る
				AddRigidComponent();
				return;
			}

			// 保存された前オブジェクトとオブジェクト生成位置が0.25よりも遠かったら
			// 補完処理を走らせて、線が途切れるのを防ぐ
			if( m_PrevObject != null && Vector3.Distance( add.transform.position , m_PrevObject.position ) > 0.25f )
			{
				Complement( _touch );
			}

			// 補完に入って、ルートが消されていたら
			// 物理挙動を中断させている為に発生するイレギュラー
			// 次のループが回らないようにする
			if( m_CreateParent == null )
			{
				ReleaseObject( add );
				return;
			}

			// ペンのルートの子として登録
			m_HistoryList.Add( add.transform );
			add.transform.parent = m_CreateParent.transform;
			m_PrevObject = add.transform;
			m_LastPos = _touch;
		}

		/// <summary>
		/// 補完処理
		/// 目的地とマウスの入力位置で補完を起こす
		/// </summary>
		/// <param name="_b">目的地</param>
		private void Complement( Vector3 _b )
		{
			// Steps start from the previous sphere, toward the new touch point.
			Vector3 a = m_PrevObject.position;
			// マウスの入力位置ともう1個前の描画したオブジェクト位置を引いて
			// 目的地へのベクトル取る
			Vector3 vec = _b - m_PrevObject.position;
			vec.Normalize();

			// イレギュラーな処理が起きた時に無限ループに落とさない為のカウンタ
			// 1から始めて、最初の補完オブジェクトが前のオブジェクトに重ならないようにする
			int count = 1;
			Vector3 temp = vec * ( count * 0.16f );
			Vector3 pos = temp + a;
			while( true )
			{
				// 目的地に向かう基準ベクトルに ( カウンタ * 0.16 ) を掛けて前段のオブジェクト位置を足し
				// 0.16ずつ進んだ位置を指す
				pos = vec * ( count * 0.16f ) + a;
				pos.z = CIRCLE_POS_Z;
				int mask = 1 << LayerMask.NameToLayer( jp.co.lanvivia.physics.craft.define.Layer.QUESTION_LAYER );
				// Each fill position is checked against question-layer colliders with the same
				// 0.22 radius as DrawLine.
				Collider2D obj = Physics2D.OverlapCircle( pos , 0.22f , mask );
				if( obj != null )
				{
					// Hitting a puzzle object completes the stroke as it stands rather than
					// drawing through the object. The ball made for _b is released by the caller,
					// so it is not counted.
					m_TempCount--;
					ForceSuspensionDraw();
					break;
				}

				// オブジェクト生成
				PhysicsMaterial2D mat = m_DefaultBall;
				GameObject add = CreateObject( pos , mat , Color.white );
				// 生成出来てなかったら補完を見切る
				if( add == null )
				{
					return;
				}
			
				// 補完オブジェクトを登録
				add.transform.parent = m_CreateParent.transform;

				// 線が繋がったように見えるように、履歴リストへ登録
				m_HistoryList.Add( add.transform );

                count += 1;

                // 仮にポイントが近い範囲ならば補完は不要なので抜ける
                if ( Vector3.Distance( pos , _b ) <= 1.01f )
                {
                    break;
                }

				// 現在地が無限ループにならないように
				if( count >= 150 )
				{
					break;
				}
			}
		}

		/// <summary>
		/// 今描いたドローに剛体を貼る
		/// </summary>
		private void AddRigidComponent()
		{
			// Does nothing when no root is open, so repeated calls from release, drag and Update
			// are harmless.
			if( m_CreateParent == null )
			{
				return;
			}
			m_IsDrawing = false;

			// 生成したオブジェクトが存在していなかったら
			if( m_CreateParent.transform.childCount == 0 )
			{
				// 生成失敗してるし、中途半端に描かれているのを防ぐ為にルート含めて消し去る
				Destroy( m_CreateParent );
				m_AddMass = 0;
				return;
			}

			// ドロー回数加算
			m_DrawCnt++;

			// ドローする前に物理システムを初期化
			if( m_IsReset == true )
			{
				PartsManager.SetRigidBodyParam();
				m_IsReset = false;
			}

			// 今書いたドローに剛体を貼る
			Rigidbody2D body = m_CreateParent.AddComponent<Rigidbody2D>();

			// Mass is the sphere count, fill-in spheres included.
			int mass = m_CreateParent.transform.childCount;
			// 元が100の重さだったら99にして質量を減らす
			// １００まで重くすると引っかかりが出来て動かなく返答があるので
			// 制限を1減らす
			if( mass + m_AddMass >= 100 )
			{
				mass = 99;
			}
			body.mass = mass;
			m_DrawMass += mass;
			body.gravityScale = 1;

			// レイヤーをQUESTIONLayerにしてアイテム同士の衝突判定を無くす
			int layer = LayerMask.NameToLayer( jp.co.lanvivia.physics.craft.define.Layer.QUESTION_LAYER );
			Transform root = m_CreateParent.transform;
			for( int i = 0 , max = root.childCount ; i < max ; ++i )
			{
				Transform child = root.GetChild( i );
				// Finished spheres move to the question layer, so they also block later strokes in
				// the overlap checks.
				child.gameObject.layer = layer;
			}

			// ドローのIDを改めて作る
			DrawObject obj = m_CreateParent.AddComponent<DrawObject>();

			// このドローが消えた時に加算ドロー数を減らす
			obj.DrawCount = m_TempCount;
			
			// 累計ドロー数にこのドローのドロー数を加算
			m_ToralCount += m_TempCount;
			m_FieldCount += m_TempCount;
			m_TempCount = 0;

			// 念のため参照を解除しもう一度生成
			m_CreateParent = null;
			m_PrevObject = null;
		}

		/// <summary>
		/// 強制的にドローの生成を停止
		/// </summary>
		private void ForceSuspensionDraw()
		{
			// 描かれている途中のドローを完成として生成を見切る
			AddRigidComponent();
		}

		/// <summary>
		/// Loads and instantiates the sphere prefab and places it at z = 0, whatever z the caller
		/// passes. It counts the sphere in m_TempCount even if the caller discards it later.
		/// </summary>
		public GameObject CreateObject( Vector3 _pos , PhysicsMaterial2D _material , Color _color )
		{
			// 玉を生成
			GameObject go = Instantiate( Resources.Load( jp.co.lanvivia.physics.craft.define.CraftPrefabPath.SPHERE ) ) as GameObject;
			go.tag = jp.co.lanvivia.physics.craft.define.Tag.TAG_DRAW_SPHERE;
			var spRenderer = go.GetComponent<SpriteRenderer>();
			spRenderer.color = _color;
			var col = go.GetComponent<CircleCollider2D>();
			col.sharedMaterial = _material;
			var tran = col.transform;
			tran.position = new Vector3( _pos.x , _pos.y , 0 );
			tran.rotation = Quaternion.identity;

			m_TempCount++;

			return go;
		}

		/// <summary>
		/// Destroy takes effect at the end of the frame; returns at once on null.
		/// </summary>
		public void ReleaseObject( GameObject _obj )
		{
			if( _obj == null )
			{
				return;
			}

			Destroy( _obj );
			_obj = null;
		}

		/// <summary>
		/// 状態のリセット
		/// </summary>
		static public void Reset()
		{
			// Destroys every child of the manager, which means all finished and open stroke roots,
			// and zeroes the counters. The next finished stroke runs SetRigidBodyParam again.
			if( m_Instance == null )
			{
				return;
			}

			// ドロー状態リセット
			foreach( Transform ob in m_Instance.transform )
			{
				Destroy( ob.gameObject );
			}
			m_Instance.m_DrawCnt = 0;
			m_Instance.m_DrawMass = 0;
			m_Instance.m_ToralCount = 0;
			m_Instance.m_FieldCount = 0;
			m_Instance.m_TempCount = 0;
			m_Instance.m_IsReset = true;
		}

		public void OnPointerDown( PointerEventData _eventData )
		{
			// Presses count only in PHYSICS mode while the goal state is PLAYING.
			if( CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.PHYSICS )
			{
				return;
			}

			// ゴールしてたらブロックする
			if( GoalManager.State != GoalManager.GOAL_STATE.PLAYING )
			{
				return;
			}
			
			// マウスの押下位置をワールド座標に変換
			Vector3 mousePos = m_GameCamera.ScreenToWorldPoint( _eventData.position );
			
			// ドローの親が存在していなかったらルートを生成
			CreateDrawRoot( mousePos );
			
			// ドローの親が存在していたら描き始める
			DrawLine( mousePos );
		}

		/// <summary>
		/// ドラッグ操作時
		/// </summary>
		public void OnDrag( PointerEventData _eventData )
		{
			if( CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.PHYSICS )
			{
				return;
			}

			if( GoalManager.State != GoalManager.GOAL_STATE.PLAYING )
			{
				// If play stops mid-drag, the open stroke is finalized at once.
				if( m_IsCreateRoot )
				{
					AddRigidComponent();
					m_IsCreateRoot = false;
				}
				return;
			}

			Vector2 mousePos = Camera.main.ScreenToWorldPoint( _eventData.position );
			int mask = 1 << LayerMask.NameToLayer( jp.co.lanvivia.physics.craft.define.Layer.DRAW_AREA_LAYER );
			// Drag points count only over a draw-area collider; elsewhere they are ignored and the
			// stroke stays open.
			Collider2D obj = Physics2D.OverlapPoint( mousePos , mask );
			
			if( obj )
			{
				DrawLine( mousePos );
			}
		}
		
		public void OnPointerUp( PointerEventData _eventData )
		{
			if( CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.PHYSICS )
			{
				return;
			}

			// Finalizes in PHYSICS mode whatever the goal state is. Clearing the flag lets the
			// next press start a new root.
			AddRigidComponent();
			m_IsCreateRoot = false;
		}

		static public void AddObjectCount( int _add )
		{
			if( m_Instance == null )
			{
				return;
			}
			// Changes only the field counter; the total is left as it is.
			m_Instance.m_FieldCount += _add;
		}
		
		static public SpriteRenderer[] GetSphereRendererList()
		{
			if( m_Instance == null )
			{
				return null;
			}
			
			// Every SpriteRenderer under the manager, so the spheres of all strokes; null with no
			// instance.
			return m_Instance.GetComponentsInChildren<SpriteRenderer>();
		}
	}
}
