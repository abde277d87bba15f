/*
 * Moves a ratio block between sheets and returns the rows linked to a named range.
 * ExpandedControlLinks returns the named range's own row plus four rows at fixed offsets below it.
 * SpreadsheetRatio.ExtractFormulas must run first. It stores the block's absolute R1C1 address and
 * replaces each text cell that starts with "=" with a quoted literal, keeping the original text in
 * a FormulaCell. CopyToSheet parses that address to define the same name on another sheet, widened
 * by a number of columns. RestoreFormulas writes the saved texts back at the same relative
 * positions. Calling CopyToSheet before ExtractFormulas leaves address null and throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using SpreadsheetGear;

namespace A
{
    /// <summary>
    /// Link extended controls with ratios.Named range
    /// </summary>
    public class ExtendedControlLinks
    {
        public ExtendedControlLinks()
        {
        }

        /// <summary>
        /// Get link extended controls' named ranges
        /// </summary>
        public static List<IRange> GetLinkedRows(IWorksheet sheet, IName name)
        {
            // If the name refers to row 5, the returned rows are 5, 12, 18, 24 and 30.
            IRange entireRow = name.RefersToRange.EntireRow;

            IRange secondRow = entireRow
                .Offset(7, 0)
                .EntireRow;
            IRange thirdRow = entireRow
                .Offset(13, 0)
                .EntireRow;
            IRange fourthRow = entireRow
                .Offset(19, 0)
                .EntireRow;
            IRange fifthRow = entireRow
                .Offset(25, 0)
                .EntireRow;

            return new List<IRange>
            {
                entireRow,
                secondRow,
                thirdRow,
                fourthRow,
                fifthRow
            };
        }
    }

    /// <summary>
    /// Spreadsheet ratio
    /// </summary>
    public class SpreadsheetRatio
    {
        private string name;
        private string address;
        private List<FormulaCell> formulas = new List<FormulaCell>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SpreadsheetRatio(IName name)
        {
            this.name = name.Name;
        }

        /// <summary>
        /// Add copy to new spreadsheet.
        /// </summary>
        public IName CopyToSheet(IWorksheet sheet, int offset)
        {
            // Anchored at the end, the pattern takes the last R…C… pair, so "Sheet1!R3C2" yields 3
            // and 2. Absolute R1C1 addresses have no brackets, so the digits match directly.
            var regex = new Regex("R(\\d+)C(\\d+)$");
            // A single-cell address has no colon, so separator is -1 and the Substring call below
            // throws ArgumentOutOfRangeException.
            var separator = this.address.IndexOf(':');

            string startAddress = this.address.Substring(0, separator);
            string endAddress = this.address.Substring(separator + 1);

            var endMatch = regex.Match(endAddress);
            // The first group holds the row number and the second the column number of the R1C1
            // reference at the end of the part, and both are parsed as integers below.
            string endRow = endMatch.Groups[1].Value;
            string endColumn = endMatch.Groups[2].Value;
            // Only the end column is shifted, so offset widens the range. For R3C2:R10C5 with
            // offset 2, the end column becomes 7.
            int shiftedEndColumn = int.Parse(endColumn) + offset;

            var startMatch = regex.Match(startAddress);
            string startRow = startMatch.Groups[1].Value;
            string startColumn = startMatch.Groups[2].Value;

            // GetAddress takes zero-based indexes, hence the -1 on each value. R3C2 to R10C7
            // becomes "B3:G10" with relative references, giving "=SheetName!B3:G10".
            var refersTo = "=" + sheet.Name + "!" + sheet.WorkbookSet.GetAddress(int.Parse(startRow) - 1, int.Parse(startColumn) - 1, int.Parse(endRow) - 1, shiftedEndColumn - 1, 1, 1, false, false, false, false, false, ReferenceStyle.A1);

            return sheet.Workbook.Names.Add(this.name, refersTo);
        }

        /// <summary>
        /// Restore extracted formulas into range
        /// </summary>
        public void RestoreFormulas(IRange range)
        {
            foreach (var formula in formulas)
            {
                formula.Restore(range);
            }
        }

        /// <summary>
        /// Extract formulas as text, excluding the intersecting range
        /// </summary>
        public void ExtractFormulas(IWorksheet sheet, IName name, IName excludedName)
        {
            var range = GetRangeWithout(name, excludedName);
            // Stored in absolute R1C1 form because CopyToSheet parses it with the R(\d+)C(\d+)
            // pattern.
            this.address = range.GetAddress(true, true, ReferenceStyle.R1C1, true, CultureInfo.InvariantCulture);
            for (int row = 0; row < range.RowCount; row++)
            {
                for (int column = 0; column < range.ColumnCount; column++)
                {
                    // Only text cells are considered, so real formulas are left untouched. Only
                    // text that looks like a formula is saved and neutralised.
                    if (range[row, column].ValueType != SpreadsheetGear.ValueType.Text) continue;
                    if (!range[row, column].Value.ToString().StartsWith("=")) continue;
                    // Row and column are relative to the range, which is the form
                    // FormulaCell.Restore expects.
                    var formula = new FormulaCell(row, column, range[row, column].Value.ToString());
                    this.formulas.Add(formula);
                    // The leading "=" is dropped and an apostrophe is added, so "=A1+B1" is stored
                    // as "'A1+B1". The cell keeps literal text instead of the formula.
                    range[row, column].Value = "'" + range[row, column].Value.ToString().Substring(1);
                }
            }
        }

        private IRange GetRangeWithout(IName name, IName excludedName)
        {
            // Intersect returns null when the ranges do not overlap, and then the whole named
            // range is used.
            var intersection = name.RefersToRange.Intersect(excludedName.RefersToRange);
            if (intersection == null) return name.RefersToRange;
            return name.RefersToRange.Subtract(intersection);
        }
    }
}
