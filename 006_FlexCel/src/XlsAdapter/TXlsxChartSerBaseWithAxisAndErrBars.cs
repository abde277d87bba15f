/*
 * Adds error bars and a trendline to chart series that already have axis data, and converts error
 * bars between their stored form and public TChartErrorBars objects. LoadErrorBars walks the
 * stored array and fills the horizontal or vertical bars of a ChartSeries, reading the custom plus
 * and minus data through GetCustomDef and GetCustomValues. SetErrorBars goes the other way,
 * rebuilding the array from up to two public objects through GetErrorBar and GetPlusMinus. Private
 * switch methods map the enum values in each direction. The reference-update overrides forward
 * each call after the base class.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal abstract class TXlsxChartSerBaseWithAxisAndErrBars: TXlsxChartSerBaseWithAxis
    {
        /// <summary>
        /// May be null or hold null entries, and every loop here skips them; SetErrorBars stores at
        /// most two, horizontal first.
        /// </summary>
        internal TXlsxChartErrBars[] ErrBars;
        /// <summary>
        /// CopyTo clones the whole trendline, but only its label text, when present, takes part in
        /// the reference updates below.
        /// </summary>
        internal TXlsxChartTrendline Trendline;
        #region Constructors and Destructors
        protected TXlsxChartSerBaseWithAxisAndErrBars()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            // A fresh array of the same length is built so the copy shares no error bar objects,
            // and null slots stay null; when the source has no array, the target's array is left
            // as it was.
            if (ErrBars != null)
            {
                ((TXlsxChartSerBaseWithAxisAndErrBars)other).ErrBars = new TXlsxChartErrBars[ErrBars.Length];
                for (int i = 0; i < ErrBars.Length; i++)
                {
                    if (ErrBars[i] != null) ((TXlsxChartSerBaseWithAxisAndErrBars)other).ErrBars[i] = ErrBars[i].Clone();
                } 
            }
            if (Trendline != null) ((TXlsxChartSerBaseWithAxisAndErrBars)other).Trendline = Trendline.Clone();
        }
        #endregion
      
        #region Error Bars
        protected override void LoadErrorBars(ChartSeries ResultSeries, ExcelFile xls, int SheetIndexBase1, TCellList CellList, TWState WorkbookWState)
        {
            base.LoadErrorBars(ResultSeries, xls, SheetIndexBase1, CellList, WorkbookWState);
            // The base error bars are loaded first; with a null or empty array nothing more is
            // set.
            if (ErrBars == null || ErrBars.Length == 0) return;
            

            // Each entry overwrites the property for its direction, so when two entries share a
            // direction the later one wins: entries y, x, y leave VerticalErrorBars built from the
            // third.
            foreach (TXlsxChartErrBars eb in ErrBars)
            {
                if (eb == null) continue;
                
                // The border is wrapped only when a shape border exists, and its line is cloned so
                // the public object does not share it with the stored series.
                ChartLineOptions shapeBorder = (eb.SpPr == null || eb.SpPr.ShapeBorder == null) ? null: new ChartLineOptions(eb.SpPr.ShapeBorder.Clone());

                // Only x means horizontal; any other direction value is treated as vertical.
                if (eb.ErrDir == TXlsxChartErrDir.x)
                {
                    // NoEndCap is negated because the public object takes the opposite sense,
                    // whether the bar is T-shaped.
                    ResultSeries.HorizontalErrorBars = new TChartErrorBars(TChartErrorBarDirection.Horizontal, GetErrorBarBar(eb.ErrBarType), GetErrorBarType(eb.ErrValType), !eb.NoEndCap, eb.Val, shapeBorder, 
                        GetCustomDef(eb.Plus, CellList, WorkbookWState), GetCustomValues(eb.Plus, xls, SheetIndexBase1),
                        GetCustomDef(eb.Minus, CellList, WorkbookWState), GetCustomValues(eb.Minus, xls, SheetIndexBase1));
                }
                else
                {
                    ResultSeries.VerticalErrorBars = new TChartErrorBars(TChartErrorBarDirection.Vertical, GetErrorBarBar(eb.ErrBarType), GetErrorBarType(eb.ErrValType), !eb.NoEndCap, eb.Val, shapeBorder,
                        GetCustomDef(eb.Plus, CellList, WorkbookWState), GetCustomValues(eb.Plus, xls, SheetIndexBase1),
                        GetCustomDef(eb.Minus, CellList, WorkbookWState), GetCustomValues(eb.Minus, xls, SheetIndexBase1));
                }
            }
        }

        /// <summary>
        /// Replaces any stored error bars: the array is cleared first and stays null when both
        /// arguments are null.
        /// </summary>
        protected override void SetErrorBars(ExcelFile xls, int SheetIndexBase1, TChartErrorBars HorizontalErrorBars, TChartErrorBars VerticalErrorBars)
        {
            base.SetErrorBars(xls, SheetIndexBase1, HorizontalErrorBars, VerticalErrorBars);
            ErrBars = null;

            int nBars;
            // nBars counts the non-null arguments, so the array has no empty slots. Horizontal
            // only or vertical only gives one entry at index 0; both give two, with horizontal at
            // 0 and vertical at 1.
            if (HorizontalErrorBars == null)
            {
                if (VerticalErrorBars == null) return;
                else nBars = 1;
            }
            else
            {
                if (VerticalErrorBars == null) nBars = 1;
                else nBars = 2;
            }

            ErrBars = new TXlsxChartErrBars[nBars];

            int bar = 0;
            if (HorizontalErrorBars != null)
            {
                ErrBars[bar] = GetErrorBar(xls, SheetIndexBase1, HorizontalErrorBars);
                bar++;
            }
            if (VerticalErrorBars != null)
            {
                ErrBars[bar] = GetErrorBar(xls, SheetIndexBase1, VerticalErrorBars);
                bar++;
            }
              }

        /// <summary>
        /// Builds the stored form of one public error bar, the inverse of the mapping in
        /// LoadErrorBars, so that IsTShaped true becomes NoEndCap false.
        /// </summary>
        private TXlsxChartErrBars GetErrorBar(ExcelFile xls, int SheetIndexBase1, TChartErrorBars errorBars)
        {
            TXlsxChartErrBars eb = new TXlsxChartErrBars();
            eb.ErrDir = GetErrorBarDir(errorBars.Direction);
            eb.ErrBarType = GetPublicErrorBarBar(errorBars.BarType);
            eb.ErrValType = GetPublicErrorBarType(errorBars.ErrorType);
            eb.NoEndCap = !errorBars.IsTShaped;
            eb.Val = errorBars.NumValue;
            // SpPr is created only when there is a line to keep, and the line is cloned so later
            // edits to the public object do not reach the series.
            if (errorBars.LineOptions != null && errorBars.LineOptions.Line != null) 
            {
                EnsureSpPr(ref eb.SpPr);
                eb.SpPr.ShapeBorder = errorBars.LineOptions.Line.Clone();
            }

            // Each side becomes null when it has neither a definition nor values.
            eb.Plus = GetPlusMinus(xls, SheetIndexBase1, errorBars.CustomDefPlus, errorBars.CustomValuesPlus);
            eb.Minus = GetPlusMinus(xls, SheetIndexBase1, errorBars.CustomDefMinus, errorBars.CustomValuesMinus);

            return eb;
        }

        private TXlsxChartNumDataSource GetPlusMinus(ExcelFile xls, int SheetIndexBase1, string customDef, object[] customValues)
        {
            // A source is still built when only one of the two is present, for example an empty
            // definition with a non-null value array.
            if (String.IsNullOrEmpty(customDef) && customValues == null) return null;

            return GetNumRefOrLit(xls, SheetIndexBase1, customDef, customValues, null);
        }

        /// <summary>
        /// None has no stored counterpart, so it and any unknown value become StdDev; loading that
        /// back yields StdDev, not None.
        /// </summary>
        private TXlsxChartErrValType GetPublicErrorBarType(TChartErrorBarErrorType errorType)
        {
            switch (errorType)
            {
                case TChartErrorBarErrorType.None: return TXlsxChartErrValType.StdDev;
                case TChartErrorBarErrorType.Percentage: return TXlsxChartErrValType.Percentage;
                case TChartErrorBarErrorType.FixedValue: return TXlsxChartErrValType.FixedVal;
                case TChartErrorBarErrorType.StdDev: return TXlsxChartErrValType.StdDev;
                case TChartErrorBarErrorType.Custom: return TXlsxChartErrValType.Cust;
                case TChartErrorBarErrorType.StdErr: return TXlsxChartErrValType.StdErr;
                default: return TXlsxChartErrValType.StdDev;
            }
        }

        /// <summary>
        /// Unknown bar types become Both, and None maps to None.
        /// </summary>
        private TXlsxChartErrBarType GetPublicErrorBarBar(TChartErrorBarBarType barType)
        {
            switch (barType)
            {
                case TChartErrorBarBarType.None: return TXlsxChartErrBarType.None;
                case TChartErrorBarBarType.Both: return TXlsxChartErrBarType.Both;
                case TChartErrorBarBarType.Plus: return TXlsxChartErrBarType.Plus;
                case TChartErrorBarBarType.Minus: return TXlsxChartErrBarType.Minus;
                default: return TXlsxChartErrBarType.Both;  
            }
        }

        /// <summary>
        /// Horizontal gives x, while vertical and any other direction give y, matching the test in
        /// LoadErrorBars.
        /// </summary>
        private TXlsxChartErrDir GetErrorBarDir(TChartErrorBarDirection direction)
        {
            if (direction == TChartErrorBarDirection.Horizontal) return TXlsxChartErrDir.x;
            return TXlsxChartErrDir.y;
        }

        /// <summary>
        /// Returns null when there is no source or it holds no reference-or-literal data; otherwise
        /// returns the text of its formula through GetTextDefinition.
        /// </summary>
        private string GetCustomDef(TXlsxChartNumDataSource ds, TCellList CellList, TWState WorkbookWState)
        {
            if (ds == null || ds.NumRefOrLit == null) return null;

            return GetTextDefinition(ds.NumRefOrLit.f, CellList, WorkbookWState);
        }
        
        /// <summary>
        /// Returns only the numbers for one custom side, discarding the text outputs. Where the
        /// bubble sizes pass the caller's ShowDataInHiddenRowsAndCols, this always passes false in
        /// that position.
        /// </summary>
        private Object[] GetCustomValues(TXlsxChartNumDataSource ds, ExcelFile xls, int SheetIndexBase1)
        {
            if (ds == null) return null;

            string[] categoryTextValues;
            bool isText;
            bool textIsNumeric = false;
            return GetValValues(ds, xls, SheetIndexBase1, false, out categoryTextValues, ref textIsNumeric, false, out isText);
        }
        
        /// <summary>
        /// Any value other than Both, Minus or Plus becomes public None.
        /// </summary>
        private TChartErrorBarBarType GetErrorBarBar(TXlsxChartErrBarType errBarsErrBarType)
        {
            switch (errBarsErrBarType)
            {
                case TXlsxChartErrBarType.Both: return TChartErrorBarBarType.Both;
                case TXlsxChartErrBarType.Minus: return TChartErrorBarBarType.Minus;
                case TXlsxChartErrBarType.Plus: return TChartErrorBarBarType.Plus;
                default: return TChartErrorBarBarType.None;
            }
        }

        /// <summary>
        /// Any value other than the five listed becomes public None, which GetPublicErrorBarType
        /// writes back as StdDev.
        /// </summary>
        private TChartErrorBarErrorType GetErrorBarType(TXlsxChartErrValType errBarsErrValType)
        {
            switch (errBarsErrValType)
            {
                case TXlsxChartErrValType.Cust: return TChartErrorBarErrorType.Custom;
                case TXlsxChartErrValType.FixedVal: return TChartErrorBarErrorType.FixedValue;
                case TXlsxChartErrValType.Percentage: return TChartErrorBarErrorType.Percentage;
                case TXlsxChartErrValType.StdDev: return TChartErrorBarErrorType.StdDev;
                case TXlsxChartErrValType.StdErr: return TChartErrorBarErrorType.StdErr;
                default: return TChartErrorBarErrorType.None;
            }
        }
        #endregion

        #region Referenced cells
        /// <summary>
        /// Each reference-update override below follows the same order: the base class first, then
        /// every non-null error bar, then the trendline label text.
        /// </summary>
        internal override void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            base.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
            if (ErrBars != null)
            {
                foreach (TXlsxChartErrBars c in ErrBars)
                {
                    if (c != null) c.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
                }
            }
            // Only the trendline's label text is adjusted, and it is skipped when the trendline,
            // its label or the text is null.
            if (Trendline != null && Trendline.TrendlineLbl != null && Trendline.TrendlineLbl.Tx != null) Trendline.TrendlineLbl.Tx.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
        }

        internal override void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            base.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            if (ErrBars != null)
            {
                foreach (TXlsxChartErrBars c in ErrBars)
                {
                    if (c != null) c.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
                }
            }
            if (Trendline != null && Trendline.TrendlineLbl != null && Trendline.TrendlineLbl.Tx != null) Trendline.TrendlineLbl.Tx.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
        }

        internal override void ArrangeRenameTable(string oldName, string newName)
        {
            base.ArrangeRenameTable(oldName, newName);
            if (ErrBars != null)
            {
                foreach (TXlsxChartErrBars c in ErrBars)
                {
                    if (c != null) c.ArrangeRenameTable(oldName, newName);
                }
            }
            if (Trendline != null && Trendline.TrendlineLbl != null && Trendline.TrendlineLbl.Tx != null) Trendline.TrendlineLbl.Tx.ArrangeRenameTable(oldName, newName);
        }

        internal override void ArrangeCopySheet(TSheetInfo SheetInfo)
        {
            base.ArrangeCopySheet(SheetInfo);
            if (ErrBars != null)
            {
                foreach (TXlsxChartErrBars c in ErrBars)
                {
                    if (c != null) c.ArrangeCopySheet(SheetInfo);
                }
            }
            if (Trendline != null && Trendline.TrendlineLbl != null && Trendline.TrendlineLbl.Tx != null) Trendline.TrendlineLbl.Tx.ArrangeCopySheet(SheetInfo);
        }

        /// <summary>
        /// Forwarded in the same order as the Arrange calls above.
        /// </summary>
        internal override void ClearBoundsToExternalSheets()
        {
            base.ClearBoundsToExternalSheets();
            if (ErrBars != null)
            {
                foreach (TXlsxChartErrBars c in ErrBars)
                {
                    if (c != null) c.ClearBoundsToExternalSheets();
                }
            }
            if (Trendline != null && Trendline.TrendlineLbl != null && Trendline.TrendlineLbl.Tx != null) Trendline.TrendlineLbl.Tx.ClearBoundsToExternalSheets();
        }

        /// <summary>
        /// Same forwarding order as above, with the row and column offsets passed on unchanged.
        /// </summary>
        internal override void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
        {
            base.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
            if (ErrBars != null)
            {
                foreach (TXlsxChartErrBars c in ErrBars)
                {
                    if (c != null) c.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
                }
            }
            if (Trendline != null && Trendline.TrendlineLbl != null && Trendline.TrendlineLbl.Tx != null) Trendline.TrendlineLbl.Tx.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
        }
        #endregion
    }
}
