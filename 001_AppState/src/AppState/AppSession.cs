/*
 * Singleton that holds the application's session state: the selected client, one shared data model
 * created on first use, cached settings, licence details, a data-source cache and two balance
 * calculators for the current client. SelectClientAt, SelectClientById and ReloadCurrentClient set
 * CurrentClient and rebuild the ClientSession and ClientBinding from the shared model, and the
 * balance getters read those objects. ResetDataModel disposes the shared model, and the next
 * DataModel access builds a new one. CurrentClient keeps the object read from the earlier model
 * until the next selection or reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ApplicationServices;
using Common.Logging;
using DataAccessDB;

namespace AppState
{
    public sealed class AppSession : IEntity
    {
        /// <summary>
        /// Runs once, before the type is first used, so Instance, the sequence seed and the timeout
        /// setting exist before any caller reaches them.
        /// </summary>
        static AppSession()
        {
            AppSession.instance = new AppSession();
            AppSession.sequence = RandomSource.T(68);
            AppSession.timeoutSetting = new TimeoutSetting();
        }
        private AppSession()
        {
        }
        public static AppSession Instance
        {
            get
            {
                return AppSession.instance;
            }
        }
        public LicenseDetails LicenseInfo
        {
            get
            {
                return this.licenseDetails;
            }
            set
            {
                this.licenseDetails = value;
            }
        }
        /// <summary>
        /// The model is created on the first read and then reused until ResetDataModel clears it.
        /// It is a static field, so every caller works against the same model.
        /// </summary>
        public CoreDataModel DataModel
        {
            get
            {
                if (AppSession.dataModel == null)
                {
                    AppSession.dataModel = new CoreDataModel();
                }
                return AppSession.dataModel;
            }
        }
        /// <summary>
        /// Disposes the model and clears the field. The null check makes a second call, or a call
        /// before any model exists, do nothing.
        /// </summary>
        public void ResetDataModel()
        {
            if (AppSession.dataModel != null)
            {
                AppSession.dataModel.Dispose();
                AppSession.dataModel = null;
            }
        }
        public bool IsDataModelReset
        {
            get
            {
                return AppSession.dataModel == null;
            }
        }
        public string GetConnectionString()
        {
            return DbUtils.GetConnectionString("Connection");
        }
        public SettingsStore Settings
        {
            get
            {
                if (this.settings == null)
                {
                    this.settings = new SettingsStore();
                }
                return this.settings;
            }
        }
        public Client CurrentClient
        {
            get
            {
                return this.currentClient;
            }
            set
            {
                this.currentClient = value;
            }
        }
        /// <summary>
        /// index is a position among all clients sorted by ascending Id. For example, with ids 7, 3
        /// and 12, index 1 selects id 7. An index at or past the client count makes ElementAt
        /// throw. The model is reset first, so the client list is read from a fresh model.
        /// </summary>
        public void SelectClientAt(int index)
        {
            Instance.ResetDataModel();
            this.CurrentClient = this.DataModel.Clients.OrderBy((Client c) => c.Id).ElementAt(index);
            this.primarySession = new ClientSession(this.DataModel, this.CurrentClient);
            this.secondaryBinding = new ClientBinding(this.DataModel, this.CurrentClient);
        }
        /// <summary>
        /// Returns only unarchived charts, in ascending Id order. GetChartSageId indexes into this
        /// same ordering.
        /// </summary>
        public List<Chart> GetCharts()
        {
            return (from x in this.CurrentClient.Charts
                    where !x.Archived
                    orderby x.Id
                    select x).ToList<Chart>();
        }
        public List<ClientSubscription> GetSubscriptions()
        {
            return ClientSubscription.GetSubscriptions(this.CurrentClient, true);
        }
        public int GetChartSageId(int index)
        {
            return this.GetCharts()[index].SageId;
        }
        /// <summary>
        /// Each call adds the value returned by RandomSource.T(12) to the static counter, so
        /// callers anywhere in the process share one running sequence.
        /// </summary>
        public int NextSequence()
        {
            AppSession.sequence += RandomSource.T(12);
            return AppSession.sequence;
        }
        public List<ComputedData> GetComputedData()
        {
            return this.CurrentClient.ComputedData.ToList<ComputedData>();
        }
        /// <summary>
        /// Reads the client again by its id from the current DataModel, for example after
        /// ResetDataModel, and rebuilds both calculators. Does nothing when no client is selected.
        /// Single throws if that id is no longer present.
        /// </summary>
        public void ReloadCurrentClient()
        {
            if (this.CurrentClient != null)
            {
                this.CurrentClient = this.DataModel.Clients.Single((Client c) => c.Id == this.CurrentClient.Id);
                this.primarySession = new ClientSession(this.DataModel, this.CurrentClient);
                this.secondaryBinding = new ClientBinding(this.DataModel, this.CurrentClient);
            }
        }
        /// <summary>
        /// Single throws when no client, or more than one client, has this id, and in that case
        /// CurrentClient is left unchanged.
        /// </summary>
        public void SelectClientById(int clientId)
        {
            this.CurrentClient = this.DataModel.Clients.Single((Client c) => c.Id == clientId);
            this.primarySession = new ClientSession(this.DataModel, this.CurrentClient);
            this.secondaryBinding = new ClientBinding(this.DataModel, this.CurrentClient);
        }
        /// <summary>
        /// Needs SelectClientAt, SelectClientById or ReloadCurrentClient to have built the sessions first.
        /// </summary>
        public LedgerTotals GetPrimaryBalance()
        {
            return this.primarySession.Result;
        }
        /// <summary>
        /// Like GetPrimaryBalance, this needs a selection or reload to have built the binding
        /// first.
        /// </summary>
        public LedgerTotals GetSecondaryBalance()
        {
            return this.secondaryBinding.Result;
        }
        /// <summary>
        /// Picks the import with the highest Id whose TransactionsDeleted is 0 and returns the date
        /// part of its period end. For example, with id 1 at 0, id 2 at 0 and id 3 at 5, it returns
        /// id 2's date. With no such import it returns today's date.
        /// </summary>
        public DateTime GetLastImportPeriodEnd()
        {
            Import import = this.CurrentClient.Imports.OrderBy((Import c) => c.Id).LastOrDefault((Import x) => x.TransactionsDeleted == 0);
            DateTime result;
            if (import != null)
            {
                result = import.ImportPeriodEnd.Date;
            }
            else
            {
                result = DateTime.Now.Date;
            }
            return result;
        }
        /// <summary>
        /// Reads and writes go through the single static TimeoutSetting created in the static
        /// constructor.
        /// </summary>
        public int ReadCounter()
        {
            return AppSession.timeoutSetting.GetTimeout();
        }
        public void WriteCounter(int value)
        {
            AppSession.timeoutSetting.SetTimeout(value);
        }
        /// <summary>
        /// The cached instance is reused only when its BelongsTo check passes for this model. Otherwise it
        /// is replaced.
        /// </summary>
        public DataSourceCache GetDataSource(CoreDataModel model)
        {
            if (this.dataSourceCache != null)
            {
                if (this.dataSourceCache.BelongsTo(model))
                {
                    return this.dataSourceCache;
                }
            }
            this.dataSourceCache = new DataSourceCache(model);
            return this.dataSourceCache;
        }
        /// <summary>
        /// Drops the cache, so the next GetDataSource call builds a new one.
        /// </summary>
        public void ResetDataSource()
        {
            this.dataSourceCache = null;
        }
        public bool IsCurrentClientConsolidated()
        {
            return this.CurrentClient.IsConsolidatedClient();
        }
        /// <summary>
        /// Builds a separate model and reads the current client again from it, so the returned
        /// Client belongs to that model and the caller owns its disposal. A client must already be
        /// selected.
        /// </summary>
        public ValueTuple<CoreDataModel, Client> LoadClientAndModel()
        {
            CoreDataModel coreDataModel = new CoreDataModel();
            Client client = coreDataModel.Clients.Single((Client c) => c.Id == AppSession.Instance.CurrentClient.Id);
            return new ValueTuple<CoreDataModel, Client>(coreDataModel, client);
        }
        /// <summary>
        /// Currency, Name and IsConsolidated all read through CurrentClient, so they need a
        /// selected client.
        /// </summary>
        public string Currency
        {
            get
            {
                return this.CurrentClient.BaseCurrencyCode;
            }
        }
        public string Name
        {
            get
            {
                return this.CurrentClient.Company;
            }
        }
        public bool IsConsolidated
        {
            get
            {
                return this.CurrentClient.IsConsolidatedClient();
            }
        }
        /// <summary>
        /// Disposes the shared model if one exists, then builds a separate model from the
        /// connection string. That model is returned to the caller and is not stored, so a later
        /// DataModel read creates another one. A constructor failure is logged with its message and
        /// stack trace, then rethrown unchanged.
        /// </summary>
        public static CoreDataModel CreateDataModel()
        {
            if (AppSession.Instance.IsDataModelReset != true)
            {
                AppSession.Instance.ResetDataModel();
            }
            string connectionString = AppSession.Instance.GetConnectionString();
            CoreDataModel result;
            try
            {
                result = new CoreDataModel(connectionString);
            }
            catch (Exception ex)
            {
                ILog logger = LogManager.GetLogger("<No using statement(s) found>");
                logger.Error(ex.Message);
                logger.Error(ex.StackTrace);
                throw;
            }
            return result;
        }
        private static readonly AppSession instance;
        private static int sequence;
        /// <summary>
        /// Null until a selection or reload method runs.
        /// </summary>
        private ClientSession primarySession;
        private ClientBinding secondaryBinding;
        private LicenseDetails licenseDetails;
        private Client currentClient;
        /// <summary>
        /// Static, and set only through the DataModel getter and ResetDataModel.
        /// </summary>
        private static CoreDataModel dataModel;
        private SettingsStore settings;
        private DataSourceCache dataSourceCache;
        private static readonly TimeoutSetting timeoutSetting;
    }
}
