namespace A
{
    using System;

    /// <summary>
    /// The progress handler that CsvImporter.Import hands to the journal import: none.
    /// </summary>
    internal sealed class NoProgressReport
    {
        internal static readonly Action<int, object> Handler = null;
    }
}
