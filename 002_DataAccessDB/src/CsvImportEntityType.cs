/*
 * Names the kinds of data a CSV import can load: nominal ledger, chart or transaction journal.
 */
namespace DataAccessDB
{
    public enum CsvImportEntityType
    {
        NominalLedger,
        Chart,
        TransactionJournal,
    }
}
