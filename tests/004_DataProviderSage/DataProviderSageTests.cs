using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using CsvReader.Exceptions;
using DataProviderSage;
using Xunit;

namespace Tests.DataProviderSageTests
{
    public class DataProviderSageTests
    {
        [Fact]
        public void RefreshFillsTheStageFromThePackagesTables()
        {
            var loader = new OdbcStageLoader(TestDatabase.Package(
                "INSERT INTO CAT_TITLE VALUES (1, 2, 'Sales')",
                "INSERT INTO CATEGORY VALUES (1, 2, 'Turnover', '4000', '4999')",
                "INSERT INTO CHART_LIST VALUES (1, 'Main'), (2, 'Second')",
                "INSERT INTO NOMINAL_LEDGER VALUES (0, '4000', 'Sales', 1, '')",
                "INSERT INTO DEPARTMENT VALUES (3, 3, 'Head office', 'G1', 'Main', 0)",
                "INSERT INTO CURRENCY VALUES (0, 'USD'), (1, 'EUR')"));

            loader.RefreshCategoryTitles();
            loader.RefreshChartList();
            loader.RefreshCategories();
            loader.RefreshDepartments();
            loader.RefreshNomCodes();

            Assert.Equal("Sales", loader.CategoryTitles.Single().TITLE);
            Assert.Equal(new[] { "Main", "Second" }, loader.ChartList.Select(chart => chart.NAME));
            Assert.Equal("4999", loader.Categories.Single().CATHIGH);
            Assert.Equal("Head office", loader.Departments.Single().Text11);
            Assert.Equal(3, loader.Departments.Single()["AcctNo"]);
            var account = loader.NomCodes.Single();
            Assert.Equal(("4000", "Sales", 1), (account.NominalCode, account.Name, account.AccountType));
            Assert.Equal("EUR", loader.SystemCurrencySymbol());
        }

        [Fact]
        public void WithoutABaseCurrencyTheSymbolIsPound()
        {
            Assert.Equal("£", new OdbcStageLoader(TestDatabase.Package("INSERT INTO CURRENCY VALUES (0, 'USD')")).SystemCurrencySymbol());
        }

        [Fact]
        public void LedgerManagersFetchTheSalesAndPurchaseLedgers()
        {
            string package = TestDatabase.Package("INSERT INTO SALES_LEDGER VALUES ('C1', 'Customer')", "INSERT INTO PURCHASE_LEDGER VALUES ('S1', 'Supplier')");
            var sales = new SageUkSalesLedgerManager(package);
            var purchases = new SageUkPurchaseLedgerManager(package);

            sales.Fetch();
            purchases.Fetch();

            Assert.Equal(("C1", "Customer"), (sales.SalesLedger.Single().JournalReference, sales.SalesLedger.Single().SalesClientName));
            Assert.Equal("Supplier", purchases.PurchaseLedger.Single().PurchaseClientName);
        }

        [Fact]
        public void AMalformedCsvLineIsReported()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "a,b,c,d,e,tran,type,code,notes,date,amount\n,,,,,1,JD,4000,\"Rent, May\",05/03/2024,10.5\n,,,,,2,JC,4000,\"Rent\" x,05/03/2024,10.5\n");
            using (var reader = new CsvReader.CsvReader(new StreamReader(file), true))
            {
                Assert.True(reader.ReadNextRecord());
                Assert.Equal("Rent, May", SageUkNominalTransaction.LoadFromCsvReader(reader).Details);
                var error = Assert.Throws<MalformedCsvException>(() => reader.ReadNextRecord());
                Assert.Contains("line 3", error.Message);
            }
        }
    }
}
