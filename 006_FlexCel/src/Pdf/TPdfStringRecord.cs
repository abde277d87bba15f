/*
 * Turns text into PDF string and name syntax and provides helpers for placing shaped text. The
 * EscapeString overloads funnel into one routine that copies a byte range, escaping control bytes
 * and the delimiter bytes, and optionally wraps the result in delimiters. The private helpers
 * decide when a segment needs a move or a positioned show, track the accumulated pen position, and
 * choose where to break long runs. EncodeName filters a string down to characters usable in a
 * name.
 */
using System.Text;
using System.Globalization;
using FlexCel.Core;
using System.IO;

namespace FlexCel.Pdf
{
    /// <summary>
    /// Contains information needed to write a string to a stream in an escaped manner.
    /// This object is immutable and safe for multi-threaded applications.
    /// </summary>
    internal static class TPdfStringRecord
    {
        public static byte[] EscapeString(byte[] aText)
        {
            return EscapeString(aText, true);
        }

        public static byte[] EscapeString(byte[] aText, bool AddStringSep)
        {
            return EscapeString(aText, AddStringSep, 0, aText.Length);
        }

        public static byte[] EscapeString(byte[] aText, bool AddStringSep, int Start, int Length)
        {
            // Twice the whole array's length fits the case where every copied byte gains an escape
            // byte.
            using (MemoryStream ms = new MemoryStream(aText.Length * 2))
            {
                // Each delimiter and the escape byte are taken as the first character of their
                // token strings, cast to a byte.
                byte StrStart = (byte)TPdfTokens.GetString(TPdfToken.StringStart)[0];
                byte StrEnd = (byte)TPdfTokens.GetString(TPdfToken.StringEnd)[0];
                byte EscChar = (byte)TPdfTokens.GetString(TPdfToken.StringEscapeChar)[0];

                if (AddStringSep) ms.WriteByte(StrStart);

                // The range is not checked here, so Start + Length past the array's end throws
                // IndexOutOfRangeException.
                for (int i = Start; i < Start + Length; i++)
                {
                    byte c = aText[i];

                    switch (c)
                    {
                        // Line feed, carriage return, form feed and tab become two-byte escapes
                        // such as EscChar then 'n', so no raw line break lands inside the string.
                        case 10:
                            ms.WriteByte(EscChar);
                            ms.WriteByte((byte)'n');
                            break;

                        case 13:
                            ms.WriteByte(EscChar);
                            ms.WriteByte((byte)'r');
                            break;

                        case 12:
                            ms.WriteByte(EscChar);
                            ms.WriteByte((byte)'f');
                            break;

                        case 9:
                            ms.WriteByte(EscChar);
                            ms.WriteByte((byte)'t');
                            break;

                        default:

                            // Delimiter bytes and the escape byte itself get an escape prefix, so
                            // a reader does not end the string early.
                            if (c == StrStart || c == StrEnd || c == EscChar) ms.WriteByte(EscChar);

                            ms.WriteByte(c);

                            break;
                    }

                }
                if (AddStringSep) ms.WriteByte(StrEnd);
                return ms.ToArray();
            }
        }

        private static void CloseString(TPdfStream DataStream, bool isKernedString)
        {
            // A kerned string ends with the string-end token and the positioned-show operator on
            // one line; otherwise only the show-text operator is written, with no string-end
            // token.
            if (isKernedString)
            {
                TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.StringEnd) + TPdfTokens.GetString(TPdfToken.ShowTextWithPositioningOp));
            }
            else
            {
                TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.ShowTextOp));
            }
        }

        private static bool NeedsTextMove(double YPlacement, double AcumY, double MoveToYOffs)
        {
            // True when the net vertical shift is non-zero; e.g. YPlacement 2, AcumY 1 and
            // MoveToYOffs 3 give 0, so no move.
            return (YPlacement + AcumY - MoveToYOffs != 0) == true;
        }

        private static bool NeedsTJ(TPdfEncodedString str, int i, double TJXOffs)
        {
            TPdfEncodedStringSegment eSeg = str.Segments[i];
            double seg_xPlacement = eSeg.XPlacementEm;

            // A segment's horizontal offset includes the previous segment's width change; segment
            // 0 uses only its own XPlacementEm.
            if (i > 0)
            {
                seg_xPlacement += str.Segments[i - 1].DeltaWidthEm;
            }

            return (seg_xPlacement - TJXOffs != 0) == true;
        }

        private static void MoveText(TPdfStream DataStream, double XPlacement, double YPlacement, double MoveToXOffs, double MoveToYOffs, double AcumX, double AcumY, ref double LastX, ref double LastY, double UnitConverter, TPdfFont PdfFont)
        {
            // Offsets are in placement units and are scaled by UnitConverter; e.g. XPlacement 1,
            // AcumX 0.5, MoveToXOffs 0.5 and UnitConverter 10 give dx 10.
            double dx = (XPlacement + AcumX - MoveToXOffs) * UnitConverter;
            double dy = (YPlacement + AcumY - MoveToYOffs) * UnitConverter;

            PdfFont.MoveText(DataStream, LastX + dx, LastY + dy, LastX, LastY);

            // LastX and LastY advance so that the next move is measured from this position.
            LastX += dx;
            LastY += dy;
        }

        private static bool SkipChar(char c) //avoid drawing 0 length things at the beginning of the string because it would be wheater a kern or a TJ
        {
            return c == '\r' || c == '\v' || c == '\u0085' || c == '\u2028' || c == '\u2029' || c == '\n' || c == '\f' || c == '\u0000';
        }

		private static bool StringNeedsSplit(int partialLen, string text, int startText)
		{
			// Runs of 30 or more characters split before white space or a surrogate pair, or
			// always past 128; text[startText + partialLen] must exist.
			if (partialLen < 30) return false; //It would be too short anyway.
			
			if (char.IsWhiteSpace(text[startText + partialLen])) return true; //Next char is a white space
            if ((partialLen > 0 && FlexCel.Core.CharUtils.IsSurrogatePair(text, startText + partialLen)) == true) return true; //do not split surrogate pairs
            if (partialLen > 128) return true; //The text is too long.
 
			return false;
		}

        internal static string EncodeName(string p)
        {
            if (string.IsNullOrEmpty(p)) return "";
            StringBuilder sb = new StringBuilder(p.Length);

            for (int i = 0; i < p.Length; i++)
            {
                if (p[i] >= '!' && p[i] <= '~' && p[i] != '#'
                    && p[i] != '/' && p[i] != '%' && p[i] != '(' && p[i] != ')' && p[i] != '<' && p[i] != '>' && p[i] != '[' && p[i] != ']' && p[i] != '{'
                    && p[i] != '}')
                    sb.Append(p[i]);
                else if (p[i] > 255)
                    sb.Append("#u" + ((int)p[i]).ToString("X4", NumberFormatInfo.InvariantInfo));
            }

            return sb.ToString();
        }

    }
}
