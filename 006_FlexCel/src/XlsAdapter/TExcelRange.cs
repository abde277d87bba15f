/*
 * Keeps a rectangular cell range as start and end row and column, and answers containment and
 * overlap queries on it. It loads and writes the range as an 8-byte record of four 16-bit words:
 * first row, last row, first column, last column. With Expand, loading may widen the end
 * coordinates through Biff8Utils. With Expand, saving clamps all four coordinates into 16384 rows
 * and 256 columns before Biff8Utils checks them.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Represents a range in the worksheet.
	/// </summary>
	internal class TExcelRange
	{
		/// <summary>
		/// Bounds are inclusive on both ends, as Contains and Intersects compare them.
		/// </summary>
		internal int R1, R2, C1, C2;

		///<summary>
		///Used by the RecordTable to recompute the searches. Other objects should not use it.
		///</summary>
		internal bool Reuse;

		internal TExcelRange()
		{
		}
		internal TExcelRange(int Row1, int Col1, int Row2, int Col2)
		{
			R1 = Row1;
			C1 = Col1;
			R2 = Row2;
			C2 = Col2;
		}

		#region Properties
		/// <summary>
		/// Byte size of the serialized record, one 16-bit word per coordinate.
		/// </summary>
		internal static int Length {get {return 8;}}

		#endregion

		internal void LoadFromBiff8(byte[] Data, bool Expand)
		{
			R1 = BitOps.GetWord(Data, 0);
			R2 = BitOps.GetWord(Data, 2);
			C1 = BitOps.GetWord(Data, 4);
			C2 = BitOps.GetWord(Data, 6);

			if (Expand)
			{
				// Only the end is expanded, and only when the start lies in the lower half of the
				// limit, e.g. R1 0 expands R2, while R1 9000 keeps R2 as read.
				if (R1 < 16384 / 2) R2 = Biff8Utils.ExpandBiff8Row(R2);
				if (C1 < 256 / 2) C2 = Biff8Utils.ExpandBiff8Col(C2);
			}
		}

		internal byte[] Data(bool Expand)
		{
			byte[] Result = new byte[Length];
			CopyData(Expand, Result, 0);
			return Result;
		}

		public void CopyData(bool Expand, byte[] Result, int Pos)
		{
			int r1 = R1;
			int r2 = R2;
			int c1 = C1;
			int c2 = C2;

			if (Expand)
			{
				// Coordinates past the old limits are clamped to the last old row or column
				// before the range checks run, e.g. row 20000 becomes 16383.
				if (r1 > 16384 - 1) r1 = 16384 - 1;
				if (r2 > 16384 - 1) r2 = 16384 - 1;
				if (c1 > 256 - 1) c1 = 256 - 1;
				if (c2 > 256 - 1) c2 = 256 - 1;
			}

			// Without Expand, the stored coordinates reach these checks unclamped.
			Biff8Utils.CheckRow(r1);
			Biff8Utils.CheckRow(r2);
			Biff8Utils.CheckCol(c1);
			Biff8Utils.CheckCol(c2);

			BitOps.SetWord(Result, Pos, r1);
			BitOps.SetWord(Result, 2 + Pos, r2);
			BitOps.SetWord(Result, 4 + Pos, c1);
			BitOps.SetWord(Result, 6 + Pos, c2);
		}

		internal bool IsOneCell
		{
			get 
			{
				// Also true for inverted ranges, e.g. R1 5 and R2 3 with C1 equal to C2.
				return !(R1 < R2 || C1 < C2);
			}
		}

		#region ICloneable Members

		public virtual object Clone()
		{
			// All fields are value types, so the copy shares no state with the original, Reuse
			// included.
			return this.MemberwiseClone();
		}

		#endregion

		internal TXlsCellRange ToXlsCellRange(bool Base1)
		{
			// Each coordinate gains one, e.g. (0,0,2,3) becomes (1,1,3,4).
			if (Base1) return new TXlsCellRange(R1 + 1, C1 + 1, R2 + 1, C2 + 1);
			else return new TXlsCellRange(R1, C1, R2, C2);
		}
		internal static TExcelRange FromXlsCellRange(TXlsCellRange XlsCellRange, bool Base1)
		{
			int pos = Base1? 1:0;
			return new TExcelRange(XlsCellRange.Top + pos, XlsCellRange.Left + pos, XlsCellRange.Bottom + pos, XlsCellRange.Right + pos);
		}

		internal bool Contains(int row, int col)
		{
			if (row > R2) return false;
			if (row < R1) return false;
			if (col > C2) return false;
			if (col < C1) return false;
			return true;
		}

		internal bool Intersects(TExcelRange other)
		{
			// Ranges overlap unless one lies wholly past the other on some axis; ranges sharing
			// just an edge row or column still count.
			if (other.R1 > R2) return false; 
			if (other.R2 < R1) return false;
			if (other.C1 > C2) return false;
			if (other.C2 < C1) return false;
			return true;
		}

		internal bool Intersects(int oR1, int oC1, int oR2, int oC2)
		{
			if (oR1 > R2) return false; 
			if (oR2 < R1) return false;
			if (oC1 > C2) return false;
			if (oC2 < C1) return false;
			return true;
		}

		internal bool ContainedIn(int oR1, int oC1, int oR2, int oC2)
		{
			if (R2 > oR2) return false; 
			if (R1 < oR1) return false;
			if (C2 > oC2) return false;
			if (C1 < oC1) return false;
			return true;
		}

		internal bool IntersectsOrContainedIn(int arow1, int acol1, int arow2, int acol2, bool fullyInside)
		{
			// fullyInside chooses between full containment and any overlap with the given bounds.
			if (fullyInside) return ContainedIn(arow1, acol1,arow2, acol2);
			return Intersects(arow1, acol1, arow2, acol2);
		}
	}
}
