/*
 * Maps one row of the JournalLedgerSplit table to an object for Devart LinqConnect. Each column
 * setter raises PropertyChanging and PropertyChanged around a real change. A split sits between
 * two links. It points up to its owning JournalLedgerHeader through an EntityRef and the
 * JournalLedgerHeaderId key, and it owns a collection of JournalLedgerUsage rows. The
 * JournalLedgerHeader setter keeps the reference, the foreign key and the header's split
 * collection consistent. The raw key setter refuses to change once the reference has been loaded
 * or assigned, so moving a split to another header must go through the reference property.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;

using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB
{
    /// <summary>
    /// Unlike the header's mapping, this table name is given without a quoted schema prefix.
    /// </summary>
    [Devart.Data.Linq.Mapping.TableAttribute(Name = "JournalLedgerSplit")]
    public class JournalLedgerSplit : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Attributes
        private int _Id;
        /// <summary>
        /// The foreign key to JournalLedgerHeader.Id. The JournalLedgerHeader setter writes this
        /// field directly, which bypasses the guard and the events in the JournalLedgerHeaderId
        /// property.
        /// </summary>
        private int _JournalLedgerHeaderId;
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
        private int _Deleted;
        private int _JournalLedgerHeaderNumber;
        private System.Nullable<System.DateTime> _CreatedDate;
        private System.Nullable<System.DateTime> _ModifiedDate;
        private int _SplitNumber;
        /// <summary>
        /// Holds the lazily linked parent header. It starts as a default EntityRef with no value
        /// assigned, which is the state the key guard and the reference setter test for.
        /// </summary>
        private EntityRef<JournalLedgerHeader> _JournalLedgerHeader;
        /// <summary>
        /// Holds the child usages. Like the header's split collection, it is created once and its
        /// add and remove callbacks are this class's attach and detach handlers.
        /// </summary>
        private EntitySet<JournalLedgerUsage> _JournalLedgerUsages;

        #endregion

        #region EntityRefs

        #endregion

        #region Associations

        /// <summary>
        /// Leaves the header reference unassigned and builds the usage collection with attach and
        /// detach callbacks. A new split therefore has no header until one is assigned or loaded.
        /// </summary>
        public JournalLedgerSplit()
        {
            _JournalLedgerHeader = default(EntityRef<JournalLedgerHeader>);
            _JournalLedgerUsages = new EntitySet<JournalLedgerUsage>(new Action<JournalLedgerUsage>(this.attach_JournalLedgerUsages), new Action<JournalLedgerUsage>(this.detach_JournalLedgerUsages));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Primary key. AutoSync.OnInsert has the mapper refresh it from the database after insert.
        /// Usages that point at this split match on this value.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", Name = "Id", DbType = "INTEGER NOT NULL", IsPrimaryKey = true, AutoSync = AutoSync.OnInsert, CanBeNull = false)]
        [Devart.Data.Linq.Mapping.CustomGeneratorAttribute(ClassName = "", Parameters = new object[] {
        })]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if ((_Id != value))
                {
                    this.SendPropertyChanging("Id");
                    _Id = value;

                    this.SendPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never keeps the foreign key out of concurrency checks on update, the same as
        /// the other non-key columns.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_JournalLedgerHeaderId", Name = "JournalLedgerHeaderId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int JournalLedgerHeaderId
        {
            get
            {
                return _JournalLedgerHeaderId;
            }
            set
            {
                if ((_JournalLedgerHeaderId != value))
                {
                    // Once the header reference has been loaded or assigned, changing the raw key
                    // would make it disagree with the referenced header, so the setter throws
                    // ForeignKeyReferenceAlreadyHasValueException instead. Set the
                    // JournalLedgerHeader property to change the owner of such a split. Assigning
                    // the same value as the current key is allowed, since it never reaches this
                    // test.
                    if (this._JournalLedgerHeader.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging("JournalLedgerHeaderId");
                    // Reached only while the reference is untouched. This is the path for setting
                    // the key by number without loading a header object.
                    _JournalLedgerHeaderId = value;

                    this.SendPropertyChanged("JournalLedgerHeaderId");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Date", Name = "Date", DbType = "DATETIME NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public System.DateTime Date
        {
            get
            {
                return _Date;
            }
            set
            {
                if ((_Date != value))
                {
                    this.SendPropertyChanging("Date");
                    _Date = value;

                    this.SendPropertyChanged("Date");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_TransactionTypeId", Name = "TransactionTypeId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int TransactionTypeId
        {
            get
            {
                return _TransactionTypeId;
            }
            set
            {
                if ((_TransactionTypeId != value))
                {
                    this.SendPropertyChanging("TransactionTypeId");
                    _TransactionTypeId = value;

                    this.SendPropertyChanged("TransactionTypeId");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_TransactionNumber", Name = "TransactionNumber", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int TransactionNumber
        {
            get
            {
                return _TransactionNumber;
            }
            set
            {
                if ((_TransactionNumber != value))
                {
                    this.SendPropertyChanging("TransactionNumber");
                    _TransactionNumber = value;

                    this.SendPropertyChanged("TransactionNumber");
                }
            }
        }

        /// <summary>
        /// NominalCode exists only on the split and has no counterpart column on the header. It is
        /// nullable VARCHAR.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_NominalCode", Name = "NominalCode", DbType = "VARCHAR", UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string NominalCode
        {
            get
            {
                return _NominalCode;
            }
            set
            {
                if ((_NominalCode != value))
                {
                    this.SendPropertyChanging("NominalCode");
                    _NominalCode = value;

                    this.SendPropertyChanged("NominalCode");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Details", Name = "Details", DbType = "VARCHAR", UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string Details
        {
            get
            {
                return _Details;
            }
            set
            {
                if ((_Details != value))
                {
                    this.SendPropertyChanging("Details");
                    _Details = value;

                    this.SendPropertyChanged("Details");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_GrossAmount", Name = "GrossAmount", DbType = "NUMERIC NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public decimal GrossAmount
        {
            get
            {
                return _GrossAmount;
            }
            set
            {
                if ((_GrossAmount != value))
                {
                    this.SendPropertyChanging("GrossAmount");
                    _GrossAmount = value;

                    this.SendPropertyChanged("GrossAmount");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_NetAmount", Name = "NetAmount", DbType = "NUMERIC NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public decimal NetAmount
        {
            get
            {
                return _NetAmount;
            }
            set
            {
                if ((_NetAmount != value))
                {
                    this.SendPropertyChanging("NetAmount");
                    _NetAmount = value;

                    this.SendPropertyChanged("NetAmount");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_TaxAmount", Name = "TaxAmount", DbType = "NUMERIC NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public decimal TaxAmount
        {
            get
            {
                return _TaxAmount;
            }
            set
            {
                if ((_TaxAmount != value))
                {
                    this.SendPropertyChanging("TaxAmount");
                    _TaxAmount = value;

                    this.SendPropertyChanged("TaxAmount");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceReference", Name = "InvoiceReference", DbType = "VARCHAR", UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string InvoiceReference
        {
            get
            {
                return _InvoiceReference;
            }
            set
            {
                if ((_InvoiceReference != value))
                {
                    this.SendPropertyChanging("InvoiceReference");
                    _InvoiceReference = value;

                    this.SendPropertyChanged("InvoiceReference");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_PaidFlag", Name = "PaidFlag", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int PaidFlag
        {
            get
            {
                return _PaidFlag;
            }
            set
            {
                if ((_PaidFlag != value))
                {
                    this.SendPropertyChanging("PaidFlag");
                    _PaidFlag = value;

                    this.SendPropertyChanged("PaidFlag");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Deleted", Name = "Deleted", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int Deleted
        {
            get
            {
                return _Deleted;
            }
            set
            {
                if ((_Deleted != value))
                {
                    this.SendPropertyChanging("Deleted");
                    _Deleted = value;

                    this.SendPropertyChanged("Deleted");
                }
            }
        }

        /// <summary>
        /// Stored separately from JournalLedgerHeaderId. The reference setter updates only the Id
        /// key, so this number is not changed when the split moves to another header.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_JournalLedgerHeaderNumber", Name = "JournalLedgerHeaderNumber", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int JournalLedgerHeaderNumber
        {
            get
            {
                return _JournalLedgerHeaderNumber;
            }
            set
            {
                if ((_JournalLedgerHeaderNumber != value))
                {
                    this.SendPropertyChanging("JournalLedgerHeaderNumber");
                    _JournalLedgerHeaderNumber = value;

                    this.SendPropertyChanged("JournalLedgerHeaderNumber");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_CreatedDate", Name = "CreatedDate", DbType = "DATETIME", UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                if ((_CreatedDate != value))
                {
                    this.SendPropertyChanging("CreatedDate");
                    _CreatedDate = value;

                    this.SendPropertyChanged("CreatedDate");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ModifiedDate", Name = "ModifiedDate", DbType = "DATETIME", UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public System.Nullable<System.DateTime> ModifiedDate
        {
            get
            {
                return _ModifiedDate;
            }
            set
            {
                if ((_ModifiedDate != value))
                {
                    this.SendPropertyChanging("ModifiedDate");
                    _ModifiedDate = value;

                    this.SendPropertyChanged("ModifiedDate");
                }
            }
        }

        /// <summary>
        /// An independent integer column. Nothing in this class assigns or renumbers SplitNumber
        /// when splits are added to or removed from a header.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_SplitNumber", Name = "SplitNumber", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int SplitNumber
        {
            get
            {
                return _SplitNumber;
            }
            set
            {
                if ((_SplitNumber != value))
                {
                    this.SendPropertyChanging("SplitNumber");
                    _SplitNumber = value;

                    this.SendPropertyChanged("SplitNumber");
                }
            }
        }

        #endregion

        #region Children

        #endregion

        #region Parents
        /// <summary>
        /// IsForeignKey marks this end as the side that holds the key. DeleteOnNull tells the
        /// mapper that a split whose header reference is set to null is to be deleted rather than
        /// left without a parent.
        /// </summary>
        [Devart.Data.Linq.Mapping.AssociationAttribute(Name = "JournalLedgerHeader_JournalLedgerSplit", Storage = "_JournalLedgerHeader", ThisKey = "JournalLedgerHeaderId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public JournalLedgerHeader JournalLedgerHeader
        {
            get
            {
                return this._JournalLedgerHeader.Entity;
            }
            set
            {
                // Reading Entity here captures the current header before anything is changed, so
                // the old header's collection can be updated below.
                JournalLedgerHeader previousValue = this._JournalLedgerHeader.Entity;
                // The setter proceeds when the header actually differs. It also proceeds when the
                // reference has never been loaded or assigned, so that even assigning null to a
                // fresh split marks the reference as assigned.
                if (((previousValue != value) 
                            || (this._JournalLedgerHeader.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("JournalLedgerHeader");
                    // The reference is cleared before Remove is called. Remove runs the old
                    // header's detach handler, which sets this property to null again. That nested
                    // call then finds null already stored and an assigned value, so it changes
                    // nothing instead of recursing.
                    if ((previousValue != null))
                    {
                        this._JournalLedgerHeader.Entity = null;
                        previousValue.JournalLedgerSplits.Remove(this);
                    }
                    // The new reference is stored before Add is called, so the nested set made by
                    // the attach handler sees the same header and stops.
                    this._JournalLedgerHeader.Entity = value;
                    if ((value != null))
                    {
                        // Example: assigning a header with Id 7 sets the key field to 7 directly,
                        // bypassing the guarded property setter. A header not yet inserted
                        // contributes whatever its Id holds at that moment.
                        this._JournalLedgerHeaderId = value.Id;
                        // Adding this split to the new header's collection runs that header's
                        // attach handler. The handler sets this property again, which does nothing
                        // because the value already matches.
                        value.JournalLedgerSplits.Add(this);
                    }
                    else
                    {
                        // With no header, the key field falls back to 0 through default(int). No
                        // event is raised for JournalLedgerHeaderId itself, only for
                        // JournalLedgerHeader.
                        this._JournalLedgerHeaderId = default(int);
                    }
                    // Raised only after the reference, the key and both headers' collections have
                    // all been updated.
                    this.SendPropertyChanged("JournalLedgerHeader");
                }
            }
        }
        #endregion

        #region Children

        /// <summary>
        /// Links this split's Id to each usage's JournalLedgerSplitId. DeleteRule CASCADE records
        /// that usages go when their split is deleted.
        /// </summary>
        [Devart.Data.Linq.Mapping.AssociationAttribute(Name = "JournalLedgerSplit_JournalLedgerUsage", Storage = "_JournalLedgerUsages", ThisKey = "Id", OtherKey = "JournalLedgerSplitId", DeleteRule = "CASCADE")]
        public EntitySet<JournalLedgerUsage> JournalLedgerUsages
        {
            get
            {
                return _JournalLedgerUsages;
            }
            set
            {
                // Copies the given items into the existing usage collection. Each item added or
                // removed runs the attach or detach handler.
                _JournalLedgerUsages.Assign(value);
            }
        }

        #endregion

        #region Parents

        #endregion

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The local handler copy guards against the last subscriber detaching between the null
        /// test and the call.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            PropertyChangingEventHandler handler = this.PropertyChanging;
            if ((handler != null))
            {
                handler(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Carries the name of the property about to change. Every setter in this class calls this
        /// overload before writing its field.
        /// </summary>
        protected virtual void SendPropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler handler = this.PropertyChanging;
            if ((handler != null))
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raised after the write, with the same property name that was sent before it.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler != null))
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Attachment handlers

        /// <summary>
        /// Runs when a usage is added to JournalLedgerUsages. It announces the collection change
        /// and then points the usage's JournalLedgerSplit property at this split.
        /// </summary>
        private void attach_JournalLedgerUsages(JournalLedgerUsage entity)
        {
            this.SendPropertyChanging("JournalLedgerUsages");
            entity.JournalLedgerSplit = this;
        }

        /// <summary>
        /// Runs when a usage is removed from the collection. It clears the usage's
        /// JournalLedgerSplit reference by setting it to null.
        /// </summary>
        private void detach_JournalLedgerUsages(JournalLedgerUsage entity)
        {
            this.SendPropertyChanging("JournalLedgerUsages");
            entity.JournalLedgerSplit = null;
        }

        #endregion

        /// <summary>
        /// One static empty-name args object is shared by all splits and used by the parameterless
        /// SendPropertyChanging overload.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
