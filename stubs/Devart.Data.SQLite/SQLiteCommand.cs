// Stand-in for Devart.Data.SQLite.SQLiteCommand (dotConnect for SQLite): a DbCommand over Microsoft.Data.Sqlite.
// Placeholders (?, ?NNN, :name, @name, $name) take the parameter of the same name, else the parameter at
// their position (counted over distinct placeholders in the order they first appear).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
    public class SQLiteCommand : DbCommand
    {
        SQLiteConnection connection;
        readonly SQLiteParameterCollection parameters = new SQLiteParameterCollection();

        public SQLiteCommand() { }

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SQLiteConnection Connection { get => connection; set => connection = value; }
        protected override DbConnection DbConnection { get => connection; set => connection = (SQLiteConnection)value; }
        protected override DbTransaction DbTransaction { get; set; }

        public new SQLiteParameterCollection Parameters => parameters;
        protected override DbParameterCollection DbParameterCollection => parameters;
        protected override DbParameter CreateDbParameter() => new SQLiteParameter();

        public override void Cancel() { }
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            using (var command = Build()) return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (var command = Build()) return command.ExecuteScalar();
        }

        public new SQLiteDataReader ExecuteReader() => new SQLiteDataReader(Build().ExecuteReader());

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => new SQLiteDataReader(Build().ExecuteReader(behavior));

        /// <summary>The command that runs: placeholders renamed @p0, @p1, ... and bound to their parameters.</summary>
        SqliteCommand Build()
        {
            var names = new List<string>();
            var command = connection.Inner.CreateCommand();
            command.CommandText = Rewrite(CommandText, names);
            command.Transaction = connection.Current?.Inner;
            for (int k = 0; k < names.Count; k++)
            {
                SQLiteParameter parameter = Find(names[k]) ?? (k < parameters.Count ? parameters[k] : null);
                if (parameter == null) throw new InvalidOperationException("No parameter for placeholder " + (k + 1) + " in: " + CommandText);
                command.Parameters.AddWithValue("@p" + k, ToDb(parameter.Value));
            }
            return command;
        }

        SQLiteParameter Find(string name)
        {
            if (name == null) return null;
            foreach (SQLiteParameter parameter in parameters)
                if (string.Equals((parameter.ParameterName ?? "").TrimStart('@', ':', '$', '?'), name, StringComparison.OrdinalIgnoreCase))
                    return parameter;
            return null;
        }

        /// <summary>Dates are stored as text yyyy-MM-dd HH:mm:ss, decimals as reals.</summary>
        internal static object ToDb(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                case DateTime date: return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case decimal number: return (double)number;
                case Enum member: return Convert.ToInt64(member);
                default: return value;
            }
        }

        static bool IsNameChar(char c) => char.IsLetterOrDigit(c) || c == '_';

        /// <summary>Renames each placeholder outside quotes and comments; names gets one entry per distinct placeholder (null for a bare ?).</summary>
        static string Rewrite(string sql, List<string> names)
        {
            var text = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i], next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                int end; // last index of a quoted name, string or comment, copied as it stands
                if (c == '\'' || c == '"' || c == '`' || c == '[') end = sql.IndexOf(c == '[' ? ']' : c, i + 1);
                else if (c == '-' && next == '-') end = sql.IndexOf('\n', i);
                else if (c == '/' && next == '*') { end = sql.IndexOf("*/", i + 2); if (end >= 0) end++; }
                else if (c == '?' || ((c == ':' || c == '@' || c == '$') && IsNameChar(next)))
                {
                    int j = i + 1;
                    while (j < sql.Length && IsNameChar(sql[j])) j++;
                    string name = j > i + 1 ? sql.Substring(i + 1, j - i - 1) : null;
                    int k = name == null ? -1 : names.IndexOf(name);
                    if (k < 0) { k = names.Count; names.Add(name); }
                    text.Append("@p").Append(k);
                    i = j - 1;
                    continue;
                }
                else { text.Append(c); continue; }
                if (end < 0) end = sql.Length - 1;
                text.Append(sql, i, end - i + 1);
                i = end;
            }
            return text.ToString();
        }
    }
}
