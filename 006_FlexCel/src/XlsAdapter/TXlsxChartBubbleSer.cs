/*
 * Holds one bubble chart series, adding a numeric source for bubble sizes, an invert-if-negative
 * flag and a 3D flag to the inherited axis, error bar and trendline data. The two flags go to and
 * from the public fill and misc options. The size source is read by GetBubblesValuesAndDefinition
 * and replaced by SetBubbleValues. Every Arrange override and ClearBoundsToExternalSheets lets the
 * base class update its references first, then passes the same call to BubbleSize, so the sizes
 * follow the same cell changes as the rest of the series.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TXlsxChartBubbleSer : TXlsxChartSerBaseWithAxisAndErrBars
    {
        internal bool InvertIfNegative;
        /// <summary>
        /// May be null; every method that touches it checks first.
        /// </summary>
        internal TXlsxChartNumDataSource BubbleSize;
        internal bool Bubble3D;

        #region Constructors and Destructors
        public TXlsxChartBubbleSer()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            TXlsxChartBubbleSer o = (TXlsxChartBubbleSer)other;
            o.InvertIfNegative = InvertIfNegative;
            if (BubbleSize != null) o.BubbleSize = BubbleSize.Clone();
            o.Bubble3D = Bubble3D;
        }

        public TXlsxChartBubbleSer Clone()
        {
            TXlsxChartBubbleSer result = new TXlsxChartBubbleSer();
            CopyTo(result);
            return result;
        }

        public override TXlsxChartSerBase CreateInstance()
        {
            return new TXlsxChartBubbleSer();
        }
        #endregion

        protected override ChartSeriesOptions GetDefaultSeriesOptions()
        {
            // Bubble3D goes in the second argument of the misc options, and
            // SetDefaultSeriesOptions reads it back from MiscOptions.Bubbles3D.
            return ChartSeriesOptions.CreateNoClone(-1, GetFillOptions(SpPr, InvertIfNegative), GetLineOptions(SpPr), null, null, new ChartSeriesMiscOptions(false, Bubble3D, false), false);
        }
        protected override void SetDefaultSeriesOptions(ChartSeriesOptions options)
        {
            base.SetDefaultSeriesOptions(options);
            if (options.FillOptions != null)
            {
                InvertIfNegative = options.FillOptions.InvertNegativeValues;
            }
            if (options.MiscOptions != null)
            {
                Bubble3D = options.MiscOptions.Bubbles3D;
            }
        }

        protected override bool GetSeriesSmooth()
        {
            return false;
        }
        protected override void SetSeriesSmooth(bool value)
        {
        }

        /// <summary>
        /// Returns an empty ChartBubbleSeries when BubbleSize is null; otherwise GetDefinitions and
        /// GetValues each decide on their own which part gets filled.
        /// </summary>
        public override ChartBubbleSeries GetBubblesValuesAndDefinition(ExcelFile xls, TCellList CellList, int SheetIndexBase1, bool GetDefinitions, bool GetValues, TWState WState, bool ShowDataInHiddenRowsAndCols)
        {
            ChartBubbleSeries result = new ChartBubbleSeries();
            if (BubbleSize != null)
            {
                if (GetDefinitions)
                {
                    // A reference source yields its formula text through GetTextDefinition, and a
                    // literal source has no formula, so its definition is null. If NumRefOrLit
                    // itself is null, the definition is not touched.
                    if (BubbleSize.NumRefOrLit != null)
                    {
                        if (BubbleSize.IsNumRef)
                        {
                            result.DataDefinition = GetTextDefinition(BubbleSize.NumRefOrLit.f, CellList, WState);
                        }
                        else result.DataDefinition = null;
                    }
                }

                if (GetValues)
                {
                    string[] dummy;
                    bool isText;
                    bool textIsNumeric = false;
                    // The text values, the text flag and the numeric-text flag are outputs this
                    // caller does not use; only the numbers are kept.
                    result.DataValues = GetValValues(BubbleSize, xls, SheetIndexBase1, false, out dummy, ref textIsNumeric, ShowDataInHiddenRowsAndCols, out isText);
                }
            }
            return result;
        }

        public void SetBubbleValues(ExcelFile xls, int SheetIndexBase1, ChartBubbleSeries bubbleSeries)
        {
            // Replaces BubbleSize outright with whatever GetNumRefOrLit builds from the definition
            // and values.
            BubbleSize = GetNumRefOrLit(xls, SheetIndexBase1, bubbleSeries.DataDefinition, bubbleSeries.DataValues, null);
        }

        internal override void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            base.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
            // The base references are adjusted first, then the bubble sizes with the same
            // arguments.
            if (BubbleSize != null) BubbleSize.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
        }

        internal override void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            base.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            if (BubbleSize != null) BubbleSize.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
        }
        
        internal override void ArrangeRenameTable(string oldName, string newName)
        {
            base.ArrangeRenameTable(oldName, newName);
            if (BubbleSize != null) BubbleSize.ArrangeRenameTable(oldName, newName);
        }

        internal override void ArrangeCopySheet(TSheetInfo SheetInfo)
        {
            base.ArrangeCopySheet(SheetInfo);
            if (BubbleSize != null) BubbleSize.ArrangeCopySheet(SheetInfo);
        }

        internal override void ClearBoundsToExternalSheets()
        {
            base.ClearBoundsToExternalSheets();
            if (BubbleSize != null) BubbleSize.ClearBoundsToExternalSheets();
        }

        internal override void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
        {
            base.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
            if (BubbleSize != null) BubbleSize.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
        }
    }
}
