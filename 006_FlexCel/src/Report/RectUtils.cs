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
}
