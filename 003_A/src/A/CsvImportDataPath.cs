namespace A
{
    /// <summary>
    /// The data path that CsvImporter.Import records on a CSV import: none, as the files are listed on the client.
    /// </summary>
    internal sealed class CsvImportDataPath
    {
        internal static readonly string Value = null;
    }
}
