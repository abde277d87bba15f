/*
 * Data access layer over a SQLite database, built on a Devart LinqConnect DataContext. The
 * constructors resolve a connection, either from a string, an open IDbConnection or a named entry
 * in the application config, and pair it with a mapping source. The Table properties expose each
 * mapped entity set for LINQ queries. The remaining methods run hand-written SQL through
 * ExecuteQuery or ExecuteCommand, with {n} placeholders filled from the trailing arguments in
 * order. They cover chart layouts, sales and purchase ledger analysis, imported transactions,
 * drill-downs, budgets, consolidated journals and cashflow documents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Configuration;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System.Reflection;

namespace DataAccessDB
{
	/// <summary>
	/// Maps the context to the SQLite provider and to the database named main; the mapping source
	/// reads these attributes along with the per-entity mapping attributes.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.ProviderAttribute(typeof(global::Devart.Data.SQLite.Linq.Provider.SQLiteDataProvider))]
	[global::Devart.Data.Linq.Mapping.DatabaseAttribute(Name="main")]
	public class CoreDataModel : DataContext
	{
		/// <summary>
		/// ISO 4217 code for pound sterling, exposed as a constant; nothing in this class reads it,
		/// since the currency queries compare the BaseCurrencyCode values stored on client rows.
		/// </summary>
		public const string CBaseCurrencyCode = "GBP";

		/// <summary>
		/// Looks up the config entry named Connection; GetConnectionString is static, so it can run
		/// inside the base-constructor call before the instance exists.
		/// </summary>
		public CoreDataModel() :
				base(GetConnectionString("Connection"), mappingSource)
		{
		}
		/// <summary>
		/// The parameter shadows the static mappingSource field, so the caller's mapping is used
		/// here, together with the connection string from the Connection config entry.
		/// </summary>
		public CoreDataModel(MappingSource mappingSource) :
				base(GetConnectionString("Connection"), mappingSource)
		{
		}

		/// <summary>
		/// Resolves a named connection string from the application configuration file.
		/// </summary>
		private static string GetConnectionString(string connectionStringName)
		{
			var connectionStringSetting = ConfigurationManager.ConnectionStrings[connectionStringName];
			// A missing entry fails at construction with a message naming the key, not later at
			// the first query.
			if(connectionStringSetting == null)
			{
				throw new InvalidOperationException("Connection string \"" + connectionStringName + "\" could not be found in the configuration file.");
			}
			return connectionStringSetting.ConnectionString;
		}

		/// <summary>
		/// Takes a literal connection string and uses the shared attribute-based mapping source.
		/// </summary>
		public CoreDataModel(string connection) :
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Wraps a connection the caller supplies; this constructor does not open or configure it.
		/// </summary>
		public CoreDataModel(IDbConnection connection) :
				base(connection, mappingSource)
		{
		}
		public CoreDataModel(string connection, MappingSource mappingSource) :
				base(connection, mappingSource)
		{
		}

		public CoreDataModel(IDbConnection connection, MappingSource mappingSource) :
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Each Table property returns the context's table for one entity type via
		/// GetTable&lt;T&gt;; queries composed on it are translated to SQL, and inserts or deletes
		/// made through it are applied on SubmitChanges.
		/// </summary>
		public Devart.Data.Linq.Table<global::DataAccessDB.Category> Categories
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Category>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CategoryTitle> CategoryTitles
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CategoryTitle>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.Chart> Charts
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Chart>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ChartNominalCode> ChartNominalCodes
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ChartNominalCode>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.Client> Clients
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Client>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ClientsAddress> ClientsAddresses
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ClientsAddress>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedData> ComputedDatas
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedData>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataInterval> ComputedDataIntervals
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataInterval>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataSeries> ComputedDataSerieses
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataSeries>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataStorage> ComputedDataStorages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataStorage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.DebtorAnalysis> DebtorAnalyses
		{
			get
			{
				return this.GetTable<global::DataAccessDB.DebtorAnalysis>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.DebtorAnalysisDataStorage> DebtorAnalysisDataStorages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.DebtorAnalysisDataStorage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.DepartmentalAccountsDocument> DepartmentalAccountsDocuments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.DepartmentalAccountsDocument>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.FinancialYear> FinancialYears
		{
			get
			{
				return this.GetTable<global::DataAccessDB.FinancialYear>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.Import> Imports
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Import>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ManagementAccountsDocument> ManagementAccountsDocuments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ManagementAccountsDocument>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.NominalLedger> NominalLedgers
		{
			get
			{
				return this.GetTable<global::DataAccessDB.NominalLedger>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ReportAccount> ReportAccounts
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ReportAccount>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ReportCategory> ReportCategories
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ReportCategory>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ReportCategoryTitle> ReportCategoryTitles
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ReportCategoryTitle>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ReportChart> ReportCharts
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ReportChart>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.SalesClient> SalesClients
		{
			get
			{
				return this.GetTable<global::DataAccessDB.SalesClient>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.SalesLedgerHeader> SalesLedgerHeaders
		{
			get
			{
				return this.GetTable<global::DataAccessDB.SalesLedgerHeader>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.SalesLedgerSplit> SalesLedgerSplits
		{
			get
			{
				return this.GetTable<global::DataAccessDB.SalesLedgerSplit>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.SalesLedgerUsage> SalesLedgerUsages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.SalesLedgerUsage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.Transaction> Transactions
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Transaction>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.TransactionType> TransactionTypes
		{
			get
			{
				return this.GetTable<global::DataAccessDB.TransactionType>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.TVoaKeys> TVoaKeys
		{
			get
			{
				return this.GetTable<global::DataAccessDB.TVoaKeys>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataFinancialYear> ComputedDataFinancialYears
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataFinancialYear>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataFinancialYearStorage> ComputedDataFinancialYearStorages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataFinancialYearStorage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataFYMiniJournal> ComputedDataFYMiniJournals
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataFYMiniJournal>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.Department> Departments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Department>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.Budget> Budgets
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Budget>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetDivision> BudgetDivisions
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetDivision>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetDepartment> BudgetDepartments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetDepartment>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetFinancialYear> BudgetFinancialYears
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetFinancialYear>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetReportCategory> BudgetReportCategories
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetReportCategory>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetReportAccount> BudgetReportAccounts
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetReportAccount>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetInterval> BudgetIntervals
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetInterval>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetAccountsDocument> BudgetAccountsDocuments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetAccountsDocument>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetAnalysisDataStorage> BudgetAnalysisDataStorages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetAnalysisDataStorage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetAnalysis> BudgetAnalyses
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetAnalysis>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetAnalysisNominalCodes> BudgetAnalysisNominalCodes
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetAnalysisNominalCodes>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetAnalysisReportCategory> BudgetAnalysisReportCategories
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetAnalysisReportCategory>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetAnalysisDepartment> BudgetAnalysisDepartments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetAnalysisDepartment>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataSeriesDepartment> ComputedDataSeriesDepartments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataSeriesDepartment>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetForecastDocument> BudgetForecastDocuments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetForecastDocument>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetForecastDataSeries> BudgetForecastDataSeries
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetForecastDataSeries>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetForecastDataStorage> BudgetForecastDataStorages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetForecastDataStorage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.BudgetForecastDataInterval> BudgetForecastDataIntervals
		{
			get
			{
				return this.GetTable<global::DataAccessDB.BudgetForecastDataInterval>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.SchemaVersion> SchemaVersions
		{
			get
			{
				return this.GetTable<global::DataAccessDB.SchemaVersion>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.PurchaseLedgerHeader> PurchaseLedgerHeaders
		{
			get
			{
				return this.GetTable<global::DataAccessDB.PurchaseLedgerHeader>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.PurchaseLedgerSplit> PurchaseLedgerSplits
		{
			get
			{
				return this.GetTable<global::DataAccessDB.PurchaseLedgerSplit>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.PurchaseLedgerUsage> PurchaseLedgerUsages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.PurchaseLedgerUsage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.PurchaseClient> PurchaseClients
		{
			get
			{
				return this.GetTable<global::DataAccessDB.PurchaseClient>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CreditorAnalysisDataStorage> CreditorAnalysisDataStorages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CreditorAnalysisDataStorage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CreditorAnalysis> CreditorAnalyses
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CreditorAnalysis>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.JournalLedgerHeader> JournalLedgerHeaders
		{
			get
			{
				return this.GetTable<global::DataAccessDB.JournalLedgerHeader>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.JournalLedgerSplit> JournalLedgerSplits
		{
			get
			{
				return this.GetTable<global::DataAccessDB.JournalLedgerSplit>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.JournalLedgerUsage> JournalLedgerUsages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.JournalLedgerUsage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ClientConsolidation> ClientConsolidations
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ClientConsolidation>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.Journal> Journals
		{
			get
			{
				return this.GetTable<global::DataAccessDB.Journal>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.JournalItem> JournalItem
		{
			get
			{
				return this.GetTable<global::DataAccessDB.JournalItem>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ExchangeRateCompany> ExchangeRateCompanies
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ExchangeRateCompany>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ExchangeRateAverageItem> ExchangeRateAverageItems
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ExchangeRateAverageItem>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ExchangeRateSpotItem> ExchangeRateSpotItems
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ExchangeRateSpotItem>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataIntervalExchangeRate> ComputedDataIntervalExchangeRates
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataIntervalExchangeRate>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ComputedDataStorageSubTrialBalance> ComputedDataStorageSubTrialBalances
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ComputedDataStorageSubTrialBalance>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowActivity> CashflowActivities
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowActivity>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowCategory> CashflowCategories
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowCategory>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowChart> CashflowCharts
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowChart>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowNominalCode> CashflowNominalCodes
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowNominalCode>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowDataStorage> CashflowDataStorages
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowDataStorage>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowDocument> CashflowDocuments
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowDocument>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowDataInterval> CashflowDataIntervals
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowDataInterval>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowDataSeries> CashflowDataSeries
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowDataSeries>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowDocumentCashNominalCode> CashflowDocumentCashNominalCodes
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowDocumentCashNominalCode>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.CashflowDataStorageCash> CashflowDataStorageCashes
		{
			get
			{
				return this.GetTable<global::DataAccessDB.CashflowDataStorageCash>();
			}
		}

		public Devart.Data.Linq.Table<global::DataAccessDB.ClientCsvImportFile> ClientCsvImportFiles
		{
			get
			{
				return this.GetTable<global::DataAccessDB.ClientCsvImportFile>();
			}
		}

		/// <summary>
		/// Composable function mapping. The int? parameter is sent as a 32-bit int, and the
		/// database-side result is read back as a nullable DateTime.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.FunctionAttribute(Name="", IsComposable=true)]
		public System.Nullable<System.DateTime> TransactionsDateRange([global::Devart.Data.Linq.Mapping.ParameterAttribute(Name="clientId", DbType="int32")] System.Nullable<int> clientId)
		{
			 // Passes the currently executing method's MethodInfo so the provider can read this
			 // method's Function and Parameter attributes to build the call.
			 Devart.Data.Linq.IExecuteResult result = base.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientId);
			// A null ReturnValue becomes a DateTime? with no value. Overload resolution matters
			// here: a call with a plain int argument binds to the int overload further down,
			// because an exact int match beats the conversion to int?.
			return ((System.Nullable<System.DateTime>)(result.ReturnValue));
		}

		/// <summary>
		/// Lists category titles joined to their categories for one chart. chartType selects the
		/// table family: 0 reads CategoryTitle and Category, and any other value reads
		/// ReportCategoryTitle and ReportCategory.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ChartCategoriesResultSet0> ChartCategories(int chartId, int chartType)
		{
		   string sql;
		   
		   // Standard charts store Low and High on each category row. Rows are ordered by title
		   // category, then SortOrder, then Low.
		   if (chartType == 0)
		   { 
                sql = @"select ct.ID as CategoryTitleId, ct.Title, ct.category as CategoryId, c.FlagAssetLiability, 
                             c.Low, c.High, c.Name , c.Id as CategoryRawId, c.ExpandAccountsFlag 
                             from categoryTitle ct join category c on ct.id = c.CategoryTitleId where chartid = {0} order by  ct.Category,"
                            + " c.SortOrder, c.Low";
            }
           else
            {
                // Report categories have no stored range, so Low and High are the min and max
                // NominalCode among the category's ReportAccount rows. For example, accounts 4000,
                // 4010 and 4100 give Low 4000 and High 4100. A category with no accounts gets NULL
                // for both, because min and max over no rows are NULL.
                sql = @"select ct.ID as CategoryTitleId, ct.Title, ct.category as CategoryId, c.FlagAssetLiability, 
                            (select min(NominalCode) from ReportAccount  where reportCategoryId = c.Id) as Low , (select max(NominalCode) "
                        + @"from ReportAccount  where reportCategoryId = c.Id) as High, c.Name , 
                            c.Id as CategoryRawId, c.ExpandAccountsFlag 
                            from ReportCategoryTitle ct join ReportCategory c on ct.id = c.ReportCategoryTitleId where ReportChartid = {0} order by " 
                        + @" ct.Category, c.SortOrder";
            }
		   
		   // chartId fills the {0} placeholder. The result columns are aliased to match the
		   // property names of ChartCategoriesFloatingResultSet0's sibling type
		   // ChartCategoriesResultSet0.
		   var results = this.ExecuteQuery<DataAccessDB.ChartCategoriesResultSet0>(sql, chartId);
			return results;
		}

		//debtors invoice data
		public System.Collections.Generic.IEnumerable<DataAccessDB.DebtorsInvoiceDataResultSet> DebtorsInvoiceData(int clientId)
		{
			// Produces one row per live sales invoice of the client, with PaidAmount as the sum of
			// live usage amounts across all of its live splits. The outer joins keep invoices that
			// have no splits or no usages; in that case PaidAmount is NULL, because SUM over only
			// NULLs is NULL. The Deleted tests sit in the join conditions, so a deleted split or
			// usage just adds nothing instead of dropping the invoice. For example, usages of 50
			// and 30 on two splits of one invoice give a PaidAmount of 80.
			string sql = @"Select  h.SalesClientId, h.Id as InvoiceId, h.Date, h.GrossAmount , h.NetAmount, SUM(u.Amount) as PaidAmount , H.DueDate, t.TransactionType    
                                    from SalesLedgerHeader h left outer join SalesLedgerSplit l on  h.Id = l.SalesLedgerHeaderId  and l.Deleted = 0
                                    left outer join SalesLedgerUsage u on u.SalesLedgerSplitId  = l.Id and u.Deleted = 0
                                    join SalesClient s on   h.SalesClientId =  s.Id
                                    join TransactionType t on h.TransactionTypeId = t.Id
                                    where h.Deleted = 0 and s.ClientId={0} 
                                    group by SalesClientId, InvoiceId, h.Date, h.GrossAmount , h.NetAmount, H.DueDate, t.TransactionType";
			var results = this.ExecuteQuery<DataAccessDB.DebtorsInvoiceDataResultSet>(sql, clientId);
			return results;
		}

        //creditors invoice data
        public System.Collections.Generic.IEnumerable<DataAccessDB.CreditorsInvoiceDataResultSet> CreditorsInvoiceData(int clientId)
        {
            // Purchase-ledger mirror of DebtorsInvoiceData: the same grouping and outer-join
            // rules, keyed by PurchaseClientId, with PaidAmount summed from PurchaseLedgerUsage.
            string sql = @"Select  h.PurchaseClientId, h.Id as InvoiceId, h.Date, h.GrossAmount , h.NetAmount, SUM(u.Amount) as PaidAmount , H.DueDate, t.TransactionType    
                                    from PurchaseLedgerHeader h left outer join PurchaseLedgerSplit l on  h.Id = l.PurchaseLedgerHeaderId  and l.Deleted = 0
                                    left outer join PurchaseLedgerUsage u on u.PurchaseLedgerSplitId  = l.Id and u.Deleted = 0
                                    join PurchaseClient s on   h.PurchaseClientId =  s.Id
                                    join TransactionType t on h.TransactionTypeId = t.Id
                                    where h.Deleted = 0 and s.ClientId={0} 
                                    group by PurchaseClientId, InvoiceId, h.Date, h.GrossAmount , h.NetAmount, H.DueDate, t.TransactionType";
            var results = this.ExecuteQuery<DataAccessDB.CreditorsInvoiceDataResultSet>(sql, clientId);
            return results;
        }

        //debtors calculator
        public System.Collections.Generic.IEnumerable<DataAccessDB.CalculatorDataResultSet> DebtorsCalculatorData(int clientId, DateTime dateTo)
        {
            // Returns every live sales ledger header of the client dated on or before dateTo,
            // inclusive, with its transaction type. The inner joins drop headers whose sales
            // client or transaction type row is missing. ToList runs the query and buffers the
            // rows before returning.
            List<CalculatorDataResultSet> results = this.ExecuteQuery<DataAccessDB.CalculatorDataResultSet>(@"select h.Id as InvoiceId, h.Date , h.GrossAmount, t.TransactionType 
                from SalesLedgerHeader h  
                join SalesClient s  on  s.Id = h.SalesClientId 
                join TransactionType t on h.TransactionTypeId  = t.Id 
                 where s.ClientId = {0} and h.Date <={1} and h.Deleted=0", clientId, dateTo).ToList();


            return results;

        }

        //creditors calculator
		public System.Collections.Generic.IEnumerable<DataAccessDB.CalculatorDataResultSet> CreditorsCalculatorData(
            int clientId, 
            DateTime dateTo)
        {
		    // Purchase-side counterpart of DebtorsCalculatorData: live purchase headers for the
		    // client dated up to and including dateTo, buffered into a list.
		    string sql = @"Select  h.Id as InvoiceId, h.Date, h.GrossAmount , t.TransactionType 
                                     from PurchaseLedgerHeader h   
                                    join PurchaseClient s on   h.PurchaseClientId =  s.Id  
                            join TransactionType t on h.TransactionTypeId = t.Id  
                            where h.Deleted = 0 and s.ClientId={0} and h.date <={1} ";
        

            var results = this.ExecuteQuery<DataAccessDB.CalculatorDataResultSet>(sql, clientId, dateTo).ToList();
            return results;

        }


          //creditors payment calculator Data
        public System.Collections.Generic.IEnumerable<DataAccessDB.CalculatorPaymentDataSet> CreditorsCalculatorPaymentData(int clientId)
		{
			// Joins the purchase payment body to the group-by clause. The clause is named for
			// debtors but works for both ledgers, because it only refers to the aliases h, j, t1
			// and t2, which both bodies define.
			string sql = GetCreditorsPaymentData + GetDebtorsPaymentDataGroupBy;
			var results = this.ExecuteQuery<DataAccessDB.CalculatorPaymentDataSet>(sql, clientId).ToList();
			return results;
		}
          //creditors payment calculator Data
        private static string GetCreditorsPaymentData
        {
            get
            {
                return @"select  h.Id as InvoiceId, t1.TransactionType as InvoiceType ,h.Date as InvoiceDate,  j.id as PaymentId
                                , t2.TransactionType as PaymentType , j.Date as PaymentDate,  sum(u.Amount) as PaidAmount   
                                from PurchaseLedgerHeader h join PurchaseLedgerSplit l on  h.Id = l.PurchaseLedgerHeaderId  and  l.Deleted = 0  
                                               join PurchaseLedgerUsage u on u.PurchaseLedgerSplitId  = l.Id  and u.Deleted = 0  
                                                join PurchaseLedgerSplit k on u.PurchaseLedgerSplitCrossReference = k.SplitNumber  and k.Deleted = 0  
                                                join PurchaseLedgerHeader j on k.PurchaseLedgerHeaderId = j.Id and j.Deleted = 0  
                                                join PurchaseClient s on   h.PurchaseClientId =  s.Id join PurchaseClient st on   j.PurchaseClientId =  st.Id
                                                join TransactionType t1 on h.TransactionTypeId = t1.Id  
                                                join TransactionType t2 on j.TransactionTypeId = t2.Id  
                                                WHERE  s.ClientId = {0} and st.ClientId = {0} and h.Deleted = 0 ";
            }
        }

          //debtors payment calculator Data
        public System.Collections.Generic.IEnumerable<DataAccessDB.CalculatorPaymentDataSet> DebtorsCalculatorPaymentData(int clientId)
		{
			// Sales-ledger version of the payment pairing: one row per invoice and payment pair.
			// For example, usages of 40 and 60 on invoice 10 that point at splits of payment 20
			// give a single row with PaidAmount 100.
			string sql = GetDebtorsPaymentData + GetDebtorsPaymentDataGroupBy;
			var results = this.ExecuteQuery<DataAccessDB.CalculatorPaymentDataSet>(sql, clientId).ToList();
			return results;
		}
        
        /// <summary>
        /// Shared tail for both payment queries: grouping by invoice id, payment id, their dates
        /// and their two type names lets sum(u.Amount) total per invoice and payment pair. The
        /// leading spaces keep it apart from the body's final condition.
        /// </summary>
        private static string GetDebtorsPaymentDataGroupBy
        {
            get
            {
            return @"  group by h.Id, j.Id, h.Date, j.Date, t1.TransactionType, t2.TransactionType;";
            }
        }

        /// <summary>
        /// Sales-ledger body of the payment pairing, structurally identical to
        /// GetCreditorsPaymentData but joined through the SalesLedger tables and the SalesClient
        /// table.
        /// </summary>
        private static string GetDebtorsPaymentData
        {
            get
            {
                return @"select  h.Id as InvoiceId, t1.TransactionType as InvoiceType ,h.Date as InvoiceDate,  j.id as PaymentId
                                , t2.TransactionType as PaymentType , j.Date as PaymentDate,  sum(u.Amount) as PaidAmount   
                                from SalesLedgerHeader h join SalesLedgerSplit l on  h.Id = l.SalesLedgerHeaderId  and  l.Deleted = 0  
                                               join SalesLedgerUsage u on u.SalesLedgerSplitId  = l.Id  and u.Deleted = 0  
                                                join SalesLedgerSplit k on u.SalesLedgerSplitCrossReference = k.SplitNumber  and k.Deleted = 0  
                                                join SalesLedgerHeader j on k.SalesLedgerHeaderId = j.Id and j.Deleted = 0  
                                                join SalesClient s on   h.SalesClientId =  s.Id join SalesClient st on   j.SalesClientId =  st.Id
                                                join TransactionType t1 on h.TransactionTypeId = t1.Id  
                                                join TransactionType t2 on j.TransactionTypeId = t2.Id  
                                                WHERE  s.ClientId = {0} and st.ClientId = {0} and h.Deleted = 0 ";
            }
        }

        //debtors  invoice to pay excel report
		public System.Collections.Generic.IEnumerable<DataAccessDB.DebtorsDisplayDataResultSet> DebtorsDisplayDataSalesClient
            (int salesClientId, 
            DateTime dateTo)
        {
            // Lists live headers for a single sales client, not a whole client, dated on or before
            // dateTo, ordered by date. PaidFlag is included here, while the purchase equivalents
            // do not select it.
            string sql = @"select s.id as SalesClientId, s.SalesClientSageId, s.importId as ImportId, h.Id   as SalesHeaderId, h.Date "
                            + @", t.Id as TransactionTypeId , t.TransactionType, h.GrossAmount, h.NetAmount, h.TaxAmount,
                        h.DueDate, h.Details, h.InvoiceReference, h.PaidFlag  
                        from SalesClient s join SalesLedgerHeader h   on  s.id = h.SalesClientId  join TransactionType t on h.TransactionTypeId  = t.id  
                        where s.id = {0}   and h.date<= {1} and h.Deleted=0 
                        order by s.id, h.Date";


            var results = this.ExecuteQuery<DataAccessDB.DebtorsDisplayDataResultSet>(sql, salesClientId, dateTo).ToList();
            return results;


        }


          //creditors invoice to pay excel report
        public System.Collections.Generic.IEnumerable<DataAccessDB.CreditorsComputationDataResultSet> CreditorsComputationDataPurchaseClient
            (int purchaseClientId,
            DateTime dateTo)
        {
            // Purchase-side per-supplier listing: live headers for one purchase client up to and
            // including dateTo, ordered by date, materialised with ToList.
            string sql = @"select s.id as PurchaseClientId, s.PurchaseClientSageId, s.importId as ImportId, h.id   as PurchaseHeaderId, h.Date "
                            + @", t.Id as TransactionTypeId , t.TransactionType, h.GrossAmount, H.NetAmount, H.TaxAmount ,
                        H.DueDate, H.Details, H.InvoiceReference  
                        from PurchaseClient s join PurchaseLedgerheader h   on  s.id = h.PurchaseClientid  join TransactionType t on h.TransactionTypeId  = t.id  
                        where s.id = {0}   and h.date<= {1} and h.Deleted=0 
                        order by s.id, h.Date";


            var results = this.ExecuteQuery<DataAccessDB.CreditorsComputationDataResultSet>(sql, purchaseClientId, dateTo).ToList();
            return results;
        }


          //debtors detail at invoice header level
		public System.Collections.Generic.IEnumerable<DataAccessDB.InvoiceDetailResultSet> DebtorsInvoiceDetail
            (int invoiceHeaderId)
        {
            // Returns every split line under one sales header, with its transaction type. This
            // query applies no Deleted filter, so splits come back whatever their Deleted value.
            // The ledger-specific header-number column is aliased to LedgerHeaderNumber so that
            // both ledgers share InvoiceDetailResultSet.
            string sql = @"select s.id, t.TransactionType, s.TransactionNumber, s.NominalCode, s.Details, 
                                s.NetAmount, s.TaxAmount, s.GrossAmount , s.InvoiceReference, s.PaidFlag, s.SalesLedgerHeaderNumber as LedgerHeaderNumber
                                from SalesLedgerSplit s join TransactionType t  on s.TransactionTypeId  = t.id where 
                                SalesLedgerHeaderId = {0}";


            return this.ExecuteQuery<DataAccessDB.InvoiceDetailResultSet>(sql, invoiceHeaderId).ToList();

        }

          //creditors invoice to pay excel report
        public System.Collections.Generic.IEnumerable<DataAccessDB.CreditorsComputationDataResultSet> CreditorsComputationData
            (int clientId, 
            DateTime dateTo)
        {
            // Same columns as CreditorsComputationDataPurchaseClient, but filtered by clientId, so
            // headers of all of the client's purchase clients come back ordered by purchase client
            // and then date.
            string sql = @"select s.id as PurchaseClientId, s.PurchaseClientSageId, s.importId as ImportId, h.id   as PurchaseHeaderId, h.Date "
                            + @", t.Id as TransactionTypeId , t.TransactionType, h.GrossAmount, H.NetAmount, H.TaxAmount ,
                        H.DueDate, H.Details, H.InvoiceReference  
                        from PurchaseClient s join PurchaseLedgerHeader h   on  s.id = h.PurchaseClientid  join TransactionType t on h.TransactionTypeId  = t.id  
                        where clientId = {0}   and h.date<= {1} and h.Deleted=0 
                        order by s.id, h.Date";


            var results = this.ExecuteQuery<DataAccessDB.CreditorsComputationDataResultSet>(sql, clientId, dateTo).ToList();
            return results;

        }
        
        
          //creditor detail at invoice header level
		public System.Collections.Generic.IEnumerable<DataAccessDB.InvoiceDetailResultSet> CreditorInvoiceDetail
            (int invoiceHeaderId)
        {
            // Purchase counterpart of DebtorsInvoiceDetail; it aliases PurchaseLedgerHeaderNumber
            // to LedgerHeaderNumber to fill the shared result type.
            string sql = @"select s.id, t.TransactionType, s.TransactionNumber, s.NominalCode, s.Details, 
                                s.NetAmount, s.TaxAmount, s.GrossAmount , s.InvoiceReference, s.PaidFlag, s.PurchaseLedgerHeaderNumber  as LedgerHeaderNumber
                                from PurchaseLedgerSplit s join TransactionType t  on s.TransactionTypeId  = t.id where 
                                PurchaseLedgerHeaderId = {0}";


            return this.ExecuteQuery<DataAccessDB.InvoiceDetailResultSet>(sql, invoiceHeaderId).ToList();

        }

        

        /// <summary>
        /// First marks the import row with TransactionsDeleted = 1 and a DeletedDate from SQLite's
        /// datetime('now'), which is UTC text. Then it physically removes that import's rows from
        /// Transactions. Each ExecuteCommand sends its own statement, in that order.
        /// </summary>
        public void ImportDeleteTransactions(
            int id)
        {
            string sql1 = @"Update imports set TransactionsDeleted = 1, DeletedDate = datetime('now') where imports.Id = {0};";
            string sql4 = @"Delete from Transactions where ImportId = {0};";

            this.ExecuteCommand(sql1, id);
            this.ExecuteCommand(sql4, id);

        }

		/// <summary>
		/// Returns each distinct DepartmentId found on transactions of any import that belongs to
		/// the client, in ascending order.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.UsedDepartmentsForClientResultSet0> UsedDepartmentsForClient(int id)
		{
			string sql = @"select distinct departmentid from transactions t join imports i on t.ImportId = i.id where i.clientid = {0} order by departmentid;";
			return this.ExecuteQuery<DataAccessDB.UsedDepartmentsForClientResultSet0>(sql, id);
		}

		/// <summary>
		/// A min and max aggregate without GROUP BY always yields exactly one row. A client with no
		/// transactions therefore gets a single row whose DateMin and DateMax are NULL, not an
		/// empty list.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.TransactionsDateRangeResultSet0> TransactionsDateRange(int clientId)
		{
			string sql = @"select min(Date) as DateMin, max(Date) as DateMax from Transactions t join imports i on t.ImportId = i.Id where i.ClientId = {0};";

			var results = this.ExecuteQuery<DataAccessDB.TransactionsDateRangeResultSet0>(sql, clientId).ToList();
			return results;
		}

		/// <summary>
		/// Widens the date range to every member client linked to the consolidated client through
		/// ClientConsolidation. It has the same single-row result, with NULLs when no member has
		/// transactions.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.TransactionsDateRangeResultSet0> TransactionsDateRangeForConsolidatedClient(int consolidatedClientId)
		{
			string sql = @"select min(Date) as DateMin, max(Date) as DateMax from Transactions t join imports i on t.ImportId = i.Id join ClientConsolidation cc on i.ClientId = cc.ClientId where cc.ConsolidatedClientId = {0};";

			var results = this.ExecuteQuery<DataAccessDB.TransactionsDateRangeResultSet0>(sql, consolidatedClientId).ToList();
			return results;
		}

        /// <summary>
        /// Highest TransactionNumber across all member clients of a consolidated client. The
        /// aggregate gives one row, so SingleOrDefault returns that value, or null when no
        /// transactions exist.
        /// </summary>
        public System.Nullable<int> TransactionMaxForConsolidatedClient(int consolidatedClientId)
        {
            string sql = @"select max(TransactionNumber) from Transactions t join Imports i on t.ImportId = i.Id " 
                + @" join ClientConsolidation cc on i.ClientId = cc.ClientId where cc.ConsolidatedClientId = {0};";
            return this.ExecuteQuery<Nullable<int>>(sql, consolidatedClientId).SingleOrDefault();
        }


		/// <summary>
		/// Highest TransactionNumber across the client's imports. For example, numbers 1 to 57 give
		/// 57, and a client without transactions gives null.
		/// </summary>
		public System.Nullable<int> TransactionMax(int clientId)
		{
			string sql = @"select max(TransactionNumber) from Transactions t join imports i on t.ImportId = i.Id where i.ClientId = {0};";
			return this.ExecuteQuery<System.Nullable<int>>(sql, clientId).SingleOrDefault<int?>();
		}

		/// <summary>
		/// Lists the nominal accounts of a chart with their category and name. chartType 0 reads
		/// ChartNominalCodes directly by chartId.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ChartAccountsResultSet0> ChartAccounts(int chartId, int chartType)
		{
            string sql;
            if (chartType == 0)
	        {
    		    sql =  @"select nominalCode, categoryId, NominalCodeName from ChartNominalCodes where chartId = {0};";
	        }
            else
	        {
                // For report charts, the chart filter is applied on ReportCategoryTitle, reached
                // from each account through its ReportCategory.
                sql = @"select ra.nominalCode as nominalCode, ra.ReportcategoryId as CategoryId ,
                                    ra.NominalCodeName as NominalCodeName
                             from   ReportAccount  as   ra
                             join 
                             ReportCategory as rc
                             on
                             rc.Id = ra.ReportCategoryId
                            join
                            ReportCategoryTitle as rt
                            on
                            rt.Id = rc.ReportCategoryTitleId
                            where rt.ReportChartId = {0};";
    	    }
            return this.ExecuteQuery<DataAccessDB.ChartAccountsResultSet0>(sql, chartId);
		}

		/// <summary>
		/// Pairs categories of the same chart that cover the same nominal range. Both derived
		/// tables, A and B, hold categories flagged FlagAssetLiability = 1 whose title category is
		/// 6 or 7. They are joined on equal Low and High, and A is limited to 6 and B to 7.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ChartCategoriesFloatingResultSet0> ChartCategoriesFloating(int chartId, int chartType)
		{
            string sql;
		    if (chartType == 0)
	        {
                // Worked case: a category under title category 6 with range 1200 to 1299 and a
                // category under title category 7 with the same range produce one row that holds
                // both names and ids. If the ranges differ at all, no row is produced. The {0}
                // placeholder appears twice and both uses take chartId.
                sql = @"select A.CategoryTitleId as LeftId , A.Title as LeftTitle, 
                                       A.CategoryId as LeftCategoryId, A.Low as Low, A.High as High, A.Name as LeftName , 
	                                   A.CategoryRawId as LeftCategoryRawId,  
	                                   B.CategoryTitleId as RightId , B.Title as RightTitle, 
                                       B.CategoryId as RightCategoryId, B.Name as RightName , 
	                                   B.CategoryRawId as RightCategoryRawId
                                 from (select ct.ID as CategoryTitleId, ct.Title, ct.category as CategoryId, c.FlagAssetLiability, c.Low, c.High, c.Name , c.Id as CategoryRawId
       
                                 from categoryTitle ct join category c on ct.id = c.CategoryTitleId where chartid =  {0} and 
                                c.FlagAssetLiability=1  and (ct.category =6 or ct.category=7))
                                as 
                                A join (select ct.ID as CategoryTitleId, ct.Title, ct.category as CategoryId, c.FlagAssetLiability, c.Low, c.High, c.Name , c.Id as CategoryRawId
                                from categoryTitle ct join category c on ct.id = c.CategoryTitleId where chartid =  {0} and 
                                c.FlagAssetLiability=1  and (ct.category =6 or ct.category=7)) as 
                                B on A.Low = B.Low and A.High=B.High 
                                where A.CategoryId = 6  and B.CategoryId = 7";

	        }
            else
	        {
                // Report-chart variant of the same self-join. It reads the Low and High columns
                // stored on ReportCategory, not ranges derived from ReportAccount as
                // ChartCategories does.
                sql = @"
                            select A.CategoryTitleId as LeftId , A.Title as LeftTitle, 
                                   A.CategoryId as LeftCategoryId, A.Low as Low, A.High as High, A.Name as LeftName , 
	                               A.CategoryRawId as LeftCategoryRawId,  
	                               B.CategoryTitleId as RightId , B.Title as RightTitle, 
                                   B.CategoryId as RightCategoryId, B.Name as RightName , 
	                               B.CategoryRawId as RightCategoryRawId
                            from 

                            (select ct.ID as CategoryTitleId, ct.Title, ct.category as CategoryId, c.FlagAssetLiability, c.Low, c.High, c.Name , c.Id as CategoryRawId
                            from ReportCategoryTitle ct join ReportCategory c on ct.id = c.ReportCategoryTitleId where Reportchartid =  {0} and 
                            c.FlagAssetLiability=1  and (ct.category =6 or ct.category=7))
                             as 

                             A join (select ct.ID as CategoryTitleId, ct.Title, ct.category as CategoryId, c.FlagAssetLiability, c.Low, c.High, c.Name , c.Id as CategoryRawId
                            from ReportCategoryTitle ct join ReportCategory c on ct.id = c.ReportCategoryTitleId where Reportchartid =  {0} and 
                            c.FlagAssetLiability=1  and (ct.category =6 or ct.category=7)) as 
                             B on A.Low = B.Low and A.High=B.High 
                            where A.CategoryId = 6  and B.CategoryId = 7 ";

	        }
		   // The query runs with chartId as the only argument.
		   var results = this.ExecuteQuery<DataAccessDB.ChartCategoriesFloatingResultSet0>(sql, chartId);
			return results;
		}

		/// <summary>
		/// Lists the transactions of one import. Narrative comes from the client's own
		/// NominalLedger entry for the code; the left join keeps transactions without a ledger
		/// entry, which get a NULL Narrative. Debit and Credit are both filled from the same Amount
		/// value.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ImportDataResultSet0> ImportData(int importId)
		{
			string sql = @"select Date, t.NominalCode,n.name as Narrative,  Description,  Amount as  Debit, Amount as  Credit, TransactionNumber, t.DepartmentId, t.Id 
                                                            from Transactions t join imports i  on  (t.importid = i.id)    
                                                            left outer join nominalLedger n  on (t.nominalcode = n.nominalCode and n.ClientId = i.clientId)   
                                                            where importId={0};";
			return this.ExecuteQuery<DataAccessDB.ImportDataResultSet0>(sql, importId);
		}

		/// <summary>
		/// Deletes the client's SalesClient rows by ClientId with one command. Whether dependent
		/// ledger rows go too depends on the schema, not on this statement.
		/// </summary>
		public void SalesLedgerDelete(
			int clientId)
		{
			string sql = @"Delete from SalesClient where ClientId={0}";
			this.ExecuteCommand(sql, clientId);
		}

		/// <summary>
		/// Deletes the client's PurchaseClient rows by ClientId, mirroring SalesLedgerDelete.
		/// </summary>
		public void PurchaseLedgerDelete(
			int clientId)
		{
			string sql = @"Delete from PurchaseClient where ClientId={0}";
			this.ExecuteCommand(sql, clientId);
		}

		/// <summary>
		/// Argument order matters: {0} is clientId, {1} chartId, {2} from and {3} to. The inner
		/// query sums live transactions per nominal code within the inclusive date range, keeping
		/// only codes mapped in the chart's ChartNominalCodes whose CategoryTitleCategory is at
		/// most 4. The outer query adds those sums per category title. For example, 100 on 4000 and
		/// 50 on 4010 under the same title give a Balance of 150. Codes with no mapping in that
		/// chart drop out through the inner join.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ProfitLossPreviousYearResultSet0> ProfitLossPreviousYear(int clientId, int chartId, System.DateTime from, System.DateTime to)
		{
			string sql = @"select CategoryTitleCategory as SageCategoryId, CategoryTitleTitle, sum(Amount) as Balance  from 
                    (
                    select t.NominalCode,cn.NominalCodeName, categoryName, CategoryTitleTitle, CategoryTitleCategory,Sum(Amount) as Amount
                    from imports i join transactions  t on ( i.id=t.importid)  
                    join ChartNominalCodes cn on (t.nominalcode = cn.nominalcode and cn.chartid = {1})
                    where  t.Date>= {2} and t.date<={3}  and i.clientId={0} and 
                    t.deleted=0 
                    and CategoryTitleCategory<=4
                    group by t.NominalCode,cn.NominalCodeName, categoryName, CategoryTitleTitle, CategoryTitleCategory,cn.FlagAssetLiability
                    order by t.NominalCode)
                    group by CategoryTitleTitle, CategoryTitleCategory";

            return this.ExecuteQuery<DataAccessDB.ProfitLossPreviousYearResultSet0>(sql, clientId, chartId, from, to);
		}

		/// <summary>
		/// Sums live transaction amounts per nominal code for the client over the inclusive date
		/// range, ordered by code. clientId fills {0} both in the ledger join and in the filter.
		/// Codes without a NominalLedger row still appear, with a NULL narrative.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.TrialBalanceResultSet0> TrialBalance(int clientId, System.DateTime from, System.DateTime to)
		{
			string sql = @"select t.NominalCode as NominalCode,n.Name as NominalCodeNarrative, Sum(Amount) as Amount
                            from imports i join transactions  t on ( i.id=t.importid )  
                            left outer join  nominalLedger  n on (n.NominalCode =  t.NominalCode
                            and n.ClientId = {0}) 
                            where  t.Date>= {1}  and t.date<= {2}   and i.clientId= {0} and t.deleted=0 
                            group by t.NominalCode, n.Name
                            order by t.NominalCode;";

			return this.ExecuteQuery<DataAccessDB.TrialBalanceResultSet0>(sql, clientId, from, to);
		}


		//data drilling
		//  single nominalcode
        public System.Collections.Generic.IEnumerable<DataDrillNominalCodeTransactionsInfo> DataDrillNominalCode(int clientId,
            string nomCodeLow, System.DateTime from, System.DateTime to)
        {
            // Transactions of one nominal code in the range, with the client's abbreviation and
            // base currency. The constant IntervalId 0 and Posted 1 give these rows the same shape
            // as the consolidated-journal drills, which fill Posted from the journal.
            string sql = @"select cl.Abbreviation, trtype.TransactionType, NominalCode, Date,  Description,  Amount, TransactionNumber,t.DepartmentId, t.Id, cl.BaseCurrencyCode, 
                cl.Id as ClientId, 0 as IntervalId, 1 as Posted
                            from  (Transactions t join  imports i on t.importId = i.id)  join TransactionType trtype on
                            t.TransactionTypeId = trtype.id join Clients cl on cl.Id = i.ClientId
                            where
                            i.ClientId = {0} and
                            t.NominalCode = {1} and t.date >= {2} and t.date <= {3}
                            and t.Deleted = 0;";

            return this.ExecuteQuery<DataDrillNominalCodeTransactionsInfo>(sql, clientId, nomCodeLow, from, to);

        }

        // balance sheet sum drill from single nominalcode
		public System.Collections.Generic.IEnumerable<DataDrillBalanceSheetNominalCodesSumResultSet0> DataDrillBalanceSheetNominalCodeSum
            (int compdataId,
            string nomCodeLow,
            System.DateTime to)
        {
            // Note the placeholder order: {1} is the nominal code and {2} the end date. The query
            // sums MonetaryValueBalanceSheet over all intervals ending on or before that date,
            // following the path from computed data to series to interval to storage. It only uses
            // the series with DataSeriesOrdinate 0.
            string sql = @"select sum(MonetaryValueBalanceSheet) as SumAmount, NominalCode, AccountName  from computeddata c join computeddataseries s on c.Id = s.Computeddataid join computeddataintervals iv on 
                            s.id = iv.computeddataseriesid  join computeddatastorage cds on iv.id = cds.intervalid 
                            where c.id ={0}  and iv.DateTo <={2} and cds.NominalCode = {1} and s.DataSeriesOrdinate = 0
                           group by NominalCode, AccountName ";

            return this.ExecuteQuery<DataDrillBalanceSheetNominalCodesSumResultSet0>(sql, compdataId, nomCodeLow, to);

        }

        // balance sheet transactions drill from single nominalcode
		public System.Collections.Generic.IEnumerable<DataDrillBalanceSheetNominalCodeResultSet> DataDrillBalanceSheetNominalCode
            (int compdataId, 
            string nomCodeLow, 
            System.DateTime to)
		{

              // Same filters as DataDrillBalanceSheetNominalCodeSum, but grouped per interval
              // DateTo as well, so one row comes back per period, newest first. Balance is
              // returned as 0 by the query itself.
              string sql = @"select sum(MonetaryValueBalanceSheet) as Amount, NominalCode, AccountName, iv.DateTo, 0 as Balance   from computeddata c join computeddataseries s on c.Id = s.Computeddataid join computeddataintervals iv on 
                            s.id = iv.computeddataseriesid  join computeddatastorage cds on iv.id = cds.intervalid 
                            where c.id ={0}  and iv.DateTo <={2} and cds.NominalCode = {1} and s.DataSeriesOrdinate = 0
                            group by NominalCode, AccountName, iv.DateTo
                            order by iv.DateTo DESC";

            return this.ExecuteQuery<DataDrillBalanceSheetNominalCodeResultSet>(sql, compdataId, nomCodeLow, to);
		
		}

        // balance sheet transactions drill  from group
		public System.Collections.Generic.IEnumerable<DataDrillBalanceSheetNominalCodesSumResultSet0> DataDrillBalanceSheetNominalCodesSum
            (int dataId,
            string nomCodeLow, 
            string nomCodeHigh, 
            System.DateTime to)
        {
            // Range form of the balance-sheet sum. Codes from {1} to {2} inclusive, with {3} as
            // the end date, give one summed row per nominal code, ordered by code.
            string sql = @"select sum(MonetaryValueBalanceSheet) as SumAmount, NominalCode, AccountName  from computeddata c join computeddataseries s on c.Id = s.Computeddataid join computeddataintervals iv on 
                    s.id = iv.computeddataseriesid  join computeddatastorage cds on iv.id = cds.intervalid 
                    where c.id = {0}  and iv.DateTo <={3} and (cds.NominalCode >= {1} and cds.NominalCode<={2}) and s.DataSeriesOrdinate = 0
                    group by NominalCode, AccountName
                    order by NominalCode;";

            return this.ExecuteQuery<DataDrillBalanceSheetNominalCodesSumResultSet0>(sql, dataId, nomCodeLow, nomCodeHigh, to);
        }

		/// <summary>
		/// Range form of DataDrillNominalCode. Placeholders are {0} client, {1} and {2} the
		/// inclusive code bounds, and {3} and {4} the inclusive dates.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataDrillNominalCodeTransactionsInfo> DataDrillNominalCodes(int clientId, string nomCodeLow, string nomCodeHigh, System.DateTime from, System.DateTime to)
        {
            string sql = @"select cl.Abbreviation, trtype.TransactionType, NominalCode, Date,  Description,  Amount, TransactionNumber, t.DepartmentId, t.Id, cl.BaseCurrencyCode, 
                         cl.Id as ClientId, 0 as IntervalId, 1 as Posted
                    from (Transactions t join  imports i on t.importId = i.id )  join  TransactionType trtype on 
                    t.TransactionTypeId = trtype.id join Clients cl on cl.Id = i.ClientId
                    where 
                    i.ClientId={0} and 
                    (t.NominalCode>={1}  and  t.NominalCode<={2})  and t.date>={3} and t.date<={4}
                    and t.Deleted=0; ";

            return this.ExecuteQuery<DataDrillNominalCodeTransactionsInfo>(sql, clientId, nomCodeLow, nomCodeHigh, from, to);
        }

        /// <summary>
        /// The code list is written into the SQL text through GetInList, not passed as an argument.
        /// For that reason the dates here are {1} and {2}, and only clientId, from and to are
        /// passed to ExecuteQuery.
        /// </summary>
        public IEnumerable<DataDrillNominalCodeTransactionsInfo> DataDrillNominalCodesEnumerableSet(
            int clientId, 
            IEnumerable<string> nominalCodes,
            DateTime from, 
            DateTime to)
        {
            var sql = @"select cl.Abbreviation, trtype.TransactionType, NominalCode, Date,  Description,  Amount, TransactionNumber, t.DepartmentId, t.Id, cl.BaseCurrencyCode, 
                         cl.Id as ClientId, 0 as IntervalId, 1 as Posted
                    from (Transactions t join  imports i on t.importId = i.id )  join  TransactionType trtype on 
                    t.TransactionTypeId = trtype.id join Clients cl on cl.Id = i.ClientId
                    where 
                    i.ClientId={0} and 
                    (t.NominalCode IN ( " + GetInList(nominalCodes) + " ))  and (t.date>={1} and t.date<={2})" + @"
                    and t.Deleted=0; ";

            return this.ExecuteQuery<DataDrillNominalCodeTransactionsInfo>(sql, clientId, from, to);
        }

        /// <summary>
        /// Builds a comma-separated list of quoted literals. Each code is wrapped in single quotes
        /// with any embedded single quote doubled, so 4000 and 40'1 become '4000','40''1'. A code
        /// whose upper-case form contains DELETE or DROP throws a plain Exception before any text
        /// is built. A null code throws a NullReferenceException from ToUpper, and a null sequence
        /// throws an ArgumentNullException from ToArray.
        /// </summary>
        public static string GetInList(IEnumerable<string> nominalCodes)
        {
            // An array is reused as is; any other sequence is enumerated once into an array, so
            // the keyword check and the join do not enumerate it twice.
            var codes = nominalCodes as string[] ?? nominalCodes.ToArray();
            if (codes.Any(code => code.ToUpper().Contains("DELETE") || code.ToUpper().Contains("DROP")))
            {
                throw new Exception("The nominal codes may contain restricted keywords.");
            }
            return string.Join(",", codes.Select(p => "'" + p.Replace("'", "''") + "'"));
        }

		/// <summary>
		/// Same report-chart account listing as the chartType branch of ChartAccounts, with each
		/// ReportAccount's own Id added as AccountId.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ReportChartAccountsResultSet> ReportChartAccounts(int chartId)
		{
			string sql = @"select ra.nominalCode as nominalCode, ra.ReportcategoryId as CategoryId ,
                                    ra.NominalCodeName as NominalCodeName,
                                    ra.Id as AccountId 
                             from   ReportAccount  as   ra
                             join 
                             ReportCategory as rc
                             on
                             rc.Id = ra.ReportCategoryId
                            join
                            ReportCategoryTitle as rt
                            on
                            rt.Id = rc.ReportCategoryTitleId
                            where rt.ReportChartId = {0};";

            return this.ExecuteQuery<DataAccessDB.ReportChartAccountsResultSet>(sql, chartId);
		}
		
		/// <summary>
		/// Totals BudgetedAmount for one budget interval, per report category and per department
		/// SageId, along with the category name and its title's Category value. Budget rows whose
		/// department has no Department row drop out through the inner joins.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetSumResultSet> BudgetSummarizationForInterval(int budgetIntervalId)
		{
			string sql = @"select sum(BudgetedAmount) as BudgetedAmount , ReportCategoryId, rc.Name as CategoryName, rt.Category as CategoryMain,dep.SageId  as SageDepartmentId
                                from BudgetInterval i join BudgetReportCategory  brc  on i.id=brc.BudgetIntervalId
                                join BudgetDepartment bd on  brc.BudgetDepartmentId = bd.Id
                                join Department dep on bd.DepartmentId = dep.Id 
                                join ReportCategory rc on brc.ReportCategoryId = rc.Id 
                                join ReportCategoryTitle rt on rc.ReportCategoryTitleId = rt.Id 
                                where i.id={0}
                                group by ReportCategoryId, rc.Name, rt.Category, dep.SageId";

			return this.ExecuteQuery<BudgetSumResultSet>(sql, budgetIntervalId);
		}


		/// <summary>
		/// Adds up every interval of the budget year whose Ordinate is at most the given value. For
		/// example, passing 3 sums intervals with Ordinate 3 or lower, which gives a running total
		/// up to that interval, per category and department.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetSumResultSet> BudgetSummarizationForFinancialYear(int budgetFinancialYearId, int ordinate)
		{
			string sql = @"select sum(BudgetedAmount) as BudgetedAmount , ReportCategoryId, rc.Name as CategoryName, rt.Category as CategoryMain, dep.SageId as SageDepartmentId 
                                from BudgetFinancialYear b join BudgetInterval i on b.id = i.BudgetFinancialYearId
                                join BudgetReportCategory  brc  on i.id=brc.BudgetIntervalId
                                join BudgetDepartment bd on  brc.BudgetDepartmentId = bd.Id
                                join Department dep on bd.DepartmentId = dep.Id  
                                join ReportCategory rc on brc.ReportCategoryId = rc.Id 
                                join ReportCategoryTitle rt on rc.ReportCategoryTitleId = rt.Id 
                                where b.id={0} and i.Ordinate<={1}
                                group by ReportCategoryId, rc.Name, rt.Category, dep.SageId";

            return this.ExecuteQuery<BudgetSumResultSet>(sql, budgetFinancialYearId, ordinate);
        }

		/// <summary>
		/// Returns the raw DepartmentId, NominalCode and MonetaryValue rows of one computed data
		/// set, ordered by code. Intervals flagged PreIntervalFlag are excluded, and rows are
		/// neither summed nor limited to one series.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetActualsManagementAccountSet> ManagementAccountActuals(int computedDataId)
		{
            string sql = @" select DepartmentId, NominalCode, MonetaryValue  from
                                 ComputedData cd join ComputedDataSeries cds on cds.ComputedDataId =cd.Id
                                 join ComputedDataIntervals cdi on cdi.ComputedDataSeriesId = cds.Id and cdi.PreIntervalFlag=0
                                 join ComputedDataStorage  cdstor on cdstor.IntervalId = cdi.Id
                                 where cd.Id={0}
                                 order by NominalCode";

            return this.ExecuteQuery<BudgetActualsManagementAccountSet>(sql, computedDataId);
        }

		/// <summary>
		/// Reads the category and nominal code layout stored with a budget accounts document, one
		/// row per stored nominal code.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetAnalysisStoredChart> BudgetStoredChart(int budgetAccountsDocumentId)
		{
            string sql = @"select ReportCategoryId, NominalCode, NominalCodeName 
                                 from BudgetAnalysisReportCategory bar join BudgetAnalysisNominalCodes ban on ban.BudgetAnalysisReportCategoryId = bar.Id
                                 where bar.BudgetAccountsDocumentId  = {0}";

            return this.ExecuteQuery<BudgetAnalysisStoredChart>(sql, budgetAccountsDocumentId);
        }

		/// <summary>
		/// Lists the departments of a budget with their inclusion flag and optional division. The
		/// left join keeps departments that have no division; their division name and description
		/// come back NULL. Rows are ordered by SageId.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetDepartmentReport> BudgetDepartmentsForReport(int budgetId)
		{
            string sql = @"select  d.SageId, d.SageReferenceId, d.Name as DepartmentName,Included, bdi.Name as DivisionName, bdi.Description as DivisionDescription, DivisionId, DepartmentId  
                                 from Budget b join BudgetDepartment bd on (b.id =  bd.BudgetId)
                                               join department d on (d.Id = bd.departmentId)
                                               left outer join BudgetDivision bdi on (bdi.Id = bd.DivisionId)
                                               where  b.Id={0}
                                               order by SageId";

            return this.ExecuteQuery<BudgetDepartmentReport>(sql, budgetId);
        }

        /// <summary>
        /// Returns the budget header together with its report chart's name and its IsPandLOnly
        /// flag. A budget whose ReportChartId matches no chart yields no row.
        /// </summary>
        public System.Collections.Generic.IEnumerable<BudgetReport> BudgetForReport(int budgetId)
		{
            string sql = @"select b.Id as BudgetId , b.Name as BudgetName, b.Description as BudgetDescription, b.CreatedDate, 
                         ReportChartId, r.Name as ChartName, r.IsPandLOnly 
                         from Budget b join ReportChart r on b.ReportChartId = r.Id  
                         where b.Id = {0}";

            return this.ExecuteQuery<BudgetReport>(sql, budgetId);
        }

		/// <summary>
		/// Removes all budgeted category amounts held for one budget department and returns the
		/// number of rows affected, as reported by ExecuteCommand.
		/// </summary>
		public int BudgetRemoveDataForUnusedDepartment(int budgetDepartmentId)
		{
			string sql = @"Delete from BudgetReportCategory where BudgetDepartmentId={0}";
			return this.ExecuteCommand(sql, budgetDepartmentId);
		}

		/// <summary>
		/// Lists the client's budgets of BudgetType 1. The correlated subqueries count included
		/// departments, those with included = 1, and all divisions for each budget, so a budget
		/// with none gets 0, not NULL.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetSelector> BudgetGetClientBudgets(int clientId)
		{
            string sql = @"select Id, Name , (select count(*) from BudgetDepartment  where budgetId = budget.id and included = 1 ) as CountDepartments,  
                                (select count(*) from BudgetDivision where budgetId = budget.id ) as CountDivisions
                                from Budget  where ClientId = {0} and BudgetType = 1";

            return this.ExecuteQuery<BudgetSelector>(sql, clientId);

        }

		/// <summary>
		/// Per-interval, per-category totals for one budget department within one budget financial
		/// year. {0} is the department and {1} the year.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetSumResultSetForBudgetDepartmentId> BudgetSummarizationForDepartment(int budgetDepartmentId, int budgetFinancialYearId)
		{
            string sql = @"select sum(BudgetedAmount) as BudgetedAmount , ReportCategoryId, rc.Name as CategoryName, rt.Category as CategoryMain,i.id as IntervalId
                                from BudgetInterval i join BudgetReportCategory  brc  on i.id=brc.BudgetIntervalId
                                join BudgetFinancialYear bfy on i.BudgetFinancialYearId = bfy.id
                                join BudgetDepartment bd on  brc.BudgetDepartmentId = bd.Id
                                join ReportCategory rc on brc.ReportCategoryId = rc.Id 
                                join ReportCategoryTitle rt on rc.ReportCategoryTitleId = rt.Id 
                                where bd.id={0} and bfy.id = {1}
                                group by i.Id, ReportCategoryId, rc.Name, rt.Category";

            return
                this.ExecuteQuery<BudgetSumResultSetForBudgetDepartmentId>(sql, budgetDepartmentId,
                    budgetFinancialYearId);
        }

		/// <summary>
		/// Division version: it sums across every department assigned to the division through
		/// BudgetDepartment.DivisionId, still per interval and category for the given year.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetSumResultSetForBudgetDepartmentId> BudgetSummarizationForDivision(int budgetDivisionId, int budgetFinancialYearId)
		{
			string sql = @"select sum(BudgetedAmount) as BudgetedAmount , ReportCategoryId, rc.Name as CategoryName, rt.Category as CategoryMain,i.id as IntervalId
                                from BudgetInterval i join BudgetReportCategory  brc  on i.id=brc.BudgetIntervalId
                                join BudgetFinancialYear bfy on i.BudgetFinancialYearId = bfy.id
                                join BudgetDepartment bd on  brc.BudgetDepartmentId = bd.Id
                                join BudgetDivision bdi on bd.DivisionId = bdi.Id
                                join ReportCategory rc on brc.ReportCategoryId = rc.Id 
                                join ReportCategoryTitle rt on rc.ReportCategoryTitleId = rt.Id 
                                where bdi.id={0} and bfy.id = {1}
                                group by i.Id, ReportCategoryId, rc.Name, rt.Category";

            return this.ExecuteQuery<BudgetSumResultSetForBudgetDepartmentId>(sql, budgetDivisionId, budgetFinancialYearId);
		}

		/// <summary>
		/// Company version: it has no department or division join, so every department's amounts
		/// for the year are added into each interval and category total.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetSumResultSetForBudgetDepartmentId> BudgetSummarizationForCompany(int budgetFinancialYearId)
		{
			string sql = @"select sum(BudgetedAmount) as BudgetedAmount , ReportCategoryId, rc.Name as CategoryName, rt.Category as CategoryMain,i.id as IntervalId
                                from BudgetInterval i join BudgetReportCategory  brc  on i.id=brc.BudgetIntervalId
                                join BudgetFinancialYear bfy on i.BudgetFinancialYearId = bfy.id
                                join ReportCategory rc on brc.ReportCategoryId = rc.Id 
                                join ReportCategoryTitle rt on rc.ReportCategoryTitleId = rt.Id 
                                where bfy.id = {0}
                                group by i.Id, ReportCategoryId, rc.Name, rt.Category";

            return this.ExecuteQuery<BudgetSumResultSetForBudgetDepartmentId>(sql, budgetFinancialYearId);
        }

		/// <summary>
		/// Returns unaggregated budget lines for the whole budget, with the department SageId and
		/// interval dates. An interval qualifies only when it lies entirely within the range, so
		/// one that starts before dateFrom is left out even if it ends inside the range.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BudgetDataDrillData> BudgetDataDrillForBudgetForecast(int budgetId, System.DateTime dateFrom, System.DateTime dateTo)
		{
            string sql = @"select BudgetedAmount , ReportCategoryId, rc.Name as CategoryName, rt.Category as CategoryMain
                                ,i.id as IntervalId, dep.SageId as DepartmentSageId, i.DateFrom, i.DateTo
                                from BudgetInterval i join BudgetReportCategory  brc  on i.id=brc.BudgetIntervalId
                                join BudgetFinancialYear bfy on i.BudgetFinancialYearId = bfy.id
                                join Budget bg on bfy.BudgetId = bg.Id
                                join BudgetDepartment bd on  brc.BudgetDepartmentId = bd.Id
                                join Department dep on bd.DepartmentId = dep.Id
                                join ReportCategory rc on brc.ReportCategoryId = rc.Id 
                                join ReportCategoryTitle rt on rc.ReportCategoryTitleId = rt.Id
                                where bg.id={0} and i.DateFrom >= {1}                                 
                                and i.DateTo<={2} ";

            return this.ExecuteQuery<BudgetDataDrillData>(sql, budgetId, dateFrom, dateTo);
        }

		/// <summary>
		/// Lists every journal item of the client's journals, posted or not, with the journal's
		/// date and Posted flag, in ascending date order.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ConsolidatedTransaction> GetConsolidatedTransactions(int clientId)
		{
            string sql = @"SELECT j.ClientId, t.Id, t.NominalCode, t.Description, t.Amount, j.JournalDate AS Date, j.Posted
                         FROM Journal j 
                         JOIN JournalItem t ON t.JournalId = j.Id
                         WHERE j.ClientId = {0}
                         ORDER BY j.JournalDate ASC";

			var results = this.ExecuteQuery<ConsolidatedTransaction>(sql, clientId);

		    return results;
		}

        //consolidated transactions drill from a single nominal code
		public System.Collections.Generic.IEnumerable<DataDrillNominalCodeTransactionsInfo> DataDrillNominalCodeConsolidatedJournal
            (int clientId, 
            string nomCode, 
            System.DateTime from, 
            System.DateTime to)
        {

            // Drills one nominal code through the consolidated journals over the inclusive
            // journal-date range, posted and unposted. TransactionType is the literal Consolidated
            // Journal, the item id doubles as TransactionNumber and DepartmentId is 0, which fits
            // the shape of the ledger drill results.
            string sql = @"select cl.Abbreviation, 'Consolidated Journal' AS TransactionType, t.NominalCode,j.JournalDate AS Date ,  t.Description,  t.Amount, t.id as TransactionNumber, 0 as DepartmentId, 
                         t.Id, cl.BaseCurrencyCode, cl.Id as ClientId, 0 as IntervalId, j.Posted
                            FROM Journal j 
                            join Clients cl on cl.Id = j.ClientId
                            JOIN JournalItem t ON t.JournalId = j.Id
                            WHERE j.ClientId = {0} and
                            t.NominalCode = {1} and j.JournalDate >= {2} and j.JournalDate <= {3};";

            return this.ExecuteQuery<DataDrillNominalCodeTransactionsInfo>(sql, clientId, nomCode, from, to);

        }

        //consolidated transactions drill from a sum over a range of nominal codes
		public System.Collections.Generic.IEnumerable<DataDrillNominalCodeTransactionsInfo> DataDrillNominalCodeConsolidatedJournal
            (int clientId, 
            string nomCode,
             string nomCodeHigh, 
             System.DateTime from, 
             System.DateTime to)
        {
               
            // Range overload, chosen by its extra argument. Codes from {1} to {2} inclusive and
            // journal dates from {3} to {4}, with the same constant columns as the single-code
            // form.
            string sql = @"select cl.Abbreviation, 'Consolidated Journal' AS TransactionType, t.NominalCode,j.JournalDate AS Date ,  t.Description,  t.Amount, t.id as TransactionNumber, 
                         0 as DepartmentId, t.Id, cl.BaseCurrencyCode, cl.Id as ClientId, 0 as IntervalId, j.Posted
                            FROM Journal j 
                            join Clients cl on cl.Id = j.ClientId
                            JOIN JournalItem t ON t.JournalId = j.Id
                            WHERE j.ClientId = {0} and
                            (t.NominalCode>={1}  and  t.NominalCode<={2}) and j.JournalDate >= {3} and j.JournalDate <= {4};";

            return this.ExecuteQuery<DataDrillNominalCodeTransactionsInfo>(sql, clientId, nomCode, nomCodeHigh, from,
                to);
        }
        
        // get the trial balance for the adjusting ledger
		public System.Collections.Generic.IEnumerable<DataAccessDB.TrialBalanceResultSet0> TrialBalanceAdjustingJournals
            (int clientId, 
            System.DateTime from, 
            System.DateTime to, 
            bool useUnposted)
		{
			// Assembles the trial balance over the client's journal items from three parts that
			// share the {0} to {2} placeholders. This part joins the client's NominalLedger names,
			// keeping codes that have no name.
			string sql1 = @"select t.NominalCode as NominalCode,n.Name as NominalCodeNarrative, Sum(Amount) as Amount 
                            from Journal i join JournalItem t on (i.Id = t.JournalId)
                            left outer join  NominalLedger n on(n.NominalCode = t.NominalCode " 
                                            + @" and n.ClientId = {0}) ";
            // The date bounds are inclusive and are applied to JournalDate.
            string sql2 = @" where i.JournalDate >= {1} and i.JournalDate <= {2} and i.ClientId = {0} ";

            // With useUnposted false, only journals with Posted = 1 count. With true, posted and
            // unposted journals are totalled together.
            if (!useUnposted)
                sql2 += @" and i.Posted = 1 ";

            // The grouping has to come after the WHERE part, which is why the three strings are
            // joined in this order.
            string sql3 = @" group by t.NominalCode, n.Name order by t.NominalCode; ";
            string sql = sql1 + sql2 + sql3;
            var results = this.ExecuteQuery<DataAccessDB.TrialBalanceResultSet0>(sql, clientId, from, to);
            return results;

        }
		
		/// <summary>
		/// Returns the stored cashflow amounts of one document, with each row's category name, sort
		/// order, expand flag and activity type. Only the series with OrdinateInWorkBook 0 is read.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.CashflowDataResultSet> GetCashflowData(int cashflowDocumentId)
		{
			string sql = @"select Amount,  CashflowDataIntervalId, CashflowCategoryId,   
                    category.Name, category.SortOrder, category.ExpandAccountsFlag,
                    ca.ActivityType   
                    from CashflowDataStorage a join CashflowCategory category on a.CashflowCategoryId = category.Id
                    join CashflowActivity ca on category.CashflowActivityId = ca.Id 
                    join CashflowDataInterval interval on a.CashflowDataIntervalId = interval.Id 
                    join CashflowDataSeries series on interval.CashflowDataSeriesId = series.Id 
                    join CashflowDocument doc on series.CashflowDocumentId = doc.Id
                    where series.OrdinateInWorkBook=0 and doc.Id =  {0}";

			return this.ExecuteQuery<DataAccessDB.CashflowDataResultSet>(sql, cashflowDocumentId);
		}


		/// <summary>
		/// Reads the cash-account amounts from the series with OrdinateInWorkBook 1. It keeps only
		/// nominal codes listed for this same document in CashflowDocumentCashNominalCode, so {0}
		/// fills both that join and the document filter.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.CashflowDataCashAccountsResultSet> GetCashflowDataCashAccounts(int cashflowDocumentId)
		{
			string sql = @"select Amount,  CashflowDataIntervalId, nc.NominalCode, nc.NominalCodeName, CashflowDataIntervalId
                    from CashflowDataStorageCash a 
                    join CashflowDocumentCashNominalCode nc on a.NominalCode =  nc.NominalCode and nc.CashflowDocumentId = {0}
                    join CashflowDataInterval interval on a.CashflowDataIntervalId = interval.Id 
                    join CashflowDataSeries series on interval.CashflowDataSeriesId = series.Id 
                    join CashflowDocument doc on series.CashflowDocumentId = doc.Id
                    where series.OrdinateInWorkBook=1 and   doc.Id =  {0}";

			return this.ExecuteQuery<DataAccessDB.CashflowDataCashAccountsResultSet>(sql, cashflowDocumentId);
		}


		/// <summary>
		/// Decides whether any member of a consolidated client reports in a different base
		/// currency.
		/// </summary>
		public bool ConsolidatedClientNeedsFxConversion(int consolidatedClientId)
		{
			string baseCurrencySql = @"SELECT BaseCurrencyCode from Clients c where c.Id = {0};";
			// Single throws an InvalidOperationException when no client row has this id, so an
			// unknown id fails here instead of returning false.
			var consolidatedClientBaseCurrencyCode = this.ExecuteQuery<string>(baseCurrencySql, consolidatedClientId).Single();

			// Counts member clients whose BaseCurrencyCode differs from the consolidated client's.
			// For example, a GBP consolidated client with GBP and EUR members gives a count of 1,
			// so the method returns true. Members with a NULL code are not counted, because <>
			// with NULL is not true in SQL.
			string consolidatedRateRequired = @"select count(*) from ClientConsolidation cc join Clients cm on cc.ClientId = cm.Id where cc.ConsolidatedClientId = {0} and cm.BaseCurrencyCode <> {1};";
			var foreignCurrencyConsolidatedClientCount = this.ExecuteQuery<int>(consolidatedRateRequired, consolidatedClientId, consolidatedClientBaseCurrencyCode).Single();

			return foreignCurrencyConsolidatedClientCount > 0;
		}

		/// <summary>
		/// Profit-and-loss subset of ChartAccounts: the same two chart families, limited to
		/// accounts whose category title has Category at most 4. For standard charts, that value is
		/// reached through Category and CategoryTitle.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ChartAccountsResultSet0> ChartPandLAccounts(int chartId, int chartType)
		{
			string sql;
			if (chartType == 0)
	        {
    		    sql =  @"select nominalCode, categoryId, NominalCodeName from ChartNominalCodes cnc
                      join Category as cat  on cat.Id =  cnc.CategoryId     
                      join CategoryTitle as cTitle  on cTitle.Id = cat.CategoryTitleId 
                      where cnc.chartId = {0} and cTitle.Category <=4;";
	        }
            else
	        {
                sql = @"select ra.nominalCode as nominalCode, ra.ReportcategoryId as CategoryId ,
                                    ra.NominalCodeName as NominalCodeName
                             from   ReportAccount  as   ra
                             join 
                             ReportCategory as rc
                             on
                             rc.Id = ra.ReportCategoryId
                            join
                            ReportCategoryTitle as rt
                            on
                            rt.Id = rc.ReportCategoryTitleId
                            where rt.ReportChartId = {0} and rt.Category <= 4;";
    	    }
            return this.ExecuteQuery<DataAccessDB.ChartAccountsResultSet0>(sql, chartId);
        }

		/// <summary>
		/// Full account list of either chart family, with each account's title Category returned as
		/// CategoryTitleCategory, so callers can split accounts themselves.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ChartAccountsCategorizationResultSet> ChartAccountsCategorized(int chartId, int chartType)
		{
			string sql;
            if (chartType == 0)
            {
                sql = @"select nominalCode, categoryId, NominalCodeName, cTitle.Category as CategoryTitleCategory from ChartNominalCodes cnc
                      join Category as cat  on cat.Id =  cnc.CategoryId     
                      join CategoryTitle as cTitle  on cTitle.Id = cat.CategoryTitleId 
                      where cnc.chartId = {0};";
	        }
            else
            {
                sql = @"select ra.nominalCode as nominalCode, ra.ReportcategoryId as CategoryId ,
                                    ra.NominalCodeName as NominalCodeName, rt.Category as CategoryTitleCategory
                             from   ReportAccount  as   ra
                             join 
                             ReportCategory as rc
                             on
                             rc.Id = ra.ReportCategoryId
                            join
                            ReportCategoryTitle as rt
                            on
                            rt.Id = rc.ReportCategoryTitleId
                            where rt.ReportChartId = {0};";
    	    }

            return this.ExecuteQuery<DataAccessDB.ChartAccountsCategorizationResultSet>(sql, chartId);

        }

		/// <summary>
		/// Returns each nominal code's MonetaryValue with its interval dates for one computed data
		/// set. It uses only the series with DataSeriesOrdinate 0 and skips intervals flagged
		/// PreIntervalFlag, ordered by code.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataAccessDB.ComputedDataNominalCode> ComputedDataNominalCodes(int computedDataId)
		{
			string sql = @"select NominalCode, MonetaryValue, cdi.DateFrom, cdi.DateTo from
                                 ComputedData cd join ComputedDataSeries cds on cds.ComputedDataId = cd.Id
                                 join ComputedDataIntervals cdi on cdi.ComputedDataSeriesId = cds.Id and cdi.PreIntervalFlag=0 
                                 join ComputedDataStorage  cdstor on cdstor.IntervalId = cdi.Id
                                 where cd.Id={0} and cds.DataSeriesOrdinate=0
                                 order by NominalCode";

            return this.ExecuteQuery<DataAccessDB.ComputedDataNominalCode>(sql, computedDataId);

        }
		
		/// <summary>
		/// Returns the live transactions of one import as TransactionBBO rows, with the query run
		/// immediately into a list.
		/// </summary>
		public List<TransactionBBO> GetClientData(int importId, int clientId)
		{
            var sql = @"SELECT t.Id, t.Amount,  t.Date,  t.NominalCode, t.Description, t.DepartmentId
                         FROM Transactions t
                         WHERE t.ImportId = {0} AND t.Deleted = 0";

			var results = this.ExecuteQuery<TransactionBBO>(sql, importId).ToList();
			return results;
		}

		/// <summary>
		/// Registers this context type with Devart's compiled query cache when the class is first
		/// initialised. Static initialisers run in textual order, so this runs before mappingSource
		/// is assigned; both are done before any constructor body runs.
		/// </summary>
		public static CompiledQueryCache compiledQueryCache = CompiledQueryCache.RegisterDataContext(typeof(DataAccessDB.CoreDataModel));

		/// <summary>
		/// Shared attribute-based mapping used by every constructor that does not take a
		/// MappingSource. It builds the table, column and function mappings from the attributes on
		/// this class and on the entity types.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();
	}
}
