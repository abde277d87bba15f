using System;
using System.IO;
using System.Linq;
using DataAccessDB;
using Xunit;

namespace Tests.DataAccessDBTests
{
    /// <summary>CoreDataModel on the ORM stand-in, over a database made from Empty.sql.</summary>
    public class OrmTests
    {
        readonly SqliteTestUtils utils = new SqliteTestUtils();
        readonly string connection;
        readonly int clientId;

        /// <summary>A client with a financial year and an import holding two transactions, saved in one SubmitChanges.</summary>
        public OrmTests()
        {
            string file = Path.Combine(Path.GetTempPath(), "orm-" + Guid.NewGuid().ToString("N") + ".db");
            utils.CreateDatabase(file, SqliteTestUtils.DatabaseType.Empty).Close();
            connection = "DataSource=" + file;
            using (var model = new CoreDataModel(connection))
            {
                Client client = utils.AddCompanyRecord(model, "Acme Ltd");
                Import import = utils.AddImportRecord(client, model);
                import.FinancialYear = utils.AddCompanyFinancialYear(client, 2020, 7, true);
                import.Transactions.Add(new Transaction { Id = 1, TransactionNumber = 1, NominalCode = "4000", Description = "Sale", Date = new DateTime(2020, 7, 3), Amount = 12.5m });
                import.Transactions.Add(new Transaction { Id = 2, TransactionNumber = 2, NominalCode = "4000", Description = "Sale", Date = new DateTime(2020, 9, 29), Amount = -2.25m });
                model.SubmitChanges();
                clientId = client.Id;
            }
        }

        [Fact]
        public void SavedClientReadsBackWithItsChildrenLoaded()
        {
            using (var model = new CoreDataModel(connection))
            {
                Client client = model.Clients.Single(c => c.Id == clientId);
                Import import = client.Imports.Single();
                Assert.Equal("ACME", client.Abbreviation);
                Assert.Same(client.FinancialYears.Single(), import.FinancialYear);
                Assert.Same(client, import.FinancialYear.Client);
                Assert.Equal(new DateTime(2020, 9, 30), import.ImportPeriodEnd);
                Assert.Equal(10.25m, import.Transactions.Sum(t => t.Amount));
            }
        }

        [Fact]
        public void UpdateAndDeletesAreSeenByANewModel()
        {
            using (var model = new CoreDataModel(connection))
            {
                Client client = model.Clients.Single();
                client.Company = "Acme Group";
                Import import = client.Imports.Single();
                // Taken out of its import, a transaction is deleted (DeleteOnNull).
                import.Transactions.Remove(import.Transactions.Single(t => t.Id == 2));
                model.FinancialYears.DeleteOnSubmit(client.FinancialYears.Single());
                model.SubmitChanges();
            }
            using (var model = new CoreDataModel(connection))
            {
                Assert.Equal("Acme Group", model.Clients.Single().Company);
                Assert.Equal(1, model.Transactions.Single().Id);
                Assert.Empty(model.FinancialYears);
            }
        }

        [Fact]
        public void SqlQueryMethodReturnsTheSavedRows()
        {
            using (var model = new CoreDataModel(connection))
            {
                TransactionsDateRangeResultSet0 range = model.TransactionsDateRange(clientId).Single();
                Assert.Equal(new DateTime(2020, 7, 3), range.DateMin);
                Assert.Equal(new DateTime(2020, 9, 29), range.DateMax);
                Assert.Equal(2, model.TransactionMax(clientId));
            }
        }
    }
}
