/*
 * Stream helpers for the archive format: 4-byte big-endian integers, reads that loop until a
 * buffer or a requested size is filled, a copy loop, and a dispose that ignores errors.
 */
using UnityEngine;
using System.IO;

namespace jp.co.lanvivia.FileArchiver
{
    static public class IOUtility
    {
        /** IntをStreamに書き出す */
        static public void WriteInt(Stream dest, int value)
        {
            // The most significant byte is written first, so 258 is written as 00 00 01 02.
            dest.WriteByte((byte)((value >> 24) & 0xFF));
            dest.WriteByte((byte)((value >> 16) & 0xFF));
            dest.WriteByte((byte)((value >> 8) & 0xFF));
            dest.WriteByte((byte)(value & 0xFF));
        }

        /** Streamから読む */
        static public int ReadInt(Stream src)
        {            
            int value = 0;                
            value |= src.ReadByte() << 24;
            value |= src.ReadByte() << 16;
            value |= src.ReadByte() << 8;
            value |= src.ReadByte();
            return value;            
        }

        /** Bytes[]を読む */
        static public int ReadBytes(Stream src, byte[] buff, int requireSize = -1)
        {
            int buffSize = buff.Length, requireReadSize = buffSize, offset = 0;
            if (requireSize > 0)
            {
                requireReadSize = Mathf.Min(buffSize, requireSize);
            }

            // Stream.Read may return fewer bytes than asked, so this loops until the requested
            // count is reached or the stream ends, and returns the total read. A requireSize of 0
            // or less means the whole buffer; a 1 MiB buffer with requireSize 300 reads at most
            // 300 bytes.
            while (requireReadSize > 0)
            {
                int size = src.Read(buff, offset, requireReadSize);
                if (size <= 0)
                {
                    break;
                }
                offset += size;
                requireReadSize -= size;
            }

            return offset;
        }

        /** ReadBytes & WriteBytesを実施する */
        static public void ReadAndWriteBytes(Stream dest, Stream src, byte[] buff)
        {
            while (true)
            {
                int size = ReadBytes(src, buff);
                if (size <= 0)
                {
                    break;
                }
                dest.Write(buff, 0, size);
            }
        }

        /** Streamをクローズする */
        static public void DisposeStream(Stream stream)
        {
            if (stream != null)
            {
                // Exceptions from Dispose are discarded, so cleanup in finally blocks goes on to
                // the next stream.
                try
                {
                    stream.Dispose();
                }
                catch
                {
                }
            }
        }
    }

}
