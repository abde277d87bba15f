/*
 * Defines the parsed formula tokens for single-cell references, rectangular area references and
 * cell references qualified by an external sheet index. TBaseRefToken holds the token id and the
 * shared helpers. These helpers wrap row and column numbers into the grid, resolve stored
 * coordinates into zero-based sheet positions, check those positions, shift them when rows or
 * columns move, and mark a reference invalid by shifting its id. Evaluate resolves the coordinates
 * and passes a 1-based rectangle to the aggregate; EvaluateRef returns TAddress values instead.
 * The N variants store relative parts as signed offsets from the formula's cell, and UnShare turns
 * them into ordinary tokens anchored at a given cell.
 */
namespace FlexCel.Core
{
    #region Using Directives
    using System;
    using System.Resources;
    #endregion

	#region TBaseRefToken
	internal abstract class TBaseRefToken:TBaseParsedToken
	{
		/// <summary>
		/// Token id, compared by Same and tested by IsErr; SetId replaces it and CreateInvalidRef
		/// shifts it in place.
		/// </summary>
		protected Ptg FId;

		internal TBaseRefToken(int aArgCount, Ptg aId): base(aArgCount)
		{
            FId=aId;
		}

        /// <summary>
        /// Largest zero-based row index for the grid size: Excel97 and ExcelXP have their own
        /// limits, and every other value, including GRIDSIZE, falls through to Max_Rows.
        /// </summary>
        internal static int GetMaxRow(TGridSize MaxGrid)
        {
            switch(MaxGrid)
            {
                case TGridSize.Excel97:
                    return FlxConsts.Abs_Rows;
                case TGridSize.ExcelXP:
                    return FlxConsts.ExcelXP_Max_Rows;
                default:
                    return FlxConsts.Max_Rows;
            }
        }

        /// <summary>
        /// Wraps a row into 0..Max modulo Max+1, so it never fails on out-of-range input. With Max
        /// 9, -1 gives 9 and 12 gives 2. Each loop pass moves by one period, so values far outside
        /// the grid take several passes.
        /// </summary>
        internal static int WrapRow(int a, TGridSize MaxGrid)
        {
            int Max = GetMaxRow(MaxGrid);
            while (a < 0) a += Max + 1;
            while (a > Max) a -= Max + 1;
            return a;
        }

        /// <summary>
        /// Absolute rows come back unchanged; relative rows are wrapped into the signed window
        /// -HalfMax..HalfMax-1 modulo Max+1. With Max 9 the window is -5..4, so 7 becomes -3 and -6
        /// becomes 4.
        /// </summary>
        internal static int WrapRowSigned(int a, bool IsAbsolute, TGridSize MaxGrid)
        {
            if (IsAbsolute) return a;
            Int32 Max = GetMaxRow(MaxGrid);
            Int32 HalfMax = ((Int32)Max + (Int32)1) / (Int32)2; //we need an extra (int) because this second part will be negative;
            Int32 MinVal = -HalfMax;
            Int32 MaxVal = HalfMax - 1; // -1 is because if we wrote -32768, it would be wrapped to a different value, that we defined as positive.

            while (a < MinVal) a += (Int32)Max + (Int32)1;
            while (a > MaxVal) a -= (Int32)Max + (Int32)1;
            return a;
        }


        /// <summary>
        /// Column counterpart of WrapRow. Only Excel97 selects Max_Columns; every other grid size,
        /// GRIDSIZE included, uses ExcelXP_Max_Columns.
        /// </summary>
        internal static int WrapColumn(int a, TGridSize MaxGrid)
        {
            int Max = (MaxGrid == TGridSize.Excel97) ? FlxConsts.Max_Columns : FlxConsts.ExcelXP_Max_Columns;

            while (a < 0) a += Max + 1;
            while (a > Max) a -= Max + 1;
            return a;
        }

        /// <summary>
        /// Column counterpart of WrapRowSigned, with the same grid-size choice as WrapColumn.
        /// </summary>
        internal static int WrapColumnSigned(int a, bool IsAbsolute, TGridSize MaxGrid)
        {
            if (IsAbsolute) return a;
            Int32 Max = (MaxGrid == TGridSize.Excel97) ? FlxConsts.Max_Columns : FlxConsts.ExcelXP_Max_Columns;
            Int32 HalfMax = ((Int32)Max + (Int32)1)/(Int32)2; //we need an extra (int) because this second part will be negative;
            Int32 MinVal = -HalfMax;
            Int32 MaxVal = HalfMax -1; // -1 is because if we wrote -32768, it would be wrapped to a different value, that we defined as positive.

            while (a < MinVal) a += (Int32)Max + (Int32)1;
            while (a > MaxVal) a -= (Int32)Max + (Int32)1;
            return a;
        }

        /// <summary>
        /// Same signed window as WrapRowSigned, but Max is passed in directly and there is no
        /// absolute shortcut.
        /// </summary>
        internal static int WrapSigned(int a, int Max)
        {
            Int32 HalfMax = ((Int32)Max + (Int32)1)/(Int32)2; //we need an extra (int) because this second part will be negative;
            Int32 MinVal = -HalfMax;
            Int32 MaxVal = HalfMax -1; // -1 is because if we wrote -32768, it would be wrapped to a different value, that we defined as positive.

            while (a < MinVal) a += (Int32)Max + (Int32)1;
            while (a > MaxVal) a -= (Int32)Max + (Int32)1;
            return a;        
        }

        /// <summary>
        /// Accepts a 1-based sheet index only if it lies within wi.Xls.SheetCount, and zero-based r
        /// and c only within Max_Rows and Max_Columns whatever the grid size. The sheet count comes
        /// from wi's workbook, so callers that reference another file pass a wi pointing at that
        /// file.
        /// </summary>
        internal static bool CheckRef(TWorkbookInfo wi, int SheetIndexBase1, int  r, int c)
        {
            if (SheetIndexBase1 < 1 || SheetIndexBase1 > wi.Xls.SheetCount)
                return false;

            if (r < 0 || r > FlxConsts.Max_Rows || c < 0 || c > FlxConsts.Max_Columns)
                return false;

            return true;
        }

		internal override Ptg GetId
		{
			get {return FId;}
		}

		/// <summary>
		/// Changes the id in place and returns this same instance; FunctionCache is not used here.
		/// </summary>
		internal override TBaseParsedToken SetId(Ptg aId, TFunctionCache FunctionCache)
		{

			FId = aId;
			return this;
		}

		/// <summary>
		/// Compares the id, after CalcBaseToken, with the four reference error kinds.
		/// CreateInvalidRef relies on this check so that it does not shift an id that is already an
		/// error.
		/// </summary>
		internal bool IsErr()
		{
			Ptg Id1 = CalcBaseToken(FId);
			return (Id1 == Ptg.RefErr || Id1 == Ptg.AreaErr || Id1 == Ptg.Ref3DErr || Id1 == Ptg.Area3DErr);
		}

		/// <summary>
		/// Two tokens match only if the base comparison passes, the other token is a reference
		/// token and the ids are equal; subclasses add their coordinate checks on top.
		/// </summary>
		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same(aBaseParsedToken)) return false;

			TBaseRefToken rt = aBaseParsedToken as TBaseRefToken;
			if (rt == null) return false;
				
			if (rt.FId != FId) return false;

			return true;
		}

        /// <summary>
        /// Base rule: RefAbsolute and CellRow are ignored, and RowOfs is added unless IgnoreRowOfs
        /// is set. The N tokens override this to count relative rows from CellRow.
        /// </summary>
        internal virtual int GetRow(int Row, bool RefAbsolute, bool IgnoreRowOfs, int CellRow, int RowOfs)
        {
            return IgnoreRowOfs ? Row : Row + RowOfs;
        }

        internal virtual int GetCol(int Col, bool RefAbsolute, bool IgnoreColOfs, int CellCol, int ColOfs)
        {
            return IgnoreColOfs ? Col : Col + ColOfs;
        }

        /// <summary>
        /// Takes the cell and its offset from wi, so the virtual override decides how they are
        /// combined.
        /// </summary>
        internal int GetRow(int Row, bool RefAbsolute, bool IgnoreRowOfs, TWorkbookInfo wi)
        {
            return GetRow(Row, RefAbsolute, IgnoreRowOfs, wi.Row, wi.RowOfs);
        }

        internal int GetCol(int Col, bool RefAbsolute, bool IgnoreColOfs, TWorkbookInfo wi)
        {
            return GetCol(Col, RefAbsolute, IgnoreColOfs, wi.Col, wi.ColOfs);
        }

        /// <summary>
        /// False here; only the N tokens, which store offsets from the formula's cell, return true.
        /// DeleteRowsArea uses this as a guard.
        /// </summary>
        internal virtual bool CanHaveRelativeOffsets
        {
            get {return false;}
        }

        /// <summary>
        /// Only N tokens can be turned into anchored tokens; every other reference token reports an
        /// invalid prototype formula here.
        /// </summary>
        internal virtual TBaseRefToken UnShare(int aRow, int aCol, TGridSize MaxGrid)
        {
            FlxMessages.ThrowException(FlxErr.ErrInvalidPrototypeFormula);
            return null;
        }

        /// <summary>
        /// No-op for tokens that store fixed coordinates; the N tokens shift their relative offsets
        /// in place.
        /// </summary>
        internal virtual void ArrangeRelativeRef(int aRow, int aCol, TGridSize MaxGrid)
        {            
        }

        internal abstract void CreateInvalidRef();

        /// <summary>
        /// Moves a row or column by Offset after rows or columns are inserted or deleted. When
        /// CheckInside is set and Offset is negative, positions in InsPos..InsPos-Offset-1 were
        /// deleted, so the reference becomes invalid. With InsPos 10 and Offset -3, 11 becomes
        /// invalid and 15 becomes 12. The sum is held in a long so it cannot overflow before the
        /// 0..Max check. Whenever the reference is invalidated, RowCol keeps its old value.
        /// </summary>
        internal void IncRowCol(ref int RowCol, int InsPos, int Offset, int Max, bool CheckInside)
        {
            long rc = RowCol;
            if ((CheckInside && (Offset < 0) && (InsPos >= 0) && rc >= InsPos && (rc < InsPos - Offset)))
            {
                CreateInvalidRef();
                return;
            }
            
            rc += Offset;
            if (rc < 0 || rc > Max)
            {
                CreateInvalidRef();
                return;
            }

            RowCol = (int)rc;
        }
    }
    #endregion

    #region TRefToken
    /// <summary>
    /// A single-cell reference on the formula's own sheet. Col is stored as a short, so the
    /// constructor and IncCol cast column values down to 16 bits.
    /// </summary>
    internal class TRefToken: TBaseRefToken
	{
		internal int Row;
		internal short Col;
		internal bool RowAbs;
		internal bool ColAbs;

		internal TRefToken(Ptg aId, int aRow, int aCol, bool aRowAbs, bool aColAbs):base(1, aId)
		{
			Row=aRow;
			Col=(short)aCol;
			RowAbs=aRowAbs;
			ColAbs=aColAbs;
		}

		/// <summary>
		/// Each coordinate gets wi's offset only when it is relative, because its absolute flag
		/// doubles as the ignore-offset flag. The zero-based result is checked and then passed to
		/// the aggregate as a one-cell, 1-based rectangle on the current sheet, with no supporting
		/// book.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList,
			TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
            if (IsErr()) return TFlxFormulaErrorValue.ErrRef;

			int r = GetRow(Row, RowAbs, RowAbs, wi);
			int c = GetCol(Col, ColAbs, ColAbs, wi);

            if (!CheckRef(wi, wi.SheetIndexBase1, r, c)) return TFlxFormulaErrorValue.ErrRef;

			return f.Agg(wi, null, wi.SheetIndexBase1, wi.SheetIndexBase1, r + 1, c + 1, r + 1, c + 1, CalcState, CalcStack);
		}

		/// <summary>
		/// Resolves and checks the cell exactly like Evaluate, but returns its 1-based address
		/// instead of aggregating it.
		/// </summary>
		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
            if (IsErr()) return TFlxFormulaErrorValue.ErrRef;

			int r = GetRow(Row, RowAbs, RowAbs, wi);
			int c = GetCol(Col, ColAbs, ColAbs, wi);

            if (!CheckRef(wi, wi.SheetIndexBase1, r, c)) return TFlxFormulaErrorValue.ErrRef;

            return new TAddress(wi.Xls, wi.SheetIndexBase1, r + 1, c + 1);
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same(aBaseParsedToken)) return false;

			TRefToken ct = aBaseParsedToken as TRefToken;
			if (ct == null) return false;
				
			// Compares the coordinates and both absolute flags, after the base check has already
			// matched the ids.
			if (ct.Row != Row || ct.Col != Col || ct.RowAbs != RowAbs || ct.ColAbs != ColAbs) return false;

			return true;
		}

        /// <summary>
        /// Resolves against a given cell with no extra offset. TRefToken ignores CellRow, while
        /// TRefNToken adds it to relative rows.
        /// </summary>
        internal int GetRow1(int CellRow)
        {
            return GetRow(Row, RowAbs, RowAbs, CellRow, 0);
        }


        internal int GetCol1(int CellCol)
        {
            return GetCol(Col, ColAbs, ColAbs, CellCol, 0);
        }

        /// <summary>
        /// Marks the reference invalid by shifting the id by two; an id that is already an error is
        /// left alone, so repeated calls shift it only once.
        /// </summary>
        internal override void CreateInvalidRef()
        {
            if (IsErr()) return;
            FId = (Ptg)((int)FId + 2);
        }

        internal void IncRow(int InsPos, int Offset, int Max, bool CheckInside)
        {
            IncRowCol(ref Row, InsPos, Offset, Max, CheckInside);
        }

        /// <summary>
        /// Col is copied into an int because a short field cannot be passed by ref; IncRowCol keeps
        /// the value within 0..Max before it is cast back.
        /// </summary>
        internal void IncCol(int InsPos, int Offset, int Max, bool CheckInside)
        {
            int c = Col;
            IncRowCol(ref c, InsPos, Offset, Max, CheckInside);
            Col = (short)c;
        }

        /// <summary>
        /// Builds an independent token with the same id, coordinates and flags.
        /// </summary>
        internal override TBaseParsedToken Clone()
        {
            return new TRefToken( FId,  Row,  Col,  RowAbs,  ColAbs);
        }
	}
	#endregion

	#region TRefNToken
	/// <summary>
	/// Cell reference used in shared formulas: relative parts are signed offsets from the formula's
	/// cell, wrapped by the constructor into the signed window for MaxGrid.
	/// </summary>
	internal sealed class TRefNToken: TRefToken
	{
		internal TRefNToken(Ptg aId, int aRow, int aCol, bool aRowAbs, bool aColAbs, TGridSize MaxGrid): base(aId,
            WrapRowSigned(aRow, aRowAbs, MaxGrid), WrapColumnSigned(aCol, aColAbs, MaxGrid), aRowAbs, aColAbs)
        {
        }

		/// <summary>
		/// Relative rows are the stored offset plus CellRow plus RowOfs, wrapped into the largest
		/// grid; IgnoreRowOfs only matters for absolute rows. An offset of -1 at CellRow 0 with no
		/// offset wraps to the last row instead of failing.
		/// </summary>
		internal override int GetRow(int Row, bool RefAbsolute, bool IgnoreRowOfs, int CellRow, int RowOfs)
		{
			if (RefAbsolute) return base.GetRow(Row, RefAbsolute, IgnoreRowOfs, CellRow, RowOfs);

			return WrapRow(Row +CellRow + RowOfs, TGridSize.GRIDSIZE);
        }

		/// <summary>
		/// Column counterpart of GetRow. Wrapping with GRIDSIZE uses ExcelXP_Max_Columns as the
		/// limit.
		/// </summary>
		internal override int GetCol(int Col, bool RefAbsolute, bool IgnoreColOfs, int CellCol, int ColOfs)
		{
			if (RefAbsolute) return base.GetCol(Col, RefAbsolute, IgnoreColOfs, CellCol, ColOfs);

			return WrapColumn(Col + CellCol + ColOfs, TGridSize.GRIDSIZE);
        }

        internal override bool CanHaveRelativeOffsets
        {
            get {return true;}
        }

        internal override void CreateInvalidRef()
        {
            if (IsErr()) return; //already err
            FId = (Ptg)((int)FId + 2);
        }


        /// <summary>
        /// Builds an ordinary cell token for the cell at aRow, aCol, leaving this token unchanged.
        /// The id moves from the RefN family to the Ref family by their difference, so any offset
        /// the id has within its family is kept. Relative parts become aRow or aCol plus the
        /// offset, wrapped into 0..Max; with Max 9, an offset of -2 at row 5 gives 3.
        /// </summary>
        internal override TBaseRefToken UnShare(int aRow, int aCol, TGridSize MaxGrid)
        {
            Ptg NewId = (Ptg)((int)GetId + (int)Ptg.Ref - (int)Ptg.RefN);
            int r = RowAbs ? Row : WrapRow(Row + aRow, MaxGrid);
            int c = ColAbs ? Col : WrapColumn(Col + aCol, MaxGrid);

            return new TRefToken(NewId, r, c, RowAbs, ColAbs);
        }
                
        /// <summary>
        /// Shifts relative offsets in place by aRow and aCol and re-wraps them into the signed
        /// window; absolute parts are not touched.
        /// </summary>
        internal override void ArrangeRelativeRef(int aRow, int aCol, TGridSize MaxGrid)
        {
            if (!RowAbs) Row = WrapRowSigned(Row + aRow, RowAbs, MaxGrid);             
            if (!ColAbs) Col = (short)WrapColumnSigned(Col + aCol, ColAbs, MaxGrid); 
        }

        /// <summary>
        /// Rebuilds the token through the constructor, which re-wraps the stored values using
        /// GRIDSIZE.
        /// </summary>
        internal override TBaseParsedToken Clone()
        {
            return new TRefNToken( FId,  Row,  Col,  RowAbs,  ColAbs, TGridSize.GRIDSIZE);
        }

    }

	#endregion

	#region TAreaToken
	/// <summary>
	/// A rectangular reference on the current sheet, with two corners that each have their own
	/// absolute flags; columns are stored as shorts.
	/// </summary>
	internal class TAreaToken: TBaseRefToken
	{
		internal int Row1;
		internal int Row2;
		internal short Col1;
		internal short Col2;
		internal bool RowAbs1;
		internal bool ColAbs1;
		internal bool RowAbs2;
		internal bool ColAbs2;

		internal TAreaToken(Ptg aId, int aRow1, int aCol1, bool aRowAbs1, bool aColAbs1,
			int aRow2, int aCol2, bool aRowAbs2, bool aColAbs2):base(2, aId)
		{
			Row1=aRow1;
			Col1=(short)aCol1;
			RowAbs1=aRowAbs1;
			ColAbs1=aColAbs1;
			Row2=aRow2;
			Col2=(short)aCol2;
			RowAbs2=aRowAbs2;
			ColAbs2=aColAbs2;
		}

		/// <summary>
		/// Resolves both corners with the same per-flag offset rule as TRefToken and checks each
		/// one on its own. The corners are passed to the aggregate as stored, in 1-based form,
		/// without being reordered.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList,
			TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (IsErr()) return TFlxFormulaErrorValue.ErrRef;

			int r1 = GetRow(Row1, RowAbs1, RowAbs1, wi);
			int c1 = GetCol(Col1, ColAbs1, ColAbs1, wi);
			int r2 = GetRow(Row2, RowAbs2, RowAbs2, wi);
			int c2 = GetCol(Col2, ColAbs2, ColAbs2, wi);

            if (!CheckRef(wi, wi.SheetIndexBase1, r1, c1)) return TFlxFormulaErrorValue.ErrRef;
            if (!CheckRef(wi, wi.SheetIndexBase1, r2, c2)) return TFlxFormulaErrorValue.ErrRef;

			return f.Agg(wi, null, wi.SheetIndexBase1, wi.SheetIndexBase1, r1 + 1, c1 + 1, r2 + 1, c2 + 1, CalcState, CalcStack);
		}

		/// <summary>
		/// Returns a two-element array holding the first and second corner as 1-based addresses,
		/// after the same checks as Evaluate.
		/// </summary>
		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (IsErr()) return TFlxFormulaErrorValue.ErrRef;

			int r1 = GetRow(Row1, RowAbs1, RowAbs1, wi);
			int c1 = GetCol(Col1, ColAbs1, ColAbs1, wi);
			int r2 = GetRow(Row2, RowAbs2, RowAbs2, wi);
			int c2 = GetCol(Col2, ColAbs2, ColAbs2, wi);

            if (!CheckRef(wi, wi.SheetIndexBase1, r1, c1)) return TFlxFormulaErrorValue.ErrRef;
            if (!CheckRef(wi, wi.SheetIndexBase1, r2, c2)) return TFlxFormulaErrorValue.ErrRef;

            TAddress[] ret = new TAddress[2];
            ret[0] = new TAddress(wi.Xls, wi.SheetIndexBase1, r1 + 1, c1 + 1);
			ret[1] = new TAddress(wi.Xls, wi.SheetIndexBase1, r2 + 1, c2 + 1);

			return ret;
		}

        internal override bool Same(TBaseParsedToken aBaseParsedToken)
        {
            if (!base.Same(aBaseParsedToken)) return false;

            TAreaToken at = aBaseParsedToken as TAreaToken;
            if (at == null) return false;

            if (at.Row1 != Row1 || at.Col1 != Col1 || at.RowAbs1 != RowAbs1 || at.ColAbs1 != ColAbs1) return false;
            if (at.Row2 != Row2 || at.Col2 != Col2 || at.RowAbs2 != RowAbs2 || at.ColAbs2 != ColAbs2) return false;

            return true;
        }

        /// <summary>
        /// These four helpers resolve one corner coordinate against a given cell with no extra
        /// offset; the N subclass makes relative parts count from that cell.
        /// </summary>
        internal int GetRow1(int CellRow)
        {
            return GetRow(Row1, RowAbs1, RowAbs1, CellRow, 0);
        }

        internal int GetCol1(int CellCol)
        {
            return GetCol(Col1, ColAbs1, ColAbs1, CellCol, 0);
        }

        internal int GetRow2(int CellRow)
        {
            return GetRow(Row2, RowAbs2, RowAbs2, CellRow, 0);
        }

        internal int GetCol2(int CellCol)
        {
            return GetCol(Col2, ColAbs2, ColAbs2, CellCol, 0);
        }

        internal override void CreateInvalidRef()
        {
            if (IsErr()) return;
            FId = (Ptg)((int)FId + 2);
        }

        internal void IncRow1(int InsPos, int Offset, int Max, bool CheckInside)
        {
            IncRowCol(ref Row1, InsPos, Offset, Max, CheckInside);
        }

        internal void IncCol1(int InsPos, int Offset, int Max, bool CheckInside)
        {
            int c = Col1;
            IncRowCol(ref c, InsPos, Offset, Max, CheckInside);
            Col1 = (short)c;
        }

        internal void IncRow2(int InsPos, int Offset, int Max, bool CheckInside)
        {
            IncRowCol(ref Row2, InsPos, Offset, Max, CheckInside);
        }

        internal void IncCol2(int InsPos, int Offset, int Max, bool CheckInside)
        {
            int c = Col2;
            IncRowCol(ref c, InsPos, Offset, Max, CheckInside);
            Col2 = (short)c;
        }

        /// <summary>
        /// Only acts on areas that can have relative offsets and whose first row is absolute and
        /// second row relative; every other area returns unchanged. For Top 10, RowCount 2 and
        /// aRowCount 1, the threshold is 10, so a second row above 10 invalidates the area.
        /// Otherwise a first row of 5 moves by max(10-5, 2) = 5 to 10, and the second row moves by
        /// 2 while it is below Max_Rows.
        /// </summary>
        internal void DeleteRowsArea(int CellRow, int aRowCount, TXlsCellRange CellRange)
        {
            if (!CanHaveRelativeOffsets || !RowAbs1 || RowAbs2)
                return;

            if (GetRow1(CellRow) < CellRange.Top)
            {
                if (GetRow2(CellRow) < CellRange.Top + (CellRange.RowCount * (1 - aRowCount)))
                {
                    CreateInvalidRef();
                    return;
                }
                IncRow1(CellRange.Top, Math.Max(CellRange.Top - GetRow1(CellRow), aRowCount * CellRange.RowCount), FlxConsts.Max_Rows, true);
                if (GetRow2(CellRow) < FlxConsts.Max_Rows) IncRow2(CellRange.Top, aRowCount * CellRange.RowCount, FlxConsts.Max_Rows, true);
            }
            else
            {
                if (GetRow2(CellRow) < FlxConsts.Max_Rows) return;

                if (GetRow2(CellRow) < CellRange.Top)
                    IncRow2(CellRange.Top, Math.Max(CellRange.Top - GetRow2(Row2) - 1, aRowCount * CellRange.RowCount), FlxConsts.Max_Rows, true);
            }
        }

        /// <summary>
        /// Column counterpart of DeleteRowsArea, but without the guard on relative offsets and
        /// absolute flags, so it applies to any area. The threshold and shift amounts are computed
        /// the same way from Left, ColCount and aColCount.
        /// </summary>
        internal void DeleteColsArea(int CellCol, int aColCount, TXlsCellRange CellRange)
        {
            if (GetCol1(CellCol) < CellRange.Left)
            {
                if (GetCol2(CellCol) < CellRange.Left + (CellRange.ColCount * (1 - aColCount)))
                {
                    CreateInvalidRef();
                    return;
                }
                IncCol1(CellRange.Left, Math.Max(CellRange.Left - GetCol1(CellCol), aColCount * CellRange.ColCount), FlxConsts.Max_Columns, true);
                if (GetCol2(CellCol) < FlxConsts.Max_Columns) IncCol2(CellRange.Left, aColCount * CellRange.ColCount, FlxConsts.Max_Columns, true);
            }
            else
            {
                if (GetCol2(CellCol) < FlxConsts.Max_Columns) return;

                if (GetCol2(CellCol) < CellRange.Left)
                    IncCol2(CellRange.Left, Math.Max(CellRange.Left - GetCol2(CellCol) - 1, aColCount * CellRange.ColCount), FlxConsts.Max_Columns, true);
            }
        }

        /// <summary>
        /// Builds an independent area with the same id, corners and flags.
        /// </summary>
        internal override TBaseParsedToken Clone()
        {
            return new TAreaToken( FId,  Row1,  Col1,  RowAbs1,  ColAbs1,
			 Row2,  Col2,  RowAbs2,  ColAbs2);
        }
    }
    #endregion

    #region TAreaNToken
    /// <summary>
    /// Area counterpart of TRefNToken: each relative corner part is stored as a signed offset from
    /// the formula's cell, wrapped by the constructor.
    /// </summary>
    internal sealed class TAreaNToken: TAreaToken
	{
		internal TAreaNToken(Ptg aId, int aRow1, int aCol1, bool aRowAbs1, bool aColAbs1,
			int aRow2, int aCol2, bool aRowAbs2, bool aColAbs2, TGridSize MaxGrid):
            base(aId, WrapRowSigned(aRow1, aRowAbs1, MaxGrid), WrapColumnSigned(aCol1, aColAbs1, MaxGrid), aRowAbs1, aColAbs1,
            WrapRowSigned(aRow2, aRowAbs2, MaxGrid), WrapColumnSigned(aCol2, aColAbs2, MaxGrid), aRowAbs2, aColAbs2)
        {
        }

		/// <summary>
		/// Same resolution rule as TRefNToken.GetRow, applied to whichever corner is passed in.
		/// </summary>
		internal override int GetRow(int Row, bool RefAbsolute, bool IgnoreRowOfs, int CellRow, int RowOfs)
		{
			if (RefAbsolute) return base.GetRow(Row, RefAbsolute, IgnoreRowOfs, CellRow, RowOfs);

			return WrapRow(Row+ CellRow + RowOfs, TGridSize.GRIDSIZE);
		}

		internal override int GetCol(int Col, bool RefAbsolute, bool IgnoreColOfs, int CellCol, int ColOfs)
		{
			if (RefAbsolute) return base.GetCol(Col, RefAbsolute, IgnoreColOfs, CellCol, ColOfs);

			return WrapColumn(Col + CellCol + ColOfs, TGridSize.GRIDSIZE);
		}

        internal override bool CanHaveRelativeOffsets
        {
            get {return true;}
        }

        internal override void CreateInvalidRef()
        {
            if (IsErr()) return; //already err
			FId = (Ptg)((int)FId + 2);
        }

        /// <summary>
        /// Moves the id from the AreaN family to the Area family and anchors each relative corner
        /// part at aRow and aCol, wrapped into 0..Max for MaxGrid; this token is not modified.
        /// </summary>
        internal override TBaseRefToken UnShare(int aRow, int aCol, TGridSize MaxGrid)
        {
            Ptg NewId = (Ptg) ((int)GetId + (int)Ptg.Area - (int)Ptg.AreaN);
            int r1 = RowAbs1 ? Row1 : WrapRow(Row1 + aRow, MaxGrid);
            int c1 = ColAbs1 ? Col1 : WrapColumn(Col1 + aCol, MaxGrid);
            int r2 = RowAbs2 ? Row2 : WrapRow(Row2 + aRow, MaxGrid);
            int c2 = ColAbs2 ? Col2 : WrapColumn(Col2 + aCol, MaxGrid);
            
            return new TAreaToken(NewId, r1, c1, RowAbs1, ColAbs1, r2, c2, RowAbs2, ColAbs2);
        }

        /// <summary>
        /// Shifts each relative corner part in place and re-wraps it into the signed window;
        /// absolute parts stay as they are.
        /// </summary>
        internal override void ArrangeRelativeRef(int aRow, int aCol, TGridSize MaxGrid)
        {
            if (!RowAbs1) Row1 = WrapRowSigned(Row1 + aRow, RowAbs1, MaxGrid);             
            if (!ColAbs1) Col1 = (short)WrapColumnSigned(Col1 + aCol, ColAbs1, MaxGrid); 
            if (!RowAbs2) Row2 = WrapRowSigned(Row2 + aRow, RowAbs2, MaxGrid); 
            if (!ColAbs2) Col2 = (short)WrapColumnSigned(Col2 + aCol, ColAbs2, MaxGrid); 
        }

        internal override TBaseParsedToken Clone()
        {
            return new TAreaNToken( FId,  Row1,  Col1,  RowAbs1,  ColAbs1,
			 Row2,  Col2,  RowAbs2,  ColAbs2, TGridSize.GRIDSIZE);
        }
    }
	#endregion

	#region TRef3dToken
	/// <summary>
	/// Cell reference qualified by an external sheet index, which ParseExternSheet resolves into an
	/// optional supporting book and a first and last 1-based sheet.
	/// </summary>
	internal class TRef3dToken: TRefToken
    {
        internal int FExternSheet;

		internal TRef3dToken(Ptg aId, int aExternSheet, int aRow, int aCol, bool aRowAbs, bool aColAbs):base(aId, aRow, aCol, aRowAbs, aColAbs)
		{
			FExternSheet=aExternSheet;           
        }
		
        internal override object Evaluate(TParsedTokenList FTokenList,
            TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
			// ParseExternSheet signals success by returning ErrNA; any other value is passed
			// straight back as this token's result.
			if (IsErr()) return TFlxFormulaErrorValue.ErrRef;

			string SupBook; int SheetIndexBase1, SheetIndexBase1End;

			TFlxFormulaErrorValue Err = ParseExternSheet(wi.Xls, out SupBook, out SheetIndexBase1, out SheetIndexBase1End);
			if (Err != TFlxFormulaErrorValue.ErrNA) return Err;

			// The offset is skipped unless the reference points back to the current single sheet,
			// and always when it points into another workbook. An absolute row or column also
			// skips the offset.
			int r = GetRow(Row, RowAbs, RowAbs || wi.SheetIndexBase1 != SheetIndexBase1 || SheetIndexBase1 != SheetIndexBase1End || SupBook != null,  wi);
			int c = GetCol(Col, ColAbs, ColAbs || wi.SheetIndexBase1 != SheetIndexBase1 || SheetIndexBase1 != SheetIndexBase1End || SupBook != null, wi);

			// A copy of wi is made only for references into another workbook, so SetXls is applied
			// to the copy and not to the caller's wi.
			TWorkbookInfo wi1 = wi;
			if (SupBook != null)  wi1 = wi.ShallowClone();

			if (SupBook != null) 
			{
				ExcelFile xls = wi.Xls.GetSupportingFile(SupBook);
				// A supporting book that GetSupportingFile cannot supply makes the reference
				// evaluate to #REF!.
				if (xls == null) return TFlxFormulaErrorValue.ErrRef;
				wi1.SetXls(xls);
			}

            // Both ends of the sheet range are checked against the workbook in wi1, so the
            // external workbook's sheet count applies when there is one.
            if (!CheckRef(wi1, SheetIndexBase1, r, c)) return TFlxFormulaErrorValue.ErrRef;
            if (!CheckRef(wi1, SheetIndexBase1End, r, c)) return TFlxFormulaErrorValue.ErrRef;

			// The whole sheet range and the supporting book go to the aggregate, which receives
			// the same one-cell, 1-based rectangle for every sheet.
			return f.Agg(wi1, SupBook, SheetIndexBase1, SheetIndexBase1End, r + 1, c + 1, r + 1, c + 1, CalcState, CalcStack);
        }

		/// <summary>
		/// Resolves the reference like Evaluate. It returns a single address when the range covers
		/// one sheet, and otherwise the same cell on the first and last sheet as a two-element
		/// array.
		/// </summary>
		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (IsErr()) return TFlxFormulaErrorValue.ErrRef;

			string SupBook; int SheetIndexBase1, SheetIndexBase1End;
			TFlxFormulaErrorValue Err = ParseExternSheet(wi.Xls, out SupBook, out SheetIndexBase1, out SheetIndexBase1End);
			if (Err != TFlxFormulaErrorValue.ErrNA) return Err;

			int r = GetRow(Row, RowAbs, RowAbs || wi.SheetIndexBase1 != SheetIndexBase1 || SheetIndexBase1 != SheetIndexBase1End || SupBook != null,  wi);
			int c = GetCol(Col, ColAbs, ColAbs || wi.SheetIndexBase1 != SheetIndexBase1 || SheetIndexBase1 != SheetIndexBase1End || SupBook != null, wi);

			TWorkbookInfo wi1 = wi;
			if (SupBook != null)  wi1 = wi.ShallowClone();

			if (SupBook != null) 
			{
				ExcelFile xls = wi.Xls.GetSupportingFile(SupBook);
				if (xls == null) return TFlxFormulaErrorValue.ErrRef;
				wi1.SetXls(xls);
			}

            if (!CheckRef(wi1, SheetIndexBase1, r, c)) return TFlxFormulaErrorValue.ErrRef;
            if (!CheckRef(wi1, SheetIndexBase1End, r, c)) return TFlxFormulaErrorValue.ErrRef;

			TAddress[] res;
			if (SheetIndexBase1 == (int)SheetIndexBase1End)
			{
				return new TAddress(wi1.Xls, SupBook, SheetIndexBase1, r + 1, c + 1);
			}
			else
			{
				res=new TAddress[2];
				res[0]=new TAddress(wi1.Xls, SupBook, SheetIndexBase1, r + 1, c + 1);
				res[1]=new TAddress(wi1.Xls, SupBook, SheetIndexBase1End, r + 1, c + 1);
			}
			return res;
		}

		/// <summary>
		/// Coordinates and flags are compared by TRefToken.Same; this adds the external sheet
		/// index.
		/// </summary>
		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same(aBaseParsedToken)) return false;

			TRef3dToken rt = aBaseParsedToken as TRef3dToken;
			if (rt == null) return false;
				
			if (rt.FExternSheet != FExternSheet) return false;

			return true;
		}

        /// <summary>
        /// Reads and writes the stored external sheet index directly, without any validation.
        /// </summary>
        internal override int ExternSheet
        {
            get {return FExternSheet;}
            set
            {
                FExternSheet = value;
            }
        }

        internal override void CreateInvalidRef()
        {
            if (IsErr()) return;
            FId = (Ptg)((int)FId + 2);
        }

        /// <summary>
        /// Builds an independent token with the same id, external sheet index, coordinates and
        /// flags.
        /// </summary>
        internal override TBaseParsedToken Clone()
        {
            return new TRef3dToken( FId,  FExternSheet,  Row,  Col,  RowAbs,  ColAbs);
        }
    }
    #endregion
}
