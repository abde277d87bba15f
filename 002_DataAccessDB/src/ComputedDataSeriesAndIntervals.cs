/*
 * Maps three tables of the main schema to change-tracking entity classes for Devart LinqConnect: a
 * series of computed data, the date intervals within a series, and the per-account monetary rows
 * stored for each interval. Each class keeps a private field per column and exposes it through a
 * property that raises PropertyChanging before a real change and PropertyChanged after it. Each
 * class links to its parent through an EntityRef and to its children through EntitySets. The
 * parent-reference setters and the EntitySet attach and detach handlers call into each other, so
 * both ends of a link stay in step whichever end a caller changes. A foreign-key property refuses
 * a new value once its parent reference is loaded or assigned, so a parent must then be changed
 * through the reference rather than the key.
 */
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DataAccessDB
{
    #region Entities

    /// <summary>
    /// One row of ComputedDataIntervals: a DateFrom to DateTo span that belongs to one
    /// ComputedDataSeries and owns the ComputedDataStorage and ComputedDataIntervalExchangeRate
    /// rows whose IntervalId equals its Id. The escaped quotes in the table name make the schema
    /// name a quoted identifier.
    /// </summary>
    [Table(Name="\"main\".ComputedDataIntervals")]
    public class ComputedDataInterval : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private fields
        /// <summary>
        /// Backing fields for the mapped columns. Each Column attribute names its field through
        /// Storage, so the mapper reads and writes these fields directly instead of going through
        /// the notifying setters.
        /// </summary>
        private int _ComputedDataSeriesId;
        private DateTime _DateFrom;
        private DateTime _DateTo;
        private int _FlagComputed;
        private int _Id;
        private System.Nullable<Guid> _Reference;
        private int _PreIntervalFlag;
        private System.Nullable<int> _ComputedDataFYOrdinate;
        #endregion

        #region Assotiations fields
        /// <summary>
        /// Parent reference. It starts unloaded, and its HasLoadedOrAssignedValue becomes true only
        /// once it has been loaded or assigned, which is the state the ComputedDataSeriesId setter
        /// checks.
        /// </summary>
        private EntityRef<ComputedDataSeries> _ComputedDataSeries;
        private EntitySet<ComputedDataStorage> _ComputedDataStorages;
        private EntitySet<ComputedDataIntervalExchangeRate> _ComputedDataIntervalExchangeRates;
        #endregion

        #region Constructors
        /// <summary>
        /// Wires each child EntitySet to this instance's attach and detach handlers, so adding a
        /// child to a set, or removing one, sets or clears that child's back-reference to this
        /// interval. The parent EntityRef starts as its default, unassigned value.
        /// </summary>
        public ComputedDataInterval()
        {
            this._ComputedDataSeries = default(EntityRef<ComputedDataSeries>);
            this._ComputedDataStorages = new EntitySet<ComputedDataStorage>(new Action<ComputedDataStorage>(this.attach_ComputedDataStorages), new Action<ComputedDataStorage>(this.detach_ComputedDataStorages));
            this._ComputedDataIntervalExchangeRates = new EntitySet<ComputedDataIntervalExchangeRate>(new Action<ComputedDataIntervalExchangeRate>(this.attach_ComputedDataIntervalExchangeRates), new Action<ComputedDataIntervalExchangeRate>(this.detach_ComputedDataIntervalExchangeRates));
        }

        #endregion

        #region Table mapping
        
        /// <summary>
        /// Foreign key to ComputedDataSeries.Id. UpdateCheck.Never keeps this column out of
        /// optimistic-concurrency checks on update, as on the other non-key columns in these
        /// classes.
        /// </summary>
        [Column(Storage="_ComputedDataSeriesId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int ComputedDataSeriesId
        {
            get
            {
                return this._ComputedDataSeriesId;
            }
            set
            {
                // Assigning the current value does nothing: it raises no events and does not
                // trigger the guard below.
                if ((this._ComputedDataSeriesId != value))
                {
                    // Once the ComputedDataSeries reference is loaded or assigned, the key can
                    // only change through that reference, so key and reference cannot disagree.
                    // Example: after interval.ComputedDataSeries = s, setting ComputedDataSeriesId
                    // to any value other than s.Id throws.
                    if(this._ComputedDataSeries.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    // Changing is raised before the field is written and Changed after it, so a
                    // Changing listener still sees the old value and a Changed listener sees the
                    // new one.
                    this.SendPropertyChanging("ComputedDataSeriesId");
                    this._ComputedDataSeriesId = value;
                    this.SendPropertyChanged("ComputedDataSeriesId");
                }
            }
        }

        [Column(Storage="_DateFrom", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public DateTime DateFrom
        {
            get
            {
                return this._DateFrom;
            }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind counts as no change: the stored Kind stays and no events fire.
                if ((this._DateFrom != value))
                {
                    this.SendPropertyChanging("DateFrom");
                    this._DateFrom = value;
                    this.SendPropertyChanged("DateFrom");
                }
            }
        }

        [Column(Storage="_DateTo", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public DateTime DateTo
        {
            get
            {
                return this._DateTo;
            }
            set
            {
                if ((this._DateTo != value))
                {
                    this.SendPropertyChanging("DateTo");
                    this._DateTo = value;
                    this.SendPropertyChanged("DateTo");
                }
            }
        }

        [Column(Storage="_FlagComputed", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int FlagComputed
        {
            get
            {
                return this._FlagComputed;
            }
            set
            {
                if ((this._FlagComputed != value))
                {
                    this.SendPropertyChanging("FlagComputed");
                    this._FlagComputed = value;
                    this.SendPropertyChanged("FlagComputed");
                }
            }
        }

        /// <summary>
        /// Database-generated primary key. AutoSync.OnInsert reads the generated value back after
        /// insert, so a newly constructed interval has Id 0 until it has been submitted. Unlike the
        /// foreign keys, this setter has no reference guard.
        /// </summary>
        [Column(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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

        [Column(Storage="_Reference", DbType="UNIQUEIDENTIFIER", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<Guid> Reference
        {
            get
            {
                return this._Reference;
            }
            set
            {
                // Lifted comparison on Guid?: null to null is no change, while null to a value, or
                // a value to null, is a change.
                if ((this._Reference != value))
                {
                    this.SendPropertyChanging("Reference");
                    this._Reference = value;
                    this.SendPropertyChanged("Reference");
                }
            }
        }

        [Column(Storage="_PreIntervalFlag", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int PreIntervalFlag
        {
            get
            {
                return this._PreIntervalFlag;
            }
            set
            {
                if ((this._PreIntervalFlag != value))
                {
                    this.SendPropertyChanging("PreIntervalFlag");
                    this._PreIntervalFlag = value;
                    this.SendPropertyChanged("PreIntervalFlag");
                }
            }
        }

        [Column(Storage="_ComputedDataFYOrdinate", DbType="INT NULL", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<int> ComputedDataFYOrdinate
        {
            get
            {
                return this._ComputedDataFYOrdinate;
            }
            set
            {
                if ((this._ComputedDataFYOrdinate != value))
                {
                    this.SendPropertyChanging("ComputedDataFYOrdinate");
                    this._ComputedDataFYOrdinate = value;
                    this.SendPropertyChanged("ComputedDataFYOrdinate");
                }
            }
        }
       
        #endregion

        #region Assotiations

        /// <summary>
        /// DeleteOnNull means an interval whose series reference is set to null is treated as one
        /// to delete on submit, not left as an orphan row.
        /// </summary>
        [Association(Name="ComputedDataSeries_ComputedDataInterval", Storage="_ComputedDataSeries", ThisKey="ComputedDataSeriesId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
        public ComputedDataSeries ComputedDataSeries
        {
            get
            {
                return this._ComputedDataSeries.Entity;
            }
            set
            {
                ComputedDataSeries previousValue = this._ComputedDataSeries.Entity;
                // The second condition lets the first assignment through even when previousValue
                // already equals value (for example, null on an unloaded reference), so the
                // reference becomes marked as assigned.
                if (((previousValue != value) 
                            || (this._ComputedDataSeries.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("ComputedDataSeries");
                    if ((previousValue != null))
                    {
                        // The reference is cleared before removing from the old series' set. That
                        // Remove runs detach_ComputedDataIntervals on the series, which sets this
                        // property to null; finding the reference already null and assigned, that
                        // nested call does nothing instead of recursing.
                        this._ComputedDataSeries.Entity = null;
                        previousValue.ComputedDataIntervals.Remove(this);
                    }
                    this._ComputedDataSeries.Entity = value;
                    if ((value != null))
                    {
                        // The key is copied from the parent at assignment time; a series not yet
                        // inserted still has Id 0 at that point.
                        this._ComputedDataSeriesId = value.Id;
                        // Add runs the series' attach_ComputedDataIntervals, which assigns this
                        // property back to the same series; Entity already equals it and is
                        // assigned, so the nested call stops. Trace: interval.ComputedDataSeries =
                        // s sets Entity to s and the key to s.Id, then
                        // s.ComputedDataIntervals.Add(interval) calls back with s and returns at
                        // once.
                        value.ComputedDataIntervals.Add(this);
                    }
                    else
                    {
                        // With no parent, the key falls back to 0, the default int.
                        this._ComputedDataSeriesId = default(int);
                    }
                    this.SendPropertyChanged("ComputedDataSeries");
                }
            }
        }

        /// <summary>
        /// Child storage rows whose IntervalId equals this Id. DeleteRule records cascade delete
        /// for this link in the mapping.
        /// </summary>
        [Association(Name="ComputedDataInterval_ComputedDataStorage", Storage="_ComputedDataStorages", ThisKey="Id", OtherKey="IntervalId", DeleteRule="CASCADE")]
        public EntitySet<ComputedDataStorage> ComputedDataStorages
        {
            get
            {
                return this._ComputedDataStorages;
            }
            set
            {
                // Assign replaces the set's contents with the given items rather than swapping the
                // set object, so the attach and detach handlers run for the items that come and
                // go.
                this._ComputedDataStorages.Assign(value);
            }
        }

        [Association(Name="ComputedDataInterval_ComputedDataIntervalExchangeRate", Storage="_ComputedDataIntervalExchangeRates", ThisKey="Id", OtherKey="IntervalId", DeleteRule="CASCADE")]
        public EntitySet<ComputedDataIntervalExchangeRate> ComputedDataIntervalExchangeRates
        {
            get
            {
                return this._ComputedDataIntervalExchangeRates;
            }
            set
            {
                this._ComputedDataIntervalExchangeRates.Assign(value);
            }
        }

        #endregion

        #region Attachment handlers
        /// <summary>
        /// EntitySet callback on add: raises Changing for the collection, then points the row's
        /// parent reference here. That reference setter copies this Id into the row's IntervalId,
        /// and its own Add call returns at once because the reference is already this interval.
        /// </summary>
        private void attach_ComputedDataStorages(ComputedDataStorage entity)
        {
            this.SendPropertyChanging("ComputedDataStorages");
            entity.ComputedDataInterval = this;
        }
        
        /// <summary>
        /// EntitySet callback on remove: clearing the row's reference sets its IntervalId to 0, and
        /// with DeleteOnNull on that association the row is treated as one to delete on submit.
        /// </summary>
        private void detach_ComputedDataStorages(ComputedDataStorage entity)
        {
            this.SendPropertyChanging("ComputedDataStorages");
            entity.ComputedDataInterval = null;
        }

        /// <summary>
        /// Same pattern for exchange-rate rows: on add, the row's ComputedDataInterval property is
        /// pointed at this interval.
        /// </summary>
        private void attach_ComputedDataIntervalExchangeRates(ComputedDataIntervalExchangeRate entity)
        {
            this.SendPropertyChanging("ComputedDataIntervalExchangeRates");
            entity.ComputedDataInterval = this;
        }
        
        /// <summary>
        /// On remove, the exchange-rate row's ComputedDataInterval property is set to null.
        /// </summary>
        private void detach_ComputedDataIntervalExchangeRates(ComputedDataIntervalExchangeRate entity)
        {
            this.SendPropertyChanging("ComputedDataIntervalExchangeRates");
            entity.ComputedDataInterval = null;
        }
        #endregion

        #region INotifyPropertyChanging Members

        /// <summary>
        /// NonSerialized on the event's backing field keeps subscribers out of any binary
        /// serialization of the entity.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// One static args object with an empty property name, shared by every ComputedDataInterval
        /// instance and used only by the parameterless overload.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Raises Changing without naming a property, reusing the shared empty args instead of
        /// allocating a new one.
        /// </summary>
        protected virtual void SendPropertyChanging() 
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Invokes the event only when it has subscribers; each call allocates a new args object
        /// carrying the property name.
        /// </summary>
        protected virtual void SendPropertyChanging(String propertyName)
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Counterpart of SendPropertyChanging, raised after a field has been written; no event is
        /// raised when there are no subscribers.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
    /// <summary>
    /// One row of ComputedDataSeries: a series under one ComputedData record, with its own date
    /// range, interval and computation settings, reporting-entity fields, and the
    /// ComputedDataInterval and ComputedDataSeriesDepartment rows that point at it.
    /// </summary>
    [Table(Name="\"main\".ComputedDataSeries")]
    public class ComputedDataSeries : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private fields
        private int _ComputationType;
        private int _ComputedDataId;
        private int _Id;
        private int _OrdinateInWorkBook;
        private System.Nullable<Guid> _ReferenceBeforePeriod;
        private System.Nullable<int> _DepartmentId;
        private DateTime _DateFrom;
        private DateTime _DateTo;
        private int _IntervalType;
        private int _DataSeriesOrdinate;
        /// <summary>
        /// A new series starts with the ReportingEntityType value parsed from the text "4".
        /// Enum.Parse accepts a numeric string, so the result is the enum value 4, and the parse
        /// runs again for every instance created.
        /// </summary>
        private ReportingEntityType _ReportingEntity = (ReportingEntityType)Enum.Parse(typeof(ReportingEntityType), "4");
        private System.Nullable<int> _EntityId;
        private string _EntityName;
        #endregion

        #region Assotiations fields
        /// <summary>
        /// Parent reference to ComputedData; the ComputedDataId setter checks whether it has been
        /// loaded or assigned.
        /// </summary>
        private EntityRef<ComputedData> _ComputedData;
        private EntitySet<ComputedDataInterval> _ComputedDataIntervals;
        private EntitySet<ComputedDataSeriesDepartment> _ComputedDataSeriesDepartments;
        #endregion

        #region Constructors
        /// <summary>
        /// Binds the interval and department sets to this instance's handlers so their children's
        /// back-references follow adds and removes; the parent reference starts unassigned.
        /// </summary>
        public ComputedDataSeries()
        {
            this._ComputedData = default(EntityRef<ComputedData>);
            this._ComputedDataIntervals = new EntitySet<ComputedDataInterval>(new Action<ComputedDataInterval>(this.attach_ComputedDataIntervals), new Action<ComputedDataInterval>(this.detach_ComputedDataIntervals));
            this._ComputedDataSeriesDepartments = new EntitySet<ComputedDataSeriesDepartment>(new Action<ComputedDataSeriesDepartment>(this.attach_ComputedDataSeriesDepartments), new Action<ComputedDataSeriesDepartment>(this.detach_ComputedDataSeriesDepartments));
        }

        #endregion

        #region Table mapping
        
        [Column(Storage="_ComputationType", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int ComputationType
        {
            get
            {
                return this._ComputationType;
            }
            set
            {
                if ((this._ComputationType != value))
                {
                    this.SendPropertyChanging("ComputationType");
                    this._ComputationType = value;
                    this.SendPropertyChanged("ComputationType");
                }
            }
        }

        /// <summary>
        /// Foreign key to ComputedData.Id, guarded in the same way as the interval's series key.
        /// </summary>
        [Column(Storage="_ComputedDataId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int ComputedDataId
        {
            get
            {
                return this._ComputedDataId;
            }
            set
            {
                if ((this._ComputedDataId != value))
                {
                    // After the ComputedData reference is loaded or assigned, a different key
                    // value throws; reassign the ComputedData property instead.
                    if(this._ComputedData.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging("ComputedDataId");
                    this._ComputedDataId = value;
                    this.SendPropertyChanged("ComputedDataId");
                }
            }
        }

        /// <summary>
        /// Database-generated key, read back on insert. Intervals and department rows of a
        /// not-yet-inserted series take their key from this value while it is still 0.
        /// </summary>
        [Column(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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

        [Column(Storage="_OrdinateInWorkBook", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int OrdinateInWorkBook
        {
            get
            {
                return this._OrdinateInWorkBook;
            }
            set
            {
                if ((this._OrdinateInWorkBook != value))
                {
                    this.SendPropertyChanging("OrdinateInWorkBook");
                    this._OrdinateInWorkBook = value;
                    this.SendPropertyChanged("OrdinateInWorkBook");
                }
            }
        }

        [Column(Storage="_ReferenceBeforePeriod", DbType="UNIQUEIDENTIFIER", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<Guid> ReferenceBeforePeriod
        {
            get
            {
                return this._ReferenceBeforePeriod;
            }
            set
            {
                if ((this._ReferenceBeforePeriod != value))
                {
                    this.SendPropertyChanging("ReferenceBeforePeriod");
                    this._ReferenceBeforePeriod = value;
                    this.SendPropertyChanged("ReferenceBeforePeriod");
                }
            }
        }

        /// <summary>
        /// A plain nullable column: no association in this class uses it, so it changes freely and
        /// is not kept in step with ComputedDataSeriesDepartments.
        /// </summary>
        [Column(Storage="_DepartmentId", DbType="INT", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<int> DepartmentId
        {
            get
            {
                return this._DepartmentId;
            }
            set
            {
                if ((this._DepartmentId != value))
                {
                    this.SendPropertyChanging("DepartmentId");
                    this._DepartmentId = value;
                    this.SendPropertyChanged("DepartmentId");
                }
            }
        }

        [Column(Storage="_DateFrom", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public DateTime DateFrom
        {
            get
            {
                return this._DateFrom;
            }
            set
            {
                if ((this._DateFrom != value))
                {
                    this.SendPropertyChanging("DateFrom");
                    this._DateFrom = value;
                    this.SendPropertyChanged("DateFrom");
                }
            }
        }

        [Column(Storage="_DateTo", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public DateTime DateTo
        {
            get
            {
                return this._DateTo;
            }
            set
            {
                if ((this._DateTo != value))
                {
                    this.SendPropertyChanging("DateTo");
                    this._DateTo = value;
                    this.SendPropertyChanged("DateTo");
                }
            }
        }

        [Column(Storage="_IntervalType", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int IntervalType
        {
            get
            {
                return this._IntervalType;
            }
            set
            {
                if ((this._IntervalType != value))
                {
                    this.SendPropertyChanging("IntervalType");
                    this._IntervalType = value;
                    this.SendPropertyChanged("IntervalType");
                }
            }
        }

        [Column(Storage="_DataSeriesOrdinate", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int DataSeriesOrdinate
        {
            get
            {
                return this._DataSeriesOrdinate;
            }
            set
            {
                if ((this._DataSeriesOrdinate != value))
                {
                    this.SendPropertyChanging("DataSeriesOrdinate");
                    this._DataSeriesOrdinate = value;
                    this.SendPropertyChanged("DataSeriesOrdinate");
                }
            }
        }

        /// <summary>
        /// Mapped as INTEGER, so the enum is stored as its underlying number, and the != test
        /// compares those numbers.
        /// </summary>
        [Column(Storage="_ReportingEntity", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public ReportingEntityType ReportingEntity
        {
            get
            {
                return this._ReportingEntity;
            }
            set
            {
                if ((this._ReportingEntity != value))
                {
                    this.SendPropertyChanging("ReportingEntity");
                    this._ReportingEntity = value;
                    this.SendPropertyChanged("ReportingEntity");
                }
            }
        }

        [Column(Storage="_EntityId", DbType="INT NULL", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<int> EntityId
        {
            get
            {
                return this._EntityId;
            }
            set
            {
                if ((this._EntityId != value))
                {
                    this.SendPropertyChanging("EntityId");
                    this._EntityId = value;
                    this.SendPropertyChanged("EntityId");
                }
            }
        }

        /// <summary>
        /// String != compares by value, so assigning an equal string held in another instance
        /// raises no events; null and the empty string count as different values.
        /// </summary>
        [Column(Storage="_EntityName", DbType="VARCHAR NULL", UpdateCheck=UpdateCheck.Never)]
        public string EntityName
        {
            get
            {
                return this._EntityName;
            }
            set
            {
                if ((this._EntityName != value))
                {
                    this.SendPropertyChanging("EntityName");
                    this._EntityName = value;
                    this.SendPropertyChanged("EntityName");
                }
            }
        }
       
        #endregion

        #region Assotiations

        /// <summary>
        /// DeleteOnNull means a series whose ComputedData reference is set to null is treated as
        /// one to delete on submit.
        /// </summary>
        [Association(Name="ComputedData_ComputedDataSeries", Storage="_ComputedData", ThisKey="ComputedDataId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
        public ComputedData ComputedData
        {
            get
            {
                return this._ComputedData.Entity;
            }
            set
            {
                // Same sequence as the interval's series setter: clear the old link, set the new
                // reference, copy the key, then add this series to the new parent's collection.
                ComputedData previousValue = this._ComputedData.Entity;
                if (((previousValue != value) 
                            || (this._ComputedData.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("ComputedData");
                    if ((previousValue != null))
                    {
                        // Clearing Entity before calling Remove means any callback from that
                        // Remove that sets this property to null finds it already null and
                        // assigned, and stops.
                        this._ComputedData.Entity = null;
                        previousValue.ComputedDataSeries.Remove(this);
                    }
                    this._ComputedData.Entity = value;
                    if ((value != null))
                    {
                        // Copies the parent's Id at the moment of assignment; a ComputedData not
                        // yet inserted still has Id 0 here.
                        this._ComputedDataId = value.Id;
                        // If the parent's collection calls back into this setter with the same
                        // object, previousValue now equals value and the reference is assigned, so
                        // the nested call does nothing.
                        value.ComputedDataSeries.Add(this);
                    }
                    else
                    {
                        // Without a parent the key is reset to 0.
                        this._ComputedDataId = default(int);
                    }
                    this.SendPropertyChanged("ComputedData");
                }
            }
        }

        /// <summary>
        /// Same link as ComputedDataInterval.ComputedDataSeries, seen from the parent side; both
        /// attributes share the association name.
        /// </summary>
        [Association(Name="ComputedDataSeries_ComputedDataInterval", Storage="_ComputedDataIntervals", ThisKey="Id", OtherKey="ComputedDataSeriesId", DeleteRule="CASCADE")]
        public EntitySet<ComputedDataInterval> ComputedDataIntervals
        {
            get
            {
                return this._ComputedDataIntervals;
            }
            set
            {
                // Replaces the set's contents item by item, so each added interval is pointed at
                // this series and each removed one is cleared.
                this._ComputedDataIntervals.Assign(value);
            }
        }

        [Association(Name="ComputedDataSeries_ComputedDataSeriesDepartment", Storage="_ComputedDataSeriesDepartments", ThisKey="Id", OtherKey="ComputedDataSeriesId", DeleteRule="CASCADE")]
        public EntitySet<ComputedDataSeriesDepartment> ComputedDataSeriesDepartments
        {
            get
            {
                return this._ComputedDataSeriesDepartments;
            }
            set
            {
                this._ComputedDataSeriesDepartments.Assign(value);
            }
        }

        #endregion

        #region Attachment handlers
        /// <summary>
        /// On add: raises Changing for the collection, then sets the interval's ComputedDataSeries,
        /// whose setter copies this Id into its ComputedDataSeriesId and returns from its own Add
        /// callback without repeating work.
        /// </summary>
        private void attach_ComputedDataIntervals(ComputedDataInterval entity)
        {
            this.SendPropertyChanging("ComputedDataIntervals");
            entity.ComputedDataSeries = this;
        }
        
        /// <summary>
        /// On remove: clearing the interval's reference resets its key to 0, and DeleteOnNull on
        /// that association marks the interval for deletion.
        /// </summary>
        private void detach_ComputedDataIntervals(ComputedDataInterval entity)
        {
            this.SendPropertyChanging("ComputedDataIntervals");
            entity.ComputedDataSeries = null;
        }

        /// <summary>
        /// On add, points the department row's ComputedDataSeries property at this series.
        /// </summary>
        private void attach_ComputedDataSeriesDepartments(ComputedDataSeriesDepartment entity)
        {
            this.SendPropertyChanging("ComputedDataSeriesDepartments");
            entity.ComputedDataSeries = this;
        }
        
        /// <summary>
        /// On remove, sets the department row's ComputedDataSeries property to null.
        /// </summary>
        private void detach_ComputedDataSeriesDepartments(ComputedDataSeriesDepartment entity)
        {
            this.SendPropertyChanging("ComputedDataSeriesDepartments");
            entity.ComputedDataSeries = null;
        }
        #endregion

        #region INotifyPropertyChanging Members

        [field:NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Static empty-name args shared by every ComputedDataSeries instance and used only by the
        /// parameterless overload.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        protected virtual void SendPropertyChanging() 
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raises Changing only when there are subscribers, with a newly allocated args object
        /// naming the property.
        /// </summary>
        protected virtual void SendPropertyChanging(String propertyName)
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after the field write; nothing happens when no handler is attached.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
    /// <summary>
    /// One row of ComputedDataStorage: a nominal code and account name with two monetary amounts
    /// for one ComputedDataInterval, plus the sub-trial-balance rows keyed to it by
    /// ComputedDataStorageId.
    /// </summary>
    [Table(Name="\"main\".ComputedDataStorage")]
    public class ComputedDataStorage : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private fields
        private int _IntervalId;
        private int _Id;
        private string _NominalCode;
        private decimal _MonetaryValue;
        private string _AccountName;
        private decimal _MonetaryValueBalanceSheet;
        #endregion

        #region Assotiations fields
        /// <summary>
        /// Parent reference to the owning interval; the IntervalId setter checks whether it has
        /// been loaded or assigned.
        /// </summary>
        private EntityRef<ComputedDataInterval> _ComputedDataInterval;
        private EntitySet<ComputedDataStorageSubTrialBalance> _SubTrialBalances;
        #endregion

        #region Constructors
        /// <summary>
        /// Binds SubTrialBalances to this row's handlers so sub-trial-balance children follow adds
        /// and removes; the interval reference starts unassigned.
        /// </summary>
        public ComputedDataStorage()
        {
            this._ComputedDataInterval = default(EntityRef<ComputedDataInterval>);
            this._SubTrialBalances = new EntitySet<ComputedDataStorageSubTrialBalance>(new Action<ComputedDataStorageSubTrialBalance>(this.attach_SubTrialBalances), new Action<ComputedDataStorageSubTrialBalance>(this.detach_SubTrialBalances));
        }

        #endregion

        #region Table mapping
        
        /// <summary>
        /// Foreign key to ComputedDataInterval.Id. Once the interval reference is set, change the
        /// parent through ComputedDataInterval, because a different key value here throws.
        /// </summary>
        [Column(Storage="_IntervalId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int IntervalId
        {
            get
            {
                return this._IntervalId;
            }
            set
            {
                if ((this._IntervalId != value))
                {
                    if(this._ComputedDataInterval.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging("IntervalId");
                    this._IntervalId = value;
                    this.SendPropertyChanged("IntervalId");
                }
            }
        }

        /// <summary>
        /// Database-generated key, read back on insert; the row's sub-trial-balance children link
        /// to it.
        /// </summary>
        [Column(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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

        [Column(Storage="_NominalCode", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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

        /// <summary>
        /// NUMERIC column held as decimal.
        /// </summary>
        [Column(Storage="_MonetaryValue", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public decimal MonetaryValue
        {
            get
            {
                return this._MonetaryValue;
            }
            set
            {
                // Decimal equality ignores scale, so assigning 1.00m over a stored 1.0m counts as
                // no change: the stored 1.0m is kept and no events fire.
                if ((this._MonetaryValue != value))
                {
                    this.SendPropertyChanging("MonetaryValue");
                    this._MonetaryValue = value;
                    this.SendPropertyChanged("MonetaryValue");
                }
            }
        }

        [Column(Storage="_AccountName", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public string AccountName
        {
            get
            {
                return this._AccountName;
            }
            set
            {
                // Ordinal value comparison: a change of letter case alone counts as a change.
                if ((this._AccountName != value))
                {
                    this.SendPropertyChanging("AccountName");
                    this._AccountName = value;
                    this.SendPropertyChanged("AccountName");
                }
            }
        }

        [Column(Storage="_MonetaryValueBalanceSheet", CanBeNull=false, DbType="NUMERIC", UpdateCheck=UpdateCheck.Never)]
        public decimal MonetaryValueBalanceSheet
        {
            get
            {
                return this._MonetaryValueBalanceSheet;
            }
            set
            {
                if ((this._MonetaryValueBalanceSheet != value))
                {
                    this.SendPropertyChanging("MonetaryValueBalanceSheet");
                    this._MonetaryValueBalanceSheet = value;
                    this.SendPropertyChanged("MonetaryValueBalanceSheet");
                }
            }
        }
       
        #endregion

        #region Assotiations

        /// <summary>
        /// Child side of the same link that ComputedDataInterval.ComputedDataStorages describes;
        /// both attributes share the association name. DeleteOnNull marks a row for deletion once
        /// its interval reference is set to null.
        /// </summary>
        [Association(Name="ComputedDataInterval_ComputedDataStorage", Storage="_ComputedDataInterval", ThisKey="IntervalId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
        public ComputedDataInterval ComputedDataInterval
        {
            get
            {
                return this._ComputedDataInterval.Entity;
            }
            set
            {
                // The reference is replaced only if it differs or has never been loaded or
                // assigned, which is also what stops the re-entrant calls below.
                ComputedDataInterval previousValue = this._ComputedDataInterval.Entity;
                if (((previousValue != value) 
                            || (this._ComputedDataInterval.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("ComputedDataInterval");
                    if ((previousValue != null))
                    {
                        // Cleared before Remove: that Remove runs detach_ComputedDataStorages on
                        // the old interval, which sets this property to null, and the nested call
                        // finds the reference already null and assigned and returns.
                        this._ComputedDataInterval.Entity = null;
                        previousValue.ComputedDataStorages.Remove(this);
                    }
                    this._ComputedDataInterval.Entity = value;
                    if ((value != null))
                    {
                        // Copies the interval's current Id; an interval not yet inserted still has
                        // Id 0.
                        this._IntervalId = value.Id;
                        // Add runs attach_ComputedDataStorages on the interval, which assigns this
                        // property to the same interval again; the nested call sees no change and
                        // stops. Trace: row.ComputedDataInterval = i sets IntervalId to i.Id, adds
                        // the row to i.ComputedDataStorages, and the callback returns at once.
                        value.ComputedDataStorages.Add(this);
                    }
                    else
                    {
                        // With no parent, IntervalId becomes 0.
                        this._IntervalId = default(int);
                    }
                    this.SendPropertyChanged("ComputedDataInterval");
                }
            }
        }

        /// <summary>
        /// Sub-trial-balance rows whose ComputedDataStorageId equals this Id; the mapping records
        /// cascade delete.
        /// </summary>
        [Association(Name="ComputedDataStorage_ComputedDataStorageSubTrialBalance", Storage="_SubTrialBalances", ThisKey="Id", OtherKey="ComputedDataStorageId", DeleteRule="CASCADE")]
        public EntitySet<ComputedDataStorageSubTrialBalance> SubTrialBalances
        {
            get
            {
                return this._SubTrialBalances;
            }
            set
            {
                // Assign swaps the contents, not the set, so this row's handlers see each item
                // that is added or removed.
                this._SubTrialBalances.Assign(value);
            }
        }

        #endregion

        #region Attachment handlers
        /// <summary>
        /// On add, raises Changing for the collection and points the sub-trial-balance row's
        /// ComputedDataStorage at this row.
        /// </summary>
        private void attach_SubTrialBalances(ComputedDataStorageSubTrialBalance entity)
        {
            this.SendPropertyChanging("SubTrialBalances");
            entity.ComputedDataStorage = this;
        }
        
        /// <summary>
        /// On remove, sets the sub-trial-balance row's ComputedDataStorage to null.
        /// </summary>
        private void detach_SubTrialBalances(ComputedDataStorageSubTrialBalance entity)
        {
            this.SendPropertyChanging("SubTrialBalances");
            entity.ComputedDataStorage = null;
        }
        #endregion

        #region INotifyPropertyChanging Members

        [field:NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Static empty-name args shared by every ComputedDataStorage instance and used only by the
        /// parameterless overload.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        protected virtual void SendPropertyChanging() 
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raises Changing with a new args object only when there are subscribers.
        /// </summary>
        protected virtual void SendPropertyChanging(String propertyName)
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after each real field change; nothing happens when no handler is attached.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
    #endregion
}
