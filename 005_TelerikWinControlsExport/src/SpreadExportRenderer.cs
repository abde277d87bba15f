/*
 * Builds spreadsheet exports through the Telerik document processing model by holding one current
 * format provider, workbook, worksheet, cell selection and style info, which each call reads or
 * replaces. A caller registers a provider for a format, looks it up, then creates or imports a
 * workbook, adds or replaces a worksheet, and repeatedly selects cells to write values, formats,
 * styles, images and hyperlinks before writing the workbook to a stream. Most methods act on
 * whatever sheet or selection was set last, so a selection must exist before any value, format,
 * merge or style call. Row heights and column widths are capped before they are stored, and the
 * WorkbookCreated event lets handlers change the workbook before export.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Telerik.Windows.Documents.Media;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.Pdf;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.TextBased.Csv;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.TextBased.Txt;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.Xls;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Telerik.Windows.Documents.Spreadsheet.Model.Shapes;
using Telerik.Windows.Documents.Spreadsheet.Utilities;

namespace Telerik.WinControls.Export
{
    /// <summary>
    /// Renderer for the Telerik Documents Spread
    /// </summary>
    public class SpreadExportRenderer : ISpreadExportRenderer
    {
        #region Variables
        /// <summary>
        /// Set by GetFormatProvider, or as a side effect of GetFileExtension; ImportWorkbook and
        /// Export need it and branch on its Name.
        /// </summary>
        private IWorkbookFormatProvider formatProvider;
        /// <summary>
        /// Replaced by CreateWorkbook or ImportWorkbook; all sheet operations add to or remove from
        /// this workbook.
        /// </summary>
        private Workbook workbook;
        /// <summary>
        /// The sheet that row, column, cell, image, hyperlink and grouping calls act on, set by
        /// AddWorksheet or ReplaceWorksheet.
        /// </summary>
        private Worksheet worksheet;
        /// <summary>
        /// Target of the value, format, merge and style calls; it stays in place until the next
        /// CreateCellSelection, even after the worksheet changes.
        /// </summary>
        private CellSelection cellSelection;
        /// <summary>
        /// Built from the current selection by CreateCellStyleInfo, so it must be rebuilt after the
        /// selection moves.
        /// </summary>
        private ISpreadExportCellStyleInfo cellStyleInfo;
        #endregion

        #region Methods

        /// <summary>
        /// Registers the workbook format provider.
        /// </summary>
        /// <param name="exportFormat">The export format.</param>
        public virtual void RegisterFormatProvider(SpreadExportFormat exportFormat)
        {
            // Registration must come first, because GetFormatProvider finds providers only by name
            // among the registered ones; a format with no case here registers nothing.
            switch (exportFormat)
            {
                case SpreadExportFormat.Xlsx:
                    WorkbookFormatProvidersManager.RegisterFormatProvider(new XlsxFormatProvider());
                    break;
                case SpreadExportFormat.Pdf:
                    WorkbookFormatProvidersManager.RegisterFormatProvider(new PdfFormatProvider());
                    break;
                case SpreadExportFormat.Csv:
                    WorkbookFormatProvidersManager.RegisterFormatProvider(new CsvFormatProvider());
                    break;
                case SpreadExportFormat.Txt:
                    WorkbookFormatProvidersManager.RegisterFormatProvider(new TxtFormatProvider());
                    break;
                case SpreadExportFormat.Xls:
                    WorkbookFormatProvidersManager.RegisterFormatProvider(new XlsFormatProvider());
                    break;
            }
        }

        /// <summary>
        /// Gets the workbook format provider.
        /// </summary>
        /// <param name="exportFormat">The export format.</param>
        public virtual void GetFormatProvider(SpreadExportFormat exportFormat)
        {
            switch (exportFormat)
            {
                case SpreadExportFormat.Xlsx:
                    this.formatProvider = WorkbookFormatProvidersManager.GetProviderByName(@"XlsxFormatProvider");
                    break;
                case SpreadExportFormat.Pdf:
                    this.formatProvider = WorkbookFormatProvidersManager.GetProviderByName(@"PdfFormatProvider");
                    break;
                case SpreadExportFormat.Csv:
                    // CSV output is set to treat its first row as a header row.
                    this.formatProvider = WorkbookFormatProvidersManager.GetProviderByName(@"CsvFormatProvider");
                    (this.formatProvider as CsvFormatProvider).Settings.HasHeaderRow = true;
                    break;
                case SpreadExportFormat.Txt:
                    this.formatProvider = WorkbookFormatProvidersManager.GetProviderByName(@"TxtFormatProvider");
                    break;
                case SpreadExportFormat.Xls:
                    this.formatProvider = WorkbookFormatProvidersManager.GetProviderByName(@"XlsFormatProvider");
                    break;
            }
        }

        /// <summary>
        /// Imports the workbook.
        /// </summary>
        public virtual void ImportWorkbook(Stream stream)
        {
            // Only the XLS provider gets a copy of the source: the whole stream is read into
            // memory and rewound to position 0 before import, while every other provider reads the
            // caller's stream as it stands.
            if (this.formatProvider.Name == "XlsFormatProvider")
            {
                using (MemoryStream input = new MemoryStream())
                {
                    stream.CopyTo(input);
                    input.Seek(0, SeekOrigin.Begin);
                    this.workbook = this.formatProvider.Import(input);
                    // History is turned off so the many cell edits of an export are not recorded
                    // for undo.
                    this.workbook.History.IsEnabled = false;
                }
                return;
            }
            this.workbook = this.formatProvider.Import(stream);
            this.workbook.History.IsEnabled = false;
        }

        /// <summary>
        /// Exports the specified workbook.
        /// </summary>
        public virtual void Export(Stream stream)
        {
            if (this.formatProvider.Name == "XlsFormatProvider")
            {
                // For XLS the output stream is rewound to its start, so that stream must support
                // seeking; other formats write from its current position.
                stream.Seek(0, SeekOrigin.Begin);
            }
            formatProvider.Export(workbook, stream);
        }

        /// <summary>
        /// Gets the workbook file extension.
        /// </summary>
        /// <param name="exportFormat">The export format.</param>
        public virtual object GetFileExtension(SpreadExportFormat exportFormat)
        {
            // Side effect: this also replaces the current format provider with the one for
            // exportFormat.
            this.GetFormatProvider(exportFormat);
            IEnumerator<string> enumerator = this.formatProvider.SupportedExtensions.GetEnumerator();
            // Only the first extension the provider lists is returned, so a provider listing
            // several yields just one.
            if (enumerator.MoveNext())
            {
                return enumerator.Current.ToString();
            }
            throw new ArgumentException("Format Provider does not support any file extensions.");
        }

        /// <summary>
        /// Creates the workbook.
        /// </summary>
        public virtual void CreateWorkbook()
        {
            this.workbook = new Workbook();
            this.workbook.History.IsEnabled = false;
        }

        /// <summary>
        /// Gets the worksheet.
        /// </summary>
        public virtual object GetWorksheet()
        {
            return this.worksheet;
        }

        /// <summary>
        /// Adds a worksheet.
        /// </summary>
        public virtual void AddWorksheet(string sheetName)
        {
            // The new sheet is added under its default name first, and that name stays when
            // sheetName is null, empty or whitespace.
            worksheet = workbook.Worksheets.Add();
            if (string.IsNullOrWhiteSpace(sheetName))
            {return;}
            string suffixName;
            // A free name is used as given; a taken one gets a numeric suffix one higher than any
            // existing "name_N". Example: with "Orders", "Orders_2" and "Orders_5" present, the
            // new sheet becomes "Orders_6"; with only "Orders" it becomes "Orders_2".
            if (workbook.Worksheets.FirstOrDefault(sh => sh.Name == sheetName) == null)
            {
                suffixName = sheetName;
            }
            else
            {
                string checkname = sheetName + "_";

                var vs = workbook.Worksheets.Where(sh => sh.Name.StartsWith(checkname)).Select(sh=>sh.Name).ToList();
                int num = 2;
                foreach (var sh in vs)
                {
                    // Suffixes that are not integers, such as "Orders_x", are skipped, and num
                    // never drops below 2.
                    if (int.TryParse(sh.Substring(checkname.Length), out int n))
                    {
                        num = Math.Max(num, n + 1);
                    }
                }
                suffixName = checkname + num.ToString();
            }
            worksheet.Name= suffixName;
        }

        /// <summary>
        /// Clear the worksheet if sheet named add the worksheet.
        /// </summary>
        /// <param name="sheetName">Name of the specific worksheet.</param>
        public virtual bool ReplaceWorksheet(string sheetName)
        {
            var isReplaced = false;
            // Without a usable name nothing is replaced; a sheet with the default name is added
            // and false is returned.
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                this.AddWorksheet(sheetName);
                return isReplaced;
            }

            // A missing name gives -1 here, so no sheet is removed and the new sheet is appended
            // below.
            var replaceSheetIndex = workbook.Worksheets.IndexOf(sheetName);
            if (replaceSheetIndex >= 0)
            {
                isReplaced = true;
                this.workbook.Worksheets.RemoveAt(replaceSheetIndex);
            }

            // The new sheet goes back to the old index so sheet order is kept. Example: replacing
            // B in A,B,C removes index 1 to leave A,C, and 1 < 2 inserts the new B at index 1.
            // Replacing C leaves index 2 equal to the count, so the sheet is appended, which is
            // the same last position.
            if (isReplaced && replaceSheetIndex < this.workbook.Worksheets.Count)
            {
                this.worksheet = this.workbook.Worksheets.Insert(replaceSheetIndex);
            }
            else
            {
                this.worksheet = this.workbook.Worksheets.Add();
            }

            this.worksheet.Name = sheetName;

            return isReplaced;
        }

        /// <summary>
        /// Sets the worksheet row height.
        /// </summary>
        public virtual void SetWorksheetRowHeight(int rowIndex, int rowHeight, bool isCustom)
        {
            // The cap is 409 points converted to device-independent units, about 545.3 at 96 per
            // inch, so a requested height of 600 is stored as 545.
            double maxRowHeight = UnitHelper.PointToDip(SpreadConstants.MaxRowHeight);
            if (rowHeight > maxRowHeight)
            {
                rowHeight = (int)maxRowHeight;
            }
            this.worksheet.Rows[rowIndex].SetHeight(new RowHeight(rowHeight, isCustom));
        }

        /// <summary>
        /// Gets the worksheet row height.
        /// </summary>
        public virtual double GetWorksheetRowHeight(int rowIndex)
        {
            // The stored height is returned as a double, without the cap that
            // SetWorksheetRowHeight applies.
            return this.worksheet.Rows[rowIndex].GetHeight().Value.Value;
        }

        /// <summary>
        /// Gets the worksheet column width.
        /// </summary>
        public virtual int GetWorksheetColumnWidth(int columnIndex)
        {
            // The width is cut to a whole number when returned, so a stored 64.7 comes back as 64.
            return (int)this.worksheet.Columns[columnIndex].GetWidth().Value.Value;
        }

        /// <summary>
        /// Sets the worksheet column width.
        /// </summary>
        public virtual void SetWorksheetColumnWidth(int columnIndex, double value, bool isCustom)
        {
            // Widths are capped by the library's SpreadsheetDefaultValues.MaxColumnWidth, not by
            // SpreadConstants.MaxColumnWidth.
            if (value > SpreadsheetDefaultValues.MaxColumnWidth)
            {
                value = SpreadsheetDefaultValues.MaxColumnWidth;
            }
            this.worksheet.Columns[columnIndex].SetWidth(new ColumnWidth(value, isCustom));
        }

        /// <summary>
        /// Gets the cell selection.
        /// </summary>
        public virtual object GetCellSelection()
        {
            return this.cellSelection;
        }

        /// <summary>
        /// Creates the cell selection.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        public virtual void CreateCellSelection(int rowIndex, int columnIndex)
        {
            this.cellSelection = this.worksheet.Cells[rowIndex, columnIndex];
        }

        /// <summary>
        /// Selects the rectangle between the two corner cells, as in a header that spans several
        /// columns before MergeCellSelection.
        /// </summary>
        public virtual void CreateCellSelection(int fromRowIndex, int fromColumnIndex, int toRowIndex, int toColumnIndex)
        {
            this.cellSelection = this.worksheet.Cells[fromRowIndex, fromColumnIndex, toRowIndex, toColumnIndex];
        }

        /// <summary>
        /// Merges the cell selection.
        /// </summary>
        public virtual void MergeCellSelection()
        {
            this.cellSelection.Merge();
        }

        /// <summary>
        /// Gets the cell selection value.
        /// </summary>
        public virtual object GetCellSelectionValue()
        {
            return this.cellSelection.GetValue().Value.RawValue;
        }

        /// <summary>
        /// Sets the cell selection value.
        /// </summary>
        public virtual void SetCellSelectionValue(string text)
        {
            // Only the top-left cell of the first range in the selection is written, even when the
            // selection spans many cells.
            CellRange firstCellRange = this.cellSelection.CellRanges.ElementAtOrDefault(0);
            this.worksheet.Cells[firstCellRange.FromIndex.RowIndex, firstCellRange.FromIndex.ColumnIndex].SetValue(text);
        }

        /// <summary>
        /// Sets the cell selection value.
        /// </summary>
        public virtual void SetCellSelectionValue(DataType dataType, object value)
        {
          
            CellRange firstCellRange = this.cellSelection.CellRanges.ElementAtOrDefault(0);

            // A DateTime value always takes the date path, whatever dataType the caller passed.
            bool isDate = (value is DateTime);

            if (isDate)
            {
                dataType = DataType.Date;
            }
            switch (dataType)
            {
                case DataType.Integer:
                    // The text form of the value is parsed with the current culture and stored as
                    // a number, so Integer columns also accept decimals. When parsing fails the
                    // method leaves the cell untouched instead of falling back to text.
                    double val;
                    if (double.TryParse(Convert.ToString(value), out val))
                    {
                        this.worksheet.Cells[firstCellRange.FromIndex.RowIndex, firstCellRange.FromIndex.ColumnIndex].SetValue(val);
                        return;
                    }
                    break;
                case DataType.Date:
                    DateTime date = DateTime.MinValue;
                    if (isDate)
                    {
                        date = (DateTime)value;
                    }

                    // Non-DateTime values are turned into invariant-culture text and then parsed;
                    // if parsing fails nothing is written.
                    if (isDate || DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out date))
                    {
                        // Dates before 1900 are written as invariant text rather than as dates.
                        // Example: 31 Dec 1899 becomes the string "12/31/1899 00:00:00".
                        if (date.Year < 1900)
                        {
                            this.worksheet.Cells[firstCellRange.FromIndex.RowIndex, firstCellRange.FromIndex.ColumnIndex].SetValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            this.worksheet.Cells[firstCellRange.FromIndex.RowIndex, firstCellRange.FromIndex.ColumnIndex].SetValue(date);
                        }
                        return;
                    }
                    break;
                case DataType.Boolean:
                    bool bVal;
                    // Only the text "true" or "false", in any letter case, parses; values such as
                    // "1" or "yes" leave the cell unchanged.
                    if (bool.TryParse(Convert.ToString(value), out bVal))
                    {
                        this.worksheet.Cells[firstCellRange.FromIndex.RowIndex, firstCellRange.FromIndex.ColumnIndex].SetValue(bVal);
                        return;
                    }
                    break;
                default:
                    // Any other data type is written as the value's ToString text, and a null
                    // value writes nothing.
                    if (this.cellSelection != null && value != null)
                    {
                        this.worksheet.Cells[firstCellRange.FromIndex.RowIndex, firstCellRange.FromIndex.ColumnIndex].SetValue(value.ToString());
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Creates the floating image.
        /// </summary>
        public virtual void CreateFloatingImage(int rowIndex, int columnIndex, int offsetX, int offsetY,
                                                byte[] bytes, string extension, int width, int height,
                                                int rotationAngle)
        {
            // The image is anchored to the given cell with the given offsets from that cell; the
            // bytes and extension are passed straight to ImageSource.
            FloatingImage image = new FloatingImage(worksheet, new CellIndex(rowIndex, columnIndex), offsetX, offsetY);
            image.ImageSource = new ImageSource(bytes, extension);
            image.Width = width;
            image.Height = height;
            image.RotationAngle = rotationAngle;
            worksheet.Images.Add(image);
        }

        /// <summary>
        /// Sets the cell selection format.
        /// </summary>
        public virtual void SetCellSelectionFormat(string formatString)
        {
            CellValueFormat cellValueFormat = new CellValueFormat(formatString);
            if (cellValueFormat == null)
            {
                return;
            }
            // The number format applies to every cell of the selection, unlike the value setters,
            // which write only one cell.
            this.cellSelection.SetFormat(cellValueFormat);
        }

        /// <summary>
        /// Clears the cell selection value.
        /// </summary>
        public virtual void ClearCellSelectionValue()
        {
            this.cellSelection.ClearValue();
        }

        /// <summary>
        /// Gets if a cell is merged.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        public virtual bool GetIsMerged(int rowIndex, int columnIndex)
        {
            CellIndex cellIndex = new CellIndex(rowIndex, columnIndex);
            return this.worksheet.Cells.GetIsMerged(cellIndex);
        }

        /// <summary>
        /// Gets the cell style information.
        /// </summary>
        public virtual ISpreadExportCellStyleInfo GetCellStyleInfo()
        {
            return this.cellStyleInfo;
        }

        /// <summary>
        /// Creates the cell style information.
        /// </summary>
        public virtual void CreateCellStyleInfo()
        {
            // Wraps the current selection and worksheet, so CreateCellSelection must run first or
            // the style targets a stale or null selection.
            this.cellStyleInfo = new CellStyleInfo(this.cellSelection, this.worksheet);
        }

        /// <summary>
        /// Creates the cell style information.
        /// </summary>
        public virtual void CreateCellStyleInfo(Color backColor, Color foreColor, FontFamily fontFamily, double fontSize, bool isBold, bool isItalic, bool underline, ContentAlignment textAlignment, bool textWrap, BorderBoxStyle borderBoxStyle, Color borderColor, Color borderTopColor, Color borderBottomColor, Color borderRightColor, Color borderLeftColor, System.Windows.Forms.Orientation textOrientation = System.Windows.Forms.Orientation.Horizontal)
        {
            // Builds the style from explicit colors, font, alignment, wrapping and border settings
            // for the current selection; only the text orientation has a default, horizontal.
            this.cellStyleInfo = new CellStyleInfo(this.cellSelection, backColor, foreColor, fontFamily, fontSize, isBold, isItalic, underline, textAlignment, textWrap, borderBoxStyle, borderColor, borderTopColor, borderBottomColor, borderRightColor, borderLeftColor, textOrientation);
        }

        /// <summary>
        /// Creates the GridView export data row information.
        /// </summary>
        IGridViewSpreadExportRowInfo ISpreadExportRenderer.CreateGridViewExportDataRowInfo(int currentIndent, List<IGridViewSpreadExportCellInfo> cells, bool exportAsHidden)
        {
            // The overload without a hierarchy level passes level 0, meaning a top-level row.
            return ((ISpreadExportRenderer)this).CreateGridViewExportDataRowInfo(currentIndent, cells, exportAsHidden, 0);
        }

        /// <summary>
        /// Creates the GridView export data row information.
        /// </summary>
        IGridViewSpreadExportRowInfo ISpreadExportRenderer.CreateGridViewExportDataRowInfo(int currentIndent, List<IGridViewSpreadExportCellInfo> cells, bool exportAsHidden, int hierarchyLevel)
        {
            return new GridViewSpreadExportDataRowInfo(currentIndent, cells, exportAsHidden, hierarchyLevel);
        }

        /// <summary>
        /// Creates the GridView export group row information.
        /// </summary>
        IGridViewSpreadExportRowInfo ISpreadExportRenderer.CreateGridViewExportGroupRowInfo(int currentIndent, string content, int colSpan, bool exportAsHidden)
        {
            // As with data rows, omitting the hierarchy level passes 0.
            return ((ISpreadExportRenderer)this).CreateGridViewExportGroupRowInfo(currentIndent, content, colSpan, exportAsHidden, 0);
        }

        /// <summary>
        /// Creates the GridView export group row information.
        /// </summary>
        IGridViewSpreadExportRowInfo ISpreadExportRenderer.CreateGridViewExportGroupRowInfo(int currentIndent, string content, int colSpan, bool exportAsHidden, int hierarchyLevel)
        {
            return new GridViewExportGroupRowInfo(currentIndent, content, colSpan, exportAsHidden, hierarchyLevel);
        }

        /// <summary>
        /// Creates the freeze panes.
        /// </summary>
        public virtual void CreateFreezePanes(int rowsCount, int columnsCount)
        {
            // Freezing acts on the workbook's active worksheet, which need not be the sheet most
            // recently added or replaced through this renderer.
            this.workbook.ActiveWorksheet.ViewState.FreezePanes(rowsCount, columnsCount);
        }

        /// <summary>
        /// Groups the rows.
        /// </summary>
        public virtual void GroupRows(int startRow, int endRow, int level)
        {
            // Sets one outline level for the rows from startRow to endRow, which lets the
            // spreadsheet collapse them as a group.
            this.worksheet.Rows[startRow, endRow].SetOutlineLevel(level);
        }

        /// <summary>
        /// Adds the hyperlink.
        /// </summary>
        /// <param name="link">The link.</param>
        public virtual void AddHyperlink(string link)
        {
            HyperlinkInfo hyperlink;
            // Any text containing "@" becomes a mailto link; everything else is passed as an
            // address with null as the second argument.
            if (link.Contains("@"))
            {
                hyperlink = HyperlinkInfo.CreateMailtoHyperlink(link);
            }
            else
            {
                hyperlink = HyperlinkInfo.CreateHyperlink(link, null);
            }
            // The link covers the first range of the current selection.
            worksheet.Hyperlinks.Add(this.cellSelection.CellRanges.FirstOrDefault(), hyperlink);
            // The "Hyperlink" style is applied only when the workbook defines it; otherwise the
            // cell keeps its current style.
            if (worksheet.Workbook.Styles["Hyperlink"] != null)
            {
                this.cellSelection.SetStyleName("Hyperlink");
            }

        }
        #endregion

        #region Events
        /// <summary>
        /// Connects to an event to allow the user to do work on the workbook before exporting.
        /// </summary>		
        public event WorkbookCreatedEventHandler WorkbookCreated;

        /// <summary>
        /// Creates an instance of the WorkbookCreatedEventArgs class.
        /// </summary>
        /// <param name="e">WorkbookCreatedEventArgs</param>
        protected virtual void OnWorkbookCreated(WorkbookCreatedEventArgs e)
        {
            // With no handlers attached nothing is raised.
            if (this.WorkbookCreated != null)
            {
                WorkbookCreated(this, e);
            }
        }

        /// <summary>
        /// Calls the OnWorkbookCreated method and creates the WorkbookCreatedEventArgs.
        /// </summary>
        public virtual void CallWorkbookCreated()
        {
            // Handlers get the current workbook and can change it before Export writes it out.
            OnWorkbookCreated(new WorkbookCreatedEventArgs(this.workbook));
        }
        #endregion
    }
}
