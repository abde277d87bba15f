using System;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using FlexCel.Core;
using FlexCel.LiveTable;
using FlexCel.Report;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SpreadSheetReport.Beans;
using Xunit;

namespace Tests.FlexCelTests
{
    public class FlexCelTests
    {
        [Fact]
        public void DateHeadersFillTheirBandAndTheBandEventHandsOnItsRange()
        {
            var dates = new DateHeaders("theDates", null);
            dates.Add(new DateTime(2024, 1, 31));
            dates.Add("Year to date");
            var template = new MemoryStream();
            using (var workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.AddWorksheet("PL");
                sheet.Cell(1, 1).Value = "<#Company>";
                sheet.Cell(3, 2).Value = "<#theDates.Column_0>";
                sheet.Cell(3, 3).Value = "<#theDates.Column_1>";
                workbook.DefinedNames.Add("__theDates__", "PL!$3:$3");
                workbook.SaveAs(template);
            }
            template.Position = 0;
            var output = new MemoryStream();
            BandOrganizer organizer = null;
            using (var report = new FlexCelReport(true))
            {
                report.SetValue("Company", "Acme Ltd");
                report.AddTable(dates.VariableName, dates);
                report.AfterGenerateSheetBand += (sender, e) => organizer = e.BandOrganizer;
                report.Run(template, output);
            }

            IXLWorksheet result = new XLWorkbook(new MemoryStream(output.ToArray())).Worksheet(1);
            Assert.Equal("Acme Ltd", result.Cell(1, 1).GetText());
            Assert.Equal(new DateTime(2024, 1, 31), result.Cell(3, 2).GetDateTime());
            Assert.Equal("Year to date", result.Cell(3, 3).GetText());
            LiveTable band = organizer.Single();
            Assert.Equal("theDates", band.DataTable.TableName);
            Assert.Equal(3, band.DataTable.Top);
            Assert.Equal(3, band.DataTable.Bottom);
            Assert.Same(band, organizer.GetSelectedLiveTable(new TXlsCellRange(3, 1, 3, 3)));
            Assert.Null(organizer.GetSelectedLiveTable(new TXlsCellRange(3, 1, 3, 2)));
        }

        [Fact]
        public void PdfVerbWritesTheSheetsTextBesideTheWorkbook()
        {
            string workbook = Path.Combine(Path.GetTempPath(), "pdf-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (var book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.AddWorksheet("Summary");
                sheet.Cell(1, 1).Value = "Net profit";
                sheet.Cell(1, 2).Value = 1234.5;
                book.SaveAs(workbook);
            }
            // Run needs the program's database in place: the test makes it instead of counting on a test that ran before.
            TestDatabase.Fresh().Dispose();

            Assert.Equal(0, Start.Program.Run(new[] { "pdf", workbook }));

            PdfDocument pdf = PdfReader.Open(Path.ChangeExtension(workbook, ".pdf"), PdfDocumentOpenMode.Import);
            string text = Encoding.ASCII.GetString(pdf.Pages[0].Contents.Elements.GetDictionary(0).Stream.UnfilteredValue);
            Assert.Contains("(Net profit) Tj", text);
            Assert.Contains("(1234.5) Tj", text);
        }
    }
}
