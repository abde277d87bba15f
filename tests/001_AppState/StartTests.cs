using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ApplicationServices;
using AppState;
using DataAccessDB;
using Xunit;

namespace Tests.AppStateTests
{
    public class StartTests
    {
        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ClientVerbPrintsTheClientOfTheDatabaseInPlace()
        {
            int clientId;
            using (var model = TestDatabase.Fresh())
            {
                var utils = new SqliteTestUtils();
                Client client = utils.AddCompanyRecord(model, "Acme Ltd");
                utils.AddImportRecord(client, model);
                model.SubmitChanges();
                clientId = client.Id;
            }

            (int result, string output) = TestDatabase.Run("client", clientId.ToString());

            Assert.Equal(0, result);
            Assert.Contains("Client " + clientId + ": Acme Ltd", output);
            Assert.Contains("Currency: GBP", output);
            Assert.Contains("Last import period end: 2020-09-30", output);
        }

        [Fact]
        public void DatabaseCopierNeverOverwritesAndNeedsTheStockFileAndTheFolder()
        {
            string folder = NewFolder();
            string stock = folder + "stock.db";
            File.WriteAllText(stock, "stock");
            Assert.Equal(CopyDatabaseEnum.Copied, new DatabaseCopier(folder, "a.db", stock).CopyDatabase());
            Assert.Equal(CopyDatabaseEnum.AlreadyInPlace, new DatabaseCopier(folder, "a.db", folder + "missing.db").CopyDatabase());
            Assert.Equal(CopyDatabaseEnum.StockDatabaseDoesNotExist, new DatabaseCopier(folder, "b.db", folder + "missing.db").CopyDatabase());
            Assert.Equal(CopyDatabaseEnum.TargetDirectoryNotExists, new DatabaseCopier(folder + "none/", "b.db", stock).CopyDatabase());
        }

        [Fact]
        public void MainEndsWhenTheLicenceDialogClosesWithoutAKey()
        {
            bool shown = false;
            var timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                foreach (A.FO dialog in Application.OpenForms.OfType<A.FO>().ToList())
                {
                    shown = true;
                    dialog.Close();
                }
            };
            timer.Start();
            var output = new StringWriter();
            TextWriter console = Console.Out, errors = Console.Error;
            Console.SetOut(output);
            Console.SetError(output);
            int result;
            try { result = Start.Program.Main(new[] { "client", "1" }); }
            finally { timer.Stop(); Console.SetOut(console); Console.SetError(errors); }

            // Refused: Run never starts, so nothing is printed, not even a missing database.
            Assert.True(shown);
            Assert.Equal(1, result);
            Assert.Equal("", output.ToString());
        }
    }
}
