using System;
using System.Data;
using System.Data.Odbc;

// The typed DataSet of the tables read from the accounting package over ODBC: a table and a typed
// row per package table, and a table adapter per SELECT. Column names are the package's.
namespace DataProviderSage.OdbcStage
{
    public class STAGINGDataSet : DataSet
    {
        public STAGINGDataSet()
        {
            DataSetName = "OdbcStage";
            Tables.AddRange(new DataTable[] { CAT_TITLE, CATEGORY, CHART_LIST, NOMINAL_LEDGER, DEPARTMENT, CURRENCY, SALES_LEDGER, PURCHASE_LEDGER });
        }

        public CAT_TITLEDataTable CAT_TITLE { get; } = new CAT_TITLEDataTable();
        public CATEGORYDataTable CATEGORY { get; } = new CATEGORYDataTable();
        public CHART_LISTDataTable CHART_LIST { get; } = new CHART_LISTDataTable();
        public NOMINAL_LEDGERDataTable NOMINAL_LEDGER { get; } = new NOMINAL_LEDGERDataTable();
        public DEPARTMENTDataTable DEPARTMENT { get; } = new DEPARTMENTDataTable();
        public CURRENCYDataTable CURRENCY { get; } = new CURRENCYDataTable();
        public SALES_LEDGERDataTable SALES_LEDGER { get; } = new SALES_LEDGERDataTable();
        public PURCHASE_LEDGERDataTable PURCHASE_LEDGER { get; } = new PURCHASE_LEDGERDataTable();
    }

    /// <summary>
    /// A typed table: its columns, its row type and the row count and indexer of a designer table.
    /// </summary>
    public abstract class StageTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        private readonly Func<DataRowBuilder, TRow> newRow;

        protected StageTable(string tableName, Func<DataRowBuilder, TRow> newRow, params (string Name, Type Type)[] columns)
        {
            TableName = tableName;
            this.newRow = newRow;
            foreach (var column in columns)
            {
                Columns.Add(column.Name, column.Type);
            }
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return newRow(builder);
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }
    }

    public class CAT_TITLEDataTable : StageTable<CAT_TITLERow>
    {
        public CAT_TITLEDataTable() : base("CAT_TITLE", b => new CAT_TITLERow(b), ("CHARTID", typeof(int)), ("CATEGORY", typeof(int)), ("TITLE", typeof(string))) { }
    }

    public class CAT_TITLERow : DataRow
    {
        internal CAT_TITLERow(DataRowBuilder builder) : base(builder) { }
        public int CHARTID { get => this.Field<int>("CHARTID"); set => this.SetField("CHARTID", value); }
        public int CATEGORY { get => this.Field<int>("CATEGORY"); set => this.SetField("CATEGORY", value); }
        public string TITLE { get => this.Field<string>("TITLE"); set => this.SetField("TITLE", value); }
    }

    public class CATEGORYDataTable : StageTable<CATEGORYRow>
    {
        public CATEGORYDataTable() : base("CATEGORY", b => new CATEGORYRow(b), ("CHARTID", typeof(int)), ("CATEGORY", typeof(int)), ("MNEMONIC", typeof(string)), ("CATLOW", typeof(string)), ("CATHIGH", typeof(string))) { }
    }

    public class CATEGORYRow : DataRow
    {
        internal CATEGORYRow(DataRowBuilder builder) : base(builder) { }
        public int CHARTID { get => this.Field<int>("CHARTID"); set => this.SetField("CHARTID", value); }
        public int CATEGORY { get => this.Field<int>("CATEGORY"); set => this.SetField("CATEGORY", value); }
        public string MNEMONIC { get => this.Field<string>("MNEMONIC"); set => this.SetField("MNEMONIC", value); }
        public string CATLOW { get => this.Field<string>("CATLOW"); set => this.SetField("CATLOW", value); }
        public string CATHIGH { get => this.Field<string>("CATHIGH"); set => this.SetField("CATHIGH", value); }
    }

    public class CHART_LISTDataTable : StageTable<CHARTLISTRow>
    {
        public CHART_LISTDataTable() : base("CHART_LIST", b => new CHARTLISTRow(b), ("SERIAL", typeof(int)), ("NAME", typeof(string))) { }
    }

    public class CHARTLISTRow : DataRow
    {
        internal CHARTLISTRow(DataRowBuilder builder) : base(builder) { }
        public int SERIAL { get => this.Field<int>("SERIAL"); set => this.SetField("SERIAL", value); }
        public string NAME { get => this.Field<string>("NAME"); set => this.SetField("NAME", value); }
    }

    public class NOMINAL_LEDGERDataTable : StageTable<NOMINAL_LEDGERRow>
    {
        public NOMINAL_LEDGERDataTable() : base("NOMINAL_LEDGER", b => new NOMINAL_LEDGERRow(b), ("Id", typeof(int)), ("Nominal Code", typeof(string)), ("Name", typeof(string)), ("Type", typeof(int)), ("Transaction Ref", typeof(string))) { }
    }

    /// <summary>
    /// A nominal ledger account: its code, name and account type.
    /// </summary>
    public class NOMINAL_LEDGERRow : DataRow
    {
        internal NOMINAL_LEDGERRow(DataRowBuilder builder) : base(builder) { }
        public string NominalCode { get => this.Field<string>("Nominal Code"); set => this.SetField("Nominal Code", value); }
        public string Name { get => this.Field<string>("Name"); set => this.SetField("Name", value); }
        public int AccountType { get => this.Field<int>("Type"); set => this.SetField("Type", value); }
    }

    public class DEPARTMENTDataTable : StageTable<DEPARTMENTRow>
    {
        public DEPARTMENTDataTable() : base("DEPARTMENT", b => new DEPARTMENTRow(b), ("SageId", typeof(int)), ("AcctNo", typeof(int)), ("Text11", typeof(string)), ("SageGroup", typeof(string)), ("GroupName", typeof(string)), ("Status", typeof(int))) { }
    }

    public class DEPARTMENTRow : DataRow
    {
        internal DEPARTMENTRow(DataRowBuilder builder) : base(builder) { }
        public string Text11 { get => this.Field<string>("Text11"); set => this.SetField("Text11", value); }
    }

    public class CURRENCYDataTable : StageTable<CURRENCYRow>
    {
        public CURRENCYDataTable() : base("CURRENCY", b => new CURRENCYRow(b), ("BASE_FLAG", typeof(int)), ("SYMBOL", typeof(string))) { }
    }

    /// <summary>
    /// A currency: BaseFlag is 1 for the base currency.
    /// </summary>
    public class CURRENCYRow : DataRow
    {
        internal CURRENCYRow(DataRowBuilder builder) : base(builder) { }
        public int BaseFlag { get => this.Field<int>("BASE_FLAG"); set => this.SetField("BASE_FLAG", value); }
        public string Symbol { get => this.Field<string>("SYMBOL"); set => this.SetField("SYMBOL", value); }
    }

    public class SALES_LEDGERDataTable : StageTable<SALES_LEDGERRow>
    {
        public SALES_LEDGERDataTable() : base("SALES_LEDGER", b => new SALES_LEDGERRow(b), ("ACCOUNT_REF", typeof(string)), ("NAME", typeof(string))) { }
    }

    public class SALES_LEDGERRow : DataRow
    {
        internal SALES_LEDGERRow(DataRowBuilder builder) : base(builder) { }
        public string JournalReference { get => this.Field<string>("ACCOUNT_REF"); set => this.SetField("ACCOUNT_REF", value); }
        public string SalesClientName { get => this.Field<string>("NAME"); set => this.SetField("NAME", value); }
    }

    public class PURCHASE_LEDGERDataTable : StageTable<PURCHASE_LEDGERRow>
    {
        public PURCHASE_LEDGERDataTable() : base("PURCHASE_LEDGER", b => new PURCHASE_LEDGERRow(b), ("ACCOUNT_REF", typeof(string)), ("NAME", typeof(string))) { }
    }

    public class PURCHASE_LEDGERRow : DataRow
    {
        internal PURCHASE_LEDGERRow(DataRowBuilder builder) : base(builder) { }
        public string JournalReference { get => this.Field<string>("ACCOUNT_REF"); set => this.SetField("ACCOUNT_REF", value); }
        public string PurchaseClientName { get => this.Field<string>("NAME"); set => this.SetField("NAME", value); }
    }

}

// The table adapters, beside OdbcStageLoader and the ledger managers that use them.
namespace DataProviderSage
{
    /// <summary>
    /// Fills a table from its SELECT on the connection set (OdbcConn); FillDataTable returns the
    /// number of rows read.
    /// </summary>
    public abstract class StageTableAdapter : System.ComponentModel.Component
    {
        private readonly string selectCommand;

        protected StageTableAdapter(string selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public OdbcConnection OdbcConn { get; set; }

        public int FillDataTable(DataTable table)
        {
            using (var adapter = new OdbcDataAdapter(selectCommand, OdbcConn))
            {
                return adapter.Fill(table);
            }
        }
    }

    public class CategoryTitleAccessor : StageTableAdapter { public CategoryTitleAccessor() : base("SELECT CHARTID, CATEGORY, TITLE FROM CAT_TITLE") { } }
    public class CategoryAccessor : StageTableAdapter { public CategoryAccessor() : base("SELECT CHARTID, CATEGORY, MNEMONIC, CATLOW, CATHIGH FROM CATEGORY") { } }
    public class ChartListAccessor : StageTableAdapter { public ChartListAccessor() : base("SELECT SERIAL, NAME FROM CHART_LIST") { } }
    public class NominalLedgerAccessor : StageTableAdapter { public NominalLedgerAccessor() : base("SELECT \"Id\", \"Nominal Code\", \"Name\", \"Type\", \"Transaction Ref\" FROM NOMINAL_LEDGER") { } }
    public class DepartmentAccessor : StageTableAdapter { public DepartmentAccessor() : base("SELECT SageId, AcctNo, Text11, SageGroup, GroupName, Status FROM DEPARTMENT") { } }
    public class CurrencyAccessor : StageTableAdapter { public CurrencyAccessor() : base("SELECT BASE_FLAG, SYMBOL FROM CURRENCY") { } }
    public class SalesLedgerAccessor : StageTableAdapter { public SalesLedgerAccessor() : base("SELECT ACCOUNT_REF, NAME FROM SALES_LEDGER") { } }
    public class PurchaseLedgerAccessor : StageTableAdapter { public PurchaseLedgerAccessor() : base("SELECT ACCOUNT_REF, NAME FROM PURCHASE_LEDGER") { } }
}
