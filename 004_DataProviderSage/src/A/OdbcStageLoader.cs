/*
 * Loads reference tables from an ODBC source into typed tables of the OdbcStage dataset and keeps
 * them for later reads. Each Load method opens its own connection, fills one table through its
 * accessor and stores it in a protected field. The matching property therefore stays null until
 * that method has run. Every call builds a fresh dataset whose EnforceConstraints depends on an
 * XNC.J value. GetCurrencyName reads the currency table without keeping it.
 */
namespace A {
  using System.Linq;

  public class OdbcStageLoader {
    protected DataProviderSage.OdbcStage.CAT_TITLEDataTable categoryTitles;
    protected DataProviderSage.OdbcStage.CATEGORYDataTable categories;
    protected DataProviderSage.OdbcStage.CHART_LISTDataTable chartList;
    protected DataProviderSage.OdbcStage.NOMINAL_LEDGERDataTable nominalLedger;
    protected DataProviderSage.OdbcStage.DEPARTMENTDataTable departments;

    private readonly string connectionString;

    public OdbcStageLoader(string connectionString) {
      this.connectionString = connectionString;
    }

    /// <summary>
    /// Despite its name, this returns the connection string text, not a connection object.
    /// </summary>
    public string OdbcConnection => this.connectionString;
    public DataProviderSage.OdbcStage.CHART_LISTDataTable ChartList => this.chartList;
    public DataProviderSage.OdbcStage.CAT_TITLEDataTable CategoryTitles => this.categoryTitles;
    public DataProviderSage.OdbcStage.CATEGORYDataTable Categories => this.categories;
    public DataProviderSage.OdbcStage.NOMINAL_LEDGERDataTable NominalLedger => this.nominalLedger;
    public DataProviderSage.OdbcStage.DEPARTMENTDataTable Departments => this.departments;

    /// <summary>
    /// A second call replaces the stored table with one from a new dataset; the table returned
    /// earlier is left as it was.
    /// </summary>
    public void LoadCategoryTitles() {
      using (var connection = new System.Data.Odbc.OdbcConnection(this.OdbcConnection)) {
        using (var adapter = new CategoryTitleAccessor()) {
          adapter.OdbcConn = connection;
          // EnforceConstraints is true only when XNC.J(304) is non-zero. Each loader passes its
          // own argument to XNC.J.
          var dataSet = new DataProviderSage.OdbcStage() { EnforceConstraints = XNC.J(304) != 0 };
          var table = dataSet.CAT_TITLE;
          adapter.FillDataTable(table);
          this.categoryTitles = table;
        }
      }
    }

    public void LoadChartList() {
      using (var connection = new System.Data.Odbc.OdbcConnection(this.OdbcConnection)) {
        using (var adapter = new ChartListAccessor()) {
          adapter.OdbcConn = connection;
          var dataSet = new DataProviderSage.OdbcStage() { EnforceConstraints = XNC.J(308) != 0 };
          var table = dataSet.CHART_LIST;
          adapter.FillDataTable(table);
          this.chartList = table;
        }
      }
    }

    public void LoadCategories() {
      using (var connection = new System.Data.Odbc.OdbcConnection(this.OdbcConnection)) {
        using (var adapter = new CategoryAccessor()) {
          adapter.OdbcConn = connection;
          var dataSet = new DataProviderSage.OdbcStage() { EnforceConstraints = XNC.J(312) != 0 };
          var table = dataSet.CATEGORY;
          adapter.FillDataTable(table);
          this.categories = table;
        }
      }
    }

    public void LoadDepartments() {
      using (var connection = new System.Data.Odbc.OdbcConnection(this.OdbcConnection)) {
        using (var adapter = new DepartmentAccessor()) {
          adapter.OdbcConn = connection;
          var dataSet = new DataProviderSage.OdbcStage() { EnforceConstraints = XNC.J(316) != 0 };
          var table = dataSet.DEPARTMENT;
          adapter.FillDataTable(table);
          this.departments = table;
        }
      }
    }

    /// <summary>
    /// Follows the same pattern as the other loaders: a new connection, a new accessor and a new
    /// dataset per call, with only the filled table kept.
    /// </summary>
    public void LoadNominalLedger() {
      using (var connection = new System.Data.Odbc.OdbcConnection(this.OdbcConnection)) {
        using (var adapter = new NominalLedgerAccessor()) {
          adapter.OdbcConn = connection;
          var dataSet = new DataProviderSage.OdbcStage() { EnforceConstraints = XNC.J(320) != 0 };
          var table = dataSet.NOMINAL_LEDGER;
          adapter.FillDataTable(table);
          this.nominalLedger = table;
        }
      }
    }

    /// <summary>
    /// Fills the whole currency table, then takes the first row whose BaseFlag equals XNC.J(1488)
    /// and returns its Symbol column. If no row matches, it returns FNC.T(1765). The connection and
    /// accessor are disposed either way.
    /// </summary>
    public string GetCurrencyName() {
      using (var connection = new System.Data.Odbc.OdbcConnection(this.OdbcConnection)) {
        using (var adapter = new CurrencyAccessor()) {
          adapter.OdbcConn = connection;
          var dataSet = new DataProviderSage.OdbcStage() { EnforceConstraints = XNC.J(324) != 0 };
          var currencies = dataSet.CURRENCY;
          adapter.FillDataTable(currencies);
          var currency = currencies.FirstOrDefault((DataProviderSage.OdbcStage.CURRENCYRow row) => row.BaseFlag == XNC.J(1488));
          return currency != null ? currency.Symbol : FNC.T(1765);
        }
      }
    }
  }
}
