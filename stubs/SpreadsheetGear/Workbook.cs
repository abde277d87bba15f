// Stand-in for SpreadsheetGear's workbook API (Factory, IWorkbookSet, IWorkbooks, IWorkbook, ISheet, IWorksheet,
// ITab, INames, IName and the enums): the members the report code calls, over ClosedXML. Workbooks are read and
// written as xlsx whatever FileFormat asks for (ClosedXML writes no xls); charts are read with their titles but
// not written back, since ClosedXML keeps no charts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public enum FileFormat { OpenXMLWorkbook, XL97 }
    public enum ReferenceStyle { A1, R1C1 }
    public enum ValueType { Empty, Number, Text, Logical, Error }
    public enum FindLookIn { Formulas, Values }
    public enum LookAt { Whole, Part }
    public enum SearchOrder { ByRows, ByColumns }
    public enum SearchDirection { Next, Previous }
    public enum DeleteShiftDirection { Left, Up }

    public struct Color
    {
        public readonly byte R, G, B;
        Color(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; }
        public static Color FromArgb(int red, int green, int blue) => new Color(red, green, blue);
        internal XLColor ToXL() => XLColor.FromArgb(R, G, B);
    }

    public static class Colors
    {
        public static Color Blue => Color.FromArgb(0, 0, 255);
    }

    public static class Factory
    {
        public static IWorkbookSet GetWorkbookSet() => new WorkbookSet();

        public static IWorkbook GetWorkbook(string path) => new WorkbookSet().OpenFromMemory(File.ReadAllBytes(path));
    }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
        ReferenceStyle ReferenceStyle { get; set; }
        void GetLock();
        void ReleaseLock();
        string GetAddress(int row1, int column1, int row2, int column2, int baseRow, int baseColumn,
            bool rowAbsolute1, bool columnAbsolute1, bool rowAbsolute2, bool columnAbsolute2, bool external, ReferenceStyle referenceStyle);
    }

    public interface IWorkbooks
    {
        IWorkbook this[int index] { get; }
        IWorkbook OpenFromMemory(byte[] data);
        IWorkbook OpenFromStream(Stream stream);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        ISheets Sheets { get; }
        IWorksheet ActiveWorksheet { get; }
        ISheet ActiveSheet { get; }
        INames Names { get; }
        byte[] SaveToMemory(FileFormat fileFormat);
        void SaveToStream(Stream stream, FileFormat fileFormat);
        void Close();
    }

    public interface IWorksheets : IEnumerable
    {
        IWorksheet this[int index] { get; }
    }

    public interface ISheets
    {
        ISheet this[string name] { get; }
    }

    public interface ISheet
    {
        string Name { get; set; }
        int Index { get; }
        ITab Tab { get; }
        ISheet CopyAfter(ISheet sheet);
        void Delete();
        void Select();
        IRange EvaluateRange(string reference);
    }

    public interface IWorksheet : ISheet
    {
        IRange Cells { get; }
        IRange UsedRange { get; }
        IWorkbook Workbook { get; }
        IWorkbookSet WorkbookSet { get; }
        Shapes.IShapes Shapes { get; }
    }

    public interface ITab
    {
        Color Color { get; set; }
    }

    public interface INames : IEnumerable
    {
        IName Add(string name, string refersTo);
    }

    public interface IName
    {
        string Name { get; }
        IRange RefersToRange { get; }
        string RefersToR1C1 { get; }
        void Delete();
    }

    /// <summary>A set of workbooks sharing one lock; the first workbook is the one a view shows.</summary>
    class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        internal readonly List<Workbook> Books = new List<Workbook>();

        public IWorkbooks Workbooks => this;
        public ReferenceStyle ReferenceStyle { get; set; }
        public void GetLock() => Monitor.Enter(this);
        public void ReleaseLock() => Monitor.Exit(this);
        public IWorkbook this[int index] => Books[index];

        public IWorkbook OpenFromMemory(byte[] data)
        {
            var book = new Workbook(this, new XLWorkbook(new MemoryStream(data)), data);
            Books.Add(book);
            return book;
        }

        public IWorkbook OpenFromStream(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return OpenFromMemory(copy.ToArray());
        }

        internal Workbook AddBlank()
        {
            var xl = new XLWorkbook();
            xl.AddWorksheet("Sheet1");
            var book = new Workbook(this, xl, null);
            Books.Add(book);
            return book;
        }

        public string GetAddress(int row1, int column1, int row2, int column2, int baseRow, int baseColumn,
            bool rowAbsolute1, bool columnAbsolute1, bool rowAbsolute2, bool columnAbsolute2, bool external, ReferenceStyle referenceStyle)
        {
            string first = Range.CellAddress(row1, column1, rowAbsolute1, columnAbsolute1, referenceStyle, baseRow, baseColumn);
            string last = Range.CellAddress(row2, column2, rowAbsolute2, columnAbsolute2, referenceStyle, baseRow, baseColumn);
            return first == last ? first : first + ":" + last;
        }
    }

    class Workbook : IWorkbook
    {
        internal readonly WorkbookSet Set;
        internal readonly XLWorkbook XL;
        internal readonly List<Worksheet> List = new List<Worksheet>();
        internal Worksheet Active;

        internal Workbook(WorkbookSet set, XLWorkbook xl, byte[] data)
        {
            Set = set;
            XL = xl;
            var charts = data == null ? new Dictionary<string, List<string>>() : Shapes.ChartReader.Read(data);
            foreach (var sheet in xl.Worksheets.OrderBy(s => s.Position))
            {
                var wrapper = new Worksheet(this, sheet);
                if (charts.TryGetValue(sheet.Name, out var titles))
                    wrapper.ShapeList.AddRange(titles.Select(t => new Shapes.Shape(wrapper.ShapeList, t)));
                List.Add(wrapper);
            }
            Active = List.FirstOrDefault(s => s.XL.TabActive) ?? List.FirstOrDefault();
        }

        public IWorksheets Worksheets => new SheetList(this);
        public ISheets Sheets => new SheetList(this);
        public IWorksheet ActiveWorksheet => Active;
        public ISheet ActiveSheet => Active;
        public INames Names => new Names(this);

        public byte[] SaveToMemory(FileFormat fileFormat)
        {
            var stream = new MemoryStream();
            SaveToStream(stream, fileFormat);
            return stream.ToArray();
        }

        public void SaveToStream(Stream stream, FileFormat fileFormat)
        {
            foreach (var sheet in List)
                sheet.XL.TabActive = sheet.XL.TabSelected = sheet == Active;
            XL.SaveAs(stream);
        }

        public void Close() => Set.Books.Remove(this);

        internal Worksheet Find(string name) =>
            List.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        internal Worksheet Wrap(IXLWorksheet sheet) => Find(sheet.Name);
    }

    class SheetList : IWorksheets, ISheets
    {
        readonly Workbook book;
        internal SheetList(Workbook book) { this.book = book; }
        public IWorksheet this[int index] => book.List[index];
        public ISheet this[string name] => book.Find(name);
        public IEnumerator GetEnumerator() => book.List.ToList().GetEnumerator();
    }

    class Worksheet : IWorksheet, ITab
    {
        internal readonly Workbook Book;
        internal readonly IXLWorksheet XL;
        internal readonly List<Shapes.Shape> ShapeList = new List<Shapes.Shape>();

        internal Worksheet(Workbook book, IXLWorksheet xl) { Book = book; XL = xl; }

        public string Name { get => XL.Name; set => XL.Name = value; }
        public int Index => Book.List.IndexOf(this);
        public ITab Tab => this;
        Color ITab.Color { get => Color.FromArgb(XL.TabColor.Color.R, XL.TabColor.Color.G, XL.TabColor.Color.B); set => XL.TabColor = value.ToXL(); }
        public IRange Cells => new Range(this, new Area(0, 0, XLHelper.MaxRowNumber - 1, XLHelper.MaxColumnNumber - 1));
        public IWorkbook Workbook => Book;
        public IWorkbookSet WorkbookSet => Book.Set;
        public Shapes.IShapes Shapes => new Shapes.ShapeCollection(ShapeList);
        public void Select() => Book.Active = this;

        public IRange UsedRange
        {
            get
            {
                var used = XL.RangeUsed(XLCellsUsedOptions.All);
                return used == null ? new Range(this, new Area(0, 0, 0, 0)) : new Range(this, Area.Of(used.RangeAddress));
            }
        }

        /// <summary>Copies this sheet, from any workbook set, after the given sheet and makes the copy active.</summary>
        public ISheet CopyAfter(ISheet sheet)
        {
            var after = (Worksheet)sheet;
            var target = after.Book;
            string name = Name;
            for (int n = 2; target.Find(name) != null; n++)
                name = Name.Substring(0, Math.Min(Name.Length, 26)) + " (" + n + ")";
            var xl = XL.CopyTo(target.XL, name);
            xl.Position = after.XL.Position + 1;
            var copy = new Worksheet(target, xl);
            copy.ShapeList.AddRange(ShapeList.Select(s => s.CopyTo(copy.ShapeList)));
            target.List.Insert(after.Index + 1, copy);
            target.Active = copy;
            return copy;
        }

        /// <summary>Deleting the active sheet makes the sheet before it active (the first one when it was first).</summary>
        public void Delete()
        {
            int index = Index;
            XL.Delete();
            Book.List.Remove(this);
            if (Book.Active == this)
                Book.Active = Book.List.Count == 0 ? null : Book.List[Math.Max(0, index - 1)];
        }

        /// <summary>A reference such as "'Sheet 1'!$B$2:C4", "A1" or a defined name; null when it names nothing.</summary>
        public IRange EvaluateRange(string reference)
        {
            string text = (reference ?? "").TrimStart('=').Trim();
            Worksheet sheet = this;
            int bang = text.LastIndexOf('!');
            if (bang >= 0)
            {
                sheet = Book.Find(text.Substring(0, bang).Trim('\''));
                text = text.Substring(bang + 1);
            }
            if (sheet == null || text.Length == 0)
                return null;
            if (bang < 0)
            {
                var name = ((Names)Book.Names).All().FirstOrDefault(n => string.Equals(n.Name, text, StringComparison.OrdinalIgnoreCase));
                if (name != null)
                    return name.RefersToRange;
            }
            try
            {
                return new Range(sheet, text.Replace("$", "").Split(',').Select(a => Area.Of(sheet.XL.Range(a).RangeAddress)).ToArray());
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    class Names : INames
    {
        readonly Workbook book;
        internal Names(Workbook book) { this.book = book; }

        internal IEnumerable<DefinedName> All() =>
            book.XL.DefinedNames.Select(n => new DefinedName(book, n))
                .Concat(book.List.SelectMany(s => s.XL.DefinedNames.Select(n => new DefinedName(book, n))));

        public IEnumerator GetEnumerator() => All().ToList().GetEnumerator();

        public IName Add(string name, string refersTo) => new DefinedName(book, book.XL.DefinedNames.Add(name, refersTo.TrimStart('=')));
    }

    class DefinedName : IName
    {
        readonly Workbook book;
        readonly IXLDefinedName name;
        internal DefinedName(Workbook book, IXLDefinedName name) { this.book = book; this.name = name; }

        public string Name => name.Name;
        public void Delete() => name.Delete();

        public IRange RefersToRange
        {
            get
            {
                var ranges = name.Ranges.ToList();
                var sheet = ranges.Count == 0 ? null : book.Wrap(ranges[0].Worksheet);
                if (sheet == null)
                    return null;
                return new Range(sheet, ranges.Where(r => r.Worksheet.Name == sheet.Name).Select(r => Area.Of(r.RangeAddress)).ToArray());
            }
        }

        public string RefersToR1C1 => "=" + (RefersToRange?.GetAddress(true, true, ReferenceStyle.R1C1, true, null) ?? name.RefersTo);
    }
}
