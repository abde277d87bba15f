namespace A
{
    /// <summary>
    /// Names of the id sequences in voa_keygen that the split, usage and transaction stages of the
    /// pump draw their ids from.
    /// </summary>
    public enum KeySequences
    {
        SalesLedger,
        PurchaseLedger,
        JournalLedger,
        ExportCodes
    }
}
