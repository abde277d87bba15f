using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using A;
using DataAccessDB;
using DataProviderSage;
using Devart.Data.SQLite;
using Rhino.Etl.Core;
using Xunit;

namespace Tests.CsvImportTests
{
    public class CsvImportTests
    {
        [Fact]
        public void ValidatorRefusesAnEmptyFieldAndAnUnknownNominalCodeWithTheirMessages()
        {
            var ledger = new CsvImportFile("nominal.csv", CsvImportEntityType.NominalLedger);
            ledger.ValidateNominalLedger(new List<Row> { NominalRow("4000", "Sales"), NominalRow("4001", "") });
            Assert.Contains(ledger.GetMessages(), m => m.Row == 3 && m.Detail == "narrative" && m.Type == CsvImportFile.MessageType.EmptyField);

            var journals = new CsvImportFile("journals.csv", CsvImportEntityType.TransactionJournal);
            var day = new DateTime(2020, 7, 1);
            journals.ValidateJournals(
                new List<SageUkNominalTransaction> { new SageUkNominalTransaction(1, "JD", "4000", day, "in", 10, 0, day, day, 0), new SageUkNominalTransaction(1, "JC", "9999", day, "out", -10, 0, day, day, 0) },
                new HashSet<string> { "4000" },
                new HashSet<string> { "JD", "JC" });
            CsvImportFile.ValidationMessage unknown = Assert.Single(journals.GetMessages(), m => m.Type == CsvImportFile.MessageType.UnknownNominalCode);
            Assert.Equal(3, unknown.Row);
            Assert.Equal("9999", unknown.Value);
        }

        [Fact]
        public void AnUnchangedChartComparesEqualAndAChangedOneIsListed()
        {
            int clientId = StoredChart();
            string[] chart = { "INSERT INTO CHART_LIST VALUES (1, 'Main')", "INSERT INTO CAT_TITLE VALUES (1, 1, 'Sales')",
                               "INSERT INTO CATEGORY VALUES (1, 1, 'Products', '4000', '4099')", "INSERT INTO CHARTDEFN VALUES (1, '4000')" };
            (int result, string output) = CompareCharts(clientId, chart);
            Assert.Equal(0, result);
            Assert.Contains("Chart 1 Main: unchanged", output);
            Assert.Contains("Chart 1 Main: changed", CompareCharts(clientId, chart[0], chart[1], chart[2], "INSERT INTO CHARTDEFN VALUES (1, '4001')").Item2);
        }

        [Fact]
        public void AChartWithADuplicatedCategoryNameIsReported()
        {
            int clientId = StoredChart();
            (int result, string output) = CompareCharts(clientId, "INSERT INTO CHART_LIST VALUES (1, 'Main')",
                "INSERT INTO CATEGORY VALUES (1, 1, 'Products', '4000', '4099')", "INSERT INTO CATEGORY VALUES (1, 1, 'Products', '4100', '4199')");
            Assert.Equal(1, result);
            Assert.Contains("chart 1: category 1 'Products' x2", output);
        }

        static Row NominalRow(string code, string narrative)
        {
            var row = new Row();
            row["nominal_code"] = code;
            row["narrative"] = narrative;
            row["account_type"] = "1";
            return row;
        }

        /// <summary>The client's stored chart: Main (Sage id 1), title Sales, category Products 4000-4099 holding 4000.</summary>
        static int StoredChart()
        {
            using (CoreDataModel model = TestDatabase.Fresh())
            {
                var utils = new SqliteTestUtils();
                Client client = utils.AddCompanyRecord(model, "Acme Ltd");
                Import import = utils.AddImportRecord(client, model);
                var chart = new Chart { SageId = 1, Name = "Main", Client = client };
                import.Charts.Add(chart);
                var title = new CategoryTitle { Title = "Sales", Category = 1 };
                chart.CategoryTitles.Add(title);
                title.Categories.Add(new Category { Name = "Products", Low = "4000", High = "4099" });
                new ChartNominalCodeMapper(model, import, new Dictionary<string, string> { { "4000", "Widgets" } }).AddNominalCodes(chart);
                model.SubmitChanges();
                return client.Id;
            }
        }

        /// <summary>Runs compare-charts on a package database made from stubs/accounting-odbc/schema.sql with these rows.</summary>
        static (int, string) CompareCharts(int clientId, params string[] rows)
        {
            return TestDatabase.Run("compare-charts", clientId.ToString(), TestDatabase.Package(rows));
        }
    }
}
