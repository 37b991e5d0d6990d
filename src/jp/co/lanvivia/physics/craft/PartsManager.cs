/*
 * Manages the parts placed in a 2D build scene. It loads part assets by uuid from a parts master
 * and creates them under its own transform, as CraftParts for editing or as PhysicsParts for
 * simulation. It also handles selection, grouping, copying, deletion, depth sorting, undo history
 * and saving. Awake registers one instance, and every static entry point goes through it,
 * returning a default when there is none. Loading runs in coroutines: LoadPartsMasterData has to
 * finish before LoadAsset can resolve a uuid, and a part can only be created after its uuid has
 * been loaded. The shared m_IsLoadFail flag stops placement loops as soon as an asset or its
 * information is missing.
 */
namespace jp.co.lanvivia.physics.craft {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using jp.co.zenvelia.resman.res;
	using jp.co.lanvivia;
	using jp.co.lanvivia.qcraft;
	using jp.co.lanvivia.physics.craft.define;

	public class PartsManager : MonoBehaviour {
		/// <summary>
		/// Awake sets this to the latest instance. Every static member reads it and returns null,
		/// false or nothing when it is null.
		/// </summary>
		private static PartsManager m_Instance;
		//--------------------------------------------------------------
		/// <summary>
		/// パーツの物理状態をstartでスリープするか
		/// </summary>
		[SerializeField] private bool m_IsStartRigidBodySleep = false;

		/// <summary>
		/// Holds the parts that SelectPartsTempPhysics switched to real physics.
		/// TempPhysicsReturnCraft reads the list to write their new states to history, then clears
		/// it.
		/// </summary>
		private List<CraftParts> m_TempPhysicsList = new List<CraftParts>();

		/// <summary>
		/// Stays true until the first Update, which runs Init once and clears it. Init therefore
		/// runs on the first frame rather than in Start.
		/// </summary>
		private bool m_IsInit = true;
		/// <summary>
		/// 配置済みのゲームアセット
		/// </summary>
		private Dictionary<String, GameAsset> m_DeployedGameAssetList = new Dictionary<string, GameAsset>();
		/// <summary>
		/// Template holder for physics mode. AddPhysicsParts builds the physics parts here once,
		/// deactivates it, and on each run clones its children under this transform. It is parented
		/// to this object's parent, so destroying this transform's children leaves it in place.
		/// </summary>
		[SerializeField] private GameObject m_PhysicsPartsYard = null;
		/// <summary>
		/// Handle for the parts master asset, kept so OnDestroy can release its reference.
		/// </summary>
		private GameAsset m_PartsMasterDataGameAsset = null;
		/// <summary>
		/// Set when LoadPartsMasterData finishes. LoadAsset waits, frame by frame, while this is
		/// still null.
		/// </summary>
		private CraftPartsMaster m_PartsMasterData = null;
		//--------------------------------------------------------------
		private bool m_IsLoadFail = false;
		//--------------------------------------------------------------
		public static bool IsStartRigidBodySleep {
			// Reads false and ignores writes when no instance exists. When true, AddPhysicsParts
			// leaves parts kinematic, and the static SetRigidBodyParam applies their physics
			// later.
			get { return m_Instance != null ? m_Instance.m_IsStartRigidBodySleep : false; }
			set {
				if (m_Instance == null)
					return;

				m_Instance.m_IsStartRigidBodySleep = value;
			}
		}
		//--------------------------------------------------------------
		public static CraftPartsMaster PartsMasterData {
			get { return m_Instance != null ? m_Instance.m_PartsMasterData : null; }
		}
		private void Awake() {
			m_Instance = this;
		}
		/// <summary>
		/// Use this for initialization.
		/// </summary>
		private void Start() {
			
		}
		private void OnDestroy() {
			// Releases the master reference first, then every placed part's asset, and only then
			// asks the loader and Unity to unload, so the released assets can be freed in the same
			// pass.
			AssetLoadManager.Instance.ReleaseAssetRef(m_PartsMasterDataGameAsset);
			RemoveAllDeployGameAsset();
			AssetLoadManager.Instance.GC();
			Resources.UnloadUnusedAssets();
		}
		/// <summary>
		/// Update is called once per frame.
		/// </summary>
		private void Update() {
			if (m_IsInit) {
				Init();
			}
		}
		/// <summary>
		/// 制作部品とストックの初期化
		/// </summary>
		private void Init() {
			// Starts loading the master without waiting for it. Parts placed by a later download
			// wait inside LoadAsset until the master is ready.
			StartCoroutine(LoadPartsMasterData());

			// The start mode chosen before the scene sets the play mode. Loading a saved craft
			// also starts downloading the slot's data. Loading into physics only sets the mode.
			// Any other mode begins an empty craft session.
			if (CraftStateManager.CraftStartMode == CraftStateManager.PLAY_MODE.LOAD_CRAFT) {
				CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.LOAD_CRAFT;
				CraftModeUIManager.CheckUseSelectUI();
				CraftModeUIManager.CheckGotoPhysics();
				CraftDataConnectLoader.StartDownloadOwnCraftData(SceneStraideData.SlotData.SlotNo);
			}
			else if (CraftStateManager.CraftStartMode == CraftStateManager.PLAY_MODE.LOAD_PHYSICS) {
				CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.LOAD_PHYSICS;
			}
			else {
				CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CRAFT;
				CraftModeUIManager.CheckUseSelectUI();
				CraftModeUIManager.CheckGotoPhysics();
			}
			SoundManager.PlayBGM(SoundManager.BGMDATA.BGM_BUILD);

			HistoryManager.Init();
			m_IsInit = false;
		}
		#region create craft parts
		/// <summary>
		/// 起動時の読み込みロード
		/// </summary>
		public static IEnumerator AddCraftPartsToLoadAsset(List<DeployParts> _dpList, List<string> _newLoadList) {
			// Boot-time path: loads each new uuid in turn behind one loading dialog, then places
			// the parts under the manager root. Unlike the other load paths it does not clear
			// m_IsLoadFail, so a failure left from an earlier load makes it do nothing.
			if(m_Instance == null)
				yield break;

			if(m_Instance.m_IsLoadFail)
				yield break;

			if(_newLoadList != null && _newLoadList.Count > 0) {
				DialogManager.StartLoading();
				foreach(var uuid in _newLoadList) { 
					yield return m_Instance.LoadAsset(uuid);
				}
				DialogManager.CloseLoading();
			}

			// The flag is checked after each placement, so a failure aborts the rest of the list
			// but leaves the parts already placed in the scene.
			foreach(var dp in _dpList) {
				AddCraftParts(dp);
				if (m_Instance.m_IsLoadFail)
					yield break;
			}
		}
		/// <summary>
		/// PartsManagerのトランスフォームの配下にCraftPartsを追加
		/// </summary>
		public static CraftParts AddCraftParts(DeployParts _dp) {
			if(m_Instance == null)
				return null;

			if(m_Instance.m_IsLoadFail)
				return null;

			// Parts added without a parent go directly under the manager. SortParts, DeselectParts
			// and saving all iterate over that set of children.
			return AddCraftParts(_dp, m_Instance.transform);
		}
		/// <summary>
		/// _parantの配下にパーツを生成
		/// </summary>
		public static CraftParts AddCraftParts(DeployParts _dp, Transform _parant) {
			if(m_Instance == null)
				return null;

			if(m_Instance.m_IsLoadFail)
				return null;

			return m_Instance.SetCraftPartsComponent(_dp, _parant);
		}
		/// <summary>
		/// _parantの配下にパーツを生成し、CraftPartsとして初期化
		/// </summary>
		private CraftParts SetCraftPartsComponent(DeployParts _dp, Transform _parant) {
			// Builds a root object that holds the CraftParts component, with the instantiated
			// asset as its child body. A non-empty Uuid must already be a key of
			// m_DeployedGameAssetList, or the indexer throws KeyNotFoundException. An empty Uuid,
			// as for a group, gives no body.
			GameObject root = new GameObject(_dp.ObjectName);
			root.tag = Tag.TAG_PARTS;
			root.transform.SetParent(_parant);

			GameObject body = null;
			if (!string.IsNullOrEmpty(_dp.Uuid)) {
				GameAsset asset = m_DeployedGameAssetList[_dp.Uuid];
				body = Instantiate(asset.Asset as GameObject) as GameObject;
			}

			CraftParts partsComponent = root.AddComponent<CraftParts>();
			// The tag checks below run after Settings, so they see whatever tag Settings leaves on
			// the root.
			partsComponent.Settings(body, _dp);

			if (body != null) {
				body.name = _dp.Uuid;
				body.transform.SetParent(root.transform);
				body.transform.localPosition = Vector3.zero;
				body.transform.localScale = Vector3.one;
				// A text body is sized from its MeshRenderer bounds. Any other body needs a
				// SpriteRenderer and is sized from its sprite and its unit scale.
				if (partsComponent.CompareTag(Tag.TAG_TEXT_OBJECT)) {
					// テキストの場合
					partsComponent.GetTextComponent(_dp.TextMessage);
					MeshRenderer mr = body.GetComponent<MeshRenderer>();
					partsComponent.CraftDataInit(mr.bounds);
				}
				else {
					SpriteRenderer sr = body.GetComponent<SpriteRenderer>();
					// Returns null and removes the root object. Callers stop on null instead of
					// adding the part.
					if(sr == null) {
						Destroy(root);
						return null;
					}

					partsComponent.CraftDataInit(sr.sprite, body.transform.localScale);
				}
			}

			partsComponent.ChangeColor();

			// Clear-range and text parts go to OTHER_LAYER; everything else, including not-draw
			// areas, goes to QUESTION_LAYER. Only the clear range gets a HitCheckWall, which is
			// told whether the goal counts being inside the white area.
			if (partsComponent.CompareTag(Tag.TAG_CLEAR_RANGE)) {
				// ゴール設定エリアの場合
				root.layer = LayerMask.NameToLayer(Layer.OTHER_LAYER);
				partsComponent.PrefabParts.AddComponent<HitCheckWall>().SelectClearInRange(GoalManager.GetClearType() == CONDITION.MY_IN_WHITEAREA);
			}
			else if (partsComponent.CompareTag(Tag.TAG_NOT_DRAW)) {
				// 描画されないエリアの場合
				root.layer = LayerMask.NameToLayer(Layer.QUESTION_LAYER);
			}
			else if (partsComponent.CompareTag(Tag.TAG_TEXT_OBJECT)) {
				// テキストの場合
				root.layer = LayerMask.NameToLayer(Layer.OTHER_LAYER);
				// Lowers the text body by 0.2 under its root, the same offset LoadTextObjectPrefab
				// uses.
				body.transform.localPosition = new Vector3(0, -0.2f, 0);
			}
			else {
				root.layer = LayerMask.NameToLayer(Layer.QUESTION_LAYER);
			}

			// Group members are created recursively under this root. A null child is skipped, but
			// a load failure anywhere discards the group and returns null.
			if (partsComponent.CompareTag(Tag.TAG_GROUP)) {
				foreach (DeployParts dp in _dp.GroupList) {
					CraftParts cp = AddCraftParts(dp, partsComponent.transform);
					if(m_IsLoadFail)
						return null;
					
					// A child that could not be created is skipped, as in the physics version.
					if(cp == null)
						continue;

					partsComponent.GroupList.Add(cp.gameObject);
				}

				partsComponent.InitCraftGroup();
			}
			root.transform.SetParent(_parant);
			// Saved transform values from the deploy data are applied last, after the body and any
			// children exist.
			_dp.SetTransformParam(root.transform);
			return partsComponent;
		}
		/// <summary>
		/// Loads one part asset and stores it in m_DeployedGameAssetList, which maps each uuid to
		/// one held GameAsset. An already loaded uuid, or an earlier failure, returns at once. A
		/// uuid missing from the master, or an asset load error, sets m_IsLoadFail and starts the
		/// matching missing-data process.
		/// </summary>
		private IEnumerator LoadAsset(string _uuid) {
			if (m_DeployedGameAssetList.ContainsKey(_uuid))
				yield break;

			if(m_IsLoadFail)
				yield break;

			// A slot's data can come back before the parts master has loaded.
			while(m_PartsMasterData == null) {
				yield return null;
			}

			CraftPartsInformation partsInfo = GetPartsInformation(_uuid);
			if (partsInfo == null) {
				Debug.LogWarning("Missing CraftPartsInformation UUID = " + _uuid);
				PhysicsPersonalManager.StartMissingInformationProcess(); // no partsinfo
				m_IsLoadFail = true;
				yield break;
			}

			// Throttles the load: waits while the loader already has ten or more requests pending,
			// so a long uuid list does not queue all at once.
			while(AssetLoadManager.Instance.PendingQueueCount >= 10) {
				yield return null;
			}

			GameAsset gameAsset = AssetLoadManager.Instance.GetAsset(partsInfo.parts);
			// Checks every frame until the loader reports completion, whether it succeeded or not.
			while (!gameAsset.Finished) {
				yield return null;
			}
			// Any result other than NONE stops the load and sets m_IsLoadFail. Callers check
			// this flag after every part they place and abort.
			if(gameAsset.Result != AssetErrorCode.NONE) {
				Debug.LogWarning("Missing Asset UUID = " + partsInfo.uuid);
				PhysicsPersonalManager.StartMissingAssetProcess(); // no asset
				m_IsLoadFail = true;
				yield break;
			}
			
			m_DeployedGameAssetList.Add(_uuid, gameAsset);
		}
		#endregion
		#region create physics parts
		/// <summary>
		/// Physics counterpart of AddCraftParts. There is no overload without a parent, so callers
		/// choose between the yard and another transform.
		/// </summary>
		public static PhysicsParts AddPhysicsParts(DeployParts _dp, Transform _parant) {
			if (m_Instance == null)
				return null;

			if (m_Instance.m_IsLoadFail)
				return null;

			return m_Instance.SetPhysicsPartsComponent(_dp, _parant);
		}
		/// <summary>
		/// _parantの配下にパーツを生成
		/// </summary>
		private PhysicsParts SetPhysicsPartsComponent(DeployParts _dp, Transform _parant) {
			// Same shape as SetCraftPartsComponent, but with no CraftDataInit sizing and no
			// SpriteRenderer check, so any instantiated body is kept. The same rule holds: the
			// uuid must already be in m_DeployedGameAssetList.
			GameObject root = new GameObject(_dp.ObjectName);
			root.transform.SetParent(_parant);

			GameObject body = null;
			if (!string.IsNullOrEmpty(_dp.Uuid)) {
				GameAsset asset = m_DeployedGameAssetList[_dp.Uuid];
				body = Instantiate(asset.Asset as GameObject) as GameObject;
			}

			if (body != null) {
				body.name = _dp.Uuid;
				body.transform.SetParent(root.transform);
				body.transform.localPosition = Vector3.zero;
				body.transform.localScale = Vector3.one;
			}

			PhysicsParts partsComponent = root.AddComponent<PhysicsParts>();
			partsComponent.Settings(body, _dp);
			
			partsComponent.ChangeColor();

			if (partsComponent.CompareTag(Tag.TAG_CLEAR_RANGE)) {
				// ゴール設定エリアの場合
				root.layer = LayerMask.NameToLayer(Layer.OTHER_LAYER);
				partsComponent.PrefabParts.AddComponent<HitCheckWall>().SelectClearInRange(GoalManager.GetClearType() == CONDITION.MY_IN_WHITEAREA);
			}
			else if (partsComponent.CompareTag(Tag.TAG_NOT_DRAW)) {
				// 描画されないエリアの場合
				root.layer = LayerMask.NameToLayer(Layer.QUESTION_LAYER);
			}
			else if (partsComponent.CompareTag(Tag.TAG_TEXT_OBJECT)) {
				// テキストの場合
				partsComponent.GetTextComponent(_dp.TextMessage);

				root.layer = LayerMask.NameToLayer(Layer.OTHER_LAYER);
				body.transform.localPosition = new Vector3(0, -0.2f, 0);
			}
			else {
				root.layer = LayerMask.NameToLayer(Layer.QUESTION_LAYER);
			}

			// Builds members recursively under this root with the same skip-on-null and
			// abort-on-failure rules as the craft version, then sets up the physics group.
			if (partsComponent.CompareTag(Tag.TAG_GROUP)) {
				foreach (DeployParts dp in _dp.GroupList) {
					PhysicsParts pp = AddPhysicsParts(dp, partsComponent.transform);
					if(m_IsLoadFail)
						return null;
					
					if(pp == null)
						continue;

					partsComponent.GroupList.Add(pp.gameObject);
				}

				partsComponent.InitPhysicsGroup();
			}

			_dp.SetTransformParam(root.transform);
			return partsComponent;
		}
		#endregion
		#region load asset
		/// <summary>
		/// Entry point for adding a part the user picks: loads its asset if needed, then places one
		/// instance.
		/// </summary>
		public static void AddPartsToLoadAsset(CraftPartsInformation _partInfo) {
			if(m_Instance == null)
				return;
			
			m_Instance.StartCoroutine(m_Instance.LoadAsset(_partInfo));
		}
		/// <summary>
		/// アセットの読み込みとパーツの生成処理
		/// </summary>
		private IEnumerator LoadAsset(CraftPartsInformation _partInfo) {
			if (!m_DeployedGameAssetList.ContainsKey(_partInfo.uuid)) {
				yield return LoadAsset(_partInfo.uuid);
			}

			AddParts(_partInfo);
		}

		private void AddParts(CraftPartsInformation _partInfo) { 
			// Places the new part at the world point under the screen centre, expressed relative
			// to the manager, so it appears in the middle of the current view.
			Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2));
			pos = pos - gameObject.transform.position;
			DeployParts dp = new DeployParts();

			dp.PartsTag = Tag.TAG_PARTS;
			dp.ObjectName = CreateUniqueName();
			dp.Position = pos;
			dp.Uuid = _partInfo.uuid;
			dp.Scale = _partInfo.scale;
			dp.IsKinematic = _partInfo.isKinematic;
			dp.Weight = _partInfo.mass;
			dp.GravityScale = _partInfo.gravityScale;
			dp.CenterPoint = _partInfo.centerPoint;
			// Three reserved uuids select special tags, and the text part starts with a
			// placeholder message. Every other part keeps TAG_PARTS.
			if (_partInfo.uuid.Equals(SpecalPartsUUID.PARTS_CLEAR_RANGE)) {
				dp.PartsTag = Tag.TAG_CLEAR_RANGE;
			}
			else if (_partInfo.uuid.Equals(SpecalPartsUUID.PARTS_NOT_DRAW)) {
				dp.PartsTag = Tag.TAG_NOT_DRAW;
			}
			else if (_partInfo.uuid.Equals(SpecalPartsUUID.PARTS_TEXT_OBJECT)) {
				dp.PartsTag = Tag.TAG_TEXT_OBJECT;
				dp.TextMessage = "テキストを入力";
			}

			// Clears any earlier failure before placing. If placement fails or returns null, it
			// stops without recording history or selecting anything.
			m_IsLoadFail = false;
			CraftParts retPartsObject = AddCraftParts(dp);
			if(m_IsLoadFail)
				return;
				
			if(retPartsObject == null)
				return;

			// history
			HistoryManager.SetHistoryToAdd(retPartsObject.GetDeployData());

			// Sorting comes before selection because SelectParts then lifts the new part to z 0,
			// in front of the sorted depths.
			SortParts();
			SelectParts(retPartsObject);
		}
		#endregion
		#region edit parts
		/// <summary>
		/// Orders the top-level parts by AreaSize, smallest first, and gives each a depth from that
		/// order. Smaller parts get a lower sibling index and a smaller z.
		/// </summary>
		public static void SortParts() {
			if(m_Instance == null)
				return;

			// 子供の数が 0 以下なら処理を抜ける
			if (m_Instance.transform.childCount <= 0) {
				// カーソルの処理
				SelectCursor.StartCloseCursor();

				return;
			}

			List<CraftParts> sortedPartsList = new List<CraftParts>();

			// GetComponentInChildren also checks the child itself first, so a direct child that
			// carries CraftParts is found before any of its members.
			foreach (Transform child in m_Instance.transform) {
				// 子供のパーツを取得する。取得できなかったら処理は飛ばす
				CraftParts parts = child.GetComponentInChildren<CraftParts>();
				if (parts == null)
					continue;

				// update size
				parts.UpDateAreaSize();

				sortedPartsList.Add(parts);
			}

			// サイズが小さい順で要素をソート
			sortedPartsList.Sort((CraftParts cp1, CraftParts cp2) => (cp1.AreaSize - cp2.AreaSize));
			// 自分の子オブジェクトの順番を小さい順（前面）に設定
			for (int i = 0; i < sortedPartsList.Count; i++) {
				// ソートされたリストの順に設定
				sortedPartsList[i].transform.SetSiblingIndex(i);

				// Zに値は無いため、相対乗での表示する順番を設定する
				float drawIdx = i < 480 ? ((float)i + 1) : 480f; // ゲーム側で480以下の値のみ参照するため
				// Depth is (index + 1) * 2, with a cap. Index 0 gets z 2, index 3 gets z 8, and
				// every index from 479 on gets z 960.
				sortedPartsList[i].transform.localPosition = new Vector3(sortedPartsList[i].transform.localPosition.x, sortedPartsList[i].transform.localPosition.y, drawIdx * 2f);
			}
		}
		/// <summary>
		/// Sets the depths used for a thumbnail capture: not-draw areas at z 5, clear ranges at z
		/// 3, text at z -1. Other parts return to their saved deploy position, including its z.
		/// </summary>
		public static void SortPartsToCapture() {
			if(m_Instance == null)
				return;

			if (m_Instance.transform.childCount <= 0) {
				return;
			}

			foreach (Transform child in m_Instance.transform) {
				// 子供のパーツを取得する。取得できなかったら処理は飛ばす
				CraftParts parts = child.GetComponentInChildren<CraftParts>();
				if (parts == null)
					continue;

				Vector3 pos = parts.GetDeployData().Position;
				if(parts.CompareTag(Tag.TAG_NOT_DRAW)) {
					parts.transform.localPosition = new Vector3(pos.x, pos.y, 5f);
				}
				else if(parts.CompareTag(Tag.TAG_CLEAR_RANGE)) {
					parts.transform.localPosition = new Vector3(pos.x, pos.y, 3f);
				}
				else if(parts.CompareTag(Tag.TAG_TEXT_OBJECT)) {
					parts.transform.localPosition = new Vector3(pos.x, pos.y, -1f);
				}
				else {
					parts.transform.localPosition = pos;
				}
			}
		}
		/// <summary>
		/// Acts only in CRAFT mode and only when the part differs from the current selection. The
		/// previous selection is released first. The new part then moves to z 0, in front of every
		/// sorted part, since those all have z of 2 or more.
		/// </summary>
		public static void SelectParts(CraftParts _parts) {
			if(m_Instance == null)
				return;

			if(_parts == null)
				return;

			if(CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.CRAFT)
				return;

			if(SelectCursor.GetSelectParts() == _parts)
				return;

			if(SelectCursor.IsSelect()) {
				SelectCursor.GetSelectParts().ReleaseSelect();
			}

			SelectCursor.SelectParts(_parts);
			_parts.transform.localPosition = new Vector3(_parts.transform.localPosition.x, _parts.transform.localPosition.y, 0f);
		}
		/// <summary>
		/// Releases the selection on every direct child that carries CraftParts itself. The cursor
		/// is then closed only if it still holds a selection.
		/// </summary>
		public static void DeselectParts() {
			if(m_Instance == null)
				return;

			// 子供がなくならない限り繰り返す
			foreach (Transform child in m_Instance.transform) {
				CraftParts cps = child.GetComponent<CraftParts>();
				if(cps == null)
					continue;

				cps.ReleaseSelect();
			}

			if(!SelectCursor.IsSelect())
				return;

			SelectCursor.DeselectParts();
			SelectCursor.StartCloseCursor();
		}

		/// <summary>
		/// Copies the selected part and returns whether a copy was made. While the cursor is pushed
		/// the copy is meant for dragging, which changes the history recorded and skips re-sorting.
		/// </summary>
		public static bool ReplicateSelectParts() {
			if (m_Instance == null)
				return false;

			if (!SelectCursor.IsSelect())
				return false;

			// 複製
			bool isDragMove = SelectCursor.IsPush;
			CraftParts copyParts = m_Instance.ReplicateParts(isDragMove);

			// 複製した時にオブジェクトの名前を変更
			if(copyParts == null)
				return false;

			// 名前の変更
			if (copyParts.CompareTag(Tag.TAG_GROUP_TEMP) || copyParts.CompareTag(Tag.TAG_GROUP)) {
				// Appends a type suffix to the unique name given by ReplicateParts. Plain parts
				// keep only the timestamp name.
				copyParts.name += NameTag.NAME_GROUP;
			}
			else if (copyParts.CompareTag(Tag.TAG_CLEAR_RANGE)) {
				copyParts.name += NameTag.NAME_CLEAR_RANGE;
			}
			else if (copyParts.CompareTag(Tag.TAG_NOT_DRAW)) {
				copyParts.name += NameTag.NAME_NOT_DRAW;
			}
			else if(copyParts.CompareTag(Tag.TAG_TEXT_OBJECT)) {
				copyParts.name += NameTag.NAME_TEXT;
			}
			copyParts.ReplicateInit();

			// history
			if (isDragMove) {
				// ドラッグ移動する時は履歴を直接残す
				HistoryManager.SetHistorys(SelectCursor.GetSelectParts().GetDeployDataList());
			}
			// For a drag, the original's current state is stored first, then the added copy is
			// recorded, and a snapshot of the original is kept aside as the pre-edit state for the
			// move that follows.
			HistoryManager.SetHistoryToAdds(copyParts.GetDeployDataList());
			if (isDragMove) {
				// ドラッグ移動する時は編集前の情報を一時保存
				HistoryManager.SetTemporarily(SelectCursor.GetSelectParts().GetDeployDataList());
			}

			// A drag keeps the original selected. Otherwise the copy is sorted in and becomes the
			// selection.
			if(!isDragMove) {
				SortParts();
				SelectParts(copyParts);
			}

			return true;
		}
		/// <summary>
		/// Clones the whole selected hierarchy with Instantiate and places it under the manager
		/// with a new timestamp name.
		/// </summary>
		private CraftParts ReplicateParts(bool _isDragMove = false) {
			CraftParts parts = SelectCursor.GetSelectParts();
			if (parts == null)
				return null;

			// Craftに設置されているパーツを複製
			GameObject prefabObject = Instantiate(parts.gameObject) as GameObject;
			CraftParts retCraftPartsComponent = prefabObject.GetComponent<CraftParts>();
			if(retCraftPartsComponent == null)
				return null;

			retCraftPartsComponent.name = CreateUniqueName();
			retCraftPartsComponent.transform.SetParent(transform);

			// Shifts a plain copy by 0.5 on each axis. On x the value grows below 25 and shrinks
			// otherwise; on y it grows below 24 and shrinks otherwise. For example, x 10 becomes
			// 10.5 and x 30 becomes 29.5.
			if (_isDragMove == false) {
				float offsetX = parts.transform.localPosition.x;
				float offsetY = parts.transform.localPosition.y;
				if (offsetX < 25f)
					offsetX += 0.5f;
				else if (offsetX > 15f)
					offsetX -= 0.5f;

				if (offsetY < 24f)
					offsetY += 0.5f;
				else if (offsetY > 14f)
					offsetY -= 0.5f;

				retCraftPartsComponent.transform.localPosition = new Vector3(offsetX, offsetY, 0.0f);
			} else {
				// A drag copy keeps the original's x and y and sits at z 0.5.
				float fixPosX = parts.transform.localPosition.x;
				float fixPosY = parts.transform.localPosition.y;
				retCraftPartsComponent.transform.localPosition = new Vector3(fixPosX, fixPosY, 0.5f);
			}

			if (retCraftPartsComponent.CompareTag(Tag.TAG_GROUP)) {
				// 名前が変わらないように固定のものを作る
				string groupName = CreateUniqueName();
				// Members get names that share one timestamp plus an index, such as stamp_0 and
				// stamp_1, so the copy's children do not keep the original's names.
				for(int i = 0; i < retCraftPartsComponent.GroupList.Count; ++i) {
					retCraftPartsComponent.GroupList[i].name = groupName + "_" + i.ToString();
				}

				// コピー時だけ起こる減少
				// 不要なコンポーネントを全てDestoryさせる
				Rigidbody2D[] rigidbodies = retCraftPartsComponent.GetComponentsInChildren<Rigidbody2D>();
				// Destroys every Rigidbody2D in the copy except the group's own PartsRigidbody.
				foreach(var rigidbody in rigidbodies) {
					if(rigidbody == retCraftPartsComponent.PartsRigidbody)
						continue;

					Destroy(rigidbody);
				}
			}

			return retCraftPartsComponent;
		}
		/// <summary>
		/// 作成物と被るCollider2Dの位置を取得
		/// </summary>
		private static Vector2[] GetPosToCollider2D(Collider2D _c2d) {
			if(_c2d == null)
				return null;

			Vector2[] vList = new Vector2[2];
			vList[0].x = - (_c2d.bounds.extents.x + 0.05f); // 左下
			vList[0].y = - (_c2d.bounds.extents.y + 0.05f); // 左下
			vList[1].x = _c2d.bounds.extents.x + 0.05f;     // 右上
			vList[1].y = _c2d.bounds.extents.y + 0.05f;     // 右上
			return vList;
		}
		#endregion
		#region delete parts
		/// <summary>
		/// Sets the layer on the object and its direct children only; grandchildren keep theirs.
		/// </summary>
		public static void SetNameToLayerAll(GameObject _obj, string _name) {
			if(_obj == null)
				return;

			_obj.layer = LayerMask.NameToLayer(_name);
			foreach (Transform t in _obj.transform) {
				t.gameObject.layer = LayerMask.NameToLayer(_name);
			}
		}
		/// <summary>
		/// The uuid and the history entry are taken before SelectCursor deletes the part, because
		/// the selection is gone afterwards.
		/// </summary>
		public static void DeleteSelectParts() {
			if(m_Instance == null)
				return;
		
			if(!SelectCursor.IsSelect())
				return;

			string uuid = SelectCursor.GetSelectParts().Uuid;
			// history
			HistoryManager.SetHistoryToDelete(SelectCursor.GetSelectParts().GetDeployDataList());

			SelectCursor.DeleteSelectParts();
			SelectCursor.StartCloseCursor();

			SortParts();
			m_Instance.StartCoroutine(m_Instance.CheckGotoPhysics(uuid));
		}
		/// <summary>
		/// Waits one frame so that Unity's deferred Destroy has removed the part.
		/// RemoveDeployGameAsset then counts the parts still using the uuid, and the physics button
		/// state is checked again.
		/// </summary>
		private IEnumerator CheckGotoPhysics(string _uuid) {
			yield return null;

			RemoveDeployGameAsset(_uuid);
			CraftModeUIManager.CheckGotoPhysics();
		}
		/// <summary>
		/// Collects the direct CraftParts children into one all-delete history entry, destroys
		/// them, and releases every loaded asset.
		/// </summary>
		public static void AllDeleteParts() {
			if(m_Instance == null)
				return;

			DeselectParts();
			List<CraftParts> deleteList = new List<CraftParts>();
			foreach (Transform child in m_Instance.transform) {
				CraftParts parts = child.GetComponent<CraftParts>();
				if(parts != null)
					deleteList.Add(parts);
			}

			HistoryManager.SetHistoryToAllDelete(deleteList);

			foreach(CraftParts del in deleteList) {
				Destroy(del.gameObject);
			}

			RemoveAllDeployGameAsset();
		}
		#endregion
		#region save and load
		/// <summary>
		/// 保存処理
		/// </summary>
		public static bool SavePartsList(ThumbnailData _thumbSmall = null, ThumbnailData _thumbLarge = null) {
			if(m_Instance == null) { 
				Debug.Log("Save Fail Instance Null");
				return false;
			}

			// カーソルを閉じ、パーツの選択をなくして、ソートする
			DeselectParts();
			// Deselecting and sorting first means every part sits at its sorted depth, with no
			// selection state, when its data is read.
			SortParts();

			// save data
			CraftParts[] craftPartsList = m_Instance.GetComponentsInChildren<CraftParts>();

			// The part count includes every CraftParts in the hierarchy, group members too. The
			// deploy list is gathered only from direct children that carry PhysicsParts, each
			// adding its whole GetDeployDataList.
			List<DeployParts> partsList = new List<DeployParts>();
			foreach (Transform child in m_Instance.transform) {
				PhysicsParts parts = child.GetComponent<PhysicsParts>();
				if(parts == null)
					continue;

				partsList.AddRange(parts.GetDeployDataList());
			}

			string craftName = string.Empty;
			int category = 0;
			string craftComment = string.Empty;
			// Without edit data, the title and comment are empty and the category is 0.
			if (PhysicsPersonalManager.EditData != null) {
				craftName = PhysicsPersonalManager.EditData.TitleText;
				category = PhysicsPersonalManager.EditData.CategoryTag;
				craftComment = PhysicsPersonalManager.EditData.CommentText;
			}

			// A missing thumbnail is replaced with a new ThumbnailData, so Save is called on both.
			if (_thumbSmall == null)
				_thumbSmall = new ThumbnailData();

			if (_thumbLarge == null)
				_thumbLarge = new ThumbnailData();
			
			PhysicsPersonalManager.UpDateEditData(craftPartsList.Length, partsList,
			                                      GoalManager.ToJSON(), FloorManager.ToJSON(), GoalManager.IsCleared,
			                                      _thumbSmall.Save(), _thumbLarge.Save(),
			                                      craftName, category, craftComment);
			return true;
		}
		/// <summary>
		/// 制作モードでのロード
		/// </summary>
		public static void LoadCraftPartsList() {
			if(m_Instance == null) {
				Debug.Log("Save Fail Instance Null");
				return;
			}

			if(PhysicsPersonalManager.EditData == null) {
				// 読み込みに失敗することも、今後あるので初期状態に戻しておく
				CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CRAFT;
				return;
			}

			// 格納されているパーツを削除
			if (m_Instance.transform.childCount > 0) {
				foreach (Transform child in m_Instance.transform) {
					Destroy(child.gameObject);
				}
			}

			// Resets the failure flag and loads only the uuids not yet in m_DeployedGameAssetList
			// before rebuilding from the edit data.
			m_Instance.m_IsLoadFail = false;
			m_Instance.StartCoroutine(m_Instance.AddCraftParts(GetNewLoadUUIDList(PhysicsPersonalManager.EditData.PartsList)));
		}
		/// <summary>
		/// Coroutine behind LoadCraftPartsList: loads the assets, places each saved part under the
		/// manager, stops on a failure, then sorts.
		/// </summary>
		private IEnumerator AddCraftParts(List<string> _newLoadList) {
			if(_newLoadList != null && _newLoadList.Count > 0) {
				DialogManager.StartLoading();
				foreach(var uuid in _newLoadList) {
					yield return LoadAsset(uuid);
				}
				DialogManager.CloseLoading();
			}

			// 各状態でパーツを生成していく
			foreach(var dp in PhysicsPersonalManager.EditData.PartsList) {
				AddCraftParts(dp);
				if(m_IsLoadFail)
					yield break;
			}

			SortParts();
			yield return null; //今のタイミングだと、再配置不可能なパーツがゴール設定後にヒットする判定が残ったままだとバグるので、1frame空ける
			// Goal and floor conditions are parsed only after the one-frame wait, and then the
			// mode returns to CRAFT. If the player arrived from a clear in physics mode, the
			// upload dialog opens once and the flag is reset.
			GoalManager.ParseFromJSON(PhysicsPersonalManager.EditData.GoalCondition);
			FloorManager.ParseFromJSON(PhysicsPersonalManager.EditData.FloorCondition);
			ChangeCraftMode();
			CraftModeUIManager.CheckGotoPhysics();
			CraftModeUIManager.CheckUseSelectUI();
			if (CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.CRAFT && PhysicsModeUIManager.IsClearEnd) {
				DialogManager.StartDialogCheckUpload();
				PhysicsModeUIManager.ResetClearEndFlag();
			}
		}
		/// <summary>
		/// 物理モードでのロード
		/// </summary>
		public static void LoadPhysicsPartsList(System.Action _loadEndCallback = null) {
			if(m_Instance == null)
				return;

			if(PhysicsPersonalManager.EditData == null) {
				// 読み込みに失敗することも、今後あるので初期状態に戻しておく
				CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CRAFT;
				return;
			}

			// 格納されているパーツを削除
			if (m_Instance.transform.childCount > 0) {
				foreach (Transform child in m_Instance.transform) {
					Destroy(child.gameObject);
				}
			}
			
			m_Instance.m_IsLoadFail = false;
			m_Instance.StartCoroutine(m_Instance.AddPhysicsParts(GetNewLoadUUIDList(PhysicsPersonalManager.EditData.PartsList), _loadEndCallback));
		}
		/// <summary>
		/// Builds the physics scene. On the first run the yard is created and its assets loaded. If
		/// the yard is empty, the goal, the floor and the parts are built into it. Every yard child
		/// is then cloned under the manager and the yard is hidden, so later runs reuse it without
		/// reloading.
		/// </summary>
		private IEnumerator AddPhysicsParts (List<string> _newLoadList, Action _loadEndCallback) {
			if(m_PhysicsPartsYard == null) {
				m_PhysicsPartsYard = new GameObject("PhysicsPartsYard");
				m_PhysicsPartsYard.transform.SetParent(transform.parent);
				m_PhysicsPartsYard.transform.position = Vector3.zero;

				if(_newLoadList != null && _newLoadList.Count > 0) { 
					DialogManager.StartLoading();
					foreach(var uuid in _newLoadList) {
						yield return LoadAsset(uuid);
					}
					DialogManager.CloseLoading();
					// Waits until the loading dialog has actually closed before building.
					while(!DialogManager.IsClose())
						yield return null;
				}
			}

			if(m_PhysicsPartsYard.transform.childCount <= 0) {
				// yard
				GoalManager.ParseFromJSON(PhysicsPersonalManager.EditData.GoalCondition);
				FloorManager.ParseFromJSON(PhysicsPersonalManager.EditData.FloorCondition);
				foreach(var dp in PhysicsPersonalManager.EditData.PartsList) {
					AddPhysicsParts(dp, m_PhysicsPartsYard.transform);
					if(m_IsLoadFail)
						yield break;
				}
			}
			// The clones go under the manager, while the originals stay in the deactivated yard as
			// the template for the next switch.
			foreach(Transform child in m_PhysicsPartsYard.transform) {
				GameObject copyParts = Instantiate(child.gameObject) as GameObject;
				copyParts.transform.SetParent(transform);
			}
			m_PhysicsPartsYard.SetActive(false);
			yield return null; //今のタイミングだと、再配置不可能なパーツがゴール設定後にヒットする判定が残ったままだとバグるので、1frame空ける

			if(_loadEndCallback != null) {
				_loadEndCallback();
			}

			foreach(Transform child in transform) {
				PhysicsParts pp = child.GetComponent<PhysicsParts>();
				if(pp == null)
					continue;

				// With sleep on, parts stay kinematic until the static SetRigidBodyParam applies
				// their mass, gravity and hinges. Otherwise those values are applied here.
				if(m_IsStartRigidBodySleep) {
					pp.PartsRigidbody.isKinematic = true;
				}
				else {
					pp.SetRigidBodyParam();
					pp.AddHingeAxis();
				}
			}

			// play mode set
			CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.PHYSICS;
			// wait target check
			if(GoalManager.ClearCondition == CONDITION.LEAVE || GoalManager.ClearCondition == CONDITION.LEAVE_CONTINUE) {
				// For the LEAVE conditions, the clear check does not start unless an object tagged
				// TAG_CLEAR_TARGET exists.
				GameObject clearTarget = GameObject.FindGameObjectWithTag(Tag.TAG_CLEAR_TARGET);
				if (clearTarget == null) {
					yield break;
				}
			}
			yield return null;
			yield return null; //ボタン<->物理モード間で残骸が残るバグの対策
			GoalManager.StartClearCheck();
		}
		/// <summary>
		/// ボタンで物理モードにする時にすでに配置されているものをゴールエリアを配置した以外のTransformの配下を削除し
		/// 以前のパーツの状態から復帰する
		/// </summary>
		public static void ChangePhysicsMode() {
			if(m_Instance == null)
				return;

			LoadPhysicsPartsList();
		}
		/// <summary>
		/// 制作モードにする時、物理パーツを削除し、重力の影響を無くす
		/// </summary>
		public static void ChangeCraftMode() {
			if(m_Instance == null)
				return;

			// Re-sorts the parts and sets CRAFT mode; it destroys nothing itself.
			SortParts();
			CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CRAFT;
		}
		#endregion
		#region common
		/// <summary>
		/// 設置されているものがあるか
		/// </summary>
		public static bool IsPartsDeployed() {
			if(m_Instance == null) {
				return false;
			}
			
			// Counts any direct child, not only parts.
			return m_Instance.transform.childCount > 0;
		}
		/// <summary>
		/// UIManagerのStock一覧に表示するリストを取得する
		/// </summary>
		/// <returns>The list.</returns>
		public static List<CraftParts> GetCraftPartsList() {
			if(m_Instance == null)
				return null;

			// Returns null outside CRAFT mode. Otherwise it returns a new list of every CraftParts
			// in the hierarchy, group members included.
			if(CraftStateManager.PlayMode != CraftStateManager.PLAY_MODE.CRAFT)
				return null;

			CraftParts[] craftPartsList = m_Instance.transform.GetComponentsInChildren<CraftParts>();
			return new List<CraftParts>(craftPartsList);
		}
		public static void TempGrouping(List<GameObject> _list) {
			if(m_Instance == null)
				return;

			// Creates an empty temporary group named with a timestamp and the group suffix, hands
			// it the objects to wrap, and selects it.
			GameObject group = new GameObject(CreateUniqueName() + NameTag.NAME_GROUP);
			CraftParts partsComponent = group.AddComponent<CraftParts>();
			partsComponent.transform.SetParent(m_Instance.transform);
			partsComponent.InitGroupTemp(_list);

			SortParts();
			SelectParts(partsComponent);
		}
		public static Transform GetTransform() {
			if(m_Instance == null)
				return null;

			return m_Instance.transform;
		}
		/// <summary>
		/// グループ作成処理
		/// </summary>
		public static void SetGroupParts() {
			if(m_Instance == null)
				return;

			if(!SelectCursor.IsSelect())
				return;

			// Only a temporary group on the cursor is made permanent; any other selection is
			// ignored.
			CraftParts group = SelectCursor.GetSelectParts();
			if(!group.CompareTag(Tag.TAG_GROUP_TEMP))
				return;

			group.InitCraftGroup();

			// history
			HistoryManager.SetHistoryGroup(group.GetDeployDataList());

			SelectCursor.Reselect();
		}
		public static void ReleaseGroupParts() {
			if(m_Instance == null)
				return;

			if(!SelectCursor.IsSelect())
				return;

			CraftParts group = SelectCursor.GetSelectParts();
			if(!group.CompareTag(Tag.TAG_GROUP))
				return;
			// The tag switches to temporary before history is recorded, so the history entry sees
			// the group as temporary.
			group.tag = Tag.TAG_GROUP_TEMP;

			// history(履歴は、GroupTempになった時点で変更)
			HistoryManager.SetHistoryGroup(group.GetDeployDataList());

			// Each member goes back under the manager as an independent, kinematic, selectable
			// part before the group object is destroyed.
			foreach (GameObject obj in group.GroupList) {
				CraftParts comp = obj.GetComponent<CraftParts>();
				if(comp == null)
					continue;
				
				comp.transform.SetParent(m_Instance.transform);
				comp.UseSelectCollider(true);
				comp.AddRigidbody();
				comp.PartsRigidbody.isKinematic = true;
			}
			
			Destroy(group.gameObject);

			DeselectParts();
			SortParts();
		}
		/// <summary>
		/// Timestamp to the millisecond, 17 digits long, used to name new parts, copies and groups.
		/// </summary>
		public static string CreateUniqueName() {
			return DateTime.Now.ToString("yyyyMMddHHmmssfff");
		}
		#endregion
		#region privateフィールド生成関数
		/// <summary>
		/// Builds a physics not-draw area from the Resources prefab rather than from a loaded
		/// asset, using the prefab's BoxCollider2D object as the body.
		/// </summary>
		private PhysicsParts SetPhysicsNotDrawArea(DeployParts _dp, Transform _parant) {
			GameObject notDrawArea = LoadNotDrawAreaPrefab(_dp.ObjectName);
			if(notDrawArea == null)
				return null;

			BoxCollider2D bc = notDrawArea.GetComponentInChildren<BoxCollider2D>();

			PhysicsParts panelComponent = notDrawArea.AddComponent<PhysicsParts>();
			panelComponent.Settings(bc.gameObject, _dp);

			notDrawArea.transform.SetParent(_parant);
			_dp.SetTransformParam(notDrawArea.transform);

			return panelComponent;
		}
		/// <summary>
		/// Craft version: also sizes the part from the box collider, applies the transform with
		/// isCenter false, and makes the part kinematic.
		/// </summary>
		private CraftParts SetCraftNotDrawArea(DeployParts _dp, Transform _parant) {
			GameObject notDrawArea = LoadNotDrawAreaPrefab(_dp.ObjectName);
			if(notDrawArea == null)
				return null;

			BoxCollider2D bc = notDrawArea.GetComponentInChildren<BoxCollider2D>();

			CraftParts panelComponent = notDrawArea.AddComponent<CraftParts>();
			panelComponent.Settings(bc.gameObject, _dp);
			panelComponent.CraftDataInit(bc);

			notDrawArea.transform.SetParent(_parant);
			_dp.SetTransformParam(notDrawArea.transform, isCenter: false);
			panelComponent.PartsRigidbody.isKinematic = true;

			return panelComponent;
		}
		/// <summary>
		/// Instantiates the prefab under a new root tagged TAG_NOT_DRAW on QUESTION_LAYER and
		/// resets the prefab's local transform. Returns null when the instance is not a GameObject.
		/// </summary>
		private static GameObject LoadNotDrawAreaPrefab(string _objName) {
			GameObject notDrawAreaObject = Instantiate(Resources.Load(CraftPrefabPath.NOT_DRAW_AREA)) as GameObject;
			if(notDrawAreaObject == null)
				return null;

			GameObject root = new GameObject(_objName);
			root.tag = Tag.TAG_NOT_DRAW;
			root.layer = LayerMask.NameToLayer(Layer.QUESTION_LAYER);

			notDrawAreaObject.transform.SetParent(root.transform);
			notDrawAreaObject.transform.localPosition = Vector3.zero;
			notDrawAreaObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
			notDrawAreaObject.transform.localScale = Vector3.one;

			return root;
		}
		/// <summary>
		/// Sets the HitCheckWall added by LoadClearRangePrefab with SelectClear(true), whereas the
		/// main creation path passes the goal condition to SelectClearInRange.
		/// </summary>
		private PhysicsParts SetPhysicsClearRangeObject(DeployParts _dp, Transform _parant) {
			GameObject go = LoadClearRangePrefab(_dp.ObjectName);
			if(go == null)
				return null;

			BoxCollider2D bc = go.GetComponentInChildren<BoxCollider2D>();

			PhysicsParts panelComponent = go.AddComponent<PhysicsParts>();
			panelComponent.Settings(bc.gameObject, _dp);
			panelComponent.ChangeColor();

			go.transform.SetParent(_parant);
			_dp.SetTransformParam(go.transform);

			go.GetComponentInChildren<HitCheckWall>().SelectClear(true);
			return panelComponent;
		}
		/// <summary>
		/// Craft version: sized from the box collider, placed with isCenter false, and left
		/// kinematic.
		/// </summary>
		private CraftParts SetCraftClearRangeObject(DeployParts _dp, Transform _parant) {
			GameObject go = LoadClearRangePrefab(_dp.ObjectName);
			if(go == null)
				return null;

			BoxCollider2D bc = go.GetComponentInChildren<BoxCollider2D>();

			CraftParts panelComponent = go.AddComponent<CraftParts>();
			panelComponent.Settings(bc.gameObject, _dp);
			panelComponent.CraftDataInit(bc);
			panelComponent.ChangeColor();
			go.transform.SetParent(_parant);
			_dp.SetTransformParam(go.transform, isCenter: false);

			if(panelComponent.CompareTag(Tag.TAG_CLEAR_RANGE))
				go.GetComponentInChildren<HitCheckWall>().SelectClear(true);

			panelComponent.PartsRigidbody.isKinematic = true;
			return panelComponent;
		}
		/// <summary>
		/// Creates a root tagged TAG_CLEAR_RANGE on OTHER_LAYER, with a HitCheckWall added to the
		/// prefab instance.
		/// </summary>
		private static GameObject LoadClearRangePrefab(string _objName) {
			GameObject go = Instantiate(Resources.Load(CraftPrefabPath.CLEAR_RANGE)) as GameObject;
			if(go == null)
				return null;

			GameObject root = new GameObject(_objName);
			root.tag = Tag.TAG_CLEAR_RANGE;
			root.layer = LayerMask.NameToLayer(Layer.OTHER_LAYER);

			go.transform.SetParent(root.transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.Euler(Vector3.zero);
			go.transform.localScale = Vector3.one;

			go.AddComponent<HitCheckWall>();
			return root;
		}
		/// <summary>
		/// Text parts pass no body to Settings.
		/// </summary>
		private PhysicsParts SetPhysicsTextObject(DeployParts _dp, Transform _parant) {
			GameObject go = LoadTextObjectPrefab(_dp.ObjectName);
			if(go == null)
				return null;

			PhysicsParts panelComponent = go.AddComponent<PhysicsParts>();
			panelComponent.Settings(null, _dp);
			panelComponent.ChangeColor();

			go.transform.SetParent(_parant);
			_dp.SetTransformParam(go.transform);

			return panelComponent;
		}
		/// <summary>
		/// Sized from the text mesh's renderer bounds, placed with isCenter false, and left
		/// kinematic.
		/// </summary>
		private CraftParts SetCraftTextObject(DeployParts _dp, Transform _parant) {
			GameObject go = LoadTextObjectPrefab(_dp.ObjectName);
			if(go == null)
				return null;

			MeshRenderer mr = go.GetComponentInChildren<MeshRenderer>();

			CraftParts panelComponent = go.AddComponent<CraftParts>();
			panelComponent.Settings(null, _dp);
			panelComponent.CraftDataInit(mr.bounds);
			panelComponent.ChangeColor();

			go.transform.SetParent(_parant);
			_dp.SetTransformParam(go.transform, isCenter: false);
			panelComponent.PartsRigidbody.isKinematic = true;

			return panelComponent;
		}
		/// <summary>
		/// The text mesh is lowered by 0.2 under its root and given the font from Resources.
		/// </summary>
		private static GameObject LoadTextObjectPrefab(string _objName) {
			GameObject go = Instantiate(Resources.Load(CraftPrefabPath.TEXT_PARTS)) as GameObject;
			if(go == null)
				return null;

			GameObject root = new GameObject(_objName);
			root.tag = Tag.TAG_TEXT_OBJECT;
			root.layer = LayerMask.NameToLayer(Layer.OTHER_LAYER);
			
			go.transform.SetParent(root.transform);
			go.transform.localPosition = new Vector3(0, -0.2f, 0);
			go.transform.localRotation = Quaternion.Euler(Vector3.zero);
			go.transform.localScale = Vector3.one;

			TextMesh tm = go.GetComponent<TextMesh>();
			tm.font = Resources.Load(ResorcesPath.TEXT_OBJECT_FONT) as Font;

			return root;
		}
		#endregion
		/// <summary>
		/// 一時的に物理挙動を開始させる
		/// </summary>
		public static void SelectPartsTempPhysics() {
			// Lets the selection fall under real physics for a trial. The targets are the
			// temporary group's members, or else the single part, and they are stored in
			// m_TempPhysicsList.
			if(m_Instance == null)
				return;

			if(!SelectCursor.IsSelect())
				return;

			CraftParts selectParts = SelectCursor.GetSelectParts();
			if(selectParts == null)
				return;

			m_Instance.m_TempPhysicsList.Clear();
			if(selectParts.CompareTag(Tag.TAG_GROUP_TEMP)) {
				foreach (GameObject groupObj in selectParts.GroupList) {
					CraftParts group = groupObj.GetComponent<CraftParts>();
					if(group == null)
						continue;
						
					m_Instance.m_TempPhysicsList.Add(group);
				}
			} else {
				m_Instance.m_TempPhysicsList.Add(selectParts);
			}

			// Deselecting first releases the cursor, so the parts move with no selection.
			DeselectParts();
			SortParts();

			// Each target's rigidbody takes its stored kinematic, mass and gravity values, and
			// hinged parts get their axis.
			foreach(CraftParts child in m_Instance.m_TempPhysicsList) {
				child.PartsRigidbody.isKinematic = child.IsKinematic;
				child.PartsRigidbody.mass = child.Weight;
				child.PartsRigidbody.gravityScale = child.GravityScale;
				if (child.IsHinge)
					child.AddHingeAxis();
			}

			CraftParts[] allCraftParts = m_Instance.GetComponentsInChildren<CraftParts>();
			// All parts, not only the targets, swap their selection collider for the prefab
			// colliders, so the moving parts can hit everything else.
			foreach(CraftParts craftParts in allCraftParts) {
				craftParts.UseSelectCollider(false);
				if(craftParts.PrefabParts == null)
					continue;

				Collider2D[] col2d = craftParts.PrefabParts.GetComponentsInChildren<Collider2D>();
				foreach(Collider2D c2d in col2d) {
					c2d.enabled = true;
				}
			}
		}
		/// <summary>
		/// Reverses SelectPartsTempPhysics. Each hinge joint is destroyed along with its connected
		/// body's object, every rigidbody becomes kinematic, and the colliders swap back.
		/// </summary>
		public static void TempPhysicsReturnCraft() {
			// tempとして作ったジョイントを削除
			HingeJoint2D[] tempJoint = m_Instance.GetComponentsInChildren<HingeJoint2D>();
			foreach(HingeJoint2D jnt in tempJoint) {
				Destroy(jnt.connectedBody.gameObject);
				Destroy(jnt);
			}

			Rigidbody2D[] tempRigidbodys = m_Instance.GetComponentsInChildren<Rigidbody2D>();
			foreach(Rigidbody2D rigidbodys in tempRigidbodys) {
				rigidbodys.isKinematic = true;
			}
			
			CraftParts[] allCraftParts = m_Instance.GetComponentsInChildren<CraftParts>();
			foreach(CraftParts craftParts in allCraftParts) {
				// Only top-level parts, whose parent has no CraftParts, get their selection
				// collider back; group members stay without one.
				if(craftParts.transform.parent.GetComponent<CraftParts>() == null)
					craftParts.UseSelectCollider(true);

				if(craftParts.PrefabParts == null)
					continue;

				Collider2D[] col2d = craftParts.PrefabParts.GetComponentsInChildren<Collider2D>();
				foreach(Collider2D c2d in col2d) { 
					c2d.enabled = false;
				}
			}

			// 変更があったものだけhistoryに保存するための処理
			if(m_Instance.m_TempPhysicsList.Count <= 0)
				return;

			// The moved targets are stored as one history change with their new positions. An
			// empty list records nothing.
			List<DeployParts> changeList = new List<DeployParts>();
			foreach(CraftParts selPartsList in m_Instance.m_TempPhysicsList) {
				changeList.Add(selPartsList.GetDeployData());
			}
			HistoryManager.SetHistorys(changeList);

			m_Instance.m_TempPhysicsList.Clear();
		}
		/// <summary>
		/// Delayed physics start for sleep mode: applies rigidbody values and hinges to every
		/// PhysicsParts, and does nothing while sleep is off.
		/// </summary>
		public static void SetRigidBodyParam() {
			if(m_Instance == null)
				return;

			if(!m_Instance.m_IsStartRigidBodySleep)
				return;

			PhysicsParts[] allCraftParts = m_Instance.transform.GetComponentsInChildren<PhysicsParts>();
			foreach(PhysicsParts pp in allCraftParts) {
				pp.SetRigidBodyParam();
				pp.AddHingeAxis();
			}
		}
		/// <summary>
		/// Loads the parts master from an AssetInformation in Resources behind a loading dialog,
		/// and waits until the asset is available. It uses m_Instance directly, so it must run
		/// after Awake.
		/// </summary>
		public static IEnumerator LoadPartsMasterData() {
			DialogManager.StartLoading();

			var ai = Resources.Load<AssetInformation>("AssetInformation/CraftPartsMaster");
			m_Instance.m_PartsMasterDataGameAsset = AssetLoadManager.Instance.GetAsset(ai);
			while(!m_Instance.m_PartsMasterDataGameAsset.Available) {
				yield return null;
			}

			m_Instance.m_PartsMasterData = m_Instance.m_PartsMasterDataGameAsset.Asset as CraftPartsMaster;
			DialogManager.CloseLoading();
		}
		/// <summary>
		/// Destroying the yard makes the next physics load rebuild it and reload its assets.
		/// </summary>
		public static void RemovePhysicsPartsYard() {
			if(m_Instance == null)
				return;

			if(m_Instance.m_PhysicsPartsYard == null)
				return;

			Destroy(m_Instance.m_PhysicsPartsYard);
			m_Instance.m_PhysicsPartsYard = null;
		}
		/// <summary>
		/// Releases a uuid's asset only when no CraftParts left under the manager uses it. A uuid
		/// not in the dictionary does nothing.
		/// </summary>
		private static void RemoveDeployGameAsset(string _uuid) {
			if(m_Instance == null)
				return;

			if(!m_Instance.m_DeployedGameAssetList.ContainsKey(_uuid))
				return;

			List<CraftParts> checkList = new List<CraftParts>();
			checkList.AddRange(m_Instance.GetComponentsInChildren<CraftParts>());
			List<CraftParts> findList = checkList.FindAll(
				delegate(CraftParts parts) {
					return parts.Uuid.Equals(_uuid);
				}
			);
			if(findList.Count > 0)
				return;

			AssetLoadManager.Instance.ReleaseAssetRef(m_Instance.m_DeployedGameAssetList[_uuid]);
			m_Instance.m_DeployedGameAssetList.Remove(_uuid);
		}
		public static void RemoveAllDeployGameAsset() {
			if(m_Instance == null)
				return;
			
			// The keys are copied first because removing from a Dictionary while enumerating its
			// Keys throws InvalidOperationException.
			var keyList = new List<string>();

			foreach(var key in m_Instance.m_DeployedGameAssetList.Keys) {
				keyList.Add(key);
			}

			foreach(var key in keyList) {
				AssetLoadManager.Instance.ReleaseAssetRef(m_Instance.m_DeployedGameAssetList[key]);
				m_Instance.m_DeployedGameAssetList.Remove(key);
			}

			m_Instance.m_DeployedGameAssetList.Clear();
		}
		/// <summary>
		/// Returns the distinct uuids in the list, groups included, that are not yet in
		/// m_DeployedGameAssetList. Parts with one of the three special tags and an empty uuid get
		/// their reserved uuid here, which changes the deploy data passed in.
		/// </summary>
		public static List<string> GetNewLoadUUIDList(List<DeployParts> _dpList) {
			if(m_Instance == null)
				return null;

			var stockUUIDList = new List<string>();

			foreach(var dp in _dpList) {
				if(string.IsNullOrEmpty(dp.Uuid) && dp.PartsTag.Equals(Tag.TAG_CLEAR_RANGE)) {
					dp.Uuid = SpecalPartsUUID.PARTS_CLEAR_RANGE;
				}
				if(string.IsNullOrEmpty(dp.Uuid) && dp.PartsTag.Equals(Tag.TAG_NOT_DRAW)) {
					dp.Uuid = SpecalPartsUUID.PARTS_NOT_DRAW;
				}
				if(string.IsNullOrEmpty(dp.Uuid) && dp.PartsTag.Equals(Tag.TAG_TEXT_OBJECT)) {
					dp.Uuid = SpecalPartsUUID.PARTS_TEXT_OBJECT;
				}

				if(!string.IsNullOrEmpty(dp.Uuid) && !stockUUIDList.Contains(dp.Uuid)) {
					stockUUIDList.Add(dp.Uuid);
				}

				// Example: with A already loaded and the list [A, group{A, B}], the recursive call
				// returns [B]. The stock list becomes [A, B], and the final filter leaves [B].
				if(dp.GroupList.Count <= 0)
					continue;

				var dpNewLoadUUIDList = GetNewLoadUUIDList(dp.GroupList);
				foreach(var uuid in dpNewLoadUUIDList) {
					if(!stockUUIDList.Contains(uuid)) {
						if(!m_Instance.m_DeployedGameAssetList.ContainsKey(uuid)) {
							stockUUIDList.Add(uuid);
						}
					}
				}
			}

			var stockList = new List<string>();
			foreach(var uuid in stockUUIDList) {
				if(!m_Instance.m_DeployedGameAssetList.ContainsKey(uuid)) {
					stockList.Add(uuid);
				}
			}

			return stockList;
		}
		/// <summary>
		/// Searches every category in order; the first match wins, and null means the uuid is not
		/// in the master. PartsMasterData must already be loaded.
		/// </summary>
		public static CraftPartsInformation GetPartsInformation(string _uuid) {
			CraftPartsInformation info = null;
			foreach(CraftPartsCategory cat in PartsMasterData.categories) {
				info = cat.partsInformations.Find(
					delegate(CraftPartsInformation _info) {
						return _info.uuid == _uuid;
					}
				);
				if(info != null)
					break;
			}

			return info;
		}
	}
}
