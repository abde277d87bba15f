/*
 * Shapes the flattened cells of a source into a single column: the result has CellCount rows and
 * one column, and the cell at position c goes to row c.
 */
namespace FlexCel.Core
{
    #region TToColToken

    /// <summary>
    /// ToColToken.
    /// </summary>
    internal sealed class TToColToken : TToRowColToken
    {
        #region Private Methods


        #endregion

        #region Constructors


        internal TToColToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }
        #endregion

        protected override object[,] CreateResult(int CellCount)
        {
            return new object[CellCount, 1];
        }

        protected override void SetResult(object[,] ArrResult, int c, object cell)
        {
            ArrResult[c, 0] = cell;
        }
    }
    #endregion
}
