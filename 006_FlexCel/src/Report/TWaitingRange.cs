/*
 * Holds a pending range placed at a band's top-left position, plus a separate cell coordinate
 * pair, for subclasses to apply to a workbook through Execute. InsertMode turns the range's band
 * type into the shift mode to use. The comparer sorts such ranges row by row, then by column, with
 * nulls first.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Report
{
	internal abstract class TWaitingRange : ITopLeft
	{
		internal TBandType BandType;
		protected int FTop;
		protected int FLeft;
		protected int CellRow;
		protected int CellCol;
		/// <summary>
		/// Only declared here; each subclass decides how the range is written using the given
		/// coordinates and band.
		/// </summary>
		internal abstract void Execute(ExcelFile Workbook, TWaitingCoords Coords, TBand Band);

		internal TWaitingRange(TBandType aBandType, int aTop, int aLeft, int aCellRow, int aCellCol)
		{
			BandType = aBandType;
			FTop = aTop;
			FLeft = aLeft;
			CellRow = aCellRow;
			CellCol = aCellCol;
		}

		internal TFlxInsertMode InsertMode
		{
		    get
		    {
			    // Row bands shift down and column bands shift right: full bands whole rows or
			    // columns, range bands only their cells, and fixed bands shift nothing. All other
			    // bands use NoneRight.
			    switch (BandType)
			    {
				    case TBandType.ColFull :
					    return TFlxInsertMode.ShiftColRight;

				    case TBandType.RowFull :
					    return TFlxInsertMode.ShiftRowDown;

				    case TBandType.RowRange:
					    return TFlxInsertMode.ShiftRangeDown;

				    case TBandType.ColRange:
					    return TFlxInsertMode.ShiftRangeRight;

				    case TBandType.FixedRow:
					    return TFlxInsertMode.NoneDown;

				    default:
					    return TFlxInsertMode.NoneRight;
			    }
		    }
		}

		public int Top
		{
			get {return FTop;}
		}

		public int Left
		{
			get {return FLeft;}
		}

	}

	internal class TRowColComparerWaitingRange: IComparer<TWaitingRange>
	{
		public TRowColComparerWaitingRange()
		{
		}

		#region IComparer Members

		/// <summary>
		/// Nulls come before any range. Otherwise the smaller Top wins, and Left breaks ties: (Top
		/// 2, Left 9) sorts before (3, 1), and (3, 5) before (3, 7).
		/// </summary>
		public int Compare(TWaitingRange x, TWaitingRange y)
		{
			if (x == null)
			{
				if (y == null) return 0;
				return -1;
			}
			else if (y == null) return 1;

			if (x.Top != y.Top) return x.Top.CompareTo(y.Top);
			return x.Left.CompareTo(y.Left);
		}

		#endregion
	}
}
