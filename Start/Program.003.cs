// The verbs of part 003: the imports into the program's database.
using System;
using System.Linq;
using AppState;
using DataAccessDB;
using DataPipe;
using Devart.Data.SQLite;

namespace Start
{
    public static partial class Program
    {
        static partial void Verbs003(string verb, string[] args, ref int? result)
        {
            switch (verb)
            {
                case "import": result = RunImport(int.Parse(args[1]), args[2]); break;
            }
        }

        /// <summary>
        /// import &lt;clientId&gt; &lt;ODBC connection string&gt;: one import batch from the accounting package
        /// as the program runs it (CN: MB, BB, ZB, then SB in its own transaction); prints what came in.
        /// </summary>
        static int RunImport(int clientId, string dataPath)
        {
            CoreDataModel model = AppSession.Instance.DataModel;
            CN import = new CN(clientId, 0, dataPath);
            Import batch = import.MB(model);
            WN synced = import.BB(model);
            import.ZB(model);
            int inserted;
            using (SQLiteConnection connection = new SQLiteConnection(AppSession.Instance.GetConnectionString()))
            {
                connection.Open();
                inserted = import.SB(null, connection);
            }
            Console.WriteLine("Import " + batch.Id + " for client " + clientId);
            Console.WriteLine("Sales clients added: " + synced.O + ", purchase clients added: " + synced.J + ", chart codes mapped: " + synced.T);
            int id = batch.Id;
            using (CoreDataModel stored = new CoreDataModel(AppSession.Instance.GetConnectionString()))
            {
                batch = stored.Imports.Single(i => i.Id == id);
                Console.WriteLine("Transactions: " + inserted + ", period " + batch.ImportPeriodStart.ToString("yyyy-MM-dd") + " to " + batch.ImportPeriodEnd.ToString("yyyy-MM-dd"));
                Console.WriteLine("Ledger headers: " + stored.SalesLedgerHeaders.Count(h => h.ImportId == id) + " sales, "
                    + stored.PurchaseLedgerHeaders.Count(h => h.ImportId == id) + " purchase, "
                    + stored.JournalLedgerHeaders.Count(h => h.ImportId == id) + " journal");
            }
            return 0;
        }
    }
}
