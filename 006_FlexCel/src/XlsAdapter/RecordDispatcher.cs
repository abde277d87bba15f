/*
 * Routes each parsed BIFF record into the sheet being loaded (ws and its Cells) or into the
 * workbook globals, by storing it on the matching property or collection. The record loader calls
 * one LoadIntoSheet, LoadIntoWorkbook or Load...RecordIntoSheet/Workbook method per record as it
 * reads the stream. Parse state for the current sheet lives in a TLoaderInfo: the last formula and
 * its row, shared formulas, the open custom view, the conditional-format loader, the last
 * hyperlink and the last record id. Many page-setup, filter and page-break handlers write into the
 * open custom view when there is one, and into the sheet otherwise. PushCurrentSheet and
 * PopCurrentSheet switch to a nested sheet with fresh state and then restore the outer sheet and
 * its state.
 */
using System; using FlexCel.Core; using System.Globalization; using System.Collections; using System.Diagnostics; using System.Text; using System.Collections.Generic;
using FlexCel.Core;
namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// This Class calls all the functions needed to load a record. It is separated from TRecordLoader only for clarity,
	/// that class contains all the logic and highest recursive functions, and this one calls the corresponding adapter class to do the rest.
	/// </summary>
	internal class RecordDispatcher
	{
		/// <summary>
		/// ws, Cells and loader should always be used before any object that uses this class is disposed.
		/// </summary>
		[Borrower()]
		TSheet ws;
		/// <summary>
		/// ws, Cells and loader should always be used before any object that uses this class is disposed.
		/// </summary>
		[Borrower()]
		TCellList Cells;

		/// <summary>
		/// ws, Cells and loader should always be used before any object that uses this class is disposed.
		/// </summary>
		[Borrower()]
		readonly TWorkbookGlobals Globals;
		/// <summary>
		/// ws, Cells and loader should always be used before any object that uses this class is disposed.
		/// </summary>
		[Borrower()]
		readonly TBaseRecordLoader RecordLoader;

		/// <summary>
		/// Receives the XF extension list and the XF CRC and count, which are stored here during
		/// loading rather than in the globals.
		/// </summary>
		[Borrower()]
		internal TWorkbookLoader WorkbookLoader;

		/// <summary>
		/// Outer sheets saved by PushCurrentSheet and restored by PopCurrentSheet, in last-in
		/// first-out order.
		/// </summary>
		readonly Stack<TSheet> SheetStack = new Stack<TSheet>();
		/// <summary>
		/// Parse state of the outer sheets, pushed and popped in step with SheetStack so each sheet
		/// gets back its own state.
		/// </summary>
		readonly Stack<TLoaderInfo> LoaderStack = new Stack<TLoaderInfo>();

		/// <summary>
		/// Parse state for the sheet currently in ws. It is replaced with a new instance on every
		/// push, so records of a nested sheet never see the outer sheet's last formula, shared
		/// formulas or open custom view.
		/// </summary>
		TLoaderInfo Loader;

		
		/// <summary>
		/// Starts with an empty TLoaderInfo, so no formula, custom view or conditional-format
		/// loader is pending when the first record arrives.
		/// </summary>
		public RecordDispatcher(TSheet aWs, TCellList aCells, TWorkbookGlobals aGlobals, TBaseRecordLoader aRecordLoader, TWorkbookLoader aWorkbookLoader)
		{
			ws = aWs;
			Cells = aCells;
			Globals = aGlobals;
			RecordLoader = aRecordLoader;
			WorkbookLoader = aWorkbookLoader;
			Loader = new TLoaderInfo();
		}

		public void LoadIntoSheet(THeaderImageRecord rec)
		{
			// The last argument is true only when the current sheet is a chart sheet.
			ws.HeaderImages.LoadFromStream(RecordLoader, ws.FWorkbookGlobals, rec, ws.SheetType == TSheetType.Chart);
		}

		/// <summary>
		/// While a custom view is open (between a TUserSViewBeginRecord and a TUserSViewEndRecord),
		/// the header text goes to that view's setup and the sheet's own page setup is left as it
		/// was.
		/// </summary>
		internal void LoadTPageHeaderRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.HeaderAndFooter.SetAllHeaders(TPageHeaderFooterRecord.Text(Data));
			else ws.PageSetup.HeaderAndFooter.SetAllHeaders(TPageHeaderFooterRecord.Text(Data));
		}

		internal void LoadTPageFooterRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.HeaderAndFooter.SetAllFooters(TPageHeaderFooterRecord.Text(Data));
			else ws.PageSetup.HeaderAndFooter.SetAllFooters(TPageHeaderFooterRecord.Text(Data));
		}

		/// <summary>
		/// Applies only the even-page and first-page headers and footers and the four option flags;
		/// the header and footer set by the plain header and footer records are not overwritten.
		/// </summary>
		internal void LoadTHeaderFooterExtRecordIntoSheet(byte[] Data)
		{
			THeaderAndFooter hf;
			TPageSetup ps;
			THeaderFooterExtRecord.Parse(Data, ws, out hf, out ps);
			// When Parse yields no target page setup, the record is dropped and nothing is
			// changed.
			if (ps == null) return;

			ps.HeaderAndFooter.EvenHeader = hf.EvenHeader;
			ps.HeaderAndFooter.EvenFooter = hf.EvenFooter;
			ps.HeaderAndFooter.FirstHeader = hf.FirstHeader;
			ps.HeaderAndFooter.FirstFooter = hf.FirstFooter;
			ps.HeaderAndFooter.DiffEvenPages = hf.DiffEvenPages;
			ps.HeaderAndFooter.DiffFirstPage = hf.DiffFirstPage;
			ps.HeaderAndFooter.AlignMargins = hf.AlignMargins;
			ps.HeaderAndFooter.ScaleWithDoc = hf.ScaleWithDoc;
		}
		
		internal void LoadIntoWorkbook(THeaderImageGroupRecord rec)
		{
			ExcelFile xls = Globals.Workbook;
			Globals.HeaderImages.LoadFromStream(xls, RecordLoader, rec, true);
		}

		internal void LoadTTemplateRecordIntoWorkbook()
		{
			Globals.IsXltTemplate = true;
		}

		/// <summary>
		/// The cell takes its column and XF from Rcx and goes into the row Rcx.rRow; the loader's
		/// VirtualReader is passed along with it.
		/// </summary>
		internal void LoadCellIntoSheet(TRCX Rcx, TCellRecord rec)
		{
			Cells.AddRecord(new TCell(Rcx.rCol, Rcx.rXF, rec), Rcx.rRow, RecordLoader.VirtualReader);
		}

		internal void LoadMulCellIntoSheet(TRCX Rcx, TMultipleValueRecord rec)
		{
			Cells.AddMultipleCells(rec, Rcx, RecordLoader.VirtualReader);
		}

		/// <summary>
		/// Stores this formula and its row first, so that SHRFMLA, ARRAY, TABLE and STRING records
		/// that come right after it can attach to it.
		/// </summary>
		internal void LoadIntoSheet(TRCX Rcx, TFormulaRecord rec)
		{
			Loader.LastFormula = rec;
			Loader.LastFormulaRow = Rcx.rRow;
			UInt64 Exp;
			TSharedFormula ShrFmla;
			// For a formula that belongs to a shared group whose SHRFMLA has already been read,
			// the shared tokens are merged in at once. If the group is not known yet, the SHRFMLA
			// that follows does the merge instead.
			if (rec.IsExp(out Exp))
			{
				if (Loader.ShrFmlas.TryGetValue(Exp, out ShrFmla))
				{
					rec.MixShared(ShrFmla.Data, rec.FRow, RecordLoader.GridSize);
				}
			}

			// Checks the id in the loader's current record header. A string, boolean or error
			// result record, or an EOF, is loaded here before the cell is added.
			switch (RecordLoader.RecordHeader.Id)
			{
				case (int)TBiffRecordId.StringResult:
				case (int)TBiffRecordId.BoolResult:
				case (int)TBiffRecordId.ErrResult:
					RecordLoader.LoadRecord(true);
					break;
				case (int)TBiffRecordId.EOF:
					RecordLoader.LoadRecord(false);
					break;
			}

			LoadCellIntoSheet(Rcx, rec);
		}

		/// <summary>
		/// A SHRFMLA record has to come right after the formula that starts the group. Without a
		/// prior formula the file is invalid, and a formula that is not part of a shared group
		/// raises ShrFmlaTwice.
		/// </summary>
		internal void LoadTBiff8ShrFmlaRecordIntoSheet(TRCX Rcx, byte[] Data)
		{
			if (Loader.LastFormula == null) XlsMessages.ThrowException(XlsErr.ExcelInvalid);
			UInt64 Exp;
			if (!Loader.LastFormula.IsExp(out Exp)) XlsMessages.ThrowException(XlsErr.ShrFmlaTwice);

			// The word at offset 0 is passed as a separate argument, and the formula data itself
			// starts at offset 2. The key is the one the last formula reported.
			TSharedFormula ShrFmla = new TSharedFormula(RecordLoader.Names, Exp, Data, 2, BitOps.GetWord(Data, 0), ws.FWorkbookGlobals.FunctionCache);

			// Once stored under its key, later formulas of the same group find this entry in
			// ShrFmlas and merge it when they load.
			Loader.ShrFmlas.Add(ShrFmla);
			Loader.LastFormula.MixShared(ShrFmla.Data, Loader.LastFormulaRow, RecordLoader.GridSize);
		}

		internal void LoadIntoSheet(TDrawingRecord rec)
		{
			ws.Drawing.LoadFromStream(RecordLoader, ws.FWorkbookGlobals, rec, ws.SheetType == TSheetType.Chart);
		}

		internal void LoadIntoWorkbook(TDrawingGroupRecord rec)
		{
			ExcelFile xls = Globals.Workbook;
			Globals.DrawingGroup.LoadFromStream(xls, RecordLoader, rec, true);
		}

		/// <summary>
		/// Notes are stored in the sheet's note list with XF 0, not in the cell list.
		/// </summary>
		internal void LoadIntoSheet(TRCX Rcx, TNoteRecord rec)
		{
			ws.Notes.AddRecord(new TCell(Rcx.rCol, 0, rec), Rcx.rRow);
		}

		internal void LoadIntoSheet(TDimensionsRecord rec)
		{
			ws.OriginalDimensions = rec;
		}

		internal void LoadIntoWorkbook(TSSTRecord rec)
		{
			RecordLoader.SST.Load(rec);
		}

		internal void LoadIntoWorkbook(TBoundSheetRecord rec)
		{
			Globals.BoundSheets.AddFromFile(rec);
		}

		internal void LoadIntoWorkbook(TCodeNameRecord rec)
		{
			Globals.CodeNameRecord = rec;
		}

		internal void LoadIntoSheet(TCodeNameRecord rec)
		{
			ws.CodeNameRecord = rec;
		}

		internal void LoadIntoWorkbook(TObProjRecord rec)
		{
			Globals.ObjProj = rec;
		}

		internal void LoadIntoSheet(TSheetExtRecord rec)
		{
			ws.SheetExt = rec;
		}

		internal void LoadIntoSheet(TArrayRecord rec)
		{
			// ARRAY records only attach to a preceding formula; if there is none the file is
			// rejected as invalid.
			if (Loader.LastFormula == null) XlsMessages.ThrowException(XlsErr.ExcelInvalid);
			Loader.LastFormula.ArrayRecord = rec;
		}

		internal void LoadIntoSheet(TRCX Rcx, TStringRecord rec)
		{
			// A STRING record supplies the cached text result of the formula read just before it.
			if (Loader.LastFormula == null) XlsMessages.ThrowException(XlsErr.ExcelInvalid);
			Loader.LastFormula.SetFormulaValue(rec.Value());
		}

		/// <summary>
		/// Records that come while LoadingInterfaceHdr is set are collected with the file
		/// encryption data. All others are kept as future records to be written back unchanged.
		/// </summary>
		internal void LoadBaseRecordIntoWorkbook(TBaseRecord rec)
		{
            //This is to temporarily save xls encryption status on workbook.
			if (Globals.LoadingInterfaceHdr)
			{
				Globals.FileEncryption.InterfaceHdr.Add(rec);
			}
			else
			{
                Globals.FutureRecords.Add(rec);
			}
		}

		internal void LoadIntoWorkbook(TInterfaceHdrRecord rec)
		{
			// The flag is set before storing, so the header record itself goes into the
			// InterfaceHdr list.
			Globals.LoadingInterfaceHdr = true;
			LoadBaseRecordIntoWorkbook(rec);
		}


		internal void LoadIntoWorkbook(TInterfaceEndRecord rec)
		{
			// The end record is stored before the flag is cleared, so it also goes into the
			// InterfaceHdr list; records after it go back to FutureRecords.
			LoadBaseRecordIntoWorkbook(rec);
			Globals.LoadingInterfaceHdr = false;
		}

		internal void LoadIntoWorkbook(TXFRecord rec)
		{
			Globals.Biff8XF.Add(rec);
		}

		internal void LoadIntoWorkbook(TXFExtRecord rec)
		{
			WorkbookLoader.XFExtList.Add(rec);
		}

		internal void LoadIntoWorkbook(TXFCRCRecord rec)
		{
			WorkbookLoader.XFCRC = rec.CRC;
			WorkbookLoader.XFCount = rec.XFCount;
		}

		internal void LoadIntoWorkbook(TThemeRecord rec)
		{
			Globals.ThemeRecord = rec;
		}

		internal void LoadIntoWorkbook(TDXFRecord rec)
		{
			Globals.DXF.Add(rec);
		}

		internal void LoadIntoWorkbook(TTableStyleRecord rec)
		{
			Globals.TableStyles.Add(rec);
		}

		internal void LoadIntoWorkbook(TTableStylesRecord rec)
		{
			Globals.TableStyles.Add(rec);
		}

		internal void LoadIntoWorkbook(TTableStyleElementRecord rec)
		{
			Globals.TableStyles.Add(rec);
		}


		internal void LoadIntoWorkbook(TFontRecord rec)
		{
			Globals.Fonts.Add(rec);
		}

		internal void LoadIntoWorkbook(TFormatRecord rec)
		{
			// Formats are placed with SetBucket instead of a plain Add.
			Globals.Formats.SetBucket(rec);
		}
		
		internal void LoadIntoWorkbook(TPaletteRecord rec)
		{
			Globals.Palette = rec;
		}

		/// <summary>
		/// A chart sheet keeps its own palette. On other sheets the record is kept as an unknown
		/// record when the loader reports several sheets; otherwise it becomes the workbook
		/// palette.
		/// </summary>
		internal void LoadIntoSheet(TPaletteRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.Palette = rec;
			}
			else if (RecordLoader.HasMultipleSheets())
			{
				LoadBaseRecordIntoSheet(rec);
			}
			else ws.FWorkbookGlobals.Palette = rec;

		}
		internal void LoadBaseRecordIntoSheet(TBaseRecord rec)
		{
			ws.FutureRecords.Add(rec);
		}

		internal void LoadIntoWorkbook(TClrtClientRecord rec)
		{
			Globals.ClrtClient = rec;
		}

		/// <summary>
		/// Only chart sheets store this record as a property; on any other sheet it is kept as a
		/// future record.
		/// </summary>
		internal void LoadIntoSheet(TClrtClientRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.ClrtClient = rec;
			}
			else LoadBaseRecordIntoSheet(rec);
		}

		internal void LoadIntoSheet(TFrtInfoRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.FrtInfo = rec;
			}
			else LoadBaseRecordIntoSheet(rec);
		}

		internal void LoadIntoWorkbook(TStyleRecord rec)
		{
			Globals.Styles.Add(rec);
		}


		internal void LoadIntoWorkbook(TStyleExRecord rec)
		{
			Globals.Styles.AddStyleEx(rec);
		}

		/// <summary>
		/// Finishes the conditional formats collected for this sheet, using the workbook formats
		/// and DXF list; nothing happens when no conditional-format record was read.
		/// </summary>
		internal void EndReadingConditionalFormats()
		{
			if (Loader.CurrentCF != null) Loader.CurrentCF.EndAllCondFmt(Globals.Formats, Globals.DXF);
		}



		internal void LoadIntoSheet(TRCX Rcx, TLabelRecord rec)
		{
			// Label text is turned into a plain string and added to the shared string table, and
			// the cell stores the returned SST entry instead of the text.
			TSSTEntry Entry = RecordLoader.SST.AddString(FlxConvert.ToStringWithArrays(rec.GetValue(ws.Cells, ref TWState.Empty)), null);
			Cells.AddRecord(new TCell(Rcx.rCol, Rcx.rXF, Entry), Rcx.rRow, RecordLoader.VirtualReader);
		}

		internal void LoadIntoSheet(TRCX Rcx, TRStringRecord rec)
		{
			// Rich strings keep their formatting by passing the loader's font list to the shared
			// string table.
			TSSTEntry Entry = RecordLoader.SST.AddString((TRichString)rec.GetValue(ws.Cells, ref TWState.Empty), RecordLoader.FontList);
			Cells.AddRecord(new TCell(Rcx.rCol, Rcx.rXF, Entry), Rcx.rRow, RecordLoader.VirtualReader);
		}

		internal void LoadIntoSheet(TRCX Rcx, TRowRecord rec)
		{
			// Row records are ignored when the loader reads through a VirtualReader.
			if (RecordLoader.VirtualReader != null) return;
			ws.Cells.AddRowRecord(Rcx.rRow, rec);
		}

		internal void LoadIntoWorkbook(TNameRecord rec)
		{
			Globals.Names.Add(rec);
		}

		internal void LoadIntoWorkbook(TNameCmtRecord rec)
		{
			Globals.Names.AddComment(rec);
		}

		internal void LoadIntoSheet(TCellMergingRecord rec)
		{
			((TCellMergingRecord)rec).LoadFromStream(rec, ws.MergedCells);
		}

		internal void LoadIntoSheet(TCondFmtRecord rec)
		{
			// The conditional-format loader is created on the first CONDFMT or CFEX record of the
			// sheet and reused for the rest of it.
			if (Loader.CurrentCF == null) Loader.CurrentCF = new TXlsConditionalFormatLoader(ws.XlsxConditionalFormats, Globals);
			Loader.CurrentCF.StartNewCondFmt(rec);
		}

		internal void LoadIntoSheet(TCFRecord rec, TNameRecordList Names, TFunctionCache FunctionCache, TFormatRecordList FormatList)
		{
			// A CF record must follow a CONDFMT record of the same sheet; with no loader yet the
			// file is invalid.
			if (Loader.CurrentCF == null) XlsMessages.ThrowException(XlsErr.ExcelInvalid);
			Loader.CurrentCF.AddCF(rec, Names, FunctionCache, FormatList); 
		}

		internal void LoadIntoSheet(TCF12Record rec, TNameRecordList Names, TFunctionCache FunctionCache, TFormatRecordList FormatList)
		{
			if (Loader.CurrentCF == null) XlsMessages.ThrowException(XlsErr.ExcelInvalid);
			Loader.CurrentCF.AddCF12(rec, Names, FunctionCache, FormatList); 
		}

		internal void LoadIntoSheet(TCFExRecord rec, TFormatRecordList FormatList)
		{
			// A CFEX record can be the first conditional-format record, so it may also create the
			// loader.
			if (Loader.CurrentCF == null) Loader.CurrentCF = new TXlsConditionalFormatLoader(ws.XlsxConditionalFormats, Globals);
			Loader.CurrentCF.AddCFEx(rec, true, FormatList);
		}

		internal void LoadIntoSheet(TDValRecord rec)
		{
			ws.DataValidation.LoadDVal(rec);
		}

		internal void LoadIntoSheet(TDVRecord rec)
		{
			// Add returns the index of the new empty validation, which is then filled from this
			// record.
			ws.DataValidation[ws.DataValidation.Add(new TDataValidation())].LoadFromStream(RecordLoader, rec);
		}

		internal void LoadIntoSheet(THLinkRecord rec)
		{
			// Remembered so that a screen-tip record that follows can be attached to this
			// hyperlink.
			Loader.LastHLink = rec;
			ws.HLinks.Add(rec);
		}

		internal void LoadTPrintGridLinesRecordIntoSheet(byte[] Data)
		{
			ws.SheetGlobals.PrintGridLines = TBoolRecord.Value(Data);
		}
		internal void LoadTLeftMarginRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.LeftMargin = TDoubleRecord.Value(Data);
			else ws.PageSetup.LeftMargin = TDoubleRecord.Value(Data);
		}

		internal void LoadTRightMarginRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.RightMargin = TDoubleRecord.Value(Data);
			else ws.PageSetup.RightMargin = TDoubleRecord.Value(Data);
		}

		internal void LoadTTopMarginRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.TopMargin = TDoubleRecord.Value(Data);
			else ws.PageSetup.TopMargin = TDoubleRecord.Value(Data);
		}

		internal void LoadTBottomMarginRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.BottomMargin = TDoubleRecord.Value(Data);
			else ws.PageSetup.BottomMargin = TDoubleRecord.Value(Data);
		}

		internal void LoadIntoSheet(TSetupRecord rec)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.Setup = rec;
			else ws.PageSetup.Setup = rec;
		}

		internal void LoadIntoSheet(TPlsRecord rec)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.Pls = rec;
			else ws.PageSetup.Pls = rec;
		}

		internal void LoadTPrintHeadersRecordIntoSheet(byte[] Data)
		{
			ws.SheetGlobals.PrintHeaders = TBoolRecord.Value(Data);
		}

		internal void LoadTVCenterRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.VCenter = TBoolRecord.Value(Data);
			else ws.PageSetup.VCenter = TBoolRecord.Value(Data);
		}

		internal void LoadTHCenterRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.HCenter = TBoolRecord.Value(Data);
			else ws.PageSetup.HCenter = TBoolRecord.Value(Data);
		}

		internal void LoadTWsBoolRecordIntoSheet(byte[] Data)
		{
			TWsBool wsBool = TWsBoolRecord.GetData(Data);
			ws.SheetGlobals.WsBool = wsBool;
			// For dialog sheets the columns are set to allow the standard width and marked as
			// dialog columns.
			if (wsBool.Dialog)
			{
				ws.Columns.AllowStandardWidth = true;
				ws.Columns.IsDialog = true;
			}
		}

		internal void LoadTAutoFilterInfoRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.AutoFilter.AutoFilterInfo = TWordRecord.Value(Data);
			else ws.SortAndFilter.AutoFilter.AutoFilterInfo = TWordRecord.Value(Data);
		}

		internal void LoadIntoSheet(TAutoFilterRecord rec)
		{
			if (Loader.CustomView != null) Loader.CustomView.AutoFilter.Filters.Add(rec);
			else ws.SortAndFilter.AutoFilter.Filters.Add(rec);
		}

		internal void LoadIntoSheet(TAutoFilter12Record rec)
		{
			// A sheet autofilter goes to the autofilter of the custom view the record names; when
			// that lookup returns null the record is dropped. Other autofilter records are kept in
			// Feat11.
			if (rec.IsSheetAutoFilter)
			{
				TAutoFilter aFilter = ws.GetCustomViewAutoFilter(rec.CustomView);
				if (aFilter == null) return;
				aFilter.Filters.Add(rec);
			}
			else
			{
				ws.Feat11.Add(rec);
			}
		}

		internal void LoadIntoWorkbook(TSupBookRecord rec)
		{
			Globals.References.AddSupBook(rec);
		}

		internal void LoadIntoWorkbook(TExternSheetRecord rec)
		{
			Globals.References.AddExternRef(rec);
		}

		internal void LoadIntoWorkbook(TExternNameRecord rec)
		{
			Globals.References.AddExternName(rec);
		}

		internal void LoadIntoWorkbook(TCountryRecord rec)
		{
			Globals.Country = rec;
		}

		internal void LoadIntoWorkbook(TCodePageRecord rec)
		{
			Globals.CodePage = rec;
		}

		internal void LoadIntoWorkbook(TExcel9FileRecord rec)
		{
			Globals.Excel9File = rec;
		}
		
		internal void LoadIntoWorkbook(TObNoMacrosRecord rec)
		{
			Globals.ObNoMacros = rec;
		}
		
		internal void LoadIntoWorkbook(TOleObjectSizeRecord rec)
		{
			Globals.OleObjectSize = rec;
		}

		internal void LoadIntoWorkbook(TWindow1Record rec)
		{
			// The window array grows by one for each TWindow1Record, and the new record fills the
			// last slot.
			Globals.AddNewWindow1();
			Globals.Window1[Globals.Window1.Length - 1] = rec; //Always loads into the last one as the number of sheets increases as we read the workbook.
		}

		internal void LoadIntoSheet(TWindow1Record rec)
		{
			// At sheet level a TWindow1Record is added to the workbook windows only when the
			// loader reports several sheets; otherwise it is ignored.
			if (RecordLoader.HasMultipleSheets())
			{
				Globals.AddNewWindow1();
				Globals.Window1[Globals.Window1.Length - 1] = rec; //Always loads into the last one as the number of sheets increases as we read the workbook.
			}
		}
		internal void LoadIntoSheet(TWindow2Record rec)
		{
			// A new window starts when there is none yet or when window 0 already has its Window2.
			// For example, the first Window2 creates Window[0]; the second finds Window[0].Window2
			// set and creates Window[1].
			if (ws.Window == null || ws.Window[0].Window2 != null)
			{
				ws.AddNewWindow();
			}
			ws.Window[ws.Window.Length - 1].Window2 = rec;
			rec.InChart = ws is TFlxChart;
		}

		internal void LoadIntoSheet(TPaneRecord rec)
		{
			// Pane, SCL, PLV and selection records go to LastWindow, so they have to come after
			// the Window2 record of their window.
			ws.LastWindow.Pane = rec;
		}

		internal void LoadIntoSheet(TBiff8SelectionRecord rec)
		{
			if (Loader.CustomView != null) Loader.CustomView.Selection.AddBiff8Record(rec);
			else ws.LastWindow.Selection.AddBiff8Record(rec);
		}

		internal void LoadIntoSheet(TSCLRecord rec)
		{
			ws.LastWindow.Scl = rec;
		}

		internal void LoadIntoSheet(TGutsRecord rec)
		{
			ws.SheetGlobals.Guts = rec;
		}

		/// <summary>
		/// Pivot view records, and pivot-related records seen on non-chart sheets, all go to the
		/// sheet's pivot item list.
		/// </summary>
		internal void LoadPVIntoSheet(TPivotTableRecord rec)
		{
			ws.PivotView.PivotItems.Add(rec);
		}

		internal void LoadIntoWorkbook(TPivotCacheRecord rec)
		{
            Globals.PivotCache.Add(rec);
		}

		internal void LoadIntoWorkbook(TPivotSheetRecord rec)
		{
            Globals.PivotCache.Add(rec);
		}

		internal void LoadIntoSheet(TSxViewLinkRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.ViewLink = rec;
			}
			else LoadPVIntoSheet(rec);
		}

		internal void LoadIntoSheet(TPivotChartBitsRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.PivotChartBits = rec;
			}
			else LoadPVIntoSheet(rec);
		}

		internal void LoadIntoSheet(TChartSBaseRefRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.SBaseRef = rec;
			}
			else LoadPVIntoSheet(rec);
		}

		internal void LoadTInternationalRecordIntoSheet(Byte[] Data)
		{
			ws.International = true;
		}
        
		internal void LoadIntoSheet(TBiff8HPageBreakRecord rec)
		{
			if (Loader.CustomView != null) Loader.CustomView.HPageBreaks.AddRecord(rec);
			else ws.SheetGlobals.HPageBreaks.AddRecord(rec);
		}

		internal void LoadIntoSheet(TBiff8VPageBreakRecord rec)
		{
			if (Loader.CustomView != null) Loader.CustomView.VPageBreaks.AddBiff8Record(rec);
			else ws.SheetGlobals.VPageBreaks.AddBiff8Record(rec);
		}

		internal void LoadIntoSheet(TColInfoRecord rec)
		{
			ws.Columns.AddBiff8Record(rec);
		}

		internal void LoadTDefColWidthRecordIntoSheet(Byte[] Data)
		{
			ws.Columns.DefColWidthChars = TWordRecord.Value(Data);
		}

		internal void LoadTStandardWidthRecordIntoSheet(Byte[] Data)
		{
			ws.Columns.DefColWidthChars256 = TWordRecord.Value(Data);
		}


		internal void LoadIntoSheet(TDefaultRowHeightRecord rec)
		{
			ws.SheetGlobals.DefRowHeight = rec;
		}


		internal void LoadIntoWorkbook(TDocRouteRecord rec)
		{
			Globals.DocRoute.Add(rec);
		}

		internal void LoadIntoWorkbook(TRecipNameRecord rec)
		{
			Globals.DocRoute.Add(rec);
		}

		internal void LoadIntoWorkbook(TUserBViewRecord rec)
		{
			Globals.UserBView.Add(rec);
		}


		/// <summary>
		/// From here until the matching end record, page setup, selection, page break and
		/// autofilter records are sent to this custom view.
		/// </summary>
		internal void LoadIntoSheet(TUserSViewBeginRecord rec)
		{
			TCustomView cv = ws.CustomViews.Add(rec);
		
			Loader.CustomView = cv;
		}

		internal void LoadIntoSheet(TUserSViewEndRecord rec)
		{
			// Closes the custom view; later records go to the sheet again.
			Loader.CustomView = null;
		}

		internal void LoadTUnitsRecordIntoSheet(byte[] Data)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.Units = TWordRecord.Value(Data);
			}
		}

		internal void LoadIntoSheet(TCrtMlFrtRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			if (fch != null)
			{
				fch.CrtMlFrt.Add(rec);
			}
			else LoadBaseRecordIntoSheet(rec);
		}

		internal void LoadIntoSheet(TCrtLayout12Record rec)
		{
			LoadBaseRecordIntoSheet(rec);
		}

		internal void LoadIntoSheet(TProtectRecord rec)
		{
			ws.SheetProtection.Protect = rec;
		}

		internal void LoadIntoWorkbook(TProtectRecord rec)
		{
			Globals.WorkbookProtection.Protect = rec;
		}

		internal void LoadIntoWorkbook(TWindowProtectRecord rec)
		{
			Globals.WorkbookProtection.WindowProtect = rec;
		}

		internal void LoadIntoSheet(TObjProtectRecord rec)
		{
			// These protection handlers do nothing when no sheet is current.
			if (ws == null) return;
			ws.SheetProtection.ObjProtect = rec;
		}

		internal void LoadIntoSheet(TScenProtectRecord rec)
		{
			if (ws == null) return;
			ws.SheetProtection.ScenProtect = rec;
		}

		internal void LoadIntoWorkbook(TPasswordRecord rec)
		{
			Globals.WorkbookProtection.Password = rec;
		}

		internal void LoadIntoSheet(TPasswordRecord rec)
		{
			if (ws == null) return;
			ws.SheetProtection.Password = rec;
		}

		internal void LoadFeatIntoSheet(TBaseRecord rec)
		{
			// A sheet-protection feature record sets the sheet protection; any other feature
			// record goes to the feature list.
			TSheetProtectRecord sp = rec as TSheetProtectRecord;
			if (sp != null) ws.SheetProtection.SheetProtect = sp;
			else ws.Feat.Add(rec);
		}


		internal void LoadFeatIntoWorkbook(TBaseRecord rec)
		{
			Globals.FeatHdr.Add(rec);
		}

		internal void LoadIntoWorkbook(TWriteProtRecord rec)
		{
			Globals.FileEncryption.WriteProt = rec;
		}

		internal void LoadIntoWorkbook(TWriteAccessRecord rec)
		{
			Globals.FileEncryption.WriteAccess = rec;
		}

		internal void LoadIntoSheet(TWriteAccessRecord rec)
		{
			// A sheet-level write-access record is stored in the workbook's file encryption data,
			// the same place the workbook-level one uses.
			ws.FWorkbookGlobals.FileEncryption.WriteAccess = rec;
		}

		internal void LoadIntoWorkbook(TFileSharingRecord rec)
		{
			Globals.FileEncryption.FileSharing = rec;
		}

		internal void LoadIntoWorkbook(TProt4RevRecord rec)
		{
			Globals.WorkbookProtection.Prot4Rev = rec;
		}

		internal void LoadIntoWorkbook(TProt4RevPassRecord rec)
		{
			Globals.WorkbookProtection.Prot4RevPass = rec;
		}



		internal void LoadTHideObjRecordIntoWorkbook(byte[] Data)
		{
			Globals.HideObj = (THideObjects)TWordRecord.Value(Data);
		}
		
		internal void LoadT1904RecordIntoWorkbook(byte[] Data)
		{
			Globals.Dates1904 = TBoolRecord.Value(Data);
		}

		internal void LoadTBackupRecordIntoWorkbook(byte[] Data)
		{
			Globals.Backup = TBoolRecord.Value(Data);
		}

		internal void LoadTRefreshAllRecordIntoWorkbook(byte[] Data)
		{
			Globals.RefreshAll = TBoolRecord.Value(Data);
		}

		internal void LoadTPrecisionRecordIntoWorkbook(Byte[] Data)
		{
			// The stored value is the negation of the record's boolean.
			Globals.PrecisionAsDisplayed = TBoolRecord.Value(Data) != true;
		}

		internal void LoadIntoWorkbook(TBookBoolRecord rec)
		{
			Globals.BookBool = (TBookBoolRecord)rec;
		}

		internal void LoadIntoWorkbook(TMTRSettingsRecord rec)
		{
			Globals.MTRSettings = rec;
		}

		internal void LoadIntoWorkbook(TForceFullCalculationRecord rec)
		{
			Globals.ForceFullCalculation = rec;
		}

		internal void LoadTCalcModeRecordIntoSheet(byte[] Data)
		{
			// Calculation mode and count records read inside a sheet stream are stored in the
			// workbook's calculation options.
			ws.FWorkbookGlobals.CalcOptions.CalcMode = (TSheetCalcMode)TWordRecord.Value(Data);
		}
		internal void LoadTCalcCountRecordIntoSheet(byte[] Data)
		{
			ws.FWorkbookGlobals.CalcOptions.CalcCount = TWordRecord.Value(Data);
		}
		internal void LoadTUsesELFsRecordIntoWorkbook(byte[] Data)
		{
			Globals.UsesELFs = TBoolRecord.Value(Data);
		}
		internal void LoadIntoWorkbook(TRecalcIdRecord rec)
		{
			Globals.RecalcId = rec;
		}

		internal void LoadIntoSheet(TWebPubRecord rec)
		{
			ws.WebPub.Add(rec);
		}

		internal void LoadIntoWorkbook(TWebPubRecord rec)
		{
			Globals.WebPub.Add(rec);
		}

		internal void LoadIntoWorkbook(TWOptRecord rec)
		{
			Globals.WOpt = rec;
		}

		internal void LoadIntoWorkbook(TBookExtRecord rec)
		{
			Globals.BookExt = rec;
		}

		internal void LoadIntoWorkbook(TLelRecord rec)
		{
			Globals.Lel.Add(rec);
		}

		internal void LoadIntoWorkbook(TFnGroupRecord rec)
		{
			Globals.FnGroups.Add(rec);
		}


		internal void LoadIntoWorkbook(TMetaDataRecord rec)
		{
			Globals.MetaData.Add(rec);
		}

		internal void LoadIntoWorkbook(TRTDRecord rec)
		{
			Globals.RealTimeData.Add(rec);
		}

		internal void LoadIntoWorkbook(TDConnRecord rec)
		{
			Globals.DConn.Add(rec);
		}

		internal void LoadIntoWorkbook(TTabIdRecord rec)
		{
			Globals.BoundSheets.AddTabIdFromFile(rec);
		}

		internal void LoadIntoWorkbook(TCompressPicturesRecord rec)
		{
			Globals.CompressPictures = rec;
		}

		internal void LoadIntoWorkbook(TCompat12Record rec)
		{
			Globals.Compat12 = rec;
		}


		internal void LoadIntoWorkbook(TGUIDTypeLibRecord rec)
		{
			Globals.GUIDTypeLib = rec;
		}

		internal void LoadTRefModeRecordIntoWorkbook(byte[] Data)
		{
			Globals.CalcOptions.A1RefMode = TBoolRecord.Value(Data);
		}
		internal void LoadTIterationRecordIntoWorkbook(byte[] Data)
		{
			Globals.CalcOptions.IterationEnabled = TBoolRecord.Value(Data);
		}
		internal void LoadTDeltaRecordIntoWorkbook(byte[] Data)
		{
			Globals.CalcOptions.Delta = TDoubleRecord.Value(Data);
		}
		internal void LoadTSaveRecalcRecordIntoWorkbook(Byte[] Data)
		{
			Globals.CalcOptions.SaveRecalc = TBoolRecord.Value(Data);
		}

		internal void LoadTGridSetRecordIntoSheet(byte[] Data)
		{
			ws.SheetGlobals.GridSet = TBoolRecord.Value(Data);
		}

		internal void LoadIntoSheet(TSyncRecord rec)
		{
			ws.SheetGlobals.Sync = rec;
		}

		internal void LoadIntoSheet(TLprRecord rec)
		{
			ws.SheetGlobals.Lpr = rec;
		}
		


		internal void LoadIntoSheet(TPlvRecord rec)
		{
			ws.LastWindow.Plv = rec;
		}


		internal void LoadIntoSheet(TBigNameRecord rec)
		{
			ws.BigNames.Add(rec);
		}


		internal void LoadIntoSheet(TScenManRecord rec)
		{
			ws.Scenarios.ScenMan = rec;
		}
		internal void LoadIntoSheet(TScenarioRecord rec)
		{
			ws.Scenarios.Scenarios.Add(rec);
		}

		internal void LoadIntoSheet(TSortRecord rec)
		{
			ws.SortAndFilter.Sort = rec;
		}

		internal void LoadIntoSheet(TSortDataRecord rec)
		{
			// The spf value decides where the record goes. 0 sets the sheet sort data, 1 goes to
			// Feat11, 2 to the autofilter Sort12 list, 3 to the query table, and any other value
			// is kept as a future record.
			switch (rec.spf())
			{
				case 0:
					ws.SortAndFilter.SortData = rec;
					break;
				case 1:
					ws.Feat11.Add(rec);
					break;
				case 2:
					// With spf 2 inside a custom view, the record is added only when Sort12
					// already holds entries; otherwise it is dropped.
					if (ws.SortAndFilter.AutoFilter.Sort12.Count > 0 || Loader.CustomView == null)
					{
						ws.SortAndFilter.AutoFilter.Sort12.Add(rec);
					}
					break;
				case 3:
					ws.QueryTable.QueryItems.Add(rec);
					break;
				default:
					ws.FutureRecords.Add(rec);
					break;
			}

		}

		internal void LoadTSheetProtectUserRangesRecordIntoSheet(byte[] data, TContinueRecord continues)
		{
			if (continues != null) return;
			ws.SheetProtection.ProtectedRanges.Add(TSheetProtectUserRangesRecord.GetProtectedRange(data, continues));
		}

		internal void LoadIntoSheet(TDropDownObjIdsRecord rec)
		{
			ws.SortAndFilter.DropDownObjIds = rec;
		}

		internal void LoadIntoSheet(TRRSortRecord rec)
		{
			ws.RRSort.Add(rec);
		}

		internal void LoadIntoSheet(TLRngRecord rec)
		{
			ws.LRng = rec;
		}

		internal void LoadTFilterModeRecordIntoSheet(Byte[] Data)
		{
			ws.SortAndFilter.FilterMode = true;
		}

		internal void LoadTPrintSizeRecordIntoSheet(byte[] Data)
		{
			if (Loader.CustomView != null) Loader.CustomView.Setup.ChartPrintSize = (TChartPrintSize)TWordRecord.Value(Data);
			else ws.PageSetup.ChartPrintSize = (TChartPrintSize)TWordRecord.Value(Data);
		}
		
		internal void LoadIntoSheet(TDConRecord rec)
		{
			ws.Connections.DCon = rec;
		}

		internal void LoadIntoSheet(TDConNameRecord rec)
		{
			ws.Connections.DConList.Add(rec);
		}

		internal void LoadIntoWorkbook(TDConNameRecord rec)
		{
			Globals.PivotCache.Add(rec);
		}

		internal void LoadIntoSheet(TDConBinRecord rec)
		{
			ws.Connections.DConList.Add(rec);
		}

		internal void LoadIntoWorkbook(TDConBinRecord rec)
		{
			Globals.PivotCache.Add(rec);
		}

		internal void LoadIntoWorkbook(TDConRefRecord rec)
		{
			Globals.PivotCache.Add(rec);
		}

		internal void LoadIntoSheet(TDConRefRecord rec)
		{
			ws.Connections.DConList.Add(rec);
		}

		internal void LoadIntoQueryTable(TQSIRecord rec)
		{
			ws.QueryTable.QueryItems.Add(rec);
			// Marks that a query table is being loaded, in the current sheet's parse state.
			Loader.LoadingQueryTable = true;
		}

		internal void LoadIntoSheet(TPivotTableRecord rec)
		{
			LoadPVIntoSheet(rec);
		}

		internal void LoadIntoSheet(TBgPicRecord rec)
		{
			ws.BgPic = rec;
		}
		
		internal void LoadIntoSheet(TFeatRecord rec)
		{
			ws.Feat.Add(rec);
		}
		
		internal void LoadIntoSheet(TFeat1112Record rec)
		{
			ws.Feat11.Add(rec);
		}

		internal void LoadIntoSheet(TFeatHdr11Record rec)
		{
			ws.Feat11.Add(rec);
		}

		internal void LoadIntoSheet(TList12Record rec)
		{
			ws.Feat11.Add(rec);
		}


		internal void LoadIntoSheet(TRCX Rcx, TChartSIIndexRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			// On a chart sheet the series index is stored, and its cells are then read through the
			// record loader. On other sheets it is kept as a future record.
			if (fch != null)
			{
				fch.SeriesData.Add(rec);
				rec.ReadCells(ws, Rcx, RecordLoader);
			}
			else LoadBaseRecordIntoSheet(rec);
		}


		internal void LoadTColumnDefaultRecordIntoSheet(int FirstCol, int[] XFs)
		{
			// XFs holds one entry per column, starting at FirstCol. An XF of 0 or less leaves that
			// column's format unchanged.
			for (int i = 0; i < XFs.Length; i++)
			{
				int XF = XFs[i];
				if (XF > 0) 
				{
					ws.SetColFormat(FirstCol + i, XF, true);
				}
			}
		}

		internal void LoadIntoSheet(TMsObj95 rec)
		{
			// Only group objects take real work here; every other object type returns, and this
			// handler stores nothing for them.
			switch (rec.ObjType())
			{
                case TObjectType.Group:
                    // A group reached while the current header is an MsObj record raises GroupBug.
                    if (RecordLoader.RecordHeader.Id == (int)TBiffRecordId.MsObj)
                    {
                        XlsMessages.ThrowException(XlsErr.GroupBug);
                    }
                    RecordLoader.SkipRecord(); //This doesn't work with damaged files that have a sub record > 8k
					// Skips the group's records by counting nesting: each MsObj adds one and each
					// End takes one away. For example, MsObj, End, End goes 1→2→1→0 and stops.
					int GroupCount = 1;
					while (GroupCount > 0)
					{
                        RecordLoader.ReadHeader();
						RecordLoader.SkipRecord();
						if (RecordLoader.RecordHeader.Id == (int)TBiffRecordId.MsObj)
						{
							GroupCount++;
						}
						if (RecordLoader.RecordHeader.Id == (int)TBiffRecordId.End)
						{
							GroupCount--;
						}
					}
                    // Reads one more header so the loader is left at the record after the group.
                    RecordLoader.ReadHeader();

                    break;

				case TObjectType.ControlOrOLE:
				case TObjectType.None:
				case TObjectType.Line:
				case TObjectType.Rectangle:
				case TObjectType.Ellipse:
				case TObjectType.Arc:
				case TObjectType.Chart:
				case TObjectType.Text:
				case TObjectType.Button:
				case TObjectType.Picture:
				case TObjectType.Polygon:
				case TObjectType.CheckBox:
				case TObjectType.OptionButton:
				case TObjectType.EditBox:
				case TObjectType.Label:
				case TObjectType.DialogBox:
				case TObjectType.ScrollBar:
				case TObjectType.List:
				case TObjectType.GroupBox:
				case TObjectType.ComboBox:
				case TObjectType.Comment:
				case TObjectType.OfficeArt:
					return;
				
			}
		}

		internal void LoadIntoSheet(TImDataRecord rec, Encoding FmlaCodePage, int BiffVersion, TExternSheetList ExternSheetList, TExternSheetInFileList ExternSheetsInFile)
		{
			// Images are only added when there is an object to attach to, a supported image type
			// and non-null image data; otherwise the record is ignored.
			if (rec.LastObj == null) return;
			if (rec.ImgType() == TImgFormat.EnhMetaFile || rec.ImgType() == TImgFormat.ExtendedBitmap || rec.ImgType() == TImgFormat.Undefined) return;
			byte[] b = rec.ImgData();
			if (b == null) return;

			// The object's formula is read first. Whether it is null decides one argument of
			// GetImgProps, and it is also passed on to AddImage.
			TObjFormula f = rec.LastObj.GetObjectFormula(FmlaCodePage, BiffVersion, Globals.Names, Globals.FunctionCache, ExternSheetList, ExternSheetsInFile);
			ws.Drawing.AddImage(rec.LastObj.xls, b, rec.ImgType(), rec.GetImgProps(rec.LastObj.CodePage, f != null, BiffVersion), true, null, ws, 0, null, false, f, TJpegOrientation.UpRight, TSVGBlip.Empty);
		}

		internal void LoadTGCWRecordIntoSheet(Byte[] Data)
		{
			// Only records of exactly 34 bytes are used: 2 bytes, then a 32-byte bitmap of 256
			// columns.
			if (Data.Length != 34) return;

			//GCW data is padded with zeroes, so all columns come as set, but at most we can only have 256.
			for (int j = 0; j < ws.Columns.Count; j++)
			{
				TColInfo ci = ws.Columns.ColumnAtPos(j);
				int jMinus33 = ci.FirstCol;
				if (jMinus33 < 0 || jMinus33 > 255) continue;

				// Column c is tested at byte 2 + c/8, bit c%8. For example, column 10 reads
				// Data[3] with mask 0x04; if that bit is set, bit 0x02 of the column options is
				// cleared.
				byte mask = Data[2 + jMinus33 / 8];
				if ((mask & (1 << (jMinus33 % 8))) != 0) ci.FOptions &= ~0x02;
			}
		}

		internal void LoadIntoSheet(TPhoneticRecord rec)
		{
			ws.Phonetic = rec;
		}

		internal void LoadIntoWorkbook(TEOFRecord rec)
		{
			Globals.sEOF = rec;
		}

		internal void LoadIntoSheet(TEOFRecord rec)
		{
			ws.sEOF = rec;
		}

		internal void LoadIntoSheet(TTableRecord rec)
		{
			// A TABLE record has to follow a formula; if none was read, an IFmtRecordData error is
			// raised.
			if (Loader.LastFormula == null) XlsMessages.ThrowException(XlsErr.IFmtRecordData);
			Loader.LastFormula.TableRecord = rec;
		}

		internal void LoadIntoSheet(TScreenTipRecord rec)
		{
			// A screen tip is accepted only when the record just before it was a hyperlink, as
			// tracked through SetLastId, and that hyperlink was stored.
			if (Loader.LastId != (Int32)TBiffRecordId.HLink) XlsMessages.ThrowException(XlsErr.HintWithNoLink);

			THLinkRecord LastHLink = Loader.LastHLink;
			if (LastHLink != null) LastHLink.Hint = rec;
			else XlsMessages.ThrowException(XlsErr.NoLinkForHint);
		}

		internal void SetLastId(int Id)
		{
			// Called by the loader for each record, so handlers can check which record came just
			// before.
			Loader.LastId = Id;
		}

		internal void PushCurrentSheet(TSheet aSheet)
		{
			// The outer sheet and its parse state are saved before switching, and a fresh
			// TLoaderInfo is started for the nested sheet. Each push must be matched by a
			// PopCurrentSheet.
			SheetStack.Push(ws);
            ws = aSheet;
            // Cells follows ws and is null when the pushed sheet is null.
            Cells = ws == null ? null : ws.Cells;
			LoaderStack.Push(Loader);
			Loader = new TLoaderInfo();
        }

		internal void PopCurrentSheet()
		{
			// Restores the outer sheet, its cell list and its parse state, including any open
			// custom view or pending formula.
			ws = SheetStack.Pop();
			Cells = ws == null ? null : ws.Cells;
			Loader = LoaderStack.Pop();
		}

		internal void LoadIntoSheet(TChartChartRecord rec)
		{
			TFlxChart fch = ws as TFlxChart;
			// A chart record on a sheet that is not a chart sheet makes the file invalid.
			if (fch == null) XlsMessages.ThrowException(XlsErr.ExcelInvalid);
			fch.Chart.LoadFromStream(RecordLoader, rec);
		}


	}


}
