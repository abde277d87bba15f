/*
 * Loads a byte array from an embedded manifest resource on first use of the type and serves reads
 * from it by byte offset. The typed readers convert the bytes with BitConverter, and CopyBlock
 * reads a length prefix and copies the bytes after it into a target array.
 */
using System;
using System.Reflection;
using System.Security;
using System.Text;

namespace A
{
    [SecuritySafeCritical]
    internal class ConstantResource
    {
        internal readonly static byte[] Data;
        internal readonly int Offset;
        internal readonly int Size;

        static ConstantResource()
        {
            if (Data == null)
            {
                // The resource name is stored as Base64 text and turned into a string as UTF-8
                // before the lookup.
                var key = "RmxleENlbCU=";
                var convertedKey = Convert.FromBase64String(key);
                key = Encoding.UTF8.GetString(convertedKey, 0, convertedKey.Length);
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(key);
                Data = IXB.JB(97, stream);
            }
        }

        internal static int ReadInt32(int offset)
        {
            return BitConverter.ToInt32(Data, offset);
        }

        internal static Int64 ReadInt64(int offset)
        {
            return BitConverter.ToInt64(Data, offset);
        }

        internal static float ReadSingle(int offset)
        {
            return BitConverter.ToSingle(Data, offset);
        }

        internal static double ReadDouble(int offset)
        {
            return BitConverter.ToDouble(Data, offset);
        }

        internal static void CopyBlock(Array target, int offset)
        {
            int i = 0;
            // The prefix size comes from the top bits of the first byte: 0x05 means length 5 in
            // one byte, 0x81 0x02 means (1<<8)|2 = 258 in two bytes, and 11xxxxxx means 30 bits
            // spread over four bytes.
            if ((Data[offset] & 0x80) == 0)
            {
                i = (int)Data[offset];
                offset += 1;
            }
            else if ((Data[offset] & 0x40) == 0)
            {
                i = (int)(Data[offset] & 0x7F) << 8;
                i |= (int)Data[offset + 1];
                offset += 2;
            }
            else
            {
                i = (int)(Data[offset] & 0x3F) << 24;
                i |= (int)Data[offset + 1] << 16;
                i |= (int)Data[offset + 2] << 8;
                i |= (int)Data[offset + 3];
                offset += 4;
            }
            if (i == 0) return;
            // Buffer.BlockCopy throws if target holds fewer than i bytes.
            Buffer.BlockCopy(Data, offset, target, 0, i);
        }
    }
}
