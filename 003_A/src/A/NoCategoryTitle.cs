namespace A
{
    using DataAccessDB;

    /// <summary>
    /// The heading that CsvImport.ReadChart starts with: none, until the first title row.
    /// </summary>
    internal sealed class NoCategoryTitle
    {
        internal static readonly CategoryTitle Value = null;
    }
}
