/*
 * Holds deferred report actions that are queued while bands are processed and later run against
 * the output workbook through Execute, using the offsets in TWaitingCoords. One subclass pastes a
 * named range from an included report, two delete a single row or column, one deletes a range and
 * one applies a named format to a range. The range-based actions share TRangeWaitingRange, which
 * turns a cell expression into bounds, sheets and absolute flags, and then shifts those bounds by
 * the coordinates. Actions that insert or remove cells report the change back to a band through
 * AddTmpExpandedRows/Cols and TmpPartialRows/Cols. Small holders for image, autofit and expression
 * data, and a string splitter, complete the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FlexCel.Core;


namespace FlexCel.Report
{
	#region TIncludeWaitingRange
	/// <summary>
	/// Runs an included report and places its named range at one cell of the output workbook,
	/// inserting rows or columns first according to InsertMode. Formats are copied next, and the
	/// values are pasted last.
	/// </summary>
	internal class TIncludeWaitingRange: TWaitingRange
	{
		/// <summary>
		/// Supplies the report to run, the name of the range to take from it, and the band that is
		/// told about inserted cells.
		/// </summary>
		[Borrower] readonly TInclude FInclude;
		readonly bool CopyColFormats;
		readonly bool CopyRowFormats;

		/// <summary>
		/// The same row and column are passed for both coordinate pairs of the base, so the action
		/// sits on a single cell.
		/// </summary>
		internal TIncludeWaitingRange(TInclude inc, int row, int col, bool aCopyRowFormats, bool aCopyColFormats)
			:base(inc.BandType, row, col, row, col)
		{
			FInclude = inc;
			CopyRowFormats = aCopyRowFormats;
			CopyColFormats = aCopyColFormats;
		}

		internal override void Execute(ExcelFile Workbook, TWaitingCoords Coords, TBand Band)
		{
            // Running the included report yields a separate ExcelFile, and the named range is
            // looked up there rather than in Workbook.
            ExcelFile IncludedReport = FInclude.Run();
			TXlsNamedRange nr = IncludedReport.GetNamedRange(FInclude.RangeName, (1));
			// The result of EnsureEmptyRange replaces nr, so the null check below applies to
			// whatever it returns.
			nr = TInclude.EnsureEmptyRange(FInclude.RangeName, IncludedReport, nr);
			if (nr == null)
			{
				FlxMessages.ThrowException(FlxErr.ErrNamedRangeNotFound, FInclude.RangeName);
			}

			// A sheet index is needed to make that sheet active in the included report, so a
			// negative index stops here with an error.
			if (nr.SheetIndex < 0)
			{
				FlxMessages.ThrowException(FlxErr.ErrCannotIncludeSheetScopeRange, FInclude.RangeName);
			}

			// Setting the active sheet makes the later reads (row formats, column formats, the
			// value copy) come from the range's own sheet.
			IncludedReport.ActiveSheet = nr.SheetIndex;
			// Right-shift modes insert the included range's columns; shift-down modes go through
			// the else branch and insert its rows instead.
			if (InsertMode == TFlxInsertMode.ShiftRangeRight || InsertMode == TFlxInsertMode.ShiftColRight)
			{
				// Right is reduced by one because the first column of the range lands in the
				// column already occupied by the cell. For example, a range over columns 3..6
				// becomes 3..5, so three columns are inserted, and the existing column holds the
				// fourth.
				TXlsCellRange Range = new TXlsCellRange(nr.Top, nr.Left, nr.Bottom, nr.Right - 1);
				if (InsertMode == TFlxInsertMode.ShiftColRight)
				{
					// ShiftColRight copies whole columns, so the range spans every row and the
					// target row is forced to 0 below.
					Range.Top = 0;
					Range.Bottom = FlxConsts.Max_Rows + 1;
				}

				// A one-column range needs no insertion, and an inverted range (Left greater than
				// Right) matches neither branch, so nothing is inserted for it either.
				if (nr.Left == nr.Right) 
				{} 
				else if (nr.Left < nr.Right)
				{
					int tgt = Top + Coords.RowOfs;
					if (InsertMode == TFlxInsertMode.ShiftColRight)  tgt = 0;

					// Only space is made here, using Range's size; the included report's values
					// are pasted further down.
					Workbook.InsertAndCopyRange(Range, tgt, Left + Coords.ColOfs, 1, InsertMode, TRangeCopyMode.All);
					
					if (FInclude.MainBand != null)
					{
						// Records the added columns for the rows the range covers at the current
						// row offset, so the band can account for the wider area.
						FInclude.MainBand.AddTmpExpandedCols(Range.ColCount, Top + Coords.RowOfs, Top + Coords.RowOfs + Range.RowCount - 1, Coords.RowOfs);

						FInclude.MainBand.TmpPartialCols += Range.ColCount; //This is to preven autofit to kick in just because the range was expanded.
					}

				}

				// Formats are applied before the values are pasted, and this runs even when no
				// columns were inserted.
				CopyRowAndColFormat(Workbook, Coords, IncludedReport, nr);

				// The paste uses the whole nr rather than the reduced Range, taken from the
				// included report's active sheet. NoneDown makes it overwrite cells without
				// inserting more.
				if (nr.Left <= nr.Right)
					Workbook.InsertAndCopyRange(nr, Top + Coords.RowOfs, Left + Coords.ColOfs, 1, TFlxInsertMode.NoneDown, TRangeCopyMode.Values, IncludedReport, IncludedReport.ActiveSheet);


			}
			else
			{
				// Mirror of the shift-right case: Bottom is reduced by one, so a one-row range (Top
				// equal to Bottom) inserts no rows.
				TXlsCellRange Range = new TXlsCellRange(nr.Top, nr.Left, nr.Bottom - 1, nr.Right);
				// Whole rows are inserted in this mode, so the range spans every column and the
				// target column is forced to 0 below.
				if (InsertMode == TFlxInsertMode.ShiftRowDown)
				{
					Range.Left = 0;
					Range.Right = FlxConsts.Max_Columns + 1;
				}

				if (nr.Top == nr.Bottom) 
				{} 
				else if (nr.Top < nr.Bottom)
				{
					int tgt = Left + Coords.ColOfs;
					if (InsertMode == TFlxInsertMode.ShiftRowDown)  tgt = 0;
					// Inserts Range.RowCount rows; for example, a named range over rows 5..8 gives
					// Range rows 5..7, so three rows are inserted.
					Workbook.InsertAndCopyRange(Range, Top + Coords.RowOfs, tgt, 1, InsertMode, TRangeCopyMode.All);
					
					if (FInclude.MainBand != null)
					{
						// Records the added rows for the columns the range covers at the current
						// column offset.
						FInclude.MainBand.AddTmpExpandedRows(Range.RowCount, Left + Coords.ColOfs, Left + Coords.ColOfs + Range.ColCount - 1, Coords.ColOfs);

						FInclude.MainBand.TmpPartialRows += Range.RowCount; //This is to preven autofit to kick in just because the range was expanded.
					}

				}

				CopyRowAndColFormat(Workbook, Coords, IncludedReport, nr);

				// Values are pasted only for a range that is not inverted and starts at row 1 and
				// column 1 or later. NoneRight overwrites cells without shifting anything.
				if (nr.Top <= nr.Bottom && nr.Left <= nr.Right && nr.Top > 0 && nr.Left > 0)
					Workbook.InsertAndCopyRange(nr, Top + Coords.RowOfs, Left + Coords.ColOfs, 1, TFlxInsertMode.NoneRight, TRangeCopyMode.Values, IncludedReport, IncludedReport.ActiveSheet);
		}
		}

		/// <summary>
		/// Copies column formats, and then per-row height, options, format and keep-together flags,
		/// from the included report's active sheet to the rows that start at Top + RowOfs.
		/// </summary>
		private void CopyRowAndColFormat(ExcelFile Workbook, TWaitingCoords Coords, ExcelFile IncludedReport, TXlsCellRange range)
		{
			// Column formats are copied when asked for, unless the range already spans every row
			// under ShiftRangeDown, since the inserted cells then carry their formats.
			if (CopyColFormats && (InsertMode != TFlxInsertMode.ShiftRangeDown || range.Top > 0 || range.Bottom < FlxConsts.Max_Rows + 1))
			{
				// Copies range.ColCount column formats, starting at range.Left in the source and
				// at Left + ColOfs in Workbook.
				Workbook.CopyColFormats(IncludedReport, IncludedReport.ActiveSheet, range.Left, Left + Coords.ColOfs, range.ColCount);
			}

			if (CopyRowFormats && (InsertMode != TFlxInsertMode.ShiftRangeRight || range.Left > 0 || range.Right < FlxConsts.Max_Columns + 1))
			{
				// Bottom is inclusive, so the last row of the range gets its row format copied too.
				for (int row = range.Top; row <= range.Bottom; row ++)
				{
					// Empty source rows are skipped, so the matching destination rows keep their
					// current height and format.
					if (!IncludedReport.IsEmptyRow(row))
					{
						// Maps a source row to its destination: with range.Top = 5 and Top +
						// RowOfs = 20, source row 7 goes to row 22.
						int fr = row - range.Top + Top + Coords.RowOfs;
						Workbook.SetRowHeight(fr, IncludedReport.GetRowHeight(row));
						Workbook.SetRowOptions(fr, IncludedReport.GetRowOptions(row));
						int fc = IncludedReport.GetRowFormat(row);
						// Only format indexes of 1 or more are copied. The format is added to
						// Workbook's own list, and the returned index is the one used for the row.
						if (fc >= 1)
						{
							TFlxFormat f = IncludedReport.GetFormat(fc);
							f.LinkedStyle.AutomaticChoose = false;
							Workbook.SetRowFormat(fr, Workbook.AddFormat(f));
						}

						// This bound keeps fr + 1 inside the sheet, so no keep-together call is
						// made for the sheet's last row.
						if (fr + 1 <= FlxConsts.Max_Rows)
							Workbook.KeepRowsTogether(fr, fr + 1, IncludedReport.GetKeepRowsTogether(row), true);
					}
				}
			}
		}

	}
	#endregion

	#region TDeleteRowWaitingRange
	/// <summary>
	/// Deletes the cells of one row from a first to a last column, shifting the cells below up, and
	/// then shrinks the band by one row. TagCol goes to the base as the cell column, while
	/// aFirstCol becomes Left.
	/// </summary>
	internal class TDeleteRowWaitingRange: TWaitingRange
	{
		internal int LastCol;
		readonly bool FullRow;

		internal TDeleteRowWaitingRange(int aRow, int aFirstCol, int aLastCol, int TagCol):
			base(TBandType.None, aRow, aFirstCol, aRow, TagCol)
		{
            LastCol = aLastCol;
			// A row counts as full when it starts at column 1 or earlier and reaches MaxColCount;
			// Execute then deletes columns 1..MaxColCount whatever the offsets are.
			FullRow = aFirstCol <= 1 && (aLastCol >= FlxConsts.MaxColCount);
		}

		internal override void Execute(ExcelFile Workbook, TWaitingCoords Coords, TBand Band)
		{
			// Each coordinate gets the band offset, plus the insertion offset when it falls past
			// the last range row or column. For example, Top 10 with RowOfs 5, LastRangeRow 12 and
			// InsRowOfs 3 gives 15, which is past 12, so the result is 18.
			int r = Top;
			r += Coords.RowOfs;
			if (r > Coords.LastRangeRow) r += Coords.InsRowOfs;

			int c = Left;
			c += Coords.ColOfs;
			if (c > Coords.LastRangeCol) c += Coords.InsColOfs;

			int lc = LastCol;
			lc += Coords.ColOfs;
			if (lc > Coords.LastRangeCol) lc += Coords.InsColOfs;

            // Clamps the columns to 1..MaxColCount so that offsets cannot push the deleted span
            // outside the sheet.
            if (FullRow || c < 1) c = 1;
            if (FullRow || lc > FlxConsts.MaxColCount) lc = FlxConsts.MaxColCount;

			Workbook.DeleteRange(new TXlsCellRange(r, c, r, lc), TFlxInsertMode.ShiftRangeUp);
			// The band records the change for the offset columns, and its partial-row count drops
			// by one.
			Band.AddTmpExpandedRows(1, Left + Coords.ColOfs, LastCol + Coords.ColOfs, Coords.ColOfs);
			Band.TmpPartialRows--;
		}


	}
	#endregion

	#region TDeleteColWaitingRange
	/// <summary>
	/// Column counterpart of TDeleteRowWaitingRange: deletes one column between two rows, shifting
	/// the cells to its right left, and shrinks the band by one column.
	/// </summary>
	internal class TDeleteColWaitingRange: TWaitingRange
	{
		internal int LastRow;
		readonly bool FullCol;

		internal TDeleteColWaitingRange(int aCol, int aFirstRow, int aLastRow, int TagRow):
			base(TBandType.None, aFirstRow, aCol, TagRow, aCol)
		{
			LastRow = aLastRow;
			// A column counts as full when it starts at row 1 or earlier and reaches MaxRowCount;
			// Execute then deletes rows 1..MaxRowCount.
			FullCol = aFirstRow <= 1 && (aLastRow >= FlxConsts.MaxRowCount);
		}

		internal override void Execute(ExcelFile Workbook, TWaitingCoords Coords, TBand Band)
		{
			int r = Top;
			r += Coords.RowOfs;
			if (r > Coords.LastRangeRow) r += Coords.InsRowOfs;

			int lr = LastRow;
			lr += Coords.RowOfs;
			if (lr > Coords.LastRangeRow) lr += Coords.InsRowOfs;

			int c = Left;
			c += Coords.ColOfs;
			if (c > Coords.LastRangeCol) c += Coords.InsColOfs;

			// Clamps the rows to 1..MaxRowCount after the offsets are added.
			if (FullCol || r < 1) r = 1;
			if (FullCol || lr > FlxConsts.MaxRowCount) lr = FlxConsts.MaxRowCount;

			Workbook.DeleteRange(new TXlsCellRange(r, c, lr, c), TFlxInsertMode.ShiftRangeLeft);
			Band.AddTmpExpandedCols(1, Top + Coords.RowOfs, LastRow + Coords.RowOfs, Coords.RowOfs);
			Band.TmpPartialCols--;
		}

	}
	#endregion

	#region TRangeWaitingRange
	/// <summary>
	/// Base class for actions whose target is a range written as an expression in a cell. It stores
	/// the resolved corners, the sheet of each end, and whether each end's row and column are
	/// absolute.
	/// </summary>
	internal abstract  class TRangeWaitingRange: TWaitingRange, IDisposable
	{
		/// <summary>
		/// Set only when the expression is not a single constant; in that case the bounds are
		/// worked out again on every GetBounds call.
		/// </summary>
		[Borrower] protected TOneCellValue Range;
		protected int Bottom;
		protected int Right;
        protected int Sheet1;
        protected int Sheet2;
		protected bool RowAbs1;
		protected bool ColAbs1;
		protected bool RowAbs2;
		protected bool ColAbs2;

		internal TRangeWaitingRange(TOneCellValue range, TBandType BandType, int aCellRow, int aCellCol)
			:base(BandType, 0, 0, aCellRow, aCellCol)
		{
			if (range != null)
			{
				// A single constant section cannot change, so it is resolved once here. With a
				// null range the bounds stay at zero.
				if (range.Count == 1 && range[0].ValueType == TSectionValueType.Const)
				{
					CalcBounds(range);
				}
				else
				{
					Range = range;
				}
			}
		}


		/// <summary>
		/// Evaluates the expression at the tag cell to get text, and first tries it as a named
		/// range for the active sheet, then with sheet argument 0. A named range makes all four
		/// ends absolute, and its sheet is kept only when it is the active sheet; otherwise both
		/// sheets are -1.
		/// </summary>
		protected void CalcBounds(TOneCellValue range)
		{
			TValueAndXF v = new TValueAndXF();
			v.Workbook = range.Workbook;
			range.Evaluate(CellRow - 1, CellCol - 1, 0, 0, v);

			TXlsNamedRange nr = v.Workbook.GetNamedRange(FlxConvert.ToString(v.Value), v.Workbook.ActiveSheet);
			if (nr == null) nr = v.Workbook.GetNamedRange(FlxConvert.ToString(v.Value), 0);
			if (nr != null)
			{
				FTop = nr.Top; FLeft = nr.Left; Bottom = nr.Bottom; Right = nr.Right;
				if (nr.SheetIndex == v.Workbook.ActiveSheet)
				{
					Sheet1 = nr.SheetIndex;
					Sheet2 = nr.SheetIndex;
				}
				else
				{
					Sheet1 = -1;
					Sheet2 = -1;
				}

				RowAbs1 = ColAbs1 = RowAbs2 = ColAbs2 = true;
			}
			else
			{
				// Text that is not a name is read as one or two cell references separated by the
				// range token; any other count raises ErrRangeInvalid.
				string rangeName = (FlxConvert.ToString(v.Value));
				string[] refs = rangeName.Split(TFormulaMessages.TokenChar(TFormulaToken.fmRange));
			
				if (refs == null || refs.Length < 1 || refs.Length > 2)
				{
					FlxMessages.ThrowException(FlxErr.ErrRangeInvalid, FlxConvert.ToString(v.Value));
				}

				TCellAddress addr = new TCellAddress(refs[0]);
				// A reference without a sheet gets -1, which Execute treats as the current sheet.
				if (addr.Sheet == null || addr.Sheet.Length == 0) Sheet1 = -1;
				else Sheet1 = range.Workbook.GetSheetIndex(addr.Sheet);
				FTop = addr.Row; FLeft = addr.Col; RowAbs1 = addr.RowAbsolute; ColAbs1 = addr.ColAbsolute;
				// With a single reference, addr still holds the first part, so Bottom and Right
				// equal Top and Left. For example, "B2" yields a one-cell range.
				if (refs.Length > 1)  addr = new TCellAddress(refs[1]);
				// A second reference without its own sheet inherits Sheet1.
				if (addr.Sheet == null || addr.Sheet.Length == 0) Sheet2 = Sheet1;
				else Sheet2 = range.Workbook.GetSheetIndex(addr.Sheet);
				Bottom = addr.Row; Right = addr.Col; RowAbs2 = addr.RowAbsolute; ColAbs2 = addr.ColAbsolute;
			}




		}


		/// <summary>
		/// Only ends flagged absolute are shifted, by the band offset and, past the last range row
		/// or column, also by the insertion offset; relative ends keep their stored value.
		/// </summary>
		protected void GetBounds(TWaitingCoords Coords, out int t, out int l, out int b, out int r)
		{
			if (Range != null) 
			{
				CalcBounds(Range);
			}


			t = Top;
			if (RowAbs1)
			{
				t += Coords.RowOfs;
				if (t > Coords.LastRangeRow) t += Coords.InsRowOfs;
			}

			b = Bottom;
			if (RowAbs2)
			{
				b += Coords.RowOfs;
				if (b > Coords.LastRangeRow) b += Coords.InsRowOfs;
			}

			l = Left;
			if (ColAbs1)
			{
				l += Coords.ColOfs;
				if (l > Coords.LastRangeCol) l += Coords.InsColOfs;
			}

			r = Right;
			if (ColAbs2)
			{
				r += Coords.ColOfs;
				if (r > Coords.LastRangeCol) r += Coords.InsColOfs;
			}

		}

		#region IDisposable Members

		/// <summary>
		/// Disposes the expression only when it was kept, that is, for a range that is not
		/// constant.
		/// </summary>
		protected virtual void Dispose(bool Disposing)
		{
			if (Disposing)
			{

				if (Range != null) Range.Dispose();
				Range = null;
			}
		}

		/// <summary>
		/// Releases all resources used by this object
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

	}
	#endregion

	#region TDeleteRangeWaitingRange
	/// <summary>
	/// Deletes the referenced range in one of the modes that GetInsertMode maps from InsertMode,
	/// and shrinks the band when the active sheet was affected.
	/// </summary>
	internal class TDeleteRangeWaitingRange: TRangeWaitingRange
	{
		internal TDeleteRangeWaitingRange(TOneCellValue range, TBandType BandType, int aCellRow, int aCellCol)
			: base(range, BandType, aCellRow, aCellCol)
		{
		}

		internal override void Execute(ExcelFile Workbook, TWaitingCoords Coords, TBand Band)
		{
			int t; int l; int b; int r;
			GetBounds(Coords, out t, out l, out b, out r);

			
			TFlxInsertMode ms;
			TXlsCellRange rangeToInsert;
			GetInsertMode(t, l, b, r, out ms, out rangeToInsert);
			// The NoneDown, NoneRight and any other unmapped modes yield no range, so nothing is
			// deleted.
			if (rangeToInsert == null) return;

			// A sheet of 0 or less, including -1 for an unqualified reference, restricts the
			// deletion to the current sheet.
			if (Sheet1 <= 0 || Sheet2 <= 0)
			{
				Workbook.DeleteRange(rangeToInsert, ms); //only delete in the current sheet.
			}
			else
			{
				Workbook.DeleteRange(Sheet1, Sheet2, rangeToInsert, ms);  //delete in all referenced sheets.
			}

			// The band is adjusted only when the deleted sheet span includes the active sheet.
			if (Sheet1 > 0 && Sheet2 > 0 && Sheet1 <= Workbook.ActiveSheet && Sheet2 >= Workbook.ActiveSheet)

			{
				if (Band != null)
				{
					if (this.InsertMode == TFlxInsertMode.ShiftRowDown || this.InsertMode == TFlxInsertMode.NoneDown)
					{
						// The deleted rows or columns are recorded as a negative expansion, so the
						// band shrinks by what was removed.
						Band.AddTmpExpandedRows(-rangeToInsert.RowCount, Left + Coords.ColOfs, Left + Coords.ColOfs + rangeToInsert.ColCount - 1, Coords.ColOfs);
						Band.TmpPartialRows -= rangeToInsert.RowCount;
					}
					else if (this.InsertMode == TFlxInsertMode.ShiftColRight || this.InsertMode == TFlxInsertMode.NoneRight)
					{
						Band.AddTmpExpandedCols(-rangeToInsert.ColCount, Top + Coords.RowOfs, Top + Coords.RowOfs + rangeToInsert.RowCount - 1, Coords.RowOfs);
						Band.TmpPartialCols -= rangeToInsert.ColCount;
					}
				}
				
			}


		}

		/// <summary>
		/// ShiftRowDown becomes a deletion of whole rows t..b shifting up, and ShiftColRight
		/// becomes a deletion of whole columns l..r shifting left. ShiftRangeDown and
		/// ShiftRangeRight delete just the cells t,l..b,r in the original mode.
		/// </summary>
		void GetInsertMode(int t, int l, int b, int r, out TFlxInsertMode ActualInsertMode, out TXlsCellRange rangeToDelete)
		{
			ActualInsertMode = InsertMode;
			rangeToDelete = null;
			switch (InsertMode)
			{
				case TFlxInsertMode.NoneDown:
					return;
				case TFlxInsertMode.NoneRight:
					return;			
				case TFlxInsertMode.ShiftRowDown:
					ActualInsertMode = TFlxInsertMode.ShiftRangeUp;
					rangeToDelete = new TXlsCellRange(t, 0, b, FlxConsts.Max_Columns + 1);
					break;
				case TFlxInsertMode.ShiftColRight:
					ActualInsertMode = TFlxInsertMode.ShiftRangeLeft;
					rangeToDelete = new TXlsCellRange(0, l, FlxConsts.Max_Rows + 1, r);
					break;
				case TFlxInsertMode.ShiftRangeDown:
				case TFlxInsertMode.ShiftRangeRight:
					rangeToDelete = new TXlsCellRange(t, l, b, r);
					break;
				default:
					return;
			}

		}
	}
	#endregion

	#region TWaitingRangeList
	/// <summary>
	/// Holds waiting ranges in insertion order until Sort reorders them with
	/// TRowColComparerWaitingRange.
	/// </summary>
	internal class TWaitingRangeList
	{
		readonly List<TWaitingRange> FList;

		internal TWaitingRangeList()
		{
			FList = new List<TWaitingRange>();
		}

		internal void Add(TWaitingRange wr)
		{
			FList.Add(wr);
		}

		internal int Count
		{
			get{return FList.Count;}
		}

		internal TWaitingRange this[int index]
		{
			get {return FList[index];}
		}

        internal void Sort()
        {
            TRowColComparerWaitingRange Comparer = new TRowColComparerWaitingRange();
            FList.Sort(Comparer);
        }
	}

	#endregion

	#region TFormatRange
	/// <summary>
	/// Applies a format, chosen by name from FormatList, to the referenced range. The name comes
	/// from evaluating XFDef, and Parameters feed user-defined formats.
	/// </summary>
	internal class TFormatRange: TRangeWaitingRange
	{
		TAllFormatList FormatList;
		TOneCellValue XFDef;
		TOneCellValue[] Parameters;
		
		internal TFormatRange(TAllFormatList aFormatList, TOneCellValue aRange, TOneCellValue aXFDef, TOneCellValue[] aParameters, int aCellRow, int aCellCol)
			:base(aRange, TBandType.FormatRange, aCellRow, aCellCol)
		{
			FormatList = aFormatList;
			XFDef = aXFDef;
			Parameters = aParameters;
		}

		internal override void Execute(ExcelFile Workbook, TWaitingCoords Coords, TBand Band)
		{
			
			int t; int l; int b; int r;
			GetBounds(Coords, out t, out l, out b, out r);

			// Normalises the corners so that a reversed reference still works: t = 8 and b = 3
			// give rows 3..8.
			int rt = Math.Min(t, b);
			int rl = Math.Min(l, r);
			int rb = Math.Max(t, b);
			int rr = Math.Max(l, r);
			
			TValueAndXF Val = new TValueAndXF();
			Val.Workbook = Workbook;
			XFDef.Evaluate(CellRow - 1, CellCol - 1, 0, 0, Val);
			TXlsCellRange Range = new TXlsCellRange(rt, rl, rb, rr);
			object[] pars = TAllFormatList.CalcUDFormatParams(Workbook, CellRow - 1, CellCol - 1, 0, 0, Parameters);
			// The name, the target range and the evaluated parameters together select the
			// configured format.
			TConfigFormat cf = FormatList.GetValue(FlxConvert.ToString(Val.Value), Workbook, Range, pars);

            // Without ApplyFmt, the whole computed format is set. With it, only the parts that
            // ApplyFmt selects are applied, together with the exterior borders. Nothing is set
            // when the format has no value.
            if (cf.ApplyFmt == null)
            {
                if (cf.HasValue())
                    Workbook.SetCellFormat(rt, rl, rb, rr, cf.CalcXF(Workbook));
            }
            else
            {
                if (cf.HasValue())
                    Workbook.SetCellFormat(rt, rl, rb, rr, cf.CalcFmt(Workbook), cf.ApplyFmt, cf.ExteriorBorders);
            }
		}

		/// <summary>
		/// MemberwiseClone copies only the references, so a clone shares Range, XFDef and
		/// Parameters with the object it was cloned from.
		/// </summary>
		internal TFormatRange ShallowClone()
		{
			return (TFormatRange)MemberwiseClone();
		}

        /// <summary>
        /// Collapses the bounds to one cell. When Range is not null, GetBounds recalculates the
        /// bounds and overwrites this.
        /// </summary>
        internal void SetCell(int aRow, int aCol)
        {
            FTop = aRow;
            Bottom = aRow;
            FLeft = aCol;
            Right = aCol;
        }

        /// <summary>
        /// Runs the format outside any band, using only a row and column offset, the remaining
        /// coordinates set to zero, and no band to notify.
        /// </summary>
        internal void ApplyFormat(ExcelFile Workbook, int RowOfs, int ColOfs)
        {
            Execute(Workbook, new TWaitingCoords(RowOfs, ColOfs, 0, 0, 0, 0), null);
        }

		protected override void Dispose(bool Disposing)
		{
			if (Disposing)
			{
				if (XFDef != null) XFDef.Dispose();
				XFDef = null;

				if (Parameters != null)
				{
					for (int i = 0; i < Parameters.Length; i++)
					{
						if (Parameters[i] != null) Parameters[i].Dispose();
					}

					Parameters = null;
				}
			}

			// The base disposes Range, after XFDef and Parameters have been disposed here.
			base.Dispose (Disposing);
		}
	}
	#endregion

	#region TFormatRangeList
	/// <summary>
	/// Keeps shallow clones of format ranges and lets a caller assign a cell to the ones added
	/// since its previous call.
	/// </summary>
	internal class TFormatRangeList: System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<TFormatRange>
	{
		readonly List<TFormatRange>FList;
		/// <summary>
		/// Index of the first entry that SetCurrentCell has not assigned yet.
		/// </summary>
		int LastCellSet;

		internal TFormatRangeList()
		{
			FList = new List<TFormatRange>();
			LastCellSet = 0;
		}

		internal void Add(TFormatRange fr)
		{
			FList.Add(fr.ShallowClone());
		}

        /// <summary>
        /// For example, after three entries are added, SetCurrentCell(5, 2) sets all three and
        /// LastCellSet becomes 3; if two more are added, the next call touches only indexes 3 and
        /// 4.
        /// </summary>
        internal void SetCurrentCell(int Row, int Col)
        {
            int Count = FList.Count;
            for (int i = LastCellSet; i < Count; i ++)
            {
                FList[i].SetCell(Row, Col);
            }

            LastCellSet = Count;
        }
		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return FList.GetEnumerator();
		}

		System.Collections.Generic.IEnumerator<TFormatRange> System.Collections.Generic.IEnumerable<TFormatRange>.GetEnumerator()
		{
			return FList.GetEnumerator();
		}
		#endregion
	}
	#endregion

	#region TImageSizeParams
	internal class TImageSizeParams
	{
		double FZoom;
		double FAspectRatio;
		bool FBoundImage;

		internal TImageSizeParams(double aZoom, double aAspectRatio, bool aBoundImage)
		{
			Zoom = aZoom;
			AspectRatio = aAspectRatio;
			BoundImage = aBoundImage;
		}

        public double Zoom
        {
            get { return FZoom; }
            set
            {
                // A negative zoom is replaced by 1, while zero is stored as given.
                if (value < 0)
                    FZoom = 1;
                else FZoom = value;
            }
        }

		public double AspectRatio
		{
			get { return FAspectRatio; }
			set { FAspectRatio = value; }
		}

		public bool BoundImage
		{
			get { return FBoundImage; }
			set { FBoundImage = value; }
		}
	}
	#endregion

	#region TImagePosParams
	internal class TImagePosParams
	{
		internal TImageVAlign RowAlign;
		internal TImageHAlign ColAlign;
		internal TOneCellValue RowOffs;
		internal TOneCellValue ColOffs;

		internal TImagePosParams(TImageVAlign aRowAlign, TImageHAlign aColAlign, TOneCellValue aRowOffs, TOneCellValue aColOffs)
		{
			RowAlign = aRowAlign;
			ColAlign = aColAlign;
			RowOffs = aRowOffs;
			ColOffs = aColOffs;
		}

		/// <summary>
		/// Evaluates an offset expression the same way TImageFitParams.Eval does.
		/// </summary>
		internal static double Eval(ExcelFile Workbook, TOneCellValue v)
		{
			return TImageFitParams.Eval(Workbook, v);
		}
	}
	#endregion

	#region TImageFitParams
	internal class TImageFitParams
	{
		internal TAutofitGrow FitInRows;
		internal TAutofitGrow FitInCols;
		internal TOneCellValue RowMargin;
		internal TOneCellValue ColMargin;

		internal TImageFitParams(TAutofitGrow aFitInRows, TAutofitGrow aFitInCols, TOneCellValue aRowMargin, TOneCellValue aColMargin)
		{
			FitInRows = aFitInRows;
			FitInCols = aFitInCols;
			RowMargin = aRowMargin;
			ColMargin = aColMargin;
		}

		internal static double Eval(ExcelFile Workbook, TOneCellValue v)
		{
			if (v == null) return 0;
			TValueAndXF xf = new TValueAndXF();
			xf.Workbook = Workbook;
			v.Evaluate(0, 0, 0, 0, xf);

			return Convert.ToDouble(xf.Value, CultureInfo.CurrentCulture);
		}
	}
	#endregion

	#region TExpression
	/// <summary>
	/// Holds a value together with its parameter names, and a flag for whether it came from an
	/// including report.
	/// </summary>
	internal class TExpression
	{
		internal string[] Parameters;
		internal object Value;
		internal bool ComesFromIncludingReport;

		public TExpression(string[] aParameters, object aValue)
		{
			Parameters = aParameters;
			Value = aValue;
			ComesFromIncludingReport = false;
		}

		public TExpression(string[] aParameters, object aValue, bool aComesFromIncludingReport)
		{
			Parameters = aParameters;
			Value = aValue;
			ComesFromIncludingReport = aComesFromIncludingReport;
		}

		/// <summary>
		/// The clone shares the Parameters array and only sets the flag.
		/// </summary>
		internal TExpression CloneFromIncludingReport()
		{
			return new TExpression(Parameters, Value, true);
		}
	}
	#endregion

	#region StrUtils
	internal static class StrUtils
	{
		/// <summary>
		/// Splits with ordinal matching and keeps the empty pieces between separators, but a
		/// trailing separator adds no final empty piece. For example, "a,,b" gives a, empty, b, and
		/// "a," gives just a. An empty s gives one empty string, while a null s or a null or empty
		/// separator gives an empty array.
		/// </summary>
		internal static string[] Split(string s, string separator)
		{
            if (s == null || separator == null || separator.Length == 0) return ArrayHelper.Empty<string>();

            List<string> list = new List<string>();
			int index = 0;
			do
			{				
				int nextIndex = s.IndexOf(separator, index, StringComparison.Ordinal);
				if (nextIndex < 0) nextIndex = s.Length;
				list.Add(s.Substring(index, nextIndex - index));
				index = nextIndex + separator.Length;
			} while (index < s.Length);
			
			return list.ToArray();
		}
	}
	#endregion

	#region TCopiedImageData
	/// <summary>
	/// Pairs a record position with an object list; because this is a struct, copies share the same
	/// OrigObjects list.
	/// </summary>
	internal struct TCopiedImageData
	{
		internal int RecordPos;
		internal TExcelObjectList OrigObjects;

		internal TCopiedImageData(int aRecordPos)
		{
			RecordPos = aRecordPos;
			OrigObjects = new TExcelObjectList(true);
		}

		/// <summary>
		/// Asks the object list for the objects recorded at RecordPos.
		/// </summary>
		internal long[] GetObjects()
		{
			return OrigObjects.GetObjects(RecordPos);       
		}
	}
	#endregion

	#region TAutofitInfo
	/// <summary>
	/// Autofit settings; the constructor sets Auto, an adjustment of 1.0, KeepAutofit false and
	/// JustFirstCell mode, and GlobalAdjustmentFixed stays 0.
	/// </summary>
	internal class TAutofitInfo
	{
		internal TAutofitType AutofitType;
		internal double GlobalAdjustment;
		internal int GlobalAdjustmentFixed;
		internal bool KeepAutofit;
        internal TAutofitMerged MergedMode;

		internal TAutofitInfo()
		{
			AutofitType = TAutofitType.Auto;
			GlobalAdjustment = 1.0;
            KeepAutofit = false;
            MergedMode = TAutofitMerged.JustFirstCell;
		}
	}
	#endregion


}
