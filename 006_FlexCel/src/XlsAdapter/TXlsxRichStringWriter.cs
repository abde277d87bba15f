/*
 * Writes Excel string text as OpenXML, either as a single t element or as a series of r runs. Each
 * run carries its font in rPr and its slice of text in t. The WriteRichOrPlainText overloads are
 * the entry points. The run-based WriteRichText turns font-run start positions into text slices
 * and looks up each run's font in the font list before handing it to the font writer.
 */
using FlexCel.Core;
using System;

namespace FlexCel.XlsAdapter
{
	internal static class TXlsxRichStringWriter
	{

		#region Write
		internal static void WriteRichText (IFlexCelPalette Xls, TOpenXmlWriter DataStream, IFlexCelFontList FontList, TExcelString Se, bool ConvertIndexedColorsToRGB)
		{
			// Converts the stored format list into runs so the overload below can slice the text.
			TRTFRun[] Tags = TRTFRun.ToRTFRunArray(Se.RichTextFormats);
			string s =  Se.Data;
			WriteRichText(Xls, DataStream, FontList, Tags, s, ConvertIndexedColorsToRGB);
		}

		internal static void WriteRichText (IFlexCelPalette Xls, TOpenXmlWriter DataStream, IFlexCelFontList FontList, TRTFRun[] Runs, String s, bool ConvertIndexedColorsToRGB)
		{
			// With no runs the text is written bare, without an r wrapper.
			if (Runs.Length == 0)
			{
				WriteT(DataStream, s);
				return;
			}
			// Text before the first run has no font, so it gets an r element without rPr.
			if (Runs[0].FirstChar > 0)
			{
				DataStream.WriteStartElement(SR.Element["r"]);
				WriteT(DataStream, s.Substring(0, Runs[0].FirstChar));
				DataStream.WriteEndElement();
			}
			for (int i = 0; i < Runs.Length; i++)
			{
				int firstChar = Runs[i].FirstChar;
				// Each run ends where the next starts, and the last one ends at the end of the
				// text; e.g. runs at 0 and 4 over 10 characters give slices 0 to 4 and 4 to 10.
				int endChar = i < Runs.Length - 1 ? Runs[i + 1].FirstChar : s.Length;
				// A run starting at or after the next one's start would give an empty or negative
				// slice and is skipped.
				if (endChar > firstChar)
				{
					DataStream.WriteStartElement(SR.Element["r"]);
					WriteRPr(Xls, DataStream, FontList, Runs[i].FontIndex, ConvertIndexedColorsToRGB);
					WriteT(DataStream, s.Substring(firstChar, endChar - firstChar));
					DataStream.WriteEndElement();
				}
			}
		}

		internal static void WriteT(TOpenXmlWriter DataStream, string s)
		{
			DataStream.WriteElement(SR.Element["t"], s);
		}

		private static void WriteRPr(IFlexCelPalette Xls, TOpenXmlWriter DataStream, IFlexCelFontList FontList, int FontIndex, bool ConvertIndexedColorsToRGB)
		{
			// The run's font index is resolved through FontList before its properties are written.
			TFlxFont f = FontList.GetFont(FontIndex);
			DataStream.WriteStartElement(SR.Element["rPr"]);
			TXlsxFontReaderWriter.WriteFont(Xls, DataStream, f, true, null, ConvertIndexedColorsToRGB);
			DataStream.WriteEndElement();
		}

		internal static void WriteRichOrPlainText(IFlexCelPalette Xls, TOpenXmlWriter DataStream, IFlexCelFontList FontList, TExcelString Se, bool ConvertIndexedColorsToRGB)
		{
			// Plain strings skip run conversion and go straight to a t element.
			if (Se.HasRichText)
				WriteRichText(Xls, DataStream, FontList, Se, ConvertIndexedColorsToRGB);
			else
				WriteT(DataStream, Se.Data);
		}

		internal static void WriteRichOrPlainText(IFlexCelPalette Xls, TOpenXmlWriter DataStream, IFlexCelFontList FontList, TRichString rs, bool ConvertIndexedColorsToRGB)
		{
			// A TRichString always takes the run path; with no runs that path still writes a bare
			// t element.
			WriteRichText(Xls, DataStream, FontList, rs.GetRuns(), rs.Value, ConvertIndexedColorsToRGB);
		}
		#endregion
	}
}
