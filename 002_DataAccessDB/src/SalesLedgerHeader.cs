/*
 * Maps one row of main.SalesLedgerHeader onto a tracked object holding the Date, amount,
 * reference, flag and timestamp columns plus links to an Import, a SalesClient, a TransactionType
 * and child SalesLedgerSplit rows. Each scalar setter ignores a value equal to the stored one.
 * Otherwise it calls its OnXChanging hook, raises PropertyChanging, stores the value, raises
 * PropertyChanged and calls OnXChanged. Each foreign-key column is paired with a reference: while
 * the reference is loaded or assigned, the column changes only through the reference setter. That
 * setter also moves this header between the old and new parents' collections. The SalesClient link
 * mirrors SalesClient.SalesLedgerHeaders, whose attach and detach callbacks call back into this
 * class's SalesClient setter.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System.Data.Common;
namespace DataAccessDB
{
    [global::Devart.Data.Linq.Mapping.TableAttribute(Name = "\"main\".SalesLedgerHeader")]
    public partial class SalesLedgerHeader : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared empty-name arguments used only by the parameterless SendPropertyChanging
        /// overload.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _Id;
        
        /// <summary>
        /// Foreign key paired with _SalesClient; the SalesClient setter writes it directly.
        /// </summary>
        private int _SalesClientId;
        
        private System.DateTime _Date;
        
        /// <summary>
        /// Foreign key paired with _TransactionTypes, kept in step by the TransactionTypes setter.
        /// </summary>
        private int _TransactionTypeId;
        
        private int _TransactionNumber;
        
        /// <summary>
        /// The three amounts map to NUMERIC NOT NULL columns and are set independently; nothing in
        /// this class derives one amount from the others.
        /// </summary>
        private decimal _GrossAmount;
        
        private decimal _NetAmount;
        
        private decimal _TaxAmount;
        
        private string _Details;
        
        private string _InvoiceReference;
        
        /// <summary>
        /// Held separately from _InvoiceReference; no code here converts between them.
        /// </summary>
        private int _InvoiceReferenceNumeric;
        
        /// <summary>
        /// Nullable because the DATETIME column allows NULL; _CreatedDate and _ModifiedDate follow
        /// the same rule.
        /// </summary>
        private System.Nullable<System.DateTime> _DueDate;
        
        /// <summary>
        /// Stored as an INTEGER; the code places no range on the value, and _Deleted is held the
        /// same way.
        /// </summary>
        private int _PaidFlag;
        
        private int _HeaderNumber;
        
        private int _ImportId;
        
        private int _Deleted;
        
        private System.Nullable<System.DateTime> _CreatedDate;
        
        private System.Nullable<System.DateTime> _ModifiedDate;
        
        private EntityRef<Import> _Import;
        
        private EntityRef<SalesClient> _SalesClient;
        
        /// <summary>
        /// Child splits whose SalesLedgerHeaderId equals this Id, wired in the constructor to the
        /// attach and detach callbacks at the end of the class.
        /// </summary>
        private EntitySet<SalesLedgerSplit> _SalesLedgerSplits;
        
        private EntityRef<TransactionType> _TransactionTypes;

        public SalesLedgerHeader()
        {
            this._Import = default(EntityRef<Import>);
            this._SalesClient = default(EntityRef<SalesClient>);
            // The split set is the only association created with callbacks; the three references
            // start empty and unloaded.
            this._SalesLedgerSplits = new EntitySet<SalesLedgerSplit>(new Action<SalesLedgerSplit>(this.attach_SalesLedgerSplits), new Action<SalesLedgerSplit>(this.detach_SalesLedgerSplits));
            this._TransactionTypes = default(EntityRef<TransactionType>);
        }


        /// <summary>
        /// The key is not flagged IsDbGenerated, but AutoSync.OnInsert still refreshes _Id from the
        /// stored row after the insert.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "INTEGER NOT NULL", IsPrimaryKey = true, CanBeNull = false)]
        [global::Devart.Data.Linq.Mapping.CustomGeneratorAttribute(ClassName = "", Parameters = new object[] { })]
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
                    this.OnIdChanging(value);
                    this.SendPropertyChanging("Id");
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }
        
        /// <summary>
        /// Can be edited directly only until the SalesClient reference is loaded or assigned.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_SalesClientId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int SalesClientId
        {
            get
            {
                return this._SalesClientId;
            }
            set
            {
                if ((this._SalesClientId != value))
                {
                    // The equality test runs before this check. Example: with SalesClient set to a
                    // client whose Id is 5, assigning 5 does nothing, while assigning 6 throws
                    // ForeignKeyReferenceAlreadyHasValueException and leaves the id at 5.
                    if (this._SalesClient.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnSalesClientIdChanging(value);
                    this.SendPropertyChanging("SalesClientId");
                    this._SalesClientId = value;
                    this.SendPropertyChanged("SalesClientId");
                    this.OnSalesClientIdChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Date", DbType = "DATETIME NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public System.DateTime Date
        {
            get
            {
                return this._Date;
            }
            set
            {
                // DateTime != compares ticks only, so replacing a value with one of the same ticks
                // but a different Kind raises no events and keeps the old Kind.
                if ((this._Date != value))
                {
                    this.OnDateChanging(value);
                    this.SendPropertyChanging("Date");
                    this._Date = value;
                    this.SendPropertyChanged("Date");
                    this.OnDateChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_TransactionTypeId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int TransactionTypeId
        {
            get
            {
                return this._TransactionTypeId;
            }
            set
            {
                if ((this._TransactionTypeId != value))
                {
                    // Guards against the id drifting from the TransactionTypes reference; assign
                    // the reference instead once it is loaded or assigned.
                    if (this._TransactionTypes.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnTransactionTypeIdChanging(value);
                    this.SendPropertyChanging("TransactionTypeId");
                    this._TransactionTypeId = value;
                    this.SendPropertyChanged("TransactionTypeId");
                    this.OnTransactionTypeIdChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_TransactionNumber", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int TransactionNumber
        {
            get
            {
                return this._TransactionNumber;
            }
            set
            {
                if ((this._TransactionNumber != value))
                {
                    this.OnTransactionNumberChanging(value);
                    this.SendPropertyChanging("TransactionNumber");
                    this._TransactionNumber = value;
                    this.SendPropertyChanged("TransactionNumber");
                    this.OnTransactionNumberChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_GrossAmount", DbType = "NUMERIC NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public decimal GrossAmount
        {
            get
            {
                return this._GrossAmount;
            }
            set
            {
                // Decimal comparison is numeric, so 10.0m and 10.00m are equal: assigning the
                // second keeps the first value's scale and raises nothing. The same holds for
                // NetAmount and TaxAmount.
                if ((this._GrossAmount != value))
                {
                    this.OnGrossAmountChanging(value);
                    this.SendPropertyChanging("GrossAmount");
                    this._GrossAmount = value;
                    this.SendPropertyChanged("GrossAmount");
                    this.OnGrossAmountChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_NetAmount", DbType = "NUMERIC NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public decimal NetAmount
        {
            get
            {
                return this._NetAmount;
            }
            set
            {
                if ((this._NetAmount != value))
                {
                    this.OnNetAmountChanging(value);
                    this.SendPropertyChanging("NetAmount");
                    this._NetAmount = value;
                    this.SendPropertyChanged("NetAmount");
                    this.OnNetAmountChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_TaxAmount", DbType = "NUMERIC NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public decimal TaxAmount
        {
            get
            {
                return this._TaxAmount;
            }
            set
            {
                if ((this._TaxAmount != value))
                {
                    this.OnTaxAmountChanging(value);
                    this.SendPropertyChanging("TaxAmount");
                    this._TaxAmount = value;
                    this.SendPropertyChanged("TaxAmount");
                    this.OnTaxAmountChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Details", DbType = "VARCHAR", UpdateCheck = UpdateCheck.Never)]
        public string Details
        {
            get
            {
                return this._Details;
            }
            set
            {
                // Details may be null because its column allows NULL; null and an empty string
                // compare unequal, so switching between them raises both events.
                if ((this._Details != value))
                {
                    this.OnDetailsChanging(value);
                    this.SendPropertyChanging("Details");
                    this._Details = value;
                    this.SendPropertyChanged("Details");
                    this.OnDetailsChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceReference", DbType = "VARCHAR", UpdateCheck = UpdateCheck.Never)]
        public string InvoiceReference
        {
            get
            {
                return this._InvoiceReference;
            }
            set
            {
                if ((this._InvoiceReference != value))
                {
                    this.OnInvoiceReferenceChanging(value);
                    this.SendPropertyChanging("InvoiceReference");
                    this._InvoiceReference = value;
                    this.SendPropertyChanged("InvoiceReference");
                    this.OnInvoiceReferenceChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceReferenceNumeric", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int InvoiceReferenceNumeric
        {
            get
            {
                return this._InvoiceReferenceNumeric;
            }
            set
            {
                if ((this._InvoiceReferenceNumeric != value))
                {
                    this.OnInvoiceReferenceNumericChanging(value);
                    this.SendPropertyChanging("InvoiceReferenceNumeric");
                    this._InvoiceReferenceNumeric = value;
                    this.SendPropertyChanged("InvoiceReferenceNumeric");
                    this.OnInvoiceReferenceNumericChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_DueDate", DbType = "DATETIME", UpdateCheck = UpdateCheck.Never)]
        public System.Nullable<System.DateTime> DueDate
        {
            get
            {
                return this._DueDate;
            }
            set
            {
                // The lifted != treats two nulls as equal and a null against any date as a change.
                if ((this._DueDate != value))
                {
                    this.OnDueDateChanging(value);
                    this.SendPropertyChanging("DueDate");
                    this._DueDate = value;
                    this.SendPropertyChanged("DueDate");
                    this.OnDueDateChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_PaidFlag", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int PaidFlag
        {
            get
            {
                return this._PaidFlag;
            }
            set
            {
                if ((this._PaidFlag != value))
                {
                    this.OnPaidFlagChanging(value);
                    this.SendPropertyChanging("PaidFlag");
                    this._PaidFlag = value;
                    this.SendPropertyChanged("PaidFlag");
                    this.OnPaidFlagChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_HeaderNumber", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int HeaderNumber
        {
            get
            {
                return this._HeaderNumber;
            }
            set
            {
                if ((this._HeaderNumber != value))
                {
                    this.OnHeaderNumberChanging(value);
                    this.SendPropertyChanging("HeaderNumber");
                    this._HeaderNumber = value;
                    this.SendPropertyChanged("HeaderNumber");
                    this.OnHeaderNumberChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ImportId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int ImportId
        {
            get
            {
                return this._ImportId;
            }
            set
            {
                if ((this._ImportId != value))
                {
                    // Same rule as SalesClientId: once the Import reference is loaded or assigned,
                    // the id follows Import.Id and direct edits throw.
                    if (this._Import.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnImportIdChanging(value);
                    this.SendPropertyChanging("ImportId");
                    this._ImportId = value;
                    this.SendPropertyChanged("ImportId");
                    this.OnImportIdChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Deleted", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public int Deleted
        {
            get
            {
                return this._Deleted;
            }
            set
            {
                if ((this._Deleted != value))
                {
                    this.OnDeletedChanging(value);
                    this.SendPropertyChanging("Deleted");
                    this._Deleted = value;
                    this.SendPropertyChanged("Deleted");
                    this.OnDeletedChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_CreatedDate", DbType = "DATETIME", UpdateCheck = UpdateCheck.Never)]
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
                    this.OnCreatedDateChanging(value);
                    this.SendPropertyChanging("CreatedDate");
                    this._CreatedDate = value;
                    this.SendPropertyChanged("CreatedDate");
                    this.OnCreatedDateChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ModifiedDate", DbType = "DATETIME", UpdateCheck = UpdateCheck.Never)]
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
                    this.OnModifiedDateChanging(value);
                    this.SendPropertyChanging("ModifiedDate");
                    this._ModifiedDate = value;
                    this.SendPropertyChanged("ModifiedDate");
                    this.OnModifiedDateChanged();
                }
            }
        }
        
        /// <summary>
        /// DeleteOnNull asks the mapping layer to delete this header when Import is set to null;
        /// ThisKey ImportId is matched against the Import's Id.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "Import_SalesLedgerHeader", Storage = "_Import", ThisKey = "ImportId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public Import Import
        {
            get
            {
                return this._Import.Entity;
            }
            set
            {
                Import previousValue = this._Import.Entity;
                // Runs when the entity differs, or when the reference was never loaded or
                // assigned, so a first assignment of null still marks the reference assigned and
                // sets _ImportId to 0.
                if (((previousValue != value) 
                            || (this._Import.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("Import");
                    if ((previousValue != null))
                    {
                        // Clearing the reference before removing this header from the old Import's
                        // set means a nested assignment of null finds nothing to change.
                        this._Import.Entity = null;
                        previousValue.SalesLedgerHeaders.Remove(this);
                    }
                    this._Import.Entity = value;
                    if ((value != null))
                    {
                        // Writes the field directly because the ImportId setter would throw now
                        // that the reference is assigned; ImportId hooks and notifications are not
                        // raised.
                        this._ImportId = value.Id;
                        value.SalesLedgerHeaders.Add(this);
                    }
                    else
                    {
                        this._ImportId = default(int);
                    }
                    this.SendPropertyChanged("Import");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "SalesClient_SalesLedgerHeader", Storage = "_SalesClient", ThisKey = "SalesClientId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public SalesClient SalesClient
        {
            get
            {
                return this._SalesClient.Entity;
            }
            set
            {
                SalesClient previousValue = this._SalesClient.Entity;
                // Example: header h belongs to client a and is moved to client b with Id 9. h's
                // reference is cleared, and a.SalesLedgerHeaders.Remove(h) runs a's detach
                // callback, which sets h.SalesClient to null; that nested call sees null against
                // null on an assigned reference and does nothing. The reference then becomes b,
                // _SalesClientId becomes 9, and b.SalesLedgerHeaders.Add(h) runs b's attach
                // callback, whose h.SalesClient = b sees no change and stops.
                if (((previousValue != value) 
                            || (this._SalesClient.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("SalesClient");
                    if ((previousValue != null))
                    {
                        // Clearing first is what turns the nested detach call into a no-op.
                        this._SalesClient.Entity = null;
                        previousValue.SalesLedgerHeaders.Remove(this);
                    }
                    // Stored before the Add so the nested attach call finds this value already in
                    // place.
                    this._SalesClient.Entity = value;
                    if ((value != null))
                    {
                        this._SalesClientId = value.Id;
                        value.SalesLedgerHeaders.Add(this);
                    }
                    else
                    {
                        // With no client the id falls back to 0.
                        this._SalesClientId = default(int);
                    }
                    this.SendPropertyChanged("SalesClient");
                }
            }
        }
        
        /// <summary>
        /// The CASCADE rule describes the database deleting splits with their header; ThisKey Id is
        /// matched against each split's SalesLedgerHeaderId.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "SalesLedgerHeader_SalesLedgerSplit", Storage = "_SalesLedgerSplits", ThisKey = "Id", OtherKey = "SalesLedgerHeaderId", DeleteRule = "CASCADE")]
        public EntitySet<SalesLedgerSplit> SalesLedgerSplits
        {
            get
            {
                return this._SalesLedgerSplits;
            }
            set
            {
                // Assign fills the existing set instead of replacing it, so the attach and detach
                // callbacks keep running for the entities moved in and out.
                this._SalesLedgerSplits.Assign(value);
            }
        }
        
        /// <summary>
        /// A single TransactionType reference stored in _TransactionTypes; DeleteOnNull asks the
        /// mapping layer to delete this header when it is set to null.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "TransactionType_SalesLedgerHeader", Storage = "_TransactionTypes", ThisKey = "TransactionTypeId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public TransactionType TransactionTypes
        {
            get
            {
                return this._TransactionTypes.Entity;
            }
            set
            {
                TransactionType previousValue = this._TransactionTypes.Entity;
                // Same pattern as SalesClient: the reference is cleared before leaving the old
                // type's collection and set before joining the new one, so nested assignments see
                // no change.
                if (((previousValue != value) 
                            || (this._TransactionTypes.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("TransactionTypes");
                    if ((previousValue != null))
                    {
                        this._TransactionTypes.Entity = null;
                        previousValue.SalesLedgerHeaders.Remove(this);
                    }
                    this._TransactionTypes.Entity = value;
                    if ((value != null))
                    {
                        this._TransactionTypeId = value.Id;
                        // Example: assigning a TransactionType with Id 3 makes TransactionTypeId
                        // read 3 without running its setter, which would throw now that the
                        // reference is assigned.
                        value.SalesLedgerHeaders.Add(this);
                    }
                    else
                    {
                        this._TransactionTypeId = default(int);
                    }
                    this.SendPropertyChanged("TransactionTypes");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;

        #region Changing and Changed Handlers
        /// <summary>
        /// Partial hooks called by the setters in Changing-then-Changed order; unimplemented ones
        /// are removed together with their calls.
        /// </summary>
        partial void OnIdChanged();

        partial void OnIdChanging(int value);
        partial void OnSalesClientIdChanged();

        partial void OnSalesClientIdChanging(int value);

        partial void OnDateChanging(System.DateTime value);

        partial void OnDateChanged();

        partial void OnTransactionTypeIdChanging(int value);

        partial void OnTransactionTypeIdChanged();

        partial void OnTransactionNumberChanging(int value);

        partial void OnTransactionNumberChanged();

        partial void OnGrossAmountChanging(decimal value);

        partial void OnGrossAmountChanged();

        partial void OnNetAmountChanging(decimal value);

        partial void OnNetAmountChanged();

        partial void OnTaxAmountChanging(decimal value);

        partial void OnTaxAmountChanged();

        partial void OnDetailsChanging(string value);

        partial void OnDetailsChanged();

        partial void OnInvoiceReferenceChanging(string value);

        partial void OnInvoiceReferenceChanged();

        partial void OnInvoiceReferenceNumericChanging(int value);

        partial void OnInvoiceReferenceNumericChanged();

        partial void OnDueDateChanging(System.Nullable<System.DateTime> value);

        partial void OnDueDateChanged();

        partial void OnPaidFlagChanging(int value);

        partial void OnPaidFlagChanged();

        partial void OnHeaderNumberChanging(int value);

        partial void OnHeaderNumberChanged();

        partial void OnImportIdChanging(int value);

        partial void OnImportIdChanged();

        partial void OnDeletedChanging(int value);

        partial void OnDeletedChanged();

        partial void OnCreatedDateChanging(System.Nullable<System.DateTime> value);

        partial void OnCreatedDateChanged();

        partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);

        partial void OnModifiedDateChanged();
        #endregion

        protected virtual void SendPropertyChanging()
        {
            // Copied to a local so a subscriber removed on another thread between the null check
            // and the call cannot cause a NullReferenceException.
            PropertyChangingEventHandler handler = this.PropertyChanging;

            if ((handler != null))
            {
                handler(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler handler = this.PropertyChanging;
            if ((handler != null))
            {
                // Allocates new arguments for each call, carrying the property name given by the
                // setter.
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        
        protected virtual void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler != null))
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        private void attach_SalesLedgerSplits(SalesLedgerSplit entity)
        {
            this.SendPropertyChanging("SalesLedgerSplits");
            // Runs when a split joins SalesLedgerSplits; setting its SalesLedgerHeader ties the
            // split to this header.
            entity.SalesLedgerHeader = this;
        }
        
        private void detach_SalesLedgerSplits(SalesLedgerSplit entity)
        {
            this.SendPropertyChanging("SalesLedgerSplits");
            // Runs when a split leaves the set and clears its SalesLedgerHeader.
            entity.SalesLedgerHeader = null;
        }
    }
}
