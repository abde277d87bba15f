using System.Data;
using System.Data.Odbc;
using DataProviderSage;
using DataProviderSage.OdbcStage;

namespace DataPipe
{
    /// <summary>
    /// Reads the package's charts over ODBC for the chart comparison: the chart list, category titles
    /// and categories as OdbcStageLoader reads them, and the chart definition, the nominal codes of each chart.
    /// </summary>
    public class NominalCodeOdbcStageLoader : OdbcStageLoader
    {
        public NominalCodeOdbcStageLoader(string odbcConnection) : base(odbcConnection)
        {
        }

        public CHART_LISTDataTable CHARTLIST => _ChartList;

        public CAT_TITLEDataTable CAT_TITLE => _CategoryTitles;

        public CATEGORYDataTable CATEGORY => _Categories;

        /// <summary>
        /// CHARTID and NOMINAL_CODE: a row for each nominal code that a chart holds.
        /// </summary>
        public DataTable CHARTDEFN { get; } = new DataTable("CHARTDEFN");

        public void Load()
        {
            RefreshChartList();
            RefreshCategoryTitles();
            RefreshCategories();
            CHARTDEFN.Clear();
            using (var adapter = new OdbcDataAdapter("SELECT CHARTID, NOMINAL_CODE FROM CHARTDEFN", OdbcConnection))
            {
                adapter.Fill(CHARTDEFN);
            }
        }
    }
}
