/*
 * Thin wrappers that fetch text encodings by code page number or by name, plus the ASCII encoding.
 */
using System.Text;

namespace FlexCel.Core
{
    [Keep]
    internal static class EncodingHelper
    {
        internal static Encoding GetEncoding(int code)
        {
            // Encoding.GetEncoding throws if the code page is unknown or unsupported on the
            // platform.
            return Encoding.GetEncoding(code);
        }

        internal static Encoding GetEncoding(string code)
        {
            return Encoding.GetEncoding(code);
        }

        internal static Encoding ASCII
        {
            [Owner]
            get
            {
                return Encoding.ASCII;
            }
        }
    }
}
