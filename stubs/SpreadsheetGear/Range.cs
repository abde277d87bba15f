// Stand-in for SpreadsheetGear's IRange and IFont over ClosedXML: one or more rectangular areas of a sheet, with
// the reads, writes, set operations, search and deletes that the report code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public interface IRange : IEnumerable
    {
        IRange this[int row, int column] { get; }
        IRange this[string address] { get; }
        object Value { get; set; }
        ValueType ValueType { get; }
        string Formula { get; set; }
        IRange EntireRow { get; }
        IRange Columns { get; }
        IRange Cells { get; }
        bool Hidden { get; set; }
        IFont Font { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        string Address { get; }
        void AutoFit();
        IRange Offset(int rowOffset, int columnOffset);
        IRange Intersect(IRange range);
        IRange Subtract(IRange range);
        string GetAddress(bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, bool external, IFormatProvider provider);
        void Delete();
        void Delete(DeleteShiftDirection shiftDirection);
        IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase);
    }

    public interface IFont
    {
        Color Color { get; set; }
    }

    /// <summary>Zero-based, inclusive cell rectangle.</summary>
    struct Area
    {
        public readonly int R1, C1, R2, C2;
        public Area(int r1, int c1, int r2, int c2) { R1 = r1; C1 = c1; R2 = r2; C2 = c2; }

        public static Area Of(IXLRangeAddress a) =>
            new Area(a.FirstAddress.RowNumber - 1, a.FirstAddress.ColumnNumber - 1, a.LastAddress.RowNumber - 1, a.LastAddress.ColumnNumber - 1);

        public bool IsEmpty => R1 > R2 || C1 > C2;
        public Area Intersect(Area o) => new Area(Math.Max(R1, o.R1), Math.Max(C1, o.C1), Math.Min(R2, o.R2), Math.Min(C2, o.C2));

        /// <summary>This area less another: the bands above, below, left and right of their overlap.</summary>
        public IEnumerable<Area> Minus(Area o)
        {
            var cut = Intersect(o);
            if (cut.IsEmpty) return new[] { this };
            return new[]
            {
                new Area(R1, C1, cut.R1 - 1, C2), new Area(cut.R2 + 1, C1, R2, C2),
                new Area(cut.R1, C1, cut.R2, cut.C1 - 1), new Area(cut.R1, cut.C2 + 1, cut.R2, C2)
            }.Where(a => !a.IsEmpty);
        }
    }

    class Range : IRange, IFont
    {
        readonly Worksheet sheet;
        readonly Area[] areas;

        internal Range(Worksheet sheet, params Area[] areas) { this.sheet = sheet; this.areas = areas; }

        Area First => areas[0];
        IXLRange XL(Area a) => sheet.XL.Range(a.R1 + 1, a.C1 + 1, a.R2 + 1, a.C2 + 1);
        IEnumerable<IXLCell> XLCells() =>
            areas.SelectMany(a => Enumerable.Range(a.R1, a.R2 - a.R1 + 1).SelectMany(r => Enumerable.Range(a.C1, a.C2 - a.C1 + 1).Select(c => sheet.XL.Cell(r + 1, c + 1))));
        IXLCell Cell => sheet.XL.Cell(First.R1 + 1, First.C1 + 1);

        public IRange this[int row, int column] => new Range(sheet, new Area(First.R1 + row, First.C1 + column, First.R1 + row, First.C1 + column));

        public IRange this[string address]
        {
            get
            {
                var a = Area.Of(sheet.XL.Range(address.Replace("$", "")).RangeAddress);
                return new Range(sheet, new Area(a.R1 + First.R1, a.C1 + First.C1, a.R2 + First.R1, a.C2 + First.C1));
            }
        }

        public object Value
        {
            get
            {
                var v = Cell.Value;
                switch (v.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return v.GetBoolean();
                    case XLDataType.Text: return v.GetText();
                    case XLDataType.Error: return v.GetError();
                    default: return v.GetUnifiedNumber();
                }
            }
            // As typed into a cell: "=..." enters a formula, a leading apostrophe keeps the rest as text.
            set
            {
                foreach (var cell in XLCells())
                {
                    if (value is string s && s.StartsWith("=") && s.Length > 1)
                        cell.FormulaA1 = s.Substring(1);
                    else if (value is string t && t.StartsWith("'"))
                        cell.Value = t.Substring(1);
                    else
                        cell.Value = XLCellValue.FromObject(value, CultureInfo.InvariantCulture);
                }
            }
        }

        public ValueType ValueType
        {
            get
            {
                switch (Cell.Value.Type)
                {
                    case XLDataType.Blank: return ValueType.Empty;
                    case XLDataType.Boolean: return ValueType.Logical;
                    case XLDataType.Text: return ValueType.Text;
                    case XLDataType.Error: return ValueType.Error;
                    default: return ValueType.Number;
                }
            }
        }

        public string Formula
        {
            get => Cell.HasFormula ? "=" + Cell.FormulaA1 : Cell.GetFormattedString(CultureInfo.InvariantCulture);
            set
            {
                if (string.IsNullOrEmpty(value))
                    foreach (var cell in XLCells()) cell.Clear(XLClearOptions.Contents);
                else
                    Value = value;
            }
        }

        public IRange EntireRow => new Range(sheet, areas.Select(a => new Area(a.R1, 0, a.R2, XLHelper.MaxColumnNumber - 1)).ToArray());
        public IRange Columns => this;
        public IRange Cells => this;
        public IFont Font => this;
        public int RowCount => First.R2 - First.R1 + 1;
        public int ColumnCount => First.C2 - First.C1 + 1;
        public string Address => GetAddress(true, true, ReferenceStyle.A1, false, null);

        Color IFont.Color
        {
            get => Color.FromArgb(Cell.Style.Font.FontColor.Color.R, Cell.Style.Font.FontColor.Color.G, Cell.Style.Font.FontColor.Color.B);
            set { foreach (var a in areas) XL(a).Style.Font.FontColor = value.ToXL(); }
        }

        /// <summary>Hides or shows the columns of the range.</summary>
        public bool Hidden
        {
            get => sheet.XL.Column(First.C1 + 1).IsHidden;
            set
            {
                foreach (var a in areas)
                    for (int c = a.C1; c <= a.C2; c++)
                        if (value) sheet.XL.Column(c + 1).Hide(); else sheet.XL.Column(c + 1).Unhide();
            }
        }

        /// <summary>Fits the width of the range's columns to the range's contents.</summary>
        public void AutoFit()
        {
            foreach (var a in areas)
                for (int c = a.C1; c <= a.C2; c++)
                    sheet.XL.Column(c + 1).AdjustToContents(a.R1 + 1, a.R2 + 1);
        }

        public IRange Offset(int rowOffset, int columnOffset) =>
            new Range(sheet, areas.Select(a => new Area(a.R1 + rowOffset, a.C1 + columnOffset, a.R2 + rowOffset, a.C2 + columnOffset)).ToArray());

        public IRange Intersect(IRange range)
        {
            var other = (Range)range;
            if (other == null || other.sheet != sheet) return null;
            var parts = areas.SelectMany(a => other.areas.Select(o => a.Intersect(o))).Where(a => !a.IsEmpty).ToArray();
            return parts.Length == 0 ? null : new Range(sheet, parts);
        }

        public IRange Subtract(IRange range)
        {
            var other = (Range)range;
            if (other == null || other.sheet != sheet) return this;
            IEnumerable<Area> parts = areas;
            foreach (var o in other.areas)
                parts = parts.SelectMany(a => a.Minus(o)).ToList();
            var result = parts.ToArray();
            return result.Length == 0 ? null : new Range(sheet, result);
        }

        public string GetAddress(bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, bool external, IFormatProvider provider)
        {
            string prefix = external ? "'" + sheet.Name.Replace("'", "''") + "'!" : "";
            return string.Join(",", areas.Select(a =>
            {
                string first = CellAddress(a.R1, a.C1, rowAbsolute, columnAbsolute, referenceStyle, 0, 0);
                string last = CellAddress(a.R2, a.C2, rowAbsolute, columnAbsolute, referenceStyle, 0, 0);
                return prefix + (first == last ? first : first + ":" + last);
            }));
        }

        /// <summary>A1 ("$B$3", "B3") or R1C1 ("R3C2", relative "R[2]C[1]" from the base cell).</summary>
        internal static string CellAddress(int row, int column, bool rowAbsolute, bool columnAbsolute, ReferenceStyle style, int baseRow, int baseColumn)
        {
            if (style == ReferenceStyle.R1C1)
                return (rowAbsolute ? "R" + (row + 1) : "R[" + (row - baseRow) + "]") + (columnAbsolute ? "C" + (column + 1) : "C[" + (column - baseColumn) + "]");
            return (columnAbsolute ? "$" : "") + XLHelper.GetColumnLetterFromNumber(column + 1) + (rowAbsolute ? "$" : "") + (row + 1);
        }

        /// <summary>Deletes whole rows when the range spans every column, else shifts the cells below up.</summary>
        public void Delete()
        {
            if (areas.All(a => a.C1 == 0 && a.C2 == XLHelper.MaxColumnNumber - 1))
                foreach (var a in areas.OrderByDescending(a => a.R1)) sheet.XL.Rows(a.R1 + 1, a.R2 + 1).Delete();
            else
                Delete(DeleteShiftDirection.Up);
        }

        public void Delete(DeleteShiftDirection shiftDirection)
        {
            foreach (var a in areas.OrderByDescending(a => a.R1))
                XL(a).Delete(shiftDirection == DeleteShiftDirection.Up ? XLShiftDeletedCells.ShiftCellsUp : XLShiftDeletedCells.ShiftCellsLeft);
        }

        /// <summary>The next cell after 'after' (or from the start) whose formula or value text matches, wrapping round; null when none does.</summary>
        public IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase)
        {
            var cells = XLCells().Where(c => !c.IsEmpty());
            cells = searchOrder == SearchOrder.ByRows
                ? cells.OrderBy(c => c.Address.RowNumber).ThenBy(c => c.Address.ColumnNumber)
                : cells.OrderBy(c => c.Address.ColumnNumber).ThenBy(c => c.Address.RowNumber);
            var list = cells.ToList();
            if (searchDirection == SearchDirection.Previous) list.Reverse();
            int start = 0;
            if (after is Range from)
                start = list.FindIndex(c => c.Address.RowNumber == from.First.R1 + 1 && c.Address.ColumnNumber == from.First.C1 + 1) + 1;
            var comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int i = 0; i < list.Count; i++)
            {
                var cell = list[(start + i) % list.Count];
                string text = lookIn == FindLookIn.Formulas && cell.HasFormula ? "=" + cell.FormulaA1 : cell.GetFormattedString(CultureInfo.InvariantCulture);
                if (lookAt == LookAt.Whole ? string.Equals(text, what, comparison) : text.IndexOf(what, comparison) >= 0)
                    return new Range(sheet, new Area(cell.Address.RowNumber - 1, cell.Address.ColumnNumber - 1, cell.Address.RowNumber - 1, cell.Address.ColumnNumber - 1));
            }
            return null;
        }

        /// <summary>Each cell of every area, row by row.</summary>
        public IEnumerator GetEnumerator() =>
            areas.SelectMany(a => Enumerable.Range(a.R1, a.R2 - a.R1 + 1).SelectMany(r => Enumerable.Range(a.C1, a.C2 - a.C1 + 1).Select(c => Single(r, c))))
                .GetEnumerator();

        IRange Single(int row, int column) => new Range(sheet, new Area(row, column, row, column));
    }
}
