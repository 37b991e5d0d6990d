/*
 * Downloads queued assets in first-in order, at most poolSize at once. Update moves queues from
 * the waiting list to the running list and starts a coroutine for each. When a transfer ends, the
 * coroutine removes its queue, checks the CRC, saves or extracts the data, sets Result and invokes
 * one callback.
 */
namespace jp.co.zenvelia.resman.net
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;

	using UnityEngine;
	using jp.co.zenvelia.resman.res;
	using jp.co.zenvelia.resman.util;
	using jp.co.lanvivia.FileArchiver;

	/// <summary>
	/// 登録されたDownloadQueueを、同時にpoolSize件までWWWでダウンロードする。
	/// </summary>
	public class Downloader : MonoBehaviour {

		private static Downloader instance;

		public static Downloader Instance {
			get {
				if(instance == null) {
					instance = new GameObject("Downloader").AddComponent<Downloader>();
				}
				return instance;
			}
		}

		// 同時ダウンロード数
		public int poolSize = 1;

		private readonly List<DownloadQueue> waitingList = new List<DownloadQueue>();
		private readonly List<DownloadQueue> runningList = new List<DownloadQueue>();

		/// <summary>
		/// True once nothing waits and nothing is being downloaded.
		/// </summary>
		public bool QueueEmpty {
			// A queue leaves the running list before its callback runs, so this is already true
			// inside the last callback.
			get { return waitingList.Count == 0 && runningList.Count == 0; }
		}

		public void Queue(DownloadQueue queue) {
			waitingList.Add(queue);
		}

		/// <summary>
		/// Drops the waiting and the running queues; a dropped download is neither saved nor called back.
		/// </summary>
		public void ClearDownloadingQueue() {
			waitingList.Clear();
			runningList.Clear();
		}

		private void Update() {
			// With poolSize 1, queued items run one after another; each starts in the first Update
			// after the previous one finishes. A poolSize of 0 or less starts nothing.
			while(runningList.Count < poolSize && waitingList.Count > 0) {
				DownloadQueue queue = waitingList[0];
				waitingList.RemoveAt(0);
				runningList.Add(queue);
				StartCoroutine(Download(queue));
			}
		}

		private IEnumerator Download(DownloadQueue queue) {
			using(WWW www = new WWW(queue.Url)) {
				yield return www;
				// This is false when ClearDownloadingQueue ran during the transfer. The result is
				// then dropped with no Result change, no save and no callback.
				if(!runningList.Remove(queue)) {
					yield break;
				}
				byte[] data = null;
				if(!string.IsNullOrEmpty(www.error)) {
					Debug.LogWarning("Download failed: " + queue.Url + " : " + www.error);
					queue.Result = DownloadQueue.ErrorCode.NETWORK_ERROR;
				}
				else {
					data = www.bytes;
					queue.Result = DownloadQueue.ErrorCode.OK;
					// The CRC is checked before saving, so data that fails the check is never
					// written.
					if(queue.EnableCRCCheck && Crc32(data) != queue.Information.crc32) {
						Debug.LogWarning("CRC mismatch: " + queue.Url);
						queue.Result = DownloadQueue.ErrorCode.CRC_ERROR;
					}
					else if(queue.EnableAutoSave && !Save(queue.Information, data)) {
						queue.Result = DownloadQueue.ErrorCode.SAVE_ERROR;
					}
				}

				if(queue.Result == DownloadQueue.ErrorCode.OK) {
					if(queue.callback.OnDownloadSuccessful != null) {
						queue.callback.OnDownloadSuccessful(queue, data);
					}
				}
				else if(queue.callback.OnDownloadFailed != null) {
					queue.callback.OnDownloadFailed(queue);
				}
			}
		}

		/// <summary>
		/// Writes the file to its downloaded path; a pack is extracted into its children instead.
		/// </summary>
		private static bool Save(AssetInformation info, byte[] data) {
			try {
				// A type that returns true here must be a PackedAssetInformations; otherwise the
				// cast throws, and Save logs the error and returns false.
				if(info.HaveChildrenSupported()) {
					PackedAssetInformationsArchiver.ExtractArchive(data, (PackedAssetInformations)info);
					return true;
				}
				string path = AssetUtil.GetDownloadedAssetPath(info);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, data);
				return true;
			} catch(Exception e) {
				Debug.LogError("Save Error: " + info.assetPath + " : " + e.Message);
				return false;
			}
		}

		// CRC-32 (IEEE 802.3)
		private static uint Crc32(byte[] data) {
			// This is the reflected CRC-32: it starts at all ones, shifts right with polynomial
			// 0xEDB88320, and complements the result. "123456789" gives 0xCBF43926, and empty data
			// gives 0.
			uint crc = 0xFFFFFFFF;
			foreach(byte b in data) {
				crc ^= b;
				for(int i = 0; i < 8; i++) {
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}
	}
}
