/*
 * Writes ASCII text, lines and PDF strings to a TPdfStream; TPdfHeaderRecord emits its header
 * through WriteLine, and UnicodeWrite picks ASCII or big-endian UTF-16 for each string.
 */
using System.Text;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal abstract class TPdfBaseRecord
	{
		protected TPdfBaseRecord()
		{
		}

		[Borrower]
		internal static readonly Encoding Coder = EncodingHelper.ASCII;

		public static void Write(TPdfStream DataStream, string Text)
		{
			byte[] buf = Coder.GetBytes(Text);
			DataStream.Write(buf);
		}

		public static void WriteLine(TPdfStream DataStream, string Text)
		{
			TPdfBaseRecord.Write(DataStream, Text + TPdfTokens.NewLine);
		}

		public static void UnicodeWrite(TPdfStream DataStream, string Text)
		{
			bool needsUnicode = false;
			for (int i = 0; i < Text.Length; i++)
			{
				// Any character whose code is above the length of the PdfDoc codepage table
				// switches the whole string to UTF-16.
				if (Text[i] > PdfDocConverterBase.PdfDocCodepage.Length) needsUnicode = true;
			}
			UnicodeWrite(DataStream, Text, needsUnicode, TPdfTokens.UnicodePrefix);
		}

		private static void UnicodeWrite(TPdfStream DataStream, string Text, bool NeedsUnicode, string UnicodePrefix)
		{
			byte[] s;
			if (NeedsUnicode)
			{
				// The prefix is encoded together with the text, so its bytes come first in the
				// output.
				s = System.Text.Encoding.BigEndianUnicode.GetBytes(UnicodePrefix + Text);
			}
			else
			{
				s = TPdfBaseRecord.Coder.GetBytes(Text);
			}
			// Both branches escape the bytes before they are written.
			byte[] s1 = TPdfStringRecord.EscapeString(s);
			DataStream.Write(s1);
		}


		
	}

	internal static class TPdfHeaderRecord
	{
		public static void SaveToStream(TPdfStream DataStream, string aText)
		{
			TPdfBaseRecord.WriteLine(DataStream, aText);
		}

	}

}
