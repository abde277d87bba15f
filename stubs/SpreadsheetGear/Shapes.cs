// Stand-in for SpreadsheetGear.Shapes and SpreadsheetGear.Charts: the shapes of a sheet and the title of each chart.
// They are read from the workbook's drawing parts when it is opened (DocumentFormat.OpenXml, under ClosedXML) and
// live in memory; ClosedXML writes no charts, so a saved workbook has none.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Sheet = DocumentFormat.OpenXml.Spreadsheet.Sheet;
using ChartReference = DocumentFormat.OpenXml.Drawing.Charts.ChartReference;
using Title = DocumentFormat.OpenXml.Drawing.Charts.Title;
using Text = DocumentFormat.OpenXml.Drawing.Text;

namespace SpreadsheetGear.Shapes
{
    public interface IShapes : IEnumerable
    {
        IShape this[int index] { get; }
    }

    public interface IShape
    {
        Charts.IChart Chart { get; }
        void Delete();
    }

    class ShapeCollection : IShapes
    {
        readonly List<Shape> shapes;
        internal ShapeCollection(List<Shape> shapes) { this.shapes = shapes; }
        public IShape this[int index] => shapes[index];
        public IEnumerator GetEnumerator() => shapes.ToList().GetEnumerator();
    }

    /// <summary>A drawing object of a sheet; a chart carries its title, any other shape has no chart.</summary>
    class Shape : IShape, Charts.IChart, Charts.IChartTitle
    {
        readonly List<Shape> owner;
        readonly bool isChart;
        internal Shape(List<Shape> owner, string chartTitle) { this.owner = owner; isChart = chartTitle != null; Text = chartTitle; }

        public Charts.IChart Chart => isChart ? this : null;
        public Charts.IChartTitle ChartTitle => this;
        public string Text { get; set; }
        public void Delete() => owner.Remove(this);
        internal Shape CopyTo(List<Shape> list) => new Shape(list, isChart ? Text : null);
    }

    static class ChartReader
    {
        /// <summary>For each sheet name, its drawing objects in order: a chart's title text ("" when untitled), null for other shapes.</summary>
        internal static Dictionary<string, List<string>> Read(byte[] data)
        {
            var result = new Dictionary<string, List<string>>();
            using (var document = SpreadsheetDocument.Open(new MemoryStream(data), false))
            {
                var workbook = document.WorkbookPart;
                foreach (var sheet in workbook.Workbook.Descendants<Sheet>())
                {
                    var drawings = (workbook.GetPartById(sheet.Id) as WorksheetPart)?.DrawingsPart;
                    if (drawings?.WorksheetDrawing == null) continue;
                    result[sheet.Name] = drawings.WorksheetDrawing.ChildElements.Select(anchor =>
                    {
                        var reference = anchor.Descendants<ChartReference>().FirstOrDefault();
                        if (reference == null) return null;
                        var chart = (ChartPart)drawings.GetPartById(reference.Id);
                        var title = chart.ChartSpace.Descendants<Title>().FirstOrDefault();
                        return title == null ? "" : string.Concat(title.Descendants<Text>().Select(t => t.Text));
                    }).ToList();
                }
            }
            return result;
        }
    }
}

namespace SpreadsheetGear.Charts
{
    public interface IChart
    {
        IChartTitle ChartTitle { get; }
    }

    public interface IChartTitle
    {
        string Text { get; set; }
    }
}
