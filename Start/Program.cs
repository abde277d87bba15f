// The program's start: the licence gate first, then Run, which readies the database and the shared
// data model and does the job named by args[0] (the verbs are listed in the README).
using System;
using System.Windows.Forms;

namespace Start
{
    public static partial class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // TODO(issue 5): build the licence object and call FO.US(); end when it returns false.
            return Run(args);
        }

        public static int Run(string[] args)
        {
            // TODO(issue 5): DatabaseCopier, UpgradeDatabase, AppSession.
            string verb = args.Length > 0 ? args[0] : "";
            int? result = null;
            Verbs001(verb, args, ref result);
            Verbs003(verb, args, ref result);
            Verbs006(verb, args, ref result);
            Verbs007(verb, args, ref result);
            Verbs008(verb, args, ref result);
            if (result == null)
            {
                Console.Error.WriteLine("Unknown verb '" + verb + "': see the README for the verbs.");
                return 1;
            }
            return result.Value;
        }

        // Each part's verbs: `case "<verb>": result = ...; break;` in Program.<part>.cs.
        static partial void Verbs001(string verb, string[] args, ref int? result);
        static partial void Verbs003(string verb, string[] args, ref int? result);
        static partial void Verbs006(string verb, string[] args, ref int? result);
        static partial void Verbs007(string verb, string[] args, ref int? result);
        static partial void Verbs008(string verb, string[] args, ref int? result);
    }
}
