/*
 * Loads another embedded resource, whose name is given as Base64 text, into a byte array on first
 * use. Strings are then read from it by offset, with a length prefix, decoded as UTF-16 and
 * interned.
 */
using System;
using System.Reflection;
using System.Security;
using System.Text;

namespace A
{
    [SecuritySafeCritical]
    internal class StringResource
    {
        internal static readonly byte[] Data;
        internal readonly int Offset;

        static StringResource()
        {
            if (Data == null)
            {
                string key = "RmxleENlbCQ=";
                byte[] convertedKey = Convert.FromBase64String(key);
                key = Encoding.UTF8.GetString(convertedKey, 0, convertedKey.Length);

                System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(key);
                Data = IXB.JB(97, stream);
            }
        }

        /// <summary>
        /// Uses the same 1-, 2- or 4-byte prefix as ConstantResource.CopyBlock. The length counts
        /// bytes, not characters, so a prefix of 0x06 gives three UTF-16 characters.
        /// </summary>
        internal static string GetString(int offset)
        {
            int length = 0;
            if ((Data[offset] & 0x80) == 0)
            {
                length = Data[offset];
                offset++;
            }
            else if ((Data[offset] & 0x40) == 0)
            {
                length = (Data[offset] & 0x7F) << 8;
                length |= Data[offset + 1];
                offset += 2;
            }
            else
            {
                length = (Data[offset] & 0x3F) << 24;
                length |= Data[offset + 1] << 16;
                length |= Data[offset + 2] << 8;
                length |= Data[offset + 3];
                offset += 4;
            }
            if (length == 0) return string.Empty;

            string result = Encoding.Unicode.GetString(Data, offset, length);
            // Interning makes repeated reads of the same text return one shared string instance.
            return string.Intern(result);
        }
    }
}
