/*
 * Maps each row of the SQLite table "main".ChartNominalCodes to an entity for Devart's LINQ
 * provider, holding the nominal code's own columns and links to its Category, Chart and Import
 * rows. Every property setter first checks whether the value really changes, then raises
 * PropertyChanging, stores the field and raises PropertyChanged, so a change tracker sees the
 * state before and after. The three association setters keep both sides of each link in step: they
 * detach this object from the old parent's collection, attach it to the new one and copy the
 * parent's Id into the matching key field. Once an association is loaded or assigned, setting its
 * key property directly throws, so a key and its reference cannot disagree.
 */
namespace DataAccessDB
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Devart.Data.SQLite.Linq;
    using Devart.Data.Linq.Provider;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ChartNominalCodes")]
	public class ChartNominalCode : INotifyPropertyChanging, INotifyPropertyChanged
	{
    	
		/// <summary>
		/// Created once and reused by the parameterless SendPropertyChanging, so that overload
		/// allocates nothing per call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// Backing fields named in the Storage arguments below, which point the mapper at these
		/// fields rather than at the properties.
		/// </summary>
		private String _NominalCodeName;
		private String _NominalCode;
		private int _ImportId;
		private int _Id;
		private Nullable<int> _FlagAssetLiability;
		private String _ChartName;
		private Nullable<int> _ChartId;
		private String _CategoryTitleTitle;
		private int _CategoryTitleCategory;
		private String _CategoryName;
		private int _CategoryId;	
		/// <summary>
		/// Hold the related rows; the association setters and the foreign-key setters both test
		/// HasLoadedOrAssignedValue on these.
		/// </summary>
		private EntityRef<Category> _Category;
		private EntityRef<Chart> _Chart;
		private EntityRef<Import> _Import;



		/// <summary>
		/// Starts all three references in their default state, neither loaded nor assigned, so the
		/// key properties can still be set directly.
		/// </summary>
		public ChartNominalCode()
		{
			_Category = default(EntityRef<Category>);
			_Chart = default(EntityRef<Chart>);
			_Import = default(EntityRef<Import>);
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the concurrency comparison when the row is
		/// updated, as with the other non-key columns.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCodeName", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
		public String NominalCodeName
		{
			get
			{
				return this._NominalCodeName;
			}
			set
			{
				// The guard stops a same-value assignment from raising events or marking the
				// entity as changed.
				if ((this._NominalCodeName != value))
				{
					this.SendPropertyChanging("NominalCodeName");
					this._NominalCodeName = value;
					this.SendPropertyChanged("NominalCodeName");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public String NominalCode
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					// After Import has been loaded or assigned, the key can only change through
					// the Import property, which rewrites _ImportId itself.
					if (this._Import.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ImportId");
					this._ImportId = value;
					this.SendPropertyChanged("ImportId");
				}
			}
		}
		
		/// <summary>
		/// The database generates this key, and AutoSync.OnInsert reads it back after insert, so a
		/// new entity keeps Id 0 until it is submitted.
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_FlagAssetLiability", DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public Nullable<int> FlagAssetLiability
		{
			get
			{
				return this._FlagAssetLiability;
			}
			set
			{
				// Comparison of the nullable values is lifted: null against null counts as no
				// change, while null against 0 counts as a change.
				if ((this._FlagAssetLiability != value))
				{
					this.SendPropertyChanging("FlagAssetLiability");
					this._FlagAssetLiability = value;
					this.SendPropertyChanged("FlagAssetLiability");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ChartName", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public String ChartName
		{
			get
			{
				return this._ChartName;
			}
			set
			{
				if ((this._ChartName != value))
				{
					this.SendPropertyChanging("ChartName");
					this._ChartName = value;
					this.SendPropertyChanged("ChartName");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ChartId", DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public Nullable<int> ChartId
		{
			get
			{
				return this._ChartId;
			}
			set
			{
				if ((this._ChartId != value))
				{
					// Same rule as ImportId: with a Chart present, ChartId follows the reference
					// and cannot be set on its own.
					if (this._Chart.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					else
					{
						this.SendPropertyChanging("ChartId");
						this._ChartId = value;
						this.SendPropertyChanged("ChartId");
					}
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CategoryTitleTitle", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public String CategoryTitleTitle
		{
			get
			{
				return this._CategoryTitleTitle;
			}
			set
			{
				if ((this._CategoryTitleTitle != value))
				{
					this.SendPropertyChanging("CategoryTitleTitle");
					this._CategoryTitleTitle = value;
					this.SendPropertyChanged("CategoryTitleTitle");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CategoryTitleCategory", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int CategoryTitleCategory
		{
			get
			{
				return this._CategoryTitleCategory;
			}
			set
			{
				if ((this._CategoryTitleCategory != value))
				{
					this.SendPropertyChanging("CategoryTitleCategory");
					this._CategoryTitleCategory = value;
					this.SendPropertyChanged("CategoryTitleCategory");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CategoryName", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public String CategoryName
		{
			get
			{
				return this._CategoryName;
			}
			set
			{
				if ((this._CategoryName != value))
				{
					this.SendPropertyChanging("CategoryName");
					this._CategoryName = value;
					this.SendPropertyChanged("CategoryName");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CategoryId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int CategoryId
		{
			get
			{
				return this._CategoryId;
			}
			set
			{
				if ((this._CategoryId != value))
				{
					// Same rule as ImportId, guarding CategoryId while Category is loaded or
					// assigned.
					if (this._Category.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CategoryId");
					this._CategoryId = value;		
					this.SendPropertyChanged("CategoryId");
				}
			}
		}

		/// <summary>
		/// DeleteOnNull marks this row for deletion when Category is set to null, since a nominal
		/// code cannot exist without its category.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Category_ChartNominalCode", Storage="_Category", ThisKey="CategoryId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Category Category
		{
			get
			{
				return this._Category.Entity;
			}
			set
			{
				Category previousValue = this._Category.Entity;
				// The second test lets an assignment go through even when the value matches the
				// current one, as long as the reference was never loaded or assigned, which is how
				// it becomes assigned.
				if (((previousValue != value) 
							|| (this._Category.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Category");
					if ((previousValue != null))
					{
						// The reference is cleared before the row is removed from the old parent's
						// collection, so the old side is detached before the new one is attached.
						this._Category.Entity = null;
						previousValue.ChartNominalCodes.Remove(this);
					}
					this._Category.Entity = value;
					if ((value != null))
					{
						// The key is written to the field, not to CategoryId, which skips the
						// foreign-key guard; for example, assigning a Category with Id 7 sets
						// _CategoryId to 7.
						this._CategoryId = value.Id;
						value.ChartNominalCodes.Add(this);
					}
					else
					{
						// Clearing the reference resets the key to 0, and the DeleteOnNull setting
						// then schedules the row for deletion.
						this._CategoryId = default(int);
					}
					this.SendPropertyChanged("Category");
				}
			}
		}
		
		/// <summary>
		/// Unlike Category and Import, this link has no DeleteOnNull, so removing the Chart only
		/// clears the key.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Chart_ChartNominalCode", Storage="_Chart", ThisKey="ChartId", OtherKey="Id", IsForeignKey=true)]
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
					this.SendPropertyChanging("Chart");
					if ((previousValue != null))
					{
						this._Chart.Entity = null;
						previousValue.ChartNominalCodes.Remove(this);
					}
					this._Chart.Entity = value;
					if ((value != null))
					{
						this._ChartId = value.Id;
						value.ChartNominalCodes.Add(this);
					}
					else
					{
						// ChartId is nullable, so a row without a chart stores null here rather
						// than 0.
						this._ChartId = default(Nullable<int>);
					}
					this.SendPropertyChanged("Chart");
				}
			}
		}
		
		/// <summary>
		/// Follows the same pattern as Category, but this row is tracked on the Import side through
		/// that entity's ChartCategoryTitles collection.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Import_ChartNominalCode", Storage="_Import", ThisKey="ImportId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Import Import
		{
			get
			{
				return this._Import.Entity;
			}
			set
			{
				Import previousValue = this._Import.Entity;
				if (((previousValue != value) 
							|| (this._Import.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Import");
					if ((previousValue != null))
					{
						this._Import.Entity = null;
						// Both the removal here and the addition below go through
						// ChartCategoryTitles, so they affect the same collection on the old and
						// new Import.
						previousValue.ChartCategoryTitles.Remove(this);
					}
					this._Import.Entity = value;
					if ((value != null))
					{
						this._ImportId = value.Id;
						value.ChartCategoryTitles.Add(this);
					}
					else
					{
						this._ImportId = default(int);
					}
					this.SendPropertyChanged("Import");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Used when no single property can be named, sending the shared argument object.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, ChartNominalCode.emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Creates a new argument object per call, carrying the name of the changing property.
		/// </summary>
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raised after the field is stored, so handlers read the new value; each handler is
		/// checked for null first, so a row with no listeners raises nothing.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
