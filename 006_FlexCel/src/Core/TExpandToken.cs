/*
 * Evaluates a function that enlarges a range or array to a requested row and column count. The
 * source is copied into the top-left corner and the extra cells get a padding value, which is #N/A
 * unless one is given. Arguments come off the token list last to first: padding, column count, row
 * count, then the source. A missing row or column count keeps that dimension of the source, and a
 * count smaller than the source gives #VALUE!.
 */
namespace FlexCel.Core
{
    #region TExpandToken

    /// <summary>
    /// ExpandToken.
    /// </summary>
    internal sealed class TExpandToken : TBaseFunctionToken
    {
        #region Private Methods


        #endregion

        #region Constructors


        internal TExpandToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }
        #endregion

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {

            object fillWith = TFlxFormulaErrorValue.ErrNA;
            if (ArgumentCount > 3) //fillwith is optional
            {
                // The padding value is not checked for errors; an error value read here is copied
                // into every padded cell.
                fillWith = FTokenList.EvaluateToken(wi, CalcState, CalcStack);

                //Excel does not evaluate the missing arg.
            }

            bool expandRows = false;
            int rows = 0;
            bool expandCols = false;
            int columns = 0;

            if (ArgumentCount > 2) //columns is optional
            {
                // A missing column count leaves expandCols false, and the width is then taken from
                // the source; a non-integer returns the conversion's error.
                object colsObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (colsObj is TFlxFormulaErrorValue) return colsObj;
                if (!(colsObj is TMissingArg))
                {
                    TFlxFormulaErrorValue retVal;
                    if (!TBaseParsedToken.GetInt(colsObj, out columns, out retVal))
                        return retVal;
                    expandCols = true;
                }

            }

            // The row count follows the same rule as the column count: missing keeps the source
            // height.
            object rowsObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            if (rowsObj is TFlxFormulaErrorValue) return rowsObj;
            if (!(rowsObj is TMissingArg))
            {
                TFlxFormulaErrorValue retVal;
                if (!TBaseParsedToken.GetInt(rowsObj, out rows, out retVal))
                    return retVal;
                expandRows = true;
            }

            object[,] rangeValues;
            TAddress adr1;
            TAddress adr2;

            TFlxFormulaErrorValue val = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out rangeValues, TFlxFormulaErrorValue.ErrNA, false, false, false);
            if (val != TFlxFormulaErrorValue.ErrOk)
                return val;

            int cols;
            int rws;
            object retObj;
            if (!TBaseParsedToken.CalcArraySize(adr1, adr2, rangeValues, out rws, out cols, out retObj, TFlxFormulaErrorValue.ErrValue)) return retObj;

            // An empty source gives #VALUE!.
            if (cols <= 0 || rws <= 0) return TFlxFormulaErrorValue.ErrValue;

            if (!expandRows) rows = rws;
            if (!expandCols) columns = cols;

            // The target can only grow. Example: a 2x3 source with 4 rows requested and no column
            // count gives a 4x3 result, while asking for 1 row gives #VALUE!.
            if (rws > rows || cols > columns) return TFlxFormulaErrorValue.ErrValue;

            int cols2 = expandCols ? columns: cols;
            int rws2 = expandRows ? rows: rws;


            object[,] ret = new object[rws2, cols2];

            // Range source: cells inside the original area are read from the sheet relative to
            // adr1, and every other cell gets fillWith. In the 4x3 example, result rows 2 and 3
            // are all padding.
            if (adr1 != null)
            {
                int row = adr1.Row;
                int col = adr1.Col;
                for (int r = 0; r < rws2; r++)
                {
                    for (int c = 0; c < cols2; c++)
                    {
                        if (r < rws && c < cols)
                        {
                            object cell = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, row + r, col + c, 0, CalcState, CalcStack);
                            ret[r, c] = cell;
                        }
                        else
                        {
                            ret[r, c] = fillWith;
                        }
                    }
                }
            }
            else
            {
                // Array source: same layout, copied straight from rangeValues.
                for (int r = 0; r < rws2; r++)
                {
                    for (int c = 0; c < cols2; c++)
                    {
                        if (r < rws && c < cols)
                        {
                            object cell = rangeValues[r, c];
                            ret[r, c] = cell;
                        }
                        else
                        {
                            ret[r, c] = fillWith;
                        }
                    }
                }
            }
            


            return ret;
        }
    }
    #endregion
}
