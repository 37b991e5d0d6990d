/*
 * Builds and maintains the outline frame and the trigger collider used to pick a placed part, and
 * gathers parts into temporary or permanent groups. Each CraftDataInit overload builds a LineFrame
 * child from a collider, a sprite or bounds, and CreateSelectCollider then copies that frame's
 * corner points into a PolygonCollider2D child carrying a PartsTouchEvent. Group setup collects
 * the members' world-space frame corners into one bounding rectangle, centres this object's frame
 * on it and reparents the members under this object. The select collider holds a copy of the frame
 * path, so code that refits the frame must re-copy it, as UpDateFrameToBounds does.
 */
using System;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using UnityEngine;
using UnityEngine.UI;
using jp.co.lanvivia.physics.craft.define;
/// <summary>
/// 生成物の切り替え
/// </summary>
public class CraftParts : PhysicsParts
{
	/// <summary>
	/// Name of the selection child; ReplicateInit finds the child of a copied object by this name,
	/// so creation and lookup must use the same value.
	/// </summary>
	private const string SELECT_NAME = "SelectCollider";

	[SerializeField]
	LineFrame m_LineFrame;
	[SerializeField]
	PolygonCollider2D m_SelectCollier;
	[SerializeField]
	int m_AreaSize;

	//	作成した選択用のコライダ
	public PolygonCollider2D SelectCollider
	{
		get
		{
			return m_SelectCollier;
		}
	}
	//	面積のサイズ
	public int AreaSize
	{
		get
		{
			return m_AreaSize;
		}
	}
	/// <summary>
	/// 生成物のコントローラー初期化
	/// </summary>
	/// <param name="_c2d"></param>
	public void CraftDataInit( Collider2D _c2d )
	{
		// A null collider builds no frame, and CreateSelectCollider then returns early, so no
		// select collider is made either.
		GetFrameToCollider2D( _c2d );
		CreateSelectCollider();
		PartsRigidbody.isKinematic = true;
	}
	/// <summary>
	/// 生成物のコントローラー初期化
	/// </summary>
	/// <param name="_sprite"></param>
	/// <param name="_scale"></param>
	public void CraftDataInit( Sprite _sprite, Vector3 _scale )
	{
		GetFrameToSprite( _sprite, _scale );
		m_LineFrame.SetHingeAxis( IsHinge, m_HingeAnchor );
		CreateSelectCollider();
		// Only a part created directly under the manager's transform keeps a rigidbody, made
		// kinematic; a part created under any other parent loses its rigidbody.
		if( transform.parent == PartsManager.GetTransform() )
		{
			PartsRigidbody.isKinematic = true;
		}
		else
		{
			RemoveRigidbody();
		}
	}
	/// <summary>
	/// 生成物のコントローラー初期化
	/// </summary>
	/// <param name="_bounds"></param>
	public void CraftDataInit( Bounds _bounds )
	{
		GetFrameToBounds( _bounds );
		CreateSelectCollider();
		PartsRigidbody.isKinematic = true;
	}
	/// <summary>
	/// 複製された後に実行
	/// </summary>
	public void ReplicateInit()
	{
		// A copy starts with its outline in the unselected colour.
		m_LineFrame.ChangeLineColor( false );
		// Re-binds the field to this object's own selection child, found by name.
		Transform child = transform.FindChild( SELECT_NAME );
		m_SelectCollier = child.GetComponent<PolygonCollider2D>();

		// Renames every group member, nested groups included, from one new unique base with a
		// running index.
		RenameGroupParts( PartsManager.CreateUniqueName(), 0, m_GroupList );

		// For groups only the root PartsRigidbody survives; every other Rigidbody2D in the
		// hierarchy is destroyed.
		if ( CompareTag(Tag.TAG_GROUP) || CompareTag(Tag.TAG_GROUP_TEMP) )
		{
			Rigidbody2D[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody2D>();
			for( int i = 0; i < rigidbodies.Length; ++i )
			{
				if( rigidbodies[i] == PartsRigidbody )
				{
					continue;
				}
				Destroy( rigidbodies[i] );
			}
		}
	}
	/// <summary>
	/// グループパーツなら子供の名前を変更
	/// </summary>
	/// <param name="_base"></param>
	int RenameGroupParts( string _base, int _index, List<GameObject> _list )
	{
		foreach (var child in _list)
		{
			string name = _base;
			if( child.CompareTag(Tag.TAG_CLEAR_RANGE) )
			{
				name += NameTag.NAME_CLEAR_RANGE;
			}
			if( child.CompareTag(Tag.TAG_NOT_DRAW) )
			{
				name += NameTag.NAME_NOT_DRAW;
			}
			// Tag suffixes go between the base and the underscore, so a clear-range member at
			// index 2 becomes base plus its suffix plus "_2".
			child.name = name + "_" + _index;
			_index++;
			CraftParts parts = child.GetComponent<CraftParts>();
			if( parts == null )
			{
				continue;
			}
			if( parts.GroupList != null &&
			    parts.GroupList.Count > 0 )
			{
				_index = RenameGroupParts( _base, _index, parts.GroupList );
			}
		}
		return _index;
	}
	/// <summary>
	/// コライダーからLineFrameの再作成と作成
	/// </summary>
	void GetFrameToCollider2D( Collider2D _c2d )
	{
		if( _c2d == null )
		{
			return ;
		}
		// Each call adds another "Frame" child; an earlier frame object is not removed here.
		GameObject frame = CreateChild( "Frame", transform );
		m_LineFrame = frame.AddComponent<LineFrame>();
		m_LineFrame.SetFramePos( _c2d.bounds.extents.x, _c2d.bounds.extents.y );
		m_LineFrame.CreateLine( transform.localScale );
	}
	/// <summary>
	/// スプライトからLineFrameの再作成と作成
	/// </summary>
	void GetFrameToSprite( Sprite _sprite, Vector3 _scale )
	{
		if( _sprite == null )
		{
			return ;
		}
		GameObject frame = CreateChild( "Frame", transform );
		m_LineFrame = frame.AddComponent<LineFrame>();
		Bounds bound = _sprite.bounds;
		float x, y;
		// Sprite size times the given scale is the full width and height; halving gives
		// half-extents. Example: a 2×1 sprite with scale (3,2) gives half-extents 3 and 1 around
		// the sprite's centre.
		x = bound.size.x * _scale.x;
		y = bound.size.y * _scale.y;
		m_LineFrame.SetFramePos( bound.center, x / 2.0f, y / 2.0f );
		m_LineFrame.CreateLine( transform.localScale );
		// The frame copies the prefab's local rotation, as UpdateReversal does after a flip, so
		// the outline matches the prefab's orientation.
		m_LineFrame.transform.localRotation = m_PrefabParts.transform.localRotation;
	}
	/// <summary>
	/// Bounds構造体からLineFrameの再作成と作成
	/// </summary>
	/// <param name="bounds">Bounds構造体</param>
	void GetFrameToBounds( Bounds bounds )
	{
		GameObject frame = CreateChild( "Frame", transform );
		m_LineFrame = frame.AddComponent<LineFrame>();
		m_LineFrame.SetFramePos( bounds.extents.x, bounds.extents.y );
		m_LineFrame.CreateLine( transform.localScale );
	}
	/// <summary>
	/// LineFrameの再作成と作成
	/// </summary>
	public void UpDateFrameToBounds()
	{
		MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
		if( renderer == null )
		{
			return ;
		}
		// Without a frame, one is built from the renderer bounds as they are, with no rotation or
		// scale reset and no collider update.
		if( m_LineFrame == null )
		{
			GetFrameToBounds( renderer.bounds );
			return ;
		}
		// Rotation and scale are reset for the measurement because renderer.bounds is a
		// world-space axis-aligned box; a rotated or scaled part would otherwise report a larger
		// or scaled box. Both are restored at the end.
		Quaternion tempQ = transform.localRotation;
		Vector3 tempV = transform.localScale;
		transform.localRotation = Quaternion.Euler( Vector3.zero );
		transform.localScale = Vector3.one;
		m_LineFrame.SetFramePos( Vector2.zero, renderer.bounds.extents.x, renderer.bounds.extents.y );
		// The saved scale is passed because the transform's own scale is one at this point.
		m_LineFrame.CreateLine( tempV  );
		UpDateSelectCollider();
		transform.localRotation = tempQ;
		transform.localScale = tempV;
	}
	/// <summary>
	/// LineのUVUpdate
	/// </summary>
	public void UpDateFrameLine()
	{
		if( m_LineFrame == null )
		{
			return ;
		}
		// Rebuilds only the line for the current scale; the select collider path is left as it is.
		m_LineFrame.CreateLine( transform.localScale );
	}
	/// <summary>
	/// 選択用のコライダーを作成
	/// </summary>
	void CreateSelectCollider()
	{
		if( m_LineFrame == null )
		{
			return ;
		}
		// A second call refreshes the existing collider's path instead of adding another selection
		// child.
		if( m_SelectCollier != null )
		{
			UpDateSelectCollider();
			return ;
		}
		// The part's own colliders are switched off: the text's collider for text objects,
		// otherwise every collider under the prefab instance.
		if( gameObject.CompareTag(Tag.TAG_TEXT_OBJECT) )
		{
			Collider2D c2d = m_Text.GetComponent<Collider2D>();
			c2d.enabled = false;
		}
		else if( m_PrefabParts != null )
		{
			Collider2D[] col2Ds = m_PrefabParts.GetComponentsInChildren<Collider2D>();
			if( col2Ds != null )
			{
				foreach( Collider2D col2D in col2Ds )
				{
					col2D.enabled = false;
				}
			}
		}
		GameObject child = CreateChild( SELECT_NAME, transform );
		child.transform.localPosition = Vector3.zero;
		PolygonCollider2D collider = child.AddComponent<PolygonCollider2D>();
		// Path 0 becomes the frame's corner points, so the pick area matches the outline.
		collider.SetPath( 0, m_LineFrame.FramePos );
		m_SelectCollier = collider;
		m_SelectCollier.isTrigger = true;
		PartsTouchEvent touch = child.AddComponent<PartsTouchEvent>();
		// Back-reference the touch handler uses to select and drag this part.
		touch.m_CraftParts = this;
	}
	/// <summary>
	/// 選択用のコライダーを更新
	/// </summary>
	void UpDateSelectCollider()
	{
		if( m_SelectCollier == null )
		{
			return ;
		}
		if( m_LineFrame == null )
		{
			return ;
		}
		m_SelectCollier.SetPath( 0, m_LineFrame.FramePos );
	}
	/// <summary>
	/// 子供を作成
	/// </summary>
	/// <returns>子供オブジェクト</returns>
	/// <param name="_name">オブジェクトの初期名</param>
	public static GameObject CreateChild( string _name, Transform _parant )
	{
		GameObject child = new GameObject( _name );
		child.transform.SetParent( _parant );
		child.transform.localScale = Vector3.one;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.Euler( Vector3.zero );
		// Every child created here goes to the layer named by Layer.QUESTION_LAYER.
		child.layer = LayerMask.NameToLayer( Layer.QUESTION_LAYER );
		return child;
	}
	/// <summary>
	/// 選択状態にする
	/// </summary>
	public void Select()
	{
		m_LineFrame.ChangeLineColor( true );
	}
	public void MultipleSelect()
	{
		m_LineFrame.ChangeLineColor( true );
	}
	/// <summary>
	/// 選択状態を解除する
	/// </summary>
	public void ReleaseSelect()
	{
		// For a temporary group, the members get their select colliders back and return under the
		// manager's transform with kinematic rigidbodies, and then this group object is destroyed.
		m_LineFrame.ChangeLineColor( false );
		//	仮登録のグループなら解除する
		if( ! CompareTag(Tag.TAG_GROUP_TEMP) )
		{
			return ;
		}
		foreach( GameObject item in GroupList )
		{
			CraftParts parts = item.GetComponent<CraftParts>();
			// A member without CraftParts is skipped, and the members after it are still returned.
			if( parts == null )
			{
				continue ;
			}
			parts.UseSelectCollider( true, false );
			parts.m_LineFrame.ChangeLineColor( false );
			parts.transform.SetParent( PartsManager.GetTransform() );
			parts.AddRigidbody();
			parts.PartsRigidbody.isKinematic = true;
		}
		GroupList.Clear();
		Destroy( gameObject );
	}
	/// <summary>
	/// LineFrameのヒンジ設定
	/// </summary>
	public void SetHingeAxis( bool _flag )
	{
		m_LineFrame.SetHingeAxis( _flag, m_HingeAnchor );
	}
	/// <summary>
	/// 面積のサイズを求める
	/// </summary>
	public void UpDateAreaSize()
	{
		// FRAME_RT is taken as the top-right corner relative to a centred frame, so doubling gives
		// the full width and height. Example: corner (0.5, 0.25) with scale (2, 1) gives w=2,
		// h=0.5, and area 1 is stored as 1000.
		float w = m_LineFrame.FramePos[LineFrame.FRAME_RT].x * 2.0f * transform.localScale.x;
		float h = m_LineFrame.FramePos[LineFrame.FRAME_RT].y * 2.0f * transform.localScale.y;
		m_AreaSize = Mathf.FloorToInt( w * h * 1000 );
	}
	/// <summary>
	/// 選択用のコライダーの切り替え
	/// </summary>
	/// <param name="_isFrameView">枠表示状態にするか</param>
	public void UseSelectCollider( bool _flag, bool _isFrameView = false )
	{
		m_SelectCollier.enabled = _flag;
		// Enabling always shows the frame; disabling shows it only when _isFrameView is true.
		m_LineFrame.SetActive( _flag ? true : _isFrameView );
	}
	/// <summary>
	/// グループの仮登録の初期化
	/// </summary>
	/// <param name="_list">新規登録用リスト</param>
	public void InitGroupTemp( List<GameObject> _list = null )
	{
		gameObject.tag = Tag.TAG_GROUP_TEMP;
		PartsRigidbody.isKinematic = true;

		// A given list replaces the members; without one, existing members first go back under the
		// manager's transform, so their frames are measured outside this group.
		if( _list != null )
		{
			m_GroupList.Clear();
			m_GroupList.AddRange( _list );
		}
		else
		{
			foreach( GameObject item in m_GroupList )
			{
				item.transform.SetParent( PartsManager.GetTransform() );
			}
		}
		// With a zero offset the returned value is the world centre of the members' bounding
		// rectangle; the group moves there before members are reparented, and SetParent keeps
		// their world positions.
		Vector2 pos = SetGroupFrame( m_GroupList, Vector3.zero );
		transform.position = pos;
		float weight = 0;
		bool isKinematic = false;
		foreach( GameObject obj in m_GroupList )
		{
			CraftParts parts = obj.GetComponent<CraftParts>();
			if( parts == null )
			{
				continue;
			}
			parts.transform.SetParent( transform );
			float posZ = 0;
			// Local z offsets: clear-range members 0.1, not-draw members 0.2, all others 0.
			if( parts.CompareTag(Tag.TAG_CLEAR_RANGE) )
			{
				posZ = 0.1f;
			}
			else if( parts.CompareTag(Tag.TAG_NOT_DRAW) )
			{
				posZ = 0.2f;
			}
			parts.transform.localPosition = new Vector3( parts.transform.localPosition.x, parts.transform.localPosition.y, posZ );
			// Members stop taking touches but keep a visible frame.
			parts.UseSelectCollider( false, true );
			weight += parts.Weight;
			if( parts.IsKinematic )
			{
				isKinematic = true;
			}
		}
		// The group weighs the sum of its members and is kinematic if any member is.
		Weight = weight;
		m_IsKinematic = isKinematic;
		m_LineFrame.CreateLine( transform.localScale );
		CreateSelectCollider();
	}
	/// <summary>
	/// グループパーツの初期化
	/// </summary>
	public void InitCraftGroup()
	{
		gameObject.tag = Tag.TAG_GROUP;
		PartsRigidbody.isKinematic = true;

		// The current position is the offset, so the frame is built relative to where the group
		// already is and the group is not moved.
		SetGroupFrame( m_GroupList, transform.position );
		foreach( GameObject obj in m_GroupList )
		{
			CraftParts parts = obj.GetComponent<CraftParts>();
			if( parts == null )
			{
				continue;
			}
			parts.transform.SetParent( transform );
			float posZ = 0;
			if( parts.CompareTag(Tag.TAG_CLEAR_RANGE) )
			{
				posZ = 0.1f;
			}
			else if( parts.CompareTag(Tag.TAG_NOT_DRAW) )
			{
				posZ = 0.2f;
			}
			parts.transform.localPosition = new Vector3( parts.transform.localPosition.x, parts.transform.localPosition.y, posZ );
			// Unlike a temporary group, members here lose their frames from view and their
			// rigidbodies.
			parts.UseSelectCollider( false, false );
			parts.RemoveRigidbody();
		}
		m_LineFrame.CreateLine( transform.localScale );
		SetHingeAxis( IsHinge );
		CreateSelectCollider();
	}
	/// <summary>
	/// グループの枠を作成して設定
	/// </summary>
	/// <param name="_list">新規作成パーツリスト</param>
	/// <param name="_pos">初期座標</param>
	Vector2 SetGroupFrame( List<GameObject> _list, Vector3 _pos )
	{
		// An existing frame is reused; only a missing one is created.
		if( m_LineFrame == null )
		{
			GameObject frame = CreateChild( "Frame", transform );
			m_LineFrame = frame.AddComponent<LineFrame>();
		}
		List<Vector3> posList = new List<Vector3>();
		foreach( GameObject item in _list )
		{
			if( item == null )
			{
				continue;
			}
			CraftParts cp = item.GetComponent<CraftParts>();
			if( cp == null )
			{
				continue;
			}
			posList.AddRange( cp.m_LineFrame.GetFrameWorldPos() );
		}
		Vector3 topLeft, topRight, downLeft, downRight;
		// If no member has CraftParts, posList is empty and indexing it throws.
		topLeft = topRight = downLeft = downRight = posList[0];
		// One pass over all corners yields the overall minimum and maximum x and y, from which all
		// four corners are built.
		foreach( Vector3 pos in posList )
		{
			topLeft.x = Mathf.Min(topLeft.x, pos.x);
			topLeft.y = Mathf.Max(topLeft.y, pos.y);

			downLeft.x = Mathf.Min(downLeft.x, pos.x);
			downLeft.y = Mathf.Min(downLeft.y, pos.y);

			downRight.x = Mathf.Max(downRight.x, pos.x);
			downRight.y = Mathf.Min(downRight.y, pos.y);

			topRight.x = Mathf.Max(topRight.x, pos.x);
			topRight.y = Mathf.Max(topRight.y, pos.y);
		}
		topLeft -= _pos;
		topRight -= _pos;
		downLeft -= _pos;
		downRight -= _pos;

		// Example: members spanning x -1..3 and y 0..2 with a zero offset give centre (1,1) and
		// corners (-2,1), (2,1), (-2,-1), (2,-1).
		float rectCenterX = downLeft.x + ( topRight.x - downLeft.x ) / 2.0f;
		float rectCenterY = downLeft.y + ( topRight.y - downLeft.y ) / 2.0f;
		topLeft -= new Vector3( rectCenterX, rectCenterY );
		topRight -= new Vector3( rectCenterX, rectCenterY );
		downLeft -= new Vector3( rectCenterX, rectCenterY );
		downRight -= new Vector3( rectCenterX, rectCenterY );
		m_LineFrame.SetFramePos( LineFrame.FRAME_LT, topLeft );
		m_LineFrame.SetFramePos( LineFrame.FRAME_LB, downLeft );
		m_LineFrame.SetFramePos( LineFrame.FRAME_RB, downRight );
		m_LineFrame.SetFramePos( LineFrame.FRAME_RT, topRight );
		return new Vector2( rectCenterX, rectCenterY );
	}
	/// <summary>
	/// 配置データからパーツを配置
	/// </summary>
	/// <param name="_dp">DeployParts.</param>
	public void SetDeployData( DeployParts _dp )
	{
		transform.localPosition = _dp.Position;
		transform.localRotation = Quaternion.Euler( _dp.Rotation );
		transform.localScale = _dp.Scale;

		IsKinematic = _dp.IsKinematic;
		Weight = _dp.Weight;
		GravityScale = _dp.GravityScale;
		UpdateReversal( _dp.IsReversalX, _dp.IsReversalY );

		IsHinge = _dp.IsHinge;
		HingeAnchor = _dp.CenterPoint;
		// Uses m_LineFrame directly, so a frame must already exist.
		m_LineFrame.SetHingeAxis( IsHinge, HingeAnchor );
		TextMessage = _dp.TextMessage;
		// The tag is set before ChangeColor and before the text check that relies on it.
		tag = _dp.PartsTag;
		ChangeColor();
		if( tag.Equals(Tag.TAG_TEXT_OBJECT) )
		{
			// Text objects refit their frame and select collider to the rendered text's size.
			UpDateFrameToBounds();
		}
	}
	/// <summary>
	/// クリアレンジのスプライト表示を切り替え
	/// </summary>
	/// <param name="_flag">表示フラグ</param>
	protected override void UseClearRange( bool _flag )
	{
		base.UseClearRange( _flag );
		if( ! CompareTag(Tag.TAG_CLEAR_RANGE) )
		{
			return ;
		}
		// While the select collider is disabled, for example inside a group, the frame's
		// visibility is left as it is.
		if(! m_SelectCollier.enabled )
		{
			return ;
		}
		m_LineFrame.SetActive( _flag );
	}
	/// <summary>
	/// 反転データの更新
	/// </summary>
	/// <returns><c>true</c>, if reversal was updated, <c>false</c> otherwise.</returns>
	/// <param name="_reversalX">反転X座標.</param>
	/// <param name="_reversalY">反転Y座標.</param>
	public override bool UpdateReversal( bool _reversalX, bool _reversalY )
	{
		// The frame rotation is re-synced only when the base reports a change; text objects and
		// parts lacking a frame or prefab are skipped.
		bool isChange = base.UpdateReversal( _reversalX, _reversalY );
		if( isChange )
		{
			if( ! CompareTag(Tag.TAG_TEXT_OBJECT) && m_LineFrame != null && m_PrefabParts != null )
			{
				m_LineFrame.transform.localRotation = m_PrefabParts.transform.localRotation;
			}
		}
		return isChange;
	}
}
