/*
 * Holds a block of cells as a starting row and column plus row and column counts.
 */
namespace FlexCel.Core
{
	internal class TRowAndCols
	{
		internal int Row;
		internal int RowCount;
		internal int Col;
		internal int ColCount;

		internal TRowAndCols(int aRow, int aRowCount, int aCol, int aColCount)
		{
			Row = aRow;
			RowCount = aRowCount;
			Col = aCol;
			ColCount = aColCount;
		}
	}
}
