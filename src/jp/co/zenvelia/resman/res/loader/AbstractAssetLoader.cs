/*
 * Base behaviour for loaders, each living on its own GameObject made by the manager. Awake creates
 * the GameAsset that the manager hands out at once, and SetAssetInformation copies the request
 * into the loader and into that asset. A subclass's Load starts one of the coroutines here through
 * StartCoroutineForLoad. These get an asset bundle from a file, from memory or over WWW and pass
 * it back through a callback, and LoadAssetFromAssetBundle then fills the asset. They set Finished
 * on success and on failure; the manager polls it through IsFinished before Dispose destroys the
 * GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using jp.co.zenvelia.resman.util;
using UnityEngine;

namespace jp.co.zenvelia.resman.res.loader
{
    //Assetローダ基底クラス
    public abstract class AbstractAssetLoader : MonoBehaviour, IDisposable, IAssetLoader 
	{
        //ロードされるアセット
        protected GameAsset asset;

        //ロードリクエストされた情報
        protected AssetInformation assetInformation;

		/// <summary>
		/// This flag is read and then cleared by StartCoroutineForLoad, so it must be set true
		/// again before another load can start.
		/// </summary>
		protected bool CoroutineForLoadReady {
			get;
			set;
		}

        //リソースのロードを開始する抽象メソッド
        public abstract void Load();

        //ログ用のファイル形式名
        protected static string _GetFileType(FileType fileType)
        {
            return fileType.ToString();
        }

        //アセットバンドルからGameAssetにアセットをセットするコルーチン
        public static IEnumerator LoadAssetFromAssetBundle(AssetBundle assetBundle, GameAsset asset, AssetInformation assetInformation)
        {
            // Waits one frame at a time until the named asset is read; the object's type is chosen
            // afterwards, from the request's information.
            var request = assetBundle.LoadAssetAsync(assetInformation.assetName);
            while (!request.isDone)
            {
                yield return null;
            }

            try
            {
                Type unityAssetType = AssetUtil.GetUnityObjectType(assetInformation);
                if (typeof(UnityEngine.Component).IsAssignableFrom(unityAssetType))
                {
                    // For component types the bundle holds a GameObject, and the component is
                    // taken from it; a null result causes an exception, which is caught, logged
                    // and reported as NOT_FOUND.
                    asset.Asset = ((request.asset as GameObject).GetComponent(unityAssetType));
                }
                else
                {
                    asset.Asset = request.asset;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("FAILD ASSET: " +
                assetInformation.assetLocation.ToString() + " / " +
                _GetFileType(assetInformation.fileType) + "/" +
                assetInformation.assetName + " ... in " + assetBundle.name + " ... " + e.Message);
                asset.Result = AssetErrorCode.NOT_FOUND;
            }
            finally
            {
                try
                {
                    // Finished is set even on failure, so the manager's queue never waits forever
                    // on this loader; Result is changed only by the catch above.
                    asset.Finished = true;
                }
                catch (Exception) { }

                // Unload(false) frees the bundle but keeps the objects already taken from it;
                // requests whose asset type is AssetBundle keep the bundle loaded.
                if (assetInformation.assetType != AssetType.AssetBundle)
                {
                    try
                    {
                        assetBundle.Unload(false);
                    }
                    catch (Exception) { }//for error tracer
                }
            }
        }

        #region AssetBundle_Private
        protected virtual IEnumerator LoadAssetBundleFromStreamingAssets(string path, Action<AssetBundle> callback)
        {
            //WWWでStreamingAssetsから取ってくるバージョン
            using (var www = new WWW(path))
            {
                yield return www;
                // On error the callback is never called, so the caller's bundle stays null and the
                // caller's own check then overwrites UNKNWON with NOT_FOUND. For example, a
                // missing file ends as NOT_FOUND.
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("Failed to StreamingAssets Loading : " + www.error);
                    this.asset.Finished = true;
                    this.asset.Result = AssetErrorCode.UNKNWON;
                    yield break;
                }

                callback(www.assetBundle);
            }
        }

        protected virtual IEnumerator LoadAssetBundleFromMemory(byte[] memorySource, Action<AssetBundle> callback)
        {
            yield return LoadAssetbundleAsyncImpl(AssetBundle.LoadFromMemoryAsync(memorySource), callback);
        }

        protected virtual IEnumerator LoadAssetBundleFromFile(string path, Action<AssetBundle> callback)
        {
            yield return LoadAssetbundleAsyncImpl(AssetBundle.LoadFromFileAsync(path), callback);
        }

        private IEnumerator LoadAssetbundleAsyncImpl(AssetBundleCreateRequest request, Action<AssetBundle> callback)
        {
            if (request == null)
            {
                //Memoryが 0 byte だった場合など
                callback(null);
                yield break;
            }

            while (!request.isDone)
            {
                yield return null;
            }

            AssetBundle assetBundle = null;
            // The callback runs in finally, so the caller always gets an answer: null when reading
            // the bundle throws.
            try
            {
                assetBundle = request.assetBundle;
            }
            catch (Exception e)
            {
                Debug.LogError("LoadAssetbundleFromMemory: " + e.Message);
            }
            finally
            {
                callback(assetBundle);
            }
        }
        #endregion

        #region Load_From_File_And_Memory_Private
        protected virtual IEnumerator LoadAssetFromAssetBundleFile()
        {
            AssetInformation info = GetAssetInformation();
            AssetBundle assetBundle = null;
            string path = AssetUtil.GetDownloadedAssetPath(info);

            // The lambda stores the bundle in a local that is read after the nested coroutine
            // ends; null here covers both a failed read and no bundle at all.
            yield return LoadAssetBundleFromFile(path, (ab) =>
            {
                assetBundle = ab;
            });

            if (assetBundle == null)
            {
                // Without a bundle, the asset is marked as failed and finished here, because
                // LoadAssetFromAssetBundle is never reached.
                asset.Result = AssetErrorCode.NOT_FOUND;
                asset.Finished = true;
            }
            else
            {
                yield return LoadAssetFromAssetBundle(assetBundle, asset, info);
            }
        }

        protected virtual IEnumerator LoadAssetFromAssetBundleFileOnStreamingAssets()
        {
            AssetInformation info = GetAssetInformation();
            AssetBundle assetBundle = null;
            // The path comes from the request's assetPath under StreamingAssets, not from the
            // downloaded-file path used above.
            string path = AssetUtil.GetStreamingAssetsPath(info.assetPath);

            yield return LoadAssetBundleFromStreamingAssets(path, (ab) =>
            {
                assetBundle = ab;
            });

            if (assetBundle == null)
            {
                asset.Result = AssetErrorCode.NOT_FOUND;
                asset.Finished = true;
            }
            else
            {
                yield return LoadAssetFromAssetBundle(assetBundle, asset, info);
            }
        }

        protected virtual IEnumerator LoadAssetFromAssetBundleOnMemory(byte[] memorySource)
        {
            // Reads a bundle from bytes already in memory, such as those LoadFromStreamingAssets
            // passes in.
            AssetInformation info = GetAssetInformation();
            AssetBundle assetBundle = null;

            yield return LoadAssetBundleFromMemory(memorySource, (ab) =>
            {
                assetBundle = ab;
            });

            if (assetBundle == null)
            {
                asset.Result = AssetErrorCode.NOT_FOUND;
                asset.Finished = true;
            }
            else
            {
                yield return LoadAssetFromAssetBundle(assetBundle, asset, info);
            }
        }
        #endregion
        
        #region StreamingAssets
        protected virtual IEnumerator LoadFromStreamingAssets()
        {
            // Uses the loader's own copy of the request, which SetAssetInformation filled.
            string path = AssetUtil.GetStreamingAssetsPath(assetInformation.assetPath);
            using (var www = new WWW(path))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("Failed to StreamingAssets Loading : " + www.error);
                    this.asset.Finished = true;
                    this.asset.Result = AssetErrorCode.UNKNWON;
                    yield break;
                }

                Type unityAssetType = AssetUtil.GetUnityObjectType(assetInformation);
                AssetType assetType = assetInformation.assetType;
                FileType fileType = assetInformation.fileType;
                // Result is reset to NONE before the branches; only the failure paths change it
                // again.
                this.asset.Result = AssetErrorCode.NONE;
                // An AudioClip stored as a plain asset is taken straight from the download. The
                // manifest, the index bundle, and bundled clips, GameObjects or ScriptableObjects
                // are decoded from the downloaded bytes as an asset bundle.
                if (fileType == FileType.Asset && unityAssetType == typeof(AudioClip))
                {
                    asset.Asset = www.audioClip;
                }
                else if (unityAssetType == typeof(AssetBundleManifest))
                {
                    yield return LoadAssetFromAssetBundleOnMemory(www.bytes);
                }
                else if (fileType == FileType.AssetBundle && assetType == AssetType.AllAssetInformations)
                {
                    yield return LoadAssetFromAssetBundleOnMemory(www.bytes);
                }
                else if (unityAssetType == typeof(AssetBundle))
                {
                    yield return LoadAssetFromAssetBundleOnMemory(www.bytes);
                }
                else if (fileType == FileType.AssetBundle && unityAssetType == typeof(AudioClip))
                {
                    yield return LoadAssetFromAssetBundleOnMemory(www.bytes);
                }
                else if (fileType == FileType.AssetBundle && (unityAssetType == typeof(GameObject) || unityAssetType == typeof(ScriptableObject)))
                {
                    yield return LoadAssetFromAssetBundleOnMemory(www.bytes);
                }
                else
                {
                    // Unsupported combinations end finished with UNKNWON. For example, a plain
                    // asset whose type is GameObject matches none of the branches above.
                    this.asset.Finished = true;
                    this.asset.Result = AssetErrorCode.UNKNWON;
                    Debug.LogError("StreamingAssets not support : " + assetType.ToString());
                    yield return null;
                }

                // Destroy takes effect at the end of the frame, so childCount stays fixed and the
                // index loop reaches every child. Each child has its own try, so one failure does
                // not stop the rest.
                Transform t = this.transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    try
                    {
                        Destroy(t.GetChild(i).gameObject);
                    }
                    catch (Exception) { }
                }
            }

            // Finished is set again after every branch that did not break out, including branches
            // that already set it.
            this.asset.Finished = true;
        }

        #endregion

        protected virtual void Awake()
        {
            // The GameAsset and the loader's own AssetInformation are separate objects, and both
            // receive copies in SetAssetInformation, so the asset's copy does not depend on the
            // loader's.
            this.asset = new GameAsset();
            assetInformation = ScriptableObject.CreateInstance<AssetInformation>();
        }

        protected virtual void Start()
        {

        }

        public void Dispose()
        {
            try
            {
                // Destroy is deferred to the end of the frame and also stops coroutines running on
                // this object. The GameAsset is not disposed here, so the cached entry stays
                // usable.
                Destroy(gameObject);
            }
            catch (Exception) { }
        }

        protected virtual void StartCoroutineForLoad(IEnumerator func)
        {
            // A call while the gate is false does nothing, so a second Load cannot start a second
            // coroutine.
            if (this.CoroutineForLoadReady)
            {
                this.CoroutineForLoadReady = false;
                StartCoroutine(func);
            }
        }

        public bool IsFinished()
        {
            // Polled by the manager's Update; this reflects only the flag, not whether Result is
            // NONE.
            return asset.Finished;
        }

        public virtual GameAsset GetAsset()
        {
            return this.asset;
        }

        public AssetErrorCode GetResult()
        {
            return this.asset.Result;
        }

        public virtual void SetAssetInformation(AssetInformation info)
        {
            // The targets are the two objects made in Awake, not info itself, which is why the
            // generic GetAsset can destroy its temporary info right after the call.
            info.CopyTo(this.assetInformation);
            info.CopyTo(this.asset.AssetInformation);
        }

        public virtual AssetInformation GetAssetInformation() {
            return this.assetInformation;
        }
    }
}
