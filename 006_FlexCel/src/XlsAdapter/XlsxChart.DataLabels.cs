/*
 * Reads and writes data labels, the chart title, the legend and trendlines on the xlsx chart
 * model, plus helpers that turn generic text, frame and layout options into xlsx properties.
 * Reading numbers series globally across subcharts and returns, for each labelled series, one
 * default label followed by its per-point labels. Writing first clears all labels through
 * ClearDataLabels, which also builds caches mapping a global series index to its subchart and
 * position. It then writes each TDataLabel as a series default or a per-point label.
 * SetTextOptionsAndFont, SetFrame and SetManualLayout are reused by the axis, legend and title
 * code.
 */
using FlexCel.Core;
using FlexCel.Xlsx;
using System;
using System.Collections.Generic;


namespace FlexCel.XlsAdapter
{
	public partial class XlsxChart : XlsBaseChart
	{
		
		/// <summary>
		/// Returns all the data labels, associated to the charts and series in the chart. Not all series need to have data labels.
		/// </summary>
		/// <returns></returns>
		public override TDataLabel[] GetDataLabels()
		{
			List<TDataLabel> Labels = new List<TDataLabel>();
			// ser is the global index of the current subchart's first series: with 3 series in
			// subchart 0, series 0 of subchart 1 gets index 3.
			int ser = 0;
			for (int i = 0; i < ChartChart.PlotArea.Charts.Count; i++)
			{
				TXlsxChartDefinition Chart = ChartChart.PlotArea.Charts[i];
				for (int j = 0; j < Chart.SeriesCount(); j++)
				{
					// Only series that support axes are read; other series types and deleted label
					// groups add nothing.
					TXlsxChartSerBaseWithAxis serBase = Chart.Series(j) as TXlsxChartSerBaseWithAxis;
					if (serBase != null && serBase.DLbls != null && serBase.DLbls.Delete == false) 
                        CreateDataLabels(Labels, serBase.DLbls, ser + j, Chart.ChartType);
				}

				ser += Chart.SeriesCount();
			}

			return Labels.ToArray();
		}

		private void CreateDataLabels(List<TDataLabel> Labels, TXlsxChartDLbls aLabel, int SeriesIndex, TChartType ChartType)
		{
			// Nothing is added when the group is deleted or has no per-point list, not even the
			// default label. Otherwise the default label comes first, followed by one label per
			// data point.
			if (aLabel == null || aLabel.Delete || aLabel.Labels == null) return;
			TDataLabel DefLabel = GetDefaultDataLabel(aLabel.Group, SeriesIndex, ChartType);
			Labels.Add(DefLabel);

			// Per-point labels inherit the default label's font unless the shared text properties
			// hold no text, in which case DefaultLabelFont is used.
			TFlxChartFont DefSeriesFont = aLabel.Group.Shared.TxPr.TextExt == null? DefaultLabelFont: DefLabel.TextOptions.Font;

			for (int i = 0; i < aLabel.Labels.Count; i++)
			{
				TXlsxChartDLbl lbl = aLabel.Labels[i];
				Labels.Add(GetOneDataLabel(lbl,SeriesIndex, DefSeriesFont, ChartType));
			}
		}

		private TDataLabel GetOneDataLabel(TXlsxChartDLbl aLabel, int SeriesIndex, TFlxChartFont DefSeriesFont, TChartType ChartType)
		{
			TDataLabel Result = new TDataLabel();
			Result.SeriesIndex = SeriesIndex;
			// SeriesIndex and LinkedTo are set before the early returns, so a null label or an
			// unknown sheet still yields a label tied to the series.
			Result.LinkedTo = TLinkOption.NotLinked;

			if (aLabel == null) return Result;
            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
            if (SheetIndexBase1 < 1)
            {
                return Result;
            }

			TXlsxChartDLblShared Shared = aLabel.Group.Shared;
							
			Result.TextOptions = GetChartTextOptions(Shared.TxPr, DefSeriesFont);
			bool AutomaticFormula = true;
			string[] LabelDefinition;
            // An empty error message is passed here, unlike axis captions, which pass
            // ErrChartTitleAxis.
            Result.LabelValues = GetLabelValues(aLabel.Group.Tx, SheetIndexBase1, false, out LabelDefinition, 
                ref AutomaticFormula, true, String.Empty);
			
			Result.LabelDefinition = GetLabelDefinition(aLabel.Group.Tx, Workbook.WState);

			Result.DataPointIndex = (int)aLabel.Idx;

			Result.LabelOptions = new TDataLabelOptions();
			Result.LabelOptions.Deleted = aLabel.Delete; 
			Result.LabelOptions.AutoColor = true;
			// A label with its own text or formula reports ValueAsFormulaResult; without Tx it
			// shows the value.
			Result.LabelOptions.DataType = aLabel.Group.Tx == null ? TLabelDataValue.Value : TLabelDataValue.ValueAsFormulaResult;
			CalcLabelPosition(aLabel.Group.Layout, Result);

			FillOneLabelShared(Result, Shared, ChartType);

			return Result;
		}

		/// <summary>
		/// Returns an empty string when there is no text, no cell reference or no formula.
		/// Otherwise the formula tokens are rendered as text for the given workbook state.
		/// </summary>
		private string GetLabelDefinition(TXlsxChartTx tx, TWState WState)
		{
			if (tx == null || tx.StrRef == null) return ""; //Deleted
			return tx.StrRef.f == null? "": TFormulaConvertInternalToText.AsString(tx.StrRef.f.Tokens, 0, 0, CellList, WState);
		}

		/// <summary>
		/// Evaluates the label range formula and formats each value with the number format returned
		/// for the same position; positions without one use an empty format. Returns null when
		/// there is no formula or no values.
		/// </summary>
		private TRichString[] GetLabelRangeValues(TXlsxChartFormulaRecord f, int SheetIndexBase1, bool aShowDataInHiddenRowsAndCols)
		{
			if (f != null)
			{
				bool AutomaticFormula;
				string[] Values = null;
				bool c2 = false;
				object[] LabelV = (object[])TChartAIRecord.CalcValues(f.Tokens, Workbook, SheetIndexBase1, true, ref Values, false, ref c2, aShowDataInHiddenRowsAndCols, out AutomaticFormula, false, "");

				if (LabelV == null) return null;
				TRichString[] Result = new TRichString[LabelV.Length];
				for (int i = 0; i < LabelV.Length; i++)
				{
					TUIColor ct = TUIColor.Empty;
					string Format = (Values == null || i < 0 || i >= Values.Length) ? "" : Values[i];
					Result[i] = TFlxNumberFormat.FormatValue(LabelV[i], Format, ref ct, Workbook, new TGeneralDigits(), false, true);
				}
				return Result;
			}
			return null;
		}
		/// <summary>
		/// Returns the data label position from the xlsx enum.
		/// </summary>
		/// <param name="lbl"></param>
		/// <param name="ChartType"></param>
		/// <returns></returns>
		private TDataLabelPosition GetLabelPos(TXlsxChartDLblPos lbl, TChartType ChartType)
		{
			// BestFit maps to AutoPie only for pie charts and to Center for other types, as does
			// any unlisted value.
			switch (lbl)
			{
				case TXlsxChartDLblPos.NotSpecified: return TDataLabelPosition.Automatic;
				case TXlsxChartDLblPos.Bottom: return TDataLabelPosition.Below;
				case TXlsxChartDLblPos.BestFit:
					if (ChartType == TChartType.Pie) return TDataLabelPosition.AutoPie;
					return TDataLabelPosition.Center;		
				case TXlsxChartDLblPos.Center: return TDataLabelPosition.Center;
				case TXlsxChartDLblPos.InsideBase: return TDataLabelPosition.Axis;
				case TXlsxChartDLblPos.InsideEnd: return TDataLabelPosition.Inside;
				case TXlsxChartDLblPos.Left: return TDataLabelPosition.Left;
				case TXlsxChartDLblPos.OutsideEnd: return TDataLabelPosition.Outside;
				case TXlsxChartDLblPos.Right: return TDataLabelPosition.Right;
				case TXlsxChartDLblPos.Top: return TDataLabelPosition.Above;
			}
			return TDataLabelPosition.Center;
		}

		/// <summary>
		/// Inverse of the overload above: AutoPie becomes BestFit only for pie charts and Center
		/// otherwise, and unlisted values give NotSpecified.
		/// </summary>
		private TXlsxChartDLblPos GetLabelPos(TDataLabelPosition lbl, TChartType ChartType)
		{
			switch (lbl)
			{
				case TDataLabelPosition.Automatic: return TXlsxChartDLblPos.NotSpecified;
				case TDataLabelPosition.Below: return TXlsxChartDLblPos.Bottom;
				case TDataLabelPosition.AutoPie:
					if (ChartType == TChartType.Pie) return TXlsxChartDLblPos.BestFit;
					return TXlsxChartDLblPos.Center;
				case TDataLabelPosition.Center: return TXlsxChartDLblPos.Center;
				case TDataLabelPosition.Axis: return TXlsxChartDLblPos.InsideBase;
				case TDataLabelPosition.Inside: return TXlsxChartDLblPos.InsideEnd;
				case TDataLabelPosition.Left: return TXlsxChartDLblPos.Left;
				case TDataLabelPosition.Outside: return TXlsxChartDLblPos.OutsideEnd;
				case TDataLabelPosition.Right: return TXlsxChartDLblPos.Right;
				case TDataLabelPosition.Above: return TXlsxChartDLblPos.Top;
			}
			return TXlsxChartDLblPos.NotSpecified;
		}

		/// <summary>
		/// Sets the data labels in a chart.
		/// </summary>
		/// <param name="labels"></param>
        public override void SetDataLabels(TDataLabel[] labels)
		{
			// Clearing comes first and fills the caches, so a null or empty array removes every
			// label. ChartCache[k] and SeriesCache[k] give the subchart and position of global
			// series k.
			List<int> ChartCache = new List<int>();
			List<int> SeriesCache = new List<int>();
			ClearDataLabels(ChartCache, SeriesCache);

			if (labels == null) return;
			
			foreach(TDataLabel lbl in labels)
			{
				if (lbl == null) continue; //null data labels can be in the array.
				if (lbl.LinkedTo == TLinkOption.LinkToNumText) continue; //LinkToNumText labels are automatically added by excel when we add the formula.
				// An out-of-range series index stops the loop, so later labels in the array are
				// not written.
				if (lbl.SeriesIndex < 0 || lbl.SeriesIndex >= ChartCache.Count) break; //out of range.

				int ch = ChartCache[lbl.SeriesIndex];
				int ss = SeriesCache[lbl.SeriesIndex];

				TXlsxChartSerBaseWithAxis serBase = ChartChart.PlotArea.Charts[ch].Series(ss) as TXlsxChartSerBaseWithAxis;
				if (serBase == null) continue;
				// A negative DataPointIndex marks the series default. A later default for the same
				// series replaces an earlier one, while per-point labels accumulate.
				if (lbl.DataPointIndex < 0) 
					SetDefaultLabel(serBase, lbl, ChartChart.PlotArea.Charts[ch].ChartType);
				else
					SetDataPointLabel(serBase, lbl, ChartChart.PlotArea.Charts[ch].ChartType);
			}
		}

		/// <summary>
		/// Returns definition of a series label ranges, for a range of data. Not all series will have data in a range.
		/// </summary>
		/// <param name="chartIndex">1 Based index of the chart to (or subchart) to read from.</param>
		/// <param name="seriesIndex">1 Based index of the series in the chart (or subchart).</param>
		/// <returns></returns>
		public override TDataLabelsRange GetDataLabelsRange(int chartIndex, int seriesIndex)
		{
			// Indexes are 1-based. A series without a label range, or an unknown current sheet,
			// gives an empty TDataLabelsRange.
			CheckConnected();
			CheckRange(chartIndex, 1, this.SubchartCount, FlxParam.SubChartIndex);
			CheckRange(seriesIndex, 1, this.SeriesInSubchart(chartIndex), FlxParam.Series);
			TXlsxChartSerBaseWithAxis ser = ChartChart.PlotArea.Charts[chartIndex - 1].Series(seriesIndex - 1) as TXlsxChartSerBaseWithAxis;
			if (ser == null || ser.DatalabelsRange == null) return new TDataLabelsRange();

            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
            if (SheetIndexBase1 >= 1)
            {
                return new TDataLabelsRange(ser.GetTextDefinition(ser.DatalabelsRange.f, CellList, Workbook.WState),
                    GetLabelRangeValues(ser.DatalabelsRange.f, SheetIndexBase1, ShowDataInHiddenRowsAndCols));
            }

            return new TDataLabelsRange();
		}

		/// <summary>
		/// Sets a new range inside the chart for the labels.
		/// </summary>
		/// <param name="chartIndex">1 Based index of the chart to (or subchart) to write to.</param>
		/// <param name="seriesIndex">1 Based index of the series in the chart (or subchart).</param>
		/// <param name="value"></param>
		public override void SetDataLabelsRange(int chartIndex, int seriesIndex, TDataLabelsRange value)
		{
			// Indexes are 1-based and the range is replaced, not merged. Nothing changes for
			// series without axes or when the current sheet cannot be found.
			TXlsxChartSerBaseWithAxis ser = ChartChart.PlotArea.Charts[chartIndex - 1].Series(seriesIndex - 1) as TXlsxChartSerBaseWithAxis;
			if (ser == null) return;

            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
		    if (SheetIndexBase1 < 1) return;

            ser.DatalabelsRange = new TXlsxChartStrRef();
            ser.DatalabelsRange.f = TXlsxChartSerBase.GetFormula(Workbook, SheetIndexBase1, value.Formula);
		}

		/// <summary>
		/// Writes the series-wide label with its text options. Leader line formatting is written,
		/// as a clone, only when a line style is given.
		/// </summary>
		private void SetDefaultLabel(TXlsxChartSerBaseWithAxis series, TDataLabel dataLabel, TChartType ChartType)
		{
			EnsureDlbls(ref series.DLbls);
			series.DLbls.Group = new TXlsxChartDLblsGroup();
			SetLblShared(ref series.DLbls.Group.Shared, dataLabel, ChartType, true);
			series.DLbls.Group.ShowLeaderLines = dataLabel.LeaderLines;
			if (dataLabel.LeaderLineStyle == null || dataLabel.LeaderLineStyle.Line == null)
				return;
            TXlsxChartSerBaseWithAxis.EnsureSpPr(ref series.DLbls.Group.LeaderLines);
			series.DLbls.Group.LeaderLines.ShapeBorder = dataLabel.LeaderLineStyle.Line.Clone();
		}

		private void SetLblShared(ref TXlsxChartDLblShared shared, TDataLabel dataLabel, TChartType ChartType, bool DoTextOptions)
		{
			// The shared block is always replaced, so settings not given by dataLabel are dropped.
			shared = new TXlsxChartDLblShared();
			shared.NumFmt = new TXlsxChartNumFmt();
			shared.NumFmt.FormatCode = dataLabel.NumberFormat;
			shared.NumFmt.SourceLinked = dataLabel.NumberFormatLinkedToSource;

			// Text options are written here only when requested; per-point labels write them through SetTxPr.
			SetFrame(dataLabel.Frame, ref shared.SpPr);
			
			if (DoTextOptions) 			
			{
				SetTextOptions(Workbook, dataLabel.TextOptions, ref shared.TxPr);
			}

			if (dataLabel.LabelOptions != null)
			{
				// A manual position is carried by the layout written in SetDataPointLabel, so the
				// position field itself is stored as Center.
				if (dataLabel.PositionZeroBased.HasValue)
				{
					shared.DLblPos = TXlsxChartDLblPos.Center;
				}
				else
				{
					shared.DLblPos = GetLabelPos(dataLabel.LabelOptions.Position, ChartType);
				}

				shared.ShowLegendKey = dataLabel.LabelOptions.ShowLegendKey;
				shared.ShowVal = dataLabel.LabelOptions.ShowValues;
				shared.ShowCatName = dataLabel.LabelOptions.ShowCategories;
				shared.ShowSerName = dataLabel.LabelOptions.ShowSeriesName;
				shared.ShowPercent = dataLabel.LabelOptions.ShowPercents;
				shared.ShowDataLabelsRange = dataLabel.LabelOptions.ShowDataLabelsRange;
				shared.ShowBubbleSize = dataLabel.LabelOptions.ShowBubbles;
				shared.Separator = dataLabel.LabelOptions.Separator;
			}
		}

		private void EnsureDlbls(ref TXlsxChartDLbls dLbls)
		{
			if (dLbls == null) dLbls = new TXlsxChartDLbls();
		}

		/// <summary>
		/// Appends a per-point label; EnsureDlbls creates the container only when the series has
		/// none since ClearDataLabels.
		/// </summary>
		private void SetDataPointLabel(TXlsxChartSerBaseWithAxis series, TDataLabel dataLabel, TChartType ChartType)
		{
			EnsureDlbls(ref series.DLbls);
			TXlsxChartDLbl dl = new TXlsxChartDLbl();
			series.DLbls.Labels.Add(dl);
			dl.Idx = dataLabel.DataPointIndex;

			dl.Group = new TXlsxChartDLblGroup();
			SetLblShared(ref dl.Group.Shared, dataLabel, ChartType, false);
			if (dataLabel.PositionZeroBased.HasValue)
			{
				dl.Group.Layout = new TXlsxChartLayout();
				dl.Group.Layout.ManualLayout = new TXlsxChartManualLayout();
				// The manual layout gets no layout target.
				SetManualLayout(dataLabel.PositionZeroBased.Value, dl.Group.Layout.ManualLayout, null);
			}

            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
		    if (SheetIndexBase1 >= 1)
            {
                // Label text or formula, and the text properties, are written only when the
                // current sheet is found.
                SetTxPr(Workbook, dataLabel, SheetIndexBase1, ref dl.Group.Tx, ref dl.Group.Shared.TxPr);
		    }
		}

		/// <summary>
		/// Each non-null subchart gets a fresh label container and each of its series loses its
		/// labels. Null subcharts are skipped, so the caches count only series of non-null
		/// subcharts.
		/// </summary>
		private void ClearDataLabels(List<int> ChartCache, List<int> SeriesCache)
		{
			for (int i = 0; i < ChartChart.PlotArea.Charts.Count; i++)
			{
				TXlsxChartDefinition Chart = ChartChart.PlotArea.Charts[i];
				if (Chart != null)
				{
					Chart.DLbls = new TXlsxChartDLbls(); //We need to write NoLabels explicitly.
					for (int j = 0; j < Chart.SeriesCount(); j++)
					{
						ChartCache.Add(i);
						SeriesCache.Add(j);
						TXlsxChartSerBaseWithAxis serBase = Chart.Series(j) as TXlsxChartSerBaseWithAxis;
						if (serBase != null)
						{
							serBase.DLbls = null;
						}
					}
				}
			}
		}

		private bool HasDefPropeties(TXlsxChartTx titleTx)
		{
			// True only when the first paragraph of the rich text has default run properties; no
			// text or no paragraphs gives false.
			if (titleTx == null || titleTx.Rich.TextExt == null || titleTx.Rich.TextExt.ParagraphCount < 1) return false;
			return titleTx.Rich.TextExt.Paragraph(0).Properties.HasDefaultTextRunProperties;
		}

		private static void GetTitleOrAxisTitleHAlign(TXlsxChartTx Tx, TChartTextOptions TextOptions)
		{
			// TextOptions.HAlign stays as it was unless the first paragraph sets an explicit
			// alignment.
			if (Tx != null && Tx.Rich.TextExt != null && Tx.Rich.TextExt.ParagraphCount > 0)
			{
				TDrawingAlignment? algn = Tx.Rich.TextExt.Paragraph(0).Properties.Algn;
				if (algn.HasValue)
				{
					TextOptions.HAlign = GetHFlxAlign(algn.Value);
				}
			}		
		}

		private static THFlxAlignment GetHFlxAlign(TDrawingAlignment algn)
		{
			switch (algn)
			{
				case TDrawingAlignment.Left: return THFlxAlignment.Left;
				case TDrawingAlignment.Center: return THFlxAlignment.Center;
				case TDrawingAlignment.Right: return THFlxAlignment.Right;
				case TDrawingAlignment.Justified: return THFlxAlignment.Justified;
				case TDrawingAlignment.JustLow: return THFlxAlignment.JustLow;
				case TDrawingAlignment.Distributed: return THFlxAlignment.Distributed;
				case TDrawingAlignment.ThaiDist: return THFlxAlignment.ThaiDist;

			}
			// Any value not listed maps to ThaiDist.
			return THFlxAlignment.ThaiDist;
		}

		/// <summary>
		/// Sets the title of the chart.
		/// </summary>
		/// <param name="value"></param>
		public override void SetTitle(TDataLabel value)
		{
			// SetLabel writes the title and updates AutoTitleDeleted through the reference.
			SetLabel(Workbook, CurrentSheet, out ChartSpace.Chart.Title, value, ref ChartSpace.Chart.AutoTitleDeleted);
		}

		/// <summary>
		/// A label definition becomes a cell reference formula, with text options on TxPr.
		/// Otherwise the first LabelValues entry becomes rich text that carries the text options
		/// itself. With neither, only TxPr gets the text options. Only the first label value is
		/// used.
		/// </summary>
		private static void SetTxPr(ExcelFile Workbook, TDataLabel value, int SheetIndexBase1, ref TXlsxChartTx Tx, ref TTxPr TxPr)
		{
			if (!String.IsNullOrEmpty(value.LabelDefinition))
			{
				Tx = new TXlsxChartTx();
				Tx.StrRef = new TXlsxChartStrRef();
				Tx.StrRef.f = TXlsxChartSerBase.GetFormula(Workbook, SheetIndexBase1, value.LabelDefinition);
				SetTextOptions(Workbook, value.TextOptions, ref TxPr);
			}
			else
			{
				if (value.LabelValues != null && value.LabelValues.Length > 0)
				{
					//we write the spPr o Rich object.
					Tx = new TXlsxChartTx();
					Tx.Rich = new TTxPr();
					TDrawingRichString ts = value.LabelValues[0] as TDrawingRichString;
					if (ts != null)
					{
						Tx.Rich.TextExt = ts;
					}
					else
					{
						TRichString s = value.LabelValues[0] as TRichString;
						if (s != null)
						{
							// A plain rich string is converted using the label's horizontal
							// alignment; any other value is written as its string form.
							Tx.Rich.TextExt = TDrawingRichString.FromRichString(s, Workbook, GetDrawingHAlign(value.TextOptions));
						}
						else
						{
							Tx.Rich.TextExt = FlxConvert.ToString(value.LabelValues[0]);
						}
					}

					SetTextOptions(Workbook, value.TextOptions, ref Tx.Rich);
				}
				else
				{
					SetTextOptions(Workbook, value.TextOptions, ref TxPr);
				}
			}
		}

		/// <summary>
		/// A null frame leaves SpPr untouched. Otherwise SpPr is created if needed and only the
		/// fill and line that are present are cloned in, so a missing one keeps its old value.
		/// </summary>
		private static void SetFrame(TChartFrameOptions Frame, ref TObjectProperties SpPr)
		{
			if (Frame != null)
			{
				TXlsxChartSerBaseWithAxis.EnsureSpPr(ref SpPr);
				if (Frame.FillOptions != null && Frame.FillOptions.Fill != null)
				{
					SpPr.ShapeFill = Frame.FillOptions.Fill.Clone();
				}
				if (Frame.LineOptions != null && Frame.LineOptions.Line != null)
				{
					SpPr.ShapeBorder = Frame.LineOptions.Line.Clone();
				}
			}
		}

		/// <summary>
		/// Each coordinate is written only when its mode is not Auto, with width and height taken
		/// from X2 and Y2. The layout target is always assigned, null included.
		/// </summary>
		private static void SetManualLayout(TChartRelativeRectangle relPos, TXlsxChartManualLayout manualLayout, TXlsxChartLayoutTarget? layoutTarget)
		{
			manualLayout.LayoutTarget = layoutTarget;
			if (relPos.XMode != TChartLayoutMode.Auto)
			{
				manualLayout.X = relPos.X1;
				manualLayout.XMode = GetLayoutMode(relPos.XMode);
			}
			if (relPos.YMode != TChartLayoutMode.Auto)
			{
				manualLayout.Y = relPos.Y1;
				manualLayout.YMode = GetLayoutMode(relPos.YMode);
			}
			if (relPos.WidthMode != TChartLayoutMode.Auto)
			{
				manualLayout.W = relPos.X2;
				manualLayout.WMode = GetLayoutMode(relPos.WidthMode);
			}
			if (relPos.HeightMode != TChartLayoutMode.Auto)
			{
				manualLayout.H = relPos.Y2;
				manualLayout.HMode = GetLayoutMode(relPos.HeightMode);
			}
		}

		private static void SetTextOptions(ExcelFile Workbook, TChartTextOptions textOptions, ref TTxPr titleTxPr)
		{
			// A null textOptions changes nothing; a null rotation is treated as 0.
			if (textOptions == null) return;
			TFlxFont Font = textOptions.Font == null? null: textOptions.Font.Font;
			SetTextOptionsAndFont(Workbook, textOptions.Rotation.GetValueOrDefault(), textOptions.VAlign, textOptions.HAlign, Font, ref titleTxPr);
		}

		/// <summary>
		/// With no text in TxPr, one paragraph with an empty run is created to hold alignment and
		/// default run properties. With text, paragraph 0 is rebuilt keeping its runs but taking
		/// the new alignment and font; other paragraphs stay. titleTxPr must not be null.
		/// </summary>
		private static void SetTextOptionsAndFont(ExcelFile Workbook, int Rotation, TVFlxAlignment VAlign, THFlxAlignment HAlign, TFlxFont Font, ref TTxPr titleTxPr)
		{
			bool HasDefPropeties = true;
			if (titleTxPr.TextExt == null || titleTxPr.TextExt.ParagraphCount == 0)
			{
				HasDefPropeties = false;
				titleTxPr.TextExt = new TDrawingRichString(new TDrawingTextParagraph[]{new TDrawingTextParagraph(
					new TDrawingTextRun[]{new TDrawingTextRun("", TDrawingTextProperties.Empty)},
					TDrawingParagraphProperties.FromAlign(GetDrawingHAlign(HAlign)).WithDefaultTextRunProperties(GetDefTextRunProps(Workbook, Font)),
					TDrawingTextProperties.Empty)});
			}

			EnsureBodyPr(ref titleTxPr.BodyPr, TTextVertOverflow.Overflow, TTextHorzOverflow.Overflow);

			// Rotations 1 to 180 are stored as an angle through GetAngleFromBiff, so 135 gives 45.
			// 255 selects Vert270 text, and other values leave the body rotation as it was.
			if (Rotation != 0 && Rotation <= 180)
			{
				titleTxPr.BodyPr.Rotation = GetAngleFromBiff((byte)Rotation);
			}
			if (Rotation == 255)
			{
				titleTxPr.BodyPr.VerticalType = TTextVerticalType.Vert270;
			}
			titleTxPr.BodyPr.VAlign = VAlign;

			if (HasDefPropeties)
			{
				titleTxPr.TextExt = titleTxPr.TextExt.ReplaceParagraph(0, new TDrawingTextParagraph(
					((TDrawingRichString)(titleTxPr.TextExt)).Paragraph(0).Runs,
					TDrawingParagraphProperties.FromAlign(GetDrawingHAlign(HAlign)).WithDefaultTextRunProperties(GetDefTextRunProps(Workbook, Font)),
					TDrawingTextProperties.Empty));
			}
		}
		private static void EnsureBodyPr(ref TBodyPr bodyPr, TTextVertOverflow aTextVertOverflow, TTextHorzOverflow aTextHorzOverflow)
		{
			if (bodyPr == null) bodyPr = new TBodyPr(aTextVertOverflow, aTextHorzOverflow);
		}

		private static TDrawingTextProperties GetDefTextRunProps(ExcelFile Workbook, TFlxFont Font)
		{
			TDrawingTextProperties Result = TDrawingTextProperties.Empty;
			if (Font != null)
			{
				Result = TDrawingRichString.GetTextProperties(Font, Result, Workbook);
			}
			return Result;
		}


		private static TDrawingAlignment GetDrawingHAlign(TChartTextOptions textOptions)
		{
			// Null options give left alignment.
			if (textOptions == null) return TDrawingAlignment.Left;
			return TDrawingRichString.DrawingHAlignFromAlign(textOptions.HAlign);
		}

		private static TDrawingAlignment GetDrawingHAlign(THFlxAlignment HAlign)
		{
			return TDrawingRichString.DrawingHAlignFromAlign(HAlign);
		}

		/// <summary>
		/// Adds, modifies or deletes the legend for a chart.
		/// </summary>
		public override void SetChartLegend(TChartLegend value)
		{
			if (ChartChart == null) return;
			// The old legend is always removed first, so null removes it. A null PositionZeroBased
			// keeps the layout automatic, and the default rectangle passed is then not used.
			RemoveChartLegend();
			if (value == null)
			{
				return;
			}

			ChartChart.Legend = new TXlsxChartLegend();
			ChartChart.Legend.LegendPlacement = value.Placement;

			SetLayout(value.PositionZeroBased.GetValueOrDefault(), value.PositionZeroBased == null, ref ChartChart.Legend.Layout, null);

			ChartChart.Legend.Overlay = value.CanOverlapWithChart;
			SetFrame(value.Frame, ref ChartChart.Legend.SpPr);
			SetTextOptions(Workbook, value.TextOptions, ref ChartChart.Legend.TxPr);
		}

		private static TChartLayoutMode GetNullableLayoutMode(TXlsxChartLayoutMode? layoutMode, TChartLayoutMode defLayout)
		{
            // A null mode gives defLayout.
            if (layoutMode == null) return defLayout;
			return GetLayoutMode(layoutMode.Value);
		}


		/// <summary>
		/// Deletes the legend in a chart.
		/// </summary>
		public override void RemoveChartLegend()
		{
			if (ChartChart == null) return;
			ChartChart.Legend = null;
		}

		/// <summary>
		/// Returns trendline information for a series.
		/// </summary>
		/// <param name="chartIndex">1 Based index of the chart (or subchart) where the series is found.</param>
		/// <param name="seriesIndex">1 Based index of the series in the subchart.</param>
		/// <returns></returns>
		public override TChartTrendline GetTrendline(int chartIndex, int seriesIndex)
		{
			CheckConnected();
			CheckRange(chartIndex, 1, this.SubchartCount, FlxParam.SubChartIndex);
			CheckRange(seriesIndex, 1, this.SeriesInSubchart(chartIndex), FlxParam.Series);
			TXlsxChartSerBaseWithAxisAndErrBars ser = ChartChart.PlotArea.Charts[chartIndex - 1].Series(seriesIndex - 1) as TXlsxChartSerBaseWithAxisAndErrBars;
			// Returns null for series types without trendline support or for series with no
			// trendline.
			if (ser == null || ser.Trendline == null) return null;

			return ser.Trendline.ToTTrendline();
		}

		/// <summary>
		/// Adds trendline information for a series.
		/// </summary>
		/// <param name="chartIndex">1 Based index of the chart (or subchart) where the series is found.</param>
		/// <param name="seriesIndex">1 Based index of the series in the subchart.</param>
		/// <param name="trendline">Trendline definition. To remove the trendline, pass a null reference.</param>
		public override void SetTrendline(int chartIndex, int seriesIndex, TChartTrendline trendline)
		{
			CheckConnected();
			CheckRange(chartIndex, 1, this.SubchartCount, FlxParam.SubChartIndex);
			CheckRange(seriesIndex, 1, this.SeriesInSubchart(chartIndex), FlxParam.Series);
			TXlsxChartSerBaseWithAxisAndErrBars ser = ChartChart.PlotArea.Charts[chartIndex - 1].Series(seriesIndex - 1) as TXlsxChartSerBaseWithAxisAndErrBars;
			// Series types without trendline support throw; a null trendline removes the existing
			// one.
			if (ser == null) XlsMessages.ThrowException(XlsErr.ErrChartSeriesIsNotLine);

			ser.Trendline = trendline == null ? null : new TXlsxChartTrendline(trendline);
		}

	}
}
