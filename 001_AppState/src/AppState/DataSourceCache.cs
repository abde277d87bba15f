using System.Collections.Generic;
using System.Linq;
using DataAccessDB;

namespace AppState
{
    /// <summary>
    /// Transaction types of one data model, looked up by their code and kept once found.
    /// </summary>
    public class DataSourceCache
    {
        public DataSourceCache(CoreDataModel model)
        {
            this.model = model;
        }
        /// <summary>
        /// True when this cache belongs to the given model.
        /// </summary>
        public bool BelongsTo(CoreDataModel model)
        {
            return this.model == model;
        }
        /// <summary>
        /// The transaction type with this code, or null when the model has none.
        /// </summary>
        public TransactionType GetTransactionType(string code)
        {
            TransactionType transactionType;
            if (!this.transactionTypes.TryGetValue(code, out transactionType))
            {
                transactionType = this.model.TransactionTypes.FirstOrDefault((TransactionType t) => t.TransactionTypeDescription == code);
                if (transactionType != null)
                {
                    this.transactionTypes[code] = transactionType;
                }
            }
            return transactionType;
        }
        private readonly CoreDataModel model;
        private readonly Dictionary<string, TransactionType> transactionTypes = new Dictionary<string, TransactionType>();
    }
}
