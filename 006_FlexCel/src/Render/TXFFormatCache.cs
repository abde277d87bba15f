/*
 * Caches cell formats for rendering. There is a dictionary keyed by int, plus an optional
 * page-sized TPageFormatCache that exists between CreatePageCache and DestroyPageCache.
 * TUsedRangeList keeps cell ranges already claimed during rendering and drops those that end above
 * a given row.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Render
{
    internal partial class TXFFormatCache
    {
        private TPageFormatCache PageFormatCache;
        private readonly Dictionary<int, TFlxFormat> FlxFormatCache;


		public TXFFormatCache()
		{
			FlxFormatCache = new Dictionary<int, TFlxFormat>();
		}

		public TFlxFormat GetCellVisibleFormatDef(ExcelFile Workbook, int row, int col, bool Merged)
		{
			TDrawingConditionalFormat Extra;
			// Delegates with false and discards the extra conditional-format data.
			return GetCellVisibleFormatDefAndExtra(Workbook, row, col, Merged, false, out Extra);
		}

		public bool RowHidden(ExcelFile Workbook, int row, int col)
		{
			bool RowHidden, ColHidden;
			RowOrColHidden(Workbook, row, col, out RowHidden, out ColHidden);
			return RowHidden;
		}

		public bool ColHidden(ExcelFile Workbook, int row, int col)
		{
			bool RowHidden, ColHidden;
			RowOrColHidden(Workbook, row, col, out RowHidden, out ColHidden);
			return ColHidden;
		}

		public void Clear()
		{
            // Only empties the dictionary; the page cache is released separately through
            // DestroyPageCache.
            FlxFormatCache.Clear();
        }

        public void CreatePageCache(TXlsCellRange PagePrintRange)
        {
			PageFormatCache = new TPageFormatCache(PagePrintRange.Top, PagePrintRange.Left, PagePrintRange.RowCount, PagePrintRange.ColCount);
        }

        public void DestroyPageCache()
        {
            PageFormatCache = null;
        }

	}

	internal partial class TUsedRangeList
	{
		private readonly List<TXlsCellRange> Ranges;

		internal TUsedRangeList()
		{
			Ranges = new List<TXlsCellRange>();
		}

		internal bool Find(int Row, int Col)
		{
			int dum;
			return Find(Row, Col, out dum);
		}

		internal void Add(int Row1, int Col1, int Row2, int Col2)
		{
			// The end row and column passed in are exclusive and are stored inclusive, so Add(1,
			// 1, 3, 4) keeps rows 1 to 2 and columns 1 to 3.
			Ranges.Add(new TXlsCellRange(Row1, Col1, Row2 - 1, Col2 - 1));
		}

		internal void CleanUpUsed(int Row)
		{
			// Iterates backwards so RemoveAt does not shift entries that are still to be visited.
			for(int i = Ranges.Count - 1; i >= 0; i--)
			{
				TXlsCellRange r = Ranges[i];
				// Ranges ending above Row are removed, on the assumption that rows are processed
				// top to bottom.
				if (r.Bottom < Row)
				{
					Ranges.RemoveAt(i);
				}
			}
		}

		internal TXlsCellRange this[int Index]
		{
			get
			{
				return Ranges[Index];
			}
		}
	}
}
