using System.Collections.Generic;
using UnityEngine;
using jp.co.lanvivia.physics.craft.define;

namespace jp.co.lanvivia.physics.craft
{
	/// <summary>
	/// 配置パーツの本体と物理設定（CraftPartsの基底）
	/// </summary>
	public class PhysicsParts : MonoBehaviour
	{
		/// <summary>
		/// Every field is serialized so that an Instantiate copy of a part keeps its settings.
		/// </summary>
		[SerializeField]
		protected GameObject m_PrefabParts;
		[SerializeField]
		protected List<GameObject> m_GroupList = new List<GameObject>();
		[SerializeField]
		protected Vector2 m_HingeAnchor;
		[SerializeField]
		protected bool m_IsKinematic;
		[SerializeField]
		protected TextMesh m_Text;
		[SerializeField]
		Rigidbody2D m_Rigidbody;
		[SerializeField]
		string m_Uuid = string.Empty;
		[SerializeField]
		float m_Weight = 1.0f;
		[SerializeField]
		float m_GravityScale = 1.0f;
		[SerializeField]
		bool m_IsHinge;
		[SerializeField]
		bool m_IsReversalX;
		[SerializeField]
		bool m_IsReversalY;
		[SerializeField]
		string m_TextMessage = string.Empty;

		//	クリア対象パーツの色
		static readonly Color TARGET_COLOR = new Color( 1.0f, 0.5f, 0.5f, 1.0f );

		//	パーツ本体（プレハブから生成したもの）
		public GameObject PrefabParts
		{
			get { return m_PrefabParts; }
			set { m_PrefabParts = value; }
		}
		//	グループの子パーツ
		public List<GameObject> GroupList
		{
			get { return m_GroupList; }
			set { m_GroupList = value; }
		}
		public Rigidbody2D PartsRigidbody
		{
			get { return m_Rigidbody; }
			set { m_Rigidbody = value; }
		}
		public string Uuid
		{
			get { return m_Uuid; }
			set { m_Uuid = value; }
		}
		public float Weight
		{
			get { return m_Weight; }
			set { m_Weight = value; }
		}
		public float GravityScale
		{
			get { return m_GravityScale; }
			set { m_GravityScale = value; }
		}
		public bool IsKinematic
		{
			get { return m_IsKinematic; }
			set { m_IsKinematic = value; }
		}
		public bool IsHinge
		{
			get { return m_IsHinge; }
			set { m_IsHinge = value; }
		}
		//	ヒンジ軸（パーツのローカル座標）
		public Vector2 HingeAnchor
		{
			get { return m_HingeAnchor; }
			set { m_HingeAnchor = value; }
		}
		public bool IsReversalX
		{
			get { return m_IsReversalX; }
		}
		public bool IsReversalY
		{
			get { return m_IsReversalY; }
		}
		/// <summary>
		/// Setting it also sets the text of the TextMesh once GetTextComponent has found it.
		/// </summary>
		public string TextMessage
		{
			get { return m_TextMessage; }
			set
			{
				m_TextMessage = value;
				if( m_Text != null )
				{
					m_Text.text = value;
				}
			}
		}
		/// <summary>
		/// A part starts with a rigidbody. A group member moves with its group's body, so a copy of one (a group copied
		/// for play or duplicated) keeps none of its own.
		/// </summary>
		void Awake()
		{
			if( transform.parent != null && transform.parent.CompareTag(Tag.TAG_GROUP) )
			{
				Destroy( GetComponent<Rigidbody2D>() );
				return ;
			}
			AddRigidbody();
		}
		/// <summary>
		/// 配置データをパーツに設定
		/// </summary>
		/// <param name="_body">パーツ本体（グループ等ではnull）</param>
		/// <param name="_dp">配置データ</param>
		public void Settings( GameObject _body, DeployParts _dp )
		{
			m_PrefabParts = _body;
			m_Uuid = _dp.Uuid;
			tag = _dp.PartsTag;
			m_TextMessage = _dp.TextMessage;
			m_Weight = _dp.Weight;
			m_GravityScale = _dp.GravityScale;
			m_IsKinematic = _dp.IsKinematic;
			m_IsHinge = _dp.IsHinge;
			m_HingeAnchor = _dp.CenterPoint;
			UpdateReversal( _dp.IsReversalX, _dp.IsReversalY );
			AddRigidbody();
		}
		/// <summary>
		/// タグに合わせて本体の色を変更（通常パーツとクリア対象のみ）
		/// </summary>
		public void ChangeColor()
		{
			if( m_PrefabParts == null )
			{
				return ;
			}
			if( ! CompareTag(Tag.TAG_PARTS) && ! CompareTag(Tag.TAG_CLEAR_TARGET) )
			{
				return ;
			}
			SpriteRenderer sr = m_PrefabParts.GetComponent<SpriteRenderer>();
			if( sr != null )
			{
				sr.color = CompareTag(Tag.TAG_CLEAR_TARGET) ? TARGET_COLOR : Color.white;
			}
		}
		/// <summary>
		/// テキストパーツのTextMeshを取得して文字を設定
		/// </summary>
		public void GetTextComponent( string _message )
		{
			m_Text = GetComponentInChildren<TextMesh>();
			TextMessage = _message;
		}
		public void AddRigidbody()
		{
			if( m_Rigidbody == null )
			{
				m_Rigidbody = gameObject.AddComponent<Rigidbody2D>();
			}
		}
		public void RemoveRigidbody()
		{
			if( m_Rigidbody == null )
			{
				return ;
			}
			Destroy( m_Rigidbody );
			m_Rigidbody = null;
		}
		/// <summary>
		/// 物理パラメータをRigidbody2Dに反映（Rigidbody2Dの無いグループの子は何もしない）
		/// </summary>
		public void SetRigidBodyParam()
		{
			if( m_Rigidbody == null )
			{
				return ;
			}
			m_Rigidbody.isKinematic = m_IsKinematic;
			m_Rigidbody.mass = m_Weight;
			m_Rigidbody.gravityScale = m_GravityScale;
		}
		/// <summary>
		/// Joins the part at its hinge anchor to a new kinematic body placed beside it under the
		/// same parent; the part's own body is dynamic, so it turns about that anchor.
		/// TempPhysicsReturnCraft destroys that body with the joint.
		/// </summary>
		public void AddHingeAxis()
		{
			if( ! m_IsHinge || m_Rigidbody == null )
			{
				return ;
			}
			GameObject axis = new GameObject( "HingeAxis" );
			axis.transform.SetParent( transform );
			axis.transform.localPosition = m_HingeAnchor;
			axis.transform.SetParent( transform.parent );
			Rigidbody2D axisBody = axis.AddComponent<Rigidbody2D>();
			axisBody.isKinematic = true;
			m_Rigidbody.isKinematic = false;
			HingeJoint2D joint = gameObject.AddComponent<HingeJoint2D>();
			joint.anchor = m_HingeAnchor;
			joint.connectedBody = axisBody;
		}
		/// <summary>
		/// 物理グループの初期化（子のRigidbody2Dを外してグループで動かす）
		/// </summary>
		public void InitPhysicsGroup()
		{
			foreach( GameObject obj in m_GroupList )
			{
				PhysicsParts parts = obj.GetComponent<PhysicsParts>();
				if( parts == null )
				{
					continue;
				}
				parts.RemoveRigidbody();
			}
		}
		/// <summary>
		/// Builds the deploy data from the current state. A member of a temporary group records its
		/// place relative to the parts root, as it will stand once the group is released.
		/// </summary>
		public DeployParts GetDeployData()
		{
			DeployParts dp = new DeployParts();
			dp.ObjectName = name;
			dp.Uuid = m_Uuid;
			dp.PartsTag = tag;
			dp.TextMessage = m_TextMessage;
			if( transform.parent != null && transform.parent.CompareTag(Tag.TAG_GROUP_TEMP) )
			{
				dp.Position = transform.position - PartsManager.GetTransform().position;
				dp.Rotation = transform.rotation.eulerAngles;
			}
			else
			{
				dp.Position = transform.localPosition;
				dp.Rotation = transform.localRotation.eulerAngles;
			}
			dp.Scale = transform.localScale;
			dp.CenterPoint = m_HingeAnchor;
			dp.IsKinematic = m_IsKinematic;
			dp.IsHinge = m_IsHinge;
			dp.IsReversalX = m_IsReversalX;
			dp.IsReversalY = m_IsReversalY;
			dp.Weight = m_Weight;
			dp.GravityScale = m_GravityScale;
			foreach( GameObject obj in m_GroupList )
			{
				PhysicsParts parts = obj.GetComponent<PhysicsParts>();
				if( parts != null )
				{
					dp.GroupList.Add( parts.GetDeployData() );
				}
			}
			return dp;
		}
		/// <summary>
		/// A temporary group gives the data of each member; any other part gives its own.
		/// </summary>
		public List<DeployParts> GetDeployDataList()
		{
			if( CompareTag(Tag.TAG_GROUP_TEMP) )
			{
				return GetDeployData().GroupList;
			}
			return new List<DeployParts> { GetDeployData() };
		}
		/// <summary>
		/// クリアレンジの表示切り替え（CraftPartsが枠を切り替える。本体側は何もしない）
		/// </summary>
		protected virtual void UseClearRange( bool _flag )
		{
		}
		/// <summary>
		/// Flips the body by turning it 180 degrees about Y (X reversal) and X (Y reversal).
		/// </summary>
		/// <returns><c>true</c> if either flag changed.</returns>
		public virtual bool UpdateReversal( bool _reversalX, bool _reversalY )
		{
			if( m_IsReversalX == _reversalX && m_IsReversalY == _reversalY )
			{
				return false;
			}
			m_IsReversalX = _reversalX;
			m_IsReversalY = _reversalY;
			if( m_PrefabParts != null )
			{
				m_PrefabParts.transform.localRotation = Quaternion.Euler( _reversalY ? 180.0f : 0.0f, _reversalX ? 180.0f : 0.0f, 0.0f );
			}
			return true;
		}
	}
}
