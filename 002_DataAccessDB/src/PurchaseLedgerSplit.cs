/*
 * Maps one row of the PurchaseLedgerSplit table to an object that the Devart LINQ context can
 * query, track and save. Every column property follows the same pattern: compare, raise
 * PropertyChanging, write the field, then raise PropertyChanged, so a tracker subscribed to these
 * events sees each real edit. The split sits between two associations: it holds a foreign-key
 * reference to a PurchaseLedgerHeader and owns an EntitySet of PurchaseLedgerUsage rows. The
 * association setters and the set's attach and detach callbacks keep both ends of each link in
 * step. Once the header reference is loaded or assigned, the foreign-key integer must be changed
 * through that reference.
 */
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System;
using System.ComponentModel;

namespace DataAccessDB
{
    /// <summary>
    /// The escaped quotes put a quoted "main" schema prefix on the table name, so the library
    /// addresses the table as "main".PurchaseLedgerSplit in the SQL it builds.
    /// </summary>
    [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".PurchaseLedgerSplit")]
    public class PurchaseLedgerSplit : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// All instances share this one object, which the parameterless SendPropertyChanging
        /// passes, so signalling an unnamed change allocates no new event arguments; the empty name
        /// tells listeners the change is not tied to one property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        /// <summary>
        /// The Storage names in the ColumnAttributes below point the library at these backing
        /// fields, so it reads and writes them directly when materialising or saving rows, without
        /// going through the setters.
        /// </summary>
        private int _Id;
        
        private int _PurchaseLedgerHeaderId;
        
        /// <summary>
        /// This is a non-nullable DateTime, so a new split holds DateTime.MinValue until a date is
        /// set.
        /// </summary>
        private System.DateTime _Date;
        
        private int _TransactionTypeId;
        
        private int _TransactionNumber;
        
        private string _NominalCode;
        
        private string _Details;
        
        private decimal _GrossAmount;
        
        private decimal _NetAmount;
        
        private decimal _TaxAmount;
        
        private string _InvoiceReference;
        
        private int _PaidFlag;
        
        private int _PurchaseLedgerHeaderNumber;
        
        private int _Deleted;
        
        private System.Nullable<System.DateTime> _CreatedDate;
        
        private System.Nullable<System.DateTime> _ModifiedDate;

        private int _SplitNumber;
        
        /// <summary>
        /// This starts as the default struct, with no entity and nothing loaded or assigned; that
        /// state is what lets PurchaseLedgerHeaderId be set freely until the reference is touched.
        /// </summary>
        private EntityRef<PurchaseLedgerHeader> _PurchaseLedgerHeader;
        
        /// <summary>
        /// The constructor creates this set once and nothing replaces it: the property setter only
        /// reassigns its contents, so the attach and detach callbacks stay wired for the object's
        /// lifetime.
        /// </summary>
        private EntitySet<PurchaseLedgerUsage> _PurchaseLedgerUsages;
    
        public PurchaseLedgerSplit()
        {
            this._PurchaseLedgerHeader = default(EntityRef<PurchaseLedgerHeader>);
            // The two callbacks run when a usage is added to or removed from this set, and they
            // set the usage's back-reference so that the usage's own foreign key follows the
            // collection.
            this._PurchaseLedgerUsages = new EntitySet<PurchaseLedgerUsage>(new Action<PurchaseLedgerUsage>(this.attach_PurchaseLedgerUsages), new Action<PurchaseLedgerUsage>(this.detach_PurchaseLedgerUsages));
        }
        
        /// <summary>
        /// This is the primary key; AutoSync.OnInsert makes the library read the value back into
        /// _Id after an insert, so a split built in code holds 0 until it is submitted, unless it
        /// is set by hand.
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
                // Writing the same value raises no events, so no change is recorded;
                // PropertyChanging fires before the field is written so listeners can still read
                // the old value.
                if ((this._Id != value))
                {
                    this.SendPropertyChanging("Id");
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }
        
        /// <summary>
        /// UpdateCheck.Never keeps this column out of the optimistic concurrency check, so an
        /// update does not fail when only this value has changed in the database since the row was
        /// read; every other non-key column here has the same setting.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseLedgerHeaderId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int PurchaseLedgerHeaderId
        {
            get
            {
                return this._PurchaseLedgerHeaderId;
            }
            set
            {
                if ((this._PurchaseLedgerHeaderId != value))
                {
                    // Once the header reference has been loaded or assigned, the integer key may
                    // not change on its own, because it would then disagree with the referenced
                    // header; set PurchaseLedgerHeader instead, which rewrites this field itself.
                    if (this._PurchaseLedgerHeader.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging("PurchaseLedgerHeaderId");
                    this._PurchaseLedgerHeaderId = value;
                    this.SendPropertyChanged("PurchaseLedgerHeaderId");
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
        /// Without CanBeNull=false this string may be null; string != compares text, so assigning
        /// an equal string held in another instance raises nothing.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
        public string NominalCode
        {
            get
            {
                return this._NominalCode;
            }
            set
            {
                if ((this._NominalCode != value))
                {
                    this.SendPropertyChanging("NominalCode");
                    this._NominalCode = value;
                    this.SendPropertyChanged("NominalCode");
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
        
        /// <summary>
        /// Gross, net and tax are three independent columns: no setter here recalculates the
        /// others, so nothing in this class keeps a relation such as 120 = 100 + 20.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_GrossAmount", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public decimal GrossAmount
        {
            get
            {
                return this._GrossAmount;
            }
            set
            {
                if ((this._GrossAmount != value))
                {
                    this.SendPropertyChanging("GrossAmount");
                    this._GrossAmount = value;
                    this.SendPropertyChanged("GrossAmount");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NetAmount", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging("NetAmount");
                    this._NetAmount = value;
                    this.SendPropertyChanged("NetAmount");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TaxAmount", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging("TaxAmount");
                    this._TaxAmount = value;
                    this.SendPropertyChanged("TaxAmount");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceReference", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging("InvoiceReference");
                    this._InvoiceReference = value;
                    this.SendPropertyChanged("InvoiceReference");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PaidFlag", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging("PaidFlag");
                    this._PaidFlag = value;
                    this.SendPropertyChanged("PaidFlag");
                }
            }
        }
        
        /// <summary>
        /// This is a plain column with no association mapping; setting it never changes
        /// PurchaseLedgerHeaderId or the PurchaseLedgerHeader reference.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseLedgerHeaderNumber", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int PurchaseLedgerHeaderNumber
        {
            get
            {
                return this._PurchaseLedgerHeaderNumber;
            }
            set
            {
                if ((this._PurchaseLedgerHeaderNumber != value))
                {
                    this.SendPropertyChanging("PurchaseLedgerHeaderNumber");
                    this._PurchaseLedgerHeaderNumber = value;
                    this.SendPropertyChanged("PurchaseLedgerHeaderNumber");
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
                // The lifted comparison on Nullable<DateTime> treats null against null as equal,
                // so clearing an already empty date raises no events, while null against a value
                // counts as a change.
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

        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SplitNumber", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int SplitNumber
        {
            get
            {
                return this._SplitNumber;
            }
            set
            {
                if ((this._SplitNumber != value))
                {
                    this.SendPropertyChanging("SplitNumber");
                    this._SplitNumber = value;
                    this.SendPropertyChanged("SplitNumber");
                }
            }
        }
        
        /// <summary>
        /// This is the foreign-key side of the header link, where PurchaseLedgerHeaderId is matched
        /// to the header's Id; with DeleteOnNull, setting the reference to null lets the library
        /// delete this split on submit.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="PurchaseLedgerHeader_PurchaseLedgerSplit", Storage="_PurchaseLedgerHeader", ThisKey="PurchaseLedgerHeaderId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
        public PurchaseLedgerHeader PurchaseLedgerHeader
        {
            get
            {
                return this._PurchaseLedgerHeader.Entity;
            }
            set
            {
                PurchaseLedgerHeader previousValue = this._PurchaseLedgerHeader.Entity;
                // The second test lets the very first assignment go through even when it equals
                // the current entity, for example null on a fresh split, so the reference's Entity
                // is still written.
                if (((previousValue != value) 
                            || (this._PurchaseLedgerHeader.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("PurchaseLedgerHeader");
                    if ((previousValue != null))
                    {
                        // The reference is cleared before this split is removed from the old
                        // header's collection, so a callback that sets this property back to null
                        // during Remove finds previousValue already null on a reference that held
                        // a value, and the nested call returns instead of recursing.
                        this._PurchaseLedgerHeader.Entity = null;
                        previousValue.PurchaseLedgerSplits.Remove(this);
                    }
                    // The new header is set before this split is added to its collection for the
                    // same reason: a callback that assigns the same header back here finds it
                    // already in place and returns at once.
                    this._PurchaseLedgerHeader.Entity = value;
                    if ((value != null))
                    {
                        // The key is copied from value.Id at this moment, so a header whose Id is
                        // still 0 leaves 0 here; the field is written directly, which skips the
                        // guard in PurchaseLedgerHeaderId and raises no event for that property.
                        this._PurchaseLedgerHeaderId = value.Id;
                        value.PurchaseLedgerSplits.Add(this);
                    }
                    else
                    {
                        // Clearing the reference resets the key to 0.
                        this._PurchaseLedgerHeaderId = default(int);
                    }
                    this.SendPropertyChanged("PurchaseLedgerHeader");
                }
            }
        }
        
        /// <summary>
        /// This is the parent side of the usage link, covering usage rows whose
        /// PurchaseLedgerSplitId equals this Id; DeleteRule names the CASCADE rule for this
        /// relation in the mapping.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="PurchaseLedgerSplit_PurchaseLedgerUsage", Storage="_PurchaseLedgerUsages", ThisKey="Id", OtherKey="PurchaseLedgerSplitId", DeleteRule="CASCADE")]
        public EntitySet<PurchaseLedgerUsage> PurchaseLedgerUsages
        {
            get
            {
                return this._PurchaseLedgerUsages;
            }
            set
            {
                // Assign replaces the contents of the existing set instead of swapping the object,
                // so the set built in the constructor, with its callbacks, stays in use.
                this._PurchaseLedgerUsages.Assign(value);
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Being virtual, these notification methods can be overridden in a subclass; this overload
        /// sends the shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // Nothing is raised when no handler is attached.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanging(String propertyName)
        {
            if ((this.PropertyChanging != null))
            {
                // New arguments are built for each call because each one carries the property
                // name.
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
        /// This runs when a usage is added to this set: it signals the collection change first,
        /// then points the usage at this split, whose setter records the split and copies this Id
        /// into the usage's key.
        /// </summary>
        private void attach_PurchaseLedgerUsages(PurchaseLedgerUsage entity)
        {
            this.SendPropertyChanging("PurchaseLedgerUsages");
            entity.PurchaseLedgerSplit = this;
        }
        
        /// <summary>
        /// This runs when a usage is removed from this set: it clears the usage's reference, which
        /// sets that usage's key to 0, and because that association has DeleteOnNull the usage is
        /// deleted on the next submit rather than left without a split.
        /// </summary>
        private void detach_PurchaseLedgerUsages(PurchaseLedgerUsage entity)
        {
            this.SendPropertyChanging("PurchaseLedgerUsages");
            entity.PurchaseLedgerSplit = null;
        }
    }
}
