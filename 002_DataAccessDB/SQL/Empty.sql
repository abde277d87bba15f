-- The schema that the entity mapping in src/ describes: one table per [Table] class, its [Column]s and key.
CREATE TABLE Budget (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name VARCHAR NOT NULL,
    Description VARCHAR,
    ClientId INT,
    ReportChartId INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME,
    BudgetType INT,
    EnableDivisions INT
);

CREATE TABLE BudgetAccountsDocument (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INTEGER NOT NULL,
    BudgetId INTEGER NOT NULL,
    BudgetIntervalId INTEGER NOT NULL,
    ComputedDataId INTEGER NOT NULL,
    ComputedDataIdYearToDate INTEGER NOT NULL,
    Created DATETIME NOT NULL
);

CREATE TABLE BudgetAnalysis (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetAccountsDocumentId INTEGER NOT NULL,
    ReportingEntity INTEGER NOT NULL,
    EntityId INT NULL,
    EntityName VARCHAR NULL
);

CREATE TABLE BudgetAnalysisDataStorage (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetAnalysisId INTEGER NOT NULL,
    ReportCategoryTitleCategory INTEGER NOT NULL,
    ReportCategoryId Int,
    ReportCategoryName VARCHAR NOT NULL,
    Budget NUMERIC,
    BudgetYearToDate NUMERIC NOT NULL,
    BudgetYear NUMERIC NOT NULL
);

CREATE TABLE BudgetAnalysisDepartment (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetAnalysisId INTEGER NOT NULL,
    DepartmentId INTEGER NOT NULL,
    SageId INTEGER NOT NULL,
    Name VARCHAR NOT NULL
);

CREATE TABLE BudgetAnalysisNominalCodes (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetAnalysisReportCategoryId INTEGER NOT NULL,
    NominalCode VARCHAR NOT NULL,
    NominalCodeName VARCHAR
);

CREATE TABLE BudgetAnalysisReportCategory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetAccountsDocumentId INTEGER NOT NULL,
    ReportCategoryId INTEGER NOT NULL
);

CREATE TABLE BudgetDepartment (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetId INT,
    DepartmentId INTEGER NOT NULL,
    DivisionId INT NULL,
    Included INT
);

CREATE TABLE BudgetDivision (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name VARCHAR NOT NULL,
    Description VARCHAR,
    BudgetId INT
);

CREATE TABLE BudgetFinancialYear (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetId INTEGER NOT NULL,
    FinancialYearId INTEGER NOT NULL,
    IntervalType INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL
);

CREATE TABLE BudgetForecastDataInterval (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetForecastDataSeriesId INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL
);

CREATE TABLE BudgetForecastDataSeries (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetForecastDocumentId INTEGER NOT NULL,
    OrdinateInWorkBook INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    IntervalType INTEGER NOT NULL,
    DataSeriesOrdinate INTEGER NOT NULL,
    ReportingEntity INTEGER NOT NULL,
    EntityId INT NULL,
    EntityName VARCHAR NULL
);

CREATE TABLE BudgetForecastDataStorage (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetForecastDataIntervalId INTEGER NOT NULL,
    ReportCategoryTitleCategory INTEGER NOT NULL,
    ReportCategoryId Int,
    ReportCategoryName VARCHAR NOT NULL,
    Budget NUMERIC
);

CREATE TABLE BudgetForecastDocument (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INTEGER NOT NULL,
    BudgetId INTEGER NOT NULL,
    ComputedDataId INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    IntervalType INTEGER NOT NULL,
    ReportChartId INT,
    DateFromBudget DATETIME NOT NULL,
    Ordinate INTEGER NOT NULL,
    Created DATETIME NOT NULL
);

CREATE TABLE BudgetInterval (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetFinancialYearId INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    Ordinate INTEGER NOT NULL
);

CREATE TABLE BudgetReportAccount (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetReportCategoryId INTEGER NOT NULL,
    ReportAccountId INTEGER NOT NULL,
    BudgetedAmount NUMERIC NOT NULL
);

CREATE TABLE BudgetReportCategory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BudgetDepartmentId INTEGER NOT NULL,
    BudgetIntervalId INTEGER NOT NULL,
    ReportCategoryId INTEGER NOT NULL,
    BudgetedAmount NUMERIC NOT NULL
);

CREATE TABLE CashflowActivity (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title VARCHAR NOT NULL,
    CashflowChartId INTEGER NOT NULL,
    ActivityType INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE CashflowCategory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CashflowActivityId INTEGER NOT NULL,
    Name VARCHAR NOT NULL,
    SortOrder INT,
    ExpandAccountsFlag INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE CashflowChart (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    SageId INTEGER NOT NULL,
    Name VARCHAR NOT NULL,
    ClientId INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE CashflowDataInterval (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CashflowDataSeriesId INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    PreIntervalFlag INTEGER NOT NULL
);

CREATE TABLE CashflowDataSeries (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CashflowDocumentId INTEGER NOT NULL,
    OrdinateInWorkBook INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    IntervalType INTEGER NOT NULL
);

CREATE TABLE CashflowDataStorage (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CashflowDataIntervalId INTEGER NOT NULL,
    CashflowActivityId INTEGER NOT NULL,
    CashflowCategoryId Int,
    CashflowCategoryName VARCHAR NOT NULL,
    Amount NUMERIC
);

CREATE TABLE CashflowDataStorageCash (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CashflowDataIntervalId INTEGER NOT NULL,
    NominalCode VARCHAR,
    Amount NUMERIC
);

CREATE TABLE CashflowDocument (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INTEGER NOT NULL,
    CashflowChartId INTEGER NOT NULL,
    ComputedDataId INTEGER NOT NULL,
    Created DATETIME NOT NULL
);

CREATE TABLE CashflowDocumentCashNominalCode (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NominalCode VARCHAR NOT NULL,
    NominalCodeName VARCHAR,
    CashflowDocumentId INTEGER NOT NULL
);

CREATE TABLE CashflowNominalCode (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NominalCode VARCHAR NOT NULL,
    NominalCodeName VARCHAR,
    CashflowCategoryId INTEGER NOT NULL,
    ComputationType INT NOT NULL,
    SortOrder INT
);

CREATE TABLE Category (
    SortOrder INT,
    Name VARCHAR NOT NULL,
    ModifiedDate DATETIME,
    Low VARCHAR NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    High VARCHAR NOT NULL,
    FlagAssetLiability INT,
    CreatedDate DATETIME,
    CategoryTitleId INTEGER NOT NULL,
    ExpandAccountsFlag INTEGER NOT NULL
);

CREATE TABLE CategoryTitle (
    Title VARCHAR NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ChartId INTEGER NOT NULL,
    Category INTEGER NOT NULL
);

CREATE TABLE Chart (
    SageId INTEGER NOT NULL,
    Name VARCHAR NOT NULL,
    ModifiedDate DATETIME,
    ImportId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CreatedDate DATETIME,
    ClientId INTEGER NOT NULL,
    Archived INT
);

CREATE TABLE ChartNominalCodes (
    NominalCodeName VARCHAR,
    NominalCode VARCHAR NOT NULL,
    ImportId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    FlagAssetLiability INT,
    ChartName VARCHAR NOT NULL,
    ChartId INT,
    CategoryTitleTitle VARCHAR NOT NULL,
    CategoryTitleCategory INTEGER NOT NULL,
    CategoryName VARCHAR NOT NULL,
    CategoryId INTEGER NOT NULL
);

CREATE TABLE ClientConsolidation (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ConsolidatedClientId INT NOT NULL,
    ClientId INT NOT NULL,
    Flagged INT
);

CREATE TABLE ClientCsvImportFile (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INT NOT NULL,
    ImportEntityType INT NOT NULL,
    PathToFile VARCHAR NOT NULL
);

CREATE TABLE Clients (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Company VARCHAR NOT NULL,
    Abbreviation VARCHAR NOT NULL,
    Telephone VARCHAR,
    Fax VARCHAR,
    Email VARCHAR,
    WebAddress VARCHAR,
    DataPath VARCHAR,
    MultiImportIncluded INT,
    Username VARCHAR,
    Password VARCHAR,
    ClientType INTEGER NOT NULL,
    BaseCurrencyCode VARCHAR,
    CreatedDate DATETIME,
    ModifiedDate DATETIME,
    Datasource INT NOT NULL
);

CREATE TABLE ClientsAddress (
    Website VARCHAR,
    Town VARCHAR NOT NULL,
    Telephone VARCHAR,
    Surname VARCHAR NOT NULL,
    Postcode VARCHAR NOT NULL,
    Name VARCHAR NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Email VARCHAR NOT NULL,
    County VARCHAR,
    ClientID INTEGER NOT NULL,
    AddressLine3 VARCHAR,
    AddressLine2 VARCHAR,
    AddressLine1 VARCHAR NOT NULL
);

CREATE TABLE ComputedData (
    ChartId INT,
    ChartIdDefault INT,
    ChartSageId INT,
    ClientId INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IntervalType INTEGER NOT NULL,
    Departments INTEGER NOT NULL,
    ReportChartId INT,
    EndYearLedgerFilter INT DEFAULT 0,
    EndYearMoveReserves INT DEFAULT 0,
    BudgetId INT,
    UseUnposted INT
);

CREATE TABLE ComputedDataFinancialYears (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    Ordinate INT,
    PreIntervalFlag INTEGER NOT NULL,
    ComputedDataId INTEGER NOT NULL,
    StartingMonth INTEGER NOT NULL,
    Year INTEGER NOT NULL
);

CREATE TABLE ComputedDataFinancialYearStorage (
    ComputedDataFYId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NominalCode VARCHAR NOT NULL,
    MonetaryValue NUMERIC NOT NULL,
    AccountName VARCHAR NOT NULL,
    MonetaryValueBalanceSheet NUMERIC NOT NULL,
    MonetaryValueProfitAndLoss NUMERIC NOT NULL
);

CREATE TABLE ComputedDataFYMiniJournal (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ComputedDataFYId INTEGER NOT NULL,
    TransactionId INT,
    Date DATETIME NOT NULL,
    Amount NUMERIC NOT NULL,
    Description VARCHAR NOT NULL,
    ConversionAmountSpot NUMERIC NOT NULL,
    ConversionAmountAverage NUMERIC NOT NULL,
    NominalCode VARCHAR NOT NULL
);

CREATE TABLE ComputedDataIntervalExchangeRate (
    IntervalId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BaseCurrencyCode VARCHAR,
    COnversionCurrencyCode VARCHAR,
    AverageExchangeRate Numeric,
    AverageFxResult INT NOT NULL,
    SpotExchangeRate Numeric,
    SpotFxResult INT NOT NULL
);

CREATE TABLE ComputedDataIntervals (
    ComputedDataSeriesId INTEGER NOT NULL,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    FlagComputed INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Reference UNIQUEIDENTIFIER,
    PreIntervalFlag INTEGER NOT NULL,
    ComputedDataFYOrdinate INT NULL
);

CREATE TABLE ComputedDataSeries (
    ComputationType INTEGER NOT NULL,
    ComputedDataId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    OrdinateInWorkBook INTEGER NOT NULL,
    ReferenceBeforePeriod UNIQUEIDENTIFIER,
    DepartmentId INT,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    IntervalType INTEGER NOT NULL,
    DataSeriesOrdinate INTEGER NOT NULL,
    ReportingEntity INTEGER NOT NULL,
    EntityId INT NULL,
    EntityName VARCHAR NULL
);

CREATE TABLE ComputedDataSeriesDepartment (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ComputedDataSeriesId INTEGER NOT NULL,
    DepartmentId INTEGER NOT NULL,
    SageId INTEGER NOT NULL,
    Name VARCHAR NOT NULL
);

CREATE TABLE ComputedDataStorage (
    IntervalId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NominalCode VARCHAR NOT NULL,
    MonetaryValue NUMERIC NOT NULL,
    AccountName VARCHAR NOT NULL,
    MonetaryValueBalanceSheet NUMERIC
);

CREATE TABLE ComputedDataStorageSubTrialBalance (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ComputedDataStorageId INTEGER NOT NULL,
    ComputedDataIntervalExchangeRateId Numeric,
    ClientId INTEGER,
    NominalCode VARCHAR NOT NULL,
    BaseValue NUMERIC,
    ConversionValue NUMERIC,
    ConversionValueSpot NUMERIC
);

CREATE TABLE CreditorAnalysis (
    ClientId INTEGER NOT NULL,
    DateTo DATETIME NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE CreditorAnalysisDataStorage (
    AverageDebtorDays NUMERIC,
    CreditPercentage NUMERIC,
    CreditorAnalysisId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PurchaseBalance NUMERIC NOT NULL,
    PurchaseClientId INTEGER NOT NULL,
    PurchaseClientName VARCHAR NOT NULL,
    PurchaseClientSageId VARCHAR NOT NULL,
    PurchasesCurrent NUMERIC NOT NULL,
    PurchasesUnpaidA NUMERIC NOT NULL,
    PurchasesUnpaidB NUMERIC NOT NULL,
    PurchasesUnpaidC NUMERIC NOT NULL,
    PurchasesUnpaidD NUMERIC NOT NULL,
    PurchasesYearToDate NUMERIC NOT NULL,
    PurchaseDebtFuture NUMERIC NOT NULL
);

CREATE TABLE DebtorAnalysis (
    ClientId INTEGER NOT NULL,
    DateTo DATETIME NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE DebtorAnalysisDataStorage (
    AverageDebtorDays NUMERIC,
    DebtPercentage NUMERIC,
    DebtorAnalysisId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    SalesBalance NUMERIC NOT NULL,
    SalesClientId INTEGER NOT NULL,
    SalesClientName VARCHAR NOT NULL,
    SalesClientSageId VARCHAR NOT NULL,
    SalesCurrent NUMERIC NOT NULL,
    SalesUnpaidA NUMERIC NOT NULL,
    SalesUnpaidB NUMERIC NOT NULL,
    SalesUnpaidC NUMERIC NOT NULL,
    SalesUnpaidD NUMERIC NOT NULL,
    SalesYearToDate NUMERIC NOT NULL,
    SalesDebtFuture NUMERIC NOT NULL
);

CREATE TABLE Department (
    ClientId INT,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    SageId INT,
    SageReferenceId INT,
    Name VARCHAR NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE DepartmentalAccountsDocument (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INTEGER NOT NULL,
    ComputedDataId INTEGER NOT NULL,
    Created DATETIME NOT NULL
);

CREATE TABLE ExchangeRateAverageItem (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ExchangeRateCompanyId INT NOT NULL,
    ExchangeRate Numeric,
    DateFrom DATETIME NOT NULL,
    DateTo DATETIME NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE ExchangeRateCompany (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INT NOT NULL,
    BaseCurrencyCode VARCHAR NOT NULL,
    ConversionCurrencyCode VARCHAR NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE ExchangeRateSpotItem (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ExchangeRateCompanyId INT NOT NULL,
    ExchangeRate Numeric,
    DateValid Datetime,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE FinancialYear (
    ClientId INTEGER NOT NULL,
    DefaultChartSageId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IsCurrentFlag INTEGER NOT NULL,
    StartingMonth INTEGER NOT NULL,
    Year INTEGER NOT NULL
);

CREATE TABLE Imports (
    ImportPeriodStart DATETIME NOT NULL,
    ImportPeriodEnd DATETIME NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ImportDate DATETIME NOT NULL,
    ClientId INTEGER NOT NULL,
    FinancialYearId INTEGER NOT NULL,
    TransactionsDeleted INTEGER NOT NULL,
    DeletedDate DATETIME,
    DataPath TEXT
);

CREATE TABLE Journal (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Reference VARCHAR NOT NULL,
    ClientId INT NOT NULL,
    FinancialYearId INT NOT NULL,
    JournalDate DATETIME NOT NULL,
    Description VARCHAR,
    CreatedDate DATETIME,
    ModifiedDate DATETIME,
    Posted BIT NOT NULL,
    PostedDate DATETIME
);

CREATE TABLE JournalItem (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    JournalId INT NOT NULL,
    Ordinate INT NOT NULL,
    NominalCode VARCHAR NOT NULL,
    Description VARCHAR,
    Amount NUMERIC NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE JournalLedgerHeader (
    Id INTEGER NOT NULL PRIMARY KEY,
    Date DATETIME NOT NULL,
    AccountReference VARCHAR NOT NULL,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    GrossAmount NUMERIC NOT NULL,
    NetAmount NUMERIC NOT NULL,
    TaxAmount NUMERIC NOT NULL,
    Details VARCHAR,
    InvoiceReference VARCHAR,
    InvoiceReferenceNumeric INTEGER NOT NULL,
    DueDate DATETIME,
    PaidFlag INTEGER NOT NULL,
    HeaderNumber INTEGER NOT NULL,
    ImportId INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE JournalLedgerSplit (
    Id INTEGER NOT NULL PRIMARY KEY,
    JournalLedgerHeaderId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    NominalCode VARCHAR,
    Details VARCHAR,
    GrossAmount NUMERIC NOT NULL,
    NetAmount NUMERIC NOT NULL,
    TaxAmount NUMERIC NOT NULL,
    InvoiceReference VARCHAR,
    PaidFlag INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    JournalLedgerHeaderNumber INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME,
    SplitNumber INTEGER NOT NULL
);

CREATE TABLE JournalLedgerUsage (
    Id INTEGER NOT NULL PRIMARY KEY,
    JournalLedgerSplitId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    Amount NUMERIC NOT NULL,
    Details VARCHAR,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    JournalLedgerSplitNumber INTEGER NOT NULL,
    JournalLedgerSplitCrossReference INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE ManagementAccountsDocument (
    ClientId INTEGER NOT NULL,
    ComputedDataId INTEGER NOT NULL,
    Created DATETIME NOT NULL,
    DebtorAnalysisId INTEGER NOT NULL,
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CreditorAnalysisId INTEGER NOT NULL
);

CREATE TABLE NominalLedger (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NominalCode VARCHAR,
    Name VARCHAR NOT NULL,
    AccountType INTEGER NOT NULL,
    ClientId INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE PurchaseClient (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INTEGER NOT NULL,
    PurchaseClientSageId VARCHAR NOT NULL,
    PurchaseClientName VARCHAR NOT NULL,
    ImportId INTEGER NOT NULL
);

CREATE TABLE PurchaseLedgerHeader (
    Id INTEGER NOT NULL PRIMARY KEY,
    PurchaseClientId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    GrossAmount NUMERIC NOT NULL,
    NetAmount NUMERIC NOT NULL,
    TaxAmount NUMERIC NOT NULL,
    Details VARCHAR,
    InvoiceReference VARCHAR,
    InvoiceReferenceNumeric INTEGER NOT NULL,
    DueDate DATETIME,
    PaidFlag INTEGER NOT NULL,
    HeaderNumber INTEGER NOT NULL,
    ImportId INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE PurchaseLedgerSplit (
    Id INTEGER NOT NULL PRIMARY KEY,
    PurchaseLedgerHeaderId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    NominalCode VARCHAR,
    Details VARCHAR,
    GrossAmount NUMERIC NOT NULL,
    NetAmount NUMERIC NOT NULL,
    TaxAmount NUMERIC NOT NULL,
    InvoiceReference VARCHAR,
    PaidFlag INTEGER NOT NULL,
    PurchaseLedgerHeaderNumber INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME,
    SplitNumber INTEGER NOT NULL
);

CREATE TABLE PurchaseLedgerUsage (
    Id INTEGER NOT NULL PRIMARY KEY,
    PurchaseLedgerSplitId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    Amount NUMERIC NOT NULL,
    Details VARCHAR,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    PurchaseLedgerSplitNumber INTEGER NOT NULL,
    PurchaseLedgerSplitCrossReference INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE ReportAccount (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NominalCode VARCHAR NOT NULL,
    NominalCodeName VARCHAR,
    SortOrder INT,
    ReportCategoryId INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE ReportCategory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name VARCHAR NOT NULL,
    Low VARCHAR,
    High VARCHAR,
    SortOrder INT,
    FlagAssetLiability INT,
    ExpandAccountsFlag INTEGER NOT NULL,
    ReportCategoryTitleId INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE ReportCategoryTitle (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title VARCHAR NOT NULL,
    ReportChartId INTEGER NOT NULL,
    Category INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME
);

CREATE TABLE ReportChart (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name VARCHAR NOT NULL,
    ClientId INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME,
    IsPandLOnly INT
);

CREATE TABLE SalesClient (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ClientId INTEGER NOT NULL,
    SalesClientSageId VARCHAR NOT NULL,
    SalesClientName VARCHAR NOT NULL,
    ImportId INTEGER NOT NULL
);

CREATE TABLE SalesLedgerHeader (
    Id INTEGER NOT NULL PRIMARY KEY,
    SalesClientId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    GrossAmount NUMERIC NOT NULL,
    NetAmount NUMERIC NOT NULL,
    TaxAmount NUMERIC NOT NULL,
    Details VARCHAR,
    InvoiceReference VARCHAR,
    InvoiceReferenceNumeric INTEGER NOT NULL,
    DueDate DATETIME,
    PaidFlag INTEGER NOT NULL,
    HeaderNumber INTEGER NOT NULL,
    ImportId INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE SalesLedgerSplit (
    Id INTEGER NOT NULL PRIMARY KEY,
    SalesLedgerHeaderId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    NominalCode VARCHAR,
    Details VARCHAR,
    GrossAmount NUMERIC NOT NULL,
    NetAmount NUMERIC NOT NULL,
    TaxAmount NUMERIC NOT NULL,
    InvoiceReference VARCHAR,
    PaidFlag INTEGER NOT NULL,
    SalesLedgerHeaderNumber INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME,
    SplitNumber INTEGER NOT NULL
);

CREATE TABLE SalesLedgerUsage (
    Id INTEGER NOT NULL PRIMARY KEY,
    SalesLedgerSplitId INTEGER NOT NULL,
    Date DATETIME NOT NULL,
    Amount NUMERIC NOT NULL,
    Details VARCHAR,
    TransactionTypeId INTEGER NOT NULL,
    TransactionNumber INTEGER NOT NULL,
    SalesLedgerSplitNumber INTEGER NOT NULL,
    SalesLedgerSplitCrossReference INTEGER NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME
);

CREATE TABLE SchemaVersions (
    SchemaVersionID INTEGER PRIMARY KEY AUTOINCREMENT,
    ScriptName TEXT NOT NULL,
    Applied DATETIME NOT NULL
);

CREATE TABLE Transactions (
    TransactionTypeId INT,
    TransactionNumber INTEGER NOT NULL,
    NominalCode VARCHAR NOT NULL,
    ImportId INTEGER NOT NULL,
    Id INTEGER NOT NULL PRIMARY KEY,
    Description VARCHAR NOT NULL,
    Date DATETIME NOT NULL,
    Amount NUMERIC NOT NULL,
    Deleted INTEGER NOT NULL,
    CreatedDate DATETIME,
    ModifiedDate DATETIME,
    DepartmentId INTEGER NOT NULL
);

CREATE TABLE TransactionType (
    TransactionType VARCHAR,
    Id INTEGER NOT NULL PRIMARY KEY
);

CREATE TABLE voa_keygen (
    table_name VARCHAR NOT NULL PRIMARY KEY,
    last_used_id INTEGER NOT NULL
);

-- Tables that the import's stage NominalTransactionStage clears and resets before it imports the transactions (no mapped class).
CREATE TABLE ExportCodes (ExportCode VARCHAR, NominalCode VARCHAR, Source INTEGER);
CREATE TABLE NominalCodes (ExportCode VARCHAR, Source INTEGER);
CREATE TABLE ImportAllocations (ImportId INTEGER, ClientId INTEGER, AllocationCount INTEGER);
