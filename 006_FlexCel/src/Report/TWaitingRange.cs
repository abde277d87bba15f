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
			    // Full column bands shift cells right, range and fixed bands shift down, and all
			    // other bands use NoneRight.
			    switch (BandType)
			    {
				    case TBandType.ColFull :
					    return TFlxInsertMode.ShiftRight;

				    case TBandType.RowRange:
				    case TBandType.ColRange:
				    case TBandType.FixedCol:
				    case TBandType.FixedRow:
					    return TFlxInsertMode.ShiftDown;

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
		/// Nulls sort first; ranges order by Top, then Left, and equal corners compare as 0.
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
