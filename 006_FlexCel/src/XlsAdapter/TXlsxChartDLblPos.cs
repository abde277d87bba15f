/*
 * Ten positions from 0 to 9; NotSpecified is 0, so an unset position reads as it.
 */
namespace FlexCel.XlsAdapter
{
    enum TXlsxChartDLblPos
    {
        NotSpecified,
        Bottom,
        BestFit,
        Center,
        InsideBase,
        InsideEnd,
        Left,
        OutsideEnd,
        Right,
        Top
    }
}
