/*
 * Adjusts a reference range's edges in place when cells are inserted into, or moved out of,
 * another range. ArrangeInsertRange shifts rows first and columns second through InsertFirst and
 * InsertLast. Each edge moves only when the reference's span on the other axis lies inside the
 * affected range. ArrangeMoveRange moves a reference wholly inside the block by the block's
 * offset, via MoveOne. Passing a sheet limit throws, except for the last edge on insertion, which
 * is clamped.
 */
using System;
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	internal static class TRangeManipulator
	{
		internal static void ArrangeInsertRange(TXlsCellRange Refe, TXlsCellRange CellRange, int aRowCount,int aColCount,int MinRowsInRange)
		{
			// The row pass changes Top and Bottom, so these keep the original row span for the
			// column pass to test.
			int OldTop = Refe.Top;
			int OldBottom = Refe.Bottom;

			InsertFirst(ref Refe.Top, CellRange.Top, FlxConsts.Max_Rows, CellRange.RowCount, aRowCount, XlsErr.ErrInvalidCellRange, CellRange.Left, CellRange.Right, Refe.Left, Refe.Right);
			// The bottom may not fall below the new top plus MinRowsInRange; top 4 with
			// MinRowsInRange 1 keeps the bottom at 5 or more.
			InsertLast(ref Refe.Bottom, CellRange.Top, checked(Refe.Top + MinRowsInRange), FlxConsts.Max_Rows, CellRange.RowCount, aRowCount, CellRange.Left, CellRange.Right, Refe.Left, Refe.Right);
			
			InsertFirst(ref Refe.Left, CellRange.Left, FlxConsts.Max_Columns, CellRange.ColCount, aColCount, XlsErr.ErrInvalidCellRange, CellRange.Top, CellRange.Bottom, OldTop, OldBottom);
			InsertLast(ref Refe.Right, CellRange.Left, Refe.Left, FlxConsts.Max_Columns, CellRange.ColCount, aColCount, CellRange.Top, CellRange.Bottom, OldTop, OldBottom);
		}

		private static void InsertFirst(ref int First, int MaxRange, int MaxAll, int RangeCount, int aRowCount, XlsErr ErrorWhenTooMany, int MinOther, int MaxOther, int MinOtherRef, int MaxOtherRef)

		{
			if (MinOtherRef < MinOther || MaxOtherRef > MaxOther) return; //Range on option we should not consider

			if (First < MaxRange)
			{
				// Example: First 2, MaxRange 5, RangeCount 3, aRowCount -1 gives -1, which the
				// clamps below raise to 5.
				First = checked(First + RangeCount * aRowCount); 
				if (First > MaxAll)
					XlsMessages.ThrowException(ErrorWhenTooMany, checked(First + 1), checked(MaxAll + 1));
				if (First < MaxRange) First = MaxRange;
				if (First < 0) First = 0;
			}
		}

		private static void InsertLast(ref int Last, int MaxRange, int MinRange, int MaxAll, int RangeCount, int aRowCount, int MinOther, int MaxOther, int MinOtherRef, int MaxOtherRef)
		{
			if (MinOtherRef < MinOther || MaxOtherRef > MaxOther) return; //Range on option we should not consider

			if (Last < MaxRange)
			{
				// A negative count or an edge already at the limit skips the shift, but the clamps
				// below still run.
				if (!(Last >= MaxAll || aRowCount < 0))
				{
					Last = checked(Last + RangeCount * aRowCount);
				}
				
				if (Last > MaxAll) Last = MaxAll;
				if (Last < MinRange) Last = MinRange;
			}
		}

		internal static void ArrangeMoveRange(TXlsCellRange Refe, TXlsCellRange CellRange, int NewRow, int NewCol)
		{
			// Only a reference lying wholly inside the moved block follows it.
			if (Refe.Top < CellRange.Top || Refe.Bottom > CellRange.Bottom || Refe.Left < CellRange.Left ||  Refe.Right > CellRange.Right) return; //Range not in scope.

			
			int ChangeRows = checked(NewRow - CellRange.Top);
			int ChangeCols = checked(NewCol - CellRange.Left);

			MoveOne(ref Refe.Top,  ChangeRows, FlxConsts.Max_Rows, XlsErr.ErrInvalidCellRange);
			MoveOne(ref Refe.Bottom,  ChangeRows, FlxConsts.Max_Rows, XlsErr.ErrInvalidCellRange);
			MoveOne(ref Refe.Left, ChangeCols, FlxConsts.Max_Columns, XlsErr.ErrInvalidCellRange);
			MoveOne(ref Refe.Right, ChangeCols, FlxConsts.Max_Columns, XlsErr.ErrInvalidCellRange);
		}

		private static void MoveOne(ref int r, int Delta, int MaxAll, XlsErr ErrorWhenTooMany)
		{
			r = checked(r + Delta);
			// The error reports both values one higher than the stored form.
			if (r > MaxAll) XlsMessages.ThrowException(ErrorWhenTooMany, checked(r + 1), checked(MaxAll + 1));
		}
	}
}
