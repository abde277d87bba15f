/*
 * Walks the rows of several child table states as if they were one table: all rows of the first
 * child, then the next. Each union column is looked up by name in the child being read, so a
 * column a child lacks reads as null. Sequential reading keeps the current child and its column
 * map in step through MoveFirst and MoveNext; random access finds the child and local row by
 * subtracting child row counts. Master moves go to every child, and the total row count is cached
 * afterwards.
 */
using System;
using System.Data;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Report
{
    /// <summary>
    /// Represents a <see cref="VirtualDataTableState"/> created from the union of other <see cref="VirtualDataTable"/>s
    /// </summary>
    internal class TUnionDataTableState: VirtualDataTableState
    {
        #region Fields
        /// <summary>
        /// One state per source table, in the order of the union's Tables, each made with the same
        /// sort and links.
        /// </summary>
        private readonly List<VirtualDataTableState> TableStates;
        
        private readonly UnionDataTableColumnMap[] Columns;

        /// <summary>
        /// Sum of the child row counts, refreshed only in the constructor and MoveMasterRecord.
        /// </summary>
        private int CachedRowCount;
        private int CurrentTable;
        /// <summary>
        /// For the current child: union column index to that child's column index, negative when
        /// the child has no such column.
        /// </summary>
        private int[]ColumnMap;
        #endregion

        #region Constructors

        public TUnionDataTableState(VirtualDataTable aTableData, UnionDataTableColumnMap[] aColumns, List<VirtualDataTable> aTables, string sort, TMasterDetailLink[] masterDetailLinks, TSplitLink splitLink)
            : base(aTableData)
		{
            TableStates = new List<VirtualDataTableState>(aTables.Count);
            Columns = aColumns;

            for (int i = 0; i < aTables.Count; i++)
            {
                TableStates.Add(aTables[i].CreateState(sort, masterDetailLinks, splitLink));
            }
            // Runs once the child states exist, so RowCount holds their total from the start;
            // MoveMasterRecord brings it up to date when the master moves.
            CacheRowCount();
		}

		#endregion

        #region Properties
        public override int RowCount
        {
            get
            {
                return CachedRowCount;
            }
        }
        #endregion

        #region Methods
        public override object GetValue(int column)
        {
            VirtualDataTableState tableState = TableStates[CurrentTable];
          
            if (tableState == null) return null;
            if (tableState.Eof()) return null;
            if (ColumnMap[column] < 0) return null;

            return tableState.GetValue(ColumnMap[column]);
        }

        /// <summary>
        /// Example with children of 3 and 5 rows: row 4 skips the first child (4 - 0 is not below
        /// 3, offset becomes 3) and reads local row 1 of the second.
        /// </summary>
        public override object GetValue(int row, int column)
        {
            int rowOffset;
            int[] tmpColumnMap;
            VirtualDataTableState tableState = FindTableState(row, out rowOffset, out tmpColumnMap);
            if (tableState == null) return null;
            if (tableState.Eof()) return null;
            if (tmpColumnMap[column] < 0) return null;

            return tableState.GetValue(row - rowOffset, tmpColumnMap[column]);
        }

        /// <summary>
        /// A row at or past the total finds no child; the result is then null with an empty map,
        /// and callers return before indexing the map.
        /// </summary>
        private VirtualDataTableState FindTableState(int row, out int offset, out int[] tmpColumnMap)
        {
            VirtualDataTableState result = null;
            offset = 0;
            for (int i = 0; i < TableStates.Count; i++)
            {
                int c = TableStates[i].RowCount;
                if (row - offset < c)
                {
                    result = TableStates[i];
                    break;
                }
                offset += c;
            }
                
            tmpColumnMap = MapColumns(result);
            return result;
        }

        public override void MoveFirst()
        {
            CurrentTable = 0;
            TableStates[0].DoMoveFirst();
            MapColumns();
        }

        public override void MoveNext()
        {
            // At the last row of the current child it switches to the next child and rebuilds the
            // column map; at the last row of the last child nothing moves.
            if (TableStates[CurrentTable].Position < TableStates[CurrentTable].RowCount - 1)
            {
                TableStates[CurrentTable].DoMoveNext();
            }
            else
            {
                if (CurrentTable < TableStates.Count - 1)
                {
                    CurrentTable++;
                    MapColumns();
                    TableStates[CurrentTable].DoMoveFirst();
                }
            }
        }

        private void MapColumns()
        {
            ColumnMap = MapColumns(TableStates[CurrentTable]);

        }

        /// <summary>
        /// Rebuilt on each switch, since each child may order or omit the union's columns
        /// differently.
        /// </summary>
        private int[] MapColumns(VirtualDataTableState dt)
        {
            if (dt == null) return ArrayHelper.Empty<int>();

            int[] tmpColumnMap = new int[Columns.Length];
            for (int i = 0; i < tmpColumnMap.Length; i++)
            {
                tmpColumnMap[i] = dt.TableData.GetColumn(Columns[i].Name);
            }
            return tmpColumnMap;
        }

        public override void MoveMasterRecord(TMasterDetailLink[] masterDetailLinks, TSplitLink splitLink)
        {
            for (int i = 0; i < TableStates.Count; i++)
            {
                // Each child refilters for the new master row, so the cached total is recomputed
                // after all have moved.
                TableStates[i].MoveMasterRecord(masterDetailLinks, splitLink);
            }
            CacheRowCount();
        }

        private void CacheRowCount()
        {
            CachedRowCount = 0;
            for (int i = 0; i < TableStates.Count; i++)
            {
                CachedRowCount += TableStates[i].RowCount;
            }
        }


        public override int FilteredRowCount(TMasterDetailLink[] masterDetailLinks)
        {
            int rows = 0;
            for (int i = 0; i < TableStates.Count; i++)
            {
                rows += TableStates[i].FilteredRowCount(masterDetailLinks);
            }

            return rows;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);


            if (disposing)
            {
                // The child states were created by this object, so they are disposed with it; the
                // source tables are left alone.
                foreach(var ts in TableStates) ts?.Dispose();
            }
        }
		
    }
}
