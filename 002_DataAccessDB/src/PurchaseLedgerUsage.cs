/*
 * Maps one row of the PurchaseLedgerUsage table, the child side of the link from
 * PurchaseLedgerSplit. Its column properties follow the same pattern of compare, PropertyChanging,
 * write and PropertyChanged, so the context can track edits. A usage points to its split through
 * PurchaseLedgerSplitId and an EntityRef. The PurchaseLedgerSplit setter and the split's attach
 * and detach callbacks call each other, and the order of steps in that setter stops the calls from
 * looping. The integer key can be set freely only while the reference is untouched.
 */
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System;
using System.ComponentModel;

namespace DataAccessDB
{
    /// <summary>
    /// As with the split table, the name carries the quoted "main" schema prefix.
    /// </summary>
    [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".PurchaseLedgerUsage")]
    public class PurchaseLedgerUsage : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// These shared empty-name arguments serve the parameterless SendPropertyChanging, so no
        /// new object is built for each call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _Id;
        
        private int _PurchaseLedgerSplitId;
        
        private System.DateTime _Date;
        
        private decimal _Amount;
        
        private string _Details;
        
        private int _TransactionTypeId;
        
        private int _TransactionNumber;
        
        private int _PurchaseLedgerSplitNumber;
        
        private int _PurchaseLedgerSplitCrossReference;
        
        private int _Deleted;
        
        private System.Nullable<System.DateTime> _CreatedDate;
        
        private System.Nullable<System.DateTime> _ModifiedDate;
        
        /// <summary>
        /// The usage holds no EntitySet, so this reference is its only association; it starts
        /// empty, with nothing loaded or assigned.
        /// </summary>
        private EntityRef<PurchaseLedgerSplit> _PurchaseLedgerSplit;
    
        public PurchaseLedgerUsage()
        {
            this._PurchaseLedgerSplit = default(EntityRef<PurchaseLedgerSplit>);
        }
        
        /// <summary>
        /// AutoSync.OnInsert copies the key back into _Id after an insert, so a usage created in
        /// code keeps 0 until it is submitted, unless it is set by hand.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true)]
        [global::Devart.Data.Linq.Mapping.CustomGeneratorAttribute(ClassName="", Parameters=new object[] { })]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Unchanged values raise no events; Changing fires before the write so listeners
                // still see the old value.
                if ((this._Id != value))
                {
                    this.SendPropertyChanging("Id");
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseLedgerSplitId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int PurchaseLedgerSplitId
        {
            get
            {
                return this._PurchaseLedgerSplitId;
            }
            set
            {
                if ((this._PurchaseLedgerSplitId != value))
                {
                    // Once PurchaseLedgerSplit has been loaded or assigned, changing the key alone
                    // throws ForeignKeyReferenceAlreadyHasValueException; set the
                    // PurchaseLedgerSplit reference instead, which rewrites this field directly.
                    if (this._PurchaseLedgerSplit.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging("PurchaseLedgerSplitId");
                    this._PurchaseLedgerSplitId = value;
                    this.SendPropertyChanged("PurchaseLedgerSplitId");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public System.DateTime Date
        {
            get
            {
                return this._Date;
            }
            set
            {
                if ((this._Date != value))
                {
                    this.SendPropertyChanging("Date");
                    this._Date = value;
                    this.SendPropertyChanged("Date");
                }
            }
        }
        
        /// <summary>
        /// The amount is stored as given; nothing here checks it against the split's amounts or
        /// limits its sign.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public decimal Amount
        {
            get
            {
                return this._Amount;
            }
            set
            {
                if ((this._Amount != value))
                {
                    this.SendPropertyChanging("Amount");
                    this._Amount = value;
                    this.SendPropertyChanged("Amount");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Details", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
        public string Details
        {
            get
            {
                return this._Details;
            }
            set
            {
                if ((this._Details != value))
                {
                    this.SendPropertyChanging("Details");
                    this._Details = value;
                    this.SendPropertyChanged("Details");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionTypeId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging("TransactionTypeId");
                    this._TransactionTypeId = value;
                    this.SendPropertyChanged("TransactionTypeId");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionNumber", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging("TransactionNumber");
                    this._TransactionNumber = value;
                    this.SendPropertyChanged("TransactionNumber");
                }
            }
        }
        
        /// <summary>
        /// This and PurchaseLedgerSplitCrossReference are plain columns with no association
        /// mapping; changing them never moves the usage to another split, since only
        /// PurchaseLedgerSplitId takes part in the association.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseLedgerSplitNumber", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int PurchaseLedgerSplitNumber
        {
            get
            {
                return this._PurchaseLedgerSplitNumber;
            }
            set
            {
                if ((this._PurchaseLedgerSplitNumber != value))
                {
                    this.SendPropertyChanging("PurchaseLedgerSplitNumber");
                    this._PurchaseLedgerSplitNumber = value;
                    this.SendPropertyChanged("PurchaseLedgerSplitNumber");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseLedgerSplitCrossReference", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int PurchaseLedgerSplitCrossReference
        {
            get
            {
                return this._PurchaseLedgerSplitCrossReference;
            }
            set
            {
                if ((this._PurchaseLedgerSplitCrossReference != value))
                {
                    this.SendPropertyChanging("PurchaseLedgerSplitCrossReference");
                    this._PurchaseLedgerSplitCrossReference = value;
                    this.SendPropertyChanged("PurchaseLedgerSplitCrossReference");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging("Deleted");
                    this._Deleted = value;
                    this.SendPropertyChanged("Deleted");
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
                // Null equals null here, so clearing an already empty date raises no events.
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
        
        /// <summary>
        /// This joins PurchaseLedgerSplitId to the split's Id; with DeleteOnNull, setting the
        /// reference to null, either directly or through the split's detach callback, makes the
        /// library delete this usage on submit.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="PurchaseLedgerSplit_PurchaseLedgerUsage", Storage="_PurchaseLedgerSplit", ThisKey="PurchaseLedgerSplitId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
        public PurchaseLedgerSplit PurchaseLedgerSplit
        {
            get
            {
                return this._PurchaseLedgerSplit.Entity;
            }
            set
            {
                PurchaseLedgerSplit previousValue = this._PurchaseLedgerSplit.Entity;
                // The second test lets the first assignment run even when it matches the current
                // entity, such as null on a new usage.
                if (((previousValue != value) 
                            || (this._PurchaseLedgerSplit.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("PurchaseLedgerSplit");
                    if ((previousValue != null))
                    {
                        // Trace for moving a usage from split A to split B: previousValue is A,
                        // and the reference is cleared. A.PurchaseLedgerUsages.Remove then runs
                        // detach_PurchaseLedgerUsages, which sets this property to null. That
                        // nested call sees previousValue null equal to value null on a reference
                        // that already held a value, so it returns without recursing.
                        this._PurchaseLedgerSplit.Entity = null;
                        previousValue.PurchaseLedgerUsages.Remove(this);
                    }
                    // The reference is set to B before B.PurchaseLedgerUsages.Add, so the attach
                    // callback's assignment of B finds B already in place and returns at once.
                    this._PurchaseLedgerSplit.Entity = value;
                    if ((value != null))
                    {
                        // This copies B's Id as it is now, so a split whose Id is still 0 gives 0;
                        // the field is written directly, which bypasses the guard in
                        // PurchaseLedgerSplitId and raises no event for it.
                        this._PurchaseLedgerSplitId = value.Id;
                        value.PurchaseLedgerUsages.Add(this);
                    }
                    else
                    {
                        // A null reference resets the key to 0.
                        this._PurchaseLedgerSplitId = default(int);
                    }
                    this.SendPropertyChanged("PurchaseLedgerSplit");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Nothing is raised when no handler is attached; this overload sends the shared empty-name
        /// arguments, while the others build new arguments carrying the property name.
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
    }
}
