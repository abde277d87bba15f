/*
 * NotDefined is -1, which keeps it apart from the default value 0, CustomView.
 */
namespace FlexCel.XlsAdapter
{
    internal enum TChartPrintSize
    {
        NotDefined = -1,
        CustomView = 0,
        Strecth = 1,
        KeepAspectRatio = 2,
        DefinedInChart = 3,
    }
}
