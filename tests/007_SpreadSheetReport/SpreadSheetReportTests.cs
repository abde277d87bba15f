using System.Collections.Generic;
using System.IO;
using System.Linq;
using A;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using FlexCel.Core;
using FlexCel.LiveTable;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SpreadSheetReport;
using SpreadSheetReport.Sheets;
using Xunit;
using Charts = DocumentFormat.OpenXml.Drawing.Charts;
using Drawing = DocumentFormat.OpenXml.Drawing;
using Xdr = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace Tests.SpreadSheetReportTests
{
    public class SpreadSheetReportTests
    {
        /// <summary>An xlsx of the given sheets, each with its cells (A1 address, value; "=..." stays text).</summary>
        static byte[] Workbook(params (string sheet, (string cell, object value)[] cells)[] sheets)
        {
            using (var workbook = new XLWorkbook())
            {
                foreach (var (sheet, cells) in sheets)
                {
                    IXLWorksheet worksheet = workbook.AddWorksheet(sheet);
                    foreach (var (cell, value) in cells)
                        worksheet.Cell(cell).Value = XLCellValue.FromObject(value);
                }
                var stream = new MemoryStream();
                workbook.SaveAs(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void RatioSheetReplacesTheOldOneAfterTheSheetBeforeIt()
        {
            byte[] input = Workbook(("Summary", new[] { ("A1", (object)"Sales") }), ("Ratio Analysis", new[] { ("A1", (object)"old") }), ("Notes", new (string, object)[0]));

            Stream output = ReportUtils.AddRatioSheet(new MemoryStream(input));

            IWorkbook result = Factory.GetWorkbookSet().Workbooks.OpenFromStream(output);
            Assert.Equal(new[] { "Summary", "Ratio Analysis", "Notes" }, result.Worksheets.Cast<ISheet>().Select(s => s.Name));
            Assert.Null(result.Worksheets[1].Cells["A1"].Value);
            Assert.Equal("Sales", result.Worksheets[0].Cells["A1"].Value);
        }

        [Fact]
        public void LinkedRowsFollowTheNamedRowAtFixedSteps()
        {
            IWorkbook workbook = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(Workbook(("Ratios", new (string, object)[0])));
            IName name = workbook.Names.Add("Margin", "=Ratios!$B$3:$D$3");

            List<IRange> rows = ExtendedControlLinks.GetLinkedRows(workbook.Worksheets[0], name);

            Assert.Equal(new[] { "$3:$3", "$10:$10", "$16:$16", "$22:$22", "$28:$28" },
                rows.Select(r => r.Address.Replace("$A", "").Replace("$XFD", "")));
        }

        [Fact]
        public void RatioFormulasStoredAsTextAreKeptAsideOutsideTheExcludedRangeAndRestoredAsFormulas()
        {
            IWorkbook workbook = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(Workbook(("Ratios", new[]
            {
                ("A1", (object)4.0), ("B2", "=A1*2"), ("C2", "=A1/2"), ("B3", "=A1+1"), ("C3", "Label")
            })));
            IWorksheet sheet = workbook.Worksheets[0];
            IName ratio = workbook.Names.Add("Ratio", "=Ratios!$B$2:$C$3");
            IName excluded = workbook.Names.Add("Excluded", "=Ratios!$C$2:$C$3");
            var spreadsheetRatio = new SpreadsheetRatio(ratio);

            spreadsheetRatio.ExtractFormulas(sheet, ratio, excluded);

            Assert.Equal("A1*2", sheet.Cells["B2"].Value);
            Assert.Equal("A1+1", sheet.Cells["B3"].Value);
            Assert.Equal("=A1/2", sheet.Cells["C2"].Value);
            spreadsheetRatio.RestoreFormulas(sheet.Cells["B2:B3"]);
            Assert.Equal("=A1*2", sheet.Cells["B2"].Formula);
            Assert.Equal(5.0, sheet.Cells["B3"].Value);
        }

        [Fact]
        public void CopiedSheetTakesThePlaceOfTheViewsBlankSheetWithThePrimaryTab()
        {
            var view = new WorkbookView();
            byte[] rendered = Workbook(("Rendered", new[] { ("A1", (object)"Budget for the year"), ("B2", 1500.0) }), ("Unused", new (string, object)[0]));

            new WorkbookSheetCopier().CopySheet(rendered, view, true, "Budget");
            WorkbookSheetCopier.AutoFitColumns(view);

            Assert.Equal(new[] { "Budget" }, view.ActiveWorkbook.Worksheets.Cast<ISheet>().Select(s => s.Name));
            Assert.Equal("Budget", view.ActiveSheet.Name);
            Assert.Equal(SheetTabColors.Primary, view.ActiveSheet.Tab.Color);
            Assert.Equal(1500.0, view.ActiveWorksheet.Cells["B2"].Value);
        }

        [Fact]
        public void BandOrganizersFollowTheirSheetsWhenSheetsAreDeleted()
        {
            var view = new WorkbookView();
            byte[] rendered = Workbook(("Report", new (string, object)[0]));
            var tracker = new SheetBandRegistry();
            var copier = new WorkbookSheetCopier();
            copier.CopySheet(rendered, view, false, "First");
            copier.CopySheet(rendered, view, false, "Second");
            var organizer = new BandOrganizer(new TXlsCellRange(1, 1, 2, 2), new TXlsCellRange(1, 1, 2, 2), 0);

            tracker.AddSheet(view.ActiveSheet, organizer);
            Assert.Equal(2, organizer.SheetIndex);
            view.ActiveWorkbook.Worksheets[0].Delete();
            tracker.UpdateSheetIndexes();

            Assert.Equal(1, organizer.SheetIndex);
            Assert.Same(organizer, tracker.Organizers[view.ActiveWorkbook.Worksheets[1]]);
        }

        [Fact]
        public void IntervalCalculationsAreFoundWithoutTheHyphensOfTheTableName()
        {
            var service = new CalculationService();
            service.Register("Sales-2-Q", (left, right, ordinate) => new List<DateRange> { new DateRange(new System.DateTime(2024, 1, 1), new System.DateTime(2024, 1, 31)) });
            service.Register<string>("Sales-2-Q", (table, left, top, right, bottom) => new List<string> { table.TableName + ":" + top });

            Assert.Single(service.Calculate(new LiveDataTable { TableName = "Sales2Q" }, 1, 2));
            Assert.Equal(new[] { "Sales-2-Q:5" }, service.Calculate<string>(new LiveDataTable { TableName = "Sales-2-Q" }, 1, 5, 2, 6));
            Assert.Throws<System.Exception>(() => service.Calculate<string>(new LiveDataTable { TableName = "Sales2Q" }, 1, 5, 2, 6));
        }

        [Fact]
        public void ChartTitlesNameTheDepartmentAndCategoryCharts()
        {
            byte[] data = Workbook(("Charts", new[] { ("A1", (object)1.0) }));
            var stream = new MemoryStream();
            stream.Write(data, 0, data.Length);
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, true))
            {
                DrawingsPart drawings = document.WorkbookPart.WorksheetParts.Single().AddNewPart<DrawingsPart>();
                drawings.WorksheetDrawing = new Xdr.WorksheetDrawing();
                foreach (string title in new[] { "Sales", "Costs" })
                {
                    ChartPart chart = drawings.AddNewPart<ChartPart>();
                    chart.ChartSpace = new Charts.ChartSpace(new Charts.Chart(new Charts.Title(new Charts.ChartText(new Charts.RichText(
                        new Drawing.Paragraph(new Drawing.Run(new Drawing.Text(title))))))));
                    drawings.WorksheetDrawing.Append(new Xdr.TwoCellAnchor(new Xdr.GraphicFrame(new Drawing.Graphic(new Drawing.GraphicData(
                        new Charts.ChartReference { Id = drawings.GetIdOfPart(chart) })))));
                }
            }
            var view = new WorkbookView();
            Factory.GetWorkbookSet().Workbooks.OpenFromMemory(stream.ToArray()).ActiveSheet.CopyAfter(view.ActiveWorksheet);

            ReportChartTitles.SetChartTitles(view);

            Assert.Equal("By Department", view.ActiveWorksheet.Shapes[0].Chart.ChartTitle.Text);
            Assert.Equal("By Category", view.ActiveWorksheet.Shapes[1].Chart.ChartTitle.Text);
        }
    }
}
