// The program's start: the licence gate first, then Run, which readies the database and the shared
// data model and does the job named by args[0] (the verbs are listed in the README).
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using A;
using ApplicationServices;
using AppState;
using DataAccessDB;
using DbUp.Engine;

namespace Start
{
    public static partial class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            FO licenceDialog = new FO(new SS()) { XZ = Application.ProductName, PZ = LO.O };
            if (!licenceDialog.US())
            {
                return 1;
            }
            return Run(args);
        }

        public static int Run(string[] args)
        {
            // The stock database (made from Empty.sql by the build, beside the exe) goes where the settings say.
            CopyDatabaseEnum copied = new DatabaseCopier(ConfigurationManager.AppSettings["DataFolder"],
                ConfigurationManager.AppSettings["DatabaseFile"],
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stock.db")).CopyDatabase();
            if (copied != CopyDatabaseEnum.Copied && copied != CopyDatabaseEnum.AlreadyInPlace)
            {
                Console.Error.WriteLine("The database is not in place: " + copied);
                return 1;
            }
            UpgradeDatabase upgrade = new UpgradeDatabase(AppSession.Instance.GetConnectionString());
            if (upgrade.IsDatabaseUpgradable())
            {
                DatabaseUpgradeResult upgraded = upgrade.UpdateDatabase();
                if (!upgraded.Successful)
                {
                    Console.Error.WriteLine("The database upgrade failed: " + upgraded.Error.Message);
                    return 1;
                }
            }
            // A fresh shared model on the database the settings name.
            AppSession.Instance.ResetDataModel();
            CoreDataModel model = AppSession.Instance.DataModel;

            string verb = args.Length > 0 ? args[0] : "";
            int? result = null;
            ClientVerbs(verb, args, ref result);
            ImportVerbs(verb, args, ref result);
            PdfVerbs(verb, args, ref result);
            RatioSheetVerbs(verb, args, ref result);
            ReportVerbs(verb, args, ref result);
            if (result == null)
            {
                Console.Error.WriteLine("Unknown verb '" + verb + "': see the README for the verbs.");
                return 1;
            }
            return result.Value;
        }

        // Each part's verbs: `case "<verb>": result = ...; break;` in Program.<job>.cs.
        static partial void ClientVerbs(string verb, string[] args, ref int? result);
        static partial void ImportVerbs(string verb, string[] args, ref int? result);
        static partial void PdfVerbs(string verb, string[] args, ref int? result);
        static partial void RatioSheetVerbs(string verb, string[] args, ref int? result);
        static partial void ReportVerbs(string verb, string[] args, ref int? result);

        static partial void ClientVerbs(string verb, string[] args, ref int? result)
        {
            switch (verb) { case "client": result = Client(int.Parse(args[1])); break; }
        }

        /// <summary>client &lt;clientId&gt;: selects the client and prints what AppSession offers for it.</summary>
        static int Client(int clientId)
        {
            AppSession session = AppSession.Instance;
            session.SelectClientById(clientId);
            Console.WriteLine("Client " + clientId + ": " + session.Name);
            Console.WriteLine("Currency: " + session.Currency);
            Console.WriteLine("Consolidated: " + session.IsConsolidated);
            Console.WriteLine("Charts: " + string.Join(", ", session.GetCharts().Select(c => c.SageId + " " + c.Name)));
            Console.WriteLine("Last import period end: " + session.GetLastImportPeriodEnd().ToString("yyyy-MM-dd"));
            return 0;
        }
    }
}
