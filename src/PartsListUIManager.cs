/*
 * Builds the parts picker, a scrolling list that shows either a page of category folders or, once
 * a category is chosen, a back button followed by part icons, six per row. The selected category,
 * scroll position and thumbnail cache live on CraftModeUIManager. Back and folder presses end in
 * the static GetListData, which destroys the current rows and rebuilds them. Part icons load
 * thumbnails through AssetLoadManager, and PartsListUIManager's counter caps concurrent loads at
 * six. CreateList waits for that counter to reach zero before restoring the scroll position, and
 * pressing a part spawns it through PartsManager and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft.define;

public class BackIcon : IconBase
{
    /// <summary>
    /// Returns to the folder page by clearing the category and setting the scroll to 1.0, the top
    /// of a ScrollRect's vertical range, before rebuilding.
    /// </summary>
    protected override void PushProcess()
    {
        base.PushProcess();
        CraftModeUIManager.SelectCategory = null;
        CraftModeUIManager.PageScrollValue = 1.0f;
        PartsListUIManager.GetListData();
    }
}

public class FolderIcon : IconBase
{
    private jp.co.lanvivia.qcraft.CraftPartsCategory m_Category;

    /// <summary>
    /// Must run before the icon is pressed, since PushProcess hands m_Category to
    /// CraftModeUIManager.
    /// </summary>
    public void Init(jp.co.lanvivia.qcraft.CraftPartsCategory _category)
    {
        m_Category = _category;
        m_Text.text = m_Category.displayName;
    }

    protected override void PushProcess()
    {
        base.PushProcess();
        // Tints the folder magenta as press feedback; the rebuild that follows destroys this icon
        // along with its row.
        m_Image.color = Color.magenta;
        CraftModeUIManager.SelectCategory = m_Category;
        PartsListUIManager.GetListData();
    }
}

public class IconBase : Button
{ 
    /// <summary>
    /// アイコン用画像
    /// </summary>
    [SerializeField]
    protected Image m_Image;
    /// <summary>
    /// テキスト
    /// </summary>
    [SerializeField]
    protected Text m_Text;

    /// <summary>
    /// 親を変える（アンカーも調整する）
    /// </summary>
    public void SetParant(RectTransform _parant, Vector3 _pos)
    {
        // Keeps a scale of one after reparenting and places the icon by anchored position. Callers
        // pass x = 53 + column * 105 and y = -75, so columns 0 to 5 sit at 53, 158, 263, 368, 473
        // and 578.
        RectTransform _rt = GetComponent<RectTransform>();
        _rt.SetParent(_parant);
        _rt.localScale = Vector3.one;
        _rt.anchoredPosition3D = _pos;
    }

    /// <summary>
    /// ボタンが押されたとき
    /// </summary>
    public void PushButton()
    {
        // ボタン音
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // Subclasses override PushProcess and call the base first, so the sound is played once
        // here for every icon type.
        PushProcess();
    }

    /// <summary>
    /// 押した場合の動作を書く
    /// </summary>
    protected virtual void PushProcess()
    { }

    public virtual void ReleaseData()
    { }
}

public class PartsIcon : IconBase
{
    /// <summary>
    /// パーツの情報
    /// </summary>
    private jp.co.lanvivia.qcraft.CraftPartsInformation m_PartInfo;

    /// <summary>
    /// サムネイルを読み込み中か（読み込み数に数えられている間）
    /// </summary>
    private bool m_IsLoading;

    /// <summary>
    /// パーツの情報をセットする
    /// </summary>
    public void SetInfo(jp.co.lanvivia.qcraft.CraftPartsInformation _info)
    {
        // The image is made fully transparent first, so nothing shows until a sprite is set. Parts
        // without a thumbnail stay blank, cached thumbnails show at once, and the rest load in a
        // coroutine.
        m_PartInfo = _info;
        m_Text.text = m_PartInfo.partsName;
        m_Image.sprite = null;
        m_Image.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        if (_info.thumbnail == null)
        {
            return;
        }
        // LoadedGameAssetList keeps loaded thumbnails by part uuid across rebuilds, until
        // GetListData releases them on a category change.
        if (CraftModeUIManager.LoadedGameAssetList.ContainsKey(_info.uuid))
        {
            jp.co.zenvelia.resman.res.GameAsset _ga = CraftModeUIManager.LoadedGameAssetList[_info.uuid];
            m_Image.sprite = _ga.Asset as Sprite;
            m_Image.color = Color.white;
            return;
        }
        StartCoroutine(LoadThumbnail());
    }

    IEnumerator LoadThumbnail()
    {
        // ローディング制御
        while (PartsListUIManager.LoadIconCount >= 6)
        {
            yield return null;
        }
        PartsListUIManager.AddLoadCount();
        // m_IsLoading marks that this icon holds one slot of the counter, so OnDestroy can return
        // it if the icon dies before the load ends.
        m_IsLoading = true;

        jp.co.zenvelia.resman.res.GameAsset _ga = jp.co.zenvelia.resman.res.AssetLoadManager.Instance.GetAsset(m_PartInfo.thumbnail);

        while (_ga.Finished == false)
        {
            yield return null;
        }

        // Only successful loads are cached, in both the dictionary and the uuid list that
        // GetListData walks when releasing; failures are logged and the image stays transparent.
        if (_ga.Result == jp.co.zenvelia.resman.res.AssetErrorCode.NONE)
        {
            m_Image.sprite = _ga.Asset as Sprite;
            m_Image.color = Color.white;
            CraftModeUIManager.LoadedGameAssetList.Add(m_PartInfo.uuid, _ga);
            CraftModeUIManager.LoadedUuidList.Add(m_PartInfo.uuid);
        }
        else
        {
            Debug.Log(m_PartInfo.uuid + " Error= " + _ga.Result);
        }

        // An icon destroyed mid-load takes its count back in OnDestroy instead.
        m_IsLoading = false;
        PartsListUIManager.SubLoadCount();
    }

    /// <summary>
    /// 読み込み中に破棄された場合は読み込み数を戻す
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Destroying the icon stops its coroutine. Without this the slot taken in LoadThumbnail
        // would never be freed, and CreateList's final wait would not end.
        if (m_IsLoading)
        {
            PartsListUIManager.SubLoadCount();
        }
    }

    /// <summary>
    /// ボタンが押されたとき
    /// </summary>
    protected override void PushProcess()
    {
        base.PushProcess();

        // パーツの生成
        jp.co.lanvivia.physics.craft.PartsManager.AddPartsToLoadAsset(m_PartInfo);

        // CloseList saves the scroll position before the dialog closes.
        PartsListUIManager.CloseList();
    }
}

public class PartsListUIManager : DialogBase
{
    private static PartsListUIManager m_Instance = null;

    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private GameObject m_ListLoading;

    private List<IconBase> m_PartsButtonList = new List<IconBase>();

    private bool m_IsCreatingList = false;


    [SerializeField]
    private int m_LoadIconCount;
    /// <summary>
    /// The load counter accessors are static; they read 0 or do nothing while no instance exists.
    /// </summary>
    public static int LoadIconCount
    {
        get
        {
            if (m_Instance == null)
            {
                return 0;
            }
            return m_Instance.m_LoadIconCount;
        }
    }

    public static void AddLoadCount()
    {
        if (m_Instance == null)
        {
            return;
        }
        m_Instance.m_LoadIconCount++;
    }

    public static void SubLoadCount()
    {
        if (m_Instance == null)
        {
            return;
        }
        m_Instance.m_LoadIconCount--;
    }

    protected override void AwakeProcess()
    {
        base.AwakeProcess();

        m_Instance = this;
        // The ScrollRect is looked up on the PartsView child, replacing any value assigned in the
        // inspector.
        Transform _t = transform.FindChild("PartsView");
        m_ScrollRect = _t.GetComponent<ScrollRect>();
    }

    protected override void Init()
    {
        base.Init();

        // Hides the loading indicator and builds the list for whatever category CraftModeUIManager
        // currently holds.
        m_Instance.m_ListLoading.SetActive(false);
        GetListData();
    }

    public void PushCloseList()
    {
        // ボタン音
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        CloseList();
    }

    public static void GetListData()
    {
        if (m_Instance == null)
        {
            return;
        }
        // リストの破棄
        if (m_Instance.m_PartsButtonList.Count > 0)
        {
            m_Instance.m_IsCreatingList = false;
            // Rows are destroyed as direct children of the content, and their icons go with them.
            // m_PartsButtonList is cleared because CreateLine uses its count to decide where to
            // resume.
            foreach (RectTransform _children in m_Instance.m_ScrollRect.content)
            {
                // 生成したリストの破棄
                Destroy(_children.gameObject);
            }
            m_Instance.m_PartsButtonList.Clear();
        }

        // リストを生成する
        if (CraftModeUIManager.SelectCategory == null)
        {
            m_Instance.m_ListLoading.SetActive(false);
            m_Instance.CreateFirstPage();
        }
        else
        {
            // Cached thumbnails are released and dropped only when the selection differs from the
            // last category that finished building; reopening the same category reuses them.
            if (CraftModeUIManager.SelectCategory != CraftModeUIManager.LastSelectCategory)
            {
                // 1つ前のカテゴリーとローディング済みのModelが異なる場合、アセットの解放を行う
                foreach (string _str in CraftModeUIManager.LoadedUuidList)
                {
                    jp.co.zenvelia.resman.res.AssetLoadManager.Instance.ReleaseAssetRef(CraftModeUIManager.LoadedGameAssetList[_str]);
                    CraftModeUIManager.LoadedGameAssetList.Remove(_str);
                }
                CraftModeUIManager.LoadedUuidList.Clear();
            }
            m_Instance.m_IsCreatingList = true;
            m_Instance.StartCoroutine(m_Instance.CreateList());
        }
    }

    /// <summary>
    /// 一覧を生成する
    /// </summary>
    IEnumerator CreateList()
    {
        // Nothing is built until PartsManager has master data.
        if (jp.co.lanvivia.physics.craft.PartsManager.PartsMasterData == null)
        {
            yield break;
        }

        bool _firstFlag = true;

        List<jp.co.lanvivia.qcraft.CraftPartsInformation> _partInfoList = CraftModeUIManager.SelectCategory.partsInformations;
        // An empty category still gets one row holding only the back button.
        if (_partInfoList.Count <= 0)
        {
            RectTransform _lineRt = LoadLinePrefab();
            CreateLine(_lineRt, _partInfoList, _firstFlag);
            m_IsCreatingList = false;
            yield break;
        }

        int _count = 0;
        // The loading indicator shows only when no thumbnails are cached yet, since cached icons
        // appear at once.
        bool _isAssetLoad = CraftModeUIManager.LoadedGameAssetList.Count <= 0;
        m_ListLoading.SetActive(_isAssetLoad);
        // m_PartsButtonList also counts the back button, so the loop ends once it holds parts + 1
        // entries. With 13 parts, row one takes the back button and parts 0 to 4, row two parts 5
        // to 10 and row three parts 11 and 12, leaving 14 entries.
        while (m_PartsButtonList.Count <= _partInfoList.Count)
        {
            RectTransform _lineRt = LoadLinePrefab();
            CreateLine(_lineRt, _partInfoList, _firstFlag);
            _firstFlag = false;
            _count++;
            // Yields after every fifth row to spread the instantiation over frames.
            if (_count % 5 == 0)
            {// ラインをいくつか生成するのをまとめて行う
                yield return null;
            }
            if (m_IsCreatingList == false)
            {
                yield break;
            }
        }
        // Waits at least one frame, then until every thumbnail load has given back its slot. Only
        // then are the saved scroll and last-selected category applied.
        do
        {
            yield return null;
        }
        while (m_LoadIconCount > 0);

        m_ScrollRect.verticalNormalizedPosition = CraftModeUIManager.PageScrollValue;
        CraftModeUIManager.LastSelectCategory = CraftModeUIManager.SelectCategory;
        m_IsCreatingList = false;
        m_ListLoading.SetActive(false);
    }

    /// <summary>
    /// 1ラインのオブジェクトの読み込み
    /// </summary>
    /// <returns></returns>
    private RectTransform LoadLinePrefab()
    {
        GameObject _go = Instantiate(Resources.Load(CraftPrefabPath.PREFAB_PARTS_LIST_LINE)) as GameObject;
        RectTransform _rt = _go.GetComponent<RectTransform>();
        _rt.SetParent(m_ScrollRect.content);
        _rt.localScale = Vector3.one;
        _rt.anchoredPosition3D = Vector3.zero;
        return _rt;
    }

    /// <summary>
    /// 一番最初のページを生成する
    /// </summary>
    private void CreateFirstPage()
    {
        if (jp.co.lanvivia.physics.craft.PartsManager.PartsMasterData == null)
        {
            return;
        }

        List<string> _list = new List<string>();
        foreach (jp.co.lanvivia.qcraft.CraftPartsCategory _pc in jp.co.lanvivia.physics.craft.PartsManager.PartsMasterData.categories)
        {
            _list.Add(_pc.displayName);
        }
        // Categories are laid out six per row in master data order; with 14 categories the rows
        // hold 6, 6 and 2 folders.
        for (int _i = 0; _i < _list.Count; _i += 6)
        {
            RectTransform _rt = LoadLinePrefab();
            for (int _index = _i; _index < _i + 6; _index++)
            {
                if (_index >= _list.Count)
                {
                    break;
                }

                GameObject _newGo = Instantiate(Resources.Load(CraftPrefabPath.PREFAB_FOLDER)) as GameObject;
                FolderIcon _fi = _newGo.GetComponent<FolderIcon>();
                _fi.SetParant(_rt, new Vector3(53 + (_index - _i) * 105, -75, 0.0f));
                _fi.Init(jp.co.lanvivia.physics.craft.PartsManager.PartsMasterData.categories[_index]);
                m_PartsButtonList.Add(_fi.GetComponent<IconBase>());
            }
        }
    }

    /// <summary>
    /// リストの行を生成する
    /// </summary>
    private void CreateLine(RectTransform _parant,
        List<jp.co.lanvivia.qcraft.CraftPartsInformation> _list, bool _first)
    {
        // _listTop is the column within this row, and on the first row the back button takes
        // column 0, so at most five parts follow it. The loop resumes at m_PartsButtonList.Count -
        // 1, the number of part icons already made, because the back button is one of the entries.
        int _listTop = 0;
        if (_first)
        {
            // 1ページ目の場合バックボタンを設置する
            CreateBackButton(_parant, 0);
            _listTop++;
        }

        // 戻るボタンを除いた生成済みの数から続きを生成する
        for (int _i = m_PartsButtonList.Count - 1; _i < _list.Count; _i++)
        {
            // ライン上に生成
            GameObject _go = Instantiate(Resources.Load(CraftPrefabPath.PREFAB_PARTS)) as GameObject;
            PartsIcon _pi = _go.GetComponent<PartsIcon>();
            _pi.SetParant(_parant, new Vector3(53 + _listTop * 105, -75, 0.0f));
            _pi.SetInfo(_list[_i]);
            m_PartsButtonList.Add(_go.GetComponent<IconBase>());
            _listTop++;
            // Stops at six columns, so the next call starts a new row.
            if(_listTop >= 6)
            {
                break;
            }
        }
    }

    /// <summary>
    /// 一覧を戻るボタンを生成する
    /// </summary>
    private void CreateBackButton(RectTransform _parant, int _index)
    {
        GameObject _go = Instantiate(Resources.Load(CraftPrefabPath.PREFAB_BACK)) as GameObject;
        BackIcon _bi = _go.GetComponent<BackIcon>();
        _bi.SetParant(_parant, new Vector3(53 + _index * 105, -75, 0.0f));
        m_PartsButtonList.Add(_bi);
    }

    /// <summary>
    /// 一覧を閉じる
    /// </summary>
    public static void CloseList()
    {
        if (m_Instance == null)
        {
            return;
        }

        // The scroll position is remembered only inside a category; the folder page always reopens
        // at the top.
        if (CraftModeUIManager.SelectCategory == null)
        {
            CraftModeUIManager.PageScrollValue = 1.0f;
        }
        else
        {
            CraftModeUIManager.PageScrollValue = m_Instance.m_ScrollRect.verticalNormalizedPosition;
        }

        m_Instance.CloseDialog();
    }
}
