/*
 * Presents several tables as one, with the union of their columns matched by name regardless of
 * case. The column list is fixed in the constructor from the tables as they are then; rows are not
 * copied, and CreateState hands the column list and tables to a TUnionDataTableState that reads
 * them one after another.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Report
{
    /// <summary>
    /// Represents a <see cref="VirtualDataTable"/> created from the union of other <see cref="VirtualDataTable"/>s
    /// </summary>
    internal class TUnionDataTable: VirtualDataTable
    {
        #region Fields

        /// <summary>
        /// Source tables in the order given; their rows are read in this order.
        /// </summary>
        internal List<VirtualDataTable> Tables;
                      
        private UnionDataTableColumnMap[] Columns;
        private Dictionary<string, int> ColumnsByName;
        #endregion


        #region Constructors

        public TUnionDataTable(string aTableName, VirtualDataTable aCreatedBy, VirtualDataTable[] aTables)
            : base(aTableName, aCreatedBy)
        {
            Tables = new List<VirtualDataTable>(aTables.Length);
            Tables.AddRange(aTables);
            MapColumns();
        }

        #endregion

    
        /// <summary>
        /// Columns get indices in order of first appearance, with name and caption from the first
        /// table that has them. Example: tables with Id, Name and with name, Total give Id 0, Name
        /// 1, Total 2, since "name" matches "Name".
        /// </summary>
        private void MapColumns()
        {
            ColumnsByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            List<UnionDataTableColumnMap> l = new List<UnionDataTableColumnMap>();

            for (int i = 0; i < Tables.Count; i++)
            {
                for (int j = 0, c = Tables[i].ColumnCount; j < c; j++)
                {
                    string name = Tables[i].GetColumnName(j);
                    if (!ColumnsByName.ContainsKey(name))
                    {
                        ColumnsByName.Add(name, ColumnsByName.Count);
                        l.Add(new UnionDataTableColumnMap(name, Tables[i].GetColumnCaption(j)));
                    }
                }
            }

            Columns = l.ToArray();
        }

        #region Locale

        public override CultureInfo Locale
        {
            // Taken from the first table; the other tables' locales are not consulted.
            get { return Tables[0].Locale; }
        }

        #endregion


        #region Public Methods

        public override VirtualDataTableState CreateState(string sort, TMasterDetailLink[] masterDetailLinks, TSplitLink splitLink)
        {
            return new TUnionDataTableState(this, Columns, Tables, sort, masterDetailLinks, splitLink);
        }
        #endregion

        #region Properties
        public override int ColumnCount
        {
            get { return Columns.Length;}
        }


        public override int GetColumn(string columnName)
        {
            // Lookup ignores case, as set up in MapColumns; an unknown name gives -1.
            if (ColumnsByName.TryGetValue(columnName, out int result)) return result;
            return -1;
        }

        public override string GetColumnName(int columnIndex)
        {
            // Indices outside 0 to ColumnCount - 1 are reported through FlxMessages with the
            // offending index.
            if (columnIndex >= 0 && columnIndex < Columns.Length)
                return Columns[columnIndex].Name;

            FlxMessages.ThrowException(FlxErr.ErrInvalidFieldForDataTable, columnIndex);
            return string.Empty;
        }

        public override string GetColumnCaption(int columnIndex)
        {
            if (columnIndex >= 0 && columnIndex < Columns.Length)
                return Columns[columnIndex].Caption;

            FlxMessages.ThrowException(FlxErr.ErrInvalidFieldForDataTable, columnIndex);
            return string.Empty;
        }

        #endregion

    }
}
