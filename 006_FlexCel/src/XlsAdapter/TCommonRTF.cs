/*
 * Reads a string item of plain text and formatted runs from the OpenXml reader into one
 * concatenated text plus font runs. LoadFromXml and LoadRichTextRun both append text to the same
 * record, so each run starts where the text ended before it. Fonts enter the font list only once
 * all tags are read.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Temporary run kept while parsing; Font stays null unless the run has a properties tag.
	/// </summary>
	internal class TRichTextRun
	{
		internal int FirstChar;
		internal TFlxFont Font;

	}

	internal class TxSSTRecord: TXlsxBaseRecord
    {
        internal string Text;
		internal TRTFRun[] RTFRuns;

		public TxSSTRecord():base()
        {
		
        }

		#region Load
		internal static TxSSTRecord LoadFromXml(TOpenXmlReader DataStream, IFlexCelFontList FontList)
		{
			TxSSTRecord Result = new TxSSTRecord();
			Result.Text = String.Empty;

			string rootTag = DataStream.RecordRawName();
			// A self-closing tag has no children: skip it and return empty text with no runs.
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				Result.RTFRuns = ArrayHelper.Empty<TRTFRun>();
				return Result;
			}

			if (!DataStream.NextTag())
			{
				Result.RTFRuns = ArrayHelper.Empty<TRTFRun>();
				return Result;
			}

			List<TRichTextRun> runs = new List<TRichTextRun>();

			while (!DataStream.AtEndElement(rootTag))
			{
				string name = DataStream.RecordNameNN();
				switch (name)
				{
					case TXlsxTags.Run:
						TRichTextRun run = new TRichTextRun();
						run.FirstChar = Result.Text.Length;
						run.Font = null;
						LoadRichTextRun(DataStream, run, Result);
						// Runs without a properties tag add their text but no run entry.
						if (run.Font != null) runs.Add(run);
						break;
					case TXlsxTags.Text:
						Result.Text += DataStream.ReadValueAsString();
						break;
					default:
						DataStream.GetXml();
						break;
				}
			}

			int runCount = runs.Count;
			int textLength = Result.Text.Length;
			// Trailing runs starting at or past the end of the text are dropped; for example, with
			// text "abcd" a last run at FirstChar 4 is cut. Runs inside the text are kept.
			while (runCount > 0 && runs[runCount - 1].FirstChar >= textLength)
			{
				runCount--;
			}

			Result.RTFRuns = new TRTFRun[runCount];
			for (int i = 0; i < runCount; i++)
			{
				Result.RTFRuns[i].FirstChar = runs[i].FirstChar;
				// AddFont turns each parsed font into an index in the shared font list.
				Result.RTFRuns[i].FontIndex = FontList.AddFont(runs[i].Font);
			}

			return Result;
		}

		internal static TRichString LoadRichStringFromXml(TOpenXmlReader DataStream, IFlexCelFontList FontList)
		{
			TxSSTRecord sst = LoadFromXml(DataStream, FontList);
			return new TRichString(sst.Text, sst.RTFRuns, FontList, false);
		}

		private static void LoadRichTextRun(TOpenXmlReader DataStream, TRichTextRun run, TxSSTRecord Result)
		{
			string rootTag = DataStream.RecordRawName();
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			if (!DataStream.NextTag()) return;

			while (!DataStream.AtEndElement(rootTag))
			{
				string name = DataStream.RecordNameNN();
				switch (name)
				{
					case TXlsxTags.Text:
						Result.Text += DataStream.ReadValueAsString();
						break;
					case TXlsxTags.RPr:
						run.Font = new TFlxFont();
						TXlsxFontReaderWriter.ReadFont(DataStream, run.Font, null);
						break;
					default:
						DataStream.GetXml();
						break;
				}

			}
		}
		#endregion Load
	}
}
