/*
 * Maps the "main".Category, "main".CategoryTitle and "main".Chart tables to Devart LINQ entity
 * classes that raise INotifyPropertyChanging and INotifyPropertyChanged events when a property
 * changes. Each scalar setter returns early on an equal value; otherwise it runs its partial
 * On…Changing hook, the Changing event, the field store, the Changed event and the On…Changed
 * hook, in that order. Each reference property and its integer key are kept in step: assigning the
 * reference rewrites the key field and moves this object out of the old parent's child set and
 * into the new one. Each child EntitySet calls back through its attach/detach methods to point the
 * child's reference at, or away from, its parent. A Chart holds CategoryTitles, which hold
 * Categories, which hold ChartNominalCodes.
 */
using System;
using System.ComponentModel;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB {
	#pragma warning disable 1591

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".Category")]
	public partial class Category : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// A single shared argument with an empty property name, reused by the parameterless
		/// SendPropertyChanging so that overload allocates nothing per call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int? _SortOrder;
		
		private string _Name;
		
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		private string _Low;
		
		private int _Id;
		
		private string _High;
		
		private int? _FlagAssetLiability;
		
		private System.Nullable<System.DateTime> _CreatedDate;
		
		private int _CategoryTitleId;
		
		private int _ExpandAccountsFlag;
		
		private EntityRef<CategoryTitle> _CategoryTitle;
		
		private EntitySet<ChartNominalCode> _ChartNominalCodes;
		
		/// <summary>
		/// These partial hooks have no body here. If no other part of the class implements one, the
		/// language drops every call to it, so the setters pay nothing for them.
		/// </summary>
		partial void OnCreated();
		partial void OnSortOrderChanging(int? value);
		partial void OnSortOrderChanged();
		partial void OnNameChanging(string value);
		partial void OnNameChanged();
		partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnModifiedDateChanged();
		partial void OnLowChanging(string value);
		partial void OnLowChanged();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnHighChanging(string value);
		partial void OnHighChanged();
		partial void OnFlagAssetLiabilityChanging(int? value);
		partial void OnFlagAssetLiabilityChanged();
		partial void OnCreatedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnCreatedDateChanged();
		partial void OnCategoryTitleIdChanging(int value);
		partial void OnCategoryTitleIdChanged();
		partial void OnExpandAccountsFlagChanging(int value);
		partial void OnExpandAccountsFlagChanged();
		partial void OnCategoryTitleChanging(CategoryTitle value);
		partial void OnCategoryTitleChanged();
		
		/// <summary>
		/// OnCreated runs last, so an implementation of the hook already sees the child set and the
		/// unloaded reference in place.
		/// </summary>
		public Category()
		{
			this._CategoryTitle = default(EntityRef<CategoryTitle>);
			// Passing the attach/detach callbacks means that adding or removing a ChartNominalCode
			// through this set also rewrites that code's Category reference.
			this._ChartNominalCodes = new EntitySet<ChartNominalCode>(this.attach_ChartNominalCodes, this.detach_ChartNominalCodes);
			OnCreated();
		}

		/// <summary>
		/// UpdateCheck.Never keeps this column out of the optimistic concurrency comparison when
		/// changes are submitted. The same setting appears on every non-key column below.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SortOrder", DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public int? SortOrder
		{
			get
			{
				return this._SortOrder;
			}
			set
			{
				// Every scalar property below uses this pattern. Assigning the current value fires
				// no hooks or events, so the entity is not reported as changed. Nullable values
				// use lifted comparison, so null against null counts as equal.
				if ((this._SortOrder != value))
				{
					this.OnSortOrderChanging(value);
					this.SendPropertyChanging("SortOrder");
					this._SortOrder = value;
					this.SendPropertyChanged("SortOrder");
					this.OnSortOrderChanged();
				}
			}
		}
		
		/// <summary>
		/// The setter itself accepts null. CanBeNull=false and NOT NULL only describe the column to
		/// the mapping.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// Strings are compared by value, so assigning an equal but distinct string
				// instance is treated as no change.
				if ((this._Name != value))
				{
					this.OnNameChanging(value);
					this.SendPropertyChanging("Name");
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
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
					this.OnModifiedDateChanging(value);
					this.SendPropertyChanging("ModifiedDate");
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
					this.OnModifiedDateChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Low", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnLowChanging(value);
					this.SendPropertyChanging("Low");
					this._Low = value;
					this.SendPropertyChanged("Low");
					this.OnLowChanged();
				}
			}
		}
		
		/// <summary>
		/// The database fills in this primary key. IsDbGenerated together with AutoSync.OnInsert
		/// makes the context read the new key back into this property after an insert, so a new,
		/// unsaved Category reports 0.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_High", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnHighChanging(value);
					this.SendPropertyChanging("High");
					this._High = value;
					this.SendPropertyChanged("High");
					this.OnHighChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_FlagAssetLiability", DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public int? FlagAssetLiability
		{
			get
			{
				return this._FlagAssetLiability;
			}
			set
			{
				if ((this._FlagAssetLiability != value))
				{
					this.OnFlagAssetLiabilityChanging(value);
					this.SendPropertyChanging("FlagAssetLiability");
					this._FlagAssetLiability = value;
					this.SendPropertyChanged("FlagAssetLiability");
					this.OnFlagAssetLiabilityChanged();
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
				if ((this._CreatedDate != value))
				{
					this.OnCreatedDateChanging(value);
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
					this.OnCreatedDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Raw key matching CategoryTitle.Id. The CategoryTitle association setter writes the field
		/// directly and skips this setter, so the guard below does not block it.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CategoryTitleId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int CategoryTitleId
		{
			get
			{
				return this._CategoryTitleId;
			}
			set
			{
				if ((this._CategoryTitleId != value))
				{
					// Once the reference has been loaded or assigned, changing the number alone
					// would leave key and reference disagreeing, so it throws; change
					// CategoryTitle instead. The check sits inside the equality test, so
					// reassigning the current key, for example 5 when it is already 5, never
					// throws.
					if (this._CategoryTitle.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnCategoryTitleIdChanging(value);
					this.SendPropertyChanging("CategoryTitleId");
					this._CategoryTitleId = value;
					this.SendPropertyChanged("CategoryTitleId");
					this.OnCategoryTitleIdChanged();
				}
			}
		}
		
		/// <summary>
		/// A non-nullable int, so a new Category starts with 0 here until it is set.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpandAccountsFlag", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnExpandAccountsFlagChanging(value);
					this.SendPropertyChanging("ExpandAccountsFlag");
					this._ExpandAccountsFlag = value;
					this.SendPropertyChanged("ExpandAccountsFlag");
					this.OnExpandAccountsFlagChanged();
				}
			}
		}
		
		/// <summary>
		/// With DeleteOnNull=true, setting this reference to null on a tracked Category marks that
		/// Category for deletion at submit, rather than saving a row with no title.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="CategoryTitle_Category", Storage="_CategoryTitle", ThisKey="CategoryTitleId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CategoryTitle CategoryTitle
		{
			get
			{
				return this._CategoryTitle.Entity;
			}
			set
			{
				CategoryTitle previousValue = this._CategoryTitle.Entity;
				// The second condition lets the first assignment run even when it matches the
				// current (unloaded) entity, so the key and the parent's set are always wired up
				// at least once.
				if (((previousValue != value) 
							|| (this._CategoryTitle.HasLoadedOrAssignedValue == false)))
				{
					this.OnCategoryTitleChanging(value);
					this.SendPropertyChanging("CategoryTitle");
					// Entity is cleared before the Remove. Remove calls
					// CategoryTitle.detach_Categories, which assigns null back to this property,
					// and the nested setter then finds the reference already null.
					if ((previousValue != null))
					{
						this._CategoryTitle.Entity = null;
						previousValue.Categories.Remove(this);
					}
					// The new reference is stored before the Add. Add calls attach_Categories,
					// which assigns this same title back to the property, and that nested setter
					// finds previousValue already equal to value.
					this._CategoryTitle.Entity = value;
					if ((value != null))
					{
						// Example: a title with Id 7 sets _CategoryTitleId to 7. Because the field
						// is written directly, the CategoryTitleId setter's throw and events are
						// skipped.
						this._CategoryTitleId = value.Id;
						value.Categories.Add(this);
					}
					else
					{
						// A null parent resets the key to 0, so the previous title's Id is not
						// left behind.
						this._CategoryTitleId = default(int);
					}
					this.SendPropertyChanged("CategoryTitle");
					this.OnCategoryTitleChanged();
				}
			}
		}
		
		/// <summary>
		/// One-to-many children joined on ChartNominalCode.CategoryId = Id. DeleteRule CASCADE
		/// records the database rule for deleting this Category's row.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Category_ChartNominalCode", Storage="_ChartNominalCodes", ThisKey="Id", OtherKey="CategoryId", DeleteRule="CASCADE")]
		public EntitySet<ChartNominalCode> ChartNominalCodes
		{
			get
			{
				return this._ChartNominalCodes;
			}
			set
			{
				// Assign replaces the set's contents item by item, so the attach/detach callbacks
				// run for each code and the field itself is never swapped for the incoming set.
				this._ChartNominalCodes.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised with the shared empty-name argument. No member of these classes calls this
		/// overload; every setter passes a property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// The handler is copied to a local so that an unsubscribe on another thread between
			// the null check and the call cannot make the call hit null.
			var h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
			var h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			var h = this.PropertyChanged;
			if ((h != null))
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The EntitySet runs this when a code is added. It raises only a Changing event for the
		/// set and then sets the code's Category to this object, so the code's own side of the link
		/// matches the set.
		/// </summary>
		private void attach_ChartNominalCodes(ChartNominalCode entity)
		{
			this.SendPropertyChanging("ChartNominalCodes");
			entity.Category = this;
		}
		
		/// <summary>
		/// The set runs this on removal. It clears the code's Category reference, and, as in
		/// attach, no Changed event follows for ChartNominalCodes.
		/// </summary>
		private void detach_ChartNominalCodes(ChartNominalCode entity)
		{
			this.SendPropertyChanging("ChartNominalCodes");
			entity.Category = null;
		}
	}
	
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".CategoryTitle")]
	public partial class CategoryTitle : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _Title;
		
		private int _Id;
		
		private int _ChartId;
		
		/// <summary>
		/// A plain integer column named Category, with no association attached. Its setter
		/// therefore has no reference guard, unlike ChartId.
		/// </summary>
		private int _Category;
		
		private EntitySet<Category> _Categories;
		
		private EntityRef<Chart> _Chart;
		
		partial void OnCreated();
		partial void OnTitleChanging(string value);
		partial void OnTitleChanged();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnChartIdChanging(int value);
		partial void OnChartIdChanged();
		partial void OnCategoryChanging(int value);
		partial void OnCategoryChanged();
		partial void OnChartChanging(Chart value);
		partial void OnChartChanged();
		
		/// <summary>
		/// Wiring the callbacks means adding a Category to this set rewrites its CategoryTitle
		/// reference, which in turn sets that Category's CategoryTitleId to this title's Id.
		/// </summary>
		public CategoryTitle()
		{
			this._Categories = new EntitySet<Category>(this.attach_Categories, this.detach_Categories);
			this._Chart = default(EntityRef<Chart>);
			OnCreated();
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnTitleChanging(value);
					this.SendPropertyChanging("Title");
					this._Title = value;
					this.SendPropertyChanged("Title");
					this.OnTitleChanged();
				}
			}
		}
		
		/// <summary>
		/// The key is generated by the database and read back after insert, so a Category linked to
		/// a new, unsaved title copies 0 into CategoryTitleId at the time of linking.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		/// <summary>
		/// The same rule as Category.CategoryTitleId: once the Chart reference is loaded or
		/// assigned, changing the number directly throws, so move a title between charts through
		/// the Chart property.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ChartId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ChartId
		{
			get
			{
				return this._ChartId;
			}
			set
			{
				if ((this._ChartId != value))
				{
					if (this._Chart.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnChartIdChanging(value);
					this.SendPropertyChanging("ChartId");
					this._ChartId = value;
					this.SendPropertyChanged("ChartId");
					this.OnChartIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Changing this value does not touch the Categories set, which is joined on Id, not on
		/// this column.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Category", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnCategoryChanging(value);
					this.SendPropertyChanging("Category");
					this._Category = value;
					this.SendPropertyChanged("Category");
					this.OnCategoryChanged();
				}
			}
		}
		
		/// <summary>
		/// The inverse side of Category.CategoryTitle. Both ends share the association name
		/// CategoryTitle_Category and join Category.CategoryTitleId = Id.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="CategoryTitle_Category", Storage="_Categories", ThisKey="Id", OtherKey="CategoryTitleId", DeleteRule="CASCADE")]
		public EntitySet<Category> Categories
		{
			get
			{
				return this._Categories;
			}
			set
			{
				this._Categories.Assign(value);
			}
		}
		
		/// <summary>
		/// This follows the same order as Category.CategoryTitle: clear the reference, then remove
		/// from the old chart's CategoryTitles; set the reference, then add to the new chart's set;
		/// copy value.Id into _ChartId, or 0 when value is null.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Chart_CategoryTitle", Storage="_Chart", ThisKey="ChartId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Chart Chart
		{
			get
			{
				return this._Chart.Entity;
			}
			set
			{
				Chart previousValue = this._Chart.Entity;
				if (((previousValue != value) 
							|| (this._Chart.HasLoadedOrAssignedValue == false)))
				{
					this.OnChartChanging(value);
					this.SendPropertyChanging("Chart");
					if ((previousValue != null))
					{
						this._Chart.Entity = null;
						previousValue.CategoryTitles.Remove(this);
					}
					this._Chart.Entity = value;
					if ((value != null))
					{
						this._ChartId = value.Id;
						value.CategoryTitles.Add(this);
					}
					else
					{
						this._ChartId = default(int);
					}
					this.SendPropertyChanged("Chart");
					this.OnChartChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			var h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
			var h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			var h = this.PropertyChanged;
			if ((h != null))
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Assigning entity.CategoryTitle runs Category's association setter. That setter removes
		/// the Category from any former title's Categories and copies this title's Id into its key.
		/// </summary>
		private void attach_Categories(Category entity)
		{
			this.SendPropertyChanging("Categories");
			entity.CategoryTitle = this;
		}
		
		/// <summary>
		/// Setting null resets the Category's CategoryTitleId to 0. Because that association has
		/// DeleteOnNull, a tracked Category removed this way is marked for deletion at submit.
		/// </summary>
		private void detach_Categories(Category entity)
		{
			this.SendPropertyChanging("Categories");
			entity.CategoryTitle = null;
		}
	}
	
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".Chart")]
	public partial class Chart : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// A NOT NULL integer with no association. A new Chart holds 0 here until it is assigned.
		/// </summary>
		private int _SageId;
		
		private string _Name;
		
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		private int _ImportId;
		
		private int _Id;
		
		private System.Nullable<System.DateTime> _CreatedDate;
		
		private int _ClientId;
		
		private bool _Archived;
		
		private EntitySet<CategoryTitle> _CategoryTitles;
		
		private EntitySet<ComputedData> _ComputedData;
		
		/// <summary>
		/// A single reference despite the plural name: each Chart points to one Import, through
		/// ImportId.
		/// </summary>
		private EntityRef<Import> _Imports;
		
		private EntitySet<ChartNominalCode> _ChartNominalCodes;
		
		private EntityRef<Client> _Client;
		
		partial void OnCreated();
		partial void OnSageIdChanging(int value);
		partial void OnSageIdChanged();
		partial void OnNameChanging(string value);
		partial void OnNameChanged();
		partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnModifiedDateChanged();
		partial void OnImportIdChanging(int value);
		partial void OnImportIdChanged();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnCreatedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnCreatedDateChanged();
		partial void OnClientIdChanging(int value);
		partial void OnClientIdChanged();
		partial void OnArchivedChanging(bool value);
		partial void OnArchivedChanged();
		partial void OnImportsChanging(Import value);
		partial void OnImportsChanged();
		partial void OnClientChanging(Client value);
		partial void OnClientChanged();
		
		/// <summary>
		/// Three child sets get attach/detach callbacks. The two parent references, Import and
		/// Client, start unloaded, so ImportId and ClientId can be set directly until one of them
		/// is assigned or loaded.
		/// </summary>
		public Chart()
		{
			this._CategoryTitles = new EntitySet<CategoryTitle>(this.attach_CategoryTitles, this.detach_CategoryTitles);
			this._ComputedData = new EntitySet<ComputedData>(this.attach_ComputedData, this.detach_ComputedData);
			this._Imports = default(EntityRef<Import>);
			this._ChartNominalCodes = new EntitySet<ChartNominalCode>(this.attach_ChartNominalCodes, this.detach_ChartNominalCodes);
			this._Client = default(EntityRef<Client>);
			OnCreated();
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SageId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int SageId
		{
			get
			{
				return this._SageId;
			}
			set
			{
				if ((this._SageId != value))
				{
					this.OnSageIdChanging(value);
					this.SendPropertyChanging("SageId");
					this._SageId = value;
					this.SendPropertyChanged("SageId");
					this.OnSageIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnNameChanging(value);
					this.SendPropertyChanging("Name");
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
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
					this.OnModifiedDateChanging(value);
					this.SendPropertyChanging("ModifiedDate");
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
					this.OnModifiedDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded like CategoryTitle.ChartId: once Imports is loaded or assigned, change the
		/// Import through the Imports property rather than this number.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ImportId
		{
			get
			{
				return this._ImportId;
			}
			set
			{
				if ((this._ImportId != value))
				{
					if (this._Imports.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnImportIdChanging(value);
					this.SendPropertyChanging("ImportId");
					this._ImportId = value;
					this.SendPropertyChanged("ImportId");
					this.OnImportIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Filled by the database on insert and read back through AutoSync. Child titles, computed
		/// data and nominal codes linked before submit copy whatever value is here at the time they
		/// are linked.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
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
				if ((this._CreatedDate != value))
				{
					this.OnCreatedDateChanging(value);
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
					this.OnCreatedDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded the same way against the Client reference: once Client is loaded or assigned, a
		/// different number throws ForeignKeyReferenceAlreadyHasValueException.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					if (this._Client.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnClientIdChanging(value);
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
					this.OnClientIdChanged();
				}
			}
		}
		
		/// <summary>
		/// A bool property over a column that the mapping declares as INT. Events fire only when
		/// the value flips.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Archived", CanBeNull=false, DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public bool Archived
		{
			get
			{
				return this._Archived;
			}
			set
			{
				if ((this._Archived != value))
				{
					this.OnArchivedChanging(value);
					this.SendPropertyChanging("Archived");
					this._Archived = value;
					this.SendPropertyChanged("Archived");
					this.OnArchivedChanged();
				}
			}
		}
		
		/// <summary>
		/// Marked CASCADE, whereas ComputedData and ChartNominalCodes below are marked NO ACTION.
		/// The mapping records these as the database rules for deleting a Chart row.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Chart_CategoryTitle", Storage="_CategoryTitles", ThisKey="Id", OtherKey="ChartId", DeleteRule="CASCADE")]
		public EntitySet<CategoryTitle> CategoryTitles
		{
			get
			{
				return this._CategoryTitles;
			}
			set
			{
				this._CategoryTitles.Assign(value);
			}
		}
		
		/// <summary>
		/// Joined on ComputedData.ChartId = Id. Adding to or removing from this set goes through
		/// attach_ComputedData and detach_ComputedData.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Chart_ComputedDatum", Storage="_ComputedData", ThisKey="Id", OtherKey="ChartId", DeleteRule="NO ACTION")]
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
		/// Setting this to null zeroes ImportId and, because of DeleteOnNull, marks a tracked Chart
		/// for deletion at submit. Before that, the chart is removed from the old Import's Charts
		/// set.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Import_Chart", Storage="_Imports", ThisKey="ImportId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Import Imports
		{
			get
			{
				return this._Imports.Entity;
			}
			set
			{
				Import previousValue = this._Imports.Entity;
				if (((previousValue != value) 
							|| (this._Imports.HasLoadedOrAssignedValue == false)))
				{
					this.OnImportsChanging(value);
					this.SendPropertyChanging("Imports");
					// As in the other reference setters, the reference is cleared before the
					// Remove and set before the Add, so the callbacks that re-enter this property
					// find nothing left to change.
					if ((previousValue != null))
					{
						this._Imports.Entity = null;
						previousValue.Charts.Remove(this);
					}
					this._Imports.Entity = value;
					if ((value != null))
					{
						this._ImportId = value.Id;
						value.Charts.Add(this);
					}
					else
					{
						this._ImportId = default(int);
					}
					this.SendPropertyChanged("Imports");
					this.OnImportsChanged();
				}
			}
		}
		
		/// <summary>
		/// A ChartNominalCode is reachable both here and from its Category. The callbacks of each
		/// set update only their own reference on the code, through ChartId and CategoryId
		/// respectively.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Chart_ChartNominalCode", Storage="_ChartNominalCodes", ThisKey="Id", OtherKey="ChartId", DeleteRule="NO ACTION")]
		public EntitySet<ChartNominalCode> ChartNominalCodes
		{
			get
			{
				return this._ChartNominalCodes;
			}
			set
			{
				this._ChartNominalCodes.Assign(value);
			}
		}
		
		/// <summary>
		/// Same wiring as Imports: the Client's Charts set and ClientId follow this reference, and
		/// a null value zeroes ClientId with DeleteOnNull applying.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Chart", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.OnClientChanging(value);
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						this._Client.Entity = null;
						previousValue.Charts.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						this._ClientId = value.Id;
						value.Charts.Add(this);
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
					this.OnClientChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			var h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
			var h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			var h = this.PropertyChanged;
			if ((h != null))
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Assigning entity.Chart runs CategoryTitle's association setter, which takes the title
		/// out of any former chart's CategoryTitles and copies this chart's Id into its ChartId.
		/// </summary>
		private void attach_CategoryTitles(CategoryTitle entity)
		{
			this.SendPropertyChanging("CategoryTitles");
			entity.Chart = this;
		}
		
		/// <summary>
		/// Setting null zeroes the title's ChartId. Under that association's DeleteOnNull, a
		/// tracked title detached this way is marked for deletion.
		/// </summary>
		private void detach_CategoryTitles(CategoryTitle entity)
		{
			this.SendPropertyChanging("CategoryTitles");
			entity.Chart = null;
		}
		
		/// <summary>
		/// Points the added ComputedData at this chart. Only the Changing event is raised for the
		/// set; no Changed event follows.
		/// </summary>
		private void attach_ComputedData(ComputedData entity)
		{
			this.SendPropertyChanging("ComputedData");
			entity.Chart = this;
		}
		
		private void detach_ComputedData(ComputedData entity)
		{
			this.SendPropertyChanging("ComputedData");
			entity.Chart = null;
		}
		
		/// <summary>
		/// Sets only the code's Chart reference. The code's Category link is left as it was.
		/// </summary>
		private void attach_ChartNominalCodes(ChartNominalCode entity)
		{
			this.SendPropertyChanging("ChartNominalCodes");
			entity.Chart = this;
		}
		
		private void detach_ChartNominalCodes(ChartNominalCode entity)
		{
			this.SendPropertyChanging("ChartNominalCodes");
			entity.Chart = null;
		}
	}
	#pragma warning restore 1591
}
