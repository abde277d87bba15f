/*
 * Per-sheet record that TPartialExportState fills in AddSheet and reads back in SaveBody,
 * EndHtmlFile and GetImage.
 */
using FlexCel.Core;
using System.IO;

namespace FlexCel.Render
{
    internal class TSheetState
    {
        [Borrower]
        internal ExcelFile Xls;
        /// <summary>
        /// Sheet number assigned to a light clone of Xls before this sheet's body or images are
        /// rendered.
        /// </summary>
        internal int ActiveSheet;
        internal TXlsCellRange[] CellRange;
        internal TExportHtmlCache Cache;
        internal string HtmlFileName;
        internal bool SaveImagesToDisk;

        internal TSheetState(ExcelFile aXls, string aHtmlFileName, int aActiveSheet, TXlsCellRange[] aCellRange, TExportHtmlCache aCache, bool aSaveImagesToDisk)
        {
            Xls = aXls;
            HtmlFileName = aHtmlFileName;
            ActiveSheet = aActiveSheet;
            CellRange = aCellRange;
            Cache = aCache;
            SaveImagesToDisk = aSaveImagesToDisk;
        }

        /// <summary>
        /// Wraps the caller's writer with this sheet's HtmlFileName; SaveBody passes the result to
        /// WriteBody.
        /// </summary>
        internal HtmlTextWriter GetHtmlWriter(TextWriter writer)
        {
            HtmlTextWriter ret = new HtmlTextWriter(writer, HtmlFileName);
            return ret;
        }
   }
}
