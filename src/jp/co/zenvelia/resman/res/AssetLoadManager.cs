/*
 * Keeps one persistent loader component that caches loaded assets by a virtual path key with
 * reference counts, moves loader objects through a pending list and an active list each frame, and
 * works out which downloaded assets must be fetched again. GetAsset returns a cached GameAsset, or
 * creates a loader and queues it. Update then starts up to LoadingThreshold pending loaders per
 * frame and disposes the finished ones. ReleaseAssetRef and GC drop entries whose count reaches
 * zero. SetAllDownloadedAssetInformationList is a coroutine that compares a new asset list with
 * the stored table and fills the diff, question and bundle lists that callers read.
 */
using System.Collections.Generic;
using System.Linq;
using jp.co.zenvelia.resman.res.loader;
using jp.co.zenvelia.resman.util;
using System;
using UnityEngine;
using System.Collections;

namespace jp.co.zenvelia.resman.res {
    //Unityオブジェクト管理クラス
    public class AssetLoadManager : MonoBehaviour {

        /// <summary>
        /// Set lazily by Instance, which prefers a component already in the scene over creating
        /// one.
        /// </summary>
        protected static AssetLoadManager instance = null;

        /// <summary>
        /// Prefixes that GetVirtualPathName puts in front of each key, one per AssetLocation, so
        /// the same path in two locations gives two separate cache entries.
        /// </summary>
        protected static readonly string ASSET_SCEME_LOCAL = "local://";
        protected static readonly string ASSET_SCEME_STREAMING_ASSETS = "streamingassets://";
        protected static readonly string ASSET_SCEME_DOWNLOADED = "downloaded://";
        /// <summary>
        /// These are initial capacities only; the collections grow past them.
        /// </summary>
        protected static readonly int DEFAULT_ASSET_LIST_BUFFERSIZE = 100000;
        /// <summary>
        /// Default for LoadingThreshold, the number of pending loaders Update starts in one frame.
        /// </summary>
        protected static readonly int DEFAULT_LOAD_THRESHOLD = 4;

        //ダウンロードされているアセットページに記載されているアセットのリスト(nowStatus/assets)
        protected readonly Dictionary<string, AssetInformation> downloadedAssetInformationTable = new Dictionary<string, AssetInformation>(DEFAULT_ASSET_LIST_BUFFERSIZE);

        //差分リスト
        protected readonly List<AssetInformation> diffAssetInformationList = new List<AssetInformation>(DEFAULT_ASSET_LIST_BUFFERSIZE);

        //一問一話で出題に使用される一問のアセット(nowStatus/download/questions:/*.new)リスト
        protected readonly List<AssetInformation> questionAssetList = new List<AssetInformation>(2000);

        //キューにいれられているローダー
        protected readonly List<IAssetLoader> queue = new List<IAssetLoader>(64);

        //保留中なローダー
        protected readonly List<IAssetLoader> pendingQueue = new List<IAssetLoader>(64);

        //すでにロードされてるアセットのリスト(バーチャルパス文字列)
        protected readonly Dictionary<string, GameAsset> loaded = new Dictionary<string, GameAsset>(256);


        protected void Awake() {
            // Keeps the manager, its loader children and its cache alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        public static  AssetLoadManager Instance {
            get {
                if (instance == null) {
                    Type t = typeof (AssetLoadManager);
                    // A component already in the scene is reused as is; only a newly created one
                    // runs InitVariables. AddComponent runs Awake first, so the new object is
                    // already marked to survive scene loads.
                    if ((instance = (AssetLoadManager) FindObjectOfType (t)) == null) {
                        instance = new GameObject ("ResourceLoader").AddComponent<AssetLoadManager> ();
                        instance.InitVariables ();
                    }
                }
                return instance;
            }
        }

        public virtual void InitVariables() {
            // GC runs before the clears, so assets with a zero count are disposed and not just
            // forgotten; assets that are still referenced are only dropped from the table.
            GC ();

            loaded.Clear ();
            queue.Clear ();
            pendingQueue.Clear ();

            downloadedAssetInformationTable.Clear ();
            diffAssetInformationList.Clear ();
            questionAssetList.Clear ();

            // The threshold is written through the static instance, so instance must already be
            // set, as it is when Instance calls this.
            instance.LoadingThreshold = DEFAULT_LOAD_THRESHOLD;
        }

        /// <summary>
        /// This is a coroutine, so it does nothing until StartCoroutine or another iterator drives
        /// it, and the lists it fills are complete only after it ends. With an empty table it seeds
        /// the table from list and marks every downloaded file. Otherwise it compares each entry
        /// with the stored one.
        /// </summary>
        public IEnumerator SetAllDownloadedAssetInformationList(List<AssetInformation> list) {
            int startTime = DateTime.Now.Millisecond;

            //ビジーポーリングチェッカー
            Func<bool> IsTriggerYield = () => {
                // Millisecond is only the 0 to 999 part of the clock, so the difference goes
                // negative when a second boundary passes. For example, start 980 and now 10 give
                // -970, which also counts as time to yield. Otherwise it yields once more than 50
                // ms have passed, then restarts the count.
                int now = DateTime.Now.Millisecond - startTime;
                if (now < 0 || now > 50) {
                    startTime = DateTime.Now.Millisecond;
                    return true;
                }
                return false;
            };

            //Diffを生成する
            if (downloadedAssetInformationTable.Count > 0) {
                List<AssetInformation> diff = DiffAssetInformationList;
                // The diff and question lists are emptied in place, so any references callers kept
                // from an earlier run see the new contents.
                diff.Clear ();
                questionAssetList.Clear ();

                foreach (AssetInformation inf in list) {
                    // Yielding here spreads a long list over several frames instead of stalling
                    // one frame.
                    if (IsTriggerYield.Invoke ()) {
                        yield return null;
                    }

                    // Questions are collected before the filter below, so they are listed whatever
                    // their location or type.
                    if (inf.assetType == AssetType.Question) {
                        questionAssetList.Add (inf);
                    }

                    // The index and manifest entries, and anything not in downloaded storage, take
                    // part in neither the diff nor the table update.
                    if (inf.assetType == AssetType.AllAssetInformations
                        || inf.assetType == AssetType.AssetBundleManifest || inf.assetLocation != AssetLocation.Downloaded) {
                        continue;
                    }

                    string key = GetVirtualPathName (inf);
                    AssetInformation nowInf = null;
                    AssetInformation diffAsset = null;
                    if (downloadedAssetInformationTable.ContainsKey (key)) {
                        nowInf = downloadedAssetInformationTable [key];
                    }

                    // A key not seen before is new: its parent bundle is marked if it has one,
                    // otherwise the file itself.
                    if (nowInf == null) {
                        if (inf.parent != null) {
                            diffAsset = inf.parent;
                        } else {
                            diffAsset = inf;
                        }
                    } else {
                        // exist checks the new entry's file on disk; packed is true for container
                        // entries such as PackedAssetInformations.
                        bool sameCrc = inf.crc32 == nowInf.crc32;
                        bool sameVer = inf.version == nowInf.version;
                        bool exist = AssetUtil.ExistDownloadedAsset (inf);
                        bool packed = inf.HaveChildrenSupported ();
                        AssetInformation nowParent = nowInf.parent;
                        AssetInformation parent = inf.parent;
                        // When both the old and the new entry belong to a bundle, the bundles'
                        // checksum and version decide, together with whether the file exists. For
                        // example, equal CRCs but version 3 against 4 marks the new parent.
                        if (parent != null && nowParent != null) {
                            sameCrc = parent.crc32 == nowParent.crc32;
                            sameVer = parent.version == nowParent.version;
                            if (!exist || !sameCrc || !sameVer) {
                                diffAsset = parent;
                            }
                        } else if ((!exist && !packed) || (!sameCrc || !sameVer)) {
                            diffAsset = inf;
                        }
                    }

                    // A bundle shared by many children is added only once.
                    if (diffAsset != null && !diff.Contains (diffAsset)) {
                        Debug.Log ("Detected diff file: " + diffAsset.assetName);
                        diff.Add (diffAsset);
                    }

                    // The table is updated only for entries found to differ, so unchanged
                    // entries keep their previous information. Each entry is stored as itself,
                    // also a child whose parent bundle is what is downloaded.
                    if (diffAsset != null) {
                        downloadedAssetInformationTable [key] = inf;
                    }
                }
            }
            else {
                List<AssetInformation> diff = DiffAssetInformationList;
                diff.Clear ();
                questionAssetList.Clear ();

                foreach (AssetInformation i in list) {
                    if (IsTriggerYield.Invoke ()) {
                        yield return null;
                    }

                    // On the first run every entry goes into the table, including the
                    // non-downloaded ones that are skipped below.
                    downloadedAssetInformationTable [GetVirtualPathName (i)] = i;

                    if (i.assetType == AssetType.Question) {
                        questionAssetList.Add (i);
                    }

                    if (i.assetLocation != AssetLocation.Downloaded) {
                        continue;
                    }

                    AssetInformation parent = i.parent;
                    // Children of a bundle add the bundle once, whatever the state of their own
                    // file.
                    if (parent != null) {
                        if (!diff.Contains (parent)) {
                            diff.Add (parent);
                        }
                    } else {
                        // A packed container with no parent of its own is not marked by itself
                        // here.
                        if (i.HaveChildrenSupported ()) {
                            continue;
                        }

                        // The index and the manifest are added only when their file is missing.
                        if (i.assetType != AssetType.AllAssetInformations && i.assetType != AssetType.AssetBundleManifest || !AssetUtil.ExistDownloadedAsset (i)) {
                            diff.Add (i);
                        }
                    }
                }
            }


            //ソート
            if (questionAssetList.Count > 0) {
                // Both branches sort by name with string.Compare, which is culture sensitive, so
                // callers get the same order for the same names.
                questionAssetList.Sort ((a, b) => {
                    return string.Compare (a.assetName, b.assetName);
                });
            }

            // アセットバンドルの処理
            // アセットバンドルファイルリストを作成しておく
            Func<FileType, List<AssetInformation>> extractByFileType = (type) => {
                // The list is built from the whole input, not only the diff, so it holds every
                // asset bundle entry. It is a new list on each run, unlike the diff and question
                // lists, which keep their identity.
                return list.FindAll (x => x.fileType == type);
            };
            AssetBundleFileList = extractByFileType.Invoke (FileType.AssetBundle);
        }

        public int GetAllDownloadedAssetInformationCount() {
            return downloadedAssetInformationTable.Count;
        }

        //差分のAssetInformationをセットする
        //差分リストを取得する。差分ファイルのダウンロードを行うために使用する
        public List<AssetInformation> DiffAssetInformationList {
            get {
                // The getter hands out the internal list itself and the setter copies into it, so
                // references taken earlier see later changes; a null value just empties it.
                return diffAssetInformationList;
            }
            set {
                diffAssetInformationList.Clear ();
                if (value != null) {
                    diffAssetInformationList.AddRange (value);
                }
            }
        }

        //アセットバンドルのダウンロードリストを取得する。
        public List<AssetInformation> AssetBundleFileList {
            get;
            set;
        }

        //一問のリストのダウンロードを行うため、外部から参照するリスト
        public List<AssetInformation> QuestionAssetList {
            get {
                return questionAssetList;
            }
        }

        //ロード待ち行列
        public int QueueCount {
            get {
                return queue.Count();
            }
        }

        public int PendingQueueCount {
            get {
                return pendingQueue.Count();
            }
        }

        //ロードが終了したかどうか
        public bool IsLoadingFinished {
            get {
                // Both lists being empty means no loader is waiting to start or waiting to finish.
                return (PendingQueueCount == 0 && QueueCount == 0);
            }
        }

        public AssetBundleManifest AssetbundleManifest {
            get;
            set;
        }

        //1フレームにロードする最大数しきい値
        public int LoadingThreshold {
            get;
            set;
        }

        //指定されたアセットのローダーを生成
        public IAssetLoader CreateLoader(AssetInformation info) {
            // Each loader gets its own GameObject under the manager, named after its location, so
            // Dispose can destroy that loader alone. Locations other than the three handled leave
            // go null, and the method returns null with a warning.
            GameObject go = null;
            IAssetLoader loader = null;
            switch (info.assetLocation) {
                case AssetLocation.Local:
                    go = new GameObject ();
                    // Local assets choose between the asynchronous and the synchronous local
                    // loader by enabledLoadAsync; the other locations ignore that flag here.
                    if (info.enabledLoadAsync) {
                        loader = go.AddComponent<LocalAssetAsyncLoader> ();
                    }
                    else {
                        loader = go.AddComponent<LocalAssetLoader> ();
                    }

                    loader.SetAssetInformation (info);
                    break;

                case AssetLocation.Downloaded:
                    go = new GameObject ();
                    loader = go.AddComponent<DownloadedAssetLoader> ();
                    loader.SetAssetInformation (info);
                    break;

                case AssetLocation.StreamingAssets:
                    go = new GameObject ();
                    loader = go.AddComponent<StreamingAssetsLoader> ();
                    loader.SetAssetInformation (info);
                    break;
            }

            if (go == null) {
                Debug.LogWarning ("CreateLoader : NOT FOUND");
                return null;
            }

            go.name = "Loader(" + info.assetLocation.ToString () + ")";
            go.transform.SetParent (this.gameObject.transform);
            return loader;
        }

        //GameResourcesを生成する
        public virtual GameAsset GetAsset<T>(string assetName, string assetPath, AssetLocation location, FileType fileType, AssetType assetType) where T : AssetInformation {
            // A new ScriptableObject is created on every call, even when the key is already
            // loaded; GetAsset keeps only copies of it, so it is destroyed once asked.
            AssetInformation assetInformation = ScriptableObject.CreateInstance<T>();
            assetInformation.assetName = assetName;
            assetInformation.assetPath = assetPath;
            assetInformation.assetLocation = location;
            assetInformation.fileType = fileType;
            assetInformation.assetType = assetType;
            GameAsset asset = GetAsset(assetInformation);
            Destroy(assetInformation);
            return asset;
        }

        //GameResourcesを生成する
        public virtual GameAsset GetAsset(AssetInformation info) {
            // The cache key is built only from location, file type and path, so two requests that
            // differ in other fields share one entry.
            string key = GetVirtualPathName (info);
            GameAsset asset;

            //すでにロード済みの場合は、ローダはすでに破棄されているので、戻って終了
            if (loaded.ContainsKey (key)) {
                asset = loaded [key];
                // Protected assets are never counted, so ReleaseAssetRef cannot free them either.
                if (!asset.Protect) {
                    asset.RefCount++;
                }

                return asset;
            }

            IAssetLoader loader = CreateLoader (info);
            if (loader != null) {
                loader.SetAssetInformation (info);
                // Apart from synchronous StreamingAssets loads, the loader is only queued here;
                // Update starts it on a later frame.
                if (info.enabledLoadAsync) {
                    pendingQueue.Add (loader);
                }
                else {
                    //StreamingAssetsの場合は即時ロードにしている
                    if (info.assetLocation == AssetLocation.StreamingAssets) {
                        // This loader is started at once and disposed right away, instead of going
                        // through Update's lists.
                        loader.Load ();
                        loader.Dispose ();
                    }
                    else {
                        pendingQueue.Add (loader);
                    }
                }
                // The GameAsset is returned at once, before it is filled, so callers poll Finished
                // or Available. It starts with one reference, held by this caller.
                asset = loader.GetAsset ();
                asset.RefCount = 1;
                loaded [key] = asset;
                return asset;
            }
            else {
                Debug.LogError ("LOADER NOT FOUND : " + info.assetPath);
            }

            return null;
        }

        //GameAssetへの参照を減らす
        public GameAsset ReleaseAssetRef(GameAsset res) {
            // Returns null once the asset is freed, so callers can overwrite their reference with
            // the result. For example, RefCount 2 becomes 1 and the asset comes back; RefCount 1
            // becomes 0, the entry leaves the cache, the asset is disposed and null comes back.
            // Protected assets, and assets already at 0, pass through unchanged.
            if (res == null)  {
                return null;
            }

            if (!res.Protect && res.RefCount > 0) {
                res.RefCount--;

                //参照カウントが0になったら解放()
                if (res.RefCount == 0) {
                    // The key is rebuilt from the asset's own AssetInformation, which the loader
                    // filled from the request through CopyTo, so it matches the key GetAsset
                    // stored as long as location, file type and path were copied.
                    loaded.Remove (GetVirtualPathName (res.AssetInformation));
                    res.Dispose ();
                    return null;
                }
            }

            return res;
        }

        //アセットバンドルやアセットをユニークキーとしてパス文字列を生成(画面デバッグ用)
        private static string GetVirtualPathName(AssetInformation inf) {
            string str = string.Empty;

            switch (inf.assetLocation) {
                case AssetLocation.Local:
                    str += ASSET_SCEME_LOCAL;
                    break;

                case AssetLocation.Downloaded:
                    str += ASSET_SCEME_DOWNLOADED;
                    break;

                case AssetLocation.StreamingAssets:
                    str += ASSET_SCEME_STREAMING_ASSETS;
                    break;
            }

            switch (inf.fileType) {
                case FileType.Asset:
                    str += "UnityAsset/";
                    break;

                case FileType.AssetBundle:
                    str += "AssetBundle/";
                    break;

                case FileType.Binary:
                    str += "Binary/";
                    break;
            }

            str += inf.assetPath;

            return str;
        }

        //フレーム毎の更新
        protected virtual void Update () {
            //指定された数だけ、ロードを開始する
            int n = Math.Min (this.LoadingThreshold, this.PendingQueueCount);
            n = Math.Max (n, 1);
            for (int i = 0; i < n && this.PendingQueueCount > 0; ++i) {
                IAssetLoader loader = pendingQueue [0];
                loader.Load ();
                // Load is called before the move, so a loader that finishes at once is still
                // disposed by the check below.
                queue.Add (loader);
                pendingQueue.RemoveAt (0);
            }

            if (this.QueueCount == 0)
                return;

            //ローダのコルーチンでは完了しないので、直接ロードステータスを見る
            n = Math.Min (this.LoadingThreshold, this.PendingQueueCount);
            n = Math.Max (n, 1);
            // The index moves on only when nothing is removed, because RemoveAt shifts the next
            // loader into slot i.
            for (int i = 0; i < n && i < this.QueueCount; ) {
                if (queue [i].IsFinished ()) {
                    // Disposing destroys the loader's GameObject; the GameAsset it filled stays in
                    // the cache.
                    queue [i].Dispose ();
                    queue.RemoveAt (i);
                }
                else {
                    i++;
                }
            }
        }

        //最終参照者がいなくなったエントリは、GCされる(Loaded状態の場合)
        public void GC() {
            // Keys are gathered first and removed after the loop, because removing from a
            // Dictionary while enumerating its keys throws.
            lock (this) {
                List<string> buffer = new List<string> (0);
                foreach (string key in loaded.Keys) {
                    GameAsset asset = loaded [key];
                    // Counts of zero or less qualify, including entries whose count was never
                    // raised.
                    if (asset.RefCount <= 0) {
                        // The empty using block only calls Dispose, which does nothing for a
                        // protected asset; the entry is removed from the cache either way.
                        using (asset) {
                        }

                        buffer.Add (key);
                        Debug.LogWarning ("GC: " + GetVirtualPathName (asset.AssetInformation));
                    }
                }

                foreach (string key in buffer) {
                    loaded.Remove (key);
                }
            }
        }

        public virtual void Dump() {
            lock (this) {
                Debug.Log ("------------------ DUMP BEGIN ------------------");
                // Each line shows the key, the result code and the reference count, and marks
                // protected entries.
                foreach (string key in loaded.Keys) {
                    GameAsset asset = loaded [key];
                    string str = key + "=Stat:" + asset.Result + " Ref:" + asset.RefCount;
                    if (asset.Protect)  {
                        str += " *Protected";
                    }

                    Debug.Log (str);
                }
                Debug.Log ("------------------ DUMP END ------------------");
            }
        }
    }
}
