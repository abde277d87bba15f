/*
 * Provides in-memory virtual tables and cursor states for the report engine. Each VirtualDataTable
 * builds a VirtualDataTableState through CreateState, and the state answers row counts and cell
 * values by cursor Position or by explicit row. TMinDataTableState wraps another state and pads
 * its row count up to a minimum and to a multiple. The test, row-count and column-list tables
 * generate their rows without stored data. TJoinDataTable lays several tables side by side,
 * concatenating their columns in list order and advancing all their cursors together.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using FlexCel.Core;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Globalization;

// ReSharper disable once CheckNamespace
namespace FlexCel.Report
{
    /// <summary>
    /// Compares object arrays as keys by value: arrays match when they have the same length and
    /// every pair of elements is equal after conversion with TExcelTypes.ConvertToAllowedObject.
    /// </summary>
    internal class TArrayOfObjectComparer : IEqualityComparer<object[]>
    {
        public bool Equals(object[]? x, object[]? y)
        {
            // Reference equality also covers both arguments being null.
            if (x == y) return true;
            if (x == null || y == null) return false;
            if (x.Length != y.Length) return false;
            for (int i = 0; i < x.Length; i++)
            {
                // Inside this class, Equals with two object arguments binds to the static
                // object.Equals, so null elements compare without throwing.
                if (!Equals(TExcelTypes.ConvertToAllowedObject(x[i], false), TExcelTypes.ConvertToAllowedObject(y[i], false))) return false;
            }
            return true;
        }


        public int GetHashCode(object[] obj)
        {
            // The hash comes from converting the whole array in one ConvertToAllowedObject call,
            // not from converting each element separately.
            return HashCoder.GetHashObj(TExcelTypes.ConvertToAllowedObject(obj, false));
        }
    }

    /// <summary>
    /// Wraps an existing state so the table seems to have at least MinCount rows, rounded up to a
    /// multiple of MultipleOf. Rows past the end of the real data read as DefaultValue.
    /// </summary>
    internal class TMinDataTableState : VirtualDataTableState
    {
        private readonly VirtualDataTableState ActualDataState;
        private readonly int MinCount;
        private readonly int MultipleOf;
        private readonly object? DefaultValue;

        public TMinDataTableState(VirtualDataTable aTableData, int aMinCount, int aMultipleOf, object? aDefaultValue, VirtualDataTableState aActualDataState)
            : base(aTableData)
        {
            ActualDataState = aActualDataState;
            MinCount = aMinCount;
            MultipleOf = aMultipleOf;
            DefaultValue = aDefaultValue;
        }

        public override int RowCount
        {
            get
            {

                // Example with MinCount 5 and MultipleOf 4: 7 real rows give CalcMultipleOf(7) =
                // 8, and 3 real rows fall back to CalcMultipleOf(5) = 8.
                if (ActualDataState.RowCount > MinCount) return CalcMultipleOf(ActualDataState.RowCount); 
                return CalcMultipleOf(MinCount);
            }
        }
        
        /// <summary>
        /// Rounds a count up to the next multiple of MultipleOf.
        /// </summary>
        private int CalcMultipleOf(int aRowCount)
        {
            // A MultipleOf of zero or less turns rounding off, and the count is returned as is.
            if (MultipleOf <= 0) return aRowCount;
            if (aRowCount == 0) return 0;
            // Integer ceiling: for 5 rows and MultipleOf 4 this is ((5 - 1) / 4 + 1) * 4 = 8,
            // while 8 rows stays 8.
            return ((aRowCount - 1) / MultipleOf + 1) * MultipleOf;
        }

        public override object? GetValue(int column)
        {
            // Position is this wrapper's own cursor. It is compared with the real row count, so
            // padded rows read DefaultValue instead of reading from the inner state.
            if (Position >= ActualDataState.RowCount) return DefaultValue;

            return ActualDataState.GetValue(column);
        }

        public override object? GetValue(int row, int column)
        {
            if (row >= ActualDataState.RowCount) return DefaultValue;

            return ActualDataState.GetValue(row, column);
        }

        public override void MoveFirst()
        {
            ActualDataState.DoMoveFirst();
        }

        public override void MoveNext()
        {
            // The inner state only moves while it is not at Eof, so walking the padded rows never
            // pushes it further than Eof left it.
            if (!ActualDataState.Eof())
            {
                ActualDataState.DoMoveNext();
            }
        }


        public override void MoveMasterRecord(TMasterDetailLink[]? masterDetailLinks, TSplitLink? splitLink)
        {
            ActualDataState.MoveMasterRecord(masterDetailLinks, splitLink);
        }

        /// <summary>
        /// Applies the same minimum and rounding as RowCount, but to the inner state's filtered
        /// count for the given links.
        /// </summary>
        public override int FilteredRowCount(TMasterDetailLink[]? masterDetailLinks)
        {
            int rc = ActualDataState.FilteredRowCount(masterDetailLinks);
            if (rc < MinCount) return CalcMultipleOf(MinCount);
            return CalcMultipleOf(rc);

        }
    }

    #region Test Data Tables

    /// <summary>
    /// Creates columns on demand: any column name asked for gets an index, so templates can run
    /// against it without a real schema. Each cell value comes from its row and column numbers.
    /// </summary>
    internal class TTestDataTable : VirtualDataTable
    {
        internal readonly int RecordCount;

        private readonly List<string> Columns = new();
        public TTestDataTable(string aTableName, VirtualDataTable aCreatedBy, int aRecordCount)
            : base(aTableName, aCreatedBy)
        {
            RecordCount = aRecordCount;
        }

        public override CultureInfo Locale { get { return CultureInfo.CurrentCulture; }}

        public override VirtualDataTableState CreateState(string? sort, TMasterDetailLink[]? masterDetailLinks, TSplitLink? splitLink)
        {
            return new TTestTableState(this, RecordCount);
        }

        public override int ColumnCount
        {
            get
            {
                return Columns.Count;
            }
        }

        public override int GetColumn(string? columnName)
        {
            for (int i = 0; i < Columns.Count; i++)
                if (string.Equals(columnName, Columns[i], StringComparison.OrdinalIgnoreCase)) return i;

            // Names not seen before are added at the end, so this lookup never returns -1.
            // Matching ignores case, so "Name" and "name" share one index.
            Columns.Add(columnName!);
            return Columns.Count - 1;
        }

        public override string GetColumnName(int columnIndex)
        {
            if (columnIndex >= 0 && columnIndex < Columns.Count) return Columns[columnIndex];
            // Indexes outside the known columns fall back to the c_Column prefix followed by the
            // index.
            return c_Column + columnIndex.ToString();
        }

        public override string GetColumnCaption(int columnIndex)
        {
            // The caption is always built from the index, even for columns that have a name.
            return c_Column + columnIndex.ToString();
        }
    }

    /// <summary>
    /// Builds each value from the row and column numbers, for example row 2, column 3 gives
    /// "Row2_Col3". The row count is the fixed RecordCount.
    /// </summary>
    internal class TTestTableState : VirtualDataTableState
    {
        private readonly int RecordCount;

        public TTestTableState(VirtualDataTable aTableData, int aRecordCount)
            : base(aTableData)
        {
            RecordCount = aRecordCount;
        }

        public override int RowCount { get { return RecordCount; } }

        public override object GetValue(int column)
        {
            return "Row" + Position.ToString() + "_Col" + column.ToString();
        }

        public override object GetValue(int row, int column)
        {
            return "Row" + row.ToString() + "_Col" + column.ToString();
        }

        /// <summary>
        /// Values are computed from the row index, so there is nothing to reposition here.
        /// </summary>
        public override void MoveFirst()
        {
        }

        public override void MoveNext()
        {
        }
    }
    #endregion

    #region NRows Data Tables

    /// <summary>
    /// Provides only a row count. It reports one column, yet every lookup by name or index throws
    /// ErrSourceColumnNotFound, so no column can be referenced from a template.
    /// </summary>
    internal class TNRowsDataTable : VirtualDataTable
    {
        internal readonly int RecordCount;

        public TNRowsDataTable(string aTableName, VirtualDataTable aCreatedBy, int aRecordCount)
            : base(aTableName, aCreatedBy)
        {
            RecordCount = aRecordCount;
        }

        public override CultureInfo Locale { get { return CultureInfo.CurrentCulture; }}

        public override VirtualDataTableState CreateState(string? sort, TMasterDetailLink[]? masterDetailLinks, TSplitLink? splitLink)
        {
            return new TNRowsDataTableState(this, RecordCount);
        }

        public override int ColumnCount { get { return 1; } }

        public override int GetColumn(string? columnName)
        {
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnName);
            return 0;
        }

        public override string GetColumnName(int columnIndex)
        {
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnIndex);
            return string.Empty;
        }

        public override string GetColumnCaption(int columnIndex)
        {
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnIndex);
            return string.Empty;
        }
        
    }
    #endregion

    #region Columns Data Table

    /// <summary>
    /// Lists the columns of another table as rows, with two fields: Idx (column 0) and Name (column
    /// 1).
    /// </summary>
    [RequiresDynamicCode("Part of FlexCelReport")]
    [RequiresUnreferencedCode("Part of FlexCelReport")]
    internal class TColumnsDataTable : VirtualDataTable
    {
        internal TPositionAndName[] Columns;
        public TColumnsDataTable(string aTableName, VirtualDataTable aCreatedBy, VirtualDataTable MasterTable)
            : base(aTableName, aCreatedBy)
        {
            // Takes a snapshot of the master's column names at construction. Later changes to the
            // master are not seen.
            Columns = new TPositionAndName[MasterTable.ColumnCount];
            for (int i = 0; i < Columns.Length; i++)
            {
                Columns[i] = new TPositionAndName(i, MasterTable.GetColumnName(i));
            }
        }
        public TColumnsDataTable(string aTableName, VirtualDataTable aCreatedBy, TPositionAndName[] aColumns)
            : base(aTableName, aCreatedBy)
        {
            Columns = aColumns;
        }

        public override CultureInfo Locale { get { return CultureInfo.CurrentCulture; }}

        public override VirtualDataTableState CreateState(string? sort, TMasterDetailLink[]? masterDetailLinks, TSplitLink? splitLink)
        {
            return new TColumnsDataTableState(this, Columns);
        }

        public override int ColumnCount { get { return 2; } }

        public override int GetColumn(string? columnName)
        {
            // Field names are matched case-insensitively through ToLowerInvariant. Any name other
            // than idx or name throws.
            switch (columnName!.ToLowerInvariant())
            {
                case "idx": return 0;
                case "name": return 1;
            }
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnName);
            return 0;
        }

        public override string GetColumnName(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0: return "Idx";
                case 1: return "Name";
            }
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnIndex);
            return string.Empty;
        }

        public override string GetColumnCaption(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0: return "Idx";
                case 1: return "Name";
            }
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnIndex);
            return string.Empty;
        }
        
        /// <summary>
        /// Builds a new column-list table holding only the entries that pass rowFilter.
        /// </summary>
        public override VirtualDataTable FilterData(string? newDataName, string? rowFilter)
        {
            // With no filter, the new table shares the same Columns array rather than a filtered
            // copy.
            if (rowFilter == null) return new TColumnsDataTable(newDataName!, this, Columns);
            // The filter text is parsed against the fields of TPositionAndName into a LINQ
            // expression. It is run over the array as a queryable and the result is turned into a
            // new array.
            TSimpleFilterParser<TPositionAndName> fp = new(rowFilter, new TLinqFieldDefinitions<TPositionAndName>(), TableName);
            var ex = fp.ToExpression();
            var f = ex.Invoke(Columns.AsQueryable());
            return new TColumnsDataTable(newDataName!, this, f.ToArray());
        }

    }

    internal class TColumnsDataTableState : VirtualDataTableState
    {
        private readonly TPositionAndName[] Columns;

        public TColumnsDataTableState(VirtualDataTable aTableData, TPositionAndName[] aColumns)
            : base(aTableData)
        {
            Columns = aColumns;
        }

        public override int RowCount
        {
            get
            {
                return Columns.Length;
            }
        }

        /// <summary>
        /// Idx is the row's position in this table, not the position stored in TPositionAndName.
        /// After filtering, Idx therefore counts from 0 again.
        /// </summary>
        public override object GetValue(int column)
        {
            switch (column)
            {
                case 0: return Position;
                case 1: return Columns[Position].Name;
                default: return null;
            }
        }

        public override object GetValue(int row, int column)
        {
            switch (column)
            {
                case 0: return row;
                case 1: return Columns[row].Name;
                default: return null;
            }

        }

        public override void MoveFirst()
        {
        }

        public override void MoveNext()
        {
        }
    }
    #endregion

    #region Join Data Table
    /// <summary>
    /// Joins tables side by side: joined column indexes run through the first table's columns, then
    /// the second's, and so on, and rows are matched by position.
    /// </summary>
    internal class TJoinDataTable : VirtualDataTable
    {
        internal List<VirtualDataTable> Tables;
        public TJoinDataTable(string aTableName, VirtualDataTable aCreatedBy, VirtualDataTable[] aTables)
            : base(aTableName, aCreatedBy)
        {
            Tables = new List<VirtualDataTable>(aTables.Length);
            Tables.AddRange(aTables);
        }

        /// <summary>
        /// The locale comes from the first table, so an empty table list makes this throw an
        /// index-out-of-range exception.
        /// </summary>
        public override CultureInfo Locale { get { return Tables[0].Locale; }}

        public override VirtualDataTableState CreateState(string? sort, TMasterDetailLink[]? masterDetailLinks, TSplitLink? splitLink)
        {
            return new TJoinDataTableState(this, Tables, sort, masterDetailLinks, splitLink);
        }

        public override int ColumnCount
        {
            get
            {
                int r = 0;
                for (int i = 0; i < Tables.Count; i++)
                {
                    r += Tables[i].ColumnCount;
                }
                return r;
            }
        }

        public override int GetColumn(string? columnName)
        {
            // Handles names of the form "Table.Column". Example: with A (3 columns) and B (2
            // columns), "B.Id" where Id is B's column 1 gives 3 + 1 = 4. A dot at position 0 does
            // not count as a table prefix.
            int cix = columnName!.IndexOf(".", StringComparison.Ordinal);
            if (cix > 0)
            {
                string tablename = columnName.Substring(0, cix);
                int ml = 0;
                for (int i = 0; i < Tables.Count; i++)
                {
                    if (string.Equals(Tables[i].TableName, tablename, StringComparison.OrdinalIgnoreCase))
                    { 
                        int res = Tables[i].GetColumn(columnName.Substring(cix + 1));
                        if (res >= 0) return res + ml;
                        // Once the table name matches, that table's answer is final, and the
                        // unqualified search below is not tried. If no table name matches, the
                        // full dotted name is searched as an unqualified name.
                        return -1;
                    }

                    ml += Tables[i].ColumnCount;
                }
            }

            int mlr = 0;
            // For an unqualified name, the first table in list order that knows the column wins.
            // Its index is shifted by the column counts of the tables before it.
            for (int i = 0; i < Tables.Count; i++)
            {
                int res = Tables[i].GetColumn(columnName);
                if (res >= 0) return res + mlr;
                mlr += Tables[i].ColumnCount;
            }

            return -1;
        }

        public override string GetColumnName(int columnIndex)
        {
            int o = 0;
            for (int i = 0; i < Tables.Count; i++)
            {
                // Subtracts each table's column count until the index falls inside one table. With
                // A (3) and B (2), index 4 goes past A (o = 3) and resolves to B's column 1.
                if (columnIndex - o < Tables[i].ColumnCount) return Tables[i].GetColumnName(columnIndex - o);
                o += Tables[i].ColumnCount;
            }
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnIndex);
            return string.Empty;
        }

        public override string GetColumnCaption(int columnIndex)
        {
            int o = 0;
            for (int i = 0; i < Tables.Count; i++)
            {
                if (columnIndex - o < Tables[i].ColumnCount) return Tables[i].GetColumnCaption(columnIndex - o);
                o += Tables[i].ColumnCount;
            }
            FlxMessages.ThrowException(FlxErr.ErrSourceColumnNotFound, columnIndex);
            return string.Empty;
        }


        /// <summary>
        /// Turns a column local to the table at ColumnMapIndex into a joined index by adding the
        /// column counts of the tables before it. Out-of-range map indexes go to the base handling.
        /// </summary>
        public override int GetFullDataSetColumn(int Column, int ColumnMapIndex)
        {
            if (ColumnMapIndex < 0 || ColumnMapIndex >= Tables.Count)
                return base.GetFullDataSetColumn(Column, ColumnMapIndex);

            int offset = 0;
            for (int i = 0; i < ColumnMapIndex; i++)
                offset += Tables[i].ColumnCount;

            return offset + Column;
        }

        public override int FullDataSetColumnCount(int ColumnMapIndex)
        {
            if (ColumnMapIndex < 0 || ColumnMapIndex >= Tables.Count)
                return base.FullDataSetColumnCount(ColumnMapIndex);

            return Tables[ColumnMapIndex].ColumnCount;
        }

        /// <summary>
        /// Finds a table's map index by its name, ignoring case. A null or empty name maps to the
        /// first table, and an unknown name throws ErrSourceTableNotFound.
        /// </summary>
        public override int GetFullDataSetMapId(string? Column)
        {
            if (string.IsNullOrEmpty(Column))
                return 0;

            for (int i = 0; i < Tables.Count; i++)
            {
                if (string.Equals(Tables[i].TableName, Column, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            FlxMessages.ThrowException(FlxErr.ErrSourceTableNotFound);
            return 0;
        }

    }

    /// <summary>
    /// One entry per joined column: the inner state that owns the column, and the joined index of
    /// that table's first column.
    /// </summary>
    internal struct JoinDataTableColumnMap
    {
        public VirtualDataTableState TableState;
        public int Offset;
        public JoinDataTableColumnMap(VirtualDataTableState aTableState, int aOffset)
        {
            TableState = aTableState;
            Offset = aOffset;
        }

    }

    /// <summary>
    /// Keeps one inner state per joined table and moves them all together. The joined row count is
    /// the longest table's count, and shorter tables give null once they reach Eof.
    /// </summary>
    internal class TJoinDataTableState : VirtualDataTableState
    {
        private readonly List<VirtualDataTableState> TableStates;
        private readonly JoinDataTableColumnMap[] ColMap;
        private int CachedRowCount;

        public TJoinDataTableState(VirtualDataTable aTableData, List<VirtualDataTable> aTables, string? sort, TMasterDetailLink[]? masterDetailLinks, TSplitLink? splitLink)
            : base(aTableData)
        {
            TableStates = new List<VirtualDataTableState>(aTables.Count);
            // The map has one entry per joined column, because aTableData's ColumnCount is the sum
            // of the tables' column counts.
            ColMap = new JoinDataTableColumnMap[aTableData.ColumnCount];
            CachedRowCount = 0;

            int o = 0;
            int j = 0;


            for (int i = 0; i < aTables.Count; i++)
            {
                // Every inner state is created with the same sort, master-detail links and split
                // link passed to the join.
                TableStates.Add(aTables[i].CreateState(sort, masterDetailLinks, splitLink));
                if (TableStates[i].RowCount > CachedRowCount) CachedRowCount = TableStates[i].RowCount;
                int cols = aTables[i].ColumnCount;
                for (int k = 0; k < cols; k++)
                {
                    // With A (3 columns) and B (2), entries 0 to 2 hold (A's state, 0) and entries
                    // 3 to 4 hold (B's state, 3). Subtracting the offset gives the column inside
                    // the table.
                    ColMap[j] = new JoinDataTableColumnMap(TableStates[i], o);
                    j++;
                }
                o += cols;
            }
        }

        public override int RowCount
        {
            get { return CachedRowCount; }
        }

        private VirtualDataTableState? FindTableState(int column, out int offset)
        {
            if (column < 0 || column >= ColMap.Length)
            {
                offset = 0;
                return null;
            }

            offset = ColMap[column].Offset;
            return ColMap[column].TableState;
        }

        public override object? GetValue(int column)
        {
            VirtualDataTableState? tableState = FindTableState(column, out var offset);
            if (tableState == null) return null;
            // A table shorter than the join reaches Eof first, and from then on its columns read
            // null while longer tables still give values.
            if (tableState.Eof()) return null;
            return tableState.GetValue(column - offset);
        }

        public override object? GetValue(int row, int column)
        {
            VirtualDataTableState? tableState = FindTableState(column, out var offset);
            if (tableState == null) return null;
            if (tableState.Eof()) return null;
            // The Eof check uses the inner cursor, not the row argument, so an inner state at Eof
            // gives null for any row asked for.
            return tableState.GetValue(row, column - offset);
        }

        public override void MoveFirst()
        {
            for (int i = 0; i < TableStates.Count; i++)
            {
                TableStates[i].DoMoveFirst();
            }
        }

        public override void MoveNext()
        {
            for (int i = 0; i < TableStates.Count; i++)
            {
                // Tables already at Eof are not advanced, so each stays at Eof while the longer
                // ones keep moving.
                if (!TableStates[i].Eof()) TableStates[i].DoMoveNext();
            }
        }

        private int CacheRowCount()
        {
            int rc = 0;
            for (int i = 0; i < TableStates.Count; i++)
            {
                int rci = TableStates[i].RowCount;
                if (rc < rci) rc = rci;
            }
            return rc;
        }

        public override void MoveMasterRecord(TMasterDetailLink[]? masterDetailLinks, TSplitLink? splitLink)
        {
            for (int i = 0; i < TableStates.Count; i++)
            {
                TableStates[i].MoveMasterRecord(masterDetailLinks, splitLink);
            }

            // Moving to a new master record can change each inner row count. The cached maximum is
            // rebuilt here, and RowCount otherwise keeps the value computed in the constructor.
            CachedRowCount = CacheRowCount();
        }

        /// <summary>
        /// Like RowCount, the filtered count is the largest filtered count among the inner states.
        /// </summary>
        public override int FilteredRowCount(TMasterDetailLink[]? masterDetailLinks)
        {
            int rc = 0;
            for (int i = 0; i < TableStates.Count; i++)
            {
                int rci = TableStates[i].FilteredRowCount(masterDetailLinks);
                if (rc < rci) rc = rci;
            }
            return rc;
        }
        /// <summary>
        /// Inner states are disposed only when disposing is true. Null entries are skipped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                foreach (VirtualDataTableState? t in TableStates)
                {
                    t?.Dispose();
                }
            }
        }
    }
    #endregion

    #region Union Data Table

    /// <summary>
    /// Holds a column's name and caption together.
    /// </summary>
    internal struct UnionDataTableColumnMap
    {
        public string Name;
        public string Caption;
        public UnionDataTableColumnMap(string aName, string aCaption)
        {
            Caption = aCaption;
            Name = aName;
        }
    }
    #endregion
}
