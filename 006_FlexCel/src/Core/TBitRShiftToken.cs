/*
 * Right-shift operation on two integer operands, where a negative shift count shifts left instead.
 */
using FlexCel.Axml;
using FlexCel.Core;

namespace FlexCel.Core
{
    internal class TBitRShiftToken : TBaseBitOpToken
    {
        #region Constructors

        internal TBitRShiftToken(Ptg aId, TFunctionParams aFuncData) : base(aId, aFuncData) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shift counts are masked to 0..63: op1 = 2, op2 = 20 gives 20 &gt;&gt; 2 = 5, while op1 =
        /// -2, op2 = 5 gives 5 &lt;&lt; 2 = 20.
        /// </summary>
        override protected object Calc(long op1, long op2)
        {
            if (op1 < 0)
                return checked((double)(op2 << ((int)(-op1) & 0x3F)));
            return checked((double)(op2 >> ((int)op1 & 0x3F)));
        }
        #endregion
    }
}
