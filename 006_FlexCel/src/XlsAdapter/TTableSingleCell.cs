/*
 * Keeps a list of single-cell table entries, each with a name, attributes, tags and a 1-based cell
 * address, and keeps those addresses in step when ranges are moved or inserted. Copying a list
 * clones each cell through TTableSingleCell.Clone, which gives every copy a fresh Id from the
 * destination workbook's table cache. Moves go through TTableSingleCellList.ArrangeMoveRange,
 * which drops any cell whose row or column ends up at 0 or less.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Four independent flags set only in the constructor; the readonly fields keep an instance
    /// unchanged once built.
    /// </summary>
    internal struct TTableCorners
    {
        public readonly bool IsTop;
        public readonly bool IsLeft;
        public readonly bool IsBottom;
        public readonly bool IsRight;

        public TTableCorners(bool aIsTop, bool aIsLeft, bool aIsBottom, bool aIsRight)
        {
            IsTop = aIsTop;
            IsLeft = aIsLeft;
            IsBottom = aIsBottom;
            IsRight = aIsRight;
        }
    }

	internal class TTableSingleCellList
	{
        internal TXlsxAttribute[] Attributes;

        internal readonly List<TTableSingleCell> FList = new List<TTableSingleCell>();

        #region Methods

        /// <summary>
        /// Cells are appended after any already in NewCellList, and the attribute array is copied
        /// into a new array of the same length, so the two lists do not share that array.
        /// </summary>
        internal void CopyTo(TTableSingleCellList NewCellList, TSheetInfo SheetInfo)
        {
            if (Attributes != null)
            {
                NewCellList.Attributes = new TXlsxAttribute[Attributes.Length];
                Array.Copy(Attributes, 0, NewCellList.Attributes, 0, Attributes.Length);
            }
            NewCellList.FList.Capacity = FList.Capacity;
            foreach (TTableSingleCell aCell in FList)
            {
                NewCellList.FList.Add(aCell.Clone(SheetInfo));
            }
        }


        internal void ArrangeMoveRange(TXlsCellRange CellRange, int newRow, int newCol, TSheetInfo SheetInfo)
        {
            // Walks backwards so RemoveAt(i) only shifts entries that have already been visited.
            for (int i = Count - 1; i >= 0; i--)
            {
                FList[i].ArrangeMoveRange(CellRange, newRow, newCol, SheetInfo);
                // A row or column of 0 or less after the move is treated as outside the sheet, and
                // the entry is removed.
                if (FList[i].Address.Row <= 0 || FList[i].Address.Col <= 0)
                {
                    FList.RemoveAt(i);
                }
            }
        }
        #endregion

        #region Properties

        internal int Count
        {
            get
            {
                return FList.Count;
            }
        }

        #endregion


		public TTableSingleCell Add()
		{
			TTableSingleCell aCell = new TTableSingleCell();
			FList.Add(aCell);
			return aCell;
		}

	}

    internal class TTableSingleCell
    {
        internal string Name;
        internal TXlsxAttribute[] Attributes;

        internal readonly List<string> Tags = new List<string>(); //in 2007, each cell can contain more than one table.
        internal TCellAddress Address = new TCellAddress();

        /// <summary>
        /// Default Id; Clone replaces it with the next Id from the destination table cache.
        /// </summary>
        internal int Id = 1;

        public TTableSingleCell()
        {

        }

        internal void AddTag(string s)
        {
            Tags.Add(s);
        }

        internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            if (SheetInfo.InsSheet != SheetInfo.DestFormulaSheet) return; //external ref cells do not move
            // Address is 1-based while TRangeManipulator works on 0-based ranges, so the cell
            // becomes a one-cell range shifted down by one and the result is shifted back; e.g.
            // address (5,3) goes in as (4,2).
            TXlsCellRange cr = new TXlsCellRange(Address.Row - 1, Address.Col - 1, Address.Row - 1, Address.Col - 1);
            TRangeManipulator.ArrangeMoveRange(cr, CellRange, NewRow, NewCol);
            Address.Row = cr.Top + 1;
            Address.Col = cr.Left + 1;
        }

        internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            if (SheetInfo.InsSheet != SheetInfo.DestFormulaSheet) return; //external ref cells do not move
            TXlsCellRange cr = new TXlsCellRange(Address.Row - 1, Address.Col - 1, Address.Row - 1, Address.Col - 1);
            TRangeManipulator.ArrangeInsertRange(cr, CellRange, aRowCount, aColCount, false);
            Address.Row = cr.Top + 1;
            Address.Col = cr.Left + 1;
        }

        internal TTableSingleCell Clone(TSheetInfo SheetInfo)
		{
			TTableSingleCell Result = new TTableSingleCell();
            Result.Name = Name;
            if (Attributes != null)
            {
                Result.Attributes = new TXlsxAttribute[Attributes.Length];
                Array.Copy(Attributes, 0, Result.Attributes, 0, Attributes.Length);
            }
            Result.Tags.Capacity = Tags.Capacity;
            foreach (string s in Tags)
            {
                Result.Tags.Add(s);
            }
			// Ids come from the destination globals, so SheetInfo.DestGlobals must be set when
			// cloning.
			TXlsxTableCache TableCache = SheetInfo.DestGlobals.TableCache;
			Result.Id = TableCache.GetNextId();
			// Address.Clone() gives the copy its own address, so later moves of one cell leave the
			// other in place.
			Result.Address = Address.Clone();
            return Result;
        }

    }
}
