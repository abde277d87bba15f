using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using DataAccessDB;
using Devart.Data.SQLite;
using Xunit;

namespace Tests.ImportTests
{
    public class ImportTests
    {
        const string At = "'2021-01-31 10:00:00'";

        [Fact]
        public void ImportBringsInThePackagesClientsCodesDepartmentsAndTransactions()
        {
            int clientId = Client();
            string package = TestDatabase.Package(
                "INSERT INTO SALES_LEDGER VALUES ('C001', 'Customer One')",
                "INSERT INTO PURCHASE_LEDGER VALUES ('S001', 'Supplier One')",
                "INSERT INTO NOMINAL_LEDGER VALUES (1, '1200', 'Bank', 0, 'A'), (2, '4000', 'Sales', 1, 'A'), (3, '5000', 'Purchases', 1, 'A')",
                "INSERT INTO DEPARTMENT VALUES (1, 1, 'Head office', 'G1', 'Main', 0)",
                "INSERT INTO CURRENCY VALUES (1, 'EUR')",
                "INSERT INTO CHART_LIST VALUES (1, 'Main')",
                "INSERT INTO CAT_TITLE VALUES (1, 1, 'Sales')",
                "INSERT INTO CATEGORY VALUES (1, 1, 'Turnover', '4000', '4999')",
                "INSERT INTO SAO_LEDGER_HDR VALUES (1, 'SI', 'C001', 'Invoice', 'INV1', 0, '2021-02-28', 120, '', 100, 20, '2021-01-31', 1, 0, " + At + ", " + At + "),"
                + " (2, 'PI', 'S001', 'Bill', 'B1', 0, '2021-03-15', 60, '', 50, 10, '2021-02-15', 2, 0, " + At + ", " + At + "),"
                + " (3, 'JD', 'JNL', 'Journal', '', 0, NULL, 10, '', 10, 0, '2021-03-01', 3, 0, " + At + ", " + At + ")",
                "INSERT INTO SAO_TRANSACTION_DETAIL VALUES (1, 'SI', '2021-01-31', '4000', 'Goods', 120, 100, 20, 'T1', '', 0, " + At + ", " + At + ", 1, 1),"
                + " (2, 'PI', '2021-02-15', '5000', 'Stock', 60, 50, 10, 'T1', '', 0, " + At + ", " + At + ", 2, 2),"
                + " (3, 'JD', '2021-03-01', '1200', 'Transfer', 10, 10, 0, 'T9', '', 0, " + At + ", " + At + ", 3, 3)",
                "INSERT INTO SAO_TRANSACTION_SPLIT VALUES ('SR', 1, 1, 0, 'R1', 'Receipt', '2021-02-10', 120, 0, " + At + ", " + At + ")",
                "INSERT INTO SAO_NOMINAL_TRANSACTION VALUES (1, 'SI', '4000', '2021-01-31', 'Goods', -100, 0, " + At + ", " + At + ", 1),"
                + " (2, 'PI', '5000', '2021-02-15', 'Stock', 50, 0, " + At + ", " + At + ", 1),"
                + " (3, 'JD', '1200', '2021-03-01', 'Transfer', 10, 0, " + At + ", " + At + ", 0)");

            (int result, string output) = Import(clientId, package);

            Assert.Equal(0, result);
            Assert.Contains("Transactions: 3, period 2021-01-31 to 2021-03-01", output);
            using (var model = new CoreDataModel(new SQLiteConnection("DataSource=" + TestDatabase.File)))
            {
                Assert.Equal("EUR", model.Clients.Single(c => c.Id == clientId).BaseCurrencyCode);
                SalesClient customer = model.SalesClients.Single(c => c.ClientId == clientId);
                Assert.Equal("Customer One", customer.SalesClientName);
                Assert.Equal("Supplier One", model.PurchaseClients.Single(c => c.ClientId == clientId).PurchaseClientName);
                Assert.Equal(3, model.NominalLedgers.Count(l => l.ClientId == clientId));
                Assert.Equal(1, model.Departments.Count(d => d.ClientId == clientId));
                Assert.Equal("4000", model.ChartNominalCodes.Single().NominalCode);
                Assert.Equal(new[] { "1200", "4000", "5000" }, model.Transactions.Select(t => t.NominalCode).ToList().OrderBy(c => c));
                SalesLedgerHeader invoice = model.SalesLedgerHeaders.Single();
                Assert.Equal(customer.Id, invoice.SalesClientId);
                Assert.Equal(120m, model.SalesLedgerSplits.Single(s => s.SalesLedgerHeaderId == invoice.Id).GrossAmount);
                Assert.Equal(120m, model.SalesLedgerUsages.Single().Amount);
                Assert.Equal(1, model.PurchaseLedgerSplits.Count());
                Assert.Equal("JNL", model.JournalLedgerHeaders.Single().AccountReference);
            }
        }

        [Fact]
        public void ImportForAClientTheDatabaseLacksEndsInTheErrorOfItsLookup()
        {
            int clientId = Client();
            Assert.Throws<InvalidOperationException>(() => Import(clientId + 1, TestDatabase.Package()));
        }

        /// <summary>The program's database made anew from Empty.sql, with one client in its current financial year.</summary>
        static int Client()
        {
            using (CoreDataModel model = TestDatabase.Fresh())
            {
                var utils = new SqliteTestUtils();
                Client client = utils.AddCompanyRecord(model, "Acme Ltd");
                utils.AddCompanyFinancialYear(client, 2021, 1, true);
                model.SubmitChanges();
                return client.Id;
            }
        }

        static (int, string) Import(int clientId, string package)
        {
            return TestDatabase.Run("import", clientId.ToString(), package);
        }
    }
}
