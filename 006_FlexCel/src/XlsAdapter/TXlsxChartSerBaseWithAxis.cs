/*
 * Maps one chart series between FlexCel's ChartSeries model and the xlsx series objects that hold
 * a title, categories, values, a data-label range, data labels and per-point formats. Copying and
 * every Arrange or ClearBounds call first run the base version, then pass the same arguments to
 * each child that is not null, so formulas in those children follow sheet edits. SetValue builds
 * the children from a ChartSeries, and GetValuesAndDefinition reads them back. Reading evaluates
 * formula references through TChartAIRecord.CalcValues, or rebuilds arrays from literal caches.
 * Per-point options live in DPts, keyed by point index. Series defaults, smoothing and error bars
 * go through hooks that subclasses implement.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;

#pragma warning disable 1591

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Series kinds that have category and value axes derive from this class; each must supply
    /// smoothing and default options.
    /// </summary>
    internal abstract class TXlsxChartSerBaseWithAxis: TXlsxChartSerBase
    {
        #region Tables
        /// <summary>
        /// Category source, either a formula reference or a literal string or number cache;
        /// SourceType says which kind RefOrLit holds.
        /// </summary>
        internal TXlsxChartAxDataSource Cat;
        /// <summary>
        /// Value source; IsNumRef tells whether NumRefOrLit.f (a formula) or NumRefOrLit.NumCache
        /// (literal points) is the data.
        /// </summary>
        internal TXlsxChartNumDataSource Val;
        internal TXlsxChartStrRef DatalabelsRange;
        internal TXlsxChartDLbls DLbls;
        /// <summary>
        /// Per-point overrides; each entry's Idx is the zero-based point it formats.
        /// </summary>
        internal TXlsxChartDPtList DPts;

        #endregion

        protected TXlsxChartSerBaseWithAxis(){}

        /// <summary>
        /// other must be a TXlsxChartSerBaseWithAxis, or the casts throw InvalidCastException. Only
        /// children that are not null here are cloned across, so a null child here leaves other's
        /// matching field untouched rather than clearing it.
        /// </summary>
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            if (Cat != null) ((TXlsxChartSerBaseWithAxis)other).Cat =  Cat.Clone();
            if (Val != null) ((TXlsxChartSerBaseWithAxis)other).Val =  Val.Clone();
            if (DatalabelsRange != null) ((TXlsxChartSerBaseWithAxis)other).DatalabelsRange =  DatalabelsRange.Clone();
            if (DLbls != null) ((TXlsxChartSerBaseWithAxis)other).DLbls =  DLbls.Clone();
            if (DPts != null) ((TXlsxChartSerBaseWithAxis)other).DPts =  DPts.Clone();
        }

        #region Arrange
        /// <summary>
        /// Base fields are adjusted first, then Cat, Val, DatalabelsRange and DLbls, so every
        /// formula in the series shifts by the same inserted rows and columns.
        /// </summary>
        internal override void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            base.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);

            if (Cat != null) Cat.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
            if (Val != null) Val.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
            if (DatalabelsRange != null) DatalabelsRange.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
            if (DLbls != null) DLbls.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
        }

        /// <summary>
        /// Same forwarding order as ArrangeInsertRange, so references inside CellRange move to
        /// NewRow and NewCol.
        /// </summary>
        internal override void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            base.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);

            if (Cat != null) Cat.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            if (Val != null) Val.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            if (DatalabelsRange != null) DatalabelsRange.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            if (DLbls != null) DLbls.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
        }

        /// <summary>
        /// Renames a structured-table reference in every child formula that holds oldName.
        /// </summary>
        internal override void ArrangeRenameTable(string oldName, string newName)
        {
            base.ArrangeRenameTable(oldName, newName);

            if (Cat != null) Cat.ArrangeRenameTable(oldName, newName);
            if (Val != null) Val.ArrangeRenameTable(oldName, newName);
            if (DatalabelsRange != null) DatalabelsRange.ArrangeRenameTable(oldName, newName);
            if (DLbls != null) DLbls.ArrangeRenameTable(oldName, newName);
        }

        /// <summary>
        /// Passes SheetInfo to each child so sheet references can be remapped when the sheet
        /// holding the chart is copied.
        /// </summary>
        internal override void ArrangeCopySheet(TSheetInfo SheetInfo)
        {
            base.ArrangeCopySheet(SheetInfo);

            if (Cat != null) Cat.ArrangeCopySheet(SheetInfo);
            if (Val != null) Val.ArrangeCopySheet(SheetInfo);
            if (DatalabelsRange != null) DatalabelsRange.ArrangeCopySheet(SheetInfo);
            if (DLbls != null) DLbls.ArrangeCopySheet(SheetInfo);
        }

        /// <summary>
        /// Runs on the base fields and then on each child formula, so none of them keeps a link to
        /// another workbook's sheets.
        /// </summary>
        internal override void ClearBoundsToExternalSheets()
        {
            base.ClearBoundsToExternalSheets();

            if (Cat != null) Cat.ClearBoundsToExternalSheets();
            if (Val != null) Val.ClearBoundsToExternalSheets();
            if (DatalabelsRange != null) DatalabelsRange.ClearBoundsToExternalSheets();
            if (DLbls != null) DLbls.ClearBoundsToExternalSheets();
        }

        /// <summary>
        /// Shifts child references by RowOffset and ColOffset when the chart is copied together
        /// with a block of cells.
        /// </summary>
        internal override void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
        {
            base.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);

            if (Cat != null) Cat.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
            if (Val != null) Val.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
            if (DatalabelsRange != null) DatalabelsRange.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
            if (DLbls != null) DLbls.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
        }
        #endregion

        #region Set Values
        /// <summary>
        /// Rebuilds the title, values and categories from value, replacing what was there. DPts and
        /// default options change only when value.Options is set, and Order and Idx change only
        /// when aOrder is zero or more.
        /// </summary>
        public override void SetValue(ExcelFile xls, int SheetIndexBase1, ChartSeries value, int aOrder)
        {
            Tx = null;
            if (value.TitleDefinition != null)
            {
                Tx = new TXlsxChartSerTx();
                // A title whose trimmed text starts with "=" is a formula: " =Sheet1!A1" becomes a
                // string reference. "Sales" is stored as literal text in Tx.V.
                if (value.TitleDefinition.Trim().StartsWith("="))
                {
                    Tx.StrRef = new TXlsxChartStrRef();
                    Tx.StrRef.f = GetFormula(xls, SheetIndexBase1, value.TitleDefinition);
                }
                else
                {
                    Tx.V = value.TitleDefinition;
                }
            }

            // Val is always replaced, because GetNumRefOrLit returns a source even when both
            // definition and values are empty.
            Val = GetNumRefOrLit(xls, SheetIndexBase1, value.DataDefinition, value.DataValues, value.DataFormats);

            Cat = null;
            // A category formula wins over category values. The reference is tagged StrRef, yet it
            // is held in a NumRef object with an empty number cache, and GetCatValues only reads
            // its formula.
            if (!string.IsNullOrEmpty(value.CategoriesDefinition))
            {
                Cat = new TXlsxChartAxDataSource(TAxDataSourceType.StrRef);
                Cat.RefOrLit = new TXlsxChartNumRef();
                ((TXlsxChartNumRef)Cat.RefOrLit).NumCache = new TXlsxChartNumData();
                Cat.RefOrLit.f = GetFormula(xls, SheetIndexBase1, value.CategoriesDefinition);
            }
            else if (value.CategoriesValues != null)
            {
                // When the values are numeric, categories go into a NumLit cache with one point
                // per value, idx 0 to n-1. Otherwise each value is turned into a string and goes
                // into a StrLit cache.
                if (TXlsxChartWriter.ValuesAreNumeric(value.CategoriesValues))
                {
                    Cat = new TXlsxChartAxDataSource(TAxDataSourceType.NumLit);
                    Cat.RefOrLit = new TXlsxChartNumRef();
                    TXlsxChartNumRef nrRef  = (TXlsxChartNumRef)Cat.RefOrLit;
                    nrRef.NumCache = new TXlsxChartNumData();
                    nrRef.NumCache.Pt = new TXlsxChartNumVal[value.CategoriesValues.Length];
                    for (int i = 0; i < value.CategoriesValues.Length; i++)
                    {
                        nrRef.NumCache.Pt[i] = new TXlsxChartNumVal();
                        nrRef.NumCache.Pt[i].idx = i;
                        // Converted with the workbook's 1904 date setting, so a date category gets
                        // the same serial number a cell would.
                        nrRef.NumCache.Pt[i].Value = TExcelTypes.ConvertToAllowedObject(value.CategoriesValues[i], xls.OptionsDates1904);
                        // These formats come from CategoriesFormats and are written to the
                        // category points.
                        if (value.CategoriesFormats != null && value.CategoriesFormats.Length > i)
                        {
                            nrRef.NumCache.Pt[i].FormatCode = value.CategoriesFormats[i];
                        }
                    }
                }
                else if (value.CategoriesValues != null)
                {
                    Cat = new TXlsxChartAxDataSource(TAxDataSourceType.StrLit);
                    Cat.RefOrLit = new TXlsxChartStrRef();
                    TXlsxChartStrRef strRef = (TXlsxChartStrRef)Cat.RefOrLit;
                    strRef.StrCache = new TXlsxChartStrData();
                    strRef.StrCache.Pt = new TXlsxChartStrVal[value.CategoriesValues.Length];
                    for (int i = 0; i < value.CategoriesValues.Length; i++)
                    {
                        strRef.StrCache.Pt[i] = new TXlsxChartStrVal();
                        strRef.StrCache.Pt[i].idx = i;
                        strRef.StrCache.Pt[i].Value = FlxConvert.ToString(value.CategoriesValues[i]);
                    }
                }
            }

            if (value.Options != null)
            {
                SetSeriesOptions(value.Options);
            }

            // Runs the error-bar hook every time, even when both bar arguments are null; the base
            // version does nothing.
            SetErrorBars(xls, SheetIndexBase1, value.HorizontalErrorBars, value.VerticalErrorBars);
            if (aOrder >= 0)
            {
                // Order and Idx get the same value, so a new series is placed and numbered by
                // aOrder.
                Order = aOrder;
                Idx = aOrder;
            }
        }

        /// <summary>
        /// Always returns a source with a NumRef and an empty NumCache. A definition sets the
        /// formula and IsNumRef = true. Otherwise DataValues fill the cache as literal points and
        /// IsNumRef = false. With neither, the cache stays empty.
        /// </summary>
        internal static TXlsxChartNumDataSource GetNumRefOrLit(ExcelFile xls, int SheetIndexBase1, string DataDefinition, object[] DataValues, string[] DataFormats)
        {
            TXlsxChartNumDataSource src = new TXlsxChartNumDataSource();
            src.NumRefOrLit = new TXlsxChartNumRef();
            src.NumRefOrLit.NumCache = new TXlsxChartNumData();
            if (!string.IsNullOrEmpty(DataDefinition))
            {
                src.NumRefOrLit.f = GetFormula(xls, SheetIndexBase1, DataDefinition);
                src.IsNumRef = true;
            }
            else if (DataValues != null)
            {
                src.IsNumRef = false;
                src.NumRefOrLit.NumCache.Pt = new TXlsxChartNumVal[DataValues.Length];
                for (int i = 0; i < DataValues.Length; i++)
                {
                    src.NumRefOrLit.NumCache.Pt[i] = new TXlsxChartNumVal();
                    src.NumRefOrLit.NumCache.Pt[i].idx = i;
                    src.NumRefOrLit.NumCache.Pt[i].Value = TExcelTypes.ConvertToAllowedObject(DataValues[i], xls.OptionsDates1904);
                    // Literal chart values must be numeric, so any converted value that is not a
                    // double is stored as 0.0.
                    if (!(src.NumRefOrLit.NumCache.Pt[i].Value is double)) src.NumRefOrLit.NumCache.Pt[i].Value = 0.0;
                    // Formats are optional and may be shorter than the values; points past the end
                    // of DataFormats keep no FormatCode.
                    if (DataFormats != null && DataFormats.Length > i)
                    {
                        src.NumRefOrLit.NumCache.Pt[i].FormatCode = DataFormats[i];
                    }
                }
            }

            return src;
        }

        /// <summary>
        /// Splits the options list in two. The entry under DefaultOptionsKey styles the whole
        /// series. Every other key becomes one data point whose Idx is that key. Null entries are
        /// skipped.
        /// </summary>
        private void SetSeriesOptions(TSeriesOptionsList Options)
        {
            List<TXlsxChartDPt> points = new List<TXlsxChartDPt>();
            foreach (KeyValuePair<int, ChartSeriesOptions> kvp in Options)
            {
                if (kvp.Value == null) continue;

                if (kvp.Key == TSeriesOptionsList.DefaultOptionsKey)
                {
                    SetDefaultSeriesOptions(kvp.Value);
                }
                else
                {
                    points.Add(new TXlsxChartDPt());
                    TXlsxChartDPt Pt = points[points.Count - 1];
                    Pt.Idx = kvp.Key;
                    // SetFillOptions, SetPtFillOptions and SetLineOptions write into the same
                    // SpPr; EnsureSpPr creates it only once, so fill and border end up side by
                    // side.
                    SetFillOptions(kvp.Value, ref Pt.SpPr);
                    SetPtFillOptions(kvp.Value, Pt);
                    SetLineOptions(kvp.Value, ref Pt.SpPr);
                    SetPieOptions(kvp.Value, Pt);
                    SetMarkerOptions(kvp.Value, ref Pt.Marker);
                    SetMiscOptions(kvp.Value, Pt);
                }
            }

            // DPts is always replaced, even with an empty array when the list held only defaults
            // or nulls, so points set by earlier calls do not survive.
            DPts = new TXlsxChartDPtList();
            DPts.Points = points.ToArray();
        }

        private static void SetPtFillOptions(ChartSeriesOptions so, TXlsxChartDPt Pt)
        {
            if (so.FillOptions != null)
            {
                Pt.InvertIfNegative = so.FillOptions.InvertNegativeValues;
            }
        }

        /// <summary>
        /// Bubble3D is per point, but smoothing is set on the whole series through SetSeriesSmooth.
        /// The last point with MiscOptions, in list order, decides it.
        /// </summary>
        private void SetMiscOptions(ChartSeriesOptions so, TXlsxChartDPt Pt)
        {
            if (so.MiscOptions != null)
            {
                Pt.Bubble3D = so.MiscOptions.Bubbles3D;
                SetSeriesSmooth(so.MiscOptions.SmoothedLines);
            }
        }

        /// <summary>
        /// Any MarkerOptions replaces the marker completely, with a fresh SpPr. Fill and line are
        /// copied only when present.
        /// </summary>
        protected static void SetMarkerOptions(ChartSeriesOptions so, ref TXlsxChartMarker Marker)
        {
            if (so.MarkerOptions != null)
            {
                Marker = new TXlsxChartMarker();
                EnsureSpPr(ref Marker.SpPr);
                if (so.MarkerOptions.Fill != null)
                {
                    // The flag passed with the cloned fill is false only when the fill is a
                    // TNoFill.
                    Marker.SpPr.FShapeFill = new TShapeFill(!(so.MarkerOptions.Fill is TNoFill), so.MarkerOptions.Fill.Clone());
                }

                if (so.MarkerOptions.LineFormat != null && so.MarkerOptions.LineFormat.Line != null)
                {
                    Marker.SpPr.FShapeLine = so.MarkerOptions.LineFormat.Line.Clone();
                }

                Marker.Symbol = so.MarkerOptions.MarkerType;
                // The stored size is half of MarkerSize: 10 is stored as 5, and GetMarkerOptions
                // doubles it back to 10.
                Marker.Size = so.MarkerOptions.MarkerSize / 2;
                Marker.IsAutomaticShape = so.MarkerOptions.AutomaticShape;
            }
        }

        private static void SetPieOptions(ChartSeriesOptions so, TXlsxChartDPt Pt)
        {
            // Only a positive slice distance is written; 0 leaves the point's Explosion at its
            // default, so the slice is not pulled out.
            if (so.PieOptions != null && so.PieOptions.SliceDistance > 0)
            {
                Pt.Explosion = so.PieOptions.SliceDistance;
            }
        }

        private static void SetLineOptions(ChartSeriesOptions so, ref TObjectProperties SpPr)
        {
            if (so.LineOptions != null)
            {
                // SpPr is created even when Line is null, so a point with empty LineOptions still
                // gets its own properties object.
                EnsureSpPr(ref SpPr);
                if (so.LineOptions.Line != null)
                {
                    SpPr.ShapeBorder = so.LineOptions.Line.Clone();
                }
            }
        }

        private static void SetFillOptions(ChartSeriesOptions so, ref TObjectProperties SpPr)
        {
            if (so.FillOptions != null)
            {
                // The inverted fill, used when a negative value is inverted, and the normal fill
                // are each cloned only when set. Cloning keeps the caller's objects out of the
                // stored series.
                EnsureSpPr(ref SpPr);
                if (so.FillOptions.InvertedFill != null)
                {
                    SpPr.FInvertedFill = so.FillOptions.InvertedFill.Clone();
                }
                if (so.FillOptions.Fill != null)
                {
                    SpPr.FShapeFill = so.FillOptions.Fill.Clone();
                }
            }
        }

        /// <summary>
        /// Creates the properties object with its nested shape options only when SpPr is null. An
        /// existing SpPr is kept, so later Set calls add to it instead of wiping earlier settings.
        /// </summary>
        public static void EnsureSpPr(ref TObjectProperties SpPr)
        {
            if (SpPr != null) return;
            SpPr = new TObjectProperties();
            SpPr.ShapeOptions = new TShapeProperties();
            SpPr.ShapeOptions.ShapeOptions = new TShapeOptionList();
        }
        #endregion

        #region Get Values
        /// <summary>
        /// The flags choose what to return: definitions as formula text, values computed from cells
        /// or caches, and per-point options. Order, Idx, ChartOptionsIndex and error bars are
        /// filled in every time.
        /// </summary>
        public override ChartSeries GetValuesAndDefinition(ExcelFile xls, TCellList CellList, int SheetIndexBase1, bool GetDefinitions, bool GetValues, bool GetOptions, double FontScale, TWState WState, bool ShowDataInHiddenRowsAndCols, int ChartOptionsIndex)
        {
            ChartSeries result = new ChartSeries();
            // Starts true and is passed by ref through the title, value and category reads, so
            // each read starts from whatever the previous one left.
            bool MultiCategoriesDown = true;

            if (Tx != null)
            {
                if (GetDefinitions)
                {
                    if (Tx.StrRef != null)
                    {
                        result.TitleDefinition = GetTextDefinition(Tx.StrRef.f, CellList, WState);
                    }
                    else
                    {
                        result.TitleDefinition = Tx.V;
                    }
                }
                if (GetValues)
                {
                    string[] TmpFmt;
                    // A title may span several cells. Each value is formatted with its own format
                    // code, if it has one, and the results are joined with '/': cells "North" and
                    // "East" give "North/East".
                    object[] titlev = GetTitleValue(xls, SheetIndexBase1, true, out TmpFmt, ref MultiCategoriesDown, ShowDataInHiddenRowsAndCols);
                    if (titlev != null && titlev.Length > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < titlev.Length; i++)
                        {
                            if (i > 0) sb.Append('/');
                            string fmt = (TmpFmt != null  && i < TmpFmt.Length)
                                ? TmpFmt[i]
                                : string.Empty;

                            // FormatValue may return a color for the number format; it is not
                            // needed for a title string and is discarded.
                            TUIColor cl = TUIColor.Empty;
                            sb.Append(TFlxNumberFormat.FormatValue(titlev[i], fmt, ref cl, xls, true, "" + 8212));
                        }
                        result.TitleValue = sb.ToString();
                    }
                }
            }

            if (Val != null)
            {
                if (GetDefinitions)
                {
                    if (Val.NumRefOrLit != null)
                    {
                        if (Val.IsNumRef)
                        {
                            result.DataDefinition = GetTextDefinition(Val.NumRefOrLit.f, CellList, WState);
                        }
                        else
                        {
                            // Literal values have no formula to show, so the definition is null
                            // even when points exist.
                            result.DataDefinition = null;
                        }
                    }
                }
                if (GetValues)
                {
                    string[] TmpFmt;
                    bool DataValuesHidden;
                    // Returns either the formula's computed cells or the literal cache rebuilt by
                    // point index; DataValuesHidden reports whether any source cells are hidden.
                    result.DataValues = GetValValues(Val, 
                        xls, 
                        SheetIndexBase1, 
                        true, 
                        out TmpFmt, 
                        ref MultiCategoriesDown, 
                        ShowDataInHiddenRowsAndCols,
                        out DataValuesHidden);
                    result.DataFormats = TmpFmt;
                    result.DataValuesHidden = DataValuesHidden;
                }
            }

            if (Cat != null)
            {
                if (GetDefinitions)
                {
                    if (Cat.RefOrLit != null)
                    {
                        switch (Cat.SourceType)
                        {
                            case TAxDataSourceType.StrRef:
                            case TAxDataSourceType.MultiStrRef:
                            case TAxDataSourceType.NumRef:
                                // Only reference source types have a formula; literal categories
                                // report a null definition.
                                result.CategoriesDefinition = GetTextDefinition(Cat.RefOrLit.f, CellList, WState);
                                break;
                            default:
                                result.CategoriesDefinition = null;
                                break;
                        }
                    }
                }
                if (GetValues)
                {
                    string[] TmpFmt;
                    bool DataValuesHidden;

                    // Saved before the first category read so the second, raw read starts from the
                    // same orientation as the first, even though the first may change
                    // MultiCategoriesDown.
                    bool TmpMultiCategories = MultiCategoriesDown;
                    result.CategoriesValues = (object[])GetCatValues(
                        xls, 
                        SheetIndexBase1, 
                        true, 
                        out TmpFmt,
                        ref MultiCategoriesDown, 
                        ShowDataInHiddenRowsAndCols,
                        out DataValuesHidden,
                        false);
                    result.CategoriesFormats = TmpFmt;

                    string[] TmpFmtMulti;

                    // The second read asks for raw values for the multi-level category array. It
                    // is wrapped using the orientation from the first read, and the formats are
                    // laid out with the opposite flag.
                    result.CategoriesValuesArray = TChartAIRecord.WrapMultiArray(MultiCategoriesDown, GetCatValues(
                        xls,
                        SheetIndexBase1,
                        true,
                        out TmpFmtMulti,
                        ref TmpMultiCategories,
                        ShowDataInHiddenRowsAndCols,
                        out DataValuesHidden,
                        true));

                    result.CategoriesFormatsArray = TChartAIRecord.Make2Dim(!MultiCategoriesDown, result.CategoriesValuesArray, TmpFmtMulti);
                }
            }

            result.ChartOptionsIndex = ChartOptionsIndex;
            // Order (plot position) and Idx (series number) are narrowed to int for the public
            // model.
            result.SeriesIndex = (int)Order;
            result.SeriesNumber = (int)Idx;

            if (GetOptions)
            {
                // Fills the caller's list in place; result.Options must already exist when
                // GetOptions is true.
                GetSeriesOptions(result.Options);
            }

            LoadErrorBars(result, xls, SheetIndexBase1, CellList, WState);
            return result;
        }

        /// <summary>
        /// Hook for subclasses with error bars; the base adds nothing to ResultSeries.
        /// </summary>
        protected virtual void LoadErrorBars(ChartSeries ResultSeries, ExcelFile xls, int SheetIndexBase1, TCellList CellList, TWState WorkbookWState)
        {
        }
        
        protected virtual void SetErrorBars(ExcelFile xls, int SheetIndexBase1, TChartErrorBars HorizontalErrorBars, TChartErrorBars VerticalErrorBars)
        {
        }

        /// <summary>
        /// Writes one entry per stored point whose Idx lies in 0 to MaxNumberOfPoints - 1, then
        /// writes the series defaults under DefaultOptionsKey. Every point gets the same
        /// series-wide smooth flag.
        /// </summary>
        protected void GetSeriesOptions(TSeriesOptionsList Options)
        {
            if (DPts != null)
            {
                foreach (TXlsxChartDPt dPt in DPts.Points)
                {
                    if (dPt == null) continue;
                    if (dPt.Idx < 0 || dPt.Idx >= TSeriesOptionsList.MaxNumberOfPoints) continue;

                    Options[(int)dPt.Idx] = GetOneSeriesOption(GetSeriesSmooth(), (int)dPt.Idx, dPt);
                }
            }

            Options[TSeriesOptionsList.DefaultOptionsKey] = GetDefaultSeriesOptions();
        }

        protected abstract bool GetSeriesSmooth();
        protected abstract void SetSeriesSmooth(bool value);

        protected virtual void SetDefaultSeriesOptions(ChartSeriesOptions options)
        {
            SetFillOptions(options, ref SpPr);
            SetLineOptions(options, ref SpPr);
        }

        protected abstract ChartSeriesOptions GetDefaultSeriesOptions();

        private ChartSeriesOptions GetOneSeriesOption(bool smooth, int PointPos, TXlsxChartDPt dPt)
        {
            // The options built here are not cloned, so they share the fill and line objects
            // stored in dPt.SpPr.
            return ChartSeriesOptions.CreateNoClone(
                PointPos,
                GetFillOptions(dPt.SpPr, dPt.InvertIfNegative),
                GetLineOptions(dPt.SpPr),
                GetPieOptions(dPt.Explosion),
                GetMarkerOptions(dPt.Marker),
                GetMiscOptions(smooth, dPt), false
                ); 
        }

        /// <summary>
        /// No SpPr means the point has no fill override, so null is returned. A missing ShapeFill
        /// inside it is reported as automatic.
        /// </summary>
        protected ChartSeriesFillOptions GetFillOptions(TObjectProperties SpPr, bool InvertIfNegative)
        {
            if (SpPr == null) return null;

            return new ChartSeriesFillOptions(SpPr.ShapeFill, SpPr.InvertedFill, IsAutomatic(SpPr.ShapeFill), InvertIfNegative);
        }

        static bool IsAutomatic(TShapeFill shapeFill)
        {
            return shapeFill == null;
        }

        static bool IsAutomatic(TShapeLine shapeLine)
        {
            return shapeLine == null;
        }

        protected ChartSeriesLineOptions GetLineOptions(TObjectProperties aSpPr)
        {
            if (aSpPr == null)
            {
                return null;
            }

            // The border counts as automatic when ShapeBorder is null.
            return new ChartSeriesLineOptions(aSpPr.ShapeBorder, IsAutomatic(aSpPr.ShapeBorder));
        }

        /// <summary>
        /// Null means no explosion was stored. A stored value outside 0 to 400 becomes 100: 500
        /// gives 100, while 25 stays 25.
        /// </summary>
        protected ChartSeriesPieOptions GetPieOptions(long? Explosion)
        {
            if (!Explosion.HasValue) return null;
            int explosion;

            if (Explosion < 0 || Explosion > 400) explosion = 100;
            else explosion = (int)Explosion;

            return new ChartSeriesPieOptions(explosion);
        }

        protected ChartSeriesMarkerOptions GetMarkerOptions(TXlsxChartMarker Marker)
        {
            if (Marker == null) return null;

            // A marker without SpPr still yields options, with a null line and fill, both reported
            // as automatic.
            TShapeLine shapeLine = Marker.SpPr == null ? null : Marker.SpPr.ShapeBorder;
            TShapeFill shapeFill = Marker.SpPr == null ? null : Marker.SpPr.ShapeFill;
            TFillStyle fillStyle = shapeFill == null ? null : shapeFill.FillStyle;

            // Fill and line count as automatic when the shape or its style is missing. The size is
            // doubled back from the stored half, and a fixed 10 by 10 size goes with the options.
            return new ChartSeriesMarkerOptions(
                new ChartLineOptions(shapeLine), fillStyle, Marker.Symbol, shapeFill == null || shapeFill.FillStyle == null, shapeLine == null || shapeLine.LineStyle == null,
                Marker.Size * 2, new TUISize(10, 10), Marker.IsAutomaticShape);
        }

        private ChartSeriesMiscOptions GetMiscOptions(bool smooth, TXlsxChartDPt dPt)
        {
            // Smoothing comes from the series, and Bubble3D from this point.
            return new ChartSeriesMiscOptions(smooth, dPt.Bubble3D, false);
        }

        #region Frml
        /// <summary>
        /// A title reference is evaluated with AllowSquares true, which gives one value per
        /// referenced cell. A literal title gives a one-item array with no formats.
        /// </summary>
        private object[] GetTitleValue(ExcelFile xls, int SheetIndexBase1, bool GetFormats, out string[] TmpFmt, ref bool MultiCategoriesDown, bool ShowDataInHiddenRowsAndCols)
        {
            TmpFmt = null;
            if (Tx.StrRef != null)
            {
                bool DataValuesHidden;
                return (object[])GetSeriesValues(Tx.StrRef.f, xls, SheetIndexBase1, GetFormats, ref TmpFmt, true, ref MultiCategoriesDown, ShowDataInHiddenRowsAndCols, out DataValuesHidden, false);
            }
            else
            {
                object[] res = new object[1];
                res[0] = Tx.V;
                return res;
            }
        }

        /// <summary>
        /// A null formula yields null, with DataValuesHidden false. Otherwise the formula tokens
        /// are evaluated against the workbook, with SheetIndexBase1 as the sheet the chart lives
        /// on.
        /// </summary>
        private static object GetSeriesValues(TXlsxChartFormulaRecord fmla, ExcelFile xls, int SheetIndexBase1, bool GetFormats, ref string[] Formats, bool AllowSquares, ref bool MultiCategoriesDown, bool ShowDataInHiddenRowsAndCols, out bool DataValuesHidden, bool ReturnRawValues)
        {
            DataValuesHidden = false;
            if (fmla == null) return null;

            return TChartAIRecord.CalcValues(fmla.Tokens,
                xls,
                SheetIndexBase1,
                GetFormats,
                ref Formats,
                AllowSquares,
                ref MultiCategoriesDown,
                ShowDataInHiddenRowsAndCols,
                out DataValuesHidden,
                ReturnRawValues, string.Empty);

        }

        /// <summary>
        /// Static so any value source, not only Val, can be read: a reference is evaluated, and a
        /// literal cache is rebuilt by point index.
        /// </summary>
        protected static object[] GetValValues(TXlsxChartNumDataSource ValSource, ExcelFile xls, int SheetIndexBase1, bool GetFormats, out string[] TmpFmt, ref bool MultiCategoriesDown, bool ShowDataInHiddenRowsAndCols, out bool DataValuesHidden)
        {
            DataValuesHidden = false;
            TmpFmt = null;

            if (ValSource.NumRefOrLit == null) return null;

            if (ValSource.IsNumRef)
            {
                return (object[])GetSeriesValues(ValSource.NumRefOrLit.f, xls, SheetIndexBase1, GetFormats, ref TmpFmt, true, ref MultiCategoriesDown, ShowDataInHiddenRowsAndCols, out DataValuesHidden, false);
            }
            else return DataValues(ValSource.NumRefOrLit.NumCache, GetFormats, out TmpFmt);
        }

        private object GetCatValues(ExcelFile xls, int SheetIndexBase1, bool GetFormats, out string[] TmpFmt, ref bool MultiCategoriesDown, bool ShowDataInHiddenRowsAndCols, out bool DataValuesHidden, bool ReturnRawValues)
        {
            DataValuesHidden = false;
            TmpFmt = null;
            
            if (Cat.RefOrLit == null) return null;

            switch (Cat.SourceType)
            {
                case TAxDataSourceType.StrRef:
                case TAxDataSourceType.MultiStrRef:
                case TAxDataSourceType.NumRef:
                    // References are read with AllowSquares false, unlike titles and values. Only
                    // here does ReturnRawValues take effect.
                    return GetSeriesValues(Cat.RefOrLit.f, xls, SheetIndexBase1, GetFormats, ref TmpFmt, false, ref MultiCategoriesDown, ShowDataInHiddenRowsAndCols, out DataValuesHidden, ReturnRawValues);
                case TAxDataSourceType.StrLit:
                    // StrLit and NumLit sources ignore ReturnRawValues and take their values from
                    // the cache. An unknown source type yields null.
                    return DataValues(((TXlsxChartStrRef)Cat.RefOrLit).StrCache, GetFormats, out TmpFmt);
                case TAxDataSourceType.NumLit:
                    return DataValues(((TXlsxChartNumRef)Cat.RefOrLit).NumCache, GetFormats, out TmpFmt);
            }
            return null;
        }

        /// <summary>
        /// Builds a dense array sized to one past the highest valid idx. Points with idx {0, 3}
        /// give length 4, with slots 1 and 2 null. Points that are null or outside 0 to
        /// MaxNumberOfPoints - 1 are ignored; if none remain, the result is null.
        /// </summary>
        private static object[] DataValues(TXlsxChartNumData numCache, bool GetFormats, out string[] Formats)
        {
            Formats = null;
            if (numCache.Pt == null || numCache.Pt.Length == 0) return null;
            long count = 0;
            foreach (TXlsxChartNumVal pt in numCache.Pt)
            {
                if (pt == null || pt.idx < 0 || pt.idx >= TSeriesOptionsList.MaxNumberOfPoints) continue;
                if (pt.idx + 1 > count) count = pt.idx + 1;
            }
            if (count == 0) return null;

            object[] dataValues = new object[count];
            if (GetFormats) 
            {
                // Every slot gets the cache-wide FormatCode; per-point FormatCode values are not
                // read here.
                Formats = new string[count];
                for (int i = 0; i < count; i++)
                {
                    Formats[i] = numCache.FormatCode;
                }
            }

            // Walks backwards, so when two points share an idx, the one earlier in the cache is
            // written last and wins.
            for (int k = numCache.Pt.Length - 1; k >= 0; k--)
            {
                TXlsxChartNumVal pt = numCache.Pt[k];
                if (pt == null || pt.idx < 0 || pt.idx >= count) continue;
                dataValues[pt.idx] = pt.Value;
            }

            return dataValues;
        }

        /// <summary>
        /// Same sizing and duplicate rules as the numeric overload. String caches carry no formats,
        /// so Formats stays null even when GetFormats is true.
        /// </summary>
        private object[] DataValues(TXlsxChartStrData strCache, bool GetFormats, out string[] Formats)
        {
            Formats = null;
            if (strCache.Pt == null || strCache.Pt.Length == 0) return null;
            long count = 0;
            foreach (TXlsxChartStrVal pt in strCache.Pt)
            {
                if (pt == null || pt.idx < 0 || pt.idx >= TSeriesOptionsList.MaxNumberOfPoints) continue;
                if (pt.idx + 1 > count) count = pt.idx + 1;
            }
            if (count == 0) return null;

            object[] dataValues = new object[count];

            for (int k = strCache.Pt.Length - 1; k >= 0; k--)
            {
                TXlsxChartStrVal pt = strCache.Pt[k];
                if (pt == null || pt.idx < 0 || pt.idx >= count) continue;
                dataValues[pt.idx] = pt.Value;
            }
            return dataValues;
        }

        #endregion

        /// <summary>
        /// Turns the formula tokens into display text using CellList and the workbook state; a null
        /// formula gives an empty string, not null.
        /// </summary>
        public string GetTextDefinition(TXlsxChartFormulaRecord fmla, TCellList CellList, TWState WorkbookWState)
        {
            return fmla == null ? "" : TFormulaConvertInternalToText.AsString(fmla.Tokens, 0, 0, CellList, WorkbookWState);
        }
        #endregion
    }


}
