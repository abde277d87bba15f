/*
 * Reads and writes page header and footer text records and helps build their HTML form. Text
 * decodes the stored string. StandardSize and SaveRecord both encode it as an Excel string with a
 * 16-bit length, and both reject texts longer than ShortMaxSize/2 - 4 characters. AddText appends
 * HTML-encoded pieces and calls AddAttributes only for non-empty ones. FinishText closes with a
 * span end tag when LastAtt is non-empty. TPageHeaderFooterState carries the current formatting
 * while text is converted.
 */
using System;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal partial class TPageHeaderFooterRecord: TNotStorableRecord
	{
		public TPageHeaderFooterRecord()
		{
		}

		internal static string Text(byte[] aData)
		{
			// A null or empty buffer gives an empty string without decoding.
			if (aData == null || aData.Length == 0) return string.Empty;
			long FullSize;
			string s;
			StrOps.GetSimpleString(true, aData, 0, true, 255, out s, out FullSize);
			return s;
		}

		private static void AddText(ExcelFile Workbook, StringBuilder Res, string s, THtmlVersion htmlVersion, Encoding encoding, TPageHeaderFooterState State, ref string LastAtt)
		{
			if (s.Length > 0) AddAttributes(Workbook, Res, State, ref LastAtt);
			Res.Append(THtmlEntities.EncodeAsHtml(s, htmlVersion, encoding));
		}

		private static string FinishText(StringBuilder Res, string LastAtt)
		{
			if (LastAtt.Length > 0) Res.Append("</span>");		//do not localize
			return Res.ToString();
		}

		internal static int StandardSize(string Text)
		{
			// An empty or null text counts as 3 bytes, which SaveRecord turns into a zero-length
			// record.
			if (Text == null || Text.Length == 0) return 3;
			if (Text.Length > ShortMaxSize/2 - 4) XlsMessages.ThrowException(XlsErr.ErrInvalidHeader, Text, (ShortMaxSize/2 - 4));
			TExcelString xs = new TExcelString(TStrLenLength.sl16, Text, null, true);
			return 4 + xs.TotalSize(); //4 is id + len
		}

		internal static void SaveRecord(IDataStream DataStream, Xlr Id, string Text)
		{
			int TextSize = StandardSize(Text);
			// Sizes of 5 or less (the empty case) become 0. Larger ones drop the 4
			// header bytes.
			if (TextSize > 5) TextSize -= 4; else TextSize = 0;//remove the preceding id and length.
			DataStream.WriteHeader((ushort)Id, (ushort)TextSize);
			// An empty text writes only the header with length 0, so no string bytes follow.
			if (Text == null || Text.Length == 0) return;

			if (Text.Length > ShortMaxSize/2 - 4) XlsMessages.ThrowException(XlsErr.ErrInvalidHeader, Text, (ShortMaxSize/2 - 4));
			TExcelString xs = new TExcelString(TStrLenLength.sl16, Text, null, true);
			byte[] data = new byte[xs.TotalSize()];
			xs.CopyToPtr(data, 0);
			DataStream.Write(data, data.Length);
		}
	}

	/// <summary>
	/// Formatting flags, size, color and font name in force while header or footer text is turned
	/// into HTML.
	/// </summary>
	internal struct TPageHeaderFooterState
	{
		internal bool U;
		internal bool dU;
		internal bool SubScript;
		internal bool SuperScript;
		internal bool It;
		internal bool Bold;
		internal bool Stroke;
		internal int FontSize;
		internal TExcelColor FontColor;
		internal string FontName;

		internal const int DefaultFontSize = 10;

		/// <summary>
		/// Starts with every style flag off, font size 10, automatic color and an empty font name.
		/// </summary>
		internal static TPageHeaderFooterState Init()
		{
			TPageHeaderFooterState state;

			state.U = false;
			state.dU = false;
			state.SubScript = false;
			state.SuperScript = false;
			state.It = false;
			state.Bold = false;
			state.Stroke = false;
			state.FontSize = DefaultFontSize;
			state.FontColor = TExcelColor.Automatic;
			state.FontName = String.Empty;

			return state;
		}
	}
}
