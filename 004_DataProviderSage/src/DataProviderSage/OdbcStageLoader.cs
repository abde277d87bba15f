/*
 * Loads staging tables over ODBC from one connection string and keeps the latest copy of each.
 * Each Refresh method opens its own connection scope, has a matching accessor fill one table of a
 * new STAGINGDataSet, and stores that table in its field, which the read-only properties expose.
 * SystemCurrencySymbol follows the same path but returns a value instead of storing the table. The
 * Refresh calls are independent and can run in any order.
 */
using System;
using System.Data.Odbc;
using System.Linq;
using Rhino.Etl.Core;
using Rhino.Etl.Core.Operations;

namespace DataProviderSage 
{
    public class OdbcStageLoader 
    {
        /// <summary>
        /// All five tables are null until the matching Refresh method has run once, so the
        /// properties return null before then.
        /// </summary>
        protected OdbcStage.CAT_TITLEDataTable _CategoryTitles;
        protected OdbcStage.CATEGORYDataTable _Categories;
        protected OdbcStage.CHART_LISTDataTable _ChartList;
        protected OdbcStage.NOMINAL_LEDGERDataTable _NomCodes;
        protected OdbcStage.DEPARTMENTDataTable _Departments;

        /// <summary>
        /// Fixed at construction. Each call builds its own OdbcConnection from it, so no connection
        /// is kept between calls.
        /// </summary>
        readonly String _OdbcConnection;

        public String OdbcConnection
        {
            get { return this._OdbcConnection; }
        }

        public DataProviderSage.OdbcStage.CHART_LISTDataTable ChartList
        {
            get { return this._ChartList; }
        }

        public DataProviderSage.OdbcStage.CAT_TITLEDataTable CategoryTitles
        {
            get { return this._CategoryTitles; }
        }

        public DataProviderSage.OdbcStage.CATEGORYDataTable Categories
        {
            get { return this._Categories; }
        }

        public DataProviderSage.OdbcStage.NOMINAL_LEDGERDataTable NomCodes
        {
            get { return this._NomCodes; }
        }

        public DataProviderSage.OdbcStage.DEPARTMENTDataTable Departments
        {
            get { return this._Departments; }
        }

        /// <summary>
        /// Nothing is checked here. An empty or invalid connection string only fails later, when a
        /// method creates or uses a connection from it.
        /// </summary>
        public OdbcStageLoader(String OdbcConnection)
        {
            this._OdbcConnection = OdbcConnection;
        }

        public void RefreshCategoryTitles() 
        {
            // The accessor and then the connection are disposed when the blocks end, while the
            // filled table outlives both.
            using (OdbcConnection Conn=new OdbcConnection(OdbcConnection))
            {
                using (CategoryTitleAccessor Adapter = new CategoryTitleAccessor { OdbcConn = Conn })
                {
                    // Constraints of the new dataset are not checked. This lets the one table be
                    // filled even when its rows would break keys or relations tied to the
                    // dataset's other, empty tables.
                    OdbcStage.STAGINGDataSet Ds = new OdbcStage.STAGINGDataSet { EnforceConstraints = false };
                    OdbcStage.CAT_TITLEDataTable Output = Ds.CAT_TITLE;
                    // If the fill throws, the field below is not reassigned and the previously
                    // loaded table stays in place.
                    Adapter.FillDataTable(Output);
                    // Replaces the reference rather than changing the old table, so a table a
                    // caller got earlier keeps its earlier rows.
                    this._CategoryTitles = Output;
                }
            }
        }

        public void RefreshChartList()
        {
            using (OdbcConnection Conn=new OdbcConnection(OdbcConnection))
            {
                using (ChartListAccessor Adapter = new ChartListAccessor { OdbcConn = Conn })
                {
                    OdbcStage.STAGINGDataSet Ds = new OdbcStage.STAGINGDataSet { EnforceConstraints = false };
                    OdbcStage.CHART_LISTDataTable Output = Ds.CHART_LIST;
                    Adapter.FillDataTable(Output);
                    this._ChartList = Output;
                }
            }
        }

        public void RefreshCategories()
        {
            using (OdbcConnection Conn=new OdbcConnection(OdbcConnection))
            {
                using (CategoryAccessor Adapter = new CategoryAccessor { OdbcConn = Conn })
                {
                    OdbcStage.STAGINGDataSet Ds = new OdbcStage.STAGINGDataSet { EnforceConstraints = false };
                    OdbcStage.CATEGORYDataTable Output = Ds.CATEGORY;
                    Adapter.FillDataTable(Output);
                    this._Categories = Output;
                }
            }
        }

        public void RefreshDepartments()
        {
            using (OdbcConnection Conn=new OdbcConnection(OdbcConnection))
            {
                using (DepartmentAccessor Adapter = new DepartmentAccessor { OdbcConn = Conn })
                {
                    OdbcStage.STAGINGDataSet Ds = new OdbcStage.STAGINGDataSet { EnforceConstraints = false };
                    OdbcStage.DEPARTMENTDataTable Output = Ds.DEPARTMENT;
                    Adapter.FillDataTable(Output);
                    this._Departments = Output;
                }
            }
        }

        public void RefreshNomCodes()
        {
            using (OdbcConnection Conn =new OdbcConnection(OdbcConnection))
            {
                using (NominalLedgerAccessor Adapter=new NominalLedgerAccessor { OdbcConn=Conn })
                {
                    OdbcStage.STAGINGDataSet Ds = new OdbcStage.STAGINGDataSet { EnforceConstraints = false };
                    OdbcStage.NOMINAL_LEDGERDataTable Output = Ds.NOMINAL_LEDGER;
                    Adapter.FillDataTable(Output);
                    this._NomCodes = Output;
                }
            }
        }

        /// <summary>
        /// Reads the currency table on every call; nothing is cached. The first row whose BaseFlag equals
        /// 1 supplies the symbol. If no row matches, "£" is returned.
        /// </summary>
        public String SystemCurrencySymbol()
        {
            // Same pattern as the Refresh methods, but the filled table is dropped after the
            // lookup and never stored.
            using (OdbcConnection Conn=new OdbcConnection(OdbcConnection))
            {
                using (CurrencyAccessor Adapter=new CurrencyAccessor { OdbcConn=Conn })
                {
                    OdbcStage.STAGINGDataSet Ds = new OdbcStage.STAGINGDataSet { EnforceConstraints = false };
                    OdbcStage.CURRENCYDataTable Output = Ds.CURRENCY;
                    Adapter.FillDataTable(Output);
                    OdbcStage.CURRENCYRow Loc = Output.FirstOrDefault(qW => qW.BaseFlag == 1);
                    return Loc == null ? "£" : Loc.Symbol;
                }
            }
        }
    }
}
