/*
 * Decodes byte buffers into strings for one code page and puts off looking up the encoding until a
 * buffer holds a byte above 127. Buffers of pure 7-bit bytes are copied straight into characters,
 * so plain text never loads the code page.
 */
using System.Text;

namespace FlexCel.Core
{
    internal class LazyEncoding
    {
        private readonly int FCodePage;
        /// <summary>
        /// Stays null until the first buffer with a non-ASCII byte; once set, every later call
        /// decodes through it, ASCII or not.
        /// </summary>
        private Encoding FEncoding;

        public LazyEncoding(int CodePage)
        {
            FCodePage = CodePage;
        }

        internal string GetString(byte[] Value, int len)
        {
            if (len == 0) return "";
            if (FEncoding == null)
            {
                string asciiString = TryGetASCII(Value, len);
                if (asciiString != null) return asciiString;
                FEncoding = EncodingHelper.GetEncoding(FCodePage);
            }
            return FEncoding.GetString(Value, 0, len);
        }

        private static string TryGetASCII(byte[] Value, int len)
        {
            var ret = new StringBuilder(len + 1);


            for (int i = 0; i < len; i++)
            {
                if (Value[i] > 127) return null;
                ret = ret.Append((char)Value[i]);
            }

            return ret.ToString();

        }

        internal bool Is16Bit
        {
            get
            {
                return (FCodePage == 1200);
            }
        }

    }
}
