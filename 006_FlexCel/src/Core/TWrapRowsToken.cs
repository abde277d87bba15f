/*
 * Supplies the shape for wrapping a single row or column of cells into rows of WrapCount cells
 * each; each group fills one row, and the row count rounds up.
 */
namespace FlexCel.Core
{
    #region TWrapRowsToken

    /// <summary>
    /// WrapRowsToken.
    /// </summary>
    internal sealed class TWrapRowsToken : TWrapRowsColsToken
    {
        #region Private Methods


        #endregion

        #region Constructors


        internal TWrapRowsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }
        #endregion


        protected override object[,] CreateResult(int CellCount, int WrapCount)
        {
            // Example: 7 cells with WrapCount 3 give (7 - 1) / 3 + 1 = 3 rows of 3, and the
            // seventh cell goes to [2, 0].
            int rows = (CellCount - 1)/ WrapCount + 1;
            int cols = WrapCount;
            return new object[rows, cols];
        }

        protected override void SetResult(object[,] ArrResult, object cell, int index0, int index1)
        {
            ArrResult[index0, index1] = cell;
        }
    }
    #endregion
}
