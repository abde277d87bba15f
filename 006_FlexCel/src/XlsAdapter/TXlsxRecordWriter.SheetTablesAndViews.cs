/*
 * Writes one sheet of an XLSX package and the table, query-table, control-property and column/view
 * markup that goes with it. WriteSheet creates the sheet part and its workbook relationship, then
 * opens the root element. It hands the body to WriteActualSheet, which fills a shared control list
 * and a shared note-author list. After the root is closed, WriteRelatedParts uses both lists to
 * emit the dependent parts. Part numbers for tables, query tables and control properties come from
 * counters passed by reference, so numbering continues across sheets. Internal units are converted
 * on the way out: widths in 1/256 of a character, heights divided by 20.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using FlexCel.Core;
using FlexCel.Shapes;

namespace FlexCel.XlsAdapter
{
	#region Internal Classes
	internal partial class TXlsxRecordWriter
	{
        /// <summary>
        /// Order matters: the part and relationship come first, then the sheet document, which must
        /// be closed before WriteRelatedParts opens other parts. The relationship id is "rId" plus
        /// SheetId, so SheetId 3 gives "rId3". The ref counters are shared with other sheets'
        /// writes.
        /// </summary>
        private void WriteSheet(TSheet aSheet, int SheetId, ref int LegDrawingId, ref int LegDrawingIdInRel, ref TPartNameCount PartNameCount, bool[] FormatHasDate)
        {
            // Xlm sheets produce no part and no relationship, and every ref counter is left
            // untouched.
            if (aSheet.SheetType == TSheetType.Xlm) return;
            TSheetRelationship SheetRel = DataStream.GetSheetRelationship(aSheet.SheetType, aSheet.International);

            DataStream.CreatePart(SheetRel.Uri, SheetRel.ContentType);
            // The relationship goes from the workbook part to the sheet part through a relative
            // URI, under the fixed "rId"+SheetId id rather than a generated one.
            DataStream.CreateRelationshipToUriWithUriId(TOpenXmlNamespaces.WorkbookURI.ToString(), TOpenXmlWriter.MakeRelativeUri(TOpenXmlNamespaces.WorkbookURI.ToString(), SheetRel.Uri), TTargetMode.Internal, SheetRel.RelationshipType, "rId" + SheetId.ToString(CultureInfo.InvariantCulture));

            // Computed once and passed both to the sheet body and to WriteRelatedParts, so both
            // work from the same author list.
            TNoteAuthorList AuthorList = aSheet.Notes.GetAuthors();

            // Starts empty, is filled while WriteActualSheet runs, and is read afterwards by
            // WriteRelatedParts, so it must not be recreated between those calls.
            List<TControlSaveInfo> ControlParts = new List<TControlSaveInfo>();
            if (aSheet.SheetType == TSheetType.Worksheet)
            {
                // Worksheets declare the main namespace as default and bind the "r" prefix to the
                // relationship namespace explicitly. Other sheet types use the two-argument
                // overload instead.
                DataStream.WriteStartDocument(SheetRel.StartElement, "http://schemas.openxmlformats.org/spreadsheetml/2006/main", OpenXmlNamespaces.RelationshipNamespace);
                DataStream.WriteAtt("xmlns", null, null, OpenXmlNamespaces.MainNamespace);
                DataStream.WriteAtt("xmlns", "r", null, OpenXmlNamespaces.RelationshipNamespace);
            }
            else
            {
                DataStream.WriteStartDocument(SheetRel.StartElement, true);
            }
            WriteActualSheet(aSheet, SheetId, AuthorList, ControlParts, FormatHasDate, ref LegDrawingIdInRel, ref PartNameCount);
            // Closed before any related part is created, because those parts start their own
            // documents on the same DataStream.
            DataStream.WriteEndDocument();

            WriteRelatedParts(aSheet, SheetId, ref LegDrawingId, SheetRel, AuthorList, ref PartNameCount, ControlParts);

        }

        /// <summary>
        /// Appends SheetId in invariant culture, so SheetId 2 yields a URI ending in
        /// "printerSettings2.bin".
        /// </summary>
        private static string GetPrinterSettingsURI(int SheetId)
        {
            return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings/printerSettings" + SheetId.ToString(CultureInfo.InvariantCulture) + ".bin";
        }

        /// <summary>
        /// For each saved control, entries with stored Parts are copied under the sheet URI as they
        /// are. Entries without Parts get a new ctrlProp part only when they are form controls, and
        /// others with null Parts produce nothing. PendingControlCount is incremented before use,
        /// so the first generated part is ctrlProp1.xml, and it continues from the caller's value.
        /// </summary>
        private void WriteControlParts(TSheet aSheet, TSheetRelationship SheetRel, List<TControlSaveInfo> ControlParts, ref int PendingControlCount)
        {
            foreach (TControlSaveInfo p in ControlParts)
            {
                if (p.Parts == null)
                {
                    if (p.Opt.IsFormControl)
                    {
                        PendingControlCount++;
                        string CtrlPropURI = GetCtrlPropUri(PendingControlCount); if (string.IsNullOrEmpty(CtrlPropURI)) FlxMessages.ThrowException(FlxErr.ErrInternal);
                        DataStream.CreatePart(CtrlPropURI, "application/vnd.ms-excel.controlproperties+xml");
                        // The relationship id is "rId" followed by the whole part URI, e.g.
                        // "rId/xl/ctrlProps/ctrlProp1.xml", so it differs for every numbered
                        // control part.
                        DataStream.CreateRelationshipToUriWithUriId(SheetRel.Uri, CtrlPropURI, TTargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp", "rId" + CtrlPropURI);
                        DataStream.WriteStartDocument("formControlPr", "", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
                        WriteFormControlPr(aSheet, p.Opt);
                        DataStream.WriteEndDocument();
                    }
                }
                else
                {
                    DataStream.WriteAllParts(SheetRel.Uri, p.Parts, true);
                }
            }
        }

        /// <summary>
        /// Invariant-culture number, so a count of 4 gives "/xl/ctrlProps/ctrlProp4.xml".
        /// </summary>
        private static string GetCtrlPropUri(int CtrlPropCount)
        {
            return "/xl/ctrlProps/ctrlProp" + CtrlPropCount.ToString(CultureInfo.InvariantCulture) + ".xml";
        }

        /// <summary>
        /// Builds a comma-separated list of the 1-based positions of true entries, walking from the
        /// last entry to the first. For [true, false, true] it returns "3,1". A null array or one
        /// with no true entry gives "".
        /// </summary>
        private string TextMultiSelection(bool[] v)
        {
            if (v == null) return "";
            StringBuilder sb = new StringBuilder();
            for (int i = v.Length - 1; i >= 0; i--)
            {
                if (v[i])
                {
                    if (sb.Length > 0) sb.Append(",");
                    sb.Append((i + 1).ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// A missing text object counts as not locked.
        /// </summary>
        private bool LockText(TTXO aTXO)
        {
            if (aTXO == null) return false;
            return aTXO.LockText;
        }

        /// <summary>
        /// Any state other than Unchecked or Checked, including unknown values, maps to "Mixed".
        /// </summary>
        private string GetCheckString(TCheckboxState checkboxState)
        {
            switch (checkboxState)
            {
                case TCheckboxState.Unchecked:
                    return "Unchecked";
                case TCheckboxState.Checked:
                    return "Checked";
                default:
                    return "Mixed";
            }
        }

        /// <summary>
        /// Linear search through the params list. With no supported types passed it returns false.
        /// </summary>
        private bool IsSupportedObjectType(TObjectType objType, params TObjectType[] supported)
        {
            for (int i = 0; i < supported.Length; i++)
            {
                if (objType == supported[i]) return true;
            }
            return false;
        }

        /// <summary>
        /// Maps object types to formControlPr objectType names. Any type outside these nine raises
        /// an internal error.
        /// </summary>
        private string GetFormControlObjectType(TObjectType objType)
        {
            switch (objType)
            {
                case TObjectType.Checkbox: return "CheckBox";
                case TObjectType.Radio: return "Radio";
                case TObjectType.GroupBox: return "GBox";
                case TObjectType.Label: return "Label";
                case TObjectType.Button: return "Button";
                case TObjectType.Spinner: return "Spin";
                case TObjectType.ScrollBar: return "Scroll";
                case TObjectType.ComboBox: return "Combo";
                case TObjectType.ListBox: return "List";
                 default: FlxMessages.ThrowException(FlxErr.ErrInternal); return "";
           }
        }

        /// <summary>
        /// Without continuation records the record's own Data array is returned directly. Otherwise
        /// Data and every chained continue record's Data are concatenated in chain order into a new
        /// array.
        /// </summary>
        private byte[] GetPrinterSettings(TPlsRecord PlsRecord)
        {
            if (PlsRecord.ContinueRec == null) return PlsRecord.Data;
            using (MemoryStream aStream = new MemoryStream())
            {
                aStream.Write(PlsRecord.Data, 0, PlsRecord.Data.Length);
                for (TContinueRecord ContRec = PlsRecord.ContinueRec; ContRec != null; ContRec = ContRec.ContinueRec)
                {
                    aStream.Write(ContRec.Data, 0, ContRec.Data.Length);
                }
                return aStream.ToArray();
            }
        }

        /// <summary>
        /// For each table the counter is incremented before building the URI, so the first table of
        /// the package is table1.xml. The part is created before its relationship from the sheet,
        /// and the table document is fully written and closed before any query-table part for it is
        /// started.
        /// </summary>
        private void WriteTablePartDefs(TSheet aSheet, TXlsxTableList XlsxTables, TSheetRelationship SheetRel, ref int TablePartCount, ref int QueryTableCount)
        {
            for (int i = 0; i < XlsxTables.Count; i++)
            {
                TablePartCount++;
                string TableURI = GetTableUri(TablePartCount);
                DataStream.CreatePart(TableURI, "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml");
                DataStream.CreateRelationshipFromUri(SheetRel.Uri, OpenXmlNamespaces.TableRelationshipType);
                WriteTablePartDef(aSheet, XlsxTables[i]);
                // Only tables carrying a query table get a query-table part, and QueryTableCount
                // advances only for those.
                if (XlsxTables[i].QueryTable != null) WriteQueryTablePartsForTable(XlsxTables[i].QueryTable, ref QueryTableCount);
            }
        }

        private static string GetTableUri(int TablePartCount)
        {
            return "/xl/tables/table" + TablePartCount.ToString(CultureInfo.InvariantCulture) + ".xml";
        }

        /// <summary>
        /// The relationship is created before the query part itself while the table part is the
        /// most recently created one. The URI is QueryTableBaseURI plus the incremented count plus
        /// ".xml".
        /// </summary>
        private void WriteQueryTablePartsForTable(TXlsxQueryTable QueryTable, ref int TotalQueryCount)
        {
            TotalQueryCount++;
            string QueryURI = TOpenXmlNamespaces.QueryTableBaseURI + TotalQueryCount.ToString(CultureInfo.InvariantCulture) + ".xml";
            DataStream.CreateRelationshipToUri(QueryURI, TTargetMode.Internal, OpenXmlNamespaces.QueryTableRelationshipType);
            DataStream.CreatePart(QueryURI, "application/vnd.openxmlformats-officedocument.spreadsheetml.queryTable+xml");
            WriteQueryTablePart(QueryTable);
        }


        /// <summary>
        /// Columns are updated against the sheet's cells before the document starts, so the column
        /// data written by WriteTableColumns reflects that update.
        /// </summary>
        private void WriteTablePartDef(TSheet aSheet, TXlsxTable XlsxTable)
        {
            XlsxTable.Columns.UpdateColumns(xls, XlsxTable, null, aSheet.Cells, false);

            DataStream.WriteStartDocument("table", true);
            DataStream.WriteAtt("id", XlsxTable.Id, 0);
            DataStream.WriteAtt("name", XlsxTable.Name);
            DataStream.WriteAtt("displayName", XlsxTable.DisplayName, true);
            DataStream.WriteAtt("comment", XlsxTable.Comment);
            // Header and totals rows must fit inside R1..R2. With R1 = 0 and R2 = 0, one header
            // row plus one totals row gives 0 + 1 + 1 > 0 and throws ErrInvalidTableDef with the
            // table name. With R2 = 5 it passes. The check uses TotalsRowRealCount, while the
            // attribute below uses TotalsRowCount.
            if (XlsxTable.R1 + XlsxTable.TotalsRowRealCount+ XlsxTable.HeaderRowCount > XlsxTable.R2) XlsMessages.ThrowException(XlsErr.ErrInvalidTableDef, XlsxTable.Name);
            DataStream.WriteAttAsRange("ref", XlsxTable.GetRange(), true);
            DataStream.WriteAtt("tableType", GetTableType(XlsxTable.TableType));
            DataStream.WriteAtt("headerRowCount", XlsxTable.HeaderRowCount, 1);
            DataStream.WriteAtt("insertRow", XlsxTable.InsertRow, true);
            DataStream.WriteAtt("insertRowShift", XlsxTable.InsertRowShift, true);
            DataStream.WriteAtt("totalsRowCount", XlsxTable.TotalsRowCount, 0);
            DataStream.WriteAtt("totalsRowShown", XlsxTable.TotalsRowShown, true);
            DataStream.WriteAtt("published", XlsxTable.IsPublished, true);
            DataStream.WriteAtt("headerRowDxfId", XlsxTable.HeaderRowDxfId, -1);
            DataStream.WriteAtt("dataDxfId", XlsxTable.DataDxfId, -1);
            DataStream.WriteAtt("totalsRowDxfId", XlsxTable.TotalsRowDxfId, -1);
            DataStream.WriteAtt("headerRowBorderDxfId", XlsxTable.HeaderRowBorderDxfId, -1);
            DataStream.WriteAtt("tableBorderDxfId", XlsxTable.TableBorderDxfId, -1);
            DataStream.WriteAtt("totalsRowBorderDxfId", XlsxTable.TotalsRowBorderDxfId, -1);
            DataStream.WriteAtt("headerRowCellStyle", XlsxTable.HeaderRowCellStyle);            
            DataStream.WriteAtt("dataCellStyle", XlsxTable.DataCellStyle);            
            DataStream.WriteAtt("totalsRowCellStyle", XlsxTable.TotalsRowCellStyle);            
            DataStream.WriteAtt("connectionId", XlsxTable.ConnectionId, 0);

            // Children follow the SpreadsheetML table sequence: autoFilter, sortState,
            // tableColumns, tableStyleInfo, then the stored extension data.
            if (XlsxTable.AutoFilter!= null) WriteAutoFilter(XlsxTable.AutoFilter);
            if (XlsxTable.SortState != null) WriteSortState(XlsxTable.SortState);
            WriteTableColumns(XlsxTable.Columns, aSheet.Cells);
            if (XlsxTable.StyleInfo != null) WriteTableStyleInfo(XlsxTable.StyleInfo);
            DataStream.WriteFutureStorage(XlsxTable.FutureStorage);
            DataStream.WriteEndDocument();
        }

        /// <summary>
        /// The ref range is written before any filter column, then the optional sort state and
        /// stored extension data close the element.
        /// </summary>
        private void WriteAutoFilter(TXlsxAutoFilter AutoFilter)
        {
            DataStream.WriteStartElement("autoFilter");
            DataStream.WriteAttAsRange("ref", AutoFilter.Ref, true);
            for (int i = 0; i < AutoFilter.FilterColumns.Count; i++)
            {
                WriteFilterColumn(AutoFilter.FilterColumns[i]);
            }
            if (AutoFilter.SortState != null) WriteSortState(AutoFilter.SortState);
            DataStream.WriteFutureStorage(AutoFilter.FutureStorage);
            DataStream.WriteEndElement();
        }

        private void WriteFilterColumn(TXlsxFilterColumn xlsxFilterColumn)
        {
        }

        private void WriteSortState(TXlsxSortState SortState)
        {
            DataStream.WriteStartElement("sortState");
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// The count attribute is the number of columns, and each column is then written in list
        /// order.
        /// </summary>
        private void WriteTableColumns(TXlsxTableColumnList Columns, ICellList CellList)
        {
            DataStream.WriteStartElement("tableColumns", true);
            DataStream.WriteAtt("count", Columns.Count);
            for (int i = 0; i < Columns.Count; i++)
            {
                WriteTableColumn(Columns[i], CellList);
            }
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Attributes come first. Then the optional calculated-column and totals-row formulas, the
        /// XML mapping and the stored extension data follow as child elements.
        /// </summary>
        private void WriteTableColumn(TXlsxTableColumn Column, ICellList CellList)
        {
            DataStream.WriteStartElement("tableColumn", true);
            DataStream.WriteAtt("id", Column.Id, 0);
            DataStream.WriteAtt("uniqueName", Column.UniqueName);
            DataStream.WriteAtt("name", Column.Name);
            DataStream.WriteAtt("totalsRowFunction", GetTotalsRowFunction(Column.TotalsRowFunction));
            DataStream.WriteAtt("totalsRowLabel", Column.TotalsRowLabel);
            DataStream.WriteAtt("queryTableFieldId", Column.QueryTableFieldId, 0);
            DataStream.WriteAtt("headerRowDxfId", Column.HeaderRowDxfId, -1);
            DataStream.WriteAtt("dataDxfId", Column.DataDxfId, -1);
            DataStream.WriteAtt("totalsRowDxfId", Column.TotalsRowDxfId, -1);
            DataStream.WriteAtt("headerRowCellStyle", Column.HeaderRowCellStyle);
            DataStream.WriteAtt("dataCellStyle", Column.DataCellStyle);
            DataStream.WriteAtt("totalsRowCellStyle", Column.TotalsRowCellStyle);
            WriteTableFormula("calculatedColumnFormula", Column.CalculatedColumnFormula, CellList);
            WriteTableFormula("totalsRowFormula", Column.TotalsRowFormula, CellList);
            if (Column.XmlProps != null) WriteTableColumnXmlProp(Column.XmlProps);
            DataStream.WriteFutureStorage(Column.FutureStorage);
            DataStream.WriteEndElement();
        }


        /// <summary>
        /// Null or empty formulas produce no element at all. Otherwise the token list is turned
        /// into formula text with the sheet's cell list and Globals, and written as the element's
        /// text after the array flag.
        /// </summary>
        private void WriteTableFormula(string TagName, TTableTotalFormula Formula, ICellList CellList)
        {
            if (Formula == null) return;
            if (Formula.IsEmpty) return;
            DataStream.WriteStartElement(TagName);
            DataStream.WriteAtt("array", Formula.IsArray, false);
            string str = TFormulaConvertInternalToText.AsString(Formula.Tokens, 0, 0, CellList, Globals, FlxConsts.Max_FormulaStringConstant, false, false, false, false, TWState.Empty);
            DataStream.WriteString(str);
            DataStream.WriteEndElement();
        }

        private void WriteTableColumnXmlProp(TTableColumnXmlProp ColumnXmlProp)
        {
            DataStream.WriteStartElement("xmlColumnPr");
            DataStream.WriteAtt("mapId", ColumnXmlProp.MapId, 0);
            DataStream.WriteAtt("xpath", ColumnXmlProp.XPath);
            DataStream.WriteAtt("denormalized", ColumnXmlProp.Denormalized, false);
            DataStream.WriteAtt("xmlDataType", ColumnXmlProp.XmlDataType);
            DataStream.WriteFutureStorage(ColumnXmlProp.FutureStorage);
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// None and any value outside the listed ones both give an empty string. Variance is
        /// written as "var", not "variance".
        /// </summary>
        private string GetTotalsRowFunction(TTableTotalsRowFunction TotalsRowFunction)
        {
            switch (TotalsRowFunction)
            {
                case TTableTotalsRowFunction.None:
                    return string.Empty;
                case TTableTotalsRowFunction.Sum:
                    return "sum";
                case TTableTotalsRowFunction.Min:
                    return "min";
                case TTableTotalsRowFunction.Max:
                    return "max";
                case TTableTotalsRowFunction.Average:
                    return "average";
                case TTableTotalsRowFunction.Count:
                    return "count";
                case TTableTotalsRowFunction.CountNums:
                    return "countNums";
                case TTableTotalsRowFunction.StdDev:
                    return "stdDev";
                case TTableTotalsRowFunction.Variance:
                    return "var";
                case TTableTotalsRowFunction.Custom:
                    return "custom";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writes the style name and the four show flags as attributes of a single tableStyleInfo
        /// element with no children.
        /// </summary>
        private void WriteTableStyleInfo(TTableStyleInfo StyleInfo)
        {
            DataStream.WriteStartElement("tableStyleInfo");
            DataStream.WriteAtt("name", StyleInfo.Name);
            DataStream.WriteAtt("showFirstColumn", StyleInfo.ShowFirstColumn);
            DataStream.WriteAtt("showLastColumn", StyleInfo.ShowLastColumn);
            DataStream.WriteAtt("showRowStripes", StyleInfo.ShowRowStripes);
            DataStream.WriteAtt("showColumnStripes", StyleInfo.ShowColumnStripes);
            DataStream.WriteEndElement();
        }


        /// <summary>
        /// Worksheet tables reach the final return through break and get an empty string, as does
        /// any unlisted value.
        /// </summary>
        private string GetTableType(TTableType tableType)
        {
            switch (tableType)
            {
                case TTableType.Worksheet:
                    break;
                case TTableType.Xml:
                    return "xml";
                case TTableType.Query:
                    return "queryTable";
            }
            return string.Empty;
        }

        /// <summary>
        /// Header/footer, margins and page setup are written in that order. The margin defaults are
        /// passed as literal strings "0.25", "0.25", "0.75" and "0.75".
        /// </summary>
        public void WriteChartPrintSettings(bool IsChartSheet, TPageSetup PageSetup, int SheetId)
        {
            WriteHeaderFooter(PageSetup);
            WritePageMargins(PageSetup, "0.25", "0.25", "0.75", "0.75");
            WritePageSetup(IsChartSheet, PageSetup, SheetId);
        }

        /// <summary>
        /// Wraps the attributes and children produced by WriteActualSheetPr in a sheetPr element.
        /// </summary>
        private void WriteSheetPr(TSheet aSheet)
        {
            DataStream.WriteStartElement("sheetPr");
            WriteActualSheetPr(aSheet);
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Every attribute is written before the first child element: tabColor, then outlinePr,
        /// then pageSetUpPr. The Sync position is stored 0-based, so Row 0 and Col 0 become "A1".
        /// </summary>
        private void WriteActualSheetPr(TSheet aSheet)
        {
            if (aSheet.SheetGlobals.Sync != null)
            {
                DataStream.WriteAtt("topLeftCell", new TCellAddress(aSheet.SheetGlobals.Sync.Row + 1, aSheet.SheetGlobals.Sync.Col + 1).CellRef);
            }
            DataStream.WriteAtt("syncHorizontal", aSheet.SheetGlobals.WsBool.SyncHoriz, false);
            DataStream.WriteAtt("syncVertical", aSheet.SheetGlobals.WsBool.SyncVert, false);
            DataStream.WriteAtt("transitionEvaluation", aSheet.SheetGlobals.WsBool.AltFormulaEntry, false);
            DataStream.WriteAtt("transitionEntry", aSheet.SheetGlobals.WsBool.AltExprEval, false);
            if (aSheet.SheetExt != null)
            {
                // The published attribute is the inverse of NotPublished.
                DataStream.WriteAtt("published", !aSheet.SheetExt.NotPublished, true);
                DataStream.WriteAtt("conditionalFormatCalculation", aSheet.SheetExt.CondFmtCalc, false);
            }
            // A code name is written only when non-empty, and never for XlsChart sheets.
            if (!string.IsNullOrEmpty(aSheet.CodeName) && aSheet.SheetType != TSheetType.XlsChart) DataStream.WriteAtt("codeName", aSheet.CodeName);
            DataStream.WriteAtt("filterMode", aSheet.SortAndFilter.FilterMode, false);

            // tabColor appears only when sheet extension data exists and its color is not
            // automatic.
            if (aSheet.SheetExt != null && !aSheet.SheetExt.SheetColor.IsAutomatic)
            {
                DataStream.WriteStartElement("tabColor");
                TXlsxColorReaderWriter.WriteColor(xls, DataStream, aSheet.SheetExt.SheetColor, ConvertIndexedColorsToRGB);
                DataStream.WriteEndElement();
            }

            DataStream.WriteStartElement("outlinePr");
            DataStream.WriteAtt("applyStyles", aSheet.SheetGlobals.WsBool.ApplyStyles, false);
            DataStream.WriteAtt("summaryBelow", aSheet.SheetGlobals.WsBool.RowSumsBelow, true);
            DataStream.WriteAtt("summaryRight", aSheet.SheetGlobals.WsBool.ColSumsRight, true);
            DataStream.WriteAtt("showOutlineSymbols", aSheet.SheetGlobals.WsBool.DspGuts, true);
            DataStream.WriteEndElement();

            DataStream.WriteStartElement("pageSetUpPr");
            DataStream.WriteAtt("autoPageBreaks", aSheet.SheetGlobals.WsBool.ShowAutoBreaks, true);
            DataStream.WriteAtt("fitToPage", aSheet.SheetGlobals.WsBool.FitToPage, false);
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Each window is written in array order, with its index passed as the view's position, and
        /// the chart flag is derived once per window from the sheet type.
        /// </summary>
        private void WriteSheetViews(TSheet aSheet)
        {
            DataStream.WriteStartElement("sheetViews");
            for (int i = 0; i < aSheet.Window.Length; i++)
            {
                WriteSheetView(aSheet.SheetType == TSheetType.XlsChart, aSheet.Window[i], i);
            }
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// A null pane writes nothing. The first visible row and column are 0-based and are shifted
        /// by one for the address. activePane is omitted when it resolves to "topLeft", and state
        /// when the split resolves to "none".
        /// </summary>
        private void WritePane(TWindow2Record Window2, TPaneRecord Pane)
        {
            if (Pane == null) return;
            DataStream.WriteStartElement("pane");
            DataStream.WriteAtt("xSplit", Pane.ColSplit, 0);
            DataStream.WriteAtt("ySplit", Pane.RowSplit, 0);
            DataStream.WriteAttAsAddress("topLeftCell", new TCellAddress(Pane.FirstVisibleRow + 1, Pane.FirstVisibleCol + 1));
            string s;
            s = GetPanePos((TPanePosition)Pane.ActivePane); if (s != "topLeft") DataStream.WriteAtt("activePane", s);
            s = GetSplit(Window2); if (s != "none") DataStream.WriteAtt("state", s);
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Frozen-without-split is tested first, so a window with both flags set reports "frozen".
        /// </summary>
        private string GetSplit(TWindow2Record Window2)
        {
            if (Window2.IsFrozenButNoSplit) return "frozen";
            else if (Window2.IsFrozen) return "frozenSplit";
            return "none";
        }

        /// <summary>
        /// Unknown positions and UpperLeft both fall to "topLeft".
        /// </summary>
        private string GetPanePos(TPanePosition PanePos)
        {
            switch (PanePos)
            {
                case TPanePosition.LowerRight:
                    return "bottomRight";
                case TPanePosition.UpperRight:
                    return "topRight";
                case TPanePosition.LowerLeft:
                    return "bottomLeft";
                default:
                    return "topLeft";
            }
        }

        /// <summary>
        /// Nothing is written when there is no selection object or when it holds no ranges for the
        /// given pane. The pane attribute follows the same "topLeft" omission rule as WritePane.
        /// </summary>
        private void WriteSelection(TSheetSelection Selection, TPanePosition PanePosition, TPaneRecord Pane)
        {
            if (Selection == null) return;
            TXlsCellRange[] xlsSel = Selection.GetSelection(PanePosition);
            if (xlsSel == null) return;

            DataStream.WriteStartElement("selection");
            string s = GetPanePos(PanePosition); if (s != "topLeft") DataStream.WriteAtt("pane", s);
            DataStream.WriteAttAsAddress("activeCell", Selection.GetActiveCellBase1(PanePosition));
            DataStream.WriteAtt("activeCellId", Selection.ActiveCellId(PanePosition), 0);
            DataStream.WriteAttAsSeriesOfRanges("sqref", xlsSel, true);
            DataStream.WriteEndElement();
        }


        private void WriteSheetView_ExtLst(TWindow Window)
        {
            DataStream.WriteFutureStorage(Window.FutureStorage);
        }

        /// <summary>
        /// The default column width is raised to at least DefaultDefColWidth before dividing by
        /// 256, so 2048 gives baseColWidth 8. The default row height is clamped between
        /// DefaultDefaultRowHeight and MaxRowHeight and then divided by 20, so 300 gives 15.
        /// </summary>
        private void WriteSheetFormatPr(TSheet aSheet)
        {
            DataStream.WriteStartElement("sheetFormatPr");

            int DefColWidth = aSheet.Columns.DefColWidth;
            if (DefColWidth < TBaseColInfo.DefaultDefColWidth)
            {
                DefColWidth = TBaseColInfo.DefaultDefColWidth;
            }
            if (DefColWidth > FlxConsts.MaxColWidth)
            {
                DefColWidth = FlxConsts.MaxColWidthInChars;
            }
            DataStream.WriteAtt("baseColWidth", DefColWidth / 256.0);
            double DefRowHeight = aSheet.DefRowHeight;
            if (DefRowHeight < FlxConsts.DefaultDefaultRowHeight) DefRowHeight = FlxConsts.DefaultDefaultRowHeight;
            if (DefRowHeight > FlxConsts.MaxRowHeight) DefRowHeight = FlxConsts.MaxRowHeight;
            DataStream.WriteAtt("defaultRowHeight", DefRowHeight / 20.0);

            // FixGuts runs before the outline levels are read, so the values below are the ones it
            // leaves.
            aSheet.FixGuts();

            // Stored levels are written minus one and only when positive: RowLevel 3 gives
            // outlineLevelRow 2, and RowLevel 0 writes nothing.
            if (aSheet.SheetGlobals.Guts.RowLevel > 0)
            {
                DataStream.WriteAtt("outlineLevelRow", aSheet.SheetGlobals.Guts.RowLevel - 1);
            }
            if (aSheet.SheetGlobals.Guts.ColLevel > 0)
            {
                DataStream.WriteAtt("outlineLevelCol", aSheet.SheetGlobals.Guts.ColLevel - 1);
            }

            // Flag bits are tested by mask: any bit in 0x1FF sets thickTop, any in 0x1E00 sets
            // thickBottom, 0x2000 customHeight and 0x4000 zeroHeight.
            int h = aSheet.SheetGlobals.DefRowHeight.Flags;
            DataStream.WriteAtt("thickTop", ((h & 0x1FF) > 0), false);
            DataStream.WriteAtt("thickBottom", ((h & 0x1E00) > 0), false);
            DataStream.WriteAtt("customHeight", ((h & 0x2000) > 0), false);
            DataStream.WriteAtt("zeroHeight", ((h & 0x4000) > 0), false);

            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Column records are 0-based and converted to 1-based min/max. The checked block makes an
        /// overflowing LastCol + 1 throw OverflowException instead of wrapping.
        /// </summary>
        private void WriteCols(TSheet aSheet)
        {
            DataStream.WriteStartElement("cols");

            int DefW = aSheet.Columns.DefColWidth;
            for (int i = 0; i < aSheet.Columns.Count; i++)
            {
                TColInfo ci = aSheet.Columns.ColumnAtPos(i);
                checked
                {
                    WriteOneColumn(DefW, ci, ci.FirstCol + 1, ci.LastCol + 1);
                }
            }
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// The upper bound is clamped to Max_Columns, and a range that then ends before it starts
        /// is skipped entirely. Width uses DefW for default-width columns and ci.Width otherwise.
        /// Either value is divided by 256 and capped at MaxColWidthInCharsExcel2007, so 2560 gives
        /// width 10.
        /// </summary>
        private void WriteOneColumn(int DefW, TColInfo ci, int i, int k)
        {
            if (k > FlxConsts.Max_Columns) k = FlxConsts.Max_Columns;
            if (k < i) return;
            DataStream.WriteStartElement("col");
            DataStream.WriteAtt("min", i);
            DataStream.WriteAtt("max", k);
            int iopt = ci.Options;
            if (ci.IsDefW())
            {
                DataStream.WriteAtt("width", Math.Min((double)FlxConsts.MaxColWidthInCharsExcel2007, DefW / 256.0));
            }
            else
            {
                DataStream.WriteAtt("width", Math.Min((double)FlxConsts.MaxColWidthInCharsExcel2007, ci.Width / 256.0));
            }
            if ((uint)ci.XF > 0) DataStream.WriteAtt("style", ci.XF);
            DataStream.WriteAtt("hidden", ((iopt & TColInfo.coptHidden) != 0), false);
            DataStream.WriteAtt("bestFit", ((iopt & TColInfo.coptBestFit) != 0), false);
            DataStream.WriteAtt("customWidth", ((iopt & TColInfo.coptCustomWidth) != 0), false);
            DataStream.WriteAtt("phonetic", ((iopt & TColInfo.coptPhonetic) != 0), false);
            // outlineLevel is written only for columns with a positive outline level.
            if (ci.GetColOutlineLevel() > 0) DataStream.WriteAtt("outlineLevel", ci.GetColOutlineLevel());
            DataStream.WriteAtt("collapsed", ((iopt & TColInfo.coptCollapsed) != 0), false);
            DataStream.WriteEndElement();
        }
    }

    #endregion
}
