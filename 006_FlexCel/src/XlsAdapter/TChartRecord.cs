/*
 * Wraps the raw bytes of chart records in typed accessors that read, and for some fields write,
 * fixed offsets of each record's Data buffer through GetWord, GetCardinal, GetInt16 or direct byte
 * tests. Records that hold workbook-level indices (fonts, number formats, rich-text runs) override
 * CopyTo: they let the base class copy the bytes, then rewrite the indices in the copy so they
 * point into the destination workbook's globals. The frame and text records build higher-level
 * option objects by walking their Children list and switching on each child's Id. Later children
 * overwrite what earlier ones set, so the order of the children decides the result.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using System.Diagnostics;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Summary description for TChartFBIRecord.
	/// </summary>
	internal class TChartFBIRecord: TxChartBaseRecord
	{
		/// <summary>
		/// Workbook globals whose Fonts list FontId indexes into; CopyTo asserts it is set and
		/// gives the copy the destination globals instead.
		/// </summary>
		internal TWorkbookGlobals Globals;
		internal TChartFBIRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal int Scale
		{
			get
			{
				return GetWord(2);
			}
		}

		internal int FontId
		{
			get
			{
				return GetWord(4);
			}
			set
			{
				SetWord(4, value);
			}
		}

		/// <summary>
		/// When SheetInfo has no destination globals the source globals are used, so a copy inside
		/// the same workbook still gets its own font entry.
		/// </summary>
		internal override TBaseRecord CopyTo(TBaseChartCache Cache, TSheetInfo SheetInfo)
		{
			System.Diagnostics.Debug.Assert(Globals != null);
			TChartFBIRecord Result;
			Result = (TChartFBIRecord) base.CopyTo(Cache, SheetInfo);

			TWorkbookGlobals DestGlobals = SheetInfo.DestGlobals;
			if (DestGlobals == null) DestGlobals = Globals;

			Result.FixFontIdOnCopy(Globals, DestGlobals, SheetInfo);
			Result.Globals = DestGlobals;

			return Result;
		}

		private void FixFontIdOnCopy(TWorkbookGlobals SourceGlobals, TWorkbookGlobals DestGlobals, TSheetInfo SheetInfo)
		{
			// Stored ids skip 4: ids 0-3 map to the same list position, both 4 and 5 map to
			// position 4, and 6 maps to 5 (4 becomes 5, then is decremented back to 4).
			int FontInx = FontId;
            if (FontInx == 4) FontInx = 5;
			if (FontInx > 4) FontInx--; 

			// An out-of-range id falls back to font 0 instead of throwing.
			if (FontInx < 0 || FontInx >= SourceGlobals.Fonts.Count) FontInx = 0;

			// The cloned font is marked not reusable, and the index that AddNotReusableFont
			// returns becomes the copy's FontId.
			TFontRecord FNew = (TFontRecord) TBaseRecord.Clone(SourceGlobals.Fonts[FontInx], SheetInfo);
			FNew.Reuse = false;
			FontId = DestGlobals.Fonts.AddNotReusableFont(FNew);
			SourceGlobals.Fonts[FontInx].CopiedTo = FontId; //Save this or it can be added many times.
		
		}
	}

	/// <summary>
	/// Summary description for TChartShtPropsRecord.
	/// </summary>
	internal class TChartShtPropsRecord: TxChartBaseRecord
	{
		internal TChartShtPropsRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal int PlotEmptyCells
		{
			get
			{
				// Returned as the raw byte, with no mapping to named values.
				return Data[0];
			}
		}

		internal bool AutoScalePlotArea
		{
			get
			{
				// Only bit 0 of byte 12 counts; the other bits of that byte are ignored.
				return (Data[12] & 1) == 1;
			}
		}

		internal bool ShowDataInHiddenRowsAndCols
		{
			get
			{
				return (Data[16] & 1) == 1;
			}
		}


	}

	/// <summary>
	/// Summary description for TChartChartRecord.
	/// </summary>
	internal class TChartChartRecord: TxChartBaseRecord
	{
		internal TChartChartRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		/// <summary>
		/// Left, Top, Width and Height are consecutive 4-byte values at offsets 0, 4, 8 and 12.
		/// </summary>
		internal long Left
		{
			get
			{
				return GetCardinal(0);
			}
			set
			{
				SetCardinal(0, value);
			}
		}

		internal long Top
		{
			get
			{
				return GetCardinal(4);
			}
			set
			{
				SetCardinal(4, value);
			}
		}

		internal long Width
		{
			get
			{
				return GetCardinal(8);
			}
			set
			{
				SetCardinal(8, value);
			}
		}

		internal long Height
		{
			get
			{
				return GetCardinal(12);
			}
			set
			{
				SetCardinal(12, value);
			}
		}

		/// <summary>
		/// Reads only the first two bytes of the 4-byte Width field at offset 8; Height16 does the
		/// same for Height at offset 12.
		/// </summary>
		internal int Width16
		{
			get
			{
				return GetWord(8);
			}
		}

		internal int Height16
		{
			get
			{
				return GetWord(12);
			}
		}


	}

	/// <summary>
	/// Summary description for TChartObjectLinkRecord.
	/// </summary>
	internal class TChartObjectLinkRecord: TxChartBaseRecord
	{
		internal TChartObjectLinkRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{
		}

		internal int LinkType
		{
			get
			{
				return GetWord(0);
			}
		}

		internal int SeriesIndex
		{
			get
			{
				return GetWord(2);
			}
		}

		internal int DataPointIndex
		{
			get
			{
				// The cast to short sign-extends, so a stored 0xFFFF comes back as -1.
				return (short)GetWord(4);
			}
		}
	}

	/// <summary>
	/// Summary description for TChartALRunsRecord.
	/// </summary>
	internal class TChartALRunsRecord: TxChartBaseRecord
	{
		internal TChartALRunsRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		/// <summary>
		/// The run count is the word at offset 0, and the entries start at offset 4, each 4 bytes
		/// long: the first-character word, then the font-index word. For example, n = 2 reads
		/// offsets 4, 6, 8 and 10. A count of 0 gives an empty array.
		/// </summary>
		internal TRTFRun[] Runs()
		{
			int n = GetWord(0);
			// A count above 16383 yields null rather than an array, and callers must handle that.
			if (n > 16383) return null;

			TRTFRun[] Result = new TRTFRun[n];
            int ptr = 4;
			for (int i = 0; i < Result.Length; i++)
			{
				Result[i].FirstChar = GetWord(ptr); 
				ptr += 2;
				Result[i].FontIndex = GetWord(ptr);
				ptr += 2;
			}
			return Result;
		}

		internal override TBaseRecord CopyTo(TBaseChartCache Cache, TSheetInfo SheetInfo)
		{
			TChartALRunsRecord Result;
			Result = (TChartALRunsRecord) base.CopyTo(Cache, SheetInfo);
			TWorkbookGlobals Source = SheetInfo.SourceGlobals;
			TWorkbookGlobals Dest = SheetInfo.DestGlobals;

			// Rewrites the font indices of the run table in the copy, starting at offset 4, from
			// the source workbook's fonts to the destination's. Result.Data is passed by ref, so
			// the copy may end up with a new buffer.
			TChartBaseRecord.AdaptRTF(4, 2, Source, Dest, Data, ref Result.Data);
			return Result;
		}
	}

	/// <summary>
	/// Summary description for TChartFrameRecord.
	/// </summary>
	internal class TChartFrameRecord: TxChartBaseRecord
	{
		internal TChartFrameRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		/// <summary>
		/// Uses this record's own Children; see the static overload.
		/// </summary>
		internal TChartFrameOptions GetFrameOptions(ExcelFile xls, bool DefaultsToLine)
		{
			return GetFrameOptions(xls, Children, DefaultsToLine);
		}

		internal int OptionFlags()
		{
			return GetWord(0);
		}

		/// <summary>
		/// Gets a frame options from the record list passed, stepping through the children if it is a parent.
		/// </summary>
		internal static TChartFrameOptions GetFrameOptions(ExcelFile xls, TChartBaseRecordList Children, bool DefaultsToLine)
		{
			// Starts with no line or fill options. With null Children this default is returned
			// unchanged.
			TChartFrameOptions Result = new TChartFrameOptions(null, null, false);

			if (Children == null) return Result;

			for (int i = 0; i < Children.Count; i++)
			{
				TxChartBaseRecord rData = Children[i] as TxChartBaseRecord;
				if (rData == null) continue;

				// A LineFormat or AreaFormat child sets the options directly. A later
				// ShapePropsStream or Gelframe child can still replace them.
				if (rData.Id == (int)Xlr.LineFormat)
				{
					TChartLineFormatRecord LF = (TChartLineFormatRecord) rData;
					Result.LineOptions = LF.GetLineFormat();
				}
				else if (rData.Id == (int)Xlr.AreaFormat)
				{
					TChartAreaFormatRecord AF = (TChartAreaFormatRecord) rData;
					Result.FillOptions = new ChartFillOptions(TChartBaseRecord.ColorFromLong(AF.ForeColor), AF.Pattern);
					Result.RoundedCorners = AF.FrameRoundedCorners;

				}
				else if (rData.Id == (int)Xlr.ShapePropsStream)
				{
					TChartShapePropsStreamRecord FR = rData as TChartShapePropsStreamRecord;
					if (FR != null)
					{
						TLineStyle LineStyle = FR.FillLine(xls);
						if (LineStyle != null)
						{
							// The line counts as visible unless its fill is a TNoFill.
							Result.LineOptions = new ChartLineOptions(new TShapeLine(!(LineStyle.Fill is TNoFill), LineStyle));
						}
						else
						{
							// With no line style in the stream, visibility comes from the caller's
							// DefaultsToLine.
							Result.LineOptions = new ChartLineOptions(new TShapeLine(DefaultsToLine, null));
						}

						TFillStyle FillStyle = FR.Fill(xls);
						if (FillStyle != null)
						{
							// Picture fills are skipped, which keeps any fill set by an earlier
							// child. A null fill clears FillOptions.
							if (!(FillStyle is TBlipFill))
							{
								Result.FillOptions = new ChartFillOptions(new TShapeFill(!(FillStyle is TNoFill), FillStyle));
							}
						}
						else
						{
							Result.FillOptions = null;
						}

						
					}

                    // XlsxMode is cleared for any child with this Id, even when the cast above
                    // failed.
                    Result.XlsxMode = false;
				}
				else if (rData.Id == (int)Xlr.Gelframe)
				{
					TChartGelFrameRecord GelFrame = rData as TChartGelFrameRecord;
					if (GelFrame != null)
					{
						// ShapeProperties receives the loop index by ref, so it may move i past
						// the children it reads.
						TEscherOPTRecord TObj = GelFrame.ShapeProperties(Children, ref i, null);
						TShapeFill ShapeFill = TObj.GetFillColor(xls, true, false);
						Result.FillOptions = new ChartFillOptions(ShapeFill);
					}
				}
			}

			return Result;
		}
	}

	/// <summary>
	/// Summary description for TChartPlotGrowthRecord.
	/// </summary>
	internal class TChartPlotGrowthRecord: TxChartBaseRecord
	{
		internal TChartPlotGrowthRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal long XScaling
		{
			get
			{
				return GetCardinal(0);
			}
		}

		internal long YScaling
		{
			get
			{
				return GetCardinal(4);
			}
		}
	}

	/// <summary>
	/// Summary description for TChartTextRecord.
	/// </summary>
	internal partial class TChartTextRecord: TxChartBaseRecord
	{
		internal TChartTextRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		/// <summary>
		/// Clamps to 0..4000, the same scale GetPlotAreaRectangle divides by. For example, -5 gives
		/// 0 and 5000 gives 4000.
		/// </summary>
		private static int Ensure0To4000(int X)
		{
			if (X < 0) return 0;
			else if (X > 4000) return 4000;
			return X;
		}

		internal TChartTextOptions GetTextOptions(ExcelFile xls, double FontScale)
		{
			bool AutoGeneratedText;
			TXlsChartLabelPosition Position;
			TChartRelativeRectangle? PositionZeroBased;

			// Only the font is taken from the children. If there are several Fontx children, the
			// last one wins.
			TChartTextOptions Result = GetTextBaseOptions(out AutoGeneratedText, out Position, out PositionZeroBased);

			if (Children == null) return Result;

			for (int i = 0; i < Children.Count; i++)
			{

				TxChartBaseRecord rData = Children[i] as TxChartBaseRecord;
				if (rData == null) continue;
				switch((Xlr)rData.Id)
				{
					case Xlr.Fontx:		
						TChartFontXRecord FX = (TChartFontXRecord) rData;
						Result.Font = FX.GetFont(xls, FontScale);
						break;


					default:
						break;

				}
			}

			return Result;
		}

		private void AddLabelOptions(TDataLabel aLabel)
		{
			aLabel.LabelOptions = new TDataLabelOptions();
			TDataLabelOptions aOptions = aLabel.LabelOptions;

			// The flags word at offset 0 holds one bit per option. Categories are shown when
			// either bit 0x10 or bit 0x20 is set.
			int Flags = this.GetWord(0);
			aOptions.AutoColor = (Flags & 0x0001U) > 0;
			aOptions.ShowLegendKey = (Flags & 0x0002U) > 0;
			if ((Flags & 0x0004U) > 0)
			{
				aOptions.DataType = TLabelDataValue.Percent;
			}
			else aOptions.DataType = 0;
			aOptions.ShowValues = (Flags & 0x0008U) > 0;
			aOptions.ShowCategories = ((Flags & 0x0010U) > 0) || ((Flags & 0x0020U) > 0);
			aOptions.ShowPercents = (Flags & 0x0040U) > 0;
			aOptions.ShowBubbles = (Flags & 0x0080U) > 0;
			aOptions.Deleted = (Flags & 0x0100U) > 0;
			// Dlp is the low 4 bits of the word at offset 32. For example, a stored 0x0025 gives
			// position 5.
			aOptions.Position = (TDataLabelPosition)Dlp;
		}

		private int Flags2
		{
			get
			{
				return GetWord(32);
			}
		}

		private int Dlp
		{
			get
			{
				return Flags2 & 0xF;
			}
		}


		internal TDataLabel GetDataLabel(ExcelFile xls, TCellList CellList, int SheetIndex, bool GetDefinitions, bool GetValues, double FontScale, TWState WState, bool ShowDataInHiddenRowsAndCols)
		{
			TDataLabel Result = new TDataLabel();
			
			bool AutoGeneratedText;
			TXlsChartLabelPosition PositionXls;
			TChartRelativeRectangle? PositionZeroBased;
			// The order of steps matters: base text options first, then the flag bits, then the
			// automatic-text override. After that come the children, which can replace any of
			// these.
			TChartTextOptions TextOptions = GetTextBaseOptions(out AutoGeneratedText, out PositionXls, out PositionZeroBased);
			Result.TextOptions = TextOptions;
			Result.PositionXls = PositionXls;
			Result.PositionZeroBased = PositionZeroBased;

			AddLabelOptions(Result);

			if (AutoGeneratedText)
			{
				Result.LabelOptions.Position = TDataLabelPosition.Automatic;
			}

			if (Children == null) return Result; //e.g.: plot area doesn't have children.

			TRTFRun[] RTFRuns = null;
			for (int i = 0; i < Children.Count; i++)
			{

				TChartBaseRecord rData = Children[i] as TChartBaseRecord;

				if (rData == null) continue;
				switch((Xlr)rData.Id)
				{
					case Xlr.Fontx:
						TChartFontXRecord FX = (TChartFontXRecord) rData;
						Result.TextOptions.Font = FX.GetFont(xls, FontScale);
						break;
					case Xlr.Frame:
						TChartFrameRecord CF = (TChartFrameRecord) rData;
						Result.Frame = CF.GetFrameOptions(xls, true);
						break;
					case Xlr.ObjectLink:
						TChartObjectLinkRecord OL = (TChartObjectLinkRecord)rData;
						Result.LinkedTo = (TLinkOption)OL.LinkType;
						Result.SeriesIndex = OL.SeriesIndex;
						Result.DataPointIndex = OL.DataPointIndex;
						break;
					case Xlr.DataLabExtContents:
						TChartDataLabExtContentsRecord CdlExt = (TChartDataLabExtContentsRecord)rData;
						// An extended-contents child replaces the show settings decoded from the
						// flags word and adds the separator.
						Result.LabelOptions.ShowValues = CdlExt.ShowValues;
						Result.LabelOptions.ShowSeriesName = CdlExt.ShowSeriesName;
						Result.LabelOptions.ShowCategories = CdlExt.ShowCategories;
						Result.LabelOptions.ShowPercents = CdlExt.ShowPercents;
						Result.LabelOptions.ShowBubbles = CdlExt.ShowBubbles;
						Result.LabelOptions.Separator = CdlExt.Separator;
						break;

					case Xlr.AI:
						TChartAIRecord rAI = rData as TChartAIRecord;
						// Only the AI child whose LinkId is 0 supplies the label's formula and
						// values.
						if (rAI != null && rAI.LinkId == 0)
						{
							if (GetDefinitions)
							{
								Result.LabelDefinition = ((TChartAIRecord)rAI).GetDefinition(CellList, WState);
							}

							// Values are loaded only when the label does not show percentages.
							if (GetValues && Result.LabelOptions.DataType == 0)
							{
								string[] ErrorMessages = null;
								Result.LabelValues = ((TChartAIRecord)rAI).GetValues(rAI.RefType, xls, SheetIndex, FChildren, false, out ErrorMessages, ShowDataInHiddenRowsAndCols);

							}
						}

						// When bit 0 of the AI option flags is set, the format index is resolved
						// through the cell list's workbook formats.
						if ((rAI.OptionFlags & 1) > 0)
						{
							Result.NumberFormat = CellList.Globals.Formats.Format(rAI.FormatIndex);
						}

						break;
					case Xlr.ALRuns:
						TChartALRunsRecord rRuns = (TChartALRunsRecord) rData;
						// Runs are collected during the loop and applied only after all children
						// are read. If there are several ALRuns children, the last one wins.
						RTFRuns = rRuns.Runs();
						break;
				}
			}

			if (RTFRuns != null && RTFRuns.Length > 0 && Result.LabelValues != null && Result.LabelOptions.DataType == 0)
			{
				for (int i = 0; i < Result.LabelValues.Length; i++)
				{
					// Only string values become rich strings; other values stay as they are.
					string s = Result.LabelValues[i] as string;
					if (s != null)
					{
						Result.LabelValues[i] = new TRichString(s, RTFRuns, xls);
					}
				}
			}

			return Result;
		}

		internal int SeriesIndex()
		{
			// Returns -1 when there is no ObjectLink child.
			TChartObjectLinkRecord rO = FindRec<TChartObjectLinkRecord>();
			if (rO == null) return -1;
			return rO.SeriesIndex;
		}
	}

	/// <summary>
	/// Summary description for TChartDataLabExtContents.
	/// </summary>
	internal class TChartDataLabExtContentsRecord: TxChartBaseRecord
	{
		internal TChartDataLabExtContentsRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal bool ShowSeriesName
		{
			get
			{
				// Each Show flag is one bit of byte 0, and an empty Data buffer gives false.
				return Data.Length > 0 && (Data[0] & 0x80U) > 0;
			}
		}

		internal bool ShowCategories
		{
			get
			{
				return Data.Length > 0 && (Data[0] & 0x40U) > 0;
			}
		}

		internal bool ShowValues
		{
			get
			{
				return Data.Length > 0 && (Data[0] & 0x20U) > 0;
			}
		}

		internal bool ShowPercents
		{
			get
			{
				return Data.Length > 0 && (Data[0] & 0x10U) > 0;
			}
		}

		internal bool ShowBubbles
		{
			get
			{
				return Data.Length > 0 && (Data[0] & 8U) > 0;
			}
		}

		internal string Separator
		{
			get
			{
				// Data of two bytes or fewer has no separator and yields null; otherwise the
				// string is read starting at offset 1.
				if (Data.Length <= 2) return null;
				string Result;
				long Len;
				StrOps.GetSimpleString(true, Data, 1, false, 0xFFFF, out Result, out Len); 
				return Result;
			}
		}

	}


	/// <summary>
	/// Summary description for TChartFontXRecord.
	/// </summary>
	internal class TChartFontXRecord: TxChartBaseRecord
	{
		internal TChartFontXRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal int FontIndex
		{
			get
			{
				return GetWord(0);
			}
		}

		internal TFlxChartFont GetFont(ExcelFile xls, double FontScaling)
		{
			int Index = FontIndex;
			// An index below 0 or above xls.FontCount falls back to font 0.
			if (Index < 0 || Index > xls.FontCount) Index = 0;

			TFlxChartFont Result = new TFlxChartFont();
			Result.Font = xls.GetFont(Index);
			Result.Scale = 1; //we don't know if autoscale was true when we saved it, so just ignore this.
			return Result;
		}

		internal override TBaseRecord CopyTo(TBaseChartCache Cache, TSheetInfo SheetInfo)
		{ 
			TChartFontXRecord Result = (TChartFontXRecord)base.CopyTo(Cache, SheetInfo);
			TWorkbookGlobals Source = SheetInfo.SourceGlobals;
			TWorkbookGlobals Dest = SheetInfo.DestGlobals;
			
			// Remaps the font index at offset 0 of the copy from the source workbook's fonts to
			// the destination's.
			TCellList.FixCopyFont(0, Source, Dest, Data, Result.Data);
			
			return Result;
		}
	}


	/// <summary>
	/// Summary description for TChartIFmtRecord.
	/// </summary>
	internal class TChartIFmtRecord: TxChartBaseRecord
	{
		internal TChartIFmtRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal int FormatIndex
		{
			get
			{
				return GetWord(0);
			}
		}

		internal override TBaseRecord CopyTo(TBaseChartCache Cache, TSheetInfo SheetInfo)
		{ 
			TChartIFmtRecord Result = (TChartIFmtRecord)base.CopyTo(Cache, SheetInfo);
			TWorkbookGlobals Source = SheetInfo.SourceGlobals;
			TWorkbookGlobals Dest = SheetInfo.DestGlobals;
			
			// The index is remapped only between two distinct, non-null workbooks. The format
			// string is looked up in the source, added to the destination, and the new index is
			// written back. In any other case the copy keeps the original index.
			if (Source != Dest && Source != null && Dest != null)
			{
				string OldFormat = Source.Formats.Format(GetWord(0));
				Result.SetWord(0, Dest.Formats.AddFormat(OldFormat));
			}
			
			return Result;
		}

	}

	/// <summary>
	/// Summary description for TChartSeriesTextRecord.
	/// </summary>
	internal class TChartSeriesTextRecord: TxChartBaseRecord
	{
		internal TChartSeriesTextRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal static TChartSeriesTextRecord CreateFromData(string value)
		{
			TExcelString Str16 = new TExcelString(TStrLenLength.TwoBytes, value, null, true);
			// The buffer holds 4 leading bytes, left zero, followed by the string with its
			// two-byte length prefix. This is the layout Text reads back.
			TChartSeriesTextRecord R = new TChartSeriesTextRecord((int)Xlr.SeriesText, new byte[4 + Str16.TotalSize()], null);
			Str16.CopyToPtr(R.Data, 4);
			return R;
		}


		internal string Text
		{
			get
			{
				TxBaseRecord rec = this;
				int Offs = 4;
				// Reads the string that starts at offset 4, after the 4 leading bytes.
				TExcelString Result = new TExcelString(TStrLenLength.TwoBytes, ref rec, ref Offs);
				return Result.Data;
			}
		}
	}

	/// <summary>
	/// Summary description for TChartDefaultTextRecord.
	/// </summary>
	internal class TChartDefaultTextRecord: TxChartBaseRecord
	{
		internal TChartDefaultTextRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal int AppliesTo
		{
			get
			{
				return GetWord(0);
			}
		}
	}

	/// <summary>
	/// Summary description for TChartPosRecord.
	/// </summary>
	internal class TChartPosRecord: TxChartBaseRecord
	{
		internal TChartPosRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal TChartLabelPositionMode TopLeftMode
		{
			get 
			{
				return (TChartLabelPositionMode)GetWord(0);
			}
			set
			{
				SetWord(0, (int)value);
			}
		}

		internal TChartLabelPositionMode BottomRightMode
		{
			get 
			{
				return (TChartLabelPositionMode)GetWord(2);
			}
			set
			{
				SetWord(2, (int)value);
			}
		}

		/// <summary>
		/// X1, Y1, X2 and Y2 are signed 16-bit values at offsets 4, 6, 8 and 10.
		/// </summary>
		internal int X1
		{
			get
			{
				return GetInt16(4);
			}
		}

		internal int Y1
		{
			get
			{
				return GetInt16(6);
			}
		}

		internal int X2
		{
			get
			{
				return GetInt16(8);
			}
		}

		internal int Y2
		{
			get
			{
				return GetInt16(10);
			}
		}
		public TChartRelativeRectangle GetPlotAreaRectangle()
		{
			// The corner is in automatic mode and the size is a factor of 4000. For example, X1 =
			// 1000 gives 0.25.
			return new TChartRelativeRectangle(TChartLayoutMode.Automatic, TChartLayoutMode.Automatic, TChartLayoutMode.Factor, TChartLayoutMode.Factor,
				(double)this.X1 / 4000.0, (double)this.Y1 / 4000.0, (double)this.X2 / 4000.0, (double)this.Y2 / 4000.0);
		}

		public TXlsChartLabelPosition GetLabelRectangle()
		{
			// Uses only the top-left point, in raw units without scaling.
			return new TXlsChartLabelPosition(true, new TPoint(this.X1, this.Y1));
		}
	}

	/// <summary>
	/// Summary description for TChartAxisRecord.
	/// </summary>
	internal class TChartAxisRecord: TxChartBaseRecord
	{
		internal TChartAxisRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal int AxisType
		{
			get
			{
				return GetWord(0);
			}

			set
			{
				SetWord(0, value);
			}
		}

	}

	/// <summary>
	/// Summary description for TChartAxcExtRecord.
	/// </summary>
	internal class TChartAxcExtRecord: TxChartBaseRecord
	{
		internal TChartAxcExtRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{

		}

		internal int Min
		{
			get
			{
				return GetWord(0);
			}
			set
			{
				SetWord(0, value);
			}
		}

		internal int Max
		{
			get
			{
				return GetWord(2);
			}
			set
			{
				SetWord(2, value);
			}
		}

		internal int MajorValue
		{
			get
			{
				return GetWord(4);
			}
			set
			{
				SetWord(4, value);
			}
		}

		internal int MajorUnits
		{
			get
			{
				return GetWord(6);
			}
			set
			{
				SetWord(6, value);
			}
		}

		internal int MinorValue
		{
			get
			{
				return GetWord(8);
			}
			set
			{
				SetWord(8, value);
			}
		}

		internal int MinorUnits
		{
			get
			{
				return GetWord(10);
			}
			set
			{
				SetWord(10, value);
			}
		}

		internal int BaseUnits
		{
			get
			{
				return GetWord(12);
			}
			set
			{
				SetWord(12, value);
			}
		}

		internal int CrossValueDate
		{
			get
			{
				return GetWord(14);
			}
			set
			{
				SetWord(14, value);
			}
		}

		/// <summary>
		/// The AxisOptions word is at offset 18; offset 16 is not exposed by any property.
		/// </summary>
		internal int AxisOptions
		{
			get
			{
				return GetWord(18);
			}
			set
			{
				SetWord(18, value);
			}
		}

	
	}
}
