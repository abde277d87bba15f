/*
 * Two table enums. Totals-row functions run from None (0) to Custom (9), and table kinds run from
 * Worksheet (0) to Query (2).
 */
namespace FlexCel.XlsAdapter
{
    enum TTableTotalsRowFunction
    {
        None = 0,
        Sum = 1,
        Min = 2,
        Max = 3,
        Average = 4,
        Count = 5,
        CountNums = 6,
        StdDev = 7,
        Variance = 8,
        Custom = 9,
    }

    enum TTableType
    {
        Worksheet = 0,
        Xml = 1,
        Query = 2,
    }
}
