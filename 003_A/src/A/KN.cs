using System.Data;
using DataAccessDB;
using DataPipe;

namespace A
{
    /// <summary>
    /// Base of the client syncs (LN sales, FN purchase): holds the ledger table read from the
    /// package; BB runs the sync against the batch.
    /// </summary>
    public abstract class KN<TTable, TRow> where TTable : TypedTableBase<TRow> where TRow : DataRow
    {
        protected KN(CoreDataModel dataModel, Import import, TTable sourceData)
        {
            SourceData = sourceData;
        }

        public TTable SourceData { get; }

        public abstract BH BB();
    }
}
