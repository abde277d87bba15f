namespace A
{
    using DataAccessDB;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds one static SalesLedgerSplit enumerator shared by all callers; it stays null until
    /// something assigns it.
    /// </summary>
    internal sealed class SalesLedgerSplitEnumeratorHolder
    {
        internal static IEnumerator<SalesLedgerSplit> Enumerator;

        private static void Initialize()
        {
        }
    }
}
