/*
 * Maps one row of the BudgetForecastDataInterval table for the Devart LINQ mapping layer. Each row
 * is a DateFrom-to-DateTo range that belongs to one BudgetForecastDataSeries and owns a set of
 * BudgetForecastDataStorage rows. Every column property raises PropertyChanging before and
 * PropertyChanged after a real change, which is how the data context tracks edits. The parent
 * reference and its foreign-key field are kept in step: assigning a parent writes its Id into the
 * key and adds this interval to the parent's collection. The child collection's attach and detach
 * callbacks set or clear each storage row's back-reference.
 */
#pragma warning disable 1591

namespace DataAccessDB
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="BudgetForecastDataInterval")]
	public class BudgetForecastDataInterval : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared args object with an empty property name, used by the parameterless
		/// SendPropertyChanging to report a change that is not tied to one property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _BudgetForecastDataSeriesId;
		
		private System.DateTime _DateFrom;
		
		private System.DateTime _DateTo;
		
		/// <summary>
		/// Starts unloaded; its HasLoadedOrAssignedValue flag decides whether
		/// BudgetForecastDataSeriesId may still be set directly.
		/// </summary>
		private EntityRef<BudgetForecastDataSeries> _BudgetForecastDataSeries;

        private EntitySet<BudgetForecastDataStorage> _BudgetForecastDataStorages;

		public BudgetForecastDataInterval()
		{
			this._BudgetForecastDataSeries = default(EntityRef<BudgetForecastDataSeries>);
			// Wiring the callbacks here means every add to or remove from this collection,
			// including through Assign, also updates the storage row's own
			// BudgetForecastDataInterval reference.
			this._BudgetForecastDataStorages = new EntitySet<BudgetForecastDataStorage>(new Action<BudgetForecastDataStorage>(this.attach_BudgetForecastDataStorages), new Action<BudgetForecastDataStorage>(this.detach_BudgetForecastDataStorages));
		}
		
		/// <summary>
		/// The database supplies this key, and AutoSync.OnInsert reads it back into _Id after the
		/// insert is submitted, so a new interval holds 0 until then.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true, CanBeNull=false)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BudgetForecastDataSeriesId", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
		public int BudgetForecastDataSeriesId
		{
			get
			{
				return this._BudgetForecastDataSeriesId;
			}
			set
			{
				if ((this._BudgetForecastDataSeriesId != value))
				{
					// Once a parent object is loaded or assigned, the key may only change through
					// the BudgetForecastDataSeries property; a direct change throws instead of
					// letting the key and the object disagree.
					if (this._BudgetForecastDataSeries.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("BudgetForecastDataSeriesId");
					this._BudgetForecastDataSeriesId = value;
					this.SendPropertyChanged("BudgetForecastDataSeriesId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateFrom", DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTo", DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetForecastDataSeries_BudgetForecastDataInterval", Storage="_BudgetForecastDataSeries", ThisKey="BudgetForecastDataSeriesId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public BudgetForecastDataSeries BudgetForecastDataSeries
		{
			get
			{
				return this._BudgetForecastDataSeries.Entity;
			}
			set
			{
				BudgetForecastDataSeries previousValue = this._BudgetForecastDataSeries.Entity;
				// The second test lets the first assignment through even when it equals the
				// current entity, so the key and the parent's collection still get set.
				if (((previousValue != value) 
							|| (this._BudgetForecastDataSeries.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("BudgetForecastDataSeries");
					if ((previousValue != null))
					{
						// The reference is cleared before the old parent's collection drops this
						// interval, so a callback that sets this property back to null finds
						// nothing to change and stops.
						this._BudgetForecastDataSeries.Entity = null;
						previousValue.BudgetForecastDataIntervals.Remove(this);
					}
					this._BudgetForecastDataSeries.Entity = value;
					if ((value != null))
					{
						// Writes the field, not the property, so the foreign-key guard does not
						// throw. Example: a series with Id 7 sets the key to 7 and adds this
						// interval to that series' BudgetForecastDataIntervals.
						this._BudgetForecastDataSeriesId = value.Id;
						value.BudgetForecastDataIntervals.Add(this);
					}
					else
					{
						// A null parent resets the key to 0; with DeleteOnNull on the association,
						// the interval is then marked for deletion when changes are submitted.
						this._BudgetForecastDataSeriesId = default(int);
					}
					this.SendPropertyChanged("BudgetForecastDataSeries");
				}
			}
		}

        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "ComputedDataInterval_ComputedDataStorage1", Storage = "_BudgetForecastDataStorages", ThisKey = "Id", OtherKey = "BudgetForecastDataIntervalId", DeleteRule = "CASCADE")]
		public EntitySet<BudgetForecastDataStorage> BudgetForecastDataStorages
		{
			get
			{
				return this._BudgetForecastDataStorages;
			}
			set
			{
				// Assign replaces the collection's contents, so detach or attach runs for each
				// storage row dropped or added.
				this._BudgetForecastDataStorages.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
            global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void attach_BudgetForecastDataStorages(BudgetForecastDataStorage entity)
		{
			this.SendPropertyChanging("BudgetForecastDataStorages");
			entity.BudgetForecastDataInterval = this;
		}
		
		private void detach_BudgetForecastDataStorages(BudgetForecastDataStorage entity)
		{
			this.SendPropertyChanging("BudgetForecastDataStorages");
			entity.BudgetForecastDataInterval = null;
		}
	}
}
#pragma warning restore 1591
