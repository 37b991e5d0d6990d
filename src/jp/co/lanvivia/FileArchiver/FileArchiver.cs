/*
 * Packs files into one archive, splits an archive into numbered pieces, joins the pieces back
 * together and unpacks archives to disk. An archive holds a 4-byte entry count, then each entry's
 * ArchiveFileInfo header, then the raw bytes of every file in header order with no separators.
 * Readers therefore read the whole header first and then take exactly fileSize bytes per entry, in
 * the same order. Every copy goes through the single static WORK_AREA buffer. Each split piece
 * starts with its own 4-byte index, and RebuildArchive uses that index to restore the order.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace jp.co.lanvivia.FileArchiver
{
    static public class FileArchiver
    {
        public const int BUFFER_SIZE            = 1024 * 1024;      /*!< バッファサイズ */
        public const int MAX_FILE_SIZE          = int.MaxValue;     /*!< 扱えるアーカイブファイルの最大ファイルサイズ */
        /// <summary>
        /// This equals BUFFER_SIZE, so in SplitFile a single full-buffer read fills one piece.
        /// </summary>
        public const int SPLIT_SIZE             = 1024 * 1024;      /*!< 分割するサイズ */
        public const string SPLIT_PATH          = "split/";          /*!< スプリットファイルの格納ディレクトリ */

        /** 作業領域 */
        static private readonly byte[] WORK_AREA = new byte[BUFFER_SIZE];

        /** Header部を書き込む */
        static public void WriteHeaderInfo(Stream dest, List<ArchiveFileInfo> infos)
        {
            // The entry count comes first so ExtractHeaderInfo knows how many headers to read.
            // Example: entries "a.txt" (10 bytes) and "bc" (3 bytes) give a header of 4 + (4+4+5)
            // + (4+4+2) = 27 bytes, followed by the 13 data bytes.
            IOUtility.WriteInt(dest, infos.Count);
            for (int i = 0; i < infos.Count; i++ )
            {
                infos[i].Write(dest);
            }
        }

        /** アーカイブを作成する */
        static public void CreateArchive(string exportPath, string[] srcFiles, bool isSplit = false)
        {
            FileStream dest = null;
            FileStream src = null;
            try
            {
                // Path.GetFullPath resolves a bare file name against the working directory, so a
                // parent directory can still be found and created.
                var dirPath = Path.GetDirectoryName(Path.GetFullPath(exportPath));
                if (!Directory.Exists(dirPath)) {
                    Directory.CreateDirectory(dirPath);
                }

                if (File.Exists(exportPath))
                {
                    File.Delete(exportPath);
                }

                List<ArchiveFileInfo> infos = new List<ArchiveFileInfo>();
                dest = new FileStream(exportPath, FileMode.Create);
                // Every size is gathered before anything is written, because the header comes
                // before the data and carries each size.
                foreach (string src_path in srcFiles)
                {                    
                    var info = new FileInfo(src_path);
                    // Files of int.MaxValue bytes or more are refused, because ArchiveFileInfo
                    // stores the size as an int.
                    if (info.Length >= MAX_FILE_SIZE)
                    {
                        throw new System.Exception("Can not support file size over 2GB.");
                    }

                    infos.Add(new ArchiveFileInfo(info));
                }

                WriteHeaderInfo(dest, infos);
                
                // Data is copied in srcFiles order, which matches the header order that readers
                // depend on.
                foreach (string src_path in srcFiles) {
                    src = new FileStream(src_path, FileMode.Open);
                    IOUtility.ReadAndWriteBytes(dest, src, WORK_AREA);
                    src.Dispose();
                    src = null;
                }                

            }
            finally
            {
                // The archive is closed here, before splitting, so all its bytes are on disk when
                // SplitFile reads the file. The whole archive is kept after splitting.
                IOUtility.DisposeStream(dest);
            }

            if (isSplit)
            {
                FileArchiver.SplitFile(exportPath, SPLIT_SIZE);
            }
        }

        /** ファイルを分割する */
        static public string[] SplitFile(string filename, int dividedSize)
        {
            List<string> list = new List<string>();

            FileStream src = null;
            FileStream work = null;
            try
            {
                FileInfo file = new FileInfo(filename);
                long remaining = file.Length;
                int number = 0;

                // CreateDirectory deletes any existing split folder with its contents, so pieces
                // from an earlier run are not mixed in.
                string split_dir = Path.Combine(file.DirectoryName, SPLIT_PATH);
                CreateDirectory(split_dir);

                src = new FileStream(filename, FileMode.Open);
                while (remaining > 0)
                {
                    // Names sort by index: piece 0 of "data.bin" is "0000_data.bin" and piece 12
                    // is "0012_data.bin".
                    string dest_name = number.ToString("D4") + "_" + file.Name;
                    string dest_path = Path.Combine(split_dir, dest_name);

                    work = new FileStream(dest_path, FileMode.Create);

                    // Example with the 1 MiB size: a 2.5 MiB archive gives three pieces holding 1
                    // MiB, 1 MiB and 0.5 MiB, each after its 4-byte index.
                    long dest_remaining = dividedSize;

                    // int分割番号を先頭に提示
                    IOUtility.WriteInt(work, number);

                    while (dest_remaining > 0)
                    {
                        int size = IOUtility.ReadBytes(src, WORK_AREA);
                        // A read of zero bytes means the source has ended, so the last piece may
                        // be smaller than the others.
                        if (size <= 0)
                        {
                            break;
                        }

                        work.Write(WORK_AREA, 0, size);

                        remaining -= size;
                        dest_remaining -= size;
                    }

                    list.Add(dest_path);

                    number++;
                    work.Dispose();
                    work = null;
                }
            }
            finally
            {
                IOUtility.DisposeStream(src);
                IOUtility.DisposeStream(work);
            }

            return list.ToArray();
        }

        /** ヘッダ情報を取得する */
        static public ArchiveFileInfo[] ExtractHeaderInfo(Stream input)
        {
            // Entries are read one after another, leaving the stream at the first data byte, which
            // is where ReadData expects it.
            int size = IOUtility.ReadInt(input);
            var result = new ArchiveFileInfo[size];
            for (int i = 0; i < size; i++)
            {
                ArchiveFileInfo item = new ArchiveFileInfo();
                item.Read(input);
                result[i] = item;
            }
            return result;
        }

        /** データを読みだす */
        static public void ReadData(ArchiveFileInfo info, Stream input, Stream dest)
        {
            // Each read asks for at most remainingSize bytes, so bytes of the next entry are never
            // consumed. Example: a fileSize of 2,621,440 reads 1,048,576, then 1,048,576, then
            // 524,288. If the stream ends early the loop stops and dest holds fewer bytes.
            var remainingSize = info.fileSize;            
            while (remainingSize > 0)
            {
                var readSize = IOUtility.ReadBytes(input, WORK_AREA, remainingSize);
                if (readSize <= 0)
                {
                    break;
                }

                dest.Write(WORK_AREA, 0, readSize);
                remainingSize -= readSize;
            }
        }

        /** 単一ファイルのアーカイブを展開する */
        static public string[] ExtractToFile(string input, string dest = "")
        {
            List<string> extractFiles = new List<string>();

            var infile = new FileInfo(input);
            // Without dest, entries are extracted next to the archive.
            var destDir = infile.DirectoryName;
            
            if (!string.IsNullOrEmpty(dest))
            {
                if (!Directory.Exists(dest))
                {
                    Directory.CreateDirectory(dest);
                }
                destDir = dest;
            }

            FileStream iStream = null;
            FileStream oStream = null;
            try 
            {
                iStream = new FileStream(input, FileMode.Open);
                // The headers are read first. The data of each entry then follows in header order,
                // so entries are extracted strictly in that order from the same stream.
                var headers = FileArchiver.ExtractHeaderInfo(iStream);
                for (int i = 0; i < headers.Length; i++) {
                    var header = headers[i];
                    
                    var destPath = Path.Combine(destDir, headers[i].FileName);
                    // This rejects entry names that resolve outside destDir, such as "../x".
                    // Entries already extracted stay on disk when it throws.
                    if (!IsInsideDirectory(destDir, destPath))
                    {
                        throw new IOException("Invalid entry name: " + header.FileName);
                    }

                    oStream = new FileStream(destPath, FileMode.Create);
                    FileArchiver.ReadData(header, iStream, oStream);

                    oStream.Dispose();
                    oStream = null;

                    extractFiles.Add(destPath);
                }
            }
            finally
            {
                IOUtility.DisposeStream(iStream);
                IOUtility.DisposeStream(oStream);
            }
            return extractFiles.ToArray();
        }

        /** スプリットファイルのアーカイブを展開する */
        static public string[] ExtractToFile(string[] splitFiles, string exportPath = "")
        {
            // A relative path, so the temporary file is created in the process working directory;
            // it is deleted also when rebuilding or extraction throws.
            var tmpPath = "Lanvivia_FileArchiver_ExtractArchive_tmpfile__";
            try
            {
                RebuildArchive(tmpPath, splitFiles);
                return ExtractToFile(tmpPath, exportPath);
            }
            finally
            {
                File.Delete(tmpPath);
            }
        }

        /** 分割されているアーカイブを再構成する */
        static public void RebuildArchive(string exportPath, string[] splitFiles)
        {
            if (splitFiles.Length <= 0)
            {
                throw new System.Exception("Too few arguments to function.");
            }

            var remainingCounter = splitFiles.Length;
            FileStream dest = null;
            try
            {
                dest = new FileStream(exportPath, FileMode.Create);
                // Each pass appends the pieces whose stored index is the next one to write, so the
                // pieces may come in any order. If a piece is missing, the counter never reaches
                // zero and this loop never ends.
                while (remainingCounter > 0)
                {
                    for (int i = 0; i < splitFiles.Length; i++)
                    {
                        string filePath = splitFiles[i];

                        using (FileStream input = new FileStream(filePath, FileMode.Open))
                        {
                            int number = IOUtility.ReadInt(input);
                            // splitFiles.Length - remainingCounter is the number of pieces written
                            // so far, which is the index wanted next. Example with pieces given as
                            // [0001, 0000]: the first pass skips 0001 (it wants 0) and writes
                            // 0000, and the second pass writes 0001.
                            if (number != splitFiles.Length - remainingCounter)
                            {
                                continue;
                            }

                            // The 4-byte index has already been read, so only the data after it is
                            // appended.
                            IOUtility.ReadAndWriteBytes(dest, input, WORK_AREA);

                            remainingCounter--;
                        }
                    }
                }
            }
            finally
            {
                IOUtility.DisposeStream(dest);
            }
        }

        /// <summary>
        /// Compares full paths as ordinal strings. A separator is added to the base so that "/out"
        /// does not accept "/out2/x", and "/out/../x" resolves to "/x" and fails.
        /// </summary>
        static private bool IsInsideDirectory(string baseDir, string path)
        {
            string basePath = Path.GetFullPath(baseDir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(basePath, System.StringComparison.Ordinal);
        }

        /// <summary>
        /// Any existing directory is deleted with all its contents, so the directory always starts
        /// empty.
        /// </summary>
        static private void CreateDirectory(string path) {
            if (Directory.Exists(path)) {
                Directory.Delete(path, true);
            }
            
            Directory.CreateDirectory(path);
        }
    }
}
