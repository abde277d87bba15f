namespace A
{
    using DataAccessDB;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds one static SalesLedgerHeader enumerator shared by all callers; it stays null until
    /// something assigns it.
    /// </summary>
    internal sealed class SalesLedgerHeaderEnumeratorHolder
    {
        internal static IEnumerator<SalesLedgerHeader> Enumerator;

        private static void Initialize()
        {
        }
    }
}
