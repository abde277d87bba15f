/*
 * Maps four database tables to change-tracking entity classes for Devart LinqConnect: a cashflow
 * document owns data series and cash nominal codes, and each data series owns data intervals,
 * which in turn own storage rows. Every scalar setter first compares the new value, then raises
 * PropertyChanging before the write and PropertyChanged after it, so a listener on the first event
 * can still read the old value. The parent and child sides of each relationship keep each other in
 * step. Assigning a reference property updates the foreign-key id and the parent's EntitySet, and
 * adding to or removing from an EntitySet calls back into the child's reference setter through the
 * attach and detach handlers. A foreign-key id property may only be set directly while its
 * matching reference is neither loaded nor assigned.
 */
namespace DataAccessDB
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq.Expressions;
	
	
	/// <summary>
	/// Top of the hierarchy in this file: besides its own columns, it points to a Client and a
	/// CashflowChart and holds the series and nominal codes whose rows reference its Id.
	/// </summary>
	[Devart.Data.Linq.Mapping.TableAttribute(Name="CashflowDocument")]
	public class CashflowDocument : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args instance with an empty property name, passed by the parameterless
		/// SendPropertyChanging so that overload allocates nothing per call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _ClientId;
		
		private int _CashflowChartId;
		
		private int _ComputedDataId;
		
		private System.DateTime _Created;
		
		/// <summary>
		/// Reference to the owning client; its HasLoadedOrAssignedValue flag decides whether
		/// ClientId may still be written directly.
		/// </summary>
		private EntityRef<Client> _Client;
		
		private EntityRef<CashflowChart> _CashflowChart;
		
		/// <summary>
		/// Children whose CashflowDocumentId equals this Id; the set is built in the constructor
		/// with attach and detach callbacks so membership and the back reference stay in agreement.
		/// </summary>
		private EntitySet<CashflowDataSeries> _CashflowDataSeries;
		
		private EntitySet<CashflowDocumentCashNominalCode> _CashflowDocumentCashNominalCodes;

		public CashflowDocument()
		{
			// A default EntityRef holds no entity and counts as neither loaded nor assigned, which
			// is what lets ClientId and CashflowChartId be set directly on a fresh instance.
			this._Client = default(EntityRef<Client>);
			this._CashflowChart = default(EntityRef<CashflowChart>);
			// The handlers passed here run whenever an item enters or leaves the set, including
			// through Assign, and each one sets the item's CashflowDocument reference.
			this._CashflowDataSeries = new EntitySet<CashflowDataSeries>(new Action<CashflowDataSeries>(this.attach_CashflowDataSeries), new Action<CashflowDataSeries>(this.detach_CashflowDataSeries));
			this._CashflowDocumentCashNominalCodes = new EntitySet<CashflowDocumentCashNominalCode>(new Action<CashflowDocumentCashNominalCode>(this.attach_CashflowDocumentCashNominalCodes), new Action<CashflowDocumentCashNominalCode>(this.detach_CashflowDocumentCashNominalCodes));
		}
		
		/// <summary>
		/// Primary key generated by the database; AutoSync.OnInsert reads the generated value back
		/// into _Id after the row is inserted, so on a new instance it stays 0 until then.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		/// <summary>
		/// UpdateCheck.Never keeps this column out of the optimistic concurrency comparison when
		/// the row is updated; every non-key column in this file carries the same setting.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int ClientId
		{
			get
			{
				return this._ClientId;
			}
			set
			{
				if ((this._ClientId != value))
				{
					// Once the Client reference has been loaded or assigned, the id must change
					// through the Client property instead, or _ClientId and _Client could name
					// different rows; an unchanged value never reaches this check because of the
					// comparison above.
					if (this._Client.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
				}
			}
		}
		
		/// <summary>
		/// Unlike the other foreign keys here, this one also carries AutoSync.OnInsert, so its
		/// value is read back from the database after insert.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CashflowChartId", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int CashflowChartId
		{
			get
			{
				return this._CashflowChartId;
			}
			set
			{
				if ((this._CashflowChartId != value))
				{
					if (this._CashflowChart.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CashflowChartId");
					this._CashflowChartId = value;
					this.SendPropertyChanged("CashflowChartId");
				}
			}
		}
		
		/// <summary>
		/// A plain integer column with no association mapped in this class, so no reference check
		/// guards its setter.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("ComputedDataId");
					this._ComputedDataId = value;
					this.SendPropertyChanged("ComputedDataId");
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.DateTime Created
		{
			get
			{
				return this._Created;
			}
			set
			{
				if ((this._Created != value))
				{
					this.SendPropertyChanging("Created");
					this._Created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull asks the mapping to delete this document when its Client is set to null,
		/// instead of keeping a row without a parent.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_Client", Name="Client_CashflowDocument", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				// Runs when the entity differs or when the reference has never been loaded or
				// assigned. Even a first assignment of null therefore marks the reference as
				// assigned, and later writes to ClientId then throw.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// The reference is cleared before Remove because Remove fires the Client's
						// detach handler, which sets this property to null again; with the entity
						// already null and the reference assigned, that nested call finds nothing
						// changed and returns at once.
						this._Client.Entity = null;
						previousValue.CashflowDocuments.Remove(this);
					}
					// Stored before the Add below for the same reason: Add fires the attach
					// handler, which assigns this same Client back, and the nested call sees
					// previousValue equal to value and does nothing.
					this._Client.Entity = value;
					if ((value != null))
					{
						// Writes the field, not the ClientId property, so the id follows the
						// reference without tripping the loaded-reference check or raising a
						// separate ClientId event. For example, assigning a Client whose Id is 7
						// leaves ClientId at 7, and a new Client whose Id is still 0 gives 0.
						this._ClientId = value.Id;
						value.CashflowDocuments.Add(this);
					}
					else
					{
						// Null resets the foreign key to 0, the int default, because the column
						// itself is a non-nullable int.
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		/// <summary>
		/// Same two-way update as Client, against the chart's CashflowDocuments collection; see the
		/// Client setter for the order of steps and why the nested calls stop.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowChart", Name="CashflowChart_CashflowDocument", ThisKey="CashflowChartId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowChart CashflowChart
		{
			get
			{
				return this._CashflowChart.Entity;
			}
			set
			{
				CashflowChart previousValue = this._CashflowChart.Entity;
				if (((previousValue != value) 
							|| (this._CashflowChart.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("CashflowChart");
					if ((previousValue != null))
					{
						this._CashflowChart.Entity = null;
						previousValue.CashflowDocuments.Remove(this);
					}
					this._CashflowChart.Entity = value;
					if ((value != null))
					{
						this._CashflowChartId = value.Id;
						value.CashflowDocuments.Add(this);
					}
					else
					{
						this._CashflowChartId = default(int);
					}
					this.SendPropertyChanged("CashflowChart");
				}
			}
		}
		
		/// <summary>
		/// DeleteRule CASCADE records that deleting the document also removes its series rows in
		/// the database.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDataSeries", Name="CashflowDocument_CashflowDataSeries", ThisKey="Id", OtherKey="CashflowDocumentId", DeleteRule="CASCADE")]
		public EntitySet<CashflowDataSeries> CashflowDataSeries
		{
			get
			{
				return this._CashflowDataSeries;
			}
			set
			{
				// Assign fills the existing set from the given sequence instead of replacing the
				// instance, so the attach and detach handlers wired in the constructor keep firing
				// for each item.
				this._CashflowDataSeries.Assign(value);
			}
		}
		
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDocumentCashNominalCodes", Name="CashflowDocument_CashflowDocumentCashNominalCode", ThisKey="Id", OtherKey="CashflowDocumentId", DeleteRule="CASCADE")]
		public EntitySet<CashflowDocumentCashNominalCode> CashflowDocumentCashNominalCodes
		{
			get
			{
				return this._CashflowDocumentCashNominalCodes;
			}
			set
			{
				this._CashflowDocumentCashNominalCodes.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanging with the shared empty-name args, so listeners receive no single
		/// property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Called before each field write so a listener can still read the old value; nothing is
		/// raised when no handler is subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called after the write, with the same property name that was passed to
		/// SendPropertyChanging.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Runs when a series joins CashflowDataSeries; setting the series' reference makes it hold
		/// this document and copy this Id into its CashflowDocumentId.
		/// </summary>
		private void attach_CashflowDataSeries(CashflowDataSeries entity)
		{
			this.SendPropertyChanging("CashflowDataSeries");
			entity.CashflowDocument = this;
		}
		
		/// <summary>
		/// Runs when a series leaves the set; nulling its reference also resets the series'
		/// CashflowDocumentId to 0, and the DeleteOnNull setting on that association then applies.
		/// </summary>
		private void detach_CashflowDataSeries(CashflowDataSeries entity)
		{
			this.SendPropertyChanging("CashflowDataSeries");
			entity.CashflowDocument = null;
		}

		/// <summary>
		/// Same pattern for nominal codes: the child's CashflowDocument setter sets both its back
		/// reference and its foreign key.
		/// </summary>
		private void attach_CashflowDocumentCashNominalCodes(CashflowDocumentCashNominalCode entity)
		{
			this.SendPropertyChanging("CashflowDocumentCashNominalCodes");
			entity.CashflowDocument = this;
		}
		
		private void detach_CashflowDocumentCashNominalCodes(CashflowDocumentCashNominalCode entity)
		{
			this.SendPropertyChanging("CashflowDocumentCashNominalCodes");
			entity.CashflowDocument = null;
		}
	}
	
	/// <summary>
	/// One date range within a data series. It carries its own start and end dates and a flag, and
	/// owns the CashflowDataStorage and CashflowDataStorageCash rows that reference its Id.
	/// </summary>
	[Devart.Data.Linq.Mapping.TableAttribute(Name="CashflowDataInterval")]
	public class CashflowDataInterval : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _CashflowDataSeriesId;
		
		private System.DateTime _DateFrom;
		
		private System.DateTime _DateTo;
		
		/// <summary>
		/// Stored as an integer column; nothing in this class limits it to particular values.
		/// </summary>
		private int _PreIntervalFlag;
		
		private EntitySet<CashflowDataStorage> _CashflowDataStorages;
		
		private EntityRef<CashflowDataSeries> _CashflowDataSeries;
		
		private EntitySet<CashflowDataStorageCash> _CashflowDataStorageCashes;

		/// <summary>
		/// Both child sets get attach and detach callbacks, while the parent reference starts
		/// unloaded so CashflowDataSeriesId can be set directly on a new interval.
		/// </summary>
		public CashflowDataInterval()
		{
			this._CashflowDataStorages = new EntitySet<CashflowDataStorage>(new Action<CashflowDataStorage>(this.attach_CashflowDataStorages), new Action<CashflowDataStorage>(this.detach_CashflowDataStorages));
			this._CashflowDataSeries = default(EntityRef<CashflowDataSeries>);
			this._CashflowDataStorageCashes = new EntitySet<CashflowDataStorageCash>(new Action<CashflowDataStorageCash>(this.attach_CashflowDataStorageCashes), new Action<CashflowDataStorageCash>(this.detach_CashflowDataStorageCashes));
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CashflowDataSeriesId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int CashflowDataSeriesId
		{
			get
			{
				return this._CashflowDataSeriesId;
			}
			set
			{
				if ((this._CashflowDataSeriesId != value))
				{
					// Same guard as on the other foreign-key ids: once CashflowDataSeries is
					// loaded or assigned, move the interval by setting that reference instead.
					if (this._CashflowDataSeries.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CashflowDataSeriesId");
					this._CashflowDataSeriesId = value;
					this.SendPropertyChanged("CashflowDataSeriesId");
				}
			}
		}
		
		/// <summary>
		/// Neither date setter compares DateFrom with DateTo, so keeping the two in order is left
		/// to callers.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateFrom", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.DateTime DateFrom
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
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTo", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.DateTime DateTo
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
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PreIntervalFlag", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		
		/// <summary>
		/// Items here take their CashflowDataIntervalId from this Id, and CASCADE deletes them
		/// together with their interval in the database.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDataStorages", Name="CashflowDataInterval_CashflowDataStorage", ThisKey="Id", OtherKey="CashflowDataIntervalId", DeleteRule="CASCADE")]
		public EntitySet<CashflowDataStorage> CashflowDataStorages
		{
			get
			{
				return this._CashflowDataStorages;
			}
			set
			{
				this._CashflowDataStorages.Assign(value);
			}
		}
		
		/// <summary>
		/// Keeps the series' CashflowDataIntervals collection in step: the interval is removed from
		/// the old series and added to the new one, and _CashflowDataSeriesId is copied from the
		/// new series or reset to 0 for null.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDataSeries", Name="CashflowDataSeries_CashflowDataInterval", ThisKey="CashflowDataSeriesId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowDataSeries CashflowDataSeries
		{
			get
			{
				return this._CashflowDataSeries.Entity;
			}
			set
			{
				CashflowDataSeries previousValue = this._CashflowDataSeries.Entity;
				if (((previousValue != value) 
							|| (this._CashflowDataSeries.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("CashflowDataSeries");
					if ((previousValue != null))
					{
						// Cleared first so the detach handler's nested null assignment finds the
						// reference already empty and stops.
						this._CashflowDataSeries.Entity = null;
						previousValue.CashflowDataIntervals.Remove(this);
					}
					this._CashflowDataSeries.Entity = value;
					if ((value != null))
					{
						this._CashflowDataSeriesId = value.Id;
						value.CashflowDataIntervals.Add(this);
					}
					else
					{
						this._CashflowDataSeriesId = default(int);
					}
					this.SendPropertyChanged("CashflowDataSeries");
				}
			}
		}
		
		/// <summary>
		/// Second child collection keyed on this interval's Id, deleted in cascade like
		/// CashflowDataStorages.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDataStorageCashes", Name="CashflowDataInterval_CashflowDataStorageCash", ThisKey="Id", OtherKey="CashflowDataIntervalId", DeleteRule="CASCADE")]
		public EntitySet<CashflowDataStorageCash> CashflowDataStorageCashes
		{
			get
			{
				return this._CashflowDataStorageCashes;
			}
			set
			{
				this._CashflowDataStorageCashes.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
		/// The link to this interval is made by assigning it to the added item's
		/// CashflowDataInterval property; the detach handler below undoes it with null.
		/// </summary>
		private void attach_CashflowDataStorages(CashflowDataStorage entity)
		{
			this.SendPropertyChanging("CashflowDataStorages");
			entity.CashflowDataInterval = this;
		}
		
		private void detach_CashflowDataStorages(CashflowDataStorage entity)
		{
			this.SendPropertyChanging("CashflowDataStorages");
			entity.CashflowDataInterval = null;
		}

		private void attach_CashflowDataStorageCashes(CashflowDataStorageCash entity)
		{
			this.SendPropertyChanging("CashflowDataStorageCashes");
			entity.CashflowDataInterval = this;
		}
		
		private void detach_CashflowDataStorageCashes(CashflowDataStorageCash entity)
		{
			this.SendPropertyChanging("CashflowDataStorageCashes");
			entity.CashflowDataInterval = null;
		}
	}
	
	/// <summary>
	/// A series within a document: its position in a workbook, a date range, an integer interval
	/// type, and the intervals that belong to it. Unlike the other tables, its name carries a
	/// quoted schema prefix, "main".
	/// </summary>
	[Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".CashflowDataSeries")]
	public class CashflowDataSeries : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _CashflowDocumentId;
		
		private int _OrdinateInWorkBook;
		
		private System.DateTime _DateFrom;
		
		private System.DateTime _DateTo;
		
		private int _IntervalType;
		
		private EntityRef<CashflowDocument> _CashflowDocument;
		
		private EntitySet<CashflowDataInterval> _CashflowDataIntervals;

		/// <summary>
		/// The document reference starts unloaded so CashflowDocumentId can be set directly, and
		/// the interval set is wired to this series' attach and detach handlers.
		/// </summary>
		public CashflowDataSeries()
		{
			this._CashflowDocument = default(EntityRef<CashflowDocument>);
			this._CashflowDataIntervals = new EntitySet<CashflowDataInterval>(new Action<CashflowDataInterval>(this.attach_CashflowDataIntervals), new Action<CashflowDataInterval>(this.detach_CashflowDataIntervals));
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		/// <summary>
		/// Throws once CashflowDocument has been loaded or assigned; from then on, change the
		/// document through that reference.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CashflowDocumentId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int CashflowDocumentId
		{
			get
			{
				return this._CashflowDocumentId;
			}
			set
			{
				if ((this._CashflowDocumentId != value))
				{
					if (this._CashflowDocument.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CashflowDocumentId");
					this._CashflowDocumentId = value;
					this.SendPropertyChanged("CashflowDocumentId");
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_OrdinateInWorkBook", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateFrom", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.DateTime DateFrom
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
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTo", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.DateTime DateTo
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
		
		/// <summary>
		/// Stored as given; this class attaches no meaning to particular values.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_IntervalType", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		
		/// <summary>
		/// Moving a series from document A (Id 3) to B (Id 5) runs as follows: the reference is
		/// cleared, A's set removes the series and its detach handler's nested null assignment is a
		/// no-op, the reference becomes B, the id becomes 5, and B's set adds the series while the
		/// attach handler's nested call is again a no-op. One Changing and one Changed event are
		/// raised for CashflowDocument.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDocument", Name="CashflowDocument_CashflowDataSeries", ThisKey="CashflowDocumentId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowDocument CashflowDocument
		{
			get
			{
				return this._CashflowDocument.Entity;
			}
			set
			{
				CashflowDocument previousValue = this._CashflowDocument.Entity;
				if (((previousValue != value) 
							|| (this._CashflowDocument.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("CashflowDocument");
					if ((previousValue != null))
					{
						// Must precede the Remove below, or the detach handler would re-enter this
						// setter with a different previous value.
						this._CashflowDocument.Entity = null;
						previousValue.CashflowDataSeries.Remove(this);
					}
					this._CashflowDocument.Entity = value;
					if ((value != null))
					{
						this._CashflowDocumentId = value.Id;
						value.CashflowDataSeries.Add(this);
					}
					else
					{
						this._CashflowDocumentId = default(int);
					}
					this.SendPropertyChanged("CashflowDocument");
				}
			}
		}
		
		/// <summary>
		/// Intervals whose CashflowDataSeriesId equals this Id; CASCADE removes them when the
		/// series row is deleted.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDataIntervals", Name="CashflowDataSeries_CashflowDataInterval", ThisKey="Id", OtherKey="CashflowDataSeriesId", DeleteRule="CASCADE")]
		public EntitySet<CashflowDataInterval> CashflowDataIntervals
		{
			get
			{
				return this._CashflowDataIntervals;
			}
			set
			{
				this._CashflowDataIntervals.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
		/// Setting the interval's reference copies this series' Id into its CashflowDataSeriesId
		/// and leaves the set membership as already done by the set.
		/// </summary>
		private void attach_CashflowDataIntervals(CashflowDataInterval entity)
		{
			this.SendPropertyChanging("CashflowDataIntervals");
			entity.CashflowDataSeries = this;
		}
		
		/// <summary>
		/// Nulling the interval's reference resets its CashflowDataSeriesId to 0.
		/// </summary>
		private void detach_CashflowDataIntervals(CashflowDataInterval entity)
		{
			this.SendPropertyChanging("CashflowDataIntervals");
			entity.CashflowDataSeries = null;
		}
	}
	
	/// <summary>
	/// A nominal code and optional name recorded against one cashflow document; it has no child
	/// collections, so it has no attach or detach handlers.
	/// </summary>
	[Devart.Data.Linq.Mapping.TableAttribute(Name="CashflowDocumentCashNominalCode")]
	public class CashflowDocumentCashNominalCode : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _NominalCode;
		
		private string _NominalCodeName;
		
		private int _CashflowDocumentId;
		
		private EntityRef<CashflowDocument> _CashflowDocument;

		public CashflowDocumentCashNominalCode()
		{
			this._CashflowDocument = default(EntityRef<CashflowDocument>);
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		/// <summary>
		/// Mapped NOT NULL; string != compares contents, so assigning an equal string raises no
		/// events.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		/// Without CanBeNull=false this column accepts null, unlike NominalCode.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCodeName", DbType="VARCHAR", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string NominalCodeName
		{
			get
			{
				return this._NominalCodeName;
			}
			set
			{
				if ((this._NominalCodeName != value))
				{
					this.SendPropertyChanging("NominalCodeName");
					this._NominalCodeName = value;
					this.SendPropertyChanged("NominalCodeName");
				}
			}
		}
		
		/// <summary>
		/// Direct writes are allowed only while the CashflowDocument reference is neither loaded
		/// nor assigned, which keeps the id and the reference naming the same row.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CashflowDocumentId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int CashflowDocumentId
		{
			get
			{
				return this._CashflowDocumentId;
			}
			set
			{
				if ((this._CashflowDocumentId != value))
				{
					if (this._CashflowDocument.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CashflowDocumentId");
					this._CashflowDocumentId = value;
					this.SendPropertyChanged("CashflowDocumentId");
				}
			}
		}
		
		/// <summary>
		/// Same two-way update as the other references, against the document's
		/// CashflowDocumentCashNominalCodes set; null resets the id to 0.
		/// </summary>
		[Devart.Data.Linq.Mapping.AssociationAttribute(Storage="_CashflowDocument", Name="CashflowDocument_CashflowDocumentCashNominalCode", ThisKey="CashflowDocumentId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowDocument CashflowDocument
		{
			get
			{
				return this._CashflowDocument.Entity;
			}
			set
			{
				CashflowDocument previousValue = this._CashflowDocument.Entity;
				if (((previousValue != value) 
							|| (this._CashflowDocument.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("CashflowDocument");
					if ((previousValue != null))
					{
						this._CashflowDocument.Entity = null;
						previousValue.CashflowDocumentCashNominalCodes.Remove(this);
					}
					this._CashflowDocument.Entity = value;
					if ((value != null))
					{
						this._CashflowDocumentId = value.Id;
						value.CashflowDocumentCashNominalCodes.Add(this);
					}
					else
					{
						this._CashflowDocumentId = default(int);
					}
					this.SendPropertyChanged("CashflowDocument");
				}
			}
		}
		
		/// <summary>
		/// Raised by the Send methods below; each class declares its own pair of events because
		/// these classes share no base type.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
#pragma warning restore 1591
