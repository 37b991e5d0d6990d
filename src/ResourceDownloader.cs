/*
 * Downloads and installs the asset index and the AssetBundle manifest, then the differing asset
 * files. It works through the Downloader and AssetLoadManager singletons fetched in Awake. Callers
 * run InitAssetInformation first, then the coroutines DownloadInitialFiles, DownloadDiffFiles and
 * FinishDownloading, each reporting through an onResult callback. The index is downloaded into a
 * temporary copy beside the saved one, and FinishDownloading later moves that copy over the saved
 * file. Until then, a failed download can still fall back to the index and manifest already on
 * disk.
 */
using UnityEngine;
using jp.co.zenvelia.resman.res;
using jp.co.zenvelia.resman.net;
using jp.co.zenvelia.resman.util;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResourceDownloader : MonoBehaviour {

    public const string TMP_SUFFIX = "_tmp";

    private AssetLoadManager manager;
    private Downloader downloader;
    private AssetInformation aaiInfo;
    private AssetInformation aaiInfoTmp;
    private AssetInformation manifestInfo;
    private List<AssetInformation> localAssetList;
    private int totalDiffCount;
    private int downloadedDiffCount;
    private bool aaiSaved;

    /// <summary>
    /// Fraction of diff downloads finished, e.g. 3 done of a total of 12 gives 0.25; the zero check
    /// returns 0 before a total is set and avoids dividing by zero.
    /// </summary>
    public float Progress {
        get {
            if (totalDiffCount == 0)
                return 0f;
            return (float)downloadedDiffCount / totalDiffCount;
        }
    }

    private void Awake() {
        manager = AssetLoadManager.Instance;
        downloader = Downloader.Instance;
        // The base URL for download queues comes from the GAME_CONTENT_URL environment variable,
        // with a fixed default when it is unset.
        DownloadQueue.BaseUrl = Environment.GetEnvironmentVariable("GAME_CONTENT_URL") ?? "https://cdn.example/static/assetbundle/Android";
    }

    /// <summary>
    /// Must run before the coroutines, which all read aaiInfo, aaiInfoTmp and manifestInfo.
    /// </summary>
    public void InitAssetInformation(AssetInformation aaiInfo, AssetInformation manifestInfo) {
        this.aaiInfo = aaiInfo;
        this.manifestInfo = manifestInfo;
        // The fresh index is written to a copy of the same path with "_tmp" appended, so the last
        // good index is kept until FinishDownloading moves the copy over it.
        this.aaiInfoTmp = ScriptableObject.CreateInstance<AssetInformation>();
        AssetInformation.Copy(this.aaiInfo, this.aaiInfoTmp);
        this.aaiInfoTmp.assetPath = this.aaiInfo.assetPath + TMP_SUFFIX;
    }

    /// <summary>
    /// Fetches the index and the manifest. If both downloads succeed, it loads the new index from
    /// the temporary file along with the manifest. If either fails, start-up goes on from files
    /// already on disk, but only when both were present, the local index loaded and every file it
    /// lists still exists. Otherwise onResult gets false.
    /// </summary>
    public System.Collections.IEnumerator DownloadInitialFiles(System.Action<bool> onResult) {
        manager.InitVariables();
        // AssetbundleInfoとしてローカルに保存されたファイル一覧を取得(ローカルファイルのロード)する
        yield return StartCoroutine(LoadLocalAllAssetInformation());

        // 以前保存したファイルが存在しているかチェックする
        bool _existsManifest = AssetUtil.ExistDownloadedAsset(manifestInfo);
        // Either copy counts, since a run that stopped before FinishDownloading can leave only the
        // temporary one.
        bool _existsAllInfo = AssetUtil.ExistDownloadedAsset(aaiInfo) || AssetUtil.ExistDownloadedAsset(aaiInfoTmp);

        // ダウンロードを開始する
        downloader.poolSize = 2;
        var _aaiInfoQueue = new DownloadQueue(aaiInfo);
        _aaiInfoQueue.EnableCRCCheck = false;
        // With auto-save off, the handler below writes the index bytes itself, to the temporary
        // path only.
        _aaiInfoQueue.EnableAutoSave = false;
        _aaiInfoQueue.callback.OnDownloadSuccessful += (DownloadQueue queue, byte[] data) => {
            var tmpPath = AssetUtil.GetDownloadedAssetPath(aaiInfoTmp);
            var dirpath = Path.GetDirectoryName(tmpPath);
            // File.WriteAllBytes throws when the folder is missing, so it is created first.
            if (!Directory.Exists(dirpath)) 
                Directory.CreateDirectory(dirpath);

            File.WriteAllBytes(AssetUtil.GetDownloadedAssetPath(aaiInfoTmp), data);
        };
        // Cleared so FinishDownloading moves this new temporary index over the saved one.
        aaiSaved = false;

        var _manifestQueue = new DownloadQueue(manifestInfo);
        _manifestQueue.EnableCRCCheck = false;

        // キューを登録して、順次ダウンロードさせる
        downloader.Queue(_aaiInfoQueue);
        downloader.Queue(_manifestQueue);

        // 全てキューを処理し終えるまで待つ
        while (!downloader.QueueEmpty)
            yield return null;

        bool _isReadyManifest = _existsManifest || _manifestQueue.Result == DownloadQueue.ErrorCode.OK;
        bool _isReadyAllInfo = _existsAllInfo || _aaiInfoQueue.Result == DownloadQueue.ErrorCode.OK;

        if (_aaiInfoQueue.Result != DownloadQueue.ErrorCode.OK || _manifestQueue.Result != DownloadQueue.ErrorCode.OK) {

            // 可能であれば、一個前の状態で起動させる
            if (_existsAllInfo && _existsManifest && localAssetList != null) { 

                // Even with index and manifest on disk, one missing asset file listed by the local
                // index makes the old state unusable.
                if (!ValidateLocalFiles()) { // ローカル情報から再度ファイルが存在しているかチェック
                    Debug.LogError("Resource Download Error: Require fource re download.");
                    onResult(false);

                } else {
                    // The fallback uses the previous index, or the temporary one when only that
                    // is left.
                    yield return StartCoroutine(SetDownloadedInitialData(AssetUtil.ExistDownloadedAsset(aaiInfo) ? aaiInfo : aaiInfoTmp, manifestInfo));
                    onResult(true);
                }

            } else {
                Debug.LogError("Resource Download Error: Can not find downloaded files.");
                onResult(false);
            }

        } else if (_aaiInfoQueue.Result != _manifestQueue.Result) {
            Debug.LogError("Resource Download Error: Invalid download results.");
            onResult(false);

        } else if (!_isReadyManifest || !_isReadyAllInfo) {
            Debug.LogError("Resource Download Error: Can not ready files.");
            onResult(false);

        } else {
            // ダウンロードが正常終了したので、初期データを設定
            yield return StartCoroutine(SetDownloadedInitialData(aaiInfoTmp, manifestInfo));
            onResult(true);
        }
    }
        

	/// <summary>
	/// ダウンロード対象一覧からファイルをダウンロードします
	/// </summary>
	/// <returns>The diff files.</returns>
	/// <param name="diff">Diff.</param>
	public System.Collections.IEnumerator DownloadDiffFiles(List<AssetInformation> diff, System.Action<bool> onResult) {

		// Set by any queue's failure callback; the wait loop then clears the remaining queue and
		// stops, and onResult gets false.
		bool _isFailed = false;

        // The progress total is taken from the manager's diff list.
        totalDiffCount = manager.DiffAssetInformationList.Count;

        for (int i = 0; i < diff.Count; i++) {
			var _assetInfo = diff [i];
			var _queue = new DownloadQueue (_assetInfo);
			_queue.callback.OnDownloadFailed += (DownloadQueue obj) => {
				Debug.LogWarning(obj.Information.assetPath);
				_isFailed = true;
			};
			_queue.callback.OnDownloadSuccessful += (DownloadQueue obj, byte[] data) => {
                ++downloadedDiffCount;
				// Each finished file leaves diff, so after a failure the caller's list holds only
				// files not yet fetched.
				diff.Remove(obj.Information);
			};
			downloader.Queue (_queue);
		}

		while (!downloader.QueueEmpty) {
			if (_isFailed) {
				downloader.ClearDownloadingQueue();
				break;
			}
			yield return null;
		}

        onResult(!_isFailed);
	}

    /// <summary>
    /// Moves the temporary index over the saved one, registers the index with the manager and then
    /// clears the three info fields, so InitAssetInformation is needed again before another
    /// download. Any exception is logged and reported as false, and onResult runs once in finally
    /// either way.
    /// </summary>
    public IEnumerator FinishDownloading(System.Action<bool> onResult) {
        bool _isSuccess = true;
        yield return null;
        try {
            // This guard stops the move from repeating when the coroutine runs again after a later
            // step threw.
            if (!aaiSaved) {
                if (AssetUtil.ExistDownloadedAsset(aaiInfoTmp)) {
                    var aaiInfoPath = AssetUtil.GetDownloadedAssetPath(aaiInfo);
                    var aaiInfoPathTmp = AssetUtil.GetDownloadedAssetPath(aaiInfoTmp);
                    // ファイルを移動
                    if (File.Exists(aaiInfoPath))
                        File.Delete(aaiInfoPath);
                    // File.Move throws when the target exists, which is why the saved index is
                    // deleted just above.
                    File.Move(aaiInfoPathTmp, aaiInfoPath);
                }
                aaiSaved = true;
            }

            manager.AssetBundleFileList.Add(aaiInfo);

            MigrateLegacyFiles();

            manifestInfo = null;
            aaiInfo = null;
            aaiInfoTmp = null;

        } catch (Exception ex) {
            Debug.LogError(ex);
            _isSuccess = false;

        } finally {
            onResult(_isSuccess);
        }
    }

    /// <summary>
    /// Loads the index on disk once, preferring the temporary copy when it exists. It caches the
    /// list in localAssetList and hands it to the manager. With neither copy present the cache
    /// stays null, which rules out the fallback in DownloadInitialFiles.
    /// </summary>
    private System.Collections.IEnumerator LoadLocalAllAssetInformation() {

        if (localAssetList == null) {
            // キャッシュにローカルファイル一覧が無ければロードする
            bool _exists = AssetUtil.ExistDownloadedAsset(aaiInfo) || AssetUtil.ExistDownloadedAsset(aaiInfoTmp);
            var _localInfo = aaiInfo;
            if (AssetUtil.ExistDownloadedAsset(aaiInfoTmp)) {
                _localInfo = aaiInfoTmp;
            }

            if (_exists) { // 以前ダウンロードしたファイルが存在するようであればロードして内容をチェックする
                var _aaiAsset = manager.GetAsset(_localInfo);
                while (!manager.IsLoadingFinished) yield return null;

                localAssetList = ((AllAssetInformations)_aaiAsset.Asset).assetInformations;
                yield return StartCoroutine(manager.SetAllDownloadedAssetInformationList(localAssetList));
                manager.ReleaseAssetRef(_aaiAsset);
            }
        }
    }

    /// <summary>
    /// The parameters shadow the fields, so the fallback can pass either the saved or the temporary
    /// index. It loads the manifest and that index together and waits for both. It then sets the
    /// manifest on the manager, marks that asset Protect, passes the index list to the manager and
    /// releases the index asset.
    /// </summary>
    private System.Collections.IEnumerator SetDownloadedInitialData(AssetInformation aaiInfo, AssetInformation manifestInfo) {
        var _manifestAsset = manager.GetAsset(manifestInfo);
        var _aaiInfoAsset = manager.GetAsset(aaiInfo);
        while (!manager.IsLoadingFinished) yield return null;
        manager.AssetbundleManifest = _manifestAsset.Asset as AssetBundleManifest;
        _manifestAsset.Protect = true;

        var _infoList = ((AllAssetInformations)_aaiInfoAsset.Asset).assetInformations;
        yield return StartCoroutine(manager.SetAllDownloadedAssetInformationList(_infoList));
        _aaiInfoAsset = manager.ReleaseAssetRef(_aaiInfoAsset);
    }

    private List<AssetInformation> CreateAssetInformationList(UnityEngine.Object[] objects) {
        var _list = new List<AssetInformation>(objects.Length);
        foreach (var _obj in objects) _list.Add((AssetInformation)_obj);
        return _list;
    }

    /// <summary>
    /// Expects localAssetList to be loaded; an empty list passes.
    /// </summary>
    private bool ValidateLocalFiles() {
        foreach (var _info in localAssetList) {

            // ダウンロード型アセットかつ親アセットバンドルでない場合はファイルが存在しているかチェック
            if (_info.assetLocation == AssetLocation.Downloaded && !_info.HaveChildrenSupported()) { 
                if (!AssetUtil.ExistDownloadedAsset(_info)) return false; // 無ければfalse
            }
        }
        return true;
    }


    private void MigrateLegacyFiles() {
    }
}
