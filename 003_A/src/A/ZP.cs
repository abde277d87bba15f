using DataAccessDB;

namespace A
{
    /// <summary>
    /// Reads the nominal codes that have been put in a chart's categories.
    /// </summary>
    public static class ZP
    {
        public static HX Z(Chart chart)
        {
            HX data = new HX();
            foreach (ChartNominalCode code in chart.ChartNominalCodes)
            {
                data.Add(code.NominalCode, code.CategoryName);
            }
            return data;
        }
    }
}
