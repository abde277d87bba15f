namespace A
{
    /// <summary>
    /// The ledger of a package transaction type: sales types begin with S, purchase types with P,
    /// any other type is a journal.
    /// </summary>
    public static class OQ
    {
        public static bool O(string type) => type.StartsWith("S", System.StringComparison.Ordinal);

        public static bool Z(string type) => type.StartsWith("P", System.StringComparison.Ordinal);
    }
}
