namespace DataPipe.DataPump
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Implicit values 0 to 2, in the same sales, purchase, journal order as TableNames.
    /// </summary>
    public enum LedgerType
    {
        SalesLedger,
        PurchaseLedger,
        JournalLedger
    }
}
