using System.Data;
using DataAccessDB;
using DataPipe;

namespace A
{
    /// <summary>
    /// Base of the client syncs (SalesClientSync, PurchaseClientSync): holds the ledger table read from the
    /// package; Sync runs the sync against the batch.
    /// </summary>
    public abstract class ClientSync<TTable, TRow> where TTable : TypedTableBase<TRow> where TRow : DataRow
    {
        protected ClientSync(CoreDataModel dataModel, Import import, TTable sourceData)
        {
            SourceData = sourceData;
        }

        public TTable SourceData { get; }

        public abstract ImportStepCounts Sync();
    }
}
