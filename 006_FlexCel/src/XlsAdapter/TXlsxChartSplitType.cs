/*
 * Five split kinds from 0 to 4; Auto is 0 and therefore the default.
 */
namespace FlexCel.XlsAdapter
{
    enum TXlsxChartSplitType
    {
        Auto,
        Cust,
        Percent,
        Pos,
        Val
    }
}
