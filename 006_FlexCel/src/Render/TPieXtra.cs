/*
 * Stores five values given at construction, together with a cell rectangle, horizontal and
 * vertical label positions and two multipliers.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
    internal class TPieXtra
    {
        internal double r;
        internal double x0;
        internal double y0;
        internal double Alpha1;
        internal double Alpha2;
        internal TUIRectangle CellRect;
        internal THLabelPosition HPos;
        internal TVLabelPosition VPos;
        internal double XMul;
        internal double YMul;

        public TPieXtra(double ax0, double ay0, double ar, double aalpha1, double aalpha2)
        {
            x0 = ax0;
            y0 = ay0;
            r = ar;
            Alpha1 = aalpha1;
            Alpha2 = aalpha2;
        }

        /// <summary>
        /// A memberwise copy, so assigning the clone's fields leaves the original untouched.
        /// </summary>
        public TPieXtra Clone()
        {
            return (TPieXtra)MemberwiseClone();
        }
    }
}
