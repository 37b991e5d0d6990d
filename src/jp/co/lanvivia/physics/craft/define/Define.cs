/*
 * Shared string constants used by the craft and physics code: tag names, name suffixes, layer
 * names, special part IDs and Resources paths. Tag and layer strings must match names set up in
 * the Unity project. LayerMask.NameToLayer returns -1 for an unknown name, and assigning an
 * undefined tag throws.
 */
namespace jp.co.lanvivia.physics.craft.define
{
	/// <summary>
	/// PhysicsDrawManager sets TAG_DRAW_ROOT on each stroke root and TAG_DRAW_SPHERE on each
	/// sphere.
	/// </summary>
	public class Tag
	{
		public const string TAG_PARTS = "Q_Craft_Parts";
		
		public const string TAG_CLEAR_TARGET = "Q_Craft_ClearTarget";
		public const string TAG_CLEAR_RANGE = "Q_Craft_ClearRange";
	
		public const string TAG_NOT_DRAW = "Q_Craft_NotDraw";
		public const string TAG_GROUP_TEMP = "Q_Craft_GroupTemp";
		public const string TAG_GROUP = "Q_Craft_Group";
		
		public const string TAG_DRAW_ROOT = "Q_Craft_draw_root";
		public const string TAG_DRAW_SPHERE = "Q_Craft_DrawSphere";

		public const string TAG_TEXT_OBJECT = "Q_Craft_TextObject";
	}
	
	public class NameTag
	{
		public const string NAME_CLEAR_RANGE = "_clearRange";
		public const string NAME_NOT_DRAW = "_NotDrawArea";
		
		public const string NAME_GROUP = "_group";
		
		public const string NAME_TEXT = "_text";
	}
}

namespace jp.co.lanvivia.physics.craft.define
{
	/// <summary>
	/// PhysicsDrawManager uses QUESTION_LAYER as the mask that blocks new spheres and moves
	/// finished spheres onto it. It uses DRAW_AREA_LAYER both on stroke roots and as the mask that
	/// limits where drags draw.
	/// </summary>
	public class Layer
	{
		/// <summary>
		/// ゲームレイヤー名
		/// </summary>
		public const string GAME_LAYER = "GameLayer";
		/// <summary>
		/// 問題レイヤー名（フィールド生成オブジェクト用）
		/// </summary>
		public const string QUESTION_LAYER = "QuestionLayer";
		/// <summary>
		/// ドローエリアレイヤー名（描画可能エリアに設置）
		/// </summary>
		public const string DRAW_AREA_LAYER = "DrawAreaLayer";
		/// <summary>
		/// その他レイヤー名（判定不要フィールド要素/背景等に設置）
		/// </summary>
		public const string OTHER_LAYER = "OtherLayer";
		/// <summary>
		/// ライン表示フレイヤー
		/// </summary>
		public const string LINE_FRAME_LAYER = "LineFrame";
	}
	
	/// <summary>
	/// IDs of three special parts, kept as strings rather than numbers.
	/// </summary>
	public class SpecalPartsUUID
	{
		public const string PARTS_CLEAR_RANGE = "239";
		public const string PARTS_NOT_DRAW = "240";
		public const string PARTS_TEXT_OBJECT = "241";
	}
	
	/// <summary>
	/// Paths are relative to a Resources folder and have no file extension, as Resources.Load
	/// expects. SPHERE is loaded once for every sphere drawn.
	/// </summary>
	public class CraftPrefabPath
	{
		/// <summary>
		/// パーツ基フォルダ
		/// </summary>
		public const string PARTS_FOLDER = "Prefab/02_Craft/Parts/";
		
		/// <summary> ドローの玉オブジェクト </summary>
 		public const string SPHERE = "Prefab/02_Craft/Sphere";
 		
		/// <summary> ゴールオブジェクト </summary>
		public const string CLEAR_RANGE = "Prefab/02_Craft/SpecialParts/ClearRange";
		
		/// <summary> ドロー不可エリア </summary>
		public const string NOT_DRAW_AREA = "Prefab/02_Craft/SpecialParts/NotDrawArea";
		
		/// <summary> テキストエリア </summary>
		public const string TEXT_PARTS = "Prefab/02_Craft/SpecialParts/TextParts";

		/// <summary> ズーム用の背景 </summary>
		public const string ZOOM_FRAME = "Prefab/02_Craft/UI/ZoomFrame";

		/// <summary> パーツリストの背景 </summary>
		public const string PREFAB_PARTS_LIST_LINE = "Prefab/02_Craft/UI/PartsListLine";
		/// <summary> パーツ生成用のプレハブ </summary>
		public const string PREFAB_PARTS = "Prefab/02_Craft/UI/PartsIcon";
		/// <summary> フォルダ用のプレハブ </summary>
		public const string PREFAB_FOLDER = "Prefab/02_Craft/UI/FolderIcon";
		/// <summary> 戻るボタン用のプレハブ </summary>
		public const string PREFAB_BACK = "Prefab/02_Craft/UI/BackIcon";
	
		/// <summary> ヒンジ軸 </summary>
		public const string HINGE_AXIS = "Prefab/02_Craft/UI/HingeAxis";
	
		/// <summary> パーツ選択点滅 </summary>
		public const string SELECT_CURSOR = "Prefab/02_Craft/UI/SelectCursor";

		/// <summary> 複数選択枠 </summary>
		public const string MULTIPLE_SELECTER = "Prefab/02_Craft/UI/MultipleSelecter";
		/// <summary>
		/// デバッグ用の設定Prefabパス
		/// </summary>
		public const string DEBUG_SETTINGS_UI = "Prefab/02_Craft/UI/DebugSettingsUI";
	}

	/// <summary>
	/// Font path written in the same extensionless folder form as the prefab paths.
	/// </summary>
	public class ResorcesPath
	{
		/// <summary>
		/// テキストオブジェクトに適応するフォントのパス
		/// </summary>
		public const string TEXT_OBJECT_FONT = "Font/FOT-RodinNTLGPro-DB";
	}
}
