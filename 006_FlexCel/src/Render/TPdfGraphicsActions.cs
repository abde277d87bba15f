/*
 * Builds the PDF structure tree for an exported workbook: cells and pictures gather on a working
 * page, each page is saved into its worksheet, and worksheets are saved under one workbook element
 * at teardown. NewWorksheet must come before the next TagsInPage, because that call sizes the
 * worksheet from RowCount. FlushOldWorksheet makes the following TagsInPage close the current
 * worksheet.
 */
using System.Collections.Generic;

using FlexCel.Core;
using FlexCel.Pdf;

namespace FlexCel.Render
{
    internal class TPdfGraphicsActions : IPdfTagActions
    {
        /// <summary>
        /// Stays -1 until the first TagsInPage, so TagsTeardown writes nothing if no page was ever
        /// tagged.
        /// </summary>
        private int WorkbookId = -1;
        private TTaggedPage WorkingPage;
        private readonly List<int> WorksheetIds = new System.Collections.Generic.List<int>();
        private TTaggedWorksheet Worksheet;

        private int RowCount;
        private bool NextIsNewWorksheet;
        private readonly bool LimitArrays;
        private TSheetType SheetType = TSheetType.WorkSheet;

        public TPdfGraphicsActions(bool aLimitArrays)
        {
            this.LimitArrays = aLimitArrays;
        }

        #region IPdfTagActions Members

        public void TagsInPage(int pageNumber, IPdfPageTagger tagger)
        {
            if (WorkbookId <= 0)
            {
                WorkbookId = tagger.GetObjectIds(1);
            }

            if (Worksheet == null)
            {
                int sheetId = tagger.GetObjectIds(1);
                // Ceiling division of rows into tables: if GetMaxRowsInTable returned 1000, 2500
                // rows give 2499 / 1000 + 1 = 3.
                int structParentCount = (RowCount - 1) / TTaggedTable.GetMaxRowsInTable(LimitArrays) + 1;
                if (structParentCount < 1) structParentCount = 1;
                // Chart sheets have no cell tables, so no struct ids are reserved and -1 is
                // passed.
                int structIdFirst = SheetType == TSheetType.ChartSheet? -1: tagger.GetObjectIds(structParentCount);
                int structParentsId = tagger.GetObjectIds(RowCount);

                Worksheet = new TTaggedWorksheet(sheetId, structIdFirst, structParentCount, structParentsId, RowCount, LimitArrays, SheetType);
            }

            // Cells and pictures added since the previous call go into the current worksheet
            // before it can be closed below.
            if (WorkingPage != null)
            {
                WorkingPage.Save(Worksheet, tagger);
                WorkingPage = null;
            }

            // Closing happens after the page save, so the flushed worksheet's last page is kept in
            // it.
            if (NextIsNewWorksheet)
            {
                Worksheet.Save(WorkbookId, tagger);
                WorksheetIds.Add(Worksheet.ObjId);
                Worksheet = null;
                NextIsNewWorksheet = false;
            }
        }

        public void TagsTeardown(IPdfTeardownTagger tagger)
        {
            if (WorkbookId < 0) return;

            // Saves the last worksheet, which no FlushOldWorksheet closed.
            if (Worksheet != null)
            {
                Worksheet.Save(WorkbookId, tagger);
                WorksheetIds.Add(Worksheet.ObjId);
            }

            // The workbook element is written last, after every worksheet id is known.
            tagger.AddStructTag(WorkbookId, 2, WorksheetIds, "XWorkbook", null);
        }

        public void DefineRoles(IPdfRoleTag role)
        {
            role.AddRole("XWorkbook", "Document");
            role.AddRole("XCustomView", "Div");
            role.AddRole("XChartsheet", "Document");
            role.AddRole("XWorksheet", "Div");
            role.AddRole("XWorksheetParts", "Div");
            role.AddRole("XPicture", "Figure");
            role.AddRole("Table", "Table");
            role.AddRole("XHeader", "Div");
        }

        #endregion

        internal void FlushOldWorksheet()
        {
            NextIsNewWorksheet = true;
        }

        internal void NewWorksheet(TSheetType aSheetType, int aRowCount)
        {
            RowCount = aRowCount;
            SheetType = aSheetType;
        }

        internal void AddPicture(int mcid, string altText, TTagType aTagType)
        {
            EnsureWorkingPage();
            WorkingPage.AddPicture(mcid, altText, aTagType);
        }

        private void EnsureWorkingPage()
        {
            // Created lazily, so a page with no cells or pictures saves nothing.
            if (WorkingPage == null) WorkingPage = new TTaggedPage();
        }

        internal void AddCell(int row, int col, int mcid)
        {
            EnsureWorkingPage();
            WorkingPage.AddCell(row, col, mcid);
        }
    }
}
