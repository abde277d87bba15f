/*
 * Formula tokens for 3D references to a cell or an area over a sheet range, possibly in another
 * workbook, chosen by an extern sheet index. TArea3dToken resolves that index into a file name and
 * a first and last sheet, and turns the stored rows and columns into real coordinates. It switches
 * to the supporting workbook when the file is external and checks both corners. It then either
 * hands the 1-based area to an aggregate or returns the two corner addresses. The N variants wrap
 * their stored values to the grid when built; relative parts add the caller's cell position and
 * offset, while absolute parts go to the base class.
 */
using FlexCel.Core;

namespace FlexCel.Core
{
    internal sealed class TRef3dNToken : TRef3dToken
    {
        /// <summary>
        /// Rows and columns pass through WrapRowSigned and WrapColumnSigned with MaxGrid before the
        /// base constructor stores them, so stored values are already fitted to that grid.
        /// </summary>
        internal TRef3dNToken(Ptg aId, int aExternSheet, int aRow, int aCol, bool aRowAbs, bool aColAbs, TGridSize MaxGrid):
            base (aId, aExternSheet, WrapRowSigned(aRow,aRowAbs,MaxGrid), WrapColumnSigned(aCol, aColAbs,MaxGrid), aRowAbs, aColAbs)
        {
        }

        internal override int GetRow(int Row, bool RefAbsolute, bool IgnoreRowOfs, int CellRow, int RowOfs)
        {
            if (RefAbsolute) return base.GetRow(Row, RefAbsolute, IgnoreRowOfs, CellRow, RowOfs);
            // For a relative row, the result is stored offset plus CellRow plus RowOfs, passed
            // through WrapRow on the Xls97 grid; checked makes an int overflow of the sum throw
            // instead of wrapping silently.
            return WrapRow(checked(Row + CellRow + RowOfs), TGridSize.Xls97);
        }

        internal override int GetCol(int Col, bool RefAbsolute, bool IgnoreColOfs, int CellCol, int ColOfs)
        {
            if (RefAbsolute) return base.GetCol(Col, RefAbsolute, IgnoreColOfs, CellCol, ColOfs);
            return WrapColumn(checked(Col + CellCol + ColOfs), TGridSize.Xls97);
        }

        internal override bool  CanHaveRelativeOffsets
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only components whose Abs flag is set are shifted by aRow or aCol and rewrapped with
        /// MaxGrid; the others keep their stored value. The column is stored as short, so the
        /// checked cast throws if the wrapped value does not fit.
        /// </summary>
        internal override void ArrangeRelativeRef(int aRow, int aCol, TGridSize MaxGrid)
        {
            if (RowAbs == true) Row = WrapRowSigned(checked(Row + aRow), RowAbs, MaxGrid);
            if (ColAbs == true) Col = checked((short)WrapColumnSigned(checked(Col + aCol), ColAbs, MaxGrid));

        }
        internal override TBaseParsedToken Clone()
        {
            // The clone is built with Xls97, so the already wrapped values go through the
            // constructor's wrapping a second time.
            return new TRef3dNToken(FId, FExternSheet, Row, Col, RowAbs, ColAbs, TGridSize.Xls97);
        }
    }

    internal class TArea3dToken: TAreaToken
    {
        /// <summary>
        /// Extern sheet index that ParseExternSheet resolves into an optional external file name
        /// and a first and last sheet.
        /// </summary>
        internal int FExternSheet;

        internal TArea3dToken(Ptg aId, int aExternSheet, int aRow1, int aCol1, bool aRowAbs1, bool aColAbs1, int aRow2, int aCol2, bool aRowAbs2, bool aColAbs2):
            base (aId, aRow1, aCol1, aRowAbs1, aColAbs1, aRow2, aCol2, aRowAbs2, aColAbs2)
        {
            FExternSheet = aExternSheet;
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // Error tokens give ErrNA without reading the workbook.
            if (IsErr()) return TFlxFormulaErrorValue.ErrNA;

            string xlsFile;
            int sheet;
            int lastSheet;
            TFlxFormulaErrorValue err = ParseExternSheet(wi.Xls, out xlsFile, out sheet, out lastSheet);
            // Only ErrRef3d stops evaluation; any other value returned by ParseExternSheet lets it
            // continue.
            if (err == TFlxFormulaErrorValue.ErrRef3d) return err;


            int row1, col1, row2, col2;
            // The offset is applied only when the part is relative, the range is a single sheet
            // equal to the formula's sheet (SheetIndexBase1), and no external file is named. In
            // every other case the IgnoreRowOfs or IgnoreColOfs argument is true.
            row1 = GetRow(Row1, RowAbs1, (!(!RowAbs1 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);
            col1 = GetCol(Col1, ColAbs1, (!(!ColAbs1 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);
            row2 = GetRow(Row2, RowAbs2, (!(!RowAbs2 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);
            col2 = GetCol(Col2, ColAbs2, (!(!ColAbs2 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);

            // An external file needs its own workbook, so a shallow clone is changed by SetXls and
            // the caller's wi stays untouched; local references reuse wi.
            TWorkbookInfo newWi = xlsFile == null ? wi : wi.ShallowClone();

            if (xlsFile != null)
            {
                ExcelFile xls = wi.Xls.GetSupportingFile(xlsFile);
                // A named file that cannot be found among the supporting files gives ErrRef3d.
                if (xls == null) return TFlxFormulaErrorValue.ErrRef3d;
                newWi.SetXls(xls);
            }

            if (!CheckRef(newWi, sheet, row1, col1)) return TFlxFormulaErrorValue.ErrRef3d;
            if (!CheckRef(newWi, lastSheet, row2, col2)) return TFlxFormulaErrorValue.ErrRef3d;

            // Coordinates are 0-based up to here and Agg receives them 1-based; for example, row1
            // = 0 and col1 = 2 reach it as 1 and 3.
            return checked(f.Agg(newWi, xlsFile, sheet, lastSheet, row1 + 1, col1 + 1, row2 + 1, col2 + 1, CalcState, CalcStack));
        }

        internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            if (IsErr()) return TFlxFormulaErrorValue.ErrNA;

            string xlsFile;
            int sheet;
            int lastSheet;
            TFlxFormulaErrorValue err = ParseExternSheet(wi.Xls, out xlsFile, out sheet, out lastSheet);
            if (err == TFlxFormulaErrorValue.ErrRef3d) return err;

            int row1, col1;
            int row2, col2;

            row1 = GetRow(Row1, RowAbs1, (!(!RowAbs1 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);
            col1 = GetCol(Col1, ColAbs1, (!(!ColAbs1 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);

            row2 = GetRow(Row2, RowAbs2, (!(!RowAbs2 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);
            col2 = GetCol(Col2, ColAbs2, (!(!ColAbs2 && wi.SheetIndexBase1 == sheet && sheet == lastSheet) || xlsFile != null), wi);

            // As in Evaluate, only the clone is redirected to the external workbook.
            TWorkbookInfo newWi = xlsFile == null ? wi : wi.ShallowClone();
            if (xlsFile != null)
            {
                ExcelFile xls = wi.Xls.GetSupportingFile(xlsFile);
                if (xls == null) return TFlxFormulaErrorValue.ErrRef3d;
                newWi.SetXls(xls);

            }
            if (!CheckRef(newWi, sheet, row1, col2)) return TFlxFormulaErrorValue.ErrRef3d;
            if (!CheckRef(newWi, lastSheet, row2, col2)) return TFlxFormulaErrorValue.ErrRef3d;

            // The first corner is on the first sheet and the second corner is on lastSheet. Both
            // are stored 1-based, together with the workbook and file name that were used.
            TAddress[] sd = new TAddress[2];
            sd[0] = checked(new TAddress(newWi.Xls, xlsFile, sheet, row1 + 1, col1 + 1));
            sd[1] = checked(new TAddress(newWi.Xls, xlsFile, lastSheet, row2 + 1, col2 + 1));
            return sd;
        }

        /// <summary>
        /// The base comparison must match first; then the other token must also be a TArea3dToken
        /// that points at the same extern sheet.
        /// </summary>
        internal override bool Same(TBaseParsedToken aBaseParsedToken)
        {
            if (base.Same(aBaseParsedToken) == false) return false;
            TArea3dToken t = aBaseParsedToken as TArea3dToken;
            if (t == null) return false;
            if (t.FExternSheet != FExternSheet) return false;
            return true;
        }
        internal override int ExternSheet { get { return FExternSheet; } set { FExternSheet = value; }}

        /// <summary>
        /// Moves the token id to the next Ptg value. The IsErr guard stops a second call from
        /// advancing it again.
        /// </summary>
        internal override void CreateInvalidRef()
        {
            if (IsErr()) return;
            FId = (Ptg)checked(((int)FId) + 1);
        }

        internal override TBaseParsedToken Clone()
        {
            return new TArea3dToken(FId, ExternSheet, Row1, Col1, RowAbs1, ColAbs1, Row2, Col2, RowAbs2, ColAbs2);
        }

    }

    /// <summary>
    /// Area counterpart of TRef3dNToken: all four coordinates are wrapped when built, and relative
    /// parts are resolved against the calling cell.
    /// </summary>
    internal sealed class TArea3dNToken : TArea3dToken
    {

        internal TArea3dNToken(Ptg aId, int aExternSheet, int aRow1, int aCol1, bool aRowAbs1, bool aColAbs1, int aRow2, int aCol2, bool aRowAbs2, bool aColAbs2, TGridSize MaxGrid)
            : base(aId, aExternSheet, WrapRowSigned(aRow1, aRowAbs1, MaxGrid), WrapColumnSigned(aCol1, aColAbs1, MaxGrid), aRowAbs1, aColAbs1,
            WrapRowSigned(aRow2, aRowAbs2, MaxGrid), WrapColumnSigned(aCol2, aColAbs2, MaxGrid), aRowAbs2, aColAbs2)
        {
        }

        /// <summary>
        /// Each of the four components is shifted only when its Abs flag is set. Columns are cast
        /// to short under checked, so a wrapped value outside short range throws.
        /// </summary>
        internal override void ArrangeRelativeRef(int aRow, int aCol, TGridSize MaxGrid)
        {
            if (RowAbs1 == true) Row1 = WrapRowSigned(checked(Row1 + aRow), RowAbs1, MaxGrid);
            if (ColAbs1 == true) Col1 = checked((short)WrapColumnSigned(Col1 + aCol, ColAbs1, MaxGrid));
            if (RowAbs2 == true) Row2 = WrapRowSigned(checked(Row2 + aRow), RowAbs2, MaxGrid);
            if (ColAbs2 == true) Col2 = checked((short)WrapColumnSigned(checked(Col2 + aCol), ColAbs2, MaxGrid));
        }

        internal override int GetRow(int Row, bool RefAbsolute, bool IgnoreRowOfs, int CellRow, int RowOfs)
        {
            if (RefAbsolute) return base.GetRow(Row, RefAbsolute, IgnoreRowOfs, CellRow, RowOfs);
            // The relative part is the offset plus CellRow plus RowOfs, wrapped on the Xls97 grid;
            // absolute parts use the base class.
            return WrapRow(checked(Row + CellRow + RowOfs), TGridSize.Xls97);
        }

        internal override int GetCol(int Col, bool RefAbsolute, bool IgnoreColOfs, int CellCol, int ColOfs)
        {
            if (RefAbsolute) return base.GetCol(Col, RefAbsolute, IgnoreColOfs, CellCol, ColOfs);
            return WrapColumn(checked(Col + CellCol + ColOfs), TGridSize.Xls97);
        }

        internal override bool CanHaveRelativeOffsets
        {
            get
            {
                return true;
            }
        }

        internal override TBaseParsedToken Clone()
        {
            // The clone passes Xls97, so the stored coordinates are wrapped again by the
            // constructor.
            return new TArea3dNToken(FId, ExternSheet, Row1, Col1, RowAbs1, ColAbs1, Row2, Col2, RowAbs2, ColAbs2, TGridSize.Xls97);
        }

    }
}
