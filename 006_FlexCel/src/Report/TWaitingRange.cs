using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Report
{
	/// <summary>
	/// Returns how an inner rect is placed over the outer one.
	/// </summary>
	internal enum TRectPos {None, Overlap, Inside, Contains, Same}

	internal static class RectUtils
	{
		/// <summary>
		/// Edges are inclusive, so ranges sharing only a border row or column count as Overlap.
		/// Inside means R2 lies wholly within R1; Contains means R1 lies wholly within R2.
		/// </summary>
		internal static TRectPos TestInRect(TXlsCellRange R1, TXlsCellRange R2)
		{
			// Checked first so equal ranges report Same rather than Inside.
			if (R1.Left == R2.Left && R1.Top == R2.Top && R1.Right == R2.Right && R1.Bottom == R2.Bottom)
				return TRectPos.Same;
			else if (R1.Right >= R2.Left && R1.Left <= R2.Right && R1.Bottom >= R2.Top && R1.Top <= R2.Bottom)
			{
				if (R1.Left <= R2.Left && R1.Top <= R2.Top && R1.Right >= R2.Right && R1.Bottom >= R2.Bottom)
					return TRectPos.Inside;
				else if (R2.Left <= R1.Left && R2.Top <= R1.Top && R2.Right >= R1.Right && R2.Bottom >= R1.Bottom)
					return TRectPos.Contains;
				else return TRectPos.Overlap;
			}
			else return TRectPos.None;
		}

	}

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
