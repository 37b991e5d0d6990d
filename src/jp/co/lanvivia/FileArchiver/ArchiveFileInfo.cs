/*
 * Describes one entry in an archive header: the entry's byte size and its name, held both as a
 * string and as UTF-8 bytes. Write emits the size, the name's byte count and the name bytes, with
 * each count as a 4-byte big-endian integer through IOUtility. Read consumes the same layout, so a
 * header written by one is read back by the other.
 */
using UnityEngine;
using System.IO;

namespace jp.co.lanvivia.FileArchiver
{
    /** Archive_Header情報ファイル
     */
    public class ArchiveFileInfo
    {
        public int       fileSize;          /*!< ファイルサイズ */
        private int      fileNameSize;      /*!< ファイル名のバイト数 */
        private byte[]   fileNameData;      /*!< ファイル名データ */
        private string  fileNameString = string.Empty; /*!< ファイル名 */

        public ArchiveFileInfo(FileInfo info)
        {
            ImportFileInfo(info);
        }

        public ArchiveFileInfo(string path) : this(new FileInfo(path))
        {
        }

        public ArchiveFileInfo()
        {
            fileSize        = 0;
            fileNameSize    = 0;
            fileNameData    = null;
        }

        public string FileName
        {
            get
            {
                // Read, the setter and ImportFileInfo each set this string with the byte data.
                return fileNameString;
            }

            set
            {
                fileNameData    = System.Text.Encoding.UTF8.GetBytes(value);
                fileNameSize    = fileNameData.Length;
                fileNameString  = value;
            }
        }

        public void ImportFileInfo(FileInfo info)
        {
            fileNameData = System.Text.Encoding.UTF8.GetBytes(info.Name);
            fileNameSize = fileNameData.Length;
            fileNameString = info.Name;
            // The cast to int cannot hold files of int.MaxValue bytes or more, which is why
            // FileArchiver.CreateArchive refuses such files before this runs.
            fileSize     = (int)info.Length;
        }

        public void Write(Stream dest)
        {
            IOUtility.WriteInt(dest, fileSize);	        // ファイルサイズ　          (4バイト)
            IOUtility.WriteInt(dest, fileNameSize);     // ファイル名のバイト数       (4バイト)
            // Call FileName or ImportFileInfo before this, because the parameterless constructor
            // leaves the name bytes null.
            dest.Write(fileNameData, 0, fileNameSize);  // ファイル名データ          (可変長 : ファイル名のバイト数)
        }

        public void Read(Stream src)
        {
            fileSize = IOUtility.ReadInt(src);
            fileNameSize = IOUtility.ReadInt(src);
            fileNameData = new byte[fileNameSize];
            // With no size limit, ReadBytes fills the whole array, so exactly fileNameSize bytes
            // are consumed. A length of zero reads nothing and gives an empty name.
            IOUtility.ReadBytes(src, fileNameData, -1);
            fileNameString = System.Text.Encoding.UTF8.GetString(fileNameData);
        }

        public void Dump()
        {
            Debug.Log("FileName = " + FileName);
            Debug.Log("FileSize = " + fileSize);
        }
    }
}
