/*
 * Devart LINQ mapping entities for three tables: exchange rates per computed interval, sub trial
 * balance rows per computed storage, and cashflow activities. Each class keeps column values in
 * private fields. Every setter that stores a new value raises PropertyChanging before the write
 * and PropertyChanged after it. Each association is kept consistent from both ends: a reference
 * setter leaves the old parent's collection, joins the new parent's collection and copies the
 * parent's Id into the foreign-key field, while EntitySet attach and detach callbacks set the
 * child's back-reference. Once a reference has been loaded or assigned, its foreign-key id setter
 * throws, so the key must then be changed through the reference property.
 */
using System;
using System.ComponentModel;


namespace DataAccessDB
{
	/// <summary>
	/// Each row holds, for one interval and one base/conversion currency pair, an average and a
	/// spot rate, each with its own result code. Sub trial balance rows can point here through a
	/// nullable key.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="ComputedDataIntervalExchangeRate")]
	public class ComputedDataIntervalExchangeRate : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Foreign key to ComputedDataInterval.Id. The ComputedDataInterval setter writes this
		/// field directly, without events, so the key and the reference stay in step.
		/// </summary>
		private int _IntervalId;
		private int _Id;
		private string _BaseCurrencyCode;
		private string _ConversionCurrencyCode;
		private decimal _AverageExchangeRate;
		/// <summary>
		/// The enum is stored in an INT NOT NULL column, so it is persisted as its integer value.
		/// </summary>
		private CurrencyFxResultEnum _AverageFxResult;
		private decimal _SpotExchangeRate;
		private CurrencyFxResultEnum _SpotFxResult;

		/// <summary>
		/// A default EntityRef starts with no loaded or assigned value until the mapping loads it
		/// or the ComputedDataInterval setter assigns it.
		/// </summary>
		private global::Devart.Data.Linq.EntityRef<ComputedDataInterval> _ComputedDataInterval;

		/// <summary>
		/// Child rows whose ComputedDataIntervalExchangeRateId equals this Id, as declared by the
		/// association on the ComputedDataStorageSubTrialBalances property.
		/// </summary>
		private global::Devart.Data.Linq.EntitySet<ComputedDataStorageSubTrialBalance> _ComputedDataStorageSubTrialBalances;

		public ComputedDataIntervalExchangeRate()
		{
			_ComputedDataInterval = default(Devart.Data.Linq.EntityRef<ComputedDataInterval>);
			// The attach and detach callbacks make adding a child to this set, or removing one,
			// update that child's ComputedDataIntervalExchangeRate reference, and through it the
			// child's key.
			_ComputedDataStorageSubTrialBalances = new Devart.Data.Linq.EntitySet<ComputedDataStorageSubTrialBalance>(new Action<ComputedDataStorageSubTrialBalance>(this.attach_ComputedDataStorageSubTrialBalances), new Action<ComputedDataStorageSubTrialBalance>(this.detach_ComputedDataStorageSubTrialBalances));
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_IntervalId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int IntervalId
		{
			get
			{
				return this._IntervalId;
			}
			set
			{
				// When the same id is assigned again, the setter returns before the guard, so
				// reassigning the current value never throws and raises no events.
				if ((this._IntervalId != value))
				{
					// After the reference has been loaded or assigned, it owns the key. Change
					// ComputedDataInterval instead, or this throws.
					if (this._ComputedDataInterval.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("IntervalId");
					this._IntervalId = value;
					this.SendPropertyChanged("IntervalId");
				}
			}
		}

		/// <summary>
		/// The database generates the primary key. AutoSync.OnInsert reads the new value back after
		/// insert, so a new object keeps Id 0 until it is submitted.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
		/// UpdateCheck.Never leaves this column out of the optimistic concurrency check when the
		/// row is updated. The other non-key columns in these classes that use Never are treated
		/// the same way.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BaseCurrencyCode", CanBeNull=false, DbType="VARCHAR", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string BaseCurrencyCode
		{
			get
			{
				return this._BaseCurrencyCode;
			}
			set
			{
				if ((this._BaseCurrencyCode != value))
				{
					this.SendPropertyChanging("BaseCurrencyCode");
					this._BaseCurrencyCode = value;
					this.SendPropertyChanged("BaseCurrencyCode");
				}
			}
		}

		/// <summary>
		/// The database column name is given with the capitalisation shown in Name, which differs
		/// from the property name, so SQL written by hand must use Name as spelled.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="COnversionCurrencyCode", Storage="_ConversionCurrencyCode", CanBeNull=false, DbType="VARCHAR", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string ConversionCurrencyCode
		{
			get
			{
				return this._ConversionCurrencyCode;
			}
			set
			{
				if ((this._ConversionCurrencyCode != value))
				{
					this.SendPropertyChanging("ConversionCurrencyCode");
					this._ConversionCurrencyCode = value;
					this.SendPropertyChanged("ConversionCurrencyCode");
				}
			}
		}

		/// <summary>
		/// The rate is a decimal mapped to a Numeric column. No scale or range is checked here.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_AverageExchangeRate", CanBeNull=false, DbType="Numeric", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal AverageExchangeRate
		{
			get
			{
				return this._AverageExchangeRate;
			}
			set
			{
				if ((this._AverageExchangeRate != value))
				{
					this.SendPropertyChanging("AverageExchangeRate");
					this._AverageExchangeRate = value;
					this.SendPropertyChanged("AverageExchangeRate");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_AverageFxResult", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public CurrencyFxResultEnum AverageFxResult
		{
			get
			{
				return this._AverageFxResult;
			}
			set
			{
				if ((this._AverageFxResult != value))
				{
					this.SendPropertyChanging("AverageFxResult");
					this._AverageFxResult = value;
					this.SendPropertyChanged("AverageFxResult");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SpotExchangeRate", CanBeNull=false, DbType="Numeric", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal SpotExchangeRate
		{
			get
			{
				return this._SpotExchangeRate;
			}
			set
			{
				if ((this._SpotExchangeRate != value))
				{
					this.SendPropertyChanging("SpotExchangeRate");
					this._SpotExchangeRate = value;
					this.SendPropertyChanged("SpotExchangeRate");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SpotFxResult", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public CurrencyFxResultEnum SpotFxResult
		{
			get
			{
				return this._SpotFxResult;
			}
			set
			{
				if ((this._SpotFxResult != value))
				{
					this.SendPropertyChanging("SpotFxResult");
					this._SpotFxResult = value;
					this.SendPropertyChanged("SpotFxResult");
				}
			}
		}

		/// <summary>
		/// DeleteOnNull=true means that setting this reference to null marks the row for deletion
		/// on submit, rather than leaving it without an interval.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataInterval_ComputedDataIntervalExchangeRate", Storage="_ComputedDataInterval", ThisKey="IntervalId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ComputedDataInterval ComputedDataInterval
		{
			get
			{
				return this._ComputedDataInterval.Entity;
			}
			set
			{
				// The old parent is captured before anything changes, so it can be detached from
				// that parent's collection below.
				DataAccessDB.ComputedDataInterval previousValue = this._ComputedDataInterval.Entity;
				// The body also runs when the same value is assigned to a reference that has never
				// been loaded or assigned. For example, assigning null to a fresh object marks the
				// reference as assigned and sets the key to 0.
				if ((previousValue != value) 
							|| (this._ComputedDataInterval.HasLoadedOrAssignedValue == false))
				{
					this.SendPropertyChanging("ComputedDataInterval");
					if ((previousValue != null))
					{
						// The reference is cleared before Remove on the old parent's collection.
						// If that call leads back into this setter, it then finds null already
						// assigned and does nothing.
						this._ComputedDataInterval.Entity = null;
						previousValue.ComputedDataIntervalExchangeRates.Remove(this);
					}
					this._ComputedDataInterval.Entity = value;
					if ((value != null))
					{
						// Copies the parent's Id at this moment. For a parent that has not been
						// inserted yet, that Id is still 0.
						this._IntervalId = value.Id;
						// Adds this row to the new parent's collection, so navigation from the
						// parent sees it without a reload.
						value.ComputedDataIntervalExchangeRates.Add(this);
					}
					else
					{
						// With no parent, the non-nullable key falls back to 0.
						this._IntervalId = default(int);
					}
					this.SendPropertyChanged("ComputedDataInterval");
				}
			}
		}

		/// <summary>
		/// DeleteRule "SET NULL" declares that deleting this rate row nulls the children's key.
		/// This is why the child key is int?.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataIntervalExchangeRate_ComputedDataStorageSubTrialBalance", Storage="_ComputedDataStorageSubTrialBalances", ThisKey="Id", OtherKey="ComputedDataIntervalExchangeRateId", DeleteRule="SET NULL")]
		public global::Devart.Data.Linq.EntitySet<ComputedDataStorageSubTrialBalance> ComputedDataStorageSubTrialBalances
		{
			get
			{
				return this._ComputedDataStorageSubTrialBalances;
			}
			set
			{
				// Assign replaces the set's contents with the given sequence. Adds and removes
				// made by it go through the attach and detach callbacks.
				this._ComputedDataStorageSubTrialBalances.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Uses the shared empty-name args instead of naming a property, and raises nothing when no
		/// handler is subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Allocates new args for each call. With no subscribers, the null check makes this a
		/// no-op.
		/// </summary>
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
		/// Raises the collection's changing event, then sets the child's reference. The child's
		/// setter copies this Id into its key and adds the child to this set.
		/// </summary>
		private void attach_ComputedDataStorageSubTrialBalances(ComputedDataStorageSubTrialBalance entity)
		{
			this.SendPropertyChanging("ComputedDataStorageSubTrialBalances");
			entity.ComputedDataIntervalExchangeRate = this;
		}
		
		/// <summary>
		/// Setting the child's reference to null clears its nullable key to null. The child row is
		/// not marked for deletion, because its association has no DeleteOnNull.
		/// </summary>
		private void detach_ComputedDataStorageSubTrialBalances(ComputedDataStorageSubTrialBalance entity)
		{
			this.SendPropertyChanging("ComputedDataStorageSubTrialBalances");
			entity.ComputedDataIntervalExchangeRate = null;
		}
		
		/// <summary>
		/// One static, immutable args instance is shared by every object of the class, so the
		/// parameterless overload allocates nothing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}

namespace DataAccessDB
{
	/// <summary>
	/// Each row holds, for one client and nominal code within a ComputedDataStorage, a base value
	/// and its values converted at the average and at the spot rate. It can link to one exchange
	/// rate row.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="ComputedDataStorageSubTrialBalance")]
	public class ComputedDataStorageSubTrialBalance : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		private int _Id;
		private int _ComputedDataStorageId;
		/// <summary>
		/// Nullable, because a row may have no exchange rate. Detaching the rate, or deleting it
		/// under the SET NULL rule, leaves null here rather than 0.
		/// </summary>
		private int? _ComputedDataIntervalExchangeRateId;
		private int _ClientId;
		private string _NominalCode;
		private decimal _BaseValue;
		private decimal _ConversionValueAverage;
		private decimal _ConversionValueSpot;

		/// <summary>
		/// The owning storage. Its key lives in _ComputedDataStorageId.
		/// </summary>
		private global::Devart.Data.Linq.EntityRef<ComputedDataStorage> _ComputedDataStorage;

		private global::Devart.Data.Linq.EntityRef<ComputedDataIntervalExchangeRate> _ComputedDataIntervalExchangeRate;

		public ComputedDataStorageSubTrialBalance()
		{
			_ComputedDataStorage = default(Devart.Data.Linq.EntityRef<ComputedDataStorage>);
			_ComputedDataIntervalExchangeRate = default(Devart.Data.Linq.EntityRef<ComputedDataIntervalExchangeRate>);
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
		/// AutoSync.OnInsert refreshes this key from the database after insert.
		/// UpdateCheck.WhenChanged includes it in the concurrency check only when it has been
		/// modified.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataStorageId", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.WhenChanged)]
		public int ComputedDataStorageId
		{
			get
			{
				return this._ComputedDataStorageId;
			}
			set
			{
				if ((this._ComputedDataStorageId != value))
				{
					// Once ComputedDataStorage has been loaded or assigned, the key can only move
					// by setting that reference.
					if (this._ComputedDataStorage.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ComputedDataStorageId");
					this._ComputedDataStorageId = value;
					this.SendPropertyChanged("ComputedDataStorageId");
				}
			}
		}

		/// <summary>
		/// The mapping sets no CanBeNull, and the property type is int?, so null is stored as a
		/// database NULL.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataIntervalExchangeRateId", DbType="Numeric", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int? ComputedDataIntervalExchangeRateId
		{
			get
			{
				return this._ComputedDataIntervalExchangeRateId;
			}
			set
			{
				if ((this._ComputedDataIntervalExchangeRateId != value))
				{
					// The same guard as the other foreign-key setters: after the exchange rate
					// reference is set or loaded, changing the id directly throws.
					if (this._ComputedDataIntervalExchangeRate.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ComputedDataIntervalExchangeRateId");
					this._ComputedDataIntervalExchangeRateId = value;
					this.SendPropertyChanged("ComputedDataIntervalExchangeRateId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientId", CanBeNull=false, DbType="INTEGER", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BaseValue", CanBeNull=false, DbType="NUMERIC", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal BaseValue
		{
			get
			{
				return this._BaseValue;
			}
			set
			{
				if ((this._BaseValue != value))
				{
					this.SendPropertyChanging("BaseValue");
					this._BaseValue = value;
					this.SendPropertyChanged("BaseValue");
				}
			}
		}

		/// <summary>
		/// The average-rate conversion is stored in the column named ConversionValue, not in a
		/// column named after the property.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="ConversionValue", Storage="_ConversionValueAverage", CanBeNull=false, DbType="NUMERIC", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal ConversionValueAverage
		{
			get
			{
				return this._ConversionValueAverage;
			}
			set
			{
				if ((this._ConversionValueAverage != value))
				{
					this.SendPropertyChanging("ConversionValueAverage");
					this._ConversionValueAverage = value;
					this.SendPropertyChanged("ConversionValueAverage");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ConversionValueSpot", CanBeNull=false, DbType="NUMERIC", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal ConversionValueSpot
		{
			get
			{
				return this._ConversionValueSpot;
			}
			set
			{
				if ((this._ConversionValueSpot != value))
				{
					this.SendPropertyChanging("ConversionValueSpot");
					this._ConversionValueSpot = value;
					this.SendPropertyChanged("ConversionValueSpot");
				}
			}
		}

		/// <summary>
		/// DeleteOnNull=true: clearing the storage reference marks this row for deletion on submit.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataStorage_ComputedDataStorageSubTrialBalance", Storage="_ComputedDataStorage", ThisKey="ComputedDataStorageId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ComputedDataStorage ComputedDataStorage
		{
			get
			{
				return this._ComputedDataStorage.Entity;
			}
			set
			{
				DataAccessDB.ComputedDataStorage previousValue = this._ComputedDataStorage.Entity;
				// A first assignment runs the body even when the value is unchanged, so the
				// reference becomes marked as assigned.
				if ((previousValue != value) 
							|| (this._ComputedDataStorage.HasLoadedOrAssignedValue == false))
				{
					this.SendPropertyChanging("ComputedDataStorage");
					if ((previousValue != null))
					{
						// The reference is cleared before Remove on the old storage's
						// SubTrialBalances, so a call back into this setter sees no change to
						// make.
						this._ComputedDataStorage.Entity = null;
						previousValue.SubTrialBalances.Remove(this);
					}
					this._ComputedDataStorage.Entity = value;
					if ((value != null))
					{
						// The storage's current Id is copied now. A storage not yet inserted gives
						// 0 until it is saved.
						this._ComputedDataStorageId = value.Id;
						value.SubTrialBalances.Add(this);
					}
					else
					{
						this._ComputedDataStorageId = default(int);
					}
					this.SendPropertyChanged("ComputedDataStorage");
				}
			}
		}

		/// <summary>
		/// There is no DeleteOnNull on this side, so clearing the exchange rate keeps the row and
		/// only nulls its key, matching the SET NULL rule on the rate's side.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataIntervalExchangeRate_ComputedDataStorageSubTrialBalance", Storage="_ComputedDataIntervalExchangeRate", ThisKey="ComputedDataIntervalExchangeRateId", OtherKey="Id", IsForeignKey=true)]
		public ComputedDataIntervalExchangeRate ComputedDataIntervalExchangeRate
		{
			get
			{
				return this._ComputedDataIntervalExchangeRate.Entity;
			}
			set
			{
				DataAccessDB.ComputedDataIntervalExchangeRate previousValue = this._ComputedDataIntervalExchangeRate.Entity;
				if ((previousValue != value) 
							|| (this._ComputedDataIntervalExchangeRate.HasLoadedOrAssignedValue == false))
				{
					this.SendPropertyChanging("ComputedDataIntervalExchangeRate");
					if ((previousValue != null))
					{
						this._ComputedDataIntervalExchangeRate.Entity = null;
						// Removes this row from the old rate's collection. That collection's
						// detach callback sets this reference to null, which the guard above turns
						// into a no-op.
						previousValue.ComputedDataStorageSubTrialBalances.Remove(this);
					}
					this._ComputedDataIntervalExchangeRate.Entity = value;
					if ((value != null))
					{
						// The int Id of the rate is lifted to int?, so a linked row always has a
						// non-null key here.
						this._ComputedDataIntervalExchangeRateId = value.Id;
						value.ComputedDataStorageSubTrialBalances.Add(this);
					}
					else
					{
						// With no rate, the key becomes null, not 0.
						this._ComputedDataIntervalExchangeRateId = default(Nullable<int>);
					}
					this.SendPropertyChanged("ComputedDataIntervalExchangeRate");
				}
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
		/// A static, shared empty-name args instance, separate from the one in the exchange rate
		/// class.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}

namespace DataAccessDB
{
	/// <summary>
	/// The table name includes the quoted "main" schema prefix. Each activity belongs to one
	/// CashflowChart and owns a set of CashflowCategory rows.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".CashflowActivity")]
	public class CashflowActivity : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		private int _Id;
		private string _Title;
		private int _CashflowChartId;
		/// <summary>
		/// The enum is persisted as its integer value in an INTEGER NOT NULL column.
		/// </summary>
		private CashflowActivityType _ActivityType;
		private System.DateTime _CreatedDate;
		/// <summary>
		/// Nullable, unlike CreatedDate. This class does not fill either date; the caller must set
		/// them.
		/// </summary>
		private System.Nullable<System.DateTime> _ModifiedDate;

		/// <summary>
		/// Categories whose CashflowActivityId equals this Id. The attach and detach callbacks keep
		/// each category's back-reference in step.
		/// </summary>
		private global::Devart.Data.Linq.EntitySet<CashflowCategory> _CashflowCategories;

		private global::Devart.Data.Linq.EntityRef<CashflowChart> _CashflowChart;

		public CashflowActivity()
		{
			// Wiring the callbacks here means adding a category to CashflowCategories also sets
			// that category's CashflowActivity to this object.
			_CashflowCategories = new Devart.Data.Linq.EntitySet<CashflowCategory>(new Action<CashflowCategory>(this.attach_CashflowCategories), new Action<CashflowCategory>(this.detach_CashflowCategories));
			_CashflowChart = default(Devart.Data.Linq.EntityRef<CashflowChart>);
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				if ((this._Title != value))
				{
					this.SendPropertyChanging("Title");
					this._Title = value;
					this.SendPropertyChanged("Title");
				}
			}
		}

		/// <summary>
		/// Foreign key to CashflowChart.Id. It is written directly by the CashflowChart setter,
		/// without raising the CashflowChartId events.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CashflowChartId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					// After the chart reference is loaded or assigned, changing this id directly
					// throws. Set CashflowChart instead.
					if (this._CashflowChart.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CashflowChartId");
					this._CashflowChartId = value;
					this.SendPropertyChanged("CashflowChartId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ActivityType", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public CashflowActivityType ActivityType
		{
			get
			{
				return this._ActivityType;
			}
			set
			{
				if ((this._ActivityType != value))
				{
					this.SendPropertyChanging("ActivityType");
					this._ActivityType = value;
					this.SendPropertyChanged("ActivityType");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.DateTime CreatedDate
		{
			get
			{
				return this._CreatedDate;
			}
			set
			{
				if ((this._CreatedDate != value))
				{
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		/// DeleteRule CASCADE declares that deleting an activity deletes its categories in the
		/// database. The association names are used as given.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="CategoryTitle_Category1", Storage="_CashflowCategories", ThisKey="Id", OtherKey="CashflowActivityId", DeleteRule="CASCADE")]
		public global::Devart.Data.Linq.EntitySet<CashflowCategory> CashflowCategories
		{
			get
			{
				return this._CashflowCategories;
			}
			set
			{
				// Replaces all categories with the given sequence. Each added or removed item
				// passes through attach_CashflowCategories or detach_CashflowCategories.
				this._CashflowCategories.Assign(value);
			}
		}

		/// <summary>
		/// DeleteOnNull=true: setting CashflowChart to null marks this activity for deletion on
		/// submit, which by the cascade rule also removes its categories in the database.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Chart_CategoryTitle1", Storage="_CashflowChart", ThisKey="CashflowChartId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowChart CashflowChart
		{
			get
			{
				return this._CashflowChart.Entity;
			}
			set
			{
				DataAccessDB.CashflowChart previousValue = this._CashflowChart.Entity;
				// The body runs on a real change, or on the first assignment to an unloaded
				// reference, even if that assignment is null.
				if ((previousValue != value) 
							|| (this._CashflowChart.HasLoadedOrAssignedValue == false))
				{
					this.SendPropertyChanging("CashflowChart");
					if ((previousValue != null))
					{
						// The reference is cleared before the old chart's
						// CashflowActivities.Remove, so a call back into this setter finds nothing
						// to change.
						this._CashflowChart.Entity = null;
						previousValue.CashflowActivities.Remove(this);
					}
					this._CashflowChart.Entity = value;
					if ((value != null))
					{
						// Copies the chart's current Id, which is 0 for a chart not yet inserted,
						// and then joins that chart's CashflowActivities.
						this._CashflowChartId = value.Id;
						value.CashflowActivities.Add(this);
					}
					else
					{
						// Without a chart, the non-nullable key becomes 0.
						this._CashflowChartId = default(int);
					}
					this.SendPropertyChanged("CashflowChart");
				}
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
		/// Raises the changing event for the collection, then points the category at this activity.
		/// The category's own setter updates its key.
		/// </summary>
		private void attach_CashflowCategories(CashflowCategory entity)
		{
			this.SendPropertyChanging("CashflowCategories");
			entity.CashflowActivity = this;
		}
		
		/// <summary>
		/// Clears the category's CashflowActivity reference. Whether that deletes the category
		/// depends on that association's mapping.
		/// </summary>
		private void detach_CashflowCategories(CashflowCategory entity)
		{
			this.SendPropertyChanging("CashflowCategories");
			entity.CashflowActivity = null;
		}
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
