// Stand-in for Devart.Data.SQLite.SQLiteParameter and SQLiteParameterCollection (dotConnect for SQLite).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Devart.Data.SQLite
{
    public class SQLiteParameter : DbParameter
    {
        public SQLiteParameter() { }

        public SQLiteParameter(string parameterName, DbType dbType)
        {
            ParameterName = parameterName;
            DbType = dbType;
        }

        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() => DbType = DbType.String;
    }

    public class SQLiteParameterCollection : DbParameterCollection
    {
        readonly List<SQLiteParameter> items = new List<SQLiteParameter>();

        public new SQLiteParameter this[int index] { get => items[index]; set => items[index] = value; }

        public SQLiteParameter Add(SQLiteParameter parameter)
        {
            items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            items.Add((SQLiteParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values) Add(value);
        }

        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains(value as SQLiteParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override int Count => items.Count;
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        protected override DbParameter GetParameter(int index) => items[index];
        protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
        public override int IndexOf(object value) => items.IndexOf(value as SQLiteParameter);
        public override int IndexOf(string parameterName) => items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => items.Insert(index, (SQLiteParameter)value);
        public override void Remove(object value) => items.Remove(value as SQLiteParameter);
        public override void RemoveAt(int index) => items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
        protected override void SetParameter(int index, DbParameter value) => items[index] = (SQLiteParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = (SQLiteParameter)value;
        public override object SyncRoot => items;
    }
}
