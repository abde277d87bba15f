using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// A text file with a cursor. We can only read from it linearly.
    /// </summary>
    internal class TextWithPos
    {
        private System.IO.TextReader Text;
        internal TextWithPos(System.IO.TextReader aText)
        {
            Text = aText;
        }

        internal int GetNextChar()
        {
            // Returns -1 at the end of the text.
            return Text.Read();
        }

        internal string GetLine()
        {
            // Returns null at the end of the text.
            return Text.ReadLine();
        }

    }
}
