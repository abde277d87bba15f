/*
 * Area is 0 and therefore the default; Width is 1.
 */
namespace FlexCel.XlsAdapter
{
    enum TXlsxChartSizeRepresents
    {
        Area,
        Width
    }
}
