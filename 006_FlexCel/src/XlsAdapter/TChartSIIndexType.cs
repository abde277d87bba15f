/*
 * Values run from 0 to 3; None is 0 and so is the default.
 */
namespace FlexCel.XlsAdapter
{
    internal enum TChartSIIndexType
    {
        None = 0,
        SeriesValues = 1,
        CategoryLabels = 2,
        BubbleSizes = 3
    }
}
