/*
 * Holds what a loader produced for one request: the loaded object or objects, a copy of the
 * request's information, the result code, a finished flag and the reference count the manager
 * keeps. Dispose empties it unless Protect is set.
 */
using System;
using UnityEngine;

// Gameに展開するアセットの情報
namespace jp.co.zenvelia.resman.res
{
	//ロードされたアセットを保持している
	public class GameAsset : IDisposable
	{
		public GameAsset() 
		{
			this.Reset();
		}

		public virtual void Dispose()
		{
			// Protected assets keep their objects and their count.
			if (this.Protect)
				return;

			this.AllAssets = null;
			this.Asset = null;
			this.Reset();
		}

		protected virtual void Reset()
		{
			this.Asset = null;
			this.AllAssets = null;
			this.Finished = false;
			this.Result = AssetErrorCode.NONE;
			this.RefCount = 0;

			// Each Reset allocates a fresh AssetInformation and destroys the earlier one, so
			// information copied in earlier is lost after Dispose.
			if (this.AssetInformation != null)
				UnityEngine.Object.Destroy(this.AssetInformation);
			this.AssetInformation = ScriptableObject.CreateInstance<AssetInformation>();
		}

		public bool Protect {get; set; }

		public virtual UnityEngine.Object Asset {get; set; }

		public UnityEngine.Object[] AllAssets { get; set; }

		public AssetInformation AssetInformation { get; set; }

		public AssetErrorCode Result { get; set; }

		public bool Finished { get; set; }

		public bool Available 
		{
			get 
			{
				// An object, the finished flag and a NONE result are all needed, so a load that
				// finished with a failure is not available.
				return (Asset != null || AllAssets != null) 
					&& this.Finished && this.Result == AssetErrorCode.NONE;
			}
		}

		public int RefCount { get; set; }

		public Exception Exception { get; set; }
	}
}
