/*
 * Maps transaction-type code strings to integer ids, using an in-memory cache filled from the
 * TransactionType table at construction. Unknown codes get a new id from a locally held block of
 * keys and are inserted into the table before being cached. Key blocks come from the key-table
 * handler, CMax ids at a time, so most new codes need no call to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.Data.SQLite;

namespace DataAccessDB
{

    public  class AccountTypeDictionary
    {
        private SQLiteConnection _database;
        private Dictionary<string, int> _codeDictionary = new Dictionary<string, int>();
        private KeyTableHandler _keyTableHandler;
        /// <summary>
        /// Both counters start at -1 so they are equal and the first AllocateId call fetches a
        /// block.
        /// </summary>
        private int _lastkey = -1;
        private int _allocatedMax = -1;
        const int CMax = 10;
        public AccountTypeDictionary(SQLiteConnection database, KeyTableHandler keyTableHandler)
        {
            _database = database;
            using (SQLiteCommand command = _database.CreateCommand())
            {
                command.CommandText = "SELECT  Id, TransactionType from  TransactionType;";
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // If two rows share a code, the row read later wins.
                    _codeDictionary[reader.GetString(1)]=reader.GetInt32(0);
                }
            }
            _keyTableHandler = keyTableHandler;
        }
        #region Code handler
        /// <summary>
        /// Returns the id associated with a code, and inserts a new code if not present
        /// </summary>
        public  int CheckInsertCode(string code)
        {
            int ret;
            if (_codeDictionary.TryGetValue(code, out ret))
            {
                return ret;
            }
            // The id is taken before the insert, so a failed insert still uses up that id.
            ret = AllocateId();

            using (SQLiteCommand command = _database.CreateCommand())
            {
              command.CommandText = "Insert into TransactionType (Id, TransactionType) values (@id , @tranType);";

                    var id = new SQLiteParameter("@id", DbType.Int32);
                    var name = new SQLiteParameter("@tranType", DbType.String);
                id.Value = ret;
                name.Value = code;
                command.Parameters.AddRange(new SQLiteParameter[]{ id , name });

                int count= command.ExecuteNonQuery();

                // The cache is updated only after a row was actually inserted.
                if (count == 0)
                {
                    throw new Exception("Cannot insert code");
                }
            }
            _codeDictionary[code] = ret;
            return ret;
        }


        private int AllocateId()
        {
            // When the block is used up, a new one is requested. Example: nextKey 100 gives 101
            // now, _allocatedMax 110, then 102 to 110 on later calls before the next request.
            if (_lastkey == _allocatedMax)
            {
                _keyTableHandler.CheckTableKeyExists("TransactionType", out var nextKey, CMax);
                _allocatedMax = nextKey + CMax;
                _lastkey = nextKey+1;
                return _lastkey;
            }
            _lastkey++;
            return _lastkey;
        }
        #endregion
    }
}
