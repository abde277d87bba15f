/*
 * Names nine ledger tables with explicit values 0 to 8, grouped as header, split and usage.
 */
namespace A
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;

    public enum TableNames
    {
        /// <summary>
        /// Within each group the order is sales, purchase, journal, so for example
        /// PurchaseLedgerUsage, 7, modulo 3 gives 1.
        /// </summary>
        SalesLedgerHeader = 0,
        PurchaseLedgerHeader = 1,
        JournalLedgerHeader = 2,
        SalesLedgerSplit = 3,
        PurchaseLedgerSplit = 4,
        JournalLedgerSplit = 5,
        SalesLedgerUsage = 6,
        PurchaseLedgerUsage = 7,
        JournalLedgerUsage = 8,
    }
}
