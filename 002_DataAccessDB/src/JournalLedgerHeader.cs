/*
 * Maps one row of the quoted, schema-qualified JournalLedgerHeader table to an object for Devart
 * LinqConnect. Each column is a property whose setter does nothing when the value is unchanged,
 * and otherwise raises PropertyChanging, stores the value and then raises PropertyChanged. The
 * header owns a collection of JournalLedgerSplit rows that point back to it through the split's
 * JournalLedgerHeaderId. Adding a split to that collection or removing one runs the attach or
 * detach handler, which sets or clears the split's back-reference so both sides of the link stay
 * in step.
 */
using System.ComponentModel;
using System;

using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB
{
    /// <summary>
    /// The table name carries its own double quotes, so the schema prefix and the table name reach
    /// SQL as written, with no further quoting of that part.
    /// </summary>
    [Devart.Data.Linq.Mapping.TableAttribute(Name = "\"main\".JournalLedgerHeader")]
    public class JournalLedgerHeader : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Attributes
        private int _Id;
        private System.DateTime _Date;
        private string _AccountReference;
        private int _TransactionTypeId;
        private int _TransactionNumber;
        private decimal _GrossAmount;
        private decimal _NetAmount;
        private decimal _TaxAmount;
        private string _Details;
        private string _InvoiceReference;
        private int _InvoiceReferenceNumeric;
        private System.Nullable<System.DateTime> _DueDate;
        private int _PaidFlag;
        private int _HeaderNumber;
        private int _ImportId;
        private int _Deleted;
        private System.Nullable<System.DateTime> _CreatedDate;
        private System.Nullable<System.DateTime> _ModifiedDate;
        /// <summary>
        /// Holds the child splits. It is created once in the constructor and never replaced; the
        /// JournalLedgerSplits setter copies items into it rather than swapping the instance, so
        /// the attach and detach callbacks stay wired.
        /// </summary>
        private EntitySet<JournalLedgerSplit> _JournalLedgerSplits;

        #endregion

        #region EntityRefs

        #endregion

        #region Associations

        /// <summary>
        /// Builds the split collection with this header's attach and detach handlers as its add and
        /// remove callbacks. Every later change to the collection passes through those handlers.
        /// </summary>
        public JournalLedgerHeader()
        {
            _JournalLedgerSplits = new EntitySet<JournalLedgerSplit>(new Action<JournalLedgerSplit>(this.attach_JournalLedgerSplits), new Action<JournalLedgerSplit>(this.detach_JournalLedgerSplits));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Id is the primary key. AutoSync.OnInsert tells the mapper to read the stored value back
        /// into this property after an insert, so a new header's Id is not final until the insert
        /// has run. Unlike the other columns, Id has no UpdateCheck setting on its attribute.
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
                // Skips the events entirely when the new value equals the stored one, so assigning
                // the same Id again creates no change record.
                if ((_Id != value))
                {
                    // PropertyChanging is raised before the field is written, so a listener still
                    // sees the old value. PropertyChanged follows the write, so listeners read the
                    // new one. Swapping the two calls would hand a change tracker the wrong
                    // original value.
                    this.SendPropertyChanging("Id");
                    _Id = value;

                    this.SendPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never leaves this column out of the concurrency comparison when an update is
        /// written. A change made to Date by someone else between load and save does not block this
        /// save. Every non-key column in this class has the same setting.
        /// </summary>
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

        /// <summary>
        /// String inequality compares contents, not references. Assigning an equal string built
        /// elsewhere therefore raises no events. The column is VARCHAR NOT NULL, but the setter
        /// itself accepts null.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_AccountReference", Name = "AccountReference", DbType = "VARCHAR NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string AccountReference
        {
            get
            {
                return _AccountReference;
            }
            set
            {
                if ((_AccountReference != value))
                {
                    this.SendPropertyChanging("AccountReference");
                    _AccountReference = value;

                    this.SendPropertyChanged("AccountReference");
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
        /// Amounts are decimal in C# and NUMERIC in SQL. The setter only stores the value and does
        /// not check that GrossAmount equals NetAmount plus TaxAmount; any such relation has to be
        /// kept by callers.
        /// </summary>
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

        /// <summary>
        /// Unlike AccountReference, Details has no NOT NULL and no CanBeNull = false, so null is a
        /// legal stored value here.
        /// </summary>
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

        /// <summary>
        /// An integer companion to the string InvoiceReference. The two are stored independently,
        /// and no code in this class derives one from the other.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceReferenceNumeric", Name = "InvoiceReferenceNumeric", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int InvoiceReferenceNumeric
        {
            get
            {
                return _InvoiceReferenceNumeric;
            }
            set
            {
                if ((_InvoiceReferenceNumeric != value))
                {
                    this.SendPropertyChanging("InvoiceReferenceNumeric");
                    _InvoiceReferenceNumeric = value;

                    this.SendPropertyChanged("InvoiceReferenceNumeric");
                }
            }
        }

        /// <summary>
        /// The comparison is a lifted nullable one. Changing null to a date, a date to null or one
        /// date to another raises the events. Assigning null when the value is already null raises
        /// nothing.
        /// </summary>
        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_DueDate", Name = "DueDate", DbType = "DATETIME", UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public System.Nullable<System.DateTime> DueDate
        {
            get
            {
                return _DueDate;
            }
            set
            {
                if ((_DueDate != value))
                {
                    this.SendPropertyChanging("DueDate");
                    _DueDate = value;

                    this.SendPropertyChanged("DueDate");
                }
            }
        }

        /// <summary>
        /// PaidFlag is held as an INTEGER NOT NULL rather than a bool, so any int value is accepted
        /// and stored unchanged.
        /// </summary>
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

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_HeaderNumber", Name = "HeaderNumber", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int HeaderNumber
        {
            get
            {
                return _HeaderNumber;
            }
            set
            {
                if ((_HeaderNumber != value))
                {
                    this.SendPropertyChanging("HeaderNumber");
                    _HeaderNumber = value;

                    this.SendPropertyChanged("HeaderNumber");
                }
            }
        }

        [Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ImportId", Name = "ImportId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int ImportId
        {
            get
            {
                return _ImportId;
            }
            set
            {
                if ((_ImportId != value))
                {
                    this.SendPropertyChanging("ImportId");
                    _ImportId = value;

                    this.SendPropertyChanged("ImportId");
                }
            }
        }

        /// <summary>
        /// Deleted is an integer column. Setting it only writes this row's value. Nothing here
        /// alters or removes the child splits in response.
        /// </summary>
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
        /// The setter does not fill CreatedDate or ModifiedDate automatically. Both stay null
        /// unless a caller assigns them.
        /// </summary>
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

        #endregion

        #region Children

        /// <summary>
        /// Links header Id to each split's JournalLedgerHeaderId. DeleteRule CASCADE records the
        /// database rule that deleting a header removes its splits. The same association name
        /// appears on JournalLedgerSplit.JournalLedgerHeader, which is how the mapper pairs the two
        /// ends.
        /// </summary>
        [Devart.Data.Linq.Mapping.AssociationAttribute(Name = "JournalLedgerHeader_JournalLedgerSplit", Storage = "_JournalLedgerSplits", ThisKey = "Id", OtherKey = "JournalLedgerHeaderId", DeleteRule = "CASCADE")]
        public EntitySet<JournalLedgerSplit> JournalLedgerSplits
        {
            get
            {
                return _JournalLedgerSplits;
            }
            set
            {
                // Assign copies the given items into the existing collection instead of replacing
                // the field. Items that are added or removed go through the attach and detach
                // handlers as usual.
                _JournalLedgerSplits.Assign(value);
            }
        }

        #endregion

        #region Parents

        #endregion

        /// <summary>
        /// A data context or UI layer subscribes to these two events. The setters above raise them
        /// only when a value actually differs.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanging with the shared empty-name args. No property name is given, so a
        /// listener cannot tell which property is about to change.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // The handler is copied to a local before the null test. If the last subscriber
            // detaches between the test and the call, the invocation still uses a non-null
            // delegate.
            PropertyChangingEventHandler handler = this.PropertyChanging;
            if ((handler != null))
            {
                handler(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// A new args object is created on each call, carrying the name of the property about to
        /// change.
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
        /// Raised only after the field holds its new value, so a handler reading the property sees
        /// the updated state.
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
        /// Runs when a split is added to JournalLedgerSplits. It announces the collection change
        /// and then sets the split's JournalLedgerHeader to this header. The split's setter copies
        /// this header's Id into its foreign key and calls Add here again. That second call makes
        /// no further change, because the split's setter then finds the same header already
        /// assigned.
        /// </summary>
        private void attach_JournalLedgerSplits(JournalLedgerSplit entity)
        {
            this.SendPropertyChanging("JournalLedgerSplits");
            entity.JournalLedgerHeader = this;
        }

        /// <summary>
        /// Runs when a split is removed from the collection. Setting its JournalLedgerHeader to
        /// null makes the split's setter reset its JournalLedgerHeaderId to 0.
        /// </summary>
        private void detach_JournalLedgerSplits(JournalLedgerSplit entity)
        {
            this.SendPropertyChanging("JournalLedgerSplits");
            entity.JournalLedgerHeader = null;
        }

        #endregion

        /// <summary>
        /// One static instance is shared by every header. It is used only by the parameterless
        /// SendPropertyChanging overload, so each such call reuses it instead of allocating new
        /// args.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
