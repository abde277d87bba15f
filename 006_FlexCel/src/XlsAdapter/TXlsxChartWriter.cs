/*
 * Serializes an in-memory chart model, rooted at a TXlsxChartSpace, into the XML of an Open XML
 * chart part. WriteChartPart is the entry point, and the code descends recursively with one Write
 * method per element. Most of these return early on a null model, so optional elements are simply
 * left out; Get methods translate enum values into the attribute strings the schema expects.
 * Referenced data such as series values, categories and titles is recalculated from its formula
 * tokens against the owning sheet and written as a fresh cache, while literal data is written from
 * its stored cache. Shape and text properties, print settings and extension storage are delegated
 * to the drawing writer, the record writer and the stream. The stream's default namespace prefix
 * is shared state that some methods switch temporarily and restore in finally blocks.
 */
#pragma warning disable 1591
using System;
using FlexCel.Core;
using System.Collections;
using FlexCel.Render;
using System.Globalization;
using System.Collections.Generic;



namespace FlexCel.XlsAdapter
{
	internal partial class TXlsxChartWriter
	{
		/// <summary>
		/// Workbook passed to TFlxNumberFormat.FormatValue when DataPoint renders non-numeric
		/// cached values as text.
		/// </summary>
		private readonly ExcelFile xls;
		/// <summary>
		/// The XML stream that receives everything. Its DefaultNamespacePrefix decides which prefix
		/// an element gets when a Write call passes none, so changing that prefix changes where
		/// later unprefixed elements land.
		/// </summary>
		private readonly TOpenXmlWriter DataStream;
		private readonly TOpenXmlNamespaces OpenXmlNamespaces;
		/// <summary>
		/// Receives the printSettings body through WriteChartPrintSettings. This writer only
		/// supplies the enclosing element.
		/// </summary>
		private readonly TXlsxRecordWriter RecordWriter;
		/// <summary>
		/// Writes shape properties, fills and text bodies (spPr, txPr, rich) on behalf of this
		/// writer, into the same DataStream.
		/// </summary>
		private readonly TXlsxDrawingWriter DrawingWriter;
		[ShouldBeReadOnly]
		private TSheetAndId Sheet;
		/// <summary>
		/// Stores the collaborators as given; the namespace set is read from the stream so both
		/// always use the same URIs.
		/// </summary>
		internal TXlsxChartWriter(TOpenXmlWriter aDataStream, ExcelFile axls, TXlsxRecordWriter aRecordWriter, TXlsxDrawingWriter aDrawingWriter, TSheetAndId aSheet)
		{
			DataStream = aDataStream;
			OpenXmlNamespaces = aDataStream.OpenXmlNamespaces;
			xls = axls;
			RecordWriter = aRecordWriter;
			DrawingWriter = aDrawingWriter;
			Sheet = aSheet;
		}

        /// <summary>
        /// Writes a complete chart part: the chartSpace root in the chart namespace with the
        /// relationship and drawing namespaces declared, then the whole model, then the document
        /// end.
        /// </summary>
        internal void WriteChartPart(TXlsxChartSpace ChartSpace, int ChartDrawingFileId, int SheetId)
        {
            DataStream.WriteStartDocument("chartSpace", "c", OpenXmlNamespaces.ChartNamespace);
            DataStream.WriteAtt("xmlns", "r", null, OpenXmlNamespaces.RelationshipNamespace);
            DataStream.WriteAtt("xmlns", "a", null, OpenXmlNamespaces.DrawingNamespace);

			// Every element below chartSpace is written without an explicit prefix, so the default
			// prefix is switched to "c" for the body and the caller's value is kept for restoring.
			string oldNs = DataStream.DefaultNamespacePrefix;
				DataStream.DefaultNamespacePrefix = "c";
			try
			{

				WriteChartSpace(ChartSpace, ChartDrawingFileId, SheetId);
			}
			finally
			{
				// Restored in finally so an exception while writing the model does not leave the
				// shared stream with the "c" prefix for its next user.
				DataStream.DefaultNamespacePrefix = oldNs;
			}
				// Runs after the prefix is restored and only when the body did not throw.
				DataStream.WriteEndDocument();

		}
		/// <summary>
		/// Writes the children of chartSpace in the order the chart schema's sequence expects.
		/// Moving a call changes the element order in the output, so new elements must be inserted
		/// at their schema position.
		/// </summary>
		private void WriteChartSpace(TXlsxChartSpace ChartSpace, int ChartDrawingFileId, int SheetId)
		{
			WriteDate1904(ChartSpace.Date1904);
			WriteLang(ChartSpace.Lang);
			WriteRoundedCorners(ChartSpace.RoundedCorners);
			WriteStyle(ChartSpace.Style);
			WriteClrMapOvr(ChartSpace.ClrMapOvr);
			WritePivotSource(ChartSpace.PivotSource);
			WriteProtection(ChartSpace.Protection);
			WriteChart(ChartSpace.Chart);
			WriteSpPr(ChartSpace.SpPr);
			WriteTxPr(ChartSpace.TxPr);
			// Always passes false for IsChartSheet, because this path writes a chart embedded in a
			// worksheet drawing.
			WritePrintSettings(false, ChartSpace.PrintSettings, SheetId);
			WriteUserShapes(ChartSpace.UserShapes, ChartDrawingFileId);
			WriteExtLst(ChartSpace.FutureStorage);
		}



		private void WriteDate1904(bool date1904)
		{
			// Like the other boolean properties, date1904 is written as an element whose val
			// attribute is 1 or 0.
			WriteChartBool("date1904", date1904);
		}



		private void WriteLang(string lang)
		{
			DataStream.WriteStartElement("lang");
			DataStream.WriteAtt("val", lang);
			DataStream.WriteEndElement();
		}



		private void WriteRoundedCorners(bool roundedCorners)
		{
			WriteChartBool("roundedCorners", roundedCorners);
		}



		/// <summary>
		/// Style values of 100 or more are written twice inside an AlternateContent block: once
		/// under the c14 prefix with the full value, and once as a fallback plain style with 100
		/// subtracted. For example, style 102 gives c14:style val 102 and a fallback style val 2.
		/// Values below 100 give one plain style element.
		/// </summary>
		private void WriteStyle(int style)
		{
			if (style >= 100)
			{
				DataStream.WriteStartAlternateContent();
				DataStream.WriteChoice("c14", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
				DataStream.WriteStartElement("style", "c14");
				DataStream.WriteAtt("val", style);
				DataStream.WriteEndElement();
				// Closes the c14 Choice before the second branch is opened.
				DataStream.WriteEndElement();
				// Opens the second branch of the AlternateContent block, which holds the plain
				// style element.
				DataStream.WriteChoice(TExcelFileFormat.v2007, false);
				DataStream.WriteStartElement("style");
				DataStream.WriteAtt("val", style - 100);
				DataStream.WriteEndElement();
				DataStream.WriteEndElement();
				// Three closes in a row end the plain style element, the second branch and the
				// AlternateContent element.
				DataStream.WriteEndElement();
			}
			else
			{
				DataStream.WriteStartElement("style", false);
				DataStream.WriteAtt("val", style);
				DataStream.WriteEndElement();
			}
		}



		/// <summary>
		/// Writes the colour map override, with each of the twelve slots mapped to its theme colour
		/// name through the drawing writer; a null override writes nothing.
		/// </summary>
		private void WriteClrMapOvr(TColorMapOvr ColorMapOvr)
		{
			if (ColorMapOvr == null)
				return;

			DataStream.WriteStartElement("clrMapOvr");
			DataStream.WriteAtt("bg1", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Bg1));
			DataStream.WriteAtt("tx1", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Tx1));
			DataStream.WriteAtt("bg2", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Bg2));
			DataStream.WriteAtt("tx2", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Tx2));
			DataStream.WriteAtt("accent1", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Accent1));
			DataStream.WriteAtt("accent2", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Accent2));
			DataStream.WriteAtt("accent3", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Accent3));
			DataStream.WriteAtt("accent4", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Accent4));
			DataStream.WriteAtt("accent5", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Accent5));
			DataStream.WriteAtt("accent6", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Accent6));
			DataStream.WriteAtt("hlink", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.Hlink));
			DataStream.WriteAtt("folHlink", TXlsxDrawingWriter.GetPrimaryThemeColor(ColorMapOvr.FolHlink));
			// Extension storage goes inside clrMapOvr, after the attributes and before the element
			// closes.
			DataStream.WriteFutureStorage(ColorMapOvr.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WritePivotSource(TPivotSource PivotSource)
		{
			if (PivotSource == null)
				return;

			// The pivot source is written as a name element followed by an fmtId element carrying
			// the format id.
			DataStream.WriteStartElement("pivotSource");
			DataStream.WriteElement("name", PivotSource.Name);
			DataStream.WriteStartElement("fmtId");
			DataStream.WriteAtt("val", PivotSource.FmtId);
			DataStream.WriteEndElement();
			DataStream.WriteFutureStorage(PivotSource.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the five protection flags in the order the schema lists them; a null protection
		/// object writes no element at all.
		/// </summary>
		private void WriteProtection(TChartProtection Protection)
		{
			if (Protection == null)
				return;
			DataStream.WriteStartElement("protection");
			WriteChartBool("chartObject", Protection.ChartObject);
			WriteChartBool("data", Protection.Data);
			WriteChartBool("formatting", Protection.Formatting);
			WriteChartBool("selection", Protection.Selection);
			WriteChartBool("userInterface", Protection.UserInterface);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the chart element's children in schema order: title, plot area and legend, with
		/// the flags and surfaces placed between them. A null chart writes nothing.
		/// </summary>
		private void WriteChart(TXlsxChartChartRecord Chart)
		{
			if (Chart == null)
				return;
			DataStream.WriteStartElement("chart");
			WriteTitle(Chart.Title);
			WriteChartBool("autoTitleDeleted", Chart.AutoTitleDeleted);
			WritePivotFmts(Chart.PivotFmts);
			WriteView3D(Chart.View3D);
			// Floor, side wall and back wall share one writer that differs only in the element
			// name; each missing surface is skipped.
			WriteSurface("floor", Chart.Floor);
			WriteSurface("sideWall", Chart.SideWall);
			WriteSurface("backWall", Chart.BackWall);
			WritePlotArea(Chart.PlotArea);
			WriteLegend(Chart.Legend);
			WriteChartBool("plotVisOnly", Chart.PlotVisOnly);
			WriteDispBlanksAs(Chart.DispBlanksAs);
			WriteChartBool("showDLblsOverMax", Chart.ShowDLblsOverMax);
			WriteExtLst(Chart.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// A null title writes nothing. Otherwise the text, layout, overlay flag, shape and text
		/// properties are written in that order.
		/// </summary>
		private void WriteTitle(TXlsxChartTitle title)
		{
			if (title == null)
				return;

			DataStream.WriteStartElement("title");
			WriteTx(title.Tx);
			// WriteLayout always emits a layout element, so every written title contains one,
			// empty when Layout is null.
			WriteLayout(title.Layout, false);
			WriteChartBool("overlay", title.Overlay);
			WriteSpPr(title.SpPr);
			WriteTxPr(title.TxPr);
			WriteExtLst(title.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the tx wrapper, holding a formula reference with a recalculated cache and/or rich
		/// text; a null tx writes nothing.
		/// </summary>
		private void WriteTx(TXlsxChartTx titleTx)
		{
			if (titleTx == null)
				return;
			DataStream.WriteStartElement("tx");
			// Downcast so the overload that recalculates values can be used; a null StrRef makes
			// that overload return without output.
			WriteStrRef((TXlsxChartRef)(titleTx.StrRef));
			WriteRich(titleTx.Rich);
			DataStream.WriteEndElement();
		}



		private void WriteStrRef(TXlsxChartRef strRef)
		{
			if (strRef == null)
				return;
			// Values are recalculated from the formula now, not taken from any stored cache, so
			// the written cache matches the workbook's current cell contents.
			var VF = GetValues(strRef.f, false);
			WriteStrRef(strRef, VF);
		}



		/// <summary>
		/// Writes strRef with its formula text, a string cache built from the supplied values, and
		/// any extension storage.
		/// </summary>
		private void WriteStrRef(TXlsxChartRef strRef, TChartValueAndFormat values)
		{
			DataStream.WriteStartElement("strRef");
			WriteF(strRef.f);
			WriteStrOrNumCache("strCache", values, false, false);

			WriteExtLst(strRef.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteF(TXlsxChartFormulaRecord fmla)
		{
			// Chart formulas use the "c" prefix and chart namespace. The data-labels-range
			// extension calls the three-argument overload with c15 instead.
			WriteF(fmla, "c", OpenXmlNamespaces.ChartNamespace);
		}

		private void WriteF(TXlsxChartFormulaRecord fmla, string prefix, string nm)
		{
			// Converts the parsed tokens back to formula text against this writer's sheet; a null
			// formula becomes an empty string, which still produces an empty f element.
			string f = fmla == null ? "" : TFormulaConvertInternalToText.AsString(fmla.Tokens, 0, 0, (ICellList)Sheet.Sheet.Cells, Sheet.Sheet.Cells.Globals, FlxConsts.Max_FormulaStringConstant, false, TWState.Empty);

			DataStream.WriteStartElement("f", prefix, false, nm);
			if (f != null) DataStream.WriteString(f);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Converts one cached value into the text placed in a v element. For numeric caches the
		/// value is turned into a double, and for other values either an error string or text
		/// formatted with the given number format.
		/// </summary>
		private string DataPoint(object Value, string Format, bool Dates1904, bool Numeric)
		{
			TUIColor dummy;
			if (Numeric)
			{
				double d;
				bool dummy2 = TBaseParsedToken.GetDouble(Value, out d, Dates1904);
				// The invariant culture keeps the decimal separator a dot in the XML whatever the
				// current thread culture is, so 1.5 stays "1.5".
				return Convert.ToString(d, CultureInfo.InvariantCulture);
			}
            else if (Value is TFlxFormulaErrorValue) return TFormulaMessages.ErrString((TFlxFormulaErrorValue)Value);
			else
			{
				dummy = TUIColor.Empty;
				// The colour output of FormatValue is not needed here and is discarded.
				return (string)TFlxNumberFormat.FormatValue(Value, Format, ref dummy, xls, default(TGeneralDigits), false, false);
			}
		}



		/// <summary>
		/// Writes a string literal from its stored points without recalculating anything. A null
		/// cache writes nothing, and a cache with null Pt writes the element with no ptCount.
		/// </summary>
		private void WriteStrCacheNotRefreshed(string name, TXlsxChartStrData strCache)
		{
			if (strCache == null) return;
			DataStream.WriteStartElement(name);

			if (strCache.Pt != null)
			{
				// ptCount is the array length, counting null entries; WriteStrVal skips those, so
				// an array of 3 with one null gives ptCount 3 and two pt elements.
				WriteChartLong("ptCount", strCache.Pt.Length);
				for (int i = 0; i < strCache.Pt.Length; i++)
				{
					WriteStrVal("pt", strCache.Pt[i]);
				}
			}

			WriteExtLst(strCache.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Each point keeps its own idx attribute, so gaps left by skipped points do not shift the
		/// remaining indexes.
		/// </summary>
		private void WriteStrVal(string name, TXlsxChartStrVal strVal)
		{
			if (strVal == null)
				return;

			DataStream.WriteStartElement(name);

			DataStream.WriteAtt("idx", strVal.idx);
			DataStream.WriteElement("v", strVal.Value);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Numeric counterpart of WriteStrCacheNotRefreshed: formatCode first, then ptCount from
		/// the array length and one pt per non-null entry.
		/// </summary>
		private void WriteNumCacheNotRefreshed(string name, TXlsxChartNumData numCache)
		{
			if (numCache == null)
				return;

			DataStream.WriteStartElement(name);

			DataStream.WriteElement("formatCode", numCache.FormatCode);
			if (numCache.Pt != null)
			{
				WriteChartLong("ptCount", numCache.Pt.Length);
				for (int i = 0; i < numCache.Pt.Length; i++)
				{
					WriteNumVal("pt", numCache.Pt[i]);
				}
			}

			WriteExtLst(numCache.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes one literal numeric point with its idx and formatCode attributes.
		/// </summary>
		private void WriteNumVal(string name, TXlsxChartNumVal numVal)
		{
			if (numVal == null)
				return;

			DataStream.WriteStartElement(name);

			DataStream.WriteAtt("idx", numVal.idx);
			DataStream.WriteAtt("formatCode", numVal.FormatCode);

			// A double is written as a number. Any other value is cast to a formula error and
			// written as its error text, so a literal point holds either a number or an error
			// value.
			if (numVal.Value is double)
				DataStream.WriteElement("v", (double)(numVal.Value));
			else
				DataStream.WriteElement("v", TFormulaMessages.ErrString((TFlxFormulaErrorValue)(numVal.Value)));

			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Evaluates the formula tokens on the workbook for this sheet and returns the values
		/// together with the per-cell formats, which CalcValues fills through the ref parameter.
		/// CanBeMultiLevel is passed through so a multi-row category range can come back as a 2-D
		/// array.
		/// </summary>
		private TChartValueAndFormat GetValues(TXlsxChartFormulaRecord fmla, bool CanBeMultiLevel)
		{
			bool AlwaysRecalc = false;
			bool hasCCSe;
			TChartValueAndFormat Result = new TChartValueAndFormat();
			Result.Values = TChartAIRecord.CalcValues(fmla.Tokens, Sheet.Sheet.Cells.Globals.Workbook, Sheet.SheetId, false, ref Result.Formats, CanBeMultiLevel, ref AlwaysRecalc, false, out hasCCSe, CanBeMultiLevel, "");
			return Result;
		}



		private void WriteStrOrNumCache(string name, TChartValueAndFormat VF, bool Numeric, bool MultiLevel)
		{
			WriteStrOrNumCache(name, "c", OpenXmlNamespaces.ChartNamespace, VF, Numeric, MultiLevel);
		}

		/// <summary>
		/// Writes a string or numeric cache from computed values. One-dimensional results give one
		/// row; two-dimensional ones give one row per array row, written from the last row up, each
		/// wrapped in lvl when MultiLevel is set. A null Values writes nothing.
		/// </summary>
		private void WriteStrOrNumCache(string name, string prefix, string nm, TChartValueAndFormat VF, bool Numeric, bool MultiLevel)
		{
			if (VF.Values == null)
				return;

			DataStream.WriteStartElement(name, prefix, false, nm);

			// Only numeric caches get a formatCode, taken from the first cell's format; an empty
			// first format falls back to the literal "[$-en-US]General".
			if (Numeric && VF.Formats != null && VF.Formats.Length > 0)
			{
				DataStream.WriteStartElement("formatCode", "c", false, OpenXmlNamespaces.ChartNamespace);
				string fmt = string.IsNullOrEmpty(VF.Formats[0]) ? "[$-en-US]General" : VF.Formats[0];
				DataStream.WriteString(fmt);
				DataStream.WriteEndElement();
			}

			// If Values is neither a 1-D nor a 2-D object array, the counts stay at 1 and v stays
			// null, so only ptCount 1 is written with no points.
			int columnCount = 1;
			int rowCount = 1;
			object[] Vals1d = VF.Values as object[];
			if (Vals1d != null) columnCount = Vals1d.Length;
			object[,] Vals2d = VF.Values as object[,];
			if (Vals2d != null)
			{
				// Dimension 1 is the column count and dimension 0 the row count; a 2 by 3 array
				// gives columnCount 3 and rowCount 2.
				columnCount = Vals2d.GetLength(1);
				rowCount = Vals2d.GetLength(0);
			}

			// ptCount is the number of columns, not rows times columns, because each lvl row
			// repeats the same point indexes 0 to columnCount - 1.
			DataStream.WriteStartElement("ptCount", "c", false, OpenXmlNamespaces.ChartNamespace);
			DataStream.WriteAtt("val", columnCount.ToString(CultureInfo.InvariantCulture));
			DataStream.WriteEndElement();

			// Rows run from last to first. In the 2 by 3 example, the first lvl holds row 1 and
			// the second holds row 0.
			for (int j = rowCount - 1; j >= 0; j--)
			{
				if (MultiLevel)
				{
					DataStream.WriteStartElement("lvl");
				}
				for (int i = 0; i < columnCount; i++)
				{
					string fmt = "";
					object v = null;
					if (Vals1d != null)
					{
						v = Vals1d[i];
					}
					if (Vals2d != null)
					{
						v = Vals2d[j, i];
					}
					if (VF.Formats != null)
					{
						// Formats are stored row by row, so the format sits at i + j *
						// columnCount; for row 1, column 2 of the 2 by 3 example that is 2 + 3 =
						// 5. An index past the end leaves the format empty.
						int pos = i + j * columnCount;
						if (pos < VF.Formats.Length)
						{
							fmt = VF.Formats[pos];
						}
					}

					// Null cells write no pt, leaving a gap in the idx sequence, while ptCount
					// still counts them.
					if (v == null)
						continue;

					DataStream.WriteStartElement("pt", "c", false, OpenXmlNamespaces.ChartNamespace);

					// idx is the column index, so in multi-level output the same idx appears once
					// per lvl.
					DataStream.WriteAtt("idx", i);

					DataStream.WriteStartElement("v", "c", false, OpenXmlNamespaces.ChartNamespace);
					// Values are rendered with the workbook's 1904 date setting, which matters
					// when DataPoint converts dates to numbers.
					DataStream.WriteString(DataPoint(v, fmt, Sheet.Sheet.Cells.Globals.Workbook.OptionsDates1904, Numeric));
					DataStream.WriteEndElement();

					DataStream.WriteEndElement();
				}
				if (MultiLevel)
				{
					DataStream.WriteEndElement();
				}
			}
			DataStream.WriteEndElement();
		}

		private void WriteMultiLvlStrCache(TXlsxChartFormulaRecord fmla)
		{
		}



		/// <summary>
		/// Rich text uses the drawing writer's text-body output under the element name "rich", the
		/// same path txPr uses.
		/// </summary>
		private void WriteRich(TTxPr rich)
		{
			DrawingWriter.WriteTxBody("rich", rich, false);
		}



		/// <summary>
		/// Uses the current default prefix and TLayoutType.Parent. Under Parent, WriteManualLayout
		/// writes no target, modes or coordinates.
		/// </summary>
		private void WriteLayout(TXlsxChartLayout layout, bool ForceTag)
		{
			WriteLayout(layout, ForceTag, DataStream.DefaultNamespacePrefix, TLayoutType.Parent);
		}

		private void WriteLayout(TXlsxChartLayout layout, bool ForceTag, string prefix, TLayoutType layoutType)
		{
			// The layout element is written even when layout is null, leaving it empty; ForceTag
			// is passed through to WriteStartElement.
			DataStream.WriteStartElement("layout", prefix, ForceTag);
			if (layout != null)
			{
				WriteManualLayout(layout.ManualLayout, layoutType);
				WriteExtLst(layout.FutureStorage);

			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Chooses the manual-layout children by layoutType. Layout writes layoutTarget, xMode,
		/// yMode, x and y; Chart writes wMode, hMode, w and h; any other type writes only the
		/// extension list inside manualLayout.
		/// </summary>
		private void WriteManualLayout(TXlsxChartManualLayout manualLayout, TLayoutType layoutType)
		{
			if (manualLayout == null)
				return;
			DataStream.WriteStartElement("manualLayout");
			// The two if-pairs are split so that, within each type, mode elements come before
			// coordinate elements as the sequence requires.
			if (layoutType == TLayoutType.Layout)
			{
				WriteLayoutTarget(manualLayout.LayoutTarget);
				WriteLayoutMode("xMode", manualLayout.XMode);
				WriteLayoutMode("yMode", manualLayout.YMode);
			}
			if (layoutType == TLayoutType.Chart)
			{
				WriteLayoutMode("wMode", manualLayout.WMode);
				WriteLayoutMode("hMode", manualLayout.HMode); 
			}
			if (layoutType == TLayoutType.Layout)
			{
				WriteChartDouble("x", manualLayout.X);
				WriteChartDouble("y", manualLayout.Y);
			}
			if (layoutType == TLayoutType.Chart)
			{
				WriteChartDouble("w", manualLayout.W);
				WriteChartDouble("h", manualLayout.H);
			}
			WriteExtLst(manualLayout.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes nothing for null or Outer, so the only value this method can write is "inner".
		/// </summary>
		private void WriteLayoutTarget(TXlsxChartLayoutTarget? layoutTarget)
		{
			if (!layoutTarget.HasValue)
				return;

			if (layoutTarget.Value == TXlsxChartLayoutTarget.Outer)
				return;


			DataStream.WriteStartElement("layoutTarget", false);
			DataStream.WriteAtt("val","inner");
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes nothing for null or Factor, so the only mode value this method can write is
		/// "edge".
		/// </summary>
		private void WriteLayoutMode(string name, TXlsxChartLayoutMode? layoutMode)
		{
			if (!layoutMode.HasValue)
				return;

			if (layoutMode.Value == TXlsxChartLayoutMode.Factor)
				return;


			DataStream.WriteStartElement(name, false);
			DataStream.WriteAtt("val", "edge");
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// A null collection and an empty one are both left out, so no empty pivotFmts element is
		/// produced.
		/// </summary>
		private void WritePivotFmts(TXlsxChartPivotFmts pivotFmts)
		{
			if (pivotFmts == null || pivotFmts.PivotFmts.Count == 0)
			{
				return;
			}
			DataStream.WriteStartElement("pivotFmts");
			for (int i = 0; i < pivotFmts.PivotFmts.Count; i++)
			{
				WritePivotFmt(pivotFmts.PivotFmts[i]);
			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Each pivot format carries its idx and then optional shape, text, marker and data-label
		/// settings in schema order.
		/// </summary>
		private void WritePivotFmt(TXlsxChartPivotFmt pivotFmt)
		{
			if (pivotFmt == null)
				return;
			DataStream.WriteStartElement("pivotFmt");
			WriteChartLong("idx", pivotFmt.Idx);
			WriteSpPr(pivotFmt.SpPr);
			WriteTxPr(pivotFmt.TxPr);
			WriteMarker(pivotFmt.Marker);
			WriteDLbl(pivotFmt.DLbl);
			WriteExtLst(pivotFmt.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes symbol, size only for real symbols, shape properties and extensions, in that
		/// order.
		/// </summary>
		private void WriteMarker(TXlsxChartMarker Marker)
		{
			if (Marker == null)
				return;
			DataStream.WriteStartElement("marker");

			WriteSymbol(Marker.IsAutomaticShape, Marker.Symbol);
			// This depends on the enum ordering: size is written only for symbols whose value is
			// greater than None, so None and anything ordered before it get no size element.
			if (Marker.Symbol > TChartMarkerType.None)
				WriteSize(Marker.Size);
			WriteSpPr(Marker.SpPr);
			WriteExtLst(Marker.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteSymbol(bool markerIsAutomatic, TChartMarkerType markerSymbol)
		{
			DataStream.WriteStartElement("symbol");
			DataStream.WriteAtt("val", GetMarkerStyle(markerIsAutomatic, markerSymbol));
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// IsAutomaticShape wins over Symbol and always gives "auto". DowJones maps to "dot",
		/// StandardDeviation to "dash", Image to "picture", and unknown values to "none".
		/// </summary>
		private string GetMarkerStyle(bool markerIsAutomatic, TChartMarkerType markerSymbol)
		{
			if (markerIsAutomatic) return "auto";

			switch (markerSymbol)
			{
				case TChartMarkerType.None:
					return "none";
				case TChartMarkerType.Square:
					return "square";
				case TChartMarkerType.Diamond:
					return "diamond";
				case TChartMarkerType.Triangle:
					return "triangle";
				case TChartMarkerType.X:
					return "x";
				case TChartMarkerType.Star:
					return "star";
				case TChartMarkerType.DowJones:
					return "dot";
				case TChartMarkerType.StandardDeviation:
					return "dash";
				case TChartMarkerType.Circle:
					return "circle";
				case TChartMarkerType.Plus:
					return "plus";
				case TChartMarkerType.Image:
					return "picture";
				default:
					return "none";
			}
		}



		private void WriteSize(int markerSize)
		{
			DataStream.WriteStartElement("size");

			// Clamps the size into 2..72 before writing, so 1 becomes 2 and 100 becomes 72.
			int msize = markerSize < 2 ? 2 : markerSize > 72 ? 72 : markerSize;

			DataStream.WriteAtt("val", msize);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes one data label with its idx, then either a delete flag or the full group of label
		/// settings, never both.
		/// </summary>
		private void WriteDLbl(TXlsxChartDLbl DLbl)
		{
			if (DLbl == null)
				return;
			DataStream.WriteStartElement("dLbl");
			WriteChartLong("idx", DLbl.Idx);
			if (DLbl.Delete)
				WriteChartBool("delete", true);
			else
				WriteGroupDlbl(DLbl.Group, DLbl.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the per-label settings: layout, text and shared flags, then, if needed, a c15
		/// extension list for features outside the base chart schema.
		/// </summary>
		private void WriteGroupDlbl(TXlsxChartDLblGroup dLblGroup, TFutureStorage FutureStorage)
		{
			WriteLayout(dLblGroup.Layout, false, DataStream.DefaultNamespacePrefix, TLayoutType.Parent);
			WriteTx(dLblGroup.Tx);
			WriteDLblShared(dLblGroup.Shared, false);

			//xlsx specific. The order of these fields is all over the place on the examples. This is the order Excel writes them.

			if (dLblGroup.Shared.ShowDataLabelsRange != null || dLblGroup.XForSave != null || (dLblGroup.Layout != null && dLblGroup.Layout.HasDimensions()) || (FutureStorage != null && FutureStorage.Count > 0))
			{
				// Opens extLst and ext. The ext is closed two calls later, and the extLst only
				// after the label's own extension storage has been added.
				WriteDLblExt();
				// WriteChartBool with a nullable value writes nothing when XForSave is null.
				WriteChartBool("xForSave", "c15", dLblGroup.XForSave);
				WriteDLblSharedExt(dLblGroup.Shared);
				WriteC15LabelLayout(dLblGroup);

				// Closes the ext opened by WriteDLblExt, so any extension storage that follows
				// becomes a sibling ext inside the same extLst.
				DataStream.WriteEndElement(); //ext
				WriteExtLst(FutureStorage);
				// Closes the extLst opened by WriteDLblExt.
				DataStream.WriteEndElement();
			}
		}



		/// <summary>
		/// Writes the settings shared by single labels and label groups. With Force each show flag
		/// is written, with null taken as false; without it null flags are left out.
		/// </summary>
		private void WriteDLblShared(TXlsxChartDLblShared shared, bool Force)
		{
			WriteNumFmt(shared.NumFmt);
			WriteSpPr(shared.SpPr);
			WriteTxPr(shared.TxPr);
			WriteDLblPos(shared.DLblPos);

			if (Force)
			{
				WriteChartBool("showLegendKey", shared.ShowLegendKey.GetValueOrDefault());
				WriteChartBool("showVal", shared.ShowVal.GetValueOrDefault());
				WriteChartBool("showCatName", shared.ShowCatName.GetValueOrDefault());
				WriteChartBool("showSerName", shared.ShowSerName.GetValueOrDefault());
				WriteChartBool("showPercent", shared.ShowPercent.GetValueOrDefault());
				WriteChartBool("showBubbleSize", shared.ShowBubbleSize.GetValueOrDefault());
			}
			else
			{
				WriteChartBool("showLegendKey", shared.ShowLegendKey);
				WriteChartBool("showVal", shared.ShowVal);
				WriteChartBool("showCatName", shared.ShowCatName);
				WriteChartBool("showSerName", shared.ShowSerName);
				WriteChartBool("showPercent", shared.ShowPercent);
				WriteChartBool("showBubbleSize", shared.ShowBubbleSize);
			}
			// The separator is written only when it is a non-empty string.
			if (!string.IsNullOrEmpty(shared.Separator)) DataStream.WriteElement("separator", shared.Separator);
		}



		/// <summary>
		/// Writes the c15 parts of the shared settings: the c15 shape properties and the
		/// showDataLabelsRange flag, which is left out when null.
		/// </summary>
		private void WriteDLblSharedExt(TXlsxChartDLblShared shared)
		{
			WriteC15SpPr(shared.SpPr);
			WriteChartBool("showDataLabelsRange", "c15", shared.ShowDataLabelsRange);
		}

		
		/// <summary>
		/// A number format that is both empty and linked to the source carries nothing to save and
		/// is skipped; any other combination writes both attributes.
		/// </summary>
		private void WriteNumFmt(TXlsxChartNumFmt numFmt)
		{
			if (String.IsNullOrEmpty(numFmt.FormatCode) && numFmt.SourceLinked) return;
			DataStream.WriteStartElement("numFmt");
			DataStream.WriteAtt("formatCode", numFmt.FormatCode);
			DataStream.WriteAtt("sourceLinked", numFmt.SourceLinked);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// NotSet writes nothing. Other positions go through GetDlblPos, which falls back to
		/// "bestFit" for unlisted values.
		/// </summary>
		private void WriteDLblPos(TXlsxChartDLblPos dLblPos)
		{
			if (dLblPos == TXlsxChartDLblPos.NotSet)
				return;

			DataStream.WriteStartElement("dLblPos");
			DataStream.WriteAtt("val", GetDlblPos(dLblPos));
			DataStream.WriteEndElement();
		}



		private string GetDlblPos(TXlsxChartDLblPos dLblPos)
		{
			switch (dLblPos)
			{
				case TXlsxChartDLblPos.Bottom:
					return "b";
				case TXlsxChartDLblPos.BestFit:
					return "bestFit";
				case TXlsxChartDLblPos.Ctr:
					return "ctr";
				case TXlsxChartDLblPos.InBase:
					return "inBase";
				case TXlsxChartDLblPos.InEnd:
					return "inEnd";
				case TXlsxChartDLblPos.Left:
					return "l";
				case TXlsxChartDLblPos.OutEnd:
					return "outEnd";
				case TXlsxChartDLblPos.Right:
					return "r";
				case TXlsxChartDLblPos.Top:
					return "t";
				default:
					return "bestFit";
			}
		}



		/// <summary>
		/// HPercent and DepthPercent use the value -int.MaxValue to mean "not set", and Perspective
		/// uses int.MinValue. X rotation is clamped to the range -90 to 90, Y rotation to 0 to 360,
		/// and perspective to 0 to 240.
		/// </summary>
		private void WriteView3D(TXlsxChartView3D view3D)
		{
			if (view3D == null)
				return;
			DataStream.WriteStartElement("view3D");
			bool IsBar3D = true;
			if (IsBar3D) WriteChartInt("rotX", view3D.RotX, -90, 90);
			// HPercent is stored as a fraction and WriteChartPercent multiplies by 100, so 1.0 is
			// written as 100.
			if (view3D.HPercent != (0 - int.MaxValue)) WriteChartPercent("hPercent", view3D.HPercent);
			if (IsBar3D) WriteChartInt("rotY", view3D.RotY, 0, 360);
			if (view3D.DepthPercent != (0 - int.MaxValue)) WriteChartPercent("depthPercent", view3D.DepthPercent);
			if (IsBar3D) 
				WriteChartBool("rAngAx", view3D.RAngAx);
			// Perspective is clamped into 0..240 by WriteChartInt, so 300 would be written as 240.
			if (view3D.Perspective != int.MinValue) WriteChartInt("perspective", view3D.Perspective, 0, 240);
			WriteExtLst(view3D.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a floor or wall surface under the given name: thickness, shape properties,
		/// picture options and extensions.
		/// </summary>
		private void WriteSurface(string name, TXlsxChartSurface surface)
		{
			if (surface == null)
				return;
			DataStream.WriteStartElement(name);
			WriteChartDouble("thickness", surface.Thickness);
			WriteSpPr(surface.SpPr);
			WritePictureOptions(surface.PictureOptions);
			WriteExtLst(surface.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WritePictureOptions(TXlsxChartPictureOptions PictureOptions)
		{
			if (PictureOptions == null)
				return;
			DataStream.WriteStartElement("pictureOptions");
			WriteChartBool("applyToFront", PictureOptions.ApplyToFront);
			WriteChartBool("applyToSides", PictureOptions.ApplyToSides);
			WriteChartBool("applyToEnd", PictureOptions.ApplyToEnd);
			WritePictureFormat(PictureOptions.PictureFormat);

			// pictureStackUnit is written only for StackScale, and negative units are written as
			// 0.
			if (PictureOptions.PictureFormat == TXlsxChartPictureFormat.StackScale)
			{
				double d = PictureOptions.PictureStackUnit < 0 ? 0 : PictureOptions.PictureStackUnit;
				WriteChartDouble("pictureStackUnit", d);
			}
			DataStream.WriteEndElement();
		}



		private void WritePictureFormat(TXlsxChartPictureFormat pictureFormat)
		{
			DataStream.WriteStartElement("pictureFormat");
			DataStream.WriteAtt("val", GetPictureFormat(pictureFormat));
			DataStream.WriteEndElement();
		}



		private string GetPictureFormat(TXlsxChartPictureFormat pictureFormat)
		{
			switch (pictureFormat)
			{
				case TXlsxChartPictureFormat.Stretch:
					return "stretch";
				case TXlsxChartPictureFormat.Stack:
					return "stack";
				case TXlsxChartPictureFormat.StackScale:
					return "stackScale";
				default:
					return "stretch";
			}
		}



		/// <summary>
		/// Writes the layout first, then every chart-group definition, then every axis, then the
		/// data table, shape properties and extensions, since each group and axis list has to be
		/// complete before the next kind starts.
		/// </summary>
		private void WritePlotArea(TXlsxChartPlotArea plotArea)
		{
			if (plotArea == null)
				return;
			DataStream.WriteStartElement("plotArea");
			WriteLayout(plotArea.Layout, false);

			for (int i = 0; i < plotArea.Charts.Count; i++)
			{
				WriteSeriesDefinition(plotArea.Charts[i]);
			}

			for (int i = 0; i < plotArea.Axis.Count; i++)
			{
				WriteAxisDefinition(plotArea.Axis[i]);
			}

			WriteDTable(plotArea.DTable);
			WriteSpPr(plotArea.SpPr);
			WriteExtLst(plotArea.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Selects the writer from ChartType and then from the runtime class. Area, Bar, Line, Pie
		/// and Surface may hold a 2-D or 3-D variant, and Pie also holds doughnut and of-pie
		/// charts. A class matching none of the tried variants writes nothing, and Unknown writes
		/// nothing.
		/// </summary>
		private void WriteSeriesDefinition(TXlsxChartDefinition chart)
		{
			switch (chart.ChartType)
			{
				case TChartType.Unknown:
					break;
				case TChartType.Area:
					var area = chart as TXlsxAreaChart;
					if (area != null)
						WriteAreaChart(area);
					else
					{
						var area3D = chart as TXlsxArea3DChart;
						if (area3D != null)
							WriteArea3DChart(area3D);
					}
					break;
				case TChartType.Bar:
					var bar = chart as TXlsxBarChart;
					if (bar != null)
						WriteBarChart(bar);
					else
					{
						var bar3D = chart as TXlsxBar3DChart;
						if (bar3D != null)
							WriteBar3DChart(bar3D);
					}
					break;
				case TChartType.Line:
					var line = chart as TXlsxLineChart;
					if (line != null)
						WriteLineChart(line);
					else
					{
						var line3D = chart as TXlsxLine3DChart;
						if (line3D != null)
							WriteLine3DChart(line3D);
					}
					break;
				case TChartType.Pie:
					var pie = chart as TXlsxPieChart;
					if (pie != null)
						WritePieChart(pie);
					else
					{
						var pie3D = chart as TXlsxPie3DChart;
						if (pie3D != null)
							WritePie3DChart(pie3D);
						else
						{
							var doughnut = chart as TXlsxDoughnutChart;
							if (doughnut != null)
								WriteDoughnutChart(doughnut);

							else
							{
								var ofPie = chart as TXlsxOfPieChart;
								if (ofPie != null)
									WriteOfPieChart(ofPie);
							}
						}
					}
					break;
				case TChartType.Radar:
					// Radar, Scatter, Stock and Bubble use a direct cast, so an object of a
					// different class under one of these types throws InvalidCastException instead
					// of being skipped.
					WriteRadarChart((TXlsxRadarChart)(chart));
					break;
				case TChartType.Scatter:
					WriteScatterChart((TXlsxScatterChart)(chart));
					break;
				case TChartType.Surface:
					var surface = chart as TXlsxSurfaceChart;
					if (surface != null)
						WriteSurfaceChart(surface);
					else
					{
						var surface3D = chart as TXlsxSurface3DChart;
						if (surface3D != null)
							WriteSurface3DChart(surface3D);
					}
					break;
				case TChartType.Stock:
					WriteStockChart((TXlsxStockChart)(chart));
					break;
				case TChartType.Bubble:
					WriteBubbleChart((TXlsxBubbleChart)(chart));
					break;
			}
		}



		/// <summary>
		/// Writes an areaChart: the shared group settings, then the axis ids and extensions.
		/// </summary>
		private void WriteAreaChart(TXlsxAreaChart area)
		{
			if (area == null)
				return;

			DataStream.WriteStartElement("areaChart");
			WriteAreaChartShared(area);
			WriteAxId(area.AxId);
			WriteExtLst(area.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Shared by 2-D and 3-D area charts. Grouping is written with the non-bar rules, so
		/// Standard becomes "standard".
		/// </summary>
		private void WriteAreaChartShared(TXlsxAreaChartShared area)
		{
			WriteGrouping(area.Grouping, false, false);
			WriteChartBool("varyColors", area.VaryColors);
			WriteAreaSerList(area.Ser);
			WriteDLbls(area.DLbls, false, false);
			WriteChartLines("dropLines", area.DropLines);
		}



		private void WriteGrouping(TStackedMode grouping, bool IsBar, bool IsBar3D)
		{
			DataStream.WriteStartElement("grouping");
			DataStream.WriteAtt("val", GetGrouping(grouping, IsBar, IsBar3D));
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Bar charts use "clustered" where other charts use "standard". Standard maps to
		/// "clustered" only for 2-D bars, so a 3-D bar gets "standard". Unlisted values map to
		/// "clustered" for any bar, 2-D or 3-D, and to "standard" otherwise.
		/// </summary>
		private string GetGrouping(TStackedMode grouping, bool IsBar, bool IsBar3D)
		{


			switch (grouping)
			{
				case TStackedMode.Standard:
					return IsBar && !IsBar3D ? "clustered" : "standard";
				case TStackedMode.Stacked:
					return "stacked";
				case TStackedMode.Stacked100:
					return "percentStacked";
				default:
					return IsBar ? "clustered" : "standard";
			}
		}



		private void WriteAreaSerList(TXlsxChartSerList<TXlsxChartAreaSer> areaSerList)
		{
			if (areaSerList == null)
				return;

			CheckSeriesCount(areaSerList.Count);

			for (int i = 0; i < areaSerList.Count; i++)
			{
				WriteAreaSer(areaSerList[i]);
			}
		}



		/// <summary>
		/// Throws ErrTooManySeries when Count exceeds Max_ChartSeries, before any ser element is
		/// written; a count equal to the limit is allowed.
		/// </summary>
		private static void CheckSeriesCount(int Count)
		{
			if (Count > FlxConsts.Max_ChartSeries)
				XlsMessages.ThrowException(XlsErr.ErrTooManySeries, FlxConsts.Max_ChartSeries);
		}



		/// <summary>
		/// Writes one area series in schema order: base fields, picture options, points, labels,
		/// trendline, error bars, categories, values, extensions.
		/// </summary>
		private void WriteAreaSer(TXlsxChartAreaSer areaSer)
		{
			if (areaSer == null)
				return;

			DataStream.WriteStartElement("ser");

			WriteSerBase(areaSer);
			WritePictureOptions(areaSer.PictureOptions);
			WriteDPts(areaSer.DPts, false);
			WriteDLbls(areaSer.DLbls, false, false);
			WriteTrendLine(areaSer.Trendline);
			WriteMultiErrBars(areaSer.ErrBars);
			WriteAxDataSource("cat", areaSer.Cat);
			WriteNumDataSource("val", areaSer.Val);
			WriteSer_ExtLst(areaSer);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the series extension list, which holds up to two c14/c15 ext entries plus the
		/// stored extension storage.
		/// </summary>
		private void WriteSer_ExtLst(TXlsxChartSerBaseWithAxis ser)
		{
			bool hasDLblsRange = (ser.DatalabelsRange == null ? false : ser.DatalabelsRange.f != null);
			// No extLst is written unless there is a data-labels-range formula, an inverted fill,
			// or non-null extension storage.
			if (!hasDLblsRange && (ser.SpPr == null || ser.SpPr.InvertedFill == null) && ser.FutureStorage == null) return;
			DataStream.WriteStartElement("extLst");

			if (ser.SpPr != null && ser.SpPr.InvertedFill != null)
			{
				DataStream.WriteStartElement("ext");
				DataStream.WriteAtt("uri", "{6F2FDCE9-48DA-4B69-8628-5D25D57E5C99}");
				DataStream.WriteAtt("xmlns", "c14", null, "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
				DataStream.WriteStartElement("invertSolidFillFmt", "c14");
				// The fill is written by the drawing writer with unprefixed elements, so the
				// default prefix is switched to "a" to put them in the drawing namespace.
				string oldNs = DataStream.DefaultNamespacePrefix;
				DataStream.DefaultNamespacePrefix = "a";
				try
				{
					DataStream.WriteStartElement("spPr", "c14");
					TShapeFill f = ser.SpPr.InvertedFill;
					DrawingWriter.WriteFill(f.FillStyle, f.HasFill);
				}
				finally
				{
					// Restored before the closing calls, which do not depend on the prefix, and in
					// finally so the shared stream is reset even when WriteFill throws.
					DataStream.DefaultNamespacePrefix = oldNs;
				}
				// These three closes end spPr, invertSolidFillFmt and the ext entry.
				DataStream.WriteEndElement();
				DataStream.WriteEndElement();
				DataStream.WriteEndElement();
			}
			if (hasDLblsRange)
			{
				DataStream.WriteStartElement("ext");
				DataStream.WriteAtt("uri", "{02D57815-91ED-43cb-92C2-25804820EDAC}");
				DataStream.WriteAtt("xmlns", "c15", null, "http://schemas.microsoft.com/office/drawing/2012/chart");
				DataStream.WriteStartElement("datalabelsRange", "c15");
				// The data-labels-range formula and its cache go under the c15 prefix and
				// namespace, not the chart default.
				WriteF(ser.DatalabelsRange.f, "c15", "http://schemas.microsoft.com/office/drawing/2012/chart");


				// The range's values are recalculated from its formula now, as for other
				// references, so the cached label text matches the cells.
				TChartValueAndFormat VF = GetValues(ser.DatalabelsRange.f, false);

				// The label cache is written as a single-level string cache.
				WriteStrOrNumCache("dlblRangeCache", "c15", "http://schemas.microsoft.com/office/drawing/2012/chart", VF, false, false);

				DataStream.WriteEndElement();
				DataStream.WriteEndElement();
			}
            
			// Stored extension storage follows any generated ext entries inside the same extLst.
			WriteExtLst(ser.FutureStorage);

			DataStream.WriteEndElement(); //extLst
		}



		/// <summary>
		/// Writes each stored data point in array order; a null or empty list writes nothing.
		/// </summary>
		private void WriteDPts(TXlsxChartDPtList dPts, bool HasInvertIfNeg)
		{
			if (dPts == null || dPts.Points == null || dPts.Points.Length == 0)
				return;

			for (int i = 0; i < dPts.Points.Length; i++)
				WriteDPt(dPts.Points[i], HasInvertIfNeg);
		}



		/// <summary>
		/// Writes one data point's overrides. idx is always written, and the remaining settings
		/// only as present or as the flag writers allow.
		/// </summary>
		private void WriteDPt(TXlsxChartDPt point, bool HasInvertIfNeg)
		{
			if (point == null)
				return;
			DataStream.WriteStartElement("dPt");
			WriteChartLong("idx", point.Idx);
			// With HasInvertIfNeg the flag is always written as 1 or 0; otherwise
			// WriteChartBoolOpt writes an empty element and only when the flag is true.
			if (HasInvertIfNeg)
				WriteChartBool("invertIfNegative", point.InvertIfNegative);
			else
				WriteChartBoolOpt("invertIfNegative", point.InvertIfNegative);

            WriteMarker(point.Marker);
			WriteChartBool("bubble3D", point.Bubble3D);
			// Explosion is nullable, and explosion is written only when it has a value; zero is
			// still written.
			if (point.Explosion.HasValue)
			{
				WriteChartLong("explosion", point.Explosion.Value);
			}
			WriteSpPr(point.SpPr);
			WritePictureOptions(point.PictureOptions);
			WriteExtLst(point.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a trendline. Order and period are clamped, and forward, backward and intercept
		/// are written only when set.
		/// </summary>
		private void WriteTrendLine(TXlsxChartTrendline trendline)
		{
			if (trendline == null)
				return;
			DataStream.WriteStartElement("trendline");
			if (!string.IsNullOrEmpty(trendline.Name)) DataStream.WriteElement("name", trendline.Name);
            WriteSpPr(trendline.SpPr);
			WriteTrendlineType(trendline.TrendlineType);
			// Order applies only to polynomial trendlines and is clamped to 2..6, so 8 is written
			// as 6.
			if (trendline.TrendlineType == TXlsxChartTrendlineType.Poly)
			{
				WriteChartInt("order", trendline.Order, 2, 6);
			}
			if (trendline.TrendlineType == TXlsxChartTrendlineType.MovingAvg)
			{
				// Period applies only to moving averages, with a floor of 2, so 0 or 1 is written
				// as 2.
				long period = trendline.Period < 2 ? 2 : trendline.Period;
				WriteChartLong("period", period);
			}
			// int.MinValue marks forward and backward as unset; any other value, including 0, is
			// written.
			if (trendline.Forward != int.MinValue) WriteChartDouble("forward", trendline.Forward);
			if (trendline.Backward != int.MinValue) WriteChartDouble("backward", trendline.Backward);
			// Intercept is written only when it has a value.
			if (trendline.Intercept != null) WriteChartDouble("intercept", trendline.Intercept.Value);
			WriteChartBool("dispRSqr", trendline.DispRSqr);
			WriteChartBool("dispEq", trendline.DispEq);
			WriteTrendLineLbl(trendline.TrendlineLbl);
			WriteExtLst(trendline.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteTrendlineType(TXlsxChartTrendlineType trendlineType)
		{
			DataStream.WriteStartElement("trendlineType");
			DataStream.WriteAtt("val", GetTrendlineType(trendlineType));
			DataStream.WriteEndElement();
		}



		private string GetTrendlineType(TXlsxChartTrendlineType trendlineType)
		{
			switch (trendlineType)
			{
				case TXlsxChartTrendlineType.Exp:
					return "exp";
				case TXlsxChartTrendlineType.Linear:
					return "linear";
				case TXlsxChartTrendlineType.Log:
					return "log";
				case TXlsxChartTrendlineType.MovingAvg:
					return "movingAvg";
				case TXlsxChartTrendlineType.Poly:
					return "poly";
				case TXlsxChartTrendlineType.Power:
					return "power";
				default:
					return "linear";
			}
		}



		private void WriteTrendLineLbl(TXlsxChartTrendlineLbl trendlineLbl)
		{
			if (trendlineLbl == null)
				return;
			DataStream.WriteStartElement("trendlineLbl");

			WriteLayout(trendlineLbl.Layout, false);
			WriteTx(trendlineLbl.Tx);
			WriteNumFmt(trendlineLbl.NumFmt);
			WriteSpPr(trendlineLbl.SpPr);
			WriteTxPr(trendlineLbl.TxPr);
			WriteExtLst(trendlineLbl.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// A null array writes nothing; each entry becomes its own errBars element, and null
		/// entries are skipped.
		/// </summary>
		private void WriteMultiErrBars(TXlsxChartErrBars[] errBars)
		{
			if (errBars == null)
				return;
			foreach (TXlsxChartErrBars ets in errBars)
			{
				WriteErrBars(ets);
			}
		}



		/// <summary>
		/// Writes error bars in schema order: direction, bar type, value type, end-cap flag, plus
		/// and minus sources, fixed value, shape properties and extensions.
		/// </summary>
		private void WriteErrBars(TXlsxChartErrBars errBars)
		{
			if (errBars == null)
				return;
			DataStream.WriteStartElement("errBars");

			WriteErrDir(errBars.ErrDir);
			WriteErrBarType(errBars.ErrBarType);
			WriteErrValType(errBars.ErrValType);

			WriteChartBool("noEndCap", errBars.NoEndCap);

			WriteNumDataSource("plus", errBars.Plus);
			WriteNumDataSource("minus", errBars.Minus);

			WriteChartDouble("val", errBars.Val);

			WriteSpPr(errBars.SpPr);
			WriteExtLst(errBars.FutureStorage);

			DataStream.WriteEndElement();
		}



		private void WriteErrDir(TXlsxChartErrDir errDir)
		{
			DataStream.WriteStartElement("errDir");
			DataStream.WriteAtt("val", GetErrDir(errDir));
			DataStream.WriteEndElement();
		}



		private string GetErrDir(TXlsxChartErrDir errDir)
		{
			switch (errDir)
			{
				case TXlsxChartErrDir.X:
					return "x";
				case TXlsxChartErrDir.Y:
					return "y";
				default:
					return "x";
			}
		}



		private void WriteErrBarType(TXlsxChartErrBarType errBarType)
		{
			DataStream.WriteStartElement("errBarType");
			DataStream.WriteAtt("val", GetErrBarType(errBarType));
			DataStream.WriteEndElement();
		}



		private string GetErrBarType(TXlsxChartErrBarType errBarType)
		{
			switch (errBarType)
			{
				case TXlsxChartErrBarType.Both:
					return "both";
				case TXlsxChartErrBarType.Minus:
					return "minus";
				case TXlsxChartErrBarType.Plus:
					return "plus";
				default:
					return "both";
			}
		}



		private void WriteErrValType(TXlsxChartErrValType errValType)
		{
			DataStream.WriteStartElement("errValType");
			DataStream.WriteAtt("val", GetErrValType(errValType));
			DataStream.WriteEndElement();
		}



		private string GetErrValType(TXlsxChartErrValType errValType)
		{
			switch (errValType)
			{
				case TXlsxChartErrValType.Cust:
					return "cust";
				case TXlsxChartErrValType.FixedVal:
					return "fixedVal";
				case TXlsxChartErrValType.Percentage:
					return "percentage";
				case TXlsxChartErrValType.StdDev:
					return "stdDev";
				case TXlsxChartErrValType.StdErr:
					return "stdErr";
				default:
					return "fixedVal";
			}
		}



		/// <summary>
		/// Writes a category or x-value source under the given name. Reference types are
		/// recalculated from their formulas, and literals are written from their stored caches.
		/// </summary>
		private void WriteAxDataSource(string name, TXlsxChartAxDataSource cat)
		{
			if (cat == null)
				return;
			DataStream.WriteStartElement(name);

			switch (cat.SourceType)
			{
				case TAxDataSourceType.StrRef:
				case TAxDataSourceType.MultiStrRef:
				case TAxDataSourceType.NumRef:
					WriteStrRefOrNumRefOrMultiLvlStrRef(cat.RefOrLit);
					break;
				case TAxDataSourceType.StrLit:
					// For literals RefOrLit holds a reference object whose stored cache is written
					// as strLit or numLit, unchanged.
					WriteStrCacheNotRefreshed("strLit", ((TXlsxChartStrRef)(cat.RefOrLit)).StrCache);
					break;
				case TAxDataSourceType.NumLit:
					WriteNumCacheNotRefreshed("numLit", ((TXlsxChartNumRef)(cat.RefOrLit)).NumCache);
					break;
			}

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Recalculates a category reference allowing multi-level results. A result with more than
		/// one row and more than one column becomes multiLvlStrRef; anything else becomes numRef or
		/// strRef depending on its values.
		/// </summary>
		private void WriteStrRefOrNumRefOrMultiLvlStrRef(TXlsxChartRef strRefs)
		{
			if (strRefs == null)
				return;

			var values = GetValues(strRefs.f, true);
			object[,] ArrResult = values.Values as object[,];
			// A 2-D result with only one row or one column, such as 1 by 5, is treated as a
			// single-level reference.
			if (ArrResult == null || ArrResult.GetLength(0) <= 1 || ArrResult.GetLength(1) <= 1)
			{
				WriteStrRefOrNumRef(strRefs, values, ArrResult);
			}
			else
			{
				DataStream.WriteStartElement("multiLvlStrRef");
				WriteF(strRefs.f);
				WriteStrOrNumCache("multiLvlStrCache", values, false, true);

				WriteExtLst(strRefs.FutureStorage);
				DataStream.WriteEndElement();
			}
		}



		/// <summary>
		/// Decides numeric versus string before normalizing the values, then writes numRef or
		/// strRef from the already calculated values without evaluating the formula again.
		/// </summary>
		private void WriteStrRefOrNumRef(TXlsxChartRef strRefs, TChartValueAndFormat values, object[,] ArrResult)
		{
			var Numeric = ValuesAreNumeric(values.Values);
			if (ArrResult != null)
			{
				bool dummy = false;
				// For a 2-D result, replaces the array with normalized values and updates the
				// formats, so the cache writer receives the shape it expects.
				values.Values = TChartAIRecord.NormalizeCalculatedValues(Sheet.Sheet.Cells.Globals.Workbook, false, ref values.Formats, false, ref dummy, ArrResult, "");
			}
			if (Numeric)
			{
				WriteNumRef(strRefs, values);
			}
			else
			{
				WriteStrRef(strRefs, values);
			}
		}

		/// <summary>
		/// Returns true only for a 1-D or 2-D object array where no element is null and every
		/// element's cell-type code from ObjectToCellType is 3 or less. Any other object, or any
		/// failing element, gives false.
		/// </summary>
		public static bool ValuesAreNumeric([Alias("TCellValue[]")]object values)
		{
			object[,] valuesAsArray2d = values as object[,];
			if (valuesAsArray2d != null)
			{
				for (int i = 0; i < valuesAsArray2d.GetLength(0); ++i)
				{
					for (int j = 0; j < valuesAsArray2d.GetLength(1); ++j)
					{
						// A single null or higher-coded value makes the whole 2-D array
						// non-numeric.
						if (valuesAsArray2d[i, j] == null || (byte)TExcelTypes.ObjectToCellType(valuesAsArray2d[i, j]) > 3) return false;
					}
				}
				return true;
			}

			object[] valuesAsArray = values as object[];
			if (valuesAsArray != null)
			{
				for (int i = 0; i < valuesAsArray.Length; ++i)
				{
					if (valuesAsArray[i] == null || (byte)TExcelTypes.ObjectToCellType(valuesAsArray[i]) > 3) return false;
				}
				return true;
			}
			// A non-array value is never considered numeric.
			return false;
		}



		/// <summary>
		/// Writes a numeric source under the given name: a reference recalculated from its formula,
		/// or a literal written from its stored cache.
		/// </summary>
		private void WriteNumDataSource(string name, TXlsxChartNumDataSource val)
		{
			if (val == null)
				return;
			DataStream.WriteStartElement(name);

			if (val.IsNumRef)
			{
				WriteNumRef((TXlsxChartRef)(val.NumRefOrLit));
			}
			else
			{
				WriteNumLit(val.NumRefOrLit);
			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Recalculates the values from the formula and writes them as a numeric cache with a
		/// formatCode.
		/// </summary>
		private void WriteNumRef(TXlsxChartRef numRef)
		{
			if (numRef == null)
				return;
			var VF = GetValues(numRef.f, false);
			WriteNumRef(numRef, VF);
		}



		private void WriteNumRef(TXlsxChartRef numRef, TChartValueAndFormat values)
		{
			DataStream.WriteStartElement("numRef");
			WriteF(numRef.f);
			// The true flag makes WriteStrOrNumCache write a formatCode and render points through
			// DataPoint's numeric path.
			WriteStrOrNumCache("numCache", values, true, false);

			WriteExtLst(numRef.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Numeric literals are written from the stored cache under numLit, without recalculation.
		/// </summary>
		private void WriteNumLit(TXlsxChartNumRef numRef)
		{
			if (numRef == null)
				return;

			WriteNumCacheNotRefreshed("numLit", numRef.NumCache);
		}



		/// <summary>
		/// Writes the fields that open every series: idx, order, text and shape properties, in that
		/// order.
		/// </summary>
		private void WriteSerBase(TXlsxChartSerBase Ser)
		{
			WriteChartLong("idx", Ser.Idx);
			WriteChartLong("order", Ser.Order);
			WriteSerTx(Ser.Tx);
			WriteSpPr(Ser.SpPr);
		}



		private void WriteSerTx(TXlsxChartSerTx tx)
		{
			if (tx == null)
				return;
			DataStream.WriteStartElement("tx");
			// A formula reference takes precedence over the literal V. With neither, an empty tx
			// element is written.
			if (tx.StrRef != null)
			{
				WriteStrRef((TXlsxChartRef)(tx.StrRef));
			}
			else if (!string.IsNullOrEmpty(tx.V))
			{
				DataStream.WriteElement("v", tx.V);
			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a dLbls block: individual labels first, then either a delete flag or the group
		/// settings. CanHaveLeaderLines and IsPie are passed through to WriteGroupDlbls.
		/// </summary>
		private void WriteDLbls(TXlsxChartDLbls dLbls, bool CanHaveLeaderLines, bool IsPie)
		{
			if (dLbls == null)
				return;

			DataStream.WriteStartElement("dLbls", false);

			if (dLbls.Labels != null)
			{
				for (int i = 0; i < dLbls.Labels.Count; ++i)
				{
					WriteDLbl(dLbls.Labels[i]);
				}
			}

			// When Delete is set, the group settings are not written.
			if (dLbls.Delete)
				WriteChartBool("delete", true);
			else
				WriteGroupDlbls(dLbls.Group, dLbls.FutureStorage, CanHaveLeaderLines, IsPie);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Opens extLst and an ext with a c15 namespace declaration and leaves both open;
		/// WriteGroupDlbl closes them.
		/// </summary>
		private void WriteDLblExt()
		{
			DataStream.WriteStartElement("extLst");
			DataStream.WriteStartElement("ext");
			DataStream.WriteAtt("uri", "{CE6537A1-D6FC-4f65-9D91-7224C49458BB}");
			DataStream.WriteAtt("xmlns", "c15", null, "http://schemas.microsoft.com/office/drawing/2012/chart");
		}



		private void WriteAxId(long[] axId)
		{
			WriteLongArray("axId", axId);
		}



		/// <summary>
		/// Writes one element with the given name per array entry, each holding a single value;
		/// null or empty arrays write nothing.
		/// </summary>
		private void WriteLongArray(string name, long[] axId)
		{

			if (axId == null || axId.Length == 0) return;
			for (int i = 0; i < axId.Length; ++i)
			{
				WriteChartLong(name, axId[i]);
			}
		}



		/// <summary>
		/// Writes an area3DChart: shared area settings, then gap depth, axis ids and extensions.
		/// </summary>
		private void WriteArea3DChart(TXlsxArea3DChart area3D)
		{
			if (area3D == null)
				return;

			DataStream.WriteStartElement("area3DChart");
			WriteAreaChartShared(area3D);
			WriteChartGap("gapDepth", area3D.GapDepth);
			WriteAxId(area3D.AxId);
			WriteExtLst(area3D.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a barChart: shared bar settings, then gap width, overlap, series lines, axis ids
		/// and extensions.
		/// </summary>
		private void WriteBarChart(TXlsxBarChart bar)
		{
			if (bar == null)
				return;

			DataStream.WriteStartElement("barChart");
			WriteBarChartShared(bar);
			// Gap width is always written, unlike gap depth, which WriteChartGap can skip.
			WriteChartGapWithDefault("gapWidth", bar.GapWidth);
			// int.MaxValue marks overlap as unset; any other value is written as a percent.
			if (bar.Overlap != int.MaxValue) WriteChartPercent("overlap", bar.Overlap);
			WriteSerLines(bar.SerLines);
			WriteAxId(bar.AxId);
			WriteExtLst(bar.FutureStorage);

			DataStream.WriteEndElement();
		}



		private void WriteBarChartShared(TXlsxBarChartShared bar)
		{
			WriteBarDir(bar.BarDir);
			// The grouping name depends on whether the object is a 3-D bar chart; see GetGrouping.
			WriteGrouping(bar.Grouping, true, bar is TXlsxBar3DChart);
			WriteChartBool("varyColors", bar.VaryColors);
			WriteBarSerList(bar.Ser);
			WriteDLbls(bar.DLbls, false, false);
		}



		private void WriteBarDir(TXlsxChartBarDir barDir)
		{
			DataStream.WriteStartElement("barDir");
			DataStream.WriteAtt("val", GetBarDir(barDir));
			DataStream.WriteEndElement();
		}



		private string GetBarDir(TXlsxChartBarDir barDir)
		{
			switch (barDir)
			{
				case TXlsxChartBarDir.Bar:
					return "bar";
				case TXlsxChartBarDir.Column:
					return "col";
				default:
					return "col";
			}
		}



		private void WriteBarSerList(TXlsxChartSerList<TXlsxChartBarSer> barSerList)
		{
			if (barSerList == null)
				return;

			CheckSeriesCount(barSerList.Count);

			for (int i = 0; i < barSerList.Count; i++)
			{
				WriteBarSer(barSerList[i]);
			}
		}



		/// <summary>
		/// Writes one bar series: base fields, invert flag, picture options, points, labels,
		/// trendline, error bars, data sources, shape and extensions.
		/// </summary>
		private void WriteBarSer(TXlsxChartBarSer barSer)
		{
			if (barSer == null)
				return;

			DataStream.WriteStartElement("ser");

			WriteSerBase(barSer);

			WriteChartBool("invertIfNegative", barSer.InvertIfNegative);
			WritePictureOptions(barSer.PictureOptions);
			WriteDPts(barSer.DPts, false);
			WriteDLbls(barSer.DLbls, false, false);
			WriteTrendLine(barSer.Trendline);
			WriteMultiErrBars(barSer.ErrBars);

			WriteAxDataSource("cat", barSer.Cat);
			WriteNumDataSource("val", barSer.Val);
			WriteBarShape(barSer.Shape, false);
			WriteSer_ExtLst(barSer);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Writes the bar shape; with skipIfBox a box shape is left out, and otherwise every shape
		/// is written.
		/// </summary>
		private void WriteBarShape(TXlsxChartShape shape, bool skipIfBox)
		{
			if (skipIfBox && shape == TXlsxChartShape.Box)
				return;


			DataStream.WriteStartElement("shape");
			DataStream.WriteAtt("val", GetBarShapeStyle(shape));
			DataStream.WriteEndElement();
		}

		private string GetBarShapeStyle(TXlsxChartShape shape)
		{
			switch (shape)
			{
				case TXlsxChartShape.Cone:
					return "cone";
				case TXlsxChartShape.ConeToMax:
					return "coneToMax";
				case TXlsxChartShape.Box:
					return "box";
				case TXlsxChartShape.Cylinder:
					return "cylinder";
				case TXlsxChartShape.Pyramid:
					return "pyramid";
				case TXlsxChartShape.PyramidToMax:
					return "pyramidToMax";
				default:
					return "box";
			}
		}

		/// <summary>
		/// Writes one serLines element per entry under the same name; null entries are skipped by
		/// WriteChartLines.
		/// </summary>
		private void WriteSerLines(List<TObjectProperties> serLines)
		{
			if (serLines == null)
				return;
			for (int i = 0; i < serLines.Count; i++)
			{
				WriteChartLines("serLines", serLines[i]);
			}
		}



		/// <summary>
		/// Writes a bar3DChart: shared bar settings, gap width, gap depth, shape, axis ids and
		/// extensions.
		/// </summary>
		private void WriteBar3DChart(TXlsxBar3DChart bar3D)
		{
			if (bar3D == null)
				return;

			DataStream.WriteStartElement("bar3DChart");
			WriteBarChartShared(bar3D);
			WriteChartGapWithDefault("gapWidth", bar3D.GapWidth);
			WriteChartGap("gapDepth", bar3D.GapDepth);
			WriteBarShape(bar3D.Shape, false);
			WriteAxId(bar3D.AxId);
			WriteExtLst(bar3D.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a lineChart: shared line settings, then high-low lines, up-down bars, marker and
		/// smooth flags, axis ids and extensions.
		/// </summary>
		private void WriteLineChart(TXlsxLineChart line)
		{
			if (line == null)
				return;

			DataStream.WriteStartElement("lineChart");
			WriteLineChartShared(line);
			WriteChartLines("hiLowLines", line.HiLowLines);
			WriteUpDownBars(line.UpDownBars);
			if (line.Marker) //Must not be explicitly false, otherwise once opened, excel keeps it explicitly false, even if it is not true!
			{
				WriteChartBool("marker", line.Marker);
			}
			WriteChartBool("smooth", line.Smooth);
			WriteAxId(line.AxId);
			WriteExtLst(line.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes up-down bars: gap width, then the up and down bar formats, each skipped when
		/// null.
		/// </summary>
		private void WriteUpDownBars(TXlsxChartUpDownBars upDownBars)
		{
			if (upDownBars == null)
				return;

			DataStream.WriteStartElement("upDownBars");
			WriteChartGapWithDefault("gapWidth", upDownBars.GapWidth);
			WriteChartUpDownBar("upBars", upDownBars.UpBars);
			WriteChartUpDownBar("downBars", upDownBars.DownBars);
			WriteExtLst(upDownBars.FutureStorage);
			DataStream.WriteEndElement();
		}

		private void WriteChartUpDownBar(string name, TObjectProperties bars)
		{
			WriteChartLines(name, bars);
		}



		/// <summary>
		/// Shared by line and 3-D line charts: grouping with non-bar rules, varyColors, series,
		/// labels and drop lines.
		/// </summary>
		private void WriteLineChartShared(TXlsxLineChartShared line)
		{
			WriteGrouping(line.Grouping, false, false);
			WriteChartBool("varyColors", line.VaryColors);
			WriteLineSerList(line.Ser);
			WriteDLbls(line.DLbls, false, false);
			WriteChartLines("dropLines", line.DropLines);
		}



		private void WriteLineSerList(TXlsxChartSerList<TXlsxChartLineSer> lineSerList)
		{
			if (lineSerList == null)
				return;

			CheckSeriesCount(lineSerList.Count);

			for (int i = 0; i < lineSerList.Count; i++)
			{
				WriteLineSer(lineSerList[i]);
			}
		}



		/// <summary>
		/// Writes one line series: base fields, marker, points, labels, trendline, error bars,
		/// categories, values, smooth flag and extensions.
		/// </summary>
		private void WriteLineSer(TXlsxChartLineSer lineSer)
		{
			if (lineSer == null)
				return;
			DataStream.WriteStartElement("ser");

			WriteSerBase(lineSer);
			WriteMarker(lineSer.Marker);
			WriteDPts(lineSer.DPts, false);
			WriteDLbls(lineSer.DLbls, false, false);
			WriteTrendLine(lineSer.Trendline);
			WriteMultiErrBars(lineSer.ErrBars);

			WriteAxDataSource("cat", lineSer.Cat);
			WriteNumDataSource("val", lineSer.Val);
			WriteChartBool("smooth", lineSer.Smooth);
			WriteSer_ExtLst(lineSer);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a line3DChart: shared line settings, then gap depth, axis ids and extensions.
		/// </summary>
		private void WriteLine3DChart(TXlsxLine3DChart line3D)
		{
			if (line3D == null)
				return;

			DataStream.WriteStartElement("line3DChart");
			WriteLineChartShared(line3D);
			WriteChartGap("gapDepth", line3D.GapDepth);
			WriteAxId(line3D.AxId);
			WriteExtLst(line3D.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a pieChart: shared pie settings, then the first slice angle clamped into 0..360,
		/// then extensions.
		/// </summary>
		private void WritePieChart(TXlsxPieChart pie)
		{
			if (pie == null)
				return;

			DataStream.WriteStartElement("pieChart");
			WritePieChartShared(pie);
			WriteChartInt("firstSliceAng", pie.FirstSliceAng, 0, 360);
			WriteExtLst(pie.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Shared by pie, 3-D pie, doughnut and of-pie charts. IsPie is passed as true to the label
		/// writer.
		/// </summary>
		private void WritePieChartShared(TXlsxPieChartShared pie)
		{
			WriteChartBool("varyColors", pie.VaryColors);
			WritePieSerList(pie.Ser);
			WriteDLbls(pie.DLbls, false, true);
		}



		private void WritePieSerList(TXlsxChartSerList<TXlsxChartPieSer> pieSerList)
		{
			if (pieSerList == null)
				return;

			CheckSeriesCount(pieSerList.Count);

			for (int i = 0; i < pieSerList.Count; i++)
			{
				WritePieSer(pieSerList[i]);
			}
		}



		/// <summary>
		/// Writes one pie series. Explosion is written only when positive, so 0 and negative values
		/// write nothing.
		/// </summary>
		private void WritePieSer(TXlsxChartPieSer pieSer)
		{
			if (pieSer == null)
				return;

			DataStream.WriteStartElement("ser");

			WriteSerBase(pieSer);

			if (pieSer.Explosion > 0)
			{
				WriteChartLong("explosion", pieSer.Explosion);
			}

			WriteDPts(pieSer.DPts, false);
			WriteDLbls(pieSer.DLbls, false, true);
			WriteAxDataSource("cat", pieSer.Cat);
			WriteNumDataSource("val", pieSer.Val);
			WriteSer_ExtLst(pieSer);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// A 3-D pie writes only the shared settings and extensions, with no first slice angle.
		/// </summary>
		private void WritePie3DChart(TXlsxPie3DChart pie3D)
		{
			if (pie3D == null)
				return;

			DataStream.WriteStartElement("pie3DChart");
			WritePieChartShared(pie3D);
			WriteExtLst(pie3D.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a doughnutChart: shared pie settings, then the clamped first slice angle and the
		/// hole size.
		/// </summary>
		private void WriteDoughnutChart(TXlsxDoughnutChart doughnut)
		{
			if (doughnut == null)
				return;

			DataStream.WriteStartElement("doughnutChart");
			WritePieChartShared(doughnut);
			WriteChartInt("firstSliceAng", doughnut.FirstSliceAng, 0, 360);
			// HoleSize is written as a percent, so 0.5 becomes 50.
			WriteChartPercent("holeSize", doughnut.HoleSize);
			WriteExtLst(doughnut.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes an ofPieChart. The type comes before the shared settings here, then gap width,
		/// split settings, second pie size, series lines and extensions.
		/// </summary>
		private void WriteOfPieChart(TXlsxOfPieChart ofpie)
		{
			if (ofpie == null)
				return;

			DataStream.WriteStartElement("ofPieChart");
			WriteOfPieType(ofpie.OfPieType);
			WritePieChartShared(ofpie);
			WriteChartGapWithDefault("gapWidth", ofpie.GapWidth);
			// WriteSplitType writes nothing for Auto; the switch below then writes the split data
			// that belongs to the chosen type.
			WriteSplitType(ofpie.SplitType);
			switch (ofpie.SplitType)
			{
				case TXlsxChartSplitType.Auto:
					break;
				case TXlsxChartSplitType.Cust:
					WriteCustSplit(ofpie.CustSplit);
					break;
				case TXlsxChartSplitType.Percent:
				case TXlsxChartSplitType.Pos:
				case TXlsxChartSplitType.Val:
					WriteChartDouble("splitPos", ofpie.SplitPos);
					break;
			}

			WriteChartPercent("secondPieSize", ofpie.SecondPieSize);
			WriteSerLines(ofpie.SerLines);
			WriteExtLst(ofpie.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteOfPieType(TXlsxChartOfPieType ofPieType)
		{
			DataStream.WriteStartElement("ofPieType");
			DataStream.WriteAtt("val", GetOfPieType(ofPieType));
			DataStream.WriteEndElement();
		}



		private string GetOfPieType(TXlsxChartOfPieType ofPieType)
		{
			switch (ofPieType)
			{
				case TXlsxChartOfPieType.Pie:
					return "pie";
				case TXlsxChartOfPieType.Bar:
					return "bar";
				default:
					return "pie";
			}
		}



		/// <summary>
		/// Auto writes nothing, so only the other split types reach the output.
		/// </summary>
		private void WriteSplitType(TXlsxChartSplitType splitType)
		{
			if (splitType == TXlsxChartSplitType.Auto)
				return;

			DataStream.WriteStartElement("splitType");
			DataStream.WriteAtt("val", GetSplitType(splitType));
			DataStream.WriteEndElement();
		}



		private string GetSplitType(TXlsxChartSplitType splitType)
		{
			switch (splitType)
			{
				case TXlsxChartSplitType.Auto:
					return "auto";
				case TXlsxChartSplitType.Cust:
					return "cust";
				case TXlsxChartSplitType.Percent:
					return "percent";
				case TXlsxChartSplitType.Pos:
					return "pos";
				case TXlsxChartSplitType.Val:
					return "val";
				default:
					return "auto";
			}
		}



		/// <summary>
		/// Writes custSplit with one secondPiePt per index; a null or empty array writes no
		/// custSplit element.
		/// </summary>
		private void WriteCustSplit(long[] custSplit)
		{
			if (custSplit == null || custSplit.Length == 0)
				return;

			DataStream.WriteStartElement("custSplit");
			WriteLongArray("secondPiePt", custSplit);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a radarChart: style, varyColors, series, labels, axis ids and extensions.
		/// </summary>
		private void WriteRadarChart(TXlsxRadarChart radarChart)
		{
			if (radarChart == null)
				return;

			DataStream.WriteStartElement("radarChart");
			WriteRadarStyle(radarChart.RadarStyle);
			WriteChartBool("varyColors", radarChart.VaryColors);
			WriteRadarSerList(radarChart.Ser);
			WriteDLbls(radarChart.DLbls, false, false);
			WriteAxId(radarChart.AxId);
			WriteExtLst(radarChart.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteRadarStyle(TXlsxChartRadarStyle radarStyle)
		{
			DataStream.WriteStartElement("radarStyle");
			DataStream.WriteAtt("val", GetRadarStyle(radarStyle));
			DataStream.WriteEndElement();
		}



		private string GetRadarStyle(TXlsxChartRadarStyle radarStyle)
		{
			switch (radarStyle)
			{
				case TXlsxChartRadarStyle.Standard:
					return "standard";
				case TXlsxChartRadarStyle.Marker:
					return "marker";
				case TXlsxChartRadarStyle.Filled:
					return "filled";
				default:
					return "standard";
			}
		}



		private void WriteRadarSerList(TXlsxChartSerList<TXlsxChartRadarSer> radarSerList)
		{
			if (radarSerList == null)
				return;

			CheckSeriesCount(radarSerList.Count);

			for (int i = 0; i < radarSerList.Count; i++)
			{
				WriteRadarSer(radarSerList[i]);
			}
		}



		private void WriteRadarSer(TXlsxChartRadarSer radarSer)
		{
			if (radarSer == null)
				return;
			DataStream.WriteStartElement("ser");



			WriteSerBase(radarSer);
			WriteMarker(radarSer.Marker);
			WriteDPts(radarSer.DPts, false);
			WriteDLbls(radarSer.DLbls, false, false);
			WriteAxDataSource("cat", radarSer.Cat);
			WriteNumDataSource("val", radarSer.Val);
			WriteSer_ExtLst(radarSer);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a scatterChart: style, varyColors, series, labels, axis ids and extensions.
		/// Unlisted style values map to "marker".
		/// </summary>
		private void WriteScatterChart(TXlsxScatterChart scatterChart)
		{
			if (scatterChart == null)
				return;

			DataStream.WriteStartElement("scatterChart");
			WriteScatterStyle(scatterChart.ScatterStyle);
			WriteChartBool("varyColors", scatterChart.VaryColors);
			WriteScatterSerList(scatterChart.Ser);
			WriteDLbls(scatterChart.DLbls, false, false);
			WriteAxId(scatterChart.AxId);
			WriteExtLst(scatterChart.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteScatterStyle(TXlsxChartScatterStyle scatterStyle)
		{
			DataStream.WriteStartElement("scatterStyle");
			DataStream.WriteAtt("val", GetScatterStyle(scatterStyle));
			DataStream.WriteEndElement();
		}



		private string GetScatterStyle(TXlsxChartScatterStyle scatterStyle)
		{
			switch (scatterStyle)
			{
				case TXlsxChartScatterStyle.None:
					return "none";
				case TXlsxChartScatterStyle.Line:
					return "line";
				case TXlsxChartScatterStyle.LineMarker:
					return "lineMarker";
				case TXlsxChartScatterStyle.Marker:
					return "marker";
				case TXlsxChartScatterStyle.Smooth:
					return "smooth";
				case TXlsxChartScatterStyle.SmoothMarker:
					return "smoothMarker";
				default:
					return "marker";
			}
		}



		private void WriteScatterSerList(TXlsxChartSerList<TXlsxChartScatterSer> scatterSerList)
		{
			if (scatterSerList == null)
				return;

			CheckSeriesCount(scatterSerList.Count);

			for (int i = 0; i < scatterSerList.Count; i++)
			{
				WriteScatterSer(scatterSerList[i]);
			}
		}



		private void WriteScatterSer(TXlsxChartScatterSer scatterSer)
		{
			if (scatterSer == null)
				return;
			DataStream.WriteStartElement("ser");



			WriteSerBase(scatterSer);
			WriteMarker(scatterSer.Marker);
			WriteDPts(scatterSer.DPts, false);
			WriteDLbls(scatterSer.DLbls, false, false);
			WriteTrendLine(scatterSer.Trendline);
			WriteMultiErrBars(scatterSer.ErrBars);

			// Scatter series reuse the category and value fields but write them as xVal and yVal.
			WriteAxDataSource("xVal", scatterSer.Cat);
			WriteNumDataSource("yVal", scatterSer.Val);
			WriteChartBool("smooth", scatterSer.Smooth);
			WriteSer_ExtLst(scatterSer);
			DataStream.WriteEndElement();
		}



		private void WriteSurfaceChart(TXlsxSurfaceChart surfaceChart)
		{
			if (surfaceChart == null)
				return;

			DataStream.WriteStartElement("surfaceChart");
			WriteSurfaceChartShared(surfaceChart);
			WriteAxId(surfaceChart.AxId);
			WriteExtLst(surfaceChart.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Shared by surface and 3-D surface charts: wireframe flag, series and band formats.
		/// </summary>
		private void WriteSurfaceChartShared(TXlsxSurfaceChartShared surface)
		{
			WriteChartBool("wireframe", surface.Wireframe);
			WriteSurfaceSerList(surface.Ser);
			WriteBandFmts(surface.BandFmts);
		}



		private void WriteSurfaceSerList(TXlsxChartSerList<TXlsxChartSurfaceSer> surfaceSerList)
		{
			if (surfaceSerList == null)
				return;

			CheckSeriesCount(surfaceSerList.Count);

			for (int i = 0; i < surfaceSerList.Count; i++)
			{
				WriteSurfaceSer(surfaceSerList[i]);
			}
		}



		private void WriteSurfaceSer(TXlsxChartSurfaceSer surfaceSer)
		{
			if (surfaceSer == null)
				return;
			DataStream.WriteStartElement("ser");

			WriteSerBase(surfaceSer);
			WriteAxDataSource("cat", surfaceSer.Cat);
			WriteNumDataSource("val", surfaceSer.Val);
			WriteSer_ExtLst(surfaceSer);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Band formats are written in array order; a null or empty array writes no bandFmts
		/// element, and null entries are skipped.
		/// </summary>
		private void WriteBandFmts(TXlsxChartBandFmt[] bandFmts)
		{
			if (bandFmts == null || bandFmts.Length == 0)
				return;
			DataStream.WriteStartElement("bandFmts");

			for (int i = 0; i < bandFmts.Length; i++)
			{
				WriteBandFmt(bandFmts[i]);
			}

			DataStream.WriteEndElement();
		}



		private void WriteBandFmt(TXlsxChartBandFmt bandFmt)
		{
			if (bandFmt == null)
				return;
			DataStream.WriteStartElement("bandFmt");
			WriteChartLong("idx", bandFmt.Idx);
			WriteSpPr(bandFmt.SpPr);
			DataStream.WriteEndElement();
		}



		private void WriteSurface3DChart(TXlsxSurface3DChart surface3D)
		{
			if (surface3D == null)
				return;

			DataStream.WriteStartElement("surface3DChart");
			WriteSurfaceChartShared(surface3D);
			WriteAxId(surface3D.AxId);
			WriteExtLst(surface3D.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a stockChart from a line-series list, then labels, drop lines, high-low lines,
		/// up-down bars, axis ids and extensions.
		/// </summary>
		private void WriteStockChart(TXlsxStockChart stockChart)
		{
			if (stockChart == null)
				return;

			DataStream.WriteStartElement("stockChart");

			WriteLineSerList(stockChart.Ser);
			WriteDLbls(stockChart.DLbls, false, false);
			WriteChartLines("dropLines", stockChart.DropLines);
			WriteChartLines("hiLowLines", stockChart.HiLowLines);
			WriteUpDownBars(stockChart.UpDownBars);
			WriteAxId(stockChart.AxId);
			WriteExtLst(stockChart.FutureStorage);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a bubbleChart: varyColors, series, labels, bubble scale as a percent,
		/// negative-bubble flag, size meaning, axis ids and extensions.
		/// </summary>
		private void WriteBubbleChart(TXlsxBubbleChart bubbleChart)
		{
			if (bubbleChart == null)
				return;

			DataStream.WriteStartElement("bubbleChart");

			WriteChartBool("varyColors", bubbleChart.VaryColors);
			WriteBubbleSerList(bubbleChart.Ser);
			WriteDLbls(bubbleChart.DLbls, false, false);
			WriteChartPercent("bubbleScale", bubbleChart.BubbleScale);
			WriteChartBool("showNegBubbles", bubbleChart.ShowNegBubbles);
			WriteSizeRepresents(bubbleChart.SizeRepresents);
			WriteAxId(bubbleChart.AxId);
			WriteExtLst(bubbleChart.FutureStorage);

			DataStream.WriteEndElement();
		}



		private void WriteBubbleSerList(TXlsxChartSerList<TXlsxChartBubbleSer> chartSerList)
		{
			if (chartSerList == null)
				return;

			CheckSeriesCount(chartSerList.Count);

			for (int i = 0; i < chartSerList.Count; i++)
			{
				WriteBubbleSer(chartSerList[i]);
			}
		}



		private void WriteBubbleSer(TXlsxChartBubbleSer bubbleSer)
		{
			if (bubbleSer == null)
				return;
			DataStream.WriteStartElement("ser");



			WriteSerBase(bubbleSer);
			WriteChartBool("invertIfNegative", bubbleSer.InvertIfNegative);
			WriteDPts(bubbleSer.DPts, false);
			WriteDLbls(bubbleSer.DLbls, false, false);
			WriteTrendLine(bubbleSer.Trendline);
			WriteMultiErrBars(bubbleSer.ErrBars);

			// Bubble series write x values, y values and a third numeric source for bubble sizes.
			WriteAxDataSource("xVal", bubbleSer.Cat);
			WriteNumDataSource("yVal", bubbleSer.Val);
			WriteNumDataSource("bubbleSize", bubbleSer.BubbleSize);
			WriteChartBool("bubble3D", bubbleSer.Bubble3D);
			WriteSer_ExtLst(bubbleSer);

			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Area writes nothing, so sizeRepresents appears only for Width, written as "w".
		/// </summary>
		private void WriteSizeRepresents(TXlsxChartSizeRepresents sizeRepresents)
		{
			if (sizeRepresents == TXlsxChartSizeRepresents.Area)
				return;

			DataStream.WriteStartElement("sizeRepresents");
			DataStream.WriteAtt("val", GetSizeRepresents(sizeRepresents));
			DataStream.WriteEndElement();
		}



		private string GetSizeRepresents(TXlsxChartSizeRepresents sizeRepresents)
		{
			switch (sizeRepresents)
			{
				case TXlsxChartSizeRepresents.Width:
					return "w";
				case TXlsxChartSizeRepresents.Area:
					return "area";
				default:
					return "area";
			}
		}

		/// <summary>
		/// Chooses the axis element from AxisType and casts to the matching class. A mismatched
		/// class throws InvalidCastException, and an unlisted type writes nothing.
		/// </summary>
		private void WriteAxisDefinition(TXlsxChartAxis axis)
		{
			switch (axis.AxisType)
			{
				case TChartAxisType.Value:
					WriteValueAxis((TXlsxChartValueAxis)(axis));
					break;
				case TChartAxisType.Category:
					WriteCategoryAxis((TXlsxChartCategoryAxis)(axis));
					break;
				case TChartAxisType.Date:
					WriteDateAxis((TXlsxChartDateAxis)(axis));
					break;
				case TChartAxisType.Series:
					WriteSeriesAxis((TXlsxChartSeriesAxis)(axis));
					break;
			}
		}



		private void WriteValueAxis(TXlsxChartValueAxis axis)
		{
			DataStream.WriteStartElement("valAx", false);
			if (axis != null)
			{
				WriteValueAxisData(axis);
			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the shared axis fields, then crossBetween, units, display units and extensions.
		/// </summary>
		private void WriteValueAxisData(TXlsxChartValueAxis axis)
		{
			WriteAxisShared(axis);
			WriteCrossBetween(axis.CrossBetween);

			// Units are nullable here; when set they still pass through WriteAxisUnit, which drops
			// values that are not positive.
			if (axis.MajorUnit != null) WriteAxisUnit("majorUnit", axis.MajorUnit.Value);
			if (axis.MinorUnit != null) WriteAxisUnit("minorUnit", axis.MinorUnit.Value);

			WriteDispUnits(axis.DispUnits);

			WriteExtLst(axis.FutureStorage);
		}



		private void WriteCrossBetween(TXlsxChartCrossBetween crossBetween)
		{
			DataStream.WriteStartElement("crossBetween");
			DataStream.WriteAtt("val", GetCrossBetween(crossBetween));
			DataStream.WriteEndElement();
		}



		private string GetCrossBetween(TXlsxChartCrossBetween crossBetween)
		{
			switch (crossBetween)
			{
				case TXlsxChartCrossBetween.Between:
					return "between";
				case TXlsxChartCrossBetween.MidCat:
					return "midCat";
				default:
					return "between";
			}
		}



		/// <summary>
		/// Writes display units: a custom unit value or a built-in unit name, then the optional
		/// label and extensions.
		/// </summary>
		private void WriteDispUnits(TXlsxChartDispUnits dispUnits)
		{
			if (dispUnits == null)
				return;
			DataStream.WriteStartElement("dispUnits");
			if (dispUnits.BuiltInUnit == TXlsxChartBuiltInUnit.Custom)
				WriteChartDouble("custUnit", dispUnits.CustUnit);
			else
				WriteBuiltInUnit(dispUnits.BuiltInUnit);

			WriteDispUnitsLbl(dispUnits.DispUnitsLbl);
			WriteExtLst(dispUnits.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteBuiltInUnit(TXlsxChartBuiltInUnit builtInUnit)
		{
			DataStream.WriteStartElement("builtInUnit");
			DataStream.WriteAtt("val", GetBuiltInUnit(builtInUnit));
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Maps built-in units to schema names. An unlisted value, such as Custom, raises an
		/// internal error, which is why WriteDispUnits sends Custom to custUnit instead.
		/// </summary>
		private string GetBuiltInUnit(TXlsxChartBuiltInUnit builtInUnit)
		{
			switch (builtInUnit)
			{
				case TXlsxChartBuiltInUnit.Hundreds:
					return "hundreds";
				case TXlsxChartBuiltInUnit.Thousands:
					return "thousands";
				case TXlsxChartBuiltInUnit.Tens_of_Thousands:
					return "tenThousands";
				case TXlsxChartBuiltInUnit.Hundreds_of_Thousands:
					return "hundredThousands";
				case TXlsxChartBuiltInUnit.Millions:
					return "millions";
				case TXlsxChartBuiltInUnit.Tens_of_Millions:
					return "tenMillions";
				case TXlsxChartBuiltInUnit.Hundreds_of_Millions:
					return "hundredMillions";
				case TXlsxChartBuiltInUnit.Billions:
					return "billions";
				case TXlsxChartBuiltInUnit.Trillions:
					return "trillions";
				default:
					FlxMessages.ThrowException(FlxErr.ErrInternal);
					return "";
			}
		}



		private void WriteDispUnitsLbl(TXlsxChartDispUnitsLbl dispUnitsLbl)
		{
			if (dispUnitsLbl == null)
				return;
			DataStream.WriteStartElement("dispUnitsLbl");
			WriteLayout(dispUnitsLbl.Layout, false);
			WriteTx(dispUnitsLbl.Tx);
			WriteSpPr(dispUnitsLbl.SpPr);
			WriteTxPr(dispUnitsLbl.TxPr);
			DataStream.WriteEndElement();
		}


		private void WriteCategoryAxis(TXlsxChartCategoryAxis axis)
		{
			DataStream.WriteStartElement("catAx", false);
			if (axis != null)
			{
				WriteCategoryAxisData(axis);
			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the category-axis fields after the shared ones: auto flag, label alignment, label
		/// offset, skip counts, multi-level flag and extensions.
		/// </summary>
		private void WriteCategoryAxisData(TXlsxChartCategoryAxis axis)
		{
			WriteAxisShared(axis);

			WriteChartBool("auto", axis.Auto);
			WriteLblAlgn(axis.LblAlgn);
			// The label offset is written as a percent, so 1.0 becomes 100.
			WriteChartPercent("lblOffset", axis.LblOffset);
			if (axis.TickLblSkip != null) WriteSkip("tickLblSkip", axis.TickLblSkip.Value);
			if (axis.TickMarkSkip != null) WriteSkip("tickMarkSkip", axis.TickMarkSkip.Value);
			WriteChartBool("noMultiLvlLbl", axis.NoMultiLvlLbl);
			WriteExtLst(axis.FutureStorage);

		}



		private void WriteLblAlgn(TXlsxChartLabelAlign lblAlgn)
		{
			DataStream.WriteStartElement("lblAlgn");
			DataStream.WriteAtt("val", GetLblAlgn(lblAlgn));
			DataStream.WriteEndElement();
		}



		private String GetLblAlgn(TXlsxChartLabelAlign lblAlgn)
		{
			switch (lblAlgn)
			{
				case TXlsxChartLabelAlign.Center:
					return "ctr";
				case TXlsxChartLabelAlign.Left:
					return "l";
				case TXlsxChartLabelAlign.Right:
					return "r";
				default:
					return "ctr";
			}
		}



		private void WriteDateAxis(TXlsxChartDateAxis axis)
		{
			DataStream.WriteStartElement("dateAx", false);
			if (axis != null)
			{
				WriteDateAxisData(axis);
			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the date-axis fields: auto flag, label offset, then base, major and minor time
		/// units with their unit values. Each unit value is dropped if not positive, and each time
		/// unit if null.
		/// </summary>
		private void WriteDateAxisData(TXlsxChartDateAxis axis)
		{
			WriteAxisShared(axis);

			WriteChartBool("auto", axis.Auto);
			WriteChartPercent("lblOffset", axis.LblOffset);
			WriteTimeUnit("baseTimeUnit", axis.BaseTimeUnit);
			WriteAxisUnit("majorUnit", axis.MajorUnit);
			WriteTimeUnit("majorTimeUnit", axis.MajorTimeUnit);
			WriteAxisUnit("minorUnit", axis.MinorUnit);
			WriteTimeUnit("minorTimeUnit", axis.MinorTimeUnit);

			WriteExtLst(axis.FutureStorage);
		}



		/// <summary>
		/// Writes the unit only when it is strictly positive, so 0 and negative values are treated
		/// as unset.
		/// </summary>
		private void WriteAxisUnit(string name, double axisUnit)
		{
			if (axisUnit > 0.0) WriteChartDouble(name, axisUnit);
		}



		private void WriteTimeUnit(string name, TDateUnits? timeUnit)
		{
			if (timeUnit == null)
				return;
			DataStream.WriteStartElement(name);
			DataStream.WriteAtt("val", GetTimeUnit(timeUnit.Value));
			DataStream.WriteEndElement();
		}



		private String GetTimeUnit(TDateUnits timeUnit)
		{
			switch (timeUnit)
			{
				case TDateUnits.Days:
					return "days";
				case TDateUnits.Months:
					return "months";
				case TDateUnits.Years:
					return "years";
				default:
					return "days";
			}
		}



		private void WriteSeriesAxis(TXlsxChartSeriesAxis axis)
		{
			DataStream.WriteStartElement("serAx", false);
			if (axis != null)
			{
				WriteSeriesAxisData(axis);
			}
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Series axes add only the two skip counts and extensions to the shared fields.
		/// </summary>
		private void WriteSeriesAxisData(TXlsxChartSeriesAxis axis)
		{
			WriteAxisShared(axis);

			if (axis.TickLblSkip != null) WriteSkip("tickLblSkip", axis.TickLblSkip.Value);
			if (axis.TickMarkSkip != null) WriteSkip("tickMarkSkip", axis.TickMarkSkip.Value);
			WriteExtLst(axis.FutureStorage);
		}



		/// <summary>
		/// Skip counts below 1 are treated as unset and not written.
		/// </summary>
		private void WriteSkip(string name, long skip)
		{
			if (skip >= 1) WriteChartLong(name, skip);
		}



		/// <summary>
		/// Writes the fields common to every axis in schema order, ending with crossAx and either
		/// crossesAt or crosses.
		/// </summary>
		private void WriteAxisShared(TXlsxChartAxis axis)
		{
			WriteChartLong("axId", axis.AxId);
			WriteScaling(axis.Scaling);
			WriteChartBool("delete", axis.Delete);

			WriteAxPos(axis.AxPos);
			WriteChartLines("majorGridlines", axis.MajorGridlines);
			WriteChartLines("minorGridlines", axis.MinorGridlines);
			WriteTitle(axis.Title);
			WriteNumFmt(axis.NumFmt);
			WriteTickMark("majorTickMark", axis.MajorTickMark);
			WriteTickMark("minorTickMark", axis.MinorTickMark);
			WriteTickLblPos(axis.TickLblPos);
			WriteSpPr(axis.SpPr);
			WriteTxPr(axis.TxPr);

			WriteChartLong("crossAx", axis.CrossAx);
			// Manual crossing writes the numeric crossesAt value; every other setting goes through
			// WriteCrosses, which leaves out NotSet.
			if (axis.Crosses == TXlsxChartCrosses.Manual)
			{
				WriteChartDouble("crossesAt", axis.CrossesAt);
			}
			else WriteCrosses(axis.Crosses);
		}



		/// <summary>
		/// Writes scaling: logBase only when between 2 and 1000 inclusive, then orientation, then
		/// max and min only when set.
		/// </summary>
		private void WriteScaling(TXlsxChartScaling scaling)
		{
			if (scaling == null)
				return;
			DataStream.WriteStartElement("scaling");
			if (scaling.LogBase >= 2 && scaling.LogBase <= 1000) WriteChartDouble("logBase", scaling.LogBase);
			WriteOrientation(scaling.Orientation);
			if (scaling.Max != null) WriteChartDouble("max", scaling.Max.Value);
			if (scaling.Min != null) WriteChartDouble("min", scaling.Min.Value);
			WriteExtLst(scaling.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteOrientation(TXlsxChartOrientation orientation)
		{
			DataStream.WriteStartElement("orientation");
			DataStream.WriteAtt("val", GetOrientation(orientation));
			DataStream.WriteEndElement();
		}



		private String GetOrientation(TXlsxChartOrientation orientation)
		{
			switch (orientation)
			{
				case TXlsxChartOrientation.MaxMin:
					return "maxMin";
				case TXlsxChartOrientation.MinMax:
					return "minMax";
				default:
					return "minMax";
			}
		}



		private void WriteAxPos(TXlsxChartAxisPos axPos)
		{
			DataStream.WriteStartElement("axPos");
			DataStream.WriteAtt("val", GetAxPos(axPos));
			DataStream.WriteEndElement();
		}



		private string GetAxPos(TXlsxChartAxisPos axPos)
		{
			switch (axPos)
			{
				case TXlsxChartAxisPos.Bottom:
					return "b";
				case TXlsxChartAxisPos.Left:
					return "l";
				case TXlsxChartAxisPos.Right:
					return "r";
				case TXlsxChartAxisPos.Top:
					return "t";
				default:
					return "l";
			}
		}



		/// <summary>
		/// Uses the current default prefix, so the element lands in whatever namespace that prefix
		/// currently maps to.
		/// </summary>
		private void WriteChartLines(string name, TObjectProperties chartLines)
		{
			WriteChartLines(name, DataStream.DefaultNamespacePrefix, chartLines);
		}

		/// <summary>
		/// Writes a wrapper element holding only shape properties; a null value writes nothing, and
		/// an object without ShapeOptions gives an empty wrapper.
		/// </summary>
		private void WriteChartLines(string name, string prefix, TObjectProperties chartLines)
		{
			if (chartLines == null)
				return;
			DataStream.WriteStartElement(name, prefix, false);
			WriteSpPr(chartLines);
			DataStream.WriteEndElement();
		}



		private void WriteTickMark(string name, TTickType tickMark)
		{
			DataStream.WriteStartElement(name);
			DataStream.WriteAtt("val", GetTickMark(tickMark));
			DataStream.WriteEndElement();
		}



		private string GetTickMark(TTickType tickMark)
		{
			switch (tickMark)
			{
				case TTickType.Cross:
					return "cross";
				case TTickType.Inside:
					return "in";
				case TTickType.None:
					return "none";
				case TTickType.Outside:
					return "out";
				default:
					return "cross";
			}
		}



		private void WriteTickLblPos(TAxisLabelPosition tickLblPos)
		{
			DataStream.WriteStartElement("tickLblPos");
			DataStream.WriteAtt("val", GetTickLblPos(tickLblPos));
			DataStream.WriteEndElement();
		}



		private String GetTickLblPos(TAxisLabelPosition tickLblPos)
		{
			switch (tickLblPos)
			{
				case TAxisLabelPosition.HighEnd:
					return "high";
				case TAxisLabelPosition.LowEnd:
					return "low";
				case TAxisLabelPosition.NextToAxis:
					return "nextTo";
				case TAxisLabelPosition.None:
					return "none";
				default:
					return "nextTo";
			}
		}



		private void WriteCrosses(TXlsxChartCrosses axisCrosses)
		{
			if (axisCrosses == TXlsxChartCrosses.NotSet)
				return;

			DataStream.WriteStartElement("crosses");
			DataStream.WriteAtt("val", GetAxisCrosses(axisCrosses));
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Maps the named crossing points. None and Manual fall through to the internal-error
		/// exception; Manual is handled by WriteAxisShared before this point.
		/// </summary>
		private String GetAxisCrosses(TXlsxChartCrosses axisCrosses)
		{
			switch (axisCrosses)
			{
				case TXlsxChartCrosses.None:
				case TXlsxChartCrosses.Manual:
					break;
				case TXlsxChartCrosses.AutoZero:
					return "autoZero";
				case TXlsxChartCrosses.Max:
					return "max";
				case TXlsxChartCrosses.Min:
					return "min";
			}
			FlxMessages.ThrowException(FlxErr.ErrInternal);
			return "";
		}



		private void WriteDTable(TXlsxChartDTable dTable)
		{
			if (dTable == null)
				return;
			DataStream.WriteStartElement("dTable");
			WriteChartBool("showHorzBorder", dTable.ShowHorzBorder);
			WriteChartBool("showVertBorder", dTable.ShowVertBorder);
			WriteChartBool("showOutline", dTable.ShowOutline);
			WriteChartBool("showKeys", dTable.ShowKeys);
			WriteSpPr(dTable.SpPr);
			WriteTxPr(dTable.TxPr);
			WriteExtLst(dTable.FutureStorage);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes the legend: position, entries, layout, overlay flag, shape and text properties,
		/// then extensions. Entries must come before the layout.
		/// </summary>
		private void WriteLegend(TXlsxChartLegend legend)
		{
			if (legend == null)
				return;

			DataStream.WriteStartElement("legend");
			WriteLegendPos(legend.LegendPlacement);
			if (legend.LegendEntries != null)
			{
				for (int i = 0; i < legend.LegendEntries.Length; i++)
				{
					WriteLegendEntry(legend.LegendEntries[i]);
				}
			}
			WriteLayout(legend.Layout, false);
			WriteChartBool("overlay", legend.Overlay);
			WriteSpPr(legend.SpPr);
			WriteTxPr(legend.TxPr);
			WriteExtLst(legend.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteLegendPos(TChartLegendPlacement legendPlacement)
		{
			DataStream.WriteStartElement("legendPos");
			DataStream.WriteAtt("val", GetLegendPos(legendPlacement));
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Maps legend placement to schema codes. Corner becomes "tr", and unlisted values fall
		/// back to "r".
		/// </summary>
		private String GetLegendPos(TChartLegendPlacement legendPlacement)
		{
			switch (legendPlacement)
			{
				case TChartLegendPlacement.Bottom:
					return "b";
				case TChartLegendPlacement.Corner:
					return "tr";
				case TChartLegendPlacement.Left:
					return "l";
				case TChartLegendPlacement.Right:
					return "r";
				case TChartLegendPlacement.Top:
					return "t";
				default:
					return "r";
			}
		}



		/// <summary>
		/// Writes one legend entry: idx, then either a delete flag or the entry's text properties,
		/// then extensions.
		/// </summary>
		private void WriteLegendEntry(TXlsxChartLegendEntry legendEntry)
		{
			if (legendEntry == null)
				return;
			DataStream.WriteStartElement("legendEntry");
			WriteChartLong("idx", legendEntry.Idx);
			if (legendEntry.Delete)
			{
				WriteChartBool("delete", true);
			}
			else
			{
				WriteTxPr(legendEntry.Data.TxPr);
			}
			WriteExtLst(legendEntry.FutureStorage);
			DataStream.WriteEndElement();
		}



		private void WriteDispBlanksAs(TPlotEmptyCells dispBlanksAs)
		{
			DataStream.WriteStartElement("dispBlanksAs");
			DataStream.WriteAtt("val", GetDispBlanksAs(dispBlanksAs));
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Interpolated blanks become "span", not-plotted becomes "gap", and Zero and unlisted
		/// values become "zero".
		/// </summary>
		private String GetDispBlanksAs(TPlotEmptyCells dispBlanksAs)
		{
			switch (dispBlanksAs)
			{
				case TPlotEmptyCells.Interpolated:
					return "span";
				case TPlotEmptyCells.NotPlotted:
					return "gap";
				case TPlotEmptyCells.Zero:
					return "zero";
				default:
					return "zero";
			}
		}



		/// <summary>
		/// Shape properties are written only when the object and its ShapeOptions both exist, and
		/// the drawing writer receives the sheet along with them.
		/// </summary>
		private void WriteSpPr(TObjectProperties SpPr)
		{
			if (SpPr == null || SpPr.ShapeOptions == null)
				return;

			DrawingWriter.WriteChartSpPr(Sheet.Sheet, SpPr);
		}



		/// <summary>
		/// Same presence check as WriteSpPr, but the c15 variant is written and no sheet is passed.
		/// </summary>
		private void WriteC15SpPr(TObjectProperties SpPr)
		{
			if (SpPr == null || SpPr.ShapeOptions == null)
				return;

			DrawingWriter.WriteC15ChartSpPr(SpPr);
		}




		/// <summary>
		/// Text properties always go to the drawing writer under the name "txPr"; this method has
		/// no null check of its own.
		/// </summary>
		private void WriteTxPr(TTxPr p)
		{
			DrawingWriter.WriteTxBody("txPr", p, false);
		}



		/// <summary>
		/// Wraps the record writer's page-setup output in a printSettings element, which is always
		/// written.
		/// </summary>
		private void WritePrintSettings(bool IsChartSheet, TPageSetup PageSetup, int SheetId)
		{
			DataStream.WriteStartElement("printSettings");
			RecordWriter.WriteChartPrintSettings(IsChartSheet, PageSetup, SheetId);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// Writes a userShapes element only when there are shape properties. It first registers a
		/// relationship to the chart drawing part, then refers to it by id.
		/// </summary>
		private void WriteUserShapes(TChartShapePropsList ObjectProperties, int ChartDrawingFileId)
		{
			if (ObjectProperties == null || ObjectProperties.Count == 0)
				return;

			string name = TXlsxDrawingWriter.ChartDrawingName(ChartDrawingFileId);
			// The relationship has to exist before WriteRelationship can look up its id from the
			// current part URI and the same name.
			DataStream.CreateRelationshipToUri(name, TTargetMode.Internal, OpenXmlNamespaces.ChartDrawingRelationshipType);

			DataStream.WriteStartElement("userShapes");
			DataStream.WriteRelationship("id", DataStream.CurrentUri, name);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Writes stored extension data as-is through the stream, which decides what to emit for
		/// it.
		/// </summary>
		private void WriteExtLst(TFutureStorage FutureStorage)
		{
			DataStream.WriteFutureStorage(FutureStorage);
		}

		/// <summary>
		/// Writes an empty element for true and nothing for false, unlike WriteChartBool, which
		/// always writes a val attribute.
		/// </summary>
		internal void WriteChartBoolOpt(string name, bool p)
		{
			if (!p)
				return;

			DataStream.WriteStartElement(name, false);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Nullable overloads skip null entirely, so an unset flag leaves no element in the output.
		/// </summary>
		internal void WriteChartBool(string name, bool? p)
		{
			if (p != null)
			{
				WriteChartBool(name, p.Value);
			}
		}

		internal void WriteChartBool(string name, string prefix, bool? p)
		{
			if (p != null)
			{
				WriteChartBool(name, prefix, p.Value);
			}
		}

		/// <summary>
		/// Writes the flag as val 1 or 0 instead of true or false.
		/// </summary>
		internal void WriteChartBool(string name, bool p)
		{
			DataStream.WriteStartElement(name, false);
			int val = p ? 1 : 0;
			DataStream.WriteAtt("val", val);
			DataStream.WriteEndElement();
		}
		internal void WriteChartBool(string name, string prefix, bool p)
		{
			DataStream.WriteStartElement(name, prefix, false);
			int val = p ? 1 : 0;
			DataStream.WriteAtt("val", val);
			DataStream.WriteEndElement();
		}



		/// <summary>
		/// A null double writes nothing; otherwise the non-nullable overload is used.
		/// </summary>
		internal void WriteChartDouble(string name, double? p)
		{
			if (p == null)
				return;
			DataStream.WriteStartElement(name, false);
			DataStream.WriteAtt("val", p.Value);
			DataStream.WriteEndElement();
		}



		internal void WriteChartDouble(string name, double p)
		{
			DataStream.WriteStartElement(name, false);
			DataStream.WriteAtt("val", p);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Writes a single val attribute holding the integer.
		/// </summary>
		internal void WriteChartLong(string name, long p)
		{
			DataStream.WriteStartElement(name, false);
			DataStream.WriteAtt("val", p);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Clamps into min..max before writing; with 0..360, -10 is written as 0 and 400 as 360.
		/// </summary>
		internal void WriteChartInt(string name, int p0, int min, int max)
		{
			DataStream.WriteStartElement(name, false);
			int a = p0;
			if (a < min) a = min;
			if (a > max) a = max;
			DataStream.WriteAtt("val", a);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Converts a fraction to a whole percent with Math.Round, which rounds halves to even: 1.5
		/// gives 150 and 0.125 gives 12.
		/// </summary>
		internal void WriteChartPercent(string name, double p)
		{
			DataStream.WriteStartElement(name, false);
			DataStream.WriteAtt("val", (int)Math.Round(p * 100));
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// The value is left out only when it equals 150 exactly; anything else is written through
		/// WriteChartPercent.
		/// </summary>
		internal void WriteChartGap(string name, double p)
		{
			if (p != 150)
			{
				WriteChartPercent(name, p);
			}
		}

		/// <summary>
		/// Unlike WriteChartGap, this writes the value in every case, including 150.
		/// </summary>
		internal void WriteChartGapWithDefault(string name, double p)
		{
			WriteChartPercent(name, p);
		}
	}
}
