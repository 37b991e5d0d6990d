/*
 * Builds an archive for a PackedAssetInformations and restores one to disk. CreateArchive prepares
 * an empty temporary folder inside exportPath and keeps its path in the static tmpPath.
 * ArchiveFiles then writes one archive per pack: it archives any nested pack into that folder
 * first and includes the resulting file as an ordinary entry. The output uses FileArchiver's
 * layout, so FileArchiver.ExtractHeaderInfo and ReadData unpack it, and entries are matched to
 * assets by lower-case path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

using jp.co.zenvelia.resman.res;
using jp.co.zenvelia.resman.util;

namespace jp.co.lanvivia.FileArchiver
{
    /** PackedAssetInformation Archiver
     */
    static public class PackedAssetInformationsArchiver
    {
        /// <summary>
        /// Set by CreateArchive and read by every level of the ArchiveFiles recursion, so it only
        /// has meaning during a CreateArchive call.
        /// </summary>
        static private string tmpPath = string.Empty;

        /** データ列に書き出し */
        static public void CreateArchive(string resourcePath, string exportPath, PackedAssetInformations packInfo)
        {
            tmpPath = Path.Combine(exportPath, "__PackedAssetInformationsArchiver_TMP__");
            // The folder is recreated empty so leftovers from an earlier run cannot be archived.
            if (Directory.Exists(tmpPath))
            {
                Directory.Delete(tmpPath, true);
            }
            Directory.CreateDirectory(tmpPath);
            try
            {
                ArchiveFiles(resourcePath, exportPath, packInfo);
            }
            catch (Exception e)
            {
                // Errors are logged and passed on, so callers know the export failed.
                Debug.LogError(e);
                throw;
            }
            finally
            {
                // The temporary folder, with every nested archive in it, is removed whether or not
                // archiving succeeded.
                Directory.Delete(tmpPath, true);
            }
        }

        /// <summary>
        /// Pairs an asset with the file on disk whose bytes become its entry.
        /// </summary>
        private class ArchiveAssetInfo
        {
            public AssetInformation assetInfo;
            public string path;
            public ArchiveAssetInfo(string path, AssetInformation assetInfo)
            {
                this.path = path;
                this.assetInfo = assetInfo;
            }
        }

        private static void ArchiveFiles(string resourcePath, string exportPath, PackedAssetInformations info)
        {
            // Each call has its own buffer, so each level of the recursion copies with a separate
            // one.
            byte[] buf = new byte[FileArchiver.BUFFER_SIZE];

            List<ArchiveAssetInfo> infos = new List<ArchiveAssetInfo>();

            // エクスポート対象のパスを列挙
            for (int i = 0; i < info.assetList.Count; i++)
            {
                var asset = info.assetList[i];
                var request = new ArchiveAssetInfo(string.Empty, asset);
                var assetPath = asset.assetPath.ToLower();

                // A nested pack is archived into tmpPath first, under its own assetPath, which is
                // the file request.path then points to.
                if (asset is PackedAssetInformations)
                {
                    // パック詰めPAIは、再帰的にアーカイブを実行する
                    ArchiveFiles(resourcePath, tmpPath, (PackedAssetInformations)asset);
                    request.path = Path.Combine(tmpPath, asset.assetPath);
                }
                else
                {
                    // Plain assets are read from resourcePath using the lower-case asset path.
                    request.path = Path.Combine(resourcePath, assetPath);
                }

                infos.Add(request);
            }

            // Archive Headerを作成する
            List<ArchiveFileInfo> headerInfos = new List<ArchiveFileInfo>();
            for (int i = 0; i < infos.Count; i++)
            {
                var item = infos[i];
                var info_item = new ArchiveFileInfo();
                // The header keeps the asset path in its original case, and extraction compares
                // without regard to case.
                info_item.FileName = item.assetInfo.assetPath;
                // Sizes are measured before copying because the header is written first and must
                // match the bytes copied later. The cast to int limits each entry to int.MaxValue
                // bytes.
                info_item.fileSize = (int)new FileInfo(item.path).Length;
                headerInfos.Add(info_item);
            }

            // Archive ファイルを作成する
            var targetPath = Path.Combine(exportPath, info.assetPath);
            // The archive goes to exportPath joined with the pack's own assetPath, and any missing
            // folders are created.
            var dirPath    = Path.GetDirectoryName(targetPath);

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            if (System.IO.File.Exists(targetPath))
            {
                System.IO.File.Delete(targetPath);
            }

            // CreateNew throws if the file already exists, which is why any old file is deleted
            // just above.
            using (var outputStream = new FileStream(targetPath, FileMode.CreateNew))
            {
                FileArchiver.WriteHeaderInfo(outputStream, headerInfos);

                // Data follows in the same order as headerInfos, as the reader requires.
                for (int i = 0; i < infos.Count; i++)
                {
                    var item = infos[i];
                    using (var itemStream = new FileStream(item.path, FileMode.Open))
                    {
                        IOUtility.ReadAndWriteBytes(outputStream, itemStream, buf);
                    }
                }
            }
        }

        /** データ列から復元
         */
        static public void ExtractArchive(byte[] data, PackedAssetInformations packedInfo)
        {
            using ( MemoryStream mem = new MemoryStream(data) )
            {
                ExtractArchive( mem, packedInfo );
            }
        }

        /** データ列から復元
         */
        static public void ExtractArchive(Stream inputStream, PackedAssetInformations packedInfo)
        {
            FileStream dest = null;
            try {
                var headers = FileArchiver.ExtractHeaderInfo(inputStream);
                for (int i = 0; i < headers.Length; i++)
                {
                    var _header = headers[i];
                    // Entry names are matched to assets in lower case.
                    var _asset = packedInfo.assetList.Find(
                        delegate(AssetInformation x) {
                            return x.assetPath.ToLower() == _header.FileName.ToLower();
                        });
            
                    if (_asset == null)
                    {
                        // Throws on the first entry with no matching asset. Earlier entries stay
                        // written.
                        throw new System.IO.FileNotFoundException(_header.FileName + " NOT FOUND on " + packedInfo.assetPath);
                    }
            
                    string dl_path = AssetUtil.GetDownloadedAssetPath(_asset);
                    var dir = Path.GetDirectoryName(dl_path);
                    if (!Directory.Exists(dir))
                    {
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
                // 万が一向こうにストリームを渡してたら、アーカイバーは独自に開放できないので、
                // 引数渡しのストリームはこちら側で開放してはいけない
                IOUtility.DisposeStream(dest);
            }
        }
    }
}
