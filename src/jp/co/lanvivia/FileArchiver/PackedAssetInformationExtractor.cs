/*
 * Unpacks an archive onto disk as a Unity coroutine. Each entry is matched by name, ignoring case,
 * to an asset in the given PackedAssetInformations, and its bytes are written to that asset's
 * downloaded-asset path. The component is a lazily created singleton on its own GameObject, which
 * gives StartCoroutine a host.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

using jp.co.zenvelia.resman.res;
using jp.co.zenvelia.resman.util;

namespace jp.co.lanvivia.FileArchiver
{
    /** PackedAssetInformationのデータ列から、ファイルを書き出すユーティリティ
     */
    public class PackedAssetInformationExtractor : MonoBehaviour
    {
        public const string OBJECT_NAME = "PackedAssetInformationExtractor";
        private static PackedAssetInformationExtractor instance;

        public static PackedAssetInformationExtractor Instance
        {
            get
            {
                // Unity's null check also treats a destroyed component as null, so in that case a
                // fresh GameObject is created.
                if (instance == null) {
                    var obj = new GameObject(OBJECT_NAME);
                    instance = obj.AddComponent<PackedAssetInformationExtractor>();
                }

                return instance;
            }
        }

        /** データ列から復元
         */
        public IEnumerator ExtractArchive(byte[] data, PackedAssetInformations packedInfo)
        {
            using ( var mem = new MemoryStream(data) )
            {
                // Waiting on the inner coroutine keeps the MemoryStream open until extraction has
                // finished.
                yield return StartCoroutine( ExtractArchive( mem, packedInfo ) );
            }
        }

        /** データ列から復元
         */
        public IEnumerator ExtractArchive(Stream inputStream, PackedAssetInformations packedInfo)
        {
            FileStream dest = null;
            try {
                // Every entry is written during the first step of the coroutine. The final yield
                // only ends it one frame later.
                var headers = FileArchiver.ExtractHeaderInfo(inputStream);
                for (int i = 0; i < headers.Length; i++) {
                    var _header = headers[i];
                    // Header names and asset paths are compared in lower case, so differences in
                    // case between them do not matter.
                    var _asset = packedInfo.assetList.Find( x => x.assetPath.ToLower() == _header.FileName.ToLower());
            
                    if (_asset == null) {
                        // Throws on the first entry with no matching asset. Entries already
                        // written stay on disk.
                        throw new System.IO.FileNotFoundException(_header.FileName + " NOT FOUND on " + packedInfo.assetPath);
                    }
            
                    string dl_path = AssetUtil.GetDownloadedAssetPath(_asset);
                    var dir = Path.GetDirectoryName(dl_path);
                    if (!Directory.Exists(dir)) {
                        // 必要であれば、ディレクトリの作成を行う
                        Directory.CreateDirectory(dir);
                    }

                    // アーカイブの中身を書き出す
                    dest = new FileStream(dl_path, FileMode.Create);
                    FileArchiver.ReadData(_header, inputStream, dest);

                    dest.Dispose();
                    dest = null;
                }
            }
            finally
            {
                // inputStream belongs to the caller and is not closed here.
                IOUtility.DisposeStream(dest);
            }
            yield return null;
        }
    }
}
