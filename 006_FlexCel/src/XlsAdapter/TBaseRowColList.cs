/*
 * Stores a sheet's cells as a list of per-row record lists, where the list index is the row number
 * and the concrete row type comes from CreateRecord in derived classes. Rows are added by padding
 * with empty rows up to a target index, and are removed after every cell has received OnDelete.
 * Saving and size totals either walk every row or only the rows of a given range, passing each row
 * its index. Deleting a range removes whole rows or only the cells in the range's columns, then
 * calls the ArrangeInsertRange hook with negated counts. When the deleted rows were only part of
 * the sheet's width, cells outside those columns in the rows below are moved up afterwards.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;
using SysTypes = System;
using Generics = System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
    ///<summary>
    /// Base class for rows and columns.
    ///</summary>
	internal abstract class TBaseRowColList
	{
		/// <summary>
		/// Entry i holds the cells of row i, so Add, Insert and RemoveAt change which row every
		/// later entry stands for.
		/// </summary>
		protected List<TBaseRowColRecordList> FList;

        /// <summary>
        /// Lets derived classes supply the concrete row type; AddRow and CopyFrom create every row
        /// they add through this.
        /// </summary>
        protected abstract TBaseRowColRecordList CreateRecord(int Capacity);

        #region Constructor
        internal TBaseRowColList()
		{
			FList = new List<TBaseRowColRecordList>();
		}
		#endregion

        #region Public methods

        #region IList

        internal void Add(TBaseRowColRecordList a)
        {
            FList.Add(a);
        }

        internal void Insert(int index, TBaseRowColRecordList a)
        {
            FList.Insert(index, a);
            // The check runs after the insert, so the list already holds the extra row when the
            // exception is thrown.
            if (Count > FlxConsts.Max_Rows + 1)
            {
                XlsMessages.ThrowException(XlsErr.ErrTooManyRows, Count, FlxConsts.Max_Rows + 1);
            }
        }

        internal TBaseRowColRecordList this[int index]
        {
            get
            {
                return FList[index];
            }
        }

        internal void RemoveAt(int index)
        {
            // Each cell gets OnDelete from the last index down to 0 before the row itself leaves
            // FList.
            TBaseRowColRecordList rcl = this[index];
            for (int i = rcl.Count - 1; i >= 0; i--)
                rcl.OnDelete(rcl[i], i);

            FList.RemoveAt(index);
        }

        internal int Count
        {
            get
            {
                return FList.Count;
            }
        }

        internal int LastRowCapacity(int row)
        {
            // Returns the cell count of the row just above: row 3 gives FList[2].Count, and row 0
            // or below gives 0 because no row precedes it.
            if (row <= 0) return 0;
            return FList[row - 1].Count;
        }

        public virtual void Clear()
        {
            for (int i = 0; i < Count; i++)
            {
                // Each row frees its records before the rows themselves are dropped.
                this[i].FreeRecs();
            }
            FList.Clear();
        }
        #endregion

        internal void AddRow(TBaseRowColRecordList aRecordList, int aRow)
        {
            // Pads with empty rows so the appended list sits at index aRow: with Count 2 and aRow
            // 5, rows 2 to 4 are added empty and aRecordList becomes row 5.
            for (int i = Count; i < aRow; i++) FList.Add(CreateRecord(0));
            FList.Add(aRecordList);
        }

        internal void CopyFrom(TBaseRowColList aList, TSheetInfo SheetInfo)
        {
            // Copying a list into itself would keep raising aList.Count as rows are appended, so
            // that case is rejected first; rows are appended after any existing rows.
            if (aList.FList == FList) XlsMessages.ThrowException(XlsErr.ErrInternal);

            for (int i = 0; i < aList.Count; i++)
            {
                TBaseRowColRecordList l = CreateRecord(aList[i].Capacity);
                l.CopyFrom(aList[i], SheetInfo);
                FList.Add(l);
            }
        }

        internal virtual void SaveToStream(IDataStream DataStream, TSaveData SaveData, TXlsCellRange CellRange)
        {
            // A null range means the whole sheet; each row is told its own index so it can write
            // it.
            if (CellRange == null) SaveAllToStream(DataStream, SaveData);
            else SaveRangeToStream(DataStream, SaveData, CellRange);
        }

        private void SaveAllToStream(IDataStream DataStream, TSaveData SaveData)
        {
            for (int i = 0; i < Count; i++) this[i].SaveToStream(DataStream, SaveData, i);
        }

        private void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, TXlsCellRange CellRange)
        {
            for (int i = 0; i < Count; i++) this[i].SaveRangeToStream(DataStream, SaveData, i, CellRange);
        }

        internal long TotalSize(TXlsCellRange CellRange)
        {
            if (CellRange == null) return TotalSizeAll();
            else return TotalRangeSize(CellRange);
        }

        internal virtual long TotalSizeAll()
        {
            long FSize = 0;
            for (int i = 0; i < Count; i++) FSize += this[i].TotalSize;
            return FSize;
        }

        internal virtual long TotalRangeSize(TXlsCellRange CellRange)
        {
            long FSize = 0;
            // Sums only rows Top through Bottom, indexing them directly by row number.
            for (int i = CellRange.Top; i <= CellRange.Bottom; i++) FSize += this[i].TotalRangeSize(CellRange);
            return FSize;
        }

        internal long TotalSizeNoHeaders()
        {
            long FSize = 0;
            for (int i = 0; i < Count; i++) FSize += this[i].TotalSizeNoHeaders;
            return FSize;
        }

        /// <summary>
        /// For each row from DestRow+RowCount down to the end, cells outside Left..Right move to
        /// the row RowCount above: if Find on that row returns true, the cell is detached with
        /// DeleteAndNotDestroy and inserted at the returned index; otherwise it is removed with
        /// RemoveAt. The inner loop runs backwards so removals do not shift cells not yet visited.
        /// </summary>
        private void FixDeletedRowOffsets(int DestRow, int Left, int Right, int RowCount)
        {
            int tRowCount = Count;
            for (int i = DestRow + RowCount; i < tRowCount; i++)
            {
                TBaseRowColRecordList rl = this[i];

                //Endure this loop is in descendent order.
                for (int j = rl.Count - 1; j >= 0; j--)
                {
                    TCell c = rl[j];
                    if (c.Col < Left || c.Col > Right)
                    {
                        int index;
                        if (this[i - RowCount].Find(c.Col, out index))
                        {
                            rl.DeleteAndNotDestroy(j);
                            this[i - RowCount].Insert(index, c);
                        }
                        else rl.RemoveAt(j);
                    }
                }
            }
        }

        private void FixInsertedRowOffsets(int DestRow, int Left, int Right, int RowCount)
        {
            // A range covering all columns leaves nothing outside it to move.
            if (Left <= 0 && Right >= FlxConsts.Max_Columns) return;
            int tRowCount = Count;
            for (int i = DestRow + RowCount; i < tRowCount; i++)
            {
                TBaseRowColRecordList rl = this[i];

                TBaseRowColRecordList dest = this[i - RowCount];
                dest.UpdateRow(rl);
                //Endure this loop is in descendent order.
                for (int j = rl.Count - 1; j >= 0; j--)
                {
                    TCell c = rl[j];
                    if (c.Col < Left || c.Col > Right)
                    {
                        int index;
                        if (dest.Find(c.Col, out index))
                        {
                            rl.DeleteAndNotDestroy(j);
                            dest.Insert(index, c);
                        }
                        else rl.RemoveAt(j);

                    }
                }
            }

            while (Count > 0 && !this[Count - 1].HasData()) RemoveAt(Count - 1);
        }

        private int CopiedRow(int r)
        {
            // Returns -1 for a row outside the list, otherwise that row's cell count.
            if (r < 0 || r >= Count) return -1;
            return this[r].Count;
        }

        internal virtual void DeleteRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            if (aRowCount > 0)
            {
                // Covers aRowCount copies of the range's rows: Top 5, RowCount 2 and aRowCount 3
                // give 11, so rows 5 to 10, capped at Count.
                int tCount = CellRange.Top + aRowCount * CellRange.RowCount;
                
                if (tCount > Count) tCount = Count;

                if (CellRange.Left <= 0 && CellRange.Right >= FlxConsts.Max_Columns)
                {
                    if ((tCount - CellRange.Top) > 0)
                    {
                        BreakPages(CellRange.Top, tCount - CellRange.Top);
                    }
                    // Goes bottom-up so each RemoveAt leaves the indexes of rows still to be
                    // removed unchanged.
                    for (int i = tCount - 1; i >= CellRange.Top; i--)
                    {
                        this[i].FreeRecs();
                        RemoveAt(i);
                    }
                }
                else
                {
                    // The range is only part of the width, so the rows stay and only the cells in
                    // the range's columns are removed.
                    for (int i = tCount - 1; i >= CellRange.Top; i--)
                    {
                        for (int j = this[i].Count - 1; j >= 0; j--) if (CellRange.HasCol(this[i][j].Col))
                        {
                            this[i].RemoveAt(j);
                        }
                    }
                }
            }

            if (aColCount > 0) for (int i = CellRange.Top; i <= CellRange.Bottom; i++)
            {
                if (i >= Count)
                {
                    break;
                }
                int index;
                bool Found = this[i].Find(CellRange.Left, out index);
                int j = index;

                // The walk starts where Find puts Left and assumes cells are ordered by column: a
                // cell outside the range at the start index is skipped once, and the first later
                // one ends the walk.
                while (j < this[i].Count)
                {
                    if (CellRange.HasCol(this[i][j].Col)) this[i].RemoveAt(j);
                    else
                    {
                        if (j > index)
                        {
                            break;
                        }
                        j++;
                    }
                }
            }

            // The same hook as for inserting, with negated counts so overrides shift references
            // back by the deleted amount.
            ArrangeInsertRange(CellRange, -aRowCount, -aColCount, SheetInfo);

            // Runs only for a partial-width row delete, with the total number of deleted rows.
            if (aRowCount > 0 && (CellRange.Left > 0 || CellRange.Right < FlxConsts.Max_Columns)) FixDeletedRowOffsets(CellRange.Top, CellRange.Left, CellRange.Right, aRowCount * CellRange.RowCount);
        }

        /// <summary>
        /// Hook called before a full-width delete with the first row and the row count; it does
        /// nothing here.
        /// </summary>
        internal virtual void BreakPages(int aRow, int aRowCount)
        {
        }

        internal void ClearRange(TXlsCellRange CellRange)
        {
            int tCount = CellRange.Bottom + 1;
            if (tCount > Count) tCount = Count;
            // Rows beyond Count are skipped, and cells in the range's columns are removed from
            // Bottom up to Top.
            for (int i = tCount - 1; i >= CellRange.Top; i--)
            {
                for (int j = this[i].Count - 1; j >= 0; j--)
                {
                    if (CellRange.HasCol(this[i][j].Col))
                    {
                        this[i].RemoveAt(j);
                    }
                }
            }
        }

        internal void ClearDataButNoFormats(TXlsCellRange CellRange)
        {
            int tCount = CellRange.Bottom + 1;
            if (tCount > Count) tCount = Count;
            for (int i = tCount - 1; i >= CellRange.Top; i--)
            {
                for (int j = this[i].Count - 1; j >= 0; j--)
                {
                    if (CellRange.HasCol(this[i][j].Col))
                    {
                        TBaseRowColRecordList l = this[i];
                        TCell c = l[j];
                        // The cell becomes a blank with the same column and format, so the
                        // formatting stays while the value goes; cells that are already blank are
                        // left alone.
                        if (!c.IsBlank) l[j] = TCell.CreateBlank(c.Col, c.XF); //keep XF.
                    }
                }
            }
        }

        /// <summary>
        /// Hook for moving a range; it does nothing here.
        /// </summary>
        internal virtual void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
        }

        internal virtual void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            // Does nothing when no sheet is being inserted into, or when formulas come from a
            // sheet other than the one being inserted into.
            if (SheetInfo.InsSheet < 0 || SheetInfo.SourceFormulaSheet != SheetInfo.InsSheet) return;
			
			
            if (aColCount != 0)
            {
                // Only column shifts are handled here, for rows Top through the lower of Bottom
                // and the last existing row; each row is given its own index.
                for (int i = Math.Min(Count - 1, CellRange.Bottom), j = CellRange.Top; j <= i; j++)
                {
                    this[j].ArrangeInsertRangeCols(j, CellRange, aColCount, SheetInfo);
                }
            }
        }

        #endregion
    }
}
