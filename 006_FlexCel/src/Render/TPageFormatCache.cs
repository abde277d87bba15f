/*
 * Holds per-cell formats, optional conditional-format drawing data and per-row and per-column byte
 * flags for one printed page. Each array is indexed by the cell's offset from the page's first row
 * and column. The window is 100 rows and 100 columns larger than the page. Includes and IsValid
 * guard the setters, but the getters index directly, so callers must stay inside the window.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
	internal class TPageFormatCache
	{
		private readonly TFlxFormat[,] Formats;
		/// <summary>
		/// Not readonly, because it is created on the first SetExtraInfo call.
		/// </summary>
		private TDrawingConditionalFormat[,] ExtraInfo;
		private readonly int FirstRow;
		private readonly int FirstCol;
		private readonly int RowsInPage;
		private readonly int ColsInPage;

		private readonly byte[] RowHeight0;
		private readonly byte[] ColWidth0;

		internal TPageFormatCache(int aFirstRow, int aFirstCol, int aRowsInPage, int aColsInPage)
		{
			FirstRow = aFirstRow;
			FirstCol = aFirstCol;
			// With aFirstRow 5 and 10 rows in the page, the window covers rows 5 to 114.
			RowsInPage = aRowsInPage + 100; //We might need to go a bit more down.
			ColsInPage = aColsInPage + 100;
			
			Formats = new TFlxFormat[RowsInPage, ColsInPage];
			ExtraInfo = null; //We instantiate this one only when really needed.

			RowHeight0 = new byte[RowsInPage];
			ColWidth0 = new byte[ColsInPage];
		}

		internal bool Includes(int aRow, int aCol)
		{
			// The upper bounds are exclusive, matching the array sizes.
			return (aRow >= FirstRow && aRow < FirstRow + RowsInPage && aCol >= FirstCol && aCol < FirstCol + ColsInPage);
		}

		internal bool IsValid(int aRow, int aCol)
		{
			// A null entry means no format has been stored yet for that cell.
			return (Includes(aRow, aCol) && Formats[aRow - FirstRow, aCol - FirstCol] != null);
		}
		
		internal void SetFormat(int aRow, int aCol, TFlxFormat Fmt)
		{
			// Cells outside the window are silently ignored.
			if (!Includes(aRow, aCol)) return;
            Formats[aRow - FirstRow, aCol - FirstCol] = Fmt;
		}

		internal void SetExtraInfo(int aRow, int aCol, TDrawingConditionalFormat aExtraInfo)
		{
			if (!Includes(aRow, aCol)) return;
			if (ExtraInfo == null) 
			{
				ExtraInfo = new TDrawingConditionalFormat[RowsInPage, ColsInPage];
			}
            ExtraInfo[aRow - FirstRow, aCol - FirstCol] = aExtraInfo;
		}


		internal TFlxFormat GetFormat(int aRow, int aCol)
		{
            // No bounds check is done, so a cell outside the window throws
            // IndexOutOfRangeException; IsValid should be checked first.
            return Formats[aRow - FirstRow, aCol - FirstCol];
        }

        internal TDrawingConditionalFormat GetExtraInfo(int aRow, int aCol)
        {
            // Stays null until SetExtraInfo has stored something, so every cell reads as having no
            // extra data until then.
            if (ExtraInfo == null) return null;
            return ExtraInfo[aRow - FirstRow, aCol - FirstCol];
        }


		internal byte RowZero(int row)
		{
            // Returns 0 for any row that was never set through AddRow0.
            return RowHeight0[row - FirstRow];
		}

		internal byte ColZero(int col)
		{
            return ColWidth0[col - FirstCol];
		}

        internal void AddRow0(int row, byte r0)
        {
            RowHeight0[row - FirstRow] = r0;
        }

        internal void AddCol0(int col, byte c0)
        {
            ColWidth0[col - FirstCol] = c0;
        }

		
		
	}
}
