namespace A
{
    /// <summary>
    /// The ledger of a package transaction type: sales types begin with S, purchase types with P,
    /// any other type is a journal.
    /// </summary>
    public static class TransactionTypeLedger
    {
        public static bool IsSales(string type) => type.StartsWith("S", System.StringComparison.Ordinal);

        public static bool IsPurchase(string type) => type.StartsWith("P", System.StringComparison.Ordinal);
    }
}
