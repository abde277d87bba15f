using System;
using System.Diagnostics.CodeAnalysis;

using FlexCel.Core;

namespace FlexCel.Core
{
    internal static partial class TCellAddressHelper
    {
        #region RefListEditor
        internal static void SplitFileName(string SheetPlusFilename, out string FileName, out string Sheets)
        {
            // The quotes are removed before splitting, so a quoted file and sheet prefix is
            // handled as plain text.
            string s = UnQuote(SheetPlusFilename);
            FileName = null;
            Sheets = s;
            int p = s.LastIndexOf(TFormulaMessages.TokenString(TFormulaToken.FmSheetSep), StringComparison.OrdinalIgnoreCase);
            // A file name is split off only when there is text both before and after the last
            // separator.
            if (p > 0 && p + 1 < s.Length)
            {
                FileName = s.Substring(0, p);

                // Only the text after the first external file separator is kept as the file name.
                int l = FileName.IndexOf(TFormulaMessages.TokenString(TFormulaToken.FmExternalFileSep), StringComparison.OrdinalIgnoreCase);
                if (l >= 0) FileName = FileName.Substring(l + 1);

                Sheets = s.Substring(p + 1);
            }
        }

        private static bool TryParseUnquotedSheet(ExcelFile Xls, string sheetAndFileName, [Borrower] out ExcelFile LocalXls, out string LocalXlsName, out int sheet1, out int sheet2)
        {
            LocalXls = Xls;
            sheet1 = -1; sheet2 = -1;

            string Sheets;
            SplitFileName(sheetAndFileName, out LocalXlsName, out Sheets);
            // The text may contain at most one range separator, which gives a single sheet or a
            // sheet range.
            string[] sheetNames = Sheets.Split(TFormulaMessages.TokenChar(TFormulaToken.FmRangeSep));
            if (sheetNames.Length > 2 || sheetNames.Length < 1) return false;

            if (LocalXlsName != null)
            {
                // A named file must resolve to a supporting workbook. Otherwise the reference
                // fails.
                LocalXls = Xls.GetSupportingFile(LocalXlsName);
                if (LocalXls == null) return false;
            }

            sheet1 = LocalXls.GetSheetIndex(sheetNames[0], false);
            if (sheet1 < 0) return false;
            // A single sheet reports the same index for both ends of the range.
            sheet2 = sheet1;
            if (sheetNames.Length > 1)
            {
                sheet2 = LocalXls.GetSheetIndex(sheetNames[1], false);
                if (sheet2 < 0) return false;
            }
            return true;
        }
        #endregion

        #region Parse Address
        /// <summary>
        /// Parses an address string in A1 or R1C1 format.
        /// </summary>
        internal static void ParseAddress(ExcelFile Xls, string s, int activeSheet, out ExcelFile LocalXls, out string LocalXlsName,
            out int sheet1, out int sheet2,
            out int row1, out int col1, out int row2, out int col2)
        {
            if (!TryParseAddress(Xls, s, activeSheet, out LocalXls, out LocalXlsName,
                out sheet1, out sheet2,
                out row1, out col1, out row2, out col2))
            {
                FlxMessages.ThrowException(FlxErr.ErrInvalidAddress, s);
            }
        }

        internal static bool TryParseAddress(ExcelFile Xls, string s, int activeSheet, out ExcelFile LocalXls, out string LocalXlsName,
             out int sheet1, out int sheet2,
             out int row1, out int col1, out int row2, out int col2)
        {
            return TryParseAddress(Xls, s, activeSheet, out LocalXls, out LocalXlsName,
                out sheet1, out sheet2, out row1, out col1, out row2, out col2, TReferenceStyle.A1, 1, 1);
        }

        ///<param name="Xls">The main xls file where the references are parsed from. Could be a supporting Xls file.</param>
        ///<param name="s">The reference to parse.</param>
        ///<param name="activeSheet">The current sheet, in 0 based indexing.</param>
        ///<param name="RefStyle">The reference style used in this reference. A1 with strings A1, B3, R1:R2, etc, or R1C1 with strings like R1C1, R[-3:-6]C1, etc...</param>
        ///<param name="CellRow">The row where this reference is used. Used to convert R[4] to the appropiate row. In 1 based indexing.</param>
        ///<param name="CellCol">The col where this reference is used. Used to convert C[4] to the appropiate column. In 1 based indexing.</param>
        ///<param name="LocalXls">The file where the reference was found. Usually the original, but could be a supporting file if [1].B3 style is used.</param>
        ///<param name="LocalXlsName">The name of the file if the referenced used a [1].B3 prefix, null otherwise. External references to .xlsx files will omit the extension.</param>
        ///<param name="sheet1">First referenced sheet. In 0 based indexing.</param>
        ///<param name="sheet2">Second referenced sheet, if a sheet range is specified, in 0 based indexing. Will be equal to sheet1 if no sheet2 was specified.</param>
        ///<param name="row1">The first row of the parsed reference (top left), 1 based.</param>
        ///<param name="col1">The first column of the parsed reference (top left), 1 based.</param>
        ///<param name="row2">The last row of the parsed reference (bottom right), 1 based.</param>
        ///<param name="col2">The last column of the parsed reference (bottom right), 1 based.</param>
        ///<returns>Returnes false if the reference could not be parsed.</returns>
        internal static bool TryParseAddress(ExcelFile Xls, string s, int activeSheet, [Borrower] out ExcelFile LocalXls, out string LocalXlsName,
            out int sheet1, out int sheet2,
            out int row1, out int col1, out int row2, out int col2,
            TReferenceStyle RefStyle, int CellRow, int CellCol)
        {
            LocalXlsName = null;
            int start = 0;
            // These defaults are what a caller sees when the method returns false.
            row1 = 0; col1 = 0; row2 = -1; col2 = -1;
            LocalXls = Xls;
            sheet1 = -1; sheet2 = -1;

            // The reference is searched for the sheet separator before unquoting, so a separator
            // inside a quoted name also sends parsing down this path.
            if (s.IndexOf(TFormulaMessages.TokenChar(TFormulaToken.FmSheetSep)) >= 0)
            {

                // Without a workbook there is nothing to resolve sheet names against.
                if (Xls == null) return false;
                if (!(TCellAddress.TryUnquote(s, out string Sheets, out start))) return false;
                if (!TryParseUnquotedSheet(Xls, Sheets, out LocalXls, out LocalXlsName,
                    out sheet1, out sheet2)) return false;

                // The unquoted name must be followed by the separator and at least one more
                // character for the cell part.
                if (start < 0 || start + 1 >= s.Length || s[start] != TFormulaMessages.TokenChar(TFormulaToken.FmSheetSep)) return false;
                start++; //skip !
            }
            else
            {
                LocalXls = Xls;
                sheet1 = activeSheet;
                sheet2 = activeSheet;
            }

            // A colon splits the cell part into the two corners. Three or more parts are rejected.
            string[] range = s.Substring(start).Split(TFormulaMessages.TokenChar(TFormulaToken.FmRangeSep));
            if (range.Length > 2 || range.Length < 1) return false;

            // Whole-row or whole-column forms such as 1:3 or A:C are tried first, but only in A1
            // style with a range separator.
            if (RefStyle == TReferenceStyle.A1 && range.Length == 2) //for R1C1 we need to resolve first then check for full rows.
            {
                if (TryA1FullReferences(range, out row1, out row2, out col1, out col2)) return true;
            }

            // One instance is reused for both corners. With a single corner, row2 and col2 repeat
            // row1 and col1.
            TCellAddress Cell = new TCellAddress();
            if (!Cell.TrySetCellRef(range[0], RefStyle, CellRow, CellCol, true, out bool IsFullColRange, out bool IsFullRowRange, out _)) return false;
            row1 = Cell.Row;
            col1 = Cell.Col;

            bool IsFullColRange2 = IsFullColRange, IsFullRowRange2 = IsFullRowRange;
            if (range.Length == 2)
            {
                if (!Cell.TrySetCellRef(range[1], RefStyle, CellRow, CellCol, true, out IsFullColRange2, out IsFullRowRange2, out _)) return false;
            }

            row2 = Cell.Row;
            col2 = Cell.Col;

            // A part expands to full width or height only when both corners lack it.
            if (IsFullColRange && IsFullColRange2)
            {
                col1 = 1;
                col2 = FlxConsts.Max_Columns + 1;
            }

            if (IsFullRowRange && IsFullRowRange2)
            {
                row1 = 1;
                row2 = FlxConsts.Max_Rows + 1;
            }

            return true;
        }

        private static bool GetFullCol(string v, out int Col)
        {
            // A single leading '$' is skipped. The rest must be all letters for the value to count
            // as a full column.
            bool absolute = v.Length > 0 && v[0] == TFormulaMessages.TokenChar(TFormulaToken.FmAbsolute);
            int p = 0; if (absolute) p++;
            p = TCellAddress.ReadSimpleCol(v, p, false, out Col);
            return p == v.Length;
        }

        private static bool GetFullRow(string v, out int Row)
        {
            // A single leading '$' is skipped. The rest must be all digits for the value to count
            // as a full row.
            bool absolute = v.Length > 0 && v[0] == TFormulaMessages.TokenChar(TFormulaToken.FmAbsolute);
            int p = 0; if (absolute) p++;
            p = TCellAddress.ReadSimpleRow(v, p, out Row);
            return p == v.Length;
        }

        internal static string UnQuote(string QuotedString)
        {
            char QuoteSheetChar = TFormulaMessages.TokenChar(TFormulaToken.FmSheetQuote);
            return FlxUtils.UnQuote(QuotedString, QuoteSheetChar);
        }
        #endregion
    }
}
