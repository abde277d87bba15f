// Stand-in for Devart.Data.SQLite.SQLiteTransaction (dotConnect for SQLite): a DbTransaction over Microsoft.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
    public class SQLiteTransaction : DbTransaction
    {
        readonly SQLiteConnection connection;
        internal readonly SqliteTransaction Inner;

        internal SQLiteTransaction(SQLiteConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

        public override void Commit()
        {
            Inner.Commit();
            End();
        }

        public override void Rollback()
        {
            Inner.Rollback();
            End();
        }

        void End()
        {
            if (connection.Current == this) connection.Current = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { Inner.Dispose(); End(); }
            base.Dispose(disposing);
        }
    }
}
