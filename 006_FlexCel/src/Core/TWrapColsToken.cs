/*
 * Supplies the shape for wrapping a single row or column of cells into columns of WrapCount rows
 * each. SetResult swaps the indexes, so each wrap group fills one column.
 */
namespace FlexCel.Core
{
    #region TWrapColsToken

    /// <summary>
    /// WrapColsToken.
    /// </summary>
    internal sealed class TWrapColsToken : TWrapRowsColsToken
    {
        #region Private Methods


        #endregion

        #region Constructors


        internal TWrapColsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }
        #endregion

        protected override object[,] CreateResult(int CellCount, int WrapCount)
        {
            int rows = WrapCount;
            // The column count rounds up: 7 cells with WrapCount 3 give (7 - 1) / 3 + 1 = 3
            // columns.
            int cols = (CellCount - 1) / WrapCount + 1;
            return new object[rows, cols];
        }

        protected override void SetResult(object[,] ArrResult, object cell, int index0, int index1)
        {
            ArrResult[index1, index0] = cell;
            
        }
    }
    #endregion
}
