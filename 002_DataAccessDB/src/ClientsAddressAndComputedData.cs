/*
 * Maps two database tables, ClientsAddress and ComputedData, onto entity classes that the
 * Devart.Data.Linq runtime fills, tracks and writes back. Each scalar property stores its value in
 * a private field named by the column attribute's Storage. Its setter does nothing when the value
 * is unchanged. Otherwise it runs a partial "Changing" hook, raises PropertyChanging, stores the
 * value, raises PropertyChanged and runs a partial "Changed" hook, in that order. Association
 * properties keep a foreign-key field, an EntityRef or EntitySet, and the other entity's
 * collection or back reference in step. Key fields that have a loaded or assigned reference refuse
 * direct edits and must be changed through the reference.
 */
namespace DataAccessDB
{
    using System;
    using System.Data;
    using System.Linq.Expressions;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Devart.Data.Linq;
    using Devart.Data.Linq.Mapping;

    [global::Devart.Data.Linq.Mapping.TableAttribute(Name = @"""main"".ClientsAddress")]
    public partial class ClientsAddress : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// ClientsAddress stands for one address row that belongs to a Client. This shared instance
        /// carries an empty property name and is passed only by the parameterless
        /// SendPropertyChanging overload, so that call does not allocate a new argument object each
        /// time.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        /// <summary>
        /// Backing fields hold the column values. Because each column attribute names its field as
        /// Storage, the mapping can read and write these fields directly when it materializes or
        /// saves a row, without going through the property setters and their events.
        /// </summary>
        private string _Website;

        private string _Town;

        private string _Telephone;

        private string _Surname;

        private string _Postcode;

        private string _Name;

        /// <summary>
        /// Primary key value. It is filled from the database after an insert, and it stays 0 on a
        /// new object until then.
        /// </summary>
        private int _Id;

        private string _Email;

        private string _County;

        /// <summary>
        /// Foreign key to the owning client. It is written directly by the Client setter so that it
        /// always matches _Client.Entity.Id once a client is assigned.
        /// </summary>
        private int _ClientID;

        private string _AddressLine3;

        private string _AddressLine2;

        private string _AddressLine1;

        /// <summary>
        /// Holds the referenced Client together with a flag saying whether it has been loaded or
        /// assigned. The ClientID setter and the Client setter both read that flag.
        /// </summary>
        private EntityRef<Client> _Client;

        /// <summary>
        /// Starts with no client reference, then calls the OnCreated hook last, so any
        /// implementation of that hook sees the fields already initialised.
        /// </summary>
        public ClientsAddress()
        {
            // A default EntityRef holds no entity and reports HasLoadedOrAssignedValue as false,
            // so the first assignment through Client always runs its full body, even when the
            // value assigned is null.
            this._Client = default(EntityRef<Client>);
            OnCreated();
        }

        /// <summary>
        /// Optional column: the VARCHAR type has no NOT NULL, so null is a normal value here.
        /// UpdateCheck.Never keeps this column out of the concurrency comparison made when the row
        /// is updated.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Website", DbType = "VARCHAR", UpdateCheck = UpdateCheck.Never)]
        public string Website
        {
            get
            {
                return this._Website;
            }
            set
            {
                // String != compares contents, not references, so assigning an equal string raises
                // no events and does not mark the entity as changed. Assigning null over null is
                // also a no-op.
                if ((_Website != value))
                {
                    // The Changing hook receives the proposed value while the field still holds
                    // the old one, so an implementation can inspect both or throw to stop the
                    // change before anything is stored.
                    this.OnWebsiteChanging(value);
                    // PropertyChanging is raised before the field is overwritten, so a listener
                    // that tracks changes can record the original value first. Reversing these two
                    // steps would hand listeners the new value as if it were the old one.
                    this.SendPropertyChanging("Website");
                    this._Website = value;
                    // PropertyChanged and then the Changed hook run only after the store, so both
                    // always see the new value.
                    this.SendPropertyChanged("Website");
                    this.OnWebsiteChanged();
                }
            }
        }

        /// <summary>
        /// CanBeNull = false and NOT NULL mark Town as required in the mapping, but the setter
        /// itself does not reject null. Any enforcement is left to the mapping layer or the
        /// database.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Town", CanBeNull = false, DbType = "VARCHAR NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public string Town
        {
            get
            {
                return this._Town;
            }
            set
            {
                if ((_Town != value))
                {
                    this.OnTownChanging(value);
                    this.SendPropertyChanging("Town");
                    this._Town = value;
                    this.SendPropertyChanged("Town");
                    this.OnTownChanged();
                }
            }
        }

        /// <summary>
        /// Optional telephone column, nullable like Website and County. It uses the same guarded
        /// change sequence as the other scalar properties.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Telephone", DbType = "VARCHAR", UpdateCheck = UpdateCheck.Never)]
        public string Telephone
        {
            get
            {
                return this._Telephone;
            }
            set
            {
                if ((_Telephone != value))
                {
                    this.OnTelephoneChanging(value);
                    this.SendPropertyChanging("Telephone");
                    this._Telephone = value;
                    this.SendPropertyChanged("Telephone");
                    this.OnTelephoneChanged();
                }
            }
        }

        /// <summary>
        /// Required column, in the same way as Town. Like the other string properties, it has no
        /// length or format check in this class.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Surname", CanBeNull = false, DbType = "VARCHAR NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public string Surname
        {
            get
            {
                return this._Surname;
            }
            set
            {
                if ((_Surname != value))
                {
                    this.OnSurnameChanging(value);
                    this.SendPropertyChanging("Surname");
                    this._Surname = value;
                    this.SendPropertyChanged("Surname");
                    this.OnSurnameChanged();
                }
            }
        }

        /// <summary>
        /// Required VARCHAR column. The value is stored exactly as given, with no trimming or
        /// normalising.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Postcode", CanBeNull = false, DbType = "VARCHAR NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public string Postcode
        {
            get
            {
                return this._Postcode;
            }
            set
            {
                if ((_Postcode != value))
                {
                    this.OnPostcodeChanging(value);
                    this.SendPropertyChanging("Postcode");
                    this._Postcode = value;
                    this.SendPropertyChanged("Postcode");
                    this.OnPostcodeChanged();
                }
            }
        }

        /// <summary>
        /// Required name column. Together with Surname it is the second of two required name parts
        /// on an address row.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Name", CanBeNull = false, DbType = "VARCHAR NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if ((_Name != value))
                {
                    this.OnNameChanging(value);
                    this.SendPropertyChanging("Name");
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                    this.OnNameChanged();
                }
            }
        }

        /// <summary>
        /// Primary key. IsDbGenerated with AutoSync.OnInsert means the database produces the value
        /// and the runtime copies it back into _Id after an insert. Unlike the other columns, this
        /// attribute sets no UpdateCheck.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, CanBeNull = false, DbType = "INTEGER NOT NULL", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Assigning a key by hand still goes through the normal change events. Any change
                // made after the row exists is left to the runtime to handle.
                if ((_Id != value))
                {
                    this.OnIdChanging(value);
                    this.SendPropertyChanging("Id");
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }

        /// <summary>
        /// Email is required by the mapping. The setter performs no address validation.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Email", CanBeNull = false, DbType = "VARCHAR NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public string Email
        {
            get
            {
                return this._Email;
            }
            set
            {
                if ((_Email != value))
                {
                    this.OnEmailChanging(value);
                    this.SendPropertyChanging("Email");
                    this._Email = value;
                    this.SendPropertyChanged("Email");
                    this.OnEmailChanged();
                }
            }
        }

        /// <summary>
        /// Optional county column, mapped as plain VARCHAR that may be null.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_County", DbType = "VARCHAR", UpdateCheck = UpdateCheck.Never)]
        public string County
        {
            get
            {
                return this._County;
            }
            set
            {
                if ((_County != value))
                {
                    this.OnCountyChanging(value);
                    this.SendPropertyChanging("County");
                    this._County = value;
                    this.SendPropertyChanged("County");
                    this.OnCountyChanged();
                }
            }
        }

        /// <summary>
        /// Foreign-key column that points at Client.Id, as the association on the Client property
        /// declares with ThisKey = "ClientID".
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ClientID", CanBeNull = false, DbType = "INTEGER NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int ClientID
        {
            get
            {
                return this._ClientID;
            }
            set
            {
                if ((_ClientID != value))
                {
                    // Once a Client object has been loaded or assigned, the key may not be edited
                    // on its own, because that would leave _ClientID pointing at a different row
                    // than _Client.Entity. To move the address, assign the Client property
                    // instead, which updates both together.
                    if (this._Client.HasLoadedOrAssignedValue)
                    {
                        throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnClientIDChanging(value);
                    this.SendPropertyChanging("ClientID");
                    this._ClientID = value;
                    this.SendPropertyChanged("ClientID");
                    this.OnClientIDChanged();
                }
            }
        }

        /// <summary>
        /// Third optional address line. Only AddressLine1 is marked as required.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_AddressLine3", DbType = "VARCHAR", UpdateCheck = UpdateCheck.Never)]
        public string AddressLine3
        {
            get
            {
                return this._AddressLine3;
            }
            set
            {
                if ((_AddressLine3 != value))
                {
                    this.OnAddressLine3Changing(value);
                    this.SendPropertyChanging("AddressLine3");
                    this._AddressLine3 = value;
                    this.SendPropertyChanged("AddressLine3");
                    this.OnAddressLine3Changed();
                }
            }
        }

        /// <summary>
        /// Second optional address line. It has the same nullable mapping as AddressLine3.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_AddressLine2", DbType = "VARCHAR", UpdateCheck = UpdateCheck.Never)]
        public string AddressLine2
        {
            get
            {
                return this._AddressLine2;
            }
            set
            {
                if ((_AddressLine2 != value))
                {
                    this.OnAddressLine2Changing(value);
                    this.SendPropertyChanging("AddressLine2");
                    this._AddressLine2 = value;
                    this.SendPropertyChanged("AddressLine2");
                    this.OnAddressLine2Changed();
                }
            }
        }

        /// <summary>
        /// First address line, which is required by the mapping. The setter still accepts null.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_AddressLine1", CanBeNull = false, DbType = "VARCHAR NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public string AddressLine1
        {
            get
            {
                return this._AddressLine1;
            }
            set
            {
                if ((_AddressLine1 != value))
                {
                    this.OnAddressLine1Changing(value);
                    this.SendPropertyChanging("AddressLine1");
                    this._AddressLine1 = value;
                    this.SendPropertyChanged("AddressLine1");
                    this.OnAddressLine1Changed();
                }
            }
        }

        /// <summary>
        /// Many-to-one link to the owning Client. It is joined on ClientID = Client.Id.
        /// DeleteOnNull asks the mapping to delete this address when it is left with no client.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "Client_ClientsAddress", Storage = "_Client", ThisKey = "ClientID", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public Client Client
        {
            get
            {
                return this._Client.Entity;
            }
            set
            {
                // The old client is captured before anything changes, so it can be detached from
                // after the new value has been stored.
                Client previousValue = this._Client.Entity;
                // The body runs when the client differs, or when the reference has never been
                // loaded or assigned. On a fresh object, assigning null therefore still runs and
                // sets _ClientID to 0.
                if (((previousValue != value) 
                            || (this._Client.HasLoadedOrAssignedValue == false)))
                {
                    this.OnClientChanging(value);
                    this.SendPropertyChanging("Client");
                    if ((previousValue != null))
                    {
                        // The reference is cleared before the old client's ClientsAddresses.Remove
                        // is called, so any callback that removal makes into this entity sees no
                        // current client.
                        this._Client.Entity = null;
                        previousValue.ClientsAddresses.Remove(this);
                    }
                    // Example: moving an address from client 5 to client 8. The reference is
                    // cleared and the address is removed from client 5's collection. Then the
                    // entity becomes client 8, _ClientID becomes 8, and the address is added to
                    // client 8's collection.
                    this._Client.Entity = value;
                    if ((value != null))
                    {
                        // The key field is written directly rather than through ClientID. That
                        // setter would throw here, because the reference now has an assigned
                        // value.
                        this._ClientID = value.Id;
                        // The address is added to the new client's collection so that both sides
                        // of the relation agree without the caller having to update the
                        // collection.
                        value.ClientsAddresses.Add(this);
                    }
                    else
                    {
                        // With no client, the key falls back to 0, the default for int. Together
                        // with DeleteOnNull this marks the address as orphaned.
                        this._ClientID = default(int);
                    }
                    // Only one pair of events is raised, for "Client". The direct write to
                    // _ClientID raises no ClientID notification.
                    this.SendPropertyChanged("Client");
                    this.OnClientChanged();
                }
            }
        }

        /// <summary>
        /// Raised before a property value changes. The setters raise it with the property's name,
        /// and the parameterless overload raises it with an empty name.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanging with the shared empty-name arguments. With no subscribers,
        /// nothing happens.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raises PropertyChanging with a new argument object that carries the given property name.
        /// Each setter calls it just before storing the new value.
        /// </summary>
        protected virtual void SendPropertyChanging(String propertyName)
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged after a value has been stored. With no subscribers it does
        /// nothing.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Extensibility Method Definitions

        /// <summary>
        /// Partial hooks. When no implementing declaration exists in another part of the class,
        /// calls to them are removed, so they cost nothing unless they are implemented.
        /// </summary>
        partial void OnCreated();

        /// <summary>
        /// Each Changing hook receives the incoming value while the old one is still stored, and
        /// each Changed hook runs after the events have fired.
        /// </summary>
        partial void OnWebsiteChanging(string value);

        partial void OnWebsiteChanged();

        partial void OnTownChanging(string value);

        partial void OnTownChanged();

        partial void OnTelephoneChanging(string value);

        partial void OnTelephoneChanged();

        partial void OnSurnameChanging(string value);

        partial void OnSurnameChanged();

        partial void OnPostcodeChanging(string value);

        partial void OnPostcodeChanged();

        partial void OnNameChanging(string value);

        partial void OnNameChanged();

        partial void OnIdChanging(int value);

        partial void OnIdChanged();

        partial void OnEmailChanging(string value);

        partial void OnEmailChanged();

        partial void OnCountyChanging(string value);

        partial void OnCountyChanged();

        /// <summary>
        /// Runs only for direct edits of ClientID. It is not called when the Client setter changes
        /// _ClientID.
        /// </summary>
        partial void OnClientIDChanging(int value);

        partial void OnClientIDChanged();

        partial void OnAddressLine3Changing(string value);

        partial void OnAddressLine3Changed();

        partial void OnAddressLine2Changing(string value);

        partial void OnAddressLine2Changed();

        partial void OnAddressLine1Changing(string value);

        partial void OnAddressLine1Changed();

        /// <summary>
        /// Receives the new Client before the old one is detached. OnClientChanged runs after both
        /// collections have been updated.
        /// </summary>
        partial void OnClientChanging(Client value);

        partial void OnClientChanged();

        #endregion
    }

    [global::Devart.Data.Linq.Mapping.TableAttribute(Name = @"""main"".ComputedData")]
    public partial class ComputedData : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// ComputedData is a stored computation set-up for a client: a date range, interval and
        /// options, plus links to charts, documents, series and financial years. This instance is
        /// shared by the parameterless SendPropertyChanging overload.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        /// <summary>
        /// Nullable key of the linked Chart. It is kept in step with _Chart by the Chart setter and
        /// is null when no chart is linked.
        /// </summary>
        private System.Nullable<int> _ChartId;

        private System.Nullable<int> _ChartIdDefault;

        private System.Nullable<int> _ChartSageId;

        /// <summary>
        /// Required key of the owning Client, written by the Client setter as that client's Id.
        /// </summary>
        private int _ClientId;

        private System.DateTime _DateFrom;

        private System.DateTime _DateTo;

        /// <summary>
        /// Database-generated primary key. The one-to-one document links and both child collections
        /// join on it.
        /// </summary>
        private int _Id;

        /// <summary>
        /// Stored as a plain int column. This class does not constrain which values are allowed.
        /// </summary>
        private int _IntervalType;

        /// <summary>
        /// Mapped to an INTEGER NOT NULL column, but exposed as bool. The conversion between 0/1
        /// and false/true is left to the mapping.
        /// </summary>
        private bool _Departments;

        private System.Nullable<int> _ReportChartId;

        private bool _EndYearLedgerFilter;

        private bool _EndYearMoveReserves;

        private System.Nullable<int> _BudgetId;

        private bool _UseUnposted;

        /// <summary>
        /// References for the many-to-one links (Chart, Client, ReportChart) and the one-to-one
        /// document links. Each starts empty and not loaded.
        /// </summary>
        private EntityRef<Chart> _Chart;

        private EntityRef<Client> _Client;

        /// <summary>
        /// Child rows whose ComputedDataId equals this Id. The collection is built in the
        /// constructor with attach and detach callbacks.
        /// </summary>
        private EntitySet<ComputedDataSeries> _ComputedDataSeries;

        /// <summary>
        /// Single document row matched by ComputedDataId = Id. The name is plural, but it holds at
        /// most one entity, as IsUnique declares.
        /// </summary>
        private EntityRef<DepartmentalAccountsDocument> _DepartmentalAccountsDocuments;

        private EntityRef<ManagementAccountsDocument> _ManagementAccountsDocuments;

        private EntityRef<ReportChart> _ReportChart;

        /// <summary>
        /// Second child collection keyed on this Id, with the same callback setup as
        /// _ComputedDataSeries.
        /// </summary>
        private EntitySet<ComputedDataFinancialYear> _ComputedDataFinancialYears;

        /// <summary>
        /// Initialises every reference and collection before OnCreated runs, so that hook can use
        /// them safely.
        /// </summary>
        public ComputedData()
        {
            this._Chart = default(EntityRef<Chart>);
            this._Client = default(EntityRef<Client>);
            // The two delegates make adding to or removing from the collection fix the child's
            // back reference, so code can simply Add a series to the collection.
            this._ComputedDataSeries = new EntitySet<ComputedDataSeries>(new Action<ComputedDataSeries>(this.attach_ComputedDataSeries), new Action<ComputedDataSeries>(this.detach_ComputedDataSeries));
            this._DepartmentalAccountsDocuments = default(EntityRef<DepartmentalAccountsDocument>);
            this._ManagementAccountsDocuments = default(EntityRef<ManagementAccountsDocument>);
            this._ReportChart = default(EntityRef<ReportChart>);
            // Wires the financial-year collection in the same way, using its own attach and detach
            // methods.
            this._ComputedDataFinancialYears = new EntitySet<ComputedDataFinancialYear>(new Action<ComputedDataFinancialYear>(this.attach_ComputedDataFinancialYears), new Action<ComputedDataFinancialYear>(this.detach_ComputedDataFinancialYears));
            OnCreated();
        }

        /// <summary>
        /// Nullable foreign key to Chart.Id. null means no chart is linked.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ChartId", DbType = "INT", UpdateCheck = UpdateCheck.Never)]
        public System.Nullable<int> ChartId
        {
            get
            {
                return this._ChartId;
            }
            set
            {
                // Nullable comparison: null to null counts as equal, and null to 5 does not. So
                // clearing an id that is already null raises nothing.
                if ((_ChartId != value))
                {
                    // Direct edits are refused once the Chart reference is loaded or assigned, to
                    // keep the key and the object in agreement. Change it through the Chart
                    // property instead.
                    if (this._Chart.HasLoadedOrAssignedValue)
                    {
                        throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnChartIdChanging(value);
                    this.SendPropertyChanging("ChartId");
                    this._ChartId = value;
                    this.SendPropertyChanged("ChartId");
                    this.OnChartIdChanged();
                }
            }
        }

        /// <summary>
        /// Plain nullable column with no association in this class. It can be set freely at any
        /// time.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ChartIdDefault", DbType = "INT", UpdateCheck = UpdateCheck.Never)]
        public System.Nullable<int> ChartIdDefault
        {
            get
            {
                return this._ChartIdDefault;
            }
            set
            {
                if ((_ChartIdDefault != value))
                {
                    this.OnChartIdDefaultChanging(value);
                    this.SendPropertyChanging("ChartIdDefault");
                    this._ChartIdDefault = value;
                    this.SendPropertyChanged("ChartIdDefault");
                    this.OnChartIdDefaultChanged();
                }
            }
        }

        /// <summary>
        /// Another nullable int column with no association here, so no reference check guards it.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ChartSageId", DbType = "INT", UpdateCheck = UpdateCheck.Never)]
        public System.Nullable<int> ChartSageId
        {
            get
            {
                return this._ChartSageId;
            }
            set
            {
                if ((_ChartSageId != value))
                {
                    this.OnChartSageIdChanging(value);
                    this.SendPropertyChanging("ChartSageId");
                    this._ChartSageId = value;
                    this.SendPropertyChanged("ChartSageId");
                    this.OnChartSageIdChanged();
                }
            }
        }

        /// <summary>
        /// Required foreign key to Client.Id. It follows the same rule as ChartId: it is locked
        /// once Client has a loaded or assigned value.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ClientId", CanBeNull = false, DbType = "INTEGER NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int ClientId
        {
            get
            {
                return this._ClientId;
            }
            set
            {
                if ((_ClientId != value))
                {
                    if (this._Client.HasLoadedOrAssignedValue)
                    {
                        throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnClientIdChanging(value);
                    this.SendPropertyChanging("ClientId");
                    this._ClientId = value;
                    this.SendPropertyChanged("ClientId");
                    this.OnClientIdChanged();
                }
            }
        }

        /// <summary>
        /// Start of the stored date range. It is required and mapped as DATETIME.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_DateFrom", CanBeNull = false, DbType = "DATETIME NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public System.DateTime DateFrom
        {
            get
            {
                return this._DateFrom;
            }
            set
            {
                if ((_DateFrom != value))
                {
                    this.OnDateFromChanging(value);
                    this.SendPropertyChanging("DateFrom");
                    this._DateFrom = value;
                    this.SendPropertyChanged("DateFrom");
                    this.OnDateFromChanged();
                }
            }
        }

        /// <summary>
        /// End of the stored date range, mapped in the same way as DateFrom.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_DateTo", CanBeNull = false, DbType = "DATETIME NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public System.DateTime DateTo
        {
            get
            {
                return this._DateTo;
            }
            set
            {
                if ((_DateTo != value))
                {
                    this.OnDateToChanging(value);
                    this.SendPropertyChanging("DateTo");
                    this._DateTo = value;
                    this.SendPropertyChanged("DateTo");
                    this.OnDateToChanged();
                }
            }
        }

        /// <summary>
        /// Primary key, generated by the database and synced back after insert. The child
        /// collections and both document links depend on it.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, CanBeNull = false, DbType = "INTEGER NOT NULL", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((_Id != value))
                {
                    // Changing the key is refused once the DepartmentalAccountsDocuments reference
                    // has been loaded or assigned. That document is matched to this row through
                    // Id.
                    if (this._DepartmentalAccountsDocuments.HasLoadedOrAssignedValue)
                    {
                        throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnIdChanging(value);
                    this.SendPropertyChanging("Id");
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }

        /// <summary>
        /// Required integer column. Like the other scalars, it raises its events only on a real
        /// change.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_IntervalType", CanBeNull = false, DbType = "INTEGER NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int IntervalType
        {
            get
            {
                return this._IntervalType;
            }
            set
            {
                if ((_IntervalType != value))
                {
                    this.OnIntervalTypeChanging(value);
                    this.SendPropertyChanging("IntervalType");
                    this._IntervalType = value;
                    this.SendPropertyChanged("IntervalType");
                    this.OnIntervalTypeChanged();
                }
            }
        }

        /// <summary>
        /// Flag column. Its INTEGER storage is mapped onto bool by the attribute's DbType.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Departments", CanBeNull = false, DbType = "INTEGER NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public bool Departments
        {
            get
            {
                return this._Departments;
            }
            set
            {
                if ((_Departments != value))
                {
                    this.OnDepartmentsChanging(value);
                    this.SendPropertyChanging("Departments");
                    this._Departments = value;
                    this.SendPropertyChanged("Departments");
                    this.OnDepartmentsChanged();
                }
            }
        }

        /// <summary>
        /// Nullable foreign key to ReportChart.Id. It is locked against direct edits once
        /// ReportChart has a value, in the same way as ChartId.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ReportChartId", DbType = "INT", UpdateCheck = UpdateCheck.Never)]
        public System.Nullable<int> ReportChartId
        {
            get
            {
                return this._ReportChartId;
            }
            set
            {
                if ((_ReportChartId != value))
                {
                    if (this._ReportChart.HasLoadedOrAssignedValue)
                    {
                        throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnReportChartIdChanging(value);
                    this.SendPropertyChanging("ReportChartId");
                    this._ReportChartId = value;
                    this.SendPropertyChanged("ReportChartId");
                    this.OnReportChartIdChanged();
                }
            }
        }

        /// <summary>
        /// bool stored in an INT column with a database default of 0. CanBeNull = false means the
        /// value is always sent and the default is not relied on.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_EndYearLedgerFilter", CanBeNull = false, DbType = "INT DEFAULT 0", UpdateCheck = UpdateCheck.Never)]
        public bool EndYearLedgerFilter
        {
            get
            {
                return this._EndYearLedgerFilter;
            }
            set
            {
                if ((_EndYearLedgerFilter != value))
                {
                    this.OnEndYearLedgerFilterChanging(value);
                    this.SendPropertyChanging("EndYearLedgerFilter");
                    this._EndYearLedgerFilter = value;
                    this.SendPropertyChanged("EndYearLedgerFilter");
                    this.OnEndYearLedgerFilterChanged();
                }
            }
        }

        /// <summary>
        /// Flag with the same INT DEFAULT 0 mapping as EndYearLedgerFilter.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_EndYearMoveReserves", CanBeNull = false, DbType = "INT DEFAULT 0", UpdateCheck = UpdateCheck.Never)]
        public bool EndYearMoveReserves
        {
            get
            {
                return this._EndYearMoveReserves;
            }
            set
            {
                if ((_EndYearMoveReserves != value))
                {
                    this.OnEndYearMoveReservesChanging(value);
                    this.SendPropertyChanging("EndYearMoveReserves");
                    this._EndYearMoveReserves = value;
                    this.SendPropertyChanged("EndYearMoveReserves");
                    this.OnEndYearMoveReservesChanged();
                }
            }
        }

        /// <summary>
        /// Nullable int with no association in this class. Setting it does not load or check any
        /// related row.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_BudgetId", DbType = "INT", UpdateCheck = UpdateCheck.Never)]
        public System.Nullable<int> BudgetId
        {
            get
            {
                return this._BudgetId;
            }
            set
            {
                if ((_BudgetId != value))
                {
                    this.OnBudgetIdChanging(value);
                    this.SendPropertyChanging("BudgetId");
                    this._BudgetId = value;
                    this.SendPropertyChanged("BudgetId");
                    this.OnBudgetIdChanged();
                }
            }
        }

        /// <summary>
        /// Required flag stored as INT. A new object starts with false, the bool default.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_UseUnposted", CanBeNull = false, DbType = "INT", UpdateCheck = UpdateCheck.Never)]
        public bool UseUnposted
        {
            get
            {
                return this._UseUnposted;
            }
            set
            {
                if ((_UseUnposted != value))
                {
                    this.OnUseUnpostedChanging(value);
                    this.SendPropertyChanging("UseUnposted");
                    this._UseUnposted = value;
                    this.SendPropertyChanged("UseUnposted");
                    this.OnUseUnpostedChanged();
                }
            }
        }

        /// <summary>
        /// Many-to-one link to Chart, joined on ChartId = Chart.Id. It has no DeleteOnNull, so
        /// clearing it only sets ChartId to null.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "Chart_ComputedDatum", Storage = "_Chart", ThisKey = "ChartId", OtherKey = "Id", IsForeignKey = true)]
        public Chart Chart
        {
            get
            {
                return this._Chart.Entity;
            }
            set
            {
                Chart previousValue = this._Chart.Entity;
                if (((previousValue != value) 
                            || (this._Chart.HasLoadedOrAssignedValue == false)))
                {
                    this.OnChartChanging(value);
                    this.SendPropertyChanging("Chart");
                    if ((previousValue != null))
                    {
                        this._Chart.Entity = null;
                        // The old chart's ComputedData collection loses this entity after the
                        // reference has been cleared, so a callback from that removal finds no
                        // current chart.
                        previousValue.ComputedData.Remove(this);
                    }
                    this._Chart.Entity = value;
                    if ((value != null))
                    {
                        // The key is copied straight into _ChartId, bypassing the ChartId setter,
                        // which would throw because the reference is now assigned.
                        this._ChartId = value.Id;
                        value.ComputedData.Add(this);
                    }
                    else
                    {
                        // Clearing the chart makes ChartId null, not 0, because the key is
                        // nullable.
                        this._ChartId = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("Chart");
                    this.OnChartChanged();
                }
            }
        }

        /// <summary>
        /// Many-to-one link to Client. DeleteOnNull asks the mapping to delete this row when the
        /// client is set to null.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "Client_ComputedData", Storage = "_Client", ThisKey = "ClientId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public Client Client
        {
            get
            {
                return this._Client.Entity;
            }
            set
            {
                Client previousValue = this._Client.Entity;
                if (((previousValue != value) 
                            || (this._Client.HasLoadedOrAssignedValue == false)))
                {
                    this.OnClientChanging(value);
                    this.SendPropertyChanging("Client");
                    if ((previousValue != null))
                    {
                        this._Client.Entity = null;
                        // Detaches from the previous client's ComputedData collection after the
                        // reference has been cleared.
                        previousValue.ComputedData.Remove(this);
                    }
                    this._Client.Entity = value;
                    if ((value != null))
                    {
                        this._ClientId = value.Id;
                        value.ComputedData.Add(this);
                    }
                    else
                    {
                        // Setting Client to null leaves ClientId at 0, since the int key cannot be
                        // null.
                        this._ClientId = default(int);
                    }
                    this.SendPropertyChanged("Client");
                    this.OnClientChanged();
                }
            }
        }

        /// <summary>
        /// One-to-many children joined on Id = ComputedDataId. DeleteRule CASCADE records that the
        /// database deletes them with this row.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "ComputedData_ComputedDataSeries", Storage = "_ComputedDataSeries", ThisKey = "Id", OtherKey = "ComputedDataId", DeleteRule = "CASCADE")]
        public EntitySet<ComputedDataSeries> ComputedDataSeries
        {
            get
            {
                return this._ComputedDataSeries;
            }
            set
            {
                // Assign replaces the collection's contents with the given items instead of
                // swapping the EntitySet object, so the attach and detach callbacks stay in force.
                this._ComputedDataSeries.Assign(value);
            }
        }

        /// <summary>
        /// One-to-one link on the non-key side (IsForeignKey = false). This row holds no column for
        /// it; the document's ComputedDataId points back here.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "ComputedData_DepartmentalAccountsDocument", Storage = "_DepartmentalAccountsDocuments", ThisKey = "Id", OtherKey = "ComputedDataId", IsUnique = true, IsForeignKey = false, DeleteRule = "NO ACTION")]
        public DepartmentalAccountsDocument DepartmentalAccountsDocuments
        {
            get
            {
                return this._DepartmentalAccountsDocuments.Entity;
            }
            set
            {
                DepartmentalAccountsDocument previousValue = this._DepartmentalAccountsDocuments.Entity;
                if (((previousValue != value) 
                            || (this._DepartmentalAccountsDocuments.HasLoadedOrAssignedValue == false)))
                {
                    this.OnDepartmentalAccountsDocumentsChanging(value);
                    this.SendPropertyChanging("DepartmentalAccountsDocuments");
                    // The old document's back reference is set to null after this side has been
                    // cleared, so the two objects never point at different partners.
                    if ((previousValue != null))
                    {
                        this._DepartmentalAccountsDocuments.Entity = null;
                        previousValue.ComputedData = null;
                    }
                    this._DepartmentalAccountsDocuments.Entity = value;
                    if ((value != null))
                    {
                        // The new document is told its ComputedData is this object. Because the
                        // body runs only on a different value or when nothing has been assigned
                        // yet, repeating the same assignment from either side stops there.
                        value.ComputedData = this;
                    }
                    this.SendPropertyChanged("DepartmentalAccountsDocuments");
                    this.OnDepartmentalAccountsDocumentsChanged();
                }
            }
        }

        /// <summary>
        /// Same one-to-one pattern for the management document. Unlike Id's check on the
        /// departmental document, Id does not check this reference.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "ComputedDatum_ManagementAccountsDocument", Storage = "_ManagementAccountsDocuments", ThisKey = "Id", OtherKey = "ComputedDataId", IsUnique = true, IsForeignKey = false, DeleteRule = "NO ACTION")]
        public ManagementAccountsDocument ManagementAccountsDocuments
        {
            get
            {
                return this._ManagementAccountsDocuments.Entity;
            }
            set
            {
                ManagementAccountsDocument previousValue = this._ManagementAccountsDocuments.Entity;
                if (((previousValue != value) 
                            || (this._ManagementAccountsDocuments.HasLoadedOrAssignedValue == false)))
                {
                    this.OnManagementAccountsDocumentsChanging(value);
                    this.SendPropertyChanging("ManagementAccountsDocuments");
                    if ((previousValue != null))
                    {
                        this._ManagementAccountsDocuments.Entity = null;
                        previousValue.ComputedData = null;
                    }
                    this._ManagementAccountsDocuments.Entity = value;
                    if ((value != null))
                    {
                        value.ComputedData = this;
                    }
                    this.SendPropertyChanged("ManagementAccountsDocuments");
                    this.OnManagementAccountsDocumentsChanged();
                }
            }
        }

        /// <summary>
        /// Many-to-one link to ReportChart on ReportChartId. It follows the same steps as the Chart
        /// setter.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "ReportChart_ComputedData", Storage = "_ReportChart", ThisKey = "ReportChartId", OtherKey = "Id", IsForeignKey = true)]
        public ReportChart ReportChart
        {
            get
            {
                return this._ReportChart.Entity;
            }
            set
            {
                ReportChart previousValue = this._ReportChart.Entity;
                if (((previousValue != value) 
                            || (this._ReportChart.HasLoadedOrAssignedValue == false)))
                {
                    this.OnReportChartChanging(value);
                    this.SendPropertyChanging("ReportChart");
                    if ((previousValue != null))
                    {
                        this._ReportChart.Entity = null;
                        previousValue.ComputedData.Remove(this);
                    }
                    this._ReportChart.Entity = value;
                    if ((value != null))
                    {
                        this._ReportChartId = value.Id;
                        value.ComputedData.Add(this);
                    }
                    else
                    {
                        // With no report chart, ReportChartId becomes null.
                        this._ReportChartId = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("ReportChart");
                    this.OnReportChartChanged();
                }
            }
        }

        /// <summary>
        /// Child rows joined on Id = ComputedDataFinancialYear.ComputedDataId, with CASCADE
        /// recorded as the delete rule.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "ComputedData_ComputedDataFinancialYears", Storage = "_ComputedDataFinancialYears", ThisKey = "Id", OtherKey = "ComputedDataId", DeleteRule = "CASCADE")]
        public EntitySet<ComputedDataFinancialYear> ComputedDataFinancialYears
        {
            get
            {
                return this._ComputedDataFinancialYears;
            }
            set
            {
                // Replaces the contents in place, so the attach and detach callbacks run for the
                // items added and removed.
                this._ComputedDataFinancialYears.Assign(value);
            }
        }

        /// <summary>
        /// Change events for all properties of ComputedData, including the collection names raised
        /// by the attach and detach callbacks.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanging with no property name, using the shared static arguments.
        /// </summary>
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
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called by the EntitySet when a series is added. It announces the change for the
        /// collection and then points the series back at this object.
        /// </summary>
        private void attach_ComputedDataSeries(ComputedDataSeries entity)
        {
            this.SendPropertyChanging("ComputedDataSeries");
            // Setting the child's ComputedData lets the child's own association setter fill its
            // key with this Id.
            entity.ComputedData = this;
        }

        /// <summary>
        /// Called when a series is removed from the collection. It clears the child's back
        /// reference so the child no longer claims this parent.
        /// </summary>
        private void detach_ComputedDataSeries(ComputedDataSeries entity)
        {
            this.SendPropertyChanging("ComputedDataSeries");
            // Clearing the reference is left to the child's own setter, which decides what happens
            // to its key.
            entity.ComputedData = null;
        }

        /// <summary>
        /// Attach callback for financial years, following the same steps as
        /// attach_ComputedDataSeries.
        /// </summary>
        private void attach_ComputedDataFinancialYears(ComputedDataFinancialYear entity)
        {
            this.SendPropertyChanging("ComputedDataFinancialYears");
            entity.ComputedData = this;
        }

        /// <summary>
        /// Detach callback for financial years. It raises PropertyChanging for the collection and
        /// then clears the child's back reference.
        /// </summary>
        private void detach_ComputedDataFinancialYears(ComputedDataFinancialYear entity)
        {
            this.SendPropertyChanging("ComputedDataFinancialYears");
            entity.ComputedData = null;
        }

        #region Extensibility Method Definitions

        /// <summary>
        /// Partial hooks for ComputedData. Calls to any hook left unimplemented are removed.
        /// </summary>
        partial void OnCreated();

        /// <summary>
        /// Receives the proposed nullable value before ChartId changes. It is not called when the
        /// Chart setter rewrites the key.
        /// </summary>
        partial void OnChartIdChanging(int? value);

        partial void OnChartIdChanged();

        partial void OnChartIdDefaultChanging(int? value);

        partial void OnChartIdDefaultChanged();

        partial void OnChartSageIdChanging(int? value);

        partial void OnChartSageIdChanged();

        partial void OnClientIdChanging(int value);

        partial void OnClientIdChanged();

        partial void OnDateFromChanging(System.DateTime value);

        partial void OnDateFromChanged();

        partial void OnDateToChanging(System.DateTime value);

        partial void OnDateToChanged();

        partial void OnIdChanging(int value);

        partial void OnIdChanged();

        partial void OnIntervalTypeChanging(int value);

        partial void OnIntervalTypeChanged();

        partial void OnDepartmentsChanging(bool value);

        partial void OnDepartmentsChanged();

        partial void OnReportChartIdChanging(int? value);

        partial void OnReportChartIdChanged();

        partial void OnEndYearLedgerFilterChanging(bool value);

        partial void OnEndYearLedgerFilterChanged();

        partial void OnEndYearMoveReservesChanging(bool value);

        partial void OnEndYearMoveReservesChanged();

        partial void OnBudgetIdChanging(int? value);

        partial void OnBudgetIdChanged();

        partial void OnUseUnpostedChanging(bool value);

        partial void OnUseUnpostedChanged();

        /// <summary>
        /// Receives the new Chart before the old one is detached and before ChartId is updated.
        /// </summary>
        partial void OnChartChanging(Chart value);

        partial void OnChartChanged();

        partial void OnClientChanging(Client value);

        partial void OnClientChanged();

        /// <summary>
        /// Runs before the old document's back reference is cleared and before the new one is
        /// linked.
        /// </summary>
        partial void OnDepartmentalAccountsDocumentsChanging(DepartmentalAccountsDocument value);

        partial void OnDepartmentalAccountsDocumentsChanged();

        partial void OnManagementAccountsDocumentsChanging(ManagementAccountsDocument value);

        partial void OnManagementAccountsDocumentsChanged();

        partial void OnReportChartChanging(ReportChart value);

        partial void OnReportChartChanged();

        #endregion
    }
}
#pragma warning restore 1591
