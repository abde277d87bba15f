/*
 * Holds per-category high, low, first and last points, exclusion flags for points and bars, a
 * series width and borrowed drop bar settings.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
    internal class THiLoData
    {
        internal TPointF[] Hi;
        internal TPointF[] Lo;
        internal TPointF[] First;
        internal TPointF[] Last;
        internal bool[] Exclude;
        internal bool[] ExcludeBars;

        internal double SerieWidth;
        [Borrower]
        internal TChartDropBars DropBars;

    }
}
