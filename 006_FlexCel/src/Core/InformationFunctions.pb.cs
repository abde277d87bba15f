/*
 * Implements information functions that test an argument instead of computing with its value.
 * ISOMITTED checks for a missing argument. TLogicalToken is a base class for one-input tests that
 * is applied to each element when given an array. ISREF and ISFORMULA evaluate their argument as a
 * reference, so they see cell addresses rather than cell contents. ISFORMULA inspects the stored
 * cell without triggering recalculation.
 */
namespace FlexCel.Core
{
    /// <summary>
    /// Represents the IsOmitted function.
    /// </summary>
    internal class TIsOmittedToken: TBaseFunctionToken
    {
        #region Tokens
        internal TIsOmittedToken(Ptg aId, TFunctionParams aFuncData):base(1, aId, aFuncData)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// The result is true only when the argument evaluates to TMissingArg; any other value,
        /// error values included, gives false.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object o = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            return o is TMissingArg;
		}
        #endregion		
    }

    /// <summary>
    /// Represents logical one-input functions.
    /// </summary>
	internal abstract class TLogicalToken: TBaseFunctionToken
    {

        #region Tokens
        protected TLogicalToken(Ptg aId, TFunctionParams aFuncData)
            : base(1, aId, aFuncData)
        {            
        }
        #endregion

        #region Methods
        /// <summary>
        /// The argument is evaluated once. For an array, Calc runs on each element of e1 and the
        /// results are written into d1, which is then unpacked; a scalar goes straight to Calc,
        /// which each derived class supplies.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object o1 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);

            object[,] d1;
            object[,] e1;
			if (TBaseParsedToken.IsArrayArgument(o1, out d1, out e1))
			{
                for (int i = 0; i < d1.GetLength(0); i++)
                    for (int j = 0; j < d1.GetLength(1); j++)
                        d1[i, j] = Calc(e1[i,j]);

                return TBaseParsedToken.UnPack(d1);
			}

            return Calc(o1);
        }

        protected abstract object Calc(object v1);
        #endregion
    }

    /// <summary>
    ///   Represents the IsRef function.
    /// </summary>
   internal sealed class TIsRefToken : TBaseFunctionToken
    {
        #region Tokens
        internal TIsRefToken(Ptg aId, TFunctionParams aFuncData)
            : base(1, aId, aFuncData)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// A single address, or a two-corner area within one workbook, counts as a reference; any
        /// plain value gives false.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object v1 = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
            TAddress[] addr1 = v1 as TAddress[];

            // A range that spans different workbooks is not counted as a reference.
            if (addr1 != null && addr1[0].Xls != addr1[1].Xls) return false;

            return v1 is TAddress || addr1 != null;                        
        }
        #endregion
    }

    #region Excel 2013 Funcs

    /// <summary>
    ///   Represents the IsFormula function.
    /// </summary>
    internal sealed class TIsFormulaToken : TBaseFunctionToken
    {
        #region Tokens
        internal TIsFormulaToken(Ptg aId, TFunctionParams aFuncData)
            : base(1, aId, aFuncData)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// A single cell gives one boolean, and an area gives an array of booleans with one per
        /// cell.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object v1 = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
            TAddress addr1 = v1 as TAddress;

            if (addr1 != null)
            {
                return AddrIsFormula(addr1, CalcState, CalcStack);
            }

            TAddress[] rg = v1 as TAddress[];
            // Only a two-corner area on one workbook and one sheet is expanded; an area spanning
            // sheets and every other value give ErrNA.
            if (rg != null && rg.Length == 2 && rg[0].Xls == rg[1].Xls && rg[0].Sheet == rg[1].Sheet)
            {
                int firstSheet = rg[0].Sheet;
                int lastSheet = rg[1].Sheet;
                int firstRow = rg[0].Row;
                int lastRow = rg[1].Row;
                int firstCol = rg[0].Col;
                int lastCol = rg[1].Col;

                // OrderRange puts the corners in low-to-high order, so an area given as B5:A1 is
                // walked as A1:B5 into a 5x2 result.
                TBaseParsedToken.OrderRange(ref firstSheet, ref lastSheet, ref firstRow, ref firstCol, ref lastRow , ref lastCol );
                object[,] res = new object[lastRow - firstRow + 1, lastCol - firstCol + 1];

                // One TAddress is reused for every cell, with only Row and Col changed on each
                // pass.
                TAddress addref = new TAddress(rg[0].Xls, firstSheet, 0, 0);
                for (int i = firstRow; i <= lastRow; i++)
                    for (int j = firstCol; j <= lastCol; j++)
                    {
                        addref.Row = i;
                        addref.Col = j;
                        res[i - firstRow, j - firstCol] = AddrIsFormula(addref, CalcState, CalcStack);
                    }

                return res;
            }


            return TFlxFormulaErrorValue.ErrNA;
        }

        /// <summary>
        /// An address with no workbook gives false; otherwise the cell is read without
        /// recalculating and counts only if it holds a TFormula.
        /// </summary>
        private static object AddrIsFormula(TAddress addr, TCalcState CalcState, TCalcStack CalcStack)
        {
            if (addr.Xls == null) return false;
            object o = addr.Xls.GetCellValueNoRecalc(addr.Sheet, addr.Row, addr.Col, false, CalcState, CalcStack);
            return o is TFormula;
        }

        #endregion
    }

    #endregion
}
