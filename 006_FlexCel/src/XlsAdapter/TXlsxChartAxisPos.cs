/*
 * Four positions numbered 0 to 3, in the order Left, Top, Right, Bottom.
 */
namespace FlexCel.XlsAdapter
{
    enum TXlsxChartAxisPos
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
