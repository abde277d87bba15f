// Stand-in for Devart.Data.SQLite.SQLiteScript and Devart.Common's script event arguments (dotConnect for SQLite):
// runs a script statement by statement on a connection.
using System;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Devart.Common
{
    public class ScriptProgressEventArgs : EventArgs
    {
        public string Text { get; internal set; }
    }

    public class ScriptErrorEventArgs : EventArgs
    {
        public string Text { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}

namespace Devart.Data.SQLite
{
    public class SQLiteScript
    {
        public string ScriptText { get; set; }
        public SQLiteConnection Connection { get; set; }
        public event EventHandler<Common.ScriptErrorEventArgs> Error;
        public event EventHandler<Common.ScriptProgressEventArgs> Progress;

        /// <summary>
        /// Runs each complete statement in turn, first raising Progress with its text; a failing statement
        /// raises Error and its exception ends the script.
        /// </summary>
        public void Execute()
        {
            var statement = new StringBuilder();
            foreach (string line in (ScriptText ?? "").Split('\n'))
            {
                statement.Append(line).Append('\n');
                string text = statement.ToString().Trim();
                if (text.Length == 0 || SQLitePCL.raw.sqlite3_complete(text) == 0) continue;
                statement.Clear();
                Progress?.Invoke(this, new Common.ScriptProgressEventArgs { Text = text });
                try
                {
                    using (SqliteCommand command = Connection.Inner.CreateCommand())
                    {
                        command.CommandText = text;
                        command.Transaction = Connection.Current?.Inner;
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception exception)
                {
                    Error?.Invoke(this, new Common.ScriptErrorEventArgs { Text = exception.Message + ": " + text, Exception = exception });
                    throw;
                }
            }
        }
    }
}
