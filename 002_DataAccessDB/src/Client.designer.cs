#pragma warning disable 1591

namespace DataAccessDB
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".Clients")]
	public class Client : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _Company;
		
		private string _Abbreviation;
		
		private string _Telephone;
		
		private string _Fax;
		
		private string _Email;
		
		private string _WebAddress;
		
		private string _DataPath;
		
		private bool _MultiImportIncluded = true;
		
		private string _Username;
		
		private string _Password;
		
		private ClientType _ClientType = ((ClientType)(System.Enum.Parse(typeof(ClientType), "0")));
		
		private string _BaseCurrencyCode;
		
		private System.Nullable<System.DateTime> _CreatedDate;
		
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		private DatasourceType _Datasource = ((DatasourceType)(System.Enum.Parse(typeof(DatasourceType), "0")));
		
		private EntitySet<Chart> _Charts;
		
		private EntitySet<ClientsAddress> _ClientsAddresses;
		
		private EntitySet<ComputedData> _ComputedData;
		
		private EntitySet<DebtorAnalysis> _DebtorAnalyses;
		
		private EntitySet<DepartmentalAccountsDocument> _DepartmentalAccountsDocuments;
		
		private EntitySet<FinancialYear> _FinancialYears;
		
		private EntitySet<ManagementAccountsDocument> _ManagementAccountsDocuments;
		
		private EntitySet<NominalLedger> _NominalLedgers;
		
		private EntitySet<ReportChart> _ReportCharts;
		
		private EntitySet<SalesClient> _SalesClients;
		
		private EntitySet<Import> _Imports;
		
		private EntitySet<Department> _Departments;
		
		private EntitySet<Budget> _Budgets;
		
		private EntitySet<BudgetAccountsDocument> _BudgetAccountsDocuments;
		
		private EntitySet<BudgetForecastDocument> _BudgetForecastDocuments;
		
		private EntitySet<CreditorAnalysis> _CreditorAnalyses;
		
		private EntitySet<PurchaseClient> _PurchaseClients;
		
		private EntitySet<ClientConsolidation> _ClientConsolidationMembers;
		
		private EntitySet<Journal> _Journals;
		
		private EntitySet<ExchangeRateCompany> _ExchangeRateCompanies;
		
		private EntitySet<CashflowChart> _CashflowCharts;
		
		private EntitySet<CashflowDocument> _CashflowDocuments;

		private EntitySet<ClientCsvImportFile> _CsvImportFiles;
		
		public Client()
		{
			this._Charts = new EntitySet<Chart>(new Action<Chart>(this.attach_Charts), new Action<Chart>(this.detach_Charts));
			this._ClientsAddresses = new EntitySet<ClientsAddress>(new Action<ClientsAddress>(this.attach_ClientsAddresses), new Action<ClientsAddress>(this.detach_ClientsAddresses));
			this._ComputedData = new EntitySet<ComputedData>(new Action<ComputedData>(this.attach_ComputedData), new Action<ComputedData>(this.detach_ComputedData));
			this._DebtorAnalyses = new EntitySet<DebtorAnalysis>(new Action<DebtorAnalysis>(this.attach_DebtorAnalyses), new Action<DebtorAnalysis>(this.detach_DebtorAnalyses));
			this._DepartmentalAccountsDocuments = new EntitySet<DepartmentalAccountsDocument>(new Action<DepartmentalAccountsDocument>(this.attach_DepartmentalAccountsDocuments), new Action<DepartmentalAccountsDocument>(this.detach_DepartmentalAccountsDocuments));
			this._FinancialYears = new EntitySet<FinancialYear>(new Action<FinancialYear>(this.attach_FinancialYears), new Action<FinancialYear>(this.detach_FinancialYears));
			this._ManagementAccountsDocuments = new EntitySet<ManagementAccountsDocument>(new Action<ManagementAccountsDocument>(this.attach_ManagementAccountsDocuments), new Action<ManagementAccountsDocument>(this.detach_ManagementAccountsDocuments));
			this._NominalLedgers = new EntitySet<NominalLedger>(new Action<NominalLedger>(this.attach_NominalLedgers), new Action<NominalLedger>(this.detach_NominalLedgers));
			this._ReportCharts = new EntitySet<ReportChart>(new Action<ReportChart>(this.attach_ReportCharts), new Action<ReportChart>(this.detach_ReportCharts));
			this._SalesClients = new EntitySet<SalesClient>(new Action<SalesClient>(this.attach_SalesClients), new Action<SalesClient>(this.detach_SalesClients));
			this._Imports = new EntitySet<Import>(new Action<Import>(this.attach_Imports), new Action<Import>(this.detach_Imports));
			this._Departments = new EntitySet<Department>(new Action<Department>(this.attach_Departments), new Action<Department>(this.detach_Departments));
			this._Budgets = new EntitySet<Budget>(new Action<Budget>(this.attach_Budgets), new Action<Budget>(this.detach_Budgets));
			this._BudgetAccountsDocuments = new EntitySet<BudgetAccountsDocument>(new Action<BudgetAccountsDocument>(this.attach_BudgetAccountsDocuments), new Action<BudgetAccountsDocument>(this.detach_BudgetAccountsDocuments));
			this._BudgetForecastDocuments = new EntitySet<BudgetForecastDocument>(new Action<BudgetForecastDocument>(this.attach_BudgetForecastDocuments), new Action<BudgetForecastDocument>(this.detach_BudgetForecastDocuments));
			this._CreditorAnalyses = new EntitySet<CreditorAnalysis>(new Action<CreditorAnalysis>(this.attach_CreditorAnalyses), new Action<CreditorAnalysis>(this.detach_CreditorAnalyses));
			this._PurchaseClients = new EntitySet<PurchaseClient>(new Action<PurchaseClient>(this.attach_PurchaseClients), new Action<PurchaseClient>(this.detach_PurchaseClients));
			this._ClientConsolidationMembers = new EntitySet<ClientConsolidation>(new Action<ClientConsolidation>(this.attach_ClientConsolidationMembers), new Action<ClientConsolidation>(this.detach_ClientConsolidationMembers));
			this._Journals = new EntitySet<Journal>(new Action<Journal>(this.attach_Journals), new Action<Journal>(this.detach_Journals));
			this._ExchangeRateCompanies = new EntitySet<ExchangeRateCompany>(new Action<ExchangeRateCompany>(this.attach_ExchangeRateCompanies), new Action<ExchangeRateCompany>(this.detach_ExchangeRateCompanies));
			this._CashflowCharts = new EntitySet<CashflowChart>(new Action<CashflowChart>(this.attach_CashflowCharts), new Action<CashflowChart>(this.detach_CashflowCharts));
			this._CashflowDocuments = new EntitySet<CashflowDocument>(new Action<CashflowDocument>(this.attach_CashflowDocuments), new Action<CashflowDocument>(this.detach_CashflowDocuments));
			this._CsvImportFiles = new EntitySet<ClientCsvImportFile>(new Action<ClientCsvImportFile>(this.attach_CsvImportFiles), new Action<ClientCsvImportFile>(this.detach_CsvImportFiles));
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Company", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Company
		{
			get
			{
				return this._Company;
			}
			set
			{
				if ((this._Company != value))
				{
					this.SendPropertyChanging("Company");
					this._Company = value;
					this.SendPropertyChanged("Company");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Abbreviation", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Abbreviation
		{
			get
			{
				return this._Abbreviation;
			}
			set
			{
				if ((this._Abbreviation != value))
				{
					this.SendPropertyChanging("Abbreviation");
					this._Abbreviation = value;
					this.SendPropertyChanged("Abbreviation");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Telephone", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public string Telephone
		{
			get
			{
				return this._Telephone;
			}
			set
			{
				if ((this._Telephone != value))
				{
					this.SendPropertyChanging("Telephone");
					this._Telephone = value;
					this.SendPropertyChanged("Telephone");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Fax", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public string Fax
		{
			get
			{
				return this._Fax;
			}
			set
			{
				if ((this._Fax != value))
				{
					this.SendPropertyChanging("Fax");
					this._Fax = value;
					this.SendPropertyChanged("Fax");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Email", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public string Email
		{
			get
			{
				return this._Email;
			}
			set
			{
				if ((this._Email != value))
				{
					this.SendPropertyChanging("Email");
					this._Email = value;
					this.SendPropertyChanged("Email");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_WebAddress", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public string WebAddress
		{
			get
			{
				return this._WebAddress;
			}
			set
			{
				if ((this._WebAddress != value))
				{
					this.SendPropertyChanging("WebAddress");
					this._WebAddress = value;
					this.SendPropertyChanged("WebAddress");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DataPath", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public string DataPath
		{
			get
			{
				return this._DataPath;
			}
			set
			{
				if ((this._DataPath != value))
				{
					this.SendPropertyChanging("DataPath");
					this._DataPath = value;
					this.SendPropertyChanged("DataPath");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_MultiImportIncluded", DbType="INT", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public bool MultiImportIncluded
		{
			get
			{
				return this._MultiImportIncluded;
			}
			set
			{
				if ((this._MultiImportIncluded != value))
				{
					this.SendPropertyChanging("MultiImportIncluded");
					this._MultiImportIncluded = value;
					this.SendPropertyChanged("MultiImportIncluded");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Username", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public string Username
		{
			get
			{
				return this._Username;
			}
			set
			{
				if ((this._Username != value))
				{
					this.SendPropertyChanging("Username");
					this._Username = value;
					this.SendPropertyChanged("Username");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Password", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				if ((this._Password != value))
				{
					this.SendPropertyChanging("Password");
					this._Password = value;
					this.SendPropertyChanged("Password");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientType", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public ClientType ClientType
		{
			get
			{
				return this._ClientType;
			}
			set
			{
				if ((this._ClientType != value))
				{
					this.SendPropertyChanging("ClientType");
					this._ClientType = value;
					this.SendPropertyChanged("ClientType");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BaseCurrencyCode", DbType="VARCHAR", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string BaseCurrencyCode
		{
			get
			{
				return this._BaseCurrencyCode;
			}
			set
			{
				if ((this._BaseCurrencyCode != value))
				{
					this.SendPropertyChanging("BaseCurrencyCode");
					this._BaseCurrencyCode = value;
					this.SendPropertyChanged("BaseCurrencyCode");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> CreatedDate
		{
			get
			{
				return this._CreatedDate;
			}
			set
			{
				if ((this._CreatedDate != value))
				{
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> ModifiedDate
		{
			get
			{
				return this._ModifiedDate;
			}
			set
			{
				if ((this._ModifiedDate != value))
				{
					this.SendPropertyChanging("ModifiedDate");
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Datasource", DbType="INT NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public DatasourceType Datasource
		{
			get
			{
				return this._Datasource;
			}
			set
			{
				if ((this._Datasource != value))
				{
					this.SendPropertyChanging("Datasource");
					this._Datasource = value;
					this.SendPropertyChanged("Datasource");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Chart", Storage="_Charts", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<Chart> Charts
		{
			get
			{
				return this._Charts;
			}
			set
			{
				this._Charts.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ClientsAddress", Storage="_ClientsAddresses", ThisKey="Id", OtherKey="ClientID", DeleteRule="CASCADE")]
		public EntitySet<ClientsAddress> ClientsAddresses
		{
			get
			{
				return this._ClientsAddresses;
			}
			set
			{
				this._ClientsAddresses.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ComputedData", Storage="_ComputedData", ThisKey="Id", OtherKey="ClientId", DeleteRule="RESTRICT")]
		public EntitySet<ComputedData> ComputedData
		{
			get
			{
				return this._ComputedData;
			}
			set
			{
				this._ComputedData.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_DebtorAnalysis", Storage="_DebtorAnalyses", ThisKey="Id", OtherKey="ClientId", DeleteRule="RESTRICT")]
		public EntitySet<DebtorAnalysis> DebtorAnalyses
		{
			get
			{
				return this._DebtorAnalyses;
			}
			set
			{
				this._DebtorAnalyses.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_DepartmentalAccountsDocument", Storage="_DepartmentalAccountsDocuments", ThisKey="Id", OtherKey="ClientId", DeleteRule="RESTRICT")]
		public EntitySet<DepartmentalAccountsDocument> DepartmentalAccountsDocuments
		{
			get
			{
				return this._DepartmentalAccountsDocuments;
			}
			set
			{
				this._DepartmentalAccountsDocuments.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_FinancialYear", Storage="_FinancialYears", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<FinancialYear> FinancialYears
		{
			get
			{
				return this._FinancialYears;
			}
			set
			{
				this._FinancialYears.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ManagementAccountsDocument", Storage="_ManagementAccountsDocuments", ThisKey="Id", OtherKey="ClientId", DeleteRule="RESTRICT")]
		public EntitySet<ManagementAccountsDocument> ManagementAccountsDocuments
		{
			get
			{
				return this._ManagementAccountsDocuments;
			}
			set
			{
				this._ManagementAccountsDocuments.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_NominalLedger", Storage="_NominalLedgers", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<NominalLedger> NominalLedgers
		{
			get
			{
				return this._NominalLedgers;
			}
			set
			{
				this._NominalLedgers.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ReportChart", Storage="_ReportCharts", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<ReportChart> ReportCharts
		{
			get
			{
				return this._ReportCharts;
			}
			set
			{
				this._ReportCharts.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_SalesClient", Storage="_SalesClients", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<SalesClient> SalesClients
		{
			get
			{
				return this._SalesClients;
			}
			set
			{
				this._SalesClients.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Import", Storage="_Imports", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<Import> Imports
		{
			get
			{
				return this._Imports;
			}
			set
			{
				this._Imports.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Department", Storage="_Departments", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<Department> Departments
		{
			get
			{
				return this._Departments;
			}
			set
			{
				this._Departments.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Budget", Storage="_Budgets", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<Budget> Budgets
		{
			get
			{
				return this._Budgets;
			}
			set
			{
				this._Budgets.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_BudgetAccountsDocument", Storage="_BudgetAccountsDocuments", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<BudgetAccountsDocument> BudgetAccountsDocuments
		{
			get
			{
				return this._BudgetAccountsDocuments;
			}
			set
			{
				this._BudgetAccountsDocuments.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_BudgetForecastDocument", Storage="_BudgetForecastDocuments", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<BudgetForecastDocument> BudgetForecastDocuments
		{
			get
			{
				return this._BudgetForecastDocuments;
			}
			set
			{
				this._BudgetForecastDocuments.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_CreditorAnalysis", Storage="_CreditorAnalyses", ThisKey="Id", OtherKey="ClientId", DeleteRule="RESTRICT")]
		public EntitySet<CreditorAnalysis> CreditorAnalyses
		{
			get
			{
				return this._CreditorAnalyses;
			}
			set
			{
				this._CreditorAnalyses.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_PurchaseClient", Storage="_PurchaseClients", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<PurchaseClient> PurchaseClients
		{
			get
			{
				return this._PurchaseClients;
			}
			set
			{
				this._PurchaseClients.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ClientConsolidation", Storage="_ClientConsolidationMembers", ThisKey="Id", OtherKey="ConsolidatedClientId", DeleteRule="CASCADE")]
		public EntitySet<ClientConsolidation> ClientConsolidationMembers
		{
			get
			{
				return this._ClientConsolidationMembers;
			}
			set
			{
				this._ClientConsolidationMembers.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Journal", Storage="_Journals", ThisKey="Id", OtherKey="ClientId", DeleteRule="RESTRICT")]
		public EntitySet<Journal> Journals
		{
			get
			{
				return this._Journals;
			}
			set
			{
				this._Journals.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ExchangeRateCompany", Storage="_ExchangeRateCompanies", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<ExchangeRateCompany> ExchangeRateCompanies
		{
			get
			{
				return this._ExchangeRateCompanies;
			}
			set
			{
				this._ExchangeRateCompanies.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_CashflowChart", Storage="_CashflowCharts", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<CashflowChart> CashflowCharts
		{
			get
			{
				return this._CashflowCharts;
			}
			set
			{
				this._CashflowCharts.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_CashflowDocument", Storage="_CashflowDocuments", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<CashflowDocument> CashflowDocuments
		{
			get
			{
				return this._CashflowDocuments;
			}
			set
			{
				this._CashflowDocuments.Assign(value);
			}
		}

		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ClientCsvImportFile", Storage="_CsvImportFiles", ThisKey="Id", OtherKey="ClientId", DeleteRule="CASCADE")]
		public EntitySet<ClientCsvImportFile> CsvImportFiles
		{
			get
			{
				return this._CsvImportFiles;
			}
			set
			{
				this._CsvImportFiles.Assign(value);
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_Charts(Chart entity)
		{
			this.SendPropertyChanging("Charts");
			entity.Client = this;
		}
		
		private void detach_Charts(Chart entity)
		{
			this.SendPropertyChanging("Charts");
			entity.Client = null;
		}
		
		private void attach_ClientsAddresses(ClientsAddress entity)
		{
			this.SendPropertyChanging("ClientsAddresses");
			entity.Client = this;
		}
		
		private void detach_ClientsAddresses(ClientsAddress entity)
		{
			this.SendPropertyChanging("ClientsAddresses");
			entity.Client = null;
		}
		
		private void attach_ComputedData(ComputedData entity)
		{
			this.SendPropertyChanging("ComputedData");
			entity.Client = this;
		}
		
		private void detach_ComputedData(ComputedData entity)
		{
			this.SendPropertyChanging("ComputedData");
			entity.Client = null;
		}
		
		private void attach_DebtorAnalyses(DebtorAnalysis entity)
		{
			this.SendPropertyChanging("DebtorAnalyses");
			entity.Client = this;
		}
		
		private void detach_DebtorAnalyses(DebtorAnalysis entity)
		{
			this.SendPropertyChanging("DebtorAnalyses");
			entity.Client = null;
		}
		
		private void attach_DepartmentalAccountsDocuments(DepartmentalAccountsDocument entity)
		{
			this.SendPropertyChanging("DepartmentalAccountsDocuments");
			entity.Client = this;
		}
		
		private void detach_DepartmentalAccountsDocuments(DepartmentalAccountsDocument entity)
		{
			this.SendPropertyChanging("DepartmentalAccountsDocuments");
			entity.Client = null;
		}
		
		private void attach_FinancialYears(FinancialYear entity)
		{
			this.SendPropertyChanging("FinancialYears");
			entity.Client = this;
		}
		
		private void detach_FinancialYears(FinancialYear entity)
		{
			this.SendPropertyChanging("FinancialYears");
			entity.Client = null;
		}
		
		private void attach_ManagementAccountsDocuments(ManagementAccountsDocument entity)
		{
			this.SendPropertyChanging("ManagementAccountsDocuments");
			entity.Client = this;
		}
		
		private void detach_ManagementAccountsDocuments(ManagementAccountsDocument entity)
		{
			this.SendPropertyChanging("ManagementAccountsDocuments");
			entity.Client = null;
		}
		
		private void attach_NominalLedgers(NominalLedger entity)
		{
			this.SendPropertyChanging("NominalLedgers");
			entity.Client = this;
		}
		
		private void detach_NominalLedgers(NominalLedger entity)
		{
			this.SendPropertyChanging("NominalLedgers");
			entity.Client = null;
		}
		
		private void attach_ReportCharts(ReportChart entity)
		{
			this.SendPropertyChanging("ReportCharts");
			entity.Client = this;
		}
		
		private void detach_ReportCharts(ReportChart entity)
		{
			this.SendPropertyChanging("ReportCharts");
			entity.Client = null;
		}
		
		private void attach_SalesClients(SalesClient entity)
		{
			this.SendPropertyChanging("SalesClients");
			entity.Client = this;
		}
		
		private void detach_SalesClients(SalesClient entity)
		{
			this.SendPropertyChanging("SalesClients");
			entity.Client = null;
		}
		
		private void attach_Imports(Import entity)
		{
			this.SendPropertyChanging("Imports");
			entity.Client = this;
		}
		
		private void detach_Imports(Import entity)
		{
			this.SendPropertyChanging("Imports");
			entity.Client = null;
		}
		
		private void attach_Departments(Department entity)
		{
			this.SendPropertyChanging("Departments");
			entity.Client = this;
		}
		
		private void detach_Departments(Department entity)
		{
			this.SendPropertyChanging("Departments");
			entity.Client = null;
		}
		
		private void attach_Budgets(Budget entity)
		{
			this.SendPropertyChanging("Budgets");
			entity.Client = this;
		}
		
		private void detach_Budgets(Budget entity)
		{
			this.SendPropertyChanging("Budgets");
			entity.Client = null;
		}
		
		private void attach_BudgetAccountsDocuments(BudgetAccountsDocument entity)
		{
			this.SendPropertyChanging("BudgetAccountsDocuments");
			entity.Client = this;
		}
		
		private void detach_BudgetAccountsDocuments(BudgetAccountsDocument entity)
		{
			this.SendPropertyChanging("BudgetAccountsDocuments");
			entity.Client = null;
		}
		
		private void attach_BudgetForecastDocuments(BudgetForecastDocument entity)
		{
			this.SendPropertyChanging("BudgetForecastDocuments");
			entity.Client = this;
		}
		
		private void detach_BudgetForecastDocuments(BudgetForecastDocument entity)
		{
			this.SendPropertyChanging("BudgetForecastDocuments");
			entity.Client = null;
		}
		
		private void attach_CreditorAnalyses(CreditorAnalysis entity)
		{
			this.SendPropertyChanging("CreditorAnalyses");
			entity.Client = this;
		}
		
		private void detach_CreditorAnalyses(CreditorAnalysis entity)
		{
			this.SendPropertyChanging("CreditorAnalyses");
			entity.Client = null;
		}
		
		private void attach_PurchaseClients(PurchaseClient entity)
		{
			this.SendPropertyChanging("PurchaseClients");
			entity.Client = this;
		}
		
		private void detach_PurchaseClients(PurchaseClient entity)
		{
			this.SendPropertyChanging("PurchaseClients");
			entity.Client = null;
		}
		
		private void attach_ClientConsolidationMembers(ClientConsolidation entity)
		{
			this.SendPropertyChanging("ClientConsolidationMembers");
			entity.ConsoldatedCompanyClient = this;
		}
		
		private void detach_ClientConsolidationMembers(ClientConsolidation entity)
		{
			this.SendPropertyChanging("ClientConsolidationMembers");
			entity.ConsoldatedCompanyClient = null;
		}
		
		private void attach_Journals(Journal entity)
		{
			this.SendPropertyChanging("Journals");
			entity.Client = this;
		}
		
		private void detach_Journals(Journal entity)
		{
			this.SendPropertyChanging("Journals");
			entity.Client = null;
		}
		
		private void attach_ExchangeRateCompanies(ExchangeRateCompany entity)
		{
			this.SendPropertyChanging("ExchangeRateCompanies");
			entity.Client = this;
		}
		
		private void detach_ExchangeRateCompanies(ExchangeRateCompany entity)
		{
			this.SendPropertyChanging("ExchangeRateCompanies");
			entity.Client = null;
		}
		
		private void attach_CashflowCharts(CashflowChart entity)
		{
			this.SendPropertyChanging("CashflowCharts");
			entity.Client = this;
		}
		
		private void detach_CashflowCharts(CashflowChart entity)
		{
			this.SendPropertyChanging("CashflowCharts");
			entity.Client = null;
		}
		
		private void attach_CashflowDocuments(CashflowDocument entity)
		{
			this.SendPropertyChanging("CashflowDocuments");
			entity.Client = this;
		}
		
		private void detach_CashflowDocuments(CashflowDocument entity)
		{
			this.SendPropertyChanging("CashflowDocuments");
			entity.Client = null;
		}

		private void attach_CsvImportFiles(ClientCsvImportFile entity)
		{
			this.SendPropertyChanging("CsvImportFiles");
			entity.Client = this;
		}

		private void detach_CsvImportFiles(ClientCsvImportFile entity)
		{
			this.SendPropertyChanging("CsvImportFiles");
			entity.Client = null;
		}
	}
}
#pragma warning restore 1591
