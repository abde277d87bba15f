/*
 * Maps one row of the BudgetAnalysisDataStorage table, which holds the budget figures for one
 * report category within a BudgetAnalysis. Each scalar setter does nothing when the value is
 * unchanged; otherwise it raises a changing notice, writes the field, then raises a changed
 * notice. The BudgetAnalysis reference setter and the parent's attach and detach callbacks call
 * each other. Together they keep the parent link, the BudgetAnalysisId key and the parent's
 * BudgetAnalysisDataStorages set consistent. The equality test at the start of the reference
 * setter is what stops that mutual calling from looping.
 */
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System;
using System.ComponentModel;
using System.Data;

namespace DataAccessDB
{
	[Table(Name="BudgetAnalysisDataStorage")]
	public class BudgetAnalysisDataStorage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		/// <summary>
		/// Nullable in the object so that detaching from a parent can clear it to null.
		/// </summary>
		private System.Nullable<int> _BudgetAnalysisId;
		
		private int _ReportCategoryTitleCategory;
		
		private int _ReportCategoryId;
		
		private string _ReportCategoryName;
		
		private decimal _Budget;
		
		private decimal _BudgetYearToDate;
		
		private decimal _BudgetYear;
		
		/// <summary>
		/// Parent reference; once it is loaded or assigned, the key must be changed through the
		/// BudgetAnalysis property.
		/// </summary>
		private EntityRef<BudgetAnalysis> _BudgetAnalysis;
		
		public BudgetAnalysisDataStorage()
		{
			this._BudgetAnalysis = default(EntityRef<BudgetAnalysis>);
		}
		
		[Column(Storage="_Id", AutoSync=AutoSync.OnInsert, IsPrimaryKey=true, IsDbGenerated=true, DbType="INTEGER NOT NULL", CanBeNull=false)]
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
		/// AutoSync.OnInsert refreshes this key from the database after an insert.
		/// </summary>
		[Column(Storage="_BudgetAnalysisId", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<int> BudgetAnalysisId
		{
			get
			{
				return this._BudgetAnalysisId;
			}
			set
			{
				if ((this._BudgetAnalysisId != value))
				{
					// Guards against the key drifting from an already loaded or assigned parent
					// reference.
					if (this._BudgetAnalysis.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("BudgetAnalysisId");
					this._BudgetAnalysisId = value;
					this.SendPropertyChanged("BudgetAnalysisId");
				}
			}
		}
		
		[Column(Storage="_ReportCategoryTitleCategory", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int ReportCategoryTitleCategory
		{
			get
			{
				return this._ReportCategoryTitleCategory;
			}
			set
			{
				if ((this._ReportCategoryTitleCategory != value))
				{
					this.SendPropertyChanging("ReportCategoryTitleCategory");
					this._ReportCategoryTitleCategory = value;
					this.SendPropertyChanged("ReportCategoryTitleCategory");
				}
			}
		}
		
		[Column(Storage="_ReportCategoryId", DbType="Int", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int ReportCategoryId
		{
			get
			{
				return this._ReportCategoryId;
			}
			set
			{
				if ((this._ReportCategoryId != value))
				{
					this.SendPropertyChanging("ReportCategoryId");
					this._ReportCategoryId = value;
					this.SendPropertyChanged("ReportCategoryId");
				}
			}
		}
		
		[Column(Storage="_ReportCategoryName", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ReportCategoryName
		{
			get
			{
				return this._ReportCategoryName;
			}
			set
			{
				if ((this._ReportCategoryName != value))
				{
					this.SendPropertyChanging("ReportCategoryName");
					this._ReportCategoryName = value;
					this.SendPropertyChanged("ReportCategoryName");
				}
			}
		}
		
		[Column(Storage="_Budget", DbType="NUMERIC", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public decimal Budget
		{
			get
			{
				return this._Budget;
			}
			set
			{
				if ((this._Budget != value))
				{
					this.SendPropertyChanging("Budget");
					this._Budget = value;
					this.SendPropertyChanged("Budget");
				}
			}
		}
		
		[Column(Storage="_BudgetYearToDate", DbType="NUMERIC NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public decimal BudgetYearToDate
		{
			get
			{
				return this._BudgetYearToDate;
			}
			set
			{
				if ((this._BudgetYearToDate != value))
				{
					this.SendPropertyChanging("BudgetYearToDate");
					this._BudgetYearToDate = value;
					this.SendPropertyChanged("BudgetYearToDate");
				}
			}
		}
		
		[Column(Storage="_BudgetYear", DbType="NUMERIC NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public decimal BudgetYear
		{
			get
			{
				return this._BudgetYear;
			}
			set
			{
				if ((this._BudgetYear != value))
				{
					this.SendPropertyChanging("BudgetYear");
					this._BudgetYear = value;
					this.SendPropertyChanged("BudgetYear");
				}
			}
		}
		
		[Association(Name="BudgetAnalysis_BudgetAnalysisDataStorage", Storage="_BudgetAnalysis", ThisKey="BudgetAnalysisId", OtherKey="Id", IsForeignKey=true)]
		public BudgetAnalysis BudgetAnalysis
		{
			get
			{
				return this._BudgetAnalysis.Entity;
			}
			set
			{
				BudgetAnalysis previousValue = this._BudgetAnalysis.Entity;
				// When the parent set's attach callback assigns this same parent back,
				// previousValue equals value and the reference is already assigned. The setter
				// then returns at once instead of adding this row a second time.
				if (((previousValue != value) 
							|| (this._BudgetAnalysis.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("BudgetAnalysis");
					if ((previousValue != null))
					{
						// Clearing first matters: when Remove triggers the old parent's detach
						// callback, that callback assigns null here. The nested call sees
						// previousValue null and the reference already assigned, so it exits
						// without doing any work.
						this._BudgetAnalysis.Entity = null;
						previousValue.BudgetAnalysisDataStorages.Remove(this);
					}
					this._BudgetAnalysis.Entity = value;
					if ((value != null))
					{
						// Written to the field directly because the key setter would throw now
						// that the reference has an assigned value.
						this._BudgetAnalysisId = value.Id;
						value.BudgetAnalysisDataStorages.Add(this);
					}
					else
					{
						// This association has no DeleteOnNull, so clearing the parent only sets
						// the key to null.
						this._BudgetAnalysisId = default(Nullable<int>);
					}
					this.SendPropertyChanged("BudgetAnalysis");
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
		
		/// <summary>
		/// Called before each write so listeners can read the old value; skipped when nobody has
		/// subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raised after the field holds its new value.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
