using DataAccessDB;

namespace A
{
    /// <summary>
    /// Reads the nominal codes that have been put in a chart's categories.
    /// </summary>
    public static class ChartNominalCodeReader
    {
        public static ChartCodeCategories Read(Chart chart)
        {
            ChartCodeCategories data = new ChartCodeCategories();
            foreach (ChartNominalCode code in chart.ChartNominalCodes)
            {
                data.Add(code.NominalCode, code.CategoryName);
            }
            return data;
        }
    }
}
