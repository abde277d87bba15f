/*
 * Maps a chart-to-category hierarchy onto Devart LINQ entities: a ReportChart (child of a Client)
 * owns ReportCategoryTitle rows, and each title owns ReportCategory rows. Each class holds private
 * fields named by the Storage attributes, with setters that raise PropertyChanging before a write
 * and PropertyChanged after it, so a listening change tracker can see the value before it changes.
 * Parent links are kept consistent in both directions: setting a reference property rewrites the
 * foreign-key field and adds the entity to the parent's EntitySet, and each EntitySet's
 * attach/detach callback sets the child's reference back. Once a parent reference has been loaded
 * or assigned, the matching raw foreign-key id can no longer be set directly.
 */
namespace DataAccessDB
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Row of the "main".ReportCategory table; it belongs to one ReportCategoryTitle through
	/// ReportCategoryTitleId and owns the ReportAccount rows whose ReportCategoryId equals its Id.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ReportCategory")]
	public class ReportCategory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// The column attributes name these fields as Storage, so the mapper fills them directly;
		/// the property setters and their events are for code that changes values after load.
		/// </summary>
		private int _Id;
		private string _Name;
		private string _Low;
		private string _High;
		private System.Nullable<int> _SortOrder;
		private System.Nullable<int> _FlagAssetLiability;
		private int _ExpandAccountsFlag;
		private int _ReportCategoryTitleId;
		private System.Nullable<System.DateTime> _CreatedDate;
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		/// <summary>
		/// Holds the child ReportAccount rows; its add and remove callbacks are wired in the
		/// constructor.
		/// </summary>
		private EntitySet<ReportAccount> _ReportAccounts;
		
		/// <summary>
		/// Left at its default in the constructor, so HasLoadedOrAssignedValue starts false until
		/// the parent is loaded or assigned.
		/// </summary>
		private EntityRef<ReportCategoryTitle> _ReportCategoryTitle;

		public ReportCategory()
		{
			// The attach and detach callbacks make every add to or remove from this set also set
			// or clear the account's ReportCategory back-reference.
			this._ReportAccounts = new EntitySet<ReportAccount>(new Action<ReportAccount>(this.attach_ReportAccounts), new Action<ReportAccount>(this.detach_ReportAccounts));
			this._ReportCategoryTitle = default(EntityRef<ReportCategoryTitle>);
		}
		/// <summary>
		/// The database generates the key, and AutoSync.OnInsert copies it back after the insert,
		/// so a new instance reads 0 here until it has been submitted.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// The equality guard means that assigning the current value raises no events, so
				// the tracker does not treat the row as changed.
				if ((this._Id != value))
				{
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps this column out of the optimistic-concurrency comparison on
		/// update; every mapped column here except the key is marked the same way.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging("Name");
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Low", DbType="VARCHAR", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string Low
		{
			get
			{
				return this._Low;
			}
			set
			{
				if ((this._Low != value))
				{
					this.SendPropertyChanging("Low");
					this._Low = value;
					this.SendPropertyChanged("Low");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_High", DbType="VARCHAR", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string High
		{
			get
			{
				return this._High;
			}
			set
			{
				if ((this._High != value))
				{
					this.SendPropertyChanging("High");
					this._High = value;
					this.SendPropertyChanged("High");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SortOrder", DbType="INT", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.Nullable<int> SortOrder
		{
			get
			{
				return this._SortOrder;
			}
			set
			{
				if ((this._SortOrder != value))
				{
					this.SendPropertyChanging("SortOrder");
					this._SortOrder = value;
					this.SendPropertyChanged("SortOrder");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_FlagAssetLiability", DbType="INT", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public System.Nullable<int> FlagAssetLiability
		{
			get
			{
				return this._FlagAssetLiability;
			}
			set
			{
				if ((this._FlagAssetLiability != value))
				{
					this.SendPropertyChanging("FlagAssetLiability");
					this._FlagAssetLiability = value;
					this.SendPropertyChanged("FlagAssetLiability");
				}
			}
		}
		
		/// <summary>
		/// Declared NOT NULL, so a new instance that never sets this field stores 0.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpandAccountsFlag", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int ExpandAccountsFlag
		{
			get
			{
				return this._ExpandAccountsFlag;
			}
			set
			{
				if ((this._ExpandAccountsFlag != value))
				{
					this.SendPropertyChanging("ExpandAccountsFlag");
					this._ExpandAccountsFlag = value;
					this.SendPropertyChanged("ExpandAccountsFlag");
				}
			}
		}
		
		/// <summary>
		/// Raw foreign key to ReportCategoryTitle.Id. Change the parent through the
		/// ReportCategoryTitle property, which keeps this value and both sides of the link in step.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportCategoryTitleId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int ReportCategoryTitleId
		{
			get
			{
				return this._ReportCategoryTitleId;
			}
			set
			{
				if ((this._ReportCategoryTitleId != value))
				{
					// If a title is already loaded or assigned, writing a different id throws. For
					// example, with title 5 attached, setting 7 throws rather than leaving the id
					// and the reference pointing at different rows.
					if (this._ReportCategoryTitle.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ReportCategoryTitleId");
					this._ReportCategoryTitleId = value;
					this.SendPropertyChanged("ReportCategoryTitleId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		/// Links Id to ReportAccount.ReportCategoryId and declares a CASCADE delete rule for that
		/// relationship.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportCategory_ReportAccount", Storage="_ReportAccounts", ThisKey="Id", OtherKey="ReportCategoryId", DeleteRule="CASCADE")]
		public EntitySet<ReportAccount> ReportAccounts
		{
			get
			{
				return this._ReportAccounts;
			}
			set
			{
				// Assign copies value's items into the existing set instead of replacing the set
				// object, so the attach and detach callbacks stay wired.
				this._ReportAccounts.Assign(value);
			}
		}
		
		/// <summary>
		/// The parent end of the title link; DeleteOnNull marks this category to be deleted when
		/// its title is set to null, rather than left without a parent.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportCategoryTitle_ReportCategory", Storage="_ReportCategoryTitle", ThisKey="ReportCategoryTitleId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ReportCategoryTitle ReportCategoryTitle
		{
			get
			{
				return this._ReportCategoryTitle.Entity;
			}
			set
			{
				ReportCategoryTitle previousValue = this._ReportCategoryTitle.Entity;
				// The second test lets the first assignment run even when both values are null, so
				// the reference is recorded as assigned.
				if (((previousValue != value) 
							|| (this._ReportCategoryTitle.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ReportCategoryTitle");
					if ((previousValue != null))
					{
						// The reference is cleared before Remove on purpose. Remove calls the
						// title's detach callback, which sets this property to null; because the
						// reference is already null and assigned, that inner call fails the guard
						// and does nothing instead of recursing.
						this._ReportCategoryTitle.Entity = null;
						previousValue.ReportCategories.Remove(this);
					}
					// Moving from title A to title B runs like this: leave A, store B, copy B.Id
					// into the key, then add to B's set. B's attach callback sets this property to
					// B again, which matches and so does nothing.
					this._ReportCategoryTitle.Entity = value;
					if ((value != null))
					{
						// The id is copied at assignment time, so a B that has not yet been
						// inserted passes along whatever Id it holds then, which is 0 for a fresh
						// instance.
						this._ReportCategoryTitleId = value.Id;
						value.ReportCategories.Add(this);
					}
					else
					{
						// With no parent the key drops to 0, which points at no row.
						this._ReportCategoryTitleId = default(int);
					}
					this.SendPropertyChanged("ReportCategoryTitle");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanging with a shared empty-name args object, so the call allocates
		/// nothing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// The null check skips raising the event when nothing is subscribed, avoiding a
		/// NullReferenceException.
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
		/// Called by _ReportAccounts when an account is added. It notifies that the set is
		/// changing, then points the account at this category, which also updates the account's own
		/// key.
		/// </summary>
		private void attach_ReportAccounts(ReportAccount entity)
		{
			this.SendPropertyChanging("ReportAccounts");
			entity.ReportCategory = this;
		}
		
		/// <summary>
		/// Called on removal; clearing the account's reference also resets the account's key field.
		/// </summary>
		private void detach_ReportAccounts(ReportAccount entity)
		{
			this.SendPropertyChanging("ReportAccounts");
			entity.ReportCategory = null;
		}
		/// <summary>
		/// Shared by every instance and never changed; the name is empty because the args refer to
		/// no single property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
	
	/// <summary>
	/// Row of the "main".ReportCategoryTitle table; it belongs to one ReportChart through
	/// ReportChartId and owns the ReportCategory rows whose ReportCategoryTitleId equals its Id.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ReportCategoryTitle")]
	public class ReportCategoryTitle : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _Id;
		private string _Title;
		private int _ReportChartId;
		private int _Category;
		/// <summary>
		/// Unlike ReportCategory.CreatedDate, this column is NOT NULL and the field is not
		/// nullable, so a new instance holds DateTime.MinValue until it is set.
		/// </summary>
		private System.DateTime _CreatedDate;
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		/// <summary>
		/// Child categories; adding or removing one runs the callbacks below, which keep each
		/// category's ReportCategoryTitle reference in step.
		/// </summary>
		private EntitySet<ReportCategory> _ReportCategories;
		
		private EntityRef<ReportChart> _ReportChart;

		public ReportCategoryTitle()
		{
			// The callbacks are wired here so that changes made through ReportCategories reach
			// each category's back-reference.
			this._ReportCategories = new EntitySet<ReportCategory>(new Action<ReportCategory>(this.attach_ReportCategories), new Action<ReportCategory>(this.detach_ReportCategories));
			this._ReportChart = default(EntityRef<ReportChart>);
		}
		/// <summary>
		/// Generated by the database and copied back on insert; it reads 0 before the first submit.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		/// Raw foreign key to ReportChart.Id; the ReportChart property below rewrites it.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportChartId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int ReportChartId
		{
			get
			{
				return this._ReportChartId;
			}
			set
			{
				if ((this._ReportChartId != value))
				{
					// Writing a different id after the chart reference is loaded or assigned
					// throws, just as ReportCategoryTitleId does on ReportCategory.
					if (this._ReportChart.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ReportChartId");
					this._ReportChartId = value;
					this.SendPropertyChanged("ReportChartId");
				}
			}
		}
		
		/// <summary>
		/// A required integer column; the code puts no range limit on it.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Category", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int Category
		{
			get
			{
				return this._Category;
			}
			set
			{
				if ((this._Category != value))
				{
					this.SendPropertyChanging("Category");
					this._Category = value;
					this.SendPropertyChanged("Category");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		/// Its Name matches the association on ReportCategory.ReportCategoryTitle, so both
		/// properties describe one relationship, with a CASCADE delete rule.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportCategoryTitle_ReportCategory", Storage="_ReportCategories", ThisKey="Id", OtherKey="ReportCategoryTitleId", DeleteRule="CASCADE")]
		public EntitySet<ReportCategory> ReportCategories
		{
			get
			{
				return this._ReportCategories;
			}
			set
			{
				// Replaces the set's items in place, running detach for each item dropped and
				// attach for each item added.
				this._ReportCategories.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportChart_ReportCategoryTitle", Storage="_ReportChart", ThisKey="ReportChartId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ReportChart ReportChart
		{
			get
			{
				return this._ReportChart.Entity;
			}
			set
			{
				// The same steps as ReportCategory.ReportCategoryTitle: clear the reference,
				// remove this title from the old chart's set, store the new chart, copy its Id,
				// then add this title to its set.
				ReportChart previousValue = this._ReportChart.Entity;
				if (((previousValue != value) 
							|| (this._ReportChart.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ReportChart");
					if ((previousValue != null))
					{
						// Cleared before Remove, so the detach callback's null assignment finds
						// nothing to change and does not re-enter this block.
						this._ReportChart.Entity = null;
						previousValue.ReportCategoryTitles.Remove(this);
					}
					this._ReportChart.Entity = value;
					if ((value != null))
					{
						this._ReportChartId = value.Id;
						value.ReportCategoryTitles.Add(this);
					}
					else
					{
						// A null chart sets the key to 0; DeleteOnNull marks this title for
						// deletion in that case.
						this._ReportChartId = default(int);
					}
					this.SendPropertyChanged("ReportChart");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanging with the shared empty-name args.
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
		
		/// <summary>
		/// Runs when a category is added to ReportCategories; setting the category's reference
		/// gives it this title's Id as its key.
		/// </summary>
		private void attach_ReportCategories(ReportCategory entity)
		{
			this.SendPropertyChanging("ReportCategories");
			entity.ReportCategoryTitle = this;
		}
		
		/// <summary>
		/// Runs when a category is removed, clearing its reference and resetting its key to 0.
		/// </summary>
		private void detach_ReportCategories(ReportCategory entity)
		{
			this.SendPropertyChanging("ReportCategories");
			entity.ReportCategoryTitle = null;
		}
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
	
	/// <summary>
	/// Row of the "main".ReportChart table, owned by a Client through ClientId. It is the parent of
	/// ComputedData, ReportCategoryTitle, Budget and BudgetForecastDocument rows, each matched on
	/// its ReportChartId.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ReportChart")]
	public class ReportChart : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _Id;
		private string _Name;
		private int _ClientId;
		private System.DateTime _CreatedDate;
		private System.Nullable<System.DateTime> _ModifiedDate;
		private bool _IsPandLOnly;
		
		/// <summary>
		/// Parent Client reference; it starts unloaded, so ClientId can still be set directly until
		/// a Client is attached.
		/// </summary>
		private EntityRef<Client> _Client;
		
		private EntitySet<ComputedData> _ComputedData;
		
		private EntitySet<ReportCategoryTitle> _ReportCategoryTitles;
		
		private EntitySet<Budget> _Budgets;
		
		private EntitySet<BudgetForecastDocument> _BudgetForecastDocuments;

		public ReportChart()
		{
			// The Client reference starts empty, and each of the four child sets gets its own pair
			// of callbacks so the child's ReportChart back-reference follows the set.
			this._Client = default(EntityRef<Client>);
			this._ComputedData = new EntitySet<ComputedData>(new Action<ComputedData>(this.attach_ComputedData), new Action<ComputedData>(this.detach_ComputedData));
			this._ReportCategoryTitles = new EntitySet<ReportCategoryTitle>(new Action<ReportCategoryTitle>(this.attach_ReportCategoryTitles), new Action<ReportCategoryTitle>(this.detach_ReportCategoryTitles));
			this._Budgets = new EntitySet<Budget>(new Action<Budget>(this.attach_Budgets), new Action<Budget>(this.detach_Budgets));
			this._BudgetForecastDocuments = new EntitySet<BudgetForecastDocument>(new Action<BudgetForecastDocument>(this.attach_BudgetForecastDocuments), new Action<BudgetForecastDocument>(this.detach_BudgetForecastDocuments));
		}
		/// <summary>
		/// Database-generated key, copied back on insert; child rows that are linked before the
		/// submit copy whatever value it holds then.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging("Name");
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					// This throws once a Client is loaded or assigned; set the Client property
					// instead.
					if (this._Client.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		/// A bool stored in an INT column, so the field defaults to false for a new instance.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_IsPandLOnly", CanBeNull=false, DbType="INT", UpdateCheck=Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public bool IsPandLOnly
		{
			get
			{
				return this._IsPandLOnly;
			}
			set
			{
				if ((this._IsPandLOnly != value))
				{
					this.SendPropertyChanging("IsPandLOnly");
					this._IsPandLOnly = value;
					this.SendPropertyChanged("IsPandLOnly");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ReportChart", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				// The same handover as the other reference setters: unlink from the old Client's
				// ReportCharts, link to the new one, and copy its Id into ClientId, or 0 when it
				// is null.
				Client previousValue = this._Client.Entity;
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// Cleared first so that the old Client's detach callback, when it sets
						// this property to null, meets the guard and stops.
						this._Client.Entity = null;
						previousValue.ReportCharts.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						this._ClientId = value.Id;
						value.ReportCharts.Add(this);
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		/// <summary>
		/// Declares a RESTRICT rule, so a chart that still has ComputedData rows is not deleted
		/// along with them; Budgets uses the same rule.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportChart_ComputedData", Storage="_ComputedData", ThisKey="Id", OtherKey="ReportChartId", DeleteRule="RESTRICT")]
		public EntitySet<ComputedData> ComputedData
		{
			get
			{
				return this._ComputedData;
			}
			set
			{
				this._ComputedData.Assign(value);
			}
		}
		
		/// <summary>
		/// CASCADE here, so deleting a chart takes its category titles with it, and through their
		/// own CASCADE association their categories and, in turn, those categories' accounts.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportChart_ReportCategoryTitle", Storage="_ReportCategoryTitles", ThisKey="Id", OtherKey="ReportChartId", DeleteRule="CASCADE")]
		public EntitySet<ReportCategoryTitle> ReportCategoryTitles
		{
			get
			{
				return this._ReportCategoryTitles;
			}
			set
			{
				this._ReportCategoryTitles.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportChart_Budget", Storage="_Budgets", ThisKey="Id", OtherKey="ReportChartId", DeleteRule="RESTRICT")]
		public EntitySet<Budget> Budgets
		{
			get
			{
				return this._Budgets;
			}
			set
			{
				this._Budgets.Assign(value);
			}
		}
		
		/// <summary>
		/// Also CASCADE, unlike ComputedData and Budgets.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportChart_BudgetForecastDocument", Storage="_BudgetForecastDocuments", ThisKey="Id", OtherKey="ReportChartId", DeleteRule="CASCADE")]
		public EntitySet<BudgetForecastDocument> BudgetForecastDocuments
		{
			get
			{
				return this._BudgetForecastDocuments;
			}
			set
			{
				this._BudgetForecastDocuments.Assign(value);
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Uses the shared empty-name args, as in the other two classes.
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
		
		/// <summary>
		/// Each attach callback notifies that its set is changing, then points the child at this
		/// chart, which also writes the chart's Id into the child's key.
		/// </summary>
		private void attach_ComputedData(ComputedData entity)
		{
			this.SendPropertyChanging("ComputedData");
			entity.ReportChart = this;
		}
		
		/// <summary>
		/// Detach clears the child's reference, which resets the child's key to 0.
		/// </summary>
		private void detach_ComputedData(ComputedData entity)
		{
			this.SendPropertyChanging("ComputedData");
			entity.ReportChart = null;
		}
		
		private void attach_ReportCategoryTitles(ReportCategoryTitle entity)
		{
			this.SendPropertyChanging("ReportCategoryTitles");
			entity.ReportChart = this;
		}
		
		private void detach_ReportCategoryTitles(ReportCategoryTitle entity)
		{
			this.SendPropertyChanging("ReportCategoryTitles");
			entity.ReportChart = null;
		}
		
		/// <summary>
		/// Gives Budget rows the same back-reference handling as ComputedData.
		/// </summary>
		private void attach_Budgets(Budget entity)
		{
			this.SendPropertyChanging("Budgets");
			entity.ReportChart = this;
		}
		
		private void detach_Budgets(Budget entity)
		{
			this.SendPropertyChanging("Budgets");
			entity.ReportChart = null;
		}
		
		/// <summary>
		/// Gives forecast documents the same back-reference handling as the other child sets.
		/// </summary>
		private void attach_BudgetForecastDocuments(BudgetForecastDocument entity)
		{
			this.SendPropertyChanging("BudgetForecastDocuments");
			entity.ReportChart = this;
		}
		
		private void detach_BudgetForecastDocuments(BudgetForecastDocument entity)
		{
			this.SendPropertyChanging("BudgetForecastDocuments");
			entity.ReportChart = null;
		}
		/// <summary>
		/// One immutable args object, shared by all ReportChart instances.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
