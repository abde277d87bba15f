using FlexCel.Core;
using System;

namespace FlexCel.Render
{
    /// <summary>
    /// Contains info about processed pages by flexcel. 
    /// </summary>
    /// <remarks>Use this parameter in <see cref="FlexCelRender.ToImage">ExcelFile.ToImage</see> and 
    /// <see cref="FlexCelRender.SaveAsImage">ExcelFile.SaveAsImage</see> to convert a range of pages.
    /// The information in this object is updated by the ExcelFile.ToImage and ExcelFile.SaveAsImage functions.
    /// </remarks>
    public class TImgExportInfo
    {
        private int FCurrentSheet = 0;
        private int FCurrentPage = 0;

        #region Private Fields
        public int LastInitSheet;

        TOneImgExportInfo[] FSheets = null;
        internal FlexCelRender FRenderer = null;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TImgExportInfo"/> class.
        /// </summary>
        public TImgExportInfo()
        {
            FRenderer = new FlexCelRender();
        }

        internal TImgExportInfo(FlexCelRender aRenderer)
        {
            FRenderer = aRenderer;
        }

        /// <summary>
        /// Gets the info on a sheet. 
        /// </summary>
        /// <param name="index">The index of the sheet you want (1 based).</param>
        /// <returns>A <see cref="TOneImgExportInfo">TOneImgExportInfo</see> object.</returns>
        public TOneImgExportInfo Sheet(int index)
        {
            // Index is 1-based, so Sheet(1) reads FSheets[0]; index 0 or anything above SheetCount
            // throws IndexOutOfRangeException, and a slot may hold null for a sheet that is not
            // loaded.
            return FSheets[index - 1];
        }

        /// <summary>
        /// The number of sheets currently loaded. Not all of them must be active. 
        /// <para>When ExportMode is set to cmOneImagePerPage, only a max of 2 sheets are active at any given time.</para>
        /// <para>See also <see cref="ActiveSheet"/>.</para>
        /// <para>See also <see cref="CurrentSheet"/>.</para>
        /// </summary>
        public int SheetCount { get { if (FSheets == null) return 0; return  FSheets.Length; } }

        internal TOneImgExportInfo[] Sheets
        {
            get { return FSheets; }
            set { FSheets = value; }
        }

        /// <summary>
        /// The index of the current sheet being processed (1 based).
        /// </summary>
        /// <remarks>When the ExportMode is set to cmOneImagePerFile, this is the index of the last sheet processed. When set to cmOneImagePerSheet,
        /// it is the current sheet being processed. When set to cmOneImagePerPage, it is the sheet where the current page is, but it may not
        /// be the active sheet, that is the one that is being processed, so if you have pages corresponding to the first
        /// and second sheet in the book for example, you may get CurrentSheet = 2, but you cannot access the second sheet 
        /// information through Sheet(2) until page 2 is reached.
        /// </remarks>
        public int CurrentSheet
        {
            get => FCurrentSheet;
            set => FCurrentSheet = value;
        }

        /// <summary>
        /// The sheet that should be the current sheet when the current sheet is completed.
        /// The Sheet object for this sheet will be returned in <see cref="NextSheetObject"/> property.
        /// </summary>
        /// <remarks>
        /// In RenderingModes other than <see cref="cmOneImagePerFile"/> this is normally the next sheet, except when inside hidden
        /// or empty sheets, then it will return the next visible non empty sheet.
        /// </remarks>
        public int NextSheet
        {
            get
            {
                // Only when the active sheet has reached or passed its last page does the next
                // sheet differ from the current one; otherwise the current sheet is still being
                // painted.
                if (ActiveSheet.CurrentPage >= ActiveSheet.TotalPages)
                {
                    // Skips null slots, which stand for sheets that produce no pages. The loop
                    // stops at FSheets.Length, so a trailing null slot is never skipped and the
                    // result can be FSheets.Length even when that slot is empty.
                    int i = CurrentSheet + 1;
                    while (i < FSheets.Length && FSheets[i - 1] == null) i++;
                    return i;
                }
                return CurrentSheet;
            }
        }

        internal TOneImgExportInfo NextSheetObject
        {
            get
            {
                // NextSheet equals CurrentSheet while pages remain, and in that case there is no
                // next sheet object to hand out.
                int i = NextSheet;
                if (i == CurrentSheet) return null;
                // The bounds check must come first: after the last sheet NextSheet can be
                // FSheets.Length + 1, and indexing with it would throw.
                if (i <= FSheets.Length && FSheets[i - 1] != null)
                {
                    return FSheets[i - 1];
                }
                else
                    return null;
            }
        }


        /// <summary>
        /// The total pages processed so far.
        /// </summary>
        public int CurrentPage { get => FCurrentPage; }

        /// <summary>
        /// Total pages available. 
        /// </summary>
        /// <remarks>The total pages can only be greater than 1 if ExportMode
        /// is set to cmOneImagePerSheet.</remarks>
        public int TotalPages
        {
            get
            {
                if (FSheets == null) return 0;
                // Sums the per-sheet totals and skips null slots. For example, sheets with 3 and 2
                // pages plus one null slot give 5.
                int TotalPages = 0;
                for (int sheet = 0; sheet < FSheets.Length; sheet++)
                    if (FSheets[sheet] != null) TotalPages += FSheets[sheet].TotalPages;

                return TotalPages;
            }
        }

        /// <summary>
        /// Reference to the sheet being processed currently. It changes while setting the
        /// TExportSheets property. Do not set this value.
        /// Can return null if <see cref="ExportSheets"/> is not initialized.
        /// </summary>
        public TOneImgExportInfo ActiveSheet
        {
            get
            {
                if (FSheets == null) return null;
                // With a single loaded sheet, CurrentSheet is ignored, so it may hold any value,
                // including the sheet's number in the whole book.
                if (FSheets.Length == 1) return FSheets[0]; //Painting a single page with the one imge per page case.
                // CurrentSheet is 1-based; if it is 0 or past the end, reading ActiveSheet throws.
                return FSheets[CurrentSheet - 1];
            }
        }

        /// <summary>
        /// The number of pages to return in a Paint event.
        /// </summary>
        /// <param name="ResetPageNumberOnEachSheet">True if each page in each sheet is independent and
        /// their numbers are reset. False if each page should be numbered including the total number of pages of preceding sheets.</param>
        /// <returns> If ResetPageNumberOnEachSheet is true, it returns <see cref="TotalPages"/> for <see cref="ActiveSheet"/>,
        /// if ResetPageNumberOnEachSheet is false, it returns <see cref="TotalPages"/>.</returns>
        public int TotalLogicalPages(bool ResetPageNumberOnEachSheet)
        {
            if (FSheets == null) return 0;
            // When ResetPageNumberOnEachSheet is true, this dereferences ActiveSheet, so FSheets
            // must be set and CurrentSheet must be valid.
            if (ResetPageNumberOnEachSheet) return ActiveSheet.TotalPages;

            return TotalPages;
        }

        /// <summary>
        /// Resets the current page.
        /// WARNING.-Only call this when you want to render a single sheet. 
        /// </summary>
        /// <remarks>ToImage and SaveAsImage keep the CurrentPage established so different RenderPages can be called one after the other.
        /// If you want to render a sheet again, having returned to page eg. 1, you should call this method.
        /// <para>WARNING: This should only be called when no rendering process is under way.</para>
        /// </remarks>
        internal void ResetCurrentPage()
        {
            // Clears the book-wide counter and each sheet's own counter, so both numberings start
            // again from 0.
            FCurrentPage = 0;
            if (Sheets != null)
            {
                foreach (TOneImgExportInfo sheet in Sheets)
                {
                    if (sheet != null) sheet.FCurrentPage = 0;
                }
            }
        }

        /// <summary>
        /// Increments the current page.
        /// </summary>
        internal void IncCurrentPage()
        {
            // The book-wide page count is raised before the per-sheet check, so it goes up even
            // when the active sheet changes on this call.
            FCurrentPage++;

            if (ActiveSheet != null)
            {
                ActiveSheet.FCurrentPage++;
                // A sheet overflows only when CurrentPage goes past TotalPages. Reaching
                // TotalPages still counts as the last page of that sheet.
                if (ActiveSheet.CurrentPage > ActiveSheet.TotalPages)
                {
                    do
                    {
                        // Moves past null slots. The loop always runs at least once and may stop
                        // one past the last sheet when nothing follows.
                        CurrentSheet++;
                    }
                    while (CurrentSheet - 1 < FSheets.Length && FSheets[CurrentSheet - 1] == null);

                    // When the end of the array is reached, the index is left one past the last
                    // sheet and the new sheet's state is not touched. Reading ActiveSheet after
                    // that would throw unless only one sheet is loaded.
                    if (CurrentSheet - 1 < FSheets.Length)
                    {
                        // The page that spilled over becomes page 1 of the new sheet, so its
                        // counter is set to 1, not 0.
                        ActiveSheet.FCurrentPage = 1;
                        ActiveSheet.FCurrentPrintArea = 0;
                        // Undoes any narrowing left from pagination on an earlier visit, so the
                        // new sheet starts from its original page range.
                        ActiveSheet.RestorePagePrintRange();
                    }
                }
            }
        }


        /// <summary>
        /// Clones the <see cref="TImgExportInfo">TImgExportInfo</see>
        /// object. All info from sheets is cloned, and the renderer is cloned.
        /// </summary>
        /// <param name="source">Source object to clone.</param>
        public static TImgExportInfo Clone(TImgExportInfo source)
        {
            if (source == null) return null;

            // MemberwiseClone copies the counters and LastInitSheet. The renderer and sheet array
            // would still be shared, so both are replaced below.
            TImgExportInfo ret = (TImgExportInfo)source.MemberwiseClone();
            if (source.FRenderer != null)
            {
                ret.FRenderer = source.FRenderer.Clone();
            }

            if (source.FSheets != null)
            {
                ret.FSheets = new TOneImgExportInfo[source.FSheets.Length];
                for (int i = 0; i < source.FSheets.Length; i++)
                {
                    // Cloned one by one so later page moves on either copy do not affect the
                    // other. Null slots stay null.
                    ret.FSheets[i] = TOneImgExportInfo.Clone(source.FSheets[i]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Performs a clone without cloning the renderer object.
        /// Use this method for speed if you do not need to clone the renderer.
        /// </summary>
        public TImgExportInfo LightClone()
        {
            // Shallow copy: the renderer and the FSheets array are shared with this object, so
            // page moves on one show in the other.
            return (TImgExportInfo)MemberwiseClone();
        }

        /// <summary>
        /// Converts the current rendering status to a light object that can be used to save
        /// same status in a memory stream in OnePagePerImage modes.
        /// </summary>
        /// <returns>A <see cref="TLightImgExportInfo">TLightImgExportInfo</see> object.</returns>
        public TLightImgExportInfo ToLightImgExportInfo()
        {
            // Each value falls back to 0 or null when no sheet is loaded, so the snapshot can
            // still be taken.
            int cp = ActiveSheet == null ? 0 : ActiveSheet.CurrentPage;
            int cpr = ActiveSheet == null ? 0 : ActiveSheet.CurrentPrintArea;
            // Cloned so that later pagination changes to the live range do not alter the saved
            // snapshot.
            TXlsCellRange pagePrintRange = ActiveSheet == null ? null : (TXlsCellRange)ActiveSheet.PagePrintRange?.Clone();
            return new TLightImgExportInfo(CurrentPage, CurrentSheet, cp, pagePrintRange, cpr);
        }

        /// <summary>
        /// Loads the rendering information saved in a light object.
        /// </summary>
        /// <param name="lightInfo">A <see cref="TLightImgExportInfo">TLightImgExportInfo</see> object.</param>
        public void LoadLightImgExportInfo(TLightImgExportInfo lightInfo)
        {
            // Order matters: CurrentSheet is restored before ActiveSheet is read, so the per-sheet
            // values go to the saved sheet. FSheets must be loaded, or this throws.
            FCurrentPage = lightInfo.CurrentPage;
            CurrentSheet = lightInfo.CurrentSheet;
            ActiveSheet.FCurrentPage = lightInfo.CurrentPageInSheet;
            ActiveSheet.FCurrentPrintArea = lightInfo.CurrentPrintArea;
            // Cloned again so that restoring the same snapshot more than once always starts from
            // the saved range.
            ActiveSheet.FPagePrintRange = (TXlsCellRange)lightInfo.PagePrintRange?.Clone();
        }
    }

    /// <summary>
    /// A light object containing information about the rendering status. Used in rendering one page per image modes.
    /// </summary>
    public struct TLightImgExportInfo
    {
        /// <summary>
        /// The rendered page in the book.
        /// </summary>
        public readonly int CurrentPage;
        /// <summary>
        /// The sheet being rendered.
        /// </summary>
        public readonly int CurrentSheet;
        /// <summary>
        /// The rendered page in the sheet.
        /// </summary>
        public readonly int CurrentPageInSheet;
        /// <summary>
        /// The print range corresponding to <see cref="CurrentPageInSheet"/>.
        /// This print range is altered by pagination (<see cref="PaginationStyle">PaginationStyle</see> and <see cref="UsePageColors">UsePageColors</see>).
        /// </summary>
        public readonly TXlsCellRange PagePrintRange;
        /// <summary>
        /// The print area index corresponding to <see cref="CurrentPageInSheet"/>.
        /// </summary>
        public readonly int CurrentPrintArea;

        /// <summary>
        /// Creates a new <see cref="TLightImgExportInfo"/> object.
        /// </summary>
        /// <param name="aCurrentPage">The rendered page in the book.</param>
        /// <param name="aCurrentSheet">The sheet being rendered.</param>
        /// <param name="aCurrentPageInSheet">The rendered page in the sheet.</param>
        /// <param name="aPagePrintRange">The print range corresponding to CurrentPageInSheet</param>
        /// <param name="aCurrentPrintArea">The print area corresponding to CurrentPageInSheet</param>
        public TLightImgExportInfo(int aCurrentPage, int aCurrentSheet, int aCurrentPageInSheet, TXlsCellRange aPagePrintRange, int aCurrentPrintArea)
        {
            CurrentPage = aCurrentPage;
            CurrentSheet = aCurrentSheet;
            CurrentPageInSheet = aCurrentPageInSheet;
            // The range is stored as given, not copied; ToLightImgExportInfo passes in a copy it
            // made itself.
            PagePrintRange = aPagePrintRange;
            CurrentPrintArea = aCurrentPrintArea;
        }
    }

    /// <summary>
    /// Contains info to process one image.
    /// </summary>
    public class TOneImgExportInfo
    {
        internal int FCurrentPage = 0;
        internal int FTotalPages = 0;
        internal int FCurrentPrintArea = 0;
        internal TUIRectangle[] FPaintClipRect;
        internal TXlsCellRange FPagePrintRange;
        internal TXlsCellRange FOrigPagePrintRange;
        internal double FZoomUsed;
        internal TUIRectangle FPageBounds;
        internal TXlsCellRange[] FPrintRanges;

        /// <summary>
        /// Creates a new <see cref="TOneImgExportInfo">TOneImgExportInfo</see> object.
        /// </summary>
        public TOneImgExportInfo()
        {

        }

        /// <summary>
        /// The total number of pages for this image.
        /// </summary>
        /// <remarks>
        /// TotalPages may change for each page depending on <see cref="FlexCelRender.PaginationStyle">PaginationStyle</see> and <see cref="FlexCelRender.UsePageColors">UsePageColors</see>
        /// See the note in <see cref="CurrentPage"/>.
        /// </remarks>
        public int TotalPages { get { return FTotalPages; } }

        /// <summary>
        /// Print area number of current page.
        /// </summary>
        public int CurrentPrintArea { get { return FCurrentPrintArea; } }

        /// <summary>
        /// The shrunk version of the paint bounds, used to make the image smaller. 
        /// You can use this structure to crop the final image.
        /// </summary>
        /// <remarks>The initial value is null, and it will only be initalized if one of
        /// <see cref="FlexCelRender.Empty_Cells_KeepSize">FlexCelRender.Empty_Cells_KeepSize</see>,
        /// <see cref="FlexCelRender.Empty_Cells_Remove">FlexCelRender.Empty_Cells_Remove</see>,
        /// <see cref="FlexCelRender.Empty_Cells_AutoCrop">FlexCelRender.Empty_Cells_AutoCrop</see>,
        /// <see cref="FlexCelRender.Empty_Rows_Remove">FlexCelRender.Empty_Rows_Remove</see>,
        /// <see cref="FlexCelRender.Empty_Rows_AutoCrop">FlexCelRender.Empty_Rows_AutoCrop</see>,
        /// <see cref="FlexCelRender.Empty_Cols_Remove">FlexCelRender.Empty_Cols_Remove</see>,
        /// <see cref="FlexCelRender.Empty_Cols_AutoCrop">FlexCelRender.Empty_Cols_AutoCrop</see>
        /// </remarks>
        public TUIRectangle[] PaintClipRect { get { return FPaintClipRect; } }

        /// <summary>
        /// This is the print range that is actually printed to the page.
        /// Because <see cref="FlexCelRender.PaginationStyle">Pagination style</see> or filter can split the print area in several pages, it can be smaller that the real Range.
        /// For filtered columns, it will only return the visible columns.
        /// If <see cref="FlexCelRender.UsePageColors">UsePageColors</see> is set to True, it could return null if the page queried is the last one.
        /// </summary>
        public TXlsCellRange PagePrintRange { get { return FPagePrintRange; } }

        /// <summary>
        /// Returns the size actually used by the image. 
        /// Any outOfRange cells or rows will be clipped if <see cref="FlexCelRender.FirstRow "> FlexCelRender.FirstRow</see>, <see cref="FlexCelRender.LastRow ">LastRow</see>, 
        /// <see cref="FlexCelRender.FirstCol ">FirstCol</see> or <see cref="FlexCelRender.LastCol">LastCol</see> are set. 
        /// It does not take into consideration <see cref="FlexCelRender.Empty_Cells_KeepSize">Empty_Cells_KeepSize</see>, <see cref="FlexCelRender.Empty_Cells_Remove ">Empty_Cells_Remove</see>,
        /// <see cref="FlexCelRender.Empty_Cells_AutoCrop ">Empty_Cells_AutoCrop</see>, <see cref="FlexCelRender.Empty_Rows_Remove">Empty_Rows_Remove</see>, <see cref="FlexCelRender.Empty_Rows_AutoCrop">Empty_Rows_AutoCrop</see>, 
        /// <see cref="FlexCelRender.Empty_Cols_Remove">Empty_Cols_Remove</see> or <see cref="FlexCelRender.Empty_Cols_AutoCrop">Empty_Cols_AutoCrop</see>.
        /// </summary>
        /// <remarks>
        /// PageBounds may or may not correspond to a single page. If <see cref="FlexCelRender.UsePageColors">UsePageColors</see>or <see cref="FlexCelRender.PaginationStyle">Pagination style</see> are set, a single row
        /// print range can be broken into several images (different non-overlapping and contiguous PageBounds).
        /// If <see cref="FlexCelRender.ExportMode">ExportMode</see> is set to ExportBetweenRowsAndCols or ExportBetweenSliceAndDefinedPrintRanges,
        /// the image could include more columns that those in <see cref="PagePrintRange">PagePrintRange</see>, if there are
        /// hidden columns between them.
        /// </remarks>
        public TUIRectangle PageBounds { get { return FPageBounds; } }

        /// <summary>
        /// The printed print ranges in this sheet. This is usually the entire range, but it can be changed by <see cref="FlexCelRender.PaginationStyle">PaginationStyle</see> or <see cref="FlexCelRender.UsePageColors">UsePageColors</see>.
        /// </summary>
        public TXlsCellRange[] PrintRanges { get { return FPrintRanges; } }
      
        /// <summary>
        /// The zoom actually used by FlexCel.
        /// </summary>
        public double ZoomUsed { get { return FZoomUsed; } }

        /// <summary>
        /// The range being processed. If you use <see cref="FlexCelRender.PaginationStyle">PaginationStyle</see>, <see cref="FlexCelRender.UsePageColors">UsePageColors</see>,
        /// or <see cref="FlexCelRender.FilterColumns">FilterColumns</see>, the calculated range does not
        /// take into consideration your printing options, so it is possible that it is a bigger range than <see cref="PageBounds">PageBounds</see>
        /// </summary>
        public TXlsCellRange PrintRange { get => FPrintRanges[0]; }

        /// <summary>
        /// The current page being processed.
        /// </summary>
        /// <remarks>
        /// This value can be different if you are in a Paint event from the doc being processed, first Paint event will be 1 (or more if you selected
        /// the printArea option from the DocumentSettings) always.
        /// </remarks>
        public int CurrentPage { get => FCurrentPage; }

        /// <summary>
        /// Clones a <see cref="TOneImgExportInfo">TOneImgExportInfo</see> object.
        /// </summary>
        /// <param name="source">The object to clone.</param>
        /// <returns>The cloned object.</returns>
        public static TOneImgExportInfo Clone(TOneImgExportInfo source)
        {
            if (source == null) return null;

            TOneImgExportInfo ret = new TOneImgExportInfo();
            ret.FCurrentPage = source.FCurrentPage;
            ret.FTotalPages = source.FTotalPages;
            ret.FCurrentPrintArea = source.FCurrentPrintArea;

            // TUIRectangle values are copied into a new array, so the clone does not share the
            // array.
            if (source.FPaintClipRect != null)
            {
                ret.FPaintClipRect = new TUIRectangle[source.FPaintClipRect.Length];
                for (int i = 0; i < source.FPaintClipRect.Length; i++)
                {
                    ret.FPaintClipRect[i] = source.FPaintClipRect[i];
                }
            }

            // Unlike the arrays above, these two ranges have no null check, so Clone throws if
            // either range is null.
            ret.FPagePrintRange = (TXlsCellRange)source.FPagePrintRange.Clone();
            ret.FOrigPagePrintRange = (TXlsCellRange)source.FOrigPagePrintRange.Clone();
            ret.FZoomUsed = source.FZoomUsed;
            // Assigned directly with no Clone call, unlike the ranges.
            ret.FPageBounds = source.FPageBounds;

            if (source.FPrintRanges != null)
            {
                ret.FPrintRanges = new TXlsCellRange[source.FPrintRanges.Length];
                for (int i = 0; i < source.FPrintRanges.Length; i++)
                {
                    // Each element is cloned with no null check, so a null entry in FPrintRanges
                    // throws here.
                    ret.FPrintRanges[i] = (TXlsCellRange)source.FPrintRanges[i].Clone();
                }
            }

            return ret;
        }

        /// <summary>
        /// Restores the original <see cref="PagePrintRange">PagePrintRange</see>. 
        /// This undoes the table splitting of <see cref="FlexCelRender.PaginationStyle">PaginationStyle</see>.
        /// </summary>
        public void RestorePagePrintRange()
        {
            // A clone keeps FOrigPagePrintRange as a fixed baseline, so later changes to
            // FPagePrintRange cannot alter it. This throws if the original range was never set.
            FPagePrintRange = (TXlsCellRange)FOrigPagePrintRange.Clone();
        }
    }
}
