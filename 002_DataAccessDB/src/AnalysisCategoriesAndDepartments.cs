/*
 * Maps four SQLite tables to change-tracked entity classes for Devart's LINQ provider: nominal
 * codes grouped under report categories, report categories under an accounts document, and
 * department rows under either a budget analysis or a computed data series. Scalar setters raise
 * PropertyChanging before a real change and PropertyChanged after it, which is how a data context
 * observing these events can tell that a row was edited. Each parent link pairs an integer foreign
 * key with an EntityRef. Assigning the object reference rewrites the key and moves the entity
 * between the parents' collections, so both ends of a relation stay consistent.
 * BudgetAnalysisReportCategory alone holds a many side, as an EntitySet whose attach and detach
 * callbacks send additions and removals back through each child's reference setter.
 */
namespace DataAccessDB
{
	using System.Data;
	using Devart.Data.SQLite;
	using Devart.Data.SQLite.Linq;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	
	/// <summary>
	/// One nominal code row belonging to a single report category, reached through either
	/// BudgetAnalysisReportCategoryId or the BudgetAnalysisReportCategory object.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="BudgetAnalysisNominalCodes")]
	public class BudgetAnalysisNominalCodes : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single instance shared by every object of this class, so the parameterless
		/// SendPropertyChanging overload does not allocate new arguments on each raise.
		/// </summary>
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _BudgetAnalysisReportCategoryId;
		
		private string _NominalCode;

		private string _NominalCodeName;

		/// <summary>
		/// Holds the parent category. Its HasLoadedOrAssignedValue flag decides whether the raw
		/// foreign key may still be written directly.
		/// </summary>
		private EntityRef<BudgetAnalysisReportCategory> _BudgetAnalysisReportCategory;

		public BudgetAnalysisNominalCodes()
		{
			// A default EntityRef is neither loaded nor assigned, so
			// BudgetAnalysisReportCategoryId stays writable until a category object is set or
			// loaded.
			this._BudgetAnalysisReportCategory = default(EntityRef<BudgetAnalysisReportCategory>);
		}

		/// <summary>
		/// SQLite generates the key on insert and AutoSync.OnInsert copies it back into _Id, so a
		/// new entity's Id only means something after its insert has been submitted.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// Equal values return early, so re-assigning the current value raises no events
				// and records no edit.
				if ((this._Id != value))
				{
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the optimistic concurrency comparison when
		/// the row is updated.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BudgetAnalysisReportCategoryId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int BudgetAnalysisReportCategoryId
		{
			get
			{
				return this._BudgetAnalysisReportCategoryId;
			}
			set
			{
				if ((this._BudgetAnalysisReportCategoryId != value))
				{
					// Once a category object has been loaded or assigned, the raw id is locked,
					// because changing it would leave the id and the object pointing at different
					// rows. To move the code, set BudgetAnalysisReportCategory instead. Writing
					// the same id returns earlier and never throws.
					if (this._BudgetAnalysisReportCategory.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("BudgetAnalysisReportCategoryId");
					this._BudgetAnalysisReportCategoryId = value;
					this.SendPropertyChanged("BudgetAnalysisReportCategoryId");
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
				// String != compares contents, so an equal string held in a different instance
				// raises no events.
				if ((this._NominalCode != value))
				{
					this.SendPropertyChanging("NominalCode");
					this._NominalCode = value;
					this.SendPropertyChanged("NominalCode");
				}
			}
		}

		/// <summary>
		/// Unlike NominalCode, this column is mapped without CanBeNull=false and as plain VARCHAR,
		/// so a code may be stored with a null name.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCodeName", DbType="VARCHAR", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		/// Assigning a category keeps the key, the reference and both categories' collections in
		/// step. Example: moving a code from category 5 to category 9 raises Changing, clears the
		/// reference, removes the code from 5's set, stores category 9, sets the key to 9, adds the
		/// code to 9's set, then raises Changed. With DeleteOnNull, clearing the category marks the
		/// code for deletion on submit rather than saving it with key 0.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetAnalysisReportCategory_BudgetAnalysisNominalCodes", Storage="_BudgetAnalysisReportCategory", ThisKey="BudgetAnalysisReportCategoryId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public BudgetAnalysisReportCategory BudgetAnalysisReportCategory
		{
			get
			{
				return this._BudgetAnalysisReportCategory.Entity;
			}
			set
			{
				BudgetAnalysisReportCategory previousValue = this._BudgetAnalysisReportCategory.Entity;
				// Proceeds when the object differs, or when the reference has never been loaded or
				// assigned, so the first assignment is recorded even if it compares equal to the
				// current value.
				if (((previousValue != value) 
							|| (this._BudgetAnalysisReportCategory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("BudgetAnalysisReportCategory");
					if ((previousValue != null))
					{
						// The reference is cleared before Remove because Remove runs the old
						// category's detach callback, which sets this property to null again. With
						// the reference already null and marked assigned, that nested call fails
						// the guard above and returns at once.
						this._BudgetAnalysisReportCategory.Entity = null;
						previousValue.BudgetAnalysisNominalCodes.Remove(this);
					}
					// Stored before Add for the same reason: Add runs the attach callback, which
					// assigns this same category back, and the guard treats that as no change.
					this._BudgetAnalysisReportCategory.Entity = value;
					if ((value != null))
					{
						// The key is taken from the parent's Id as it stands at the moment of
						// assignment.
						this._BudgetAnalysisReportCategoryId = value.Id;
						value.BudgetAnalysisNominalCodes.Add(this);
					}
					else
					{
						// With no category, the key falls back to 0.
						this._BudgetAnalysisReportCategoryId = default(int);
					}
					this.SendPropertyChanged("BudgetAnalysisReportCategory");
				}
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanging with the shared arguments instead of naming a specific property.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// Each raise checks for subscribers first, so an entity with no listeners does nothing
			// here.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// A report category inside one accounts document. It is the parent end of the nominal code
	/// relation and owns the set of those codes.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="BudgetAnalysisReportCategory")]
	public class BudgetAnalysisReportCategory : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _BudgetAccountsDocumentId;
		
		private int _ReportCategoryId;
		
		private EntityRef<BudgetAccountsDocument> _BudgetAccountsDocument;
		
		/// <summary>
		/// The category's nominal codes. Adding or removing an item goes through the attach and
		/// detach callbacks, so each code's own reference and key follow its membership.
		/// </summary>
		private EntitySet<BudgetAnalysisNominalCodes> _BudgetAnalysisNominalCodes;

		public BudgetAnalysisReportCategory()
		{
			this._BudgetAccountsDocument = default(EntityRef<BudgetAccountsDocument>);
			// Binds the set's add and remove notifications to attach_BudgetAnalysisNominalCodes
			// and detach_BudgetAnalysisNominalCodes. This binding is what makes adding a code to
			// this set re-point that code at this category.
			this._BudgetAnalysisNominalCodes = new EntitySet<BudgetAnalysisNominalCodes>(new Action<BudgetAnalysisNominalCodes>(this.attach_BudgetAnalysisNominalCodes), new Action<BudgetAnalysisNominalCodes>(this.detach_BudgetAnalysisNominalCodes));
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BudgetAccountsDocumentId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int BudgetAccountsDocumentId
		{
			get
			{
				return this._BudgetAccountsDocumentId;
			}
			set
			{
				if ((this._BudgetAccountsDocumentId != value))
				{
					// Locked once a document object is loaded or assigned. Change the owning
					// document through BudgetAccountsDocument so the id and the object cannot
					// disagree.
					if (this._BudgetAccountsDocument.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("BudgetAccountsDocumentId");
					this._BudgetAccountsDocumentId = value;
					this.SendPropertyChanged("BudgetAccountsDocumentId");
				}
			}
		}
		
		/// <summary>
		/// ReportCategoryId has no association mapped, so it can be changed at any time without the
		/// locked-key check.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportCategoryId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		
		/// <summary>
		/// Same pattern as the nominal code's link, one level up. The category moves between
		/// documents' BudgetAnalysisReportCategories collections, and BudgetAccountsDocumentId
		/// follows the new document's Id, or becomes 0 when cleared. DeleteOnNull then removes the
		/// category on submit.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetAccountsDocument_BudgetAnalysisReportCategory", Storage="_BudgetAccountsDocument", ThisKey="BudgetAccountsDocumentId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public BudgetAccountsDocument BudgetAccountsDocument
		{
			get
			{
				return this._BudgetAccountsDocument.Entity;
			}
			set
			{
				BudgetAccountsDocument previousValue = this._BudgetAccountsDocument.Entity;
				if (((previousValue != value) 
							|| (this._BudgetAccountsDocument.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("BudgetAccountsDocument");
					if ((previousValue != null))
					{
						// Cleared before Remove so the nested null assignment triggered by the old
						// document finds nothing left to change.
						this._BudgetAccountsDocument.Entity = null;
						previousValue.BudgetAnalysisReportCategories.Remove(this);
					}
					this._BudgetAccountsDocument.Entity = value;
					if ((value != null))
					{
						this._BudgetAccountsDocumentId = value.Id;
						value.BudgetAnalysisReportCategories.Add(this);
					}
					else
					{
						this._BudgetAccountsDocumentId = default(int);
					}
					this.SendPropertyChanged("BudgetAccountsDocument");
				}
			}
		}
		
		/// <summary>
		/// Joins this category's Id to each code's BudgetAnalysisReportCategoryId. DeleteRule
		/// records a cascading delete for the relation in the mapping.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetAnalysisReportCategory_BudgetAnalysisNominalCodes", Storage="_BudgetAnalysisNominalCodes", ThisKey="Id", OtherKey="BudgetAnalysisReportCategoryId", DeleteRule="CASCADE")]
		public EntitySet<BudgetAnalysisNominalCodes> BudgetAnalysisNominalCodes
		{
			get
			{
				return this._BudgetAnalysisNominalCodes;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than swapping the set
				// object, so the callbacks bound in the constructor stay in place for the new
				// items.
				this._BudgetAnalysisNominalCodes.Assign(value);
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raises the collection's Changing event, then points the code at this category. That
		/// makes its key this category's Id and takes it out of whichever category held it before.
		/// </summary>
		private void attach_BudgetAnalysisNominalCodes(BudgetAnalysisNominalCodes entity)
		{
			this.SendPropertyChanging("BudgetAnalysisNominalCodes");
			entity.BudgetAnalysisReportCategory = this;
		}
		
		/// <summary>
		/// Clears the code's category, which resets its key to 0 and, through DeleteOnNull on that
		/// association, marks the orphaned code for deletion on submit.
		/// </summary>
		private void detach_BudgetAnalysisNominalCodes(BudgetAnalysisNominalCodes entity)
		{
			this.SendPropertyChanging("BudgetAnalysisNominalCodes");
			entity.BudgetAnalysisReportCategory = null;
		}
	}
	
	/// <summary>
	/// A department row attached to one budget analysis. It carries its own DepartmentId, SageId
	/// and a required Name next to the parent key.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="BudgetAnalysisDepartment")]
	public class BudgetAnalysisDepartment : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _BudgetAnalysisId;
		
		private int _DepartmentId;
		
		private int _SageId;

		private string _Name;

		private EntityRef<BudgetAnalysis> _BudgetAnalysis;

		public BudgetAnalysisDepartment()
		{
			// Starts unloaded and unassigned, so BudgetAnalysisId can be written directly until a
			// budget analysis object is attached.
			this._BudgetAnalysis = default(EntityRef<BudgetAnalysis>);
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BudgetAnalysisId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int BudgetAnalysisId
		{
			get
			{
				return this._BudgetAnalysisId;
			}
			set
			{
				if ((this._BudgetAnalysisId != value))
				{
					// Locked once a budget analysis object is loaded or assigned. Reassign the
					// parent through the BudgetAnalysis property instead.
					if (this._BudgetAnalysis.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("BudgetAnalysisId");
					this._BudgetAnalysisId = value;
					this.SendPropertyChanged("BudgetAnalysisId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DepartmentId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int DepartmentId
		{
			get
			{
				return this._DepartmentId;
			}
			set
			{
				// DepartmentId is a plain column with no association here, so changing it raises
				// events but never throws.
				if ((this._DepartmentId != value))
				{
					this.SendPropertyChanging("DepartmentId");
					this._DepartmentId = value;
					this.SendPropertyChanged("DepartmentId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SageId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("SageId");
					this._SageId = value;
					this.SendPropertyChanged("SageId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// Name is mapped CanBeNull=false, so a department needs a non-null name before it
				// is saved, even though this setter accepts null.
				if ((this._Name != value))
				{
					this.SendPropertyChanging("Name");
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		/// <summary>
		/// Moves the department between budget analyses' BudgetAnalysisDepartments collections.
		/// Clearing it sets BudgetAnalysisId to 0, and DeleteOnNull then deletes the department on
		/// submit instead of leaving it without a parent.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetAnalysis_BudgetAnalysisDepartment", Storage="_BudgetAnalysis", ThisKey="BudgetAnalysisId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public BudgetAnalysis BudgetAnalysis
		{
			get
			{
				return this._BudgetAnalysis.Entity;
			}
			set
			{
				BudgetAnalysis previousValue = this._BudgetAnalysis.Entity;
				if (((previousValue != value) 
							|| (this._BudgetAnalysis.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("BudgetAnalysis");
					if ((previousValue != null))
					{
						// Cleared before Remove so that any nested null assignment from the old
						// parent's collection meets the guard and stops.
						this._BudgetAnalysis.Entity = null;
						previousValue.BudgetAnalysisDepartments.Remove(this);
					}
					// Stored before Add so that a callback assigning this same parent back is
					// treated as no change.
					this._BudgetAnalysis.Entity = value;
					if ((value != null))
					{
						this._BudgetAnalysisId = value.Id;
						value.BudgetAnalysisDepartments.Add(this);
					}
					else
					{
						this._BudgetAnalysisId = default(int);
					}
					this.SendPropertyChanged("BudgetAnalysis");
				}
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// Same shape as BudgetAnalysisDepartment, but owned by a computed data series through
	/// ComputedDataSeriesId instead of a budget analysis.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="ComputedDataSeriesDepartment")]
	public class ComputedDataSeriesDepartment : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _ComputedDataSeriesId;
		
		private int _DepartmentId;
		
		private int _SageId;

		private string _Name;

		private EntityRef<ComputedDataSeries> _ComputedDataSeries;

		public ComputedDataSeriesDepartment()
		{
			// The default reference leaves ComputedDataSeriesId writable until a series object is
			// loaded or assigned.
			this._ComputedDataSeries = default(EntityRef<ComputedDataSeries>);
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataSeriesId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int ComputedDataSeriesId
		{
			get
			{
				return this._ComputedDataSeriesId;
			}
			set
			{
				if ((this._ComputedDataSeriesId != value))
				{
					// Locked while a series object is loaded or assigned. Changing only the id
					// would leave it disagreeing with that object.
					if (this._ComputedDataSeries.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ComputedDataSeriesId");
					this._ComputedDataSeriesId = value;
					this.SendPropertyChanged("ComputedDataSeriesId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DepartmentId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int DepartmentId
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SageId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("SageId");
					this._SageId = value;
					this.SendPropertyChanged("SageId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
		
		/// <summary>
		/// Moves the department between series' ComputedDataSeriesDepartments collections. Example:
		/// assigning a series with Id 3 sets ComputedDataSeriesId to 3 and adds the department to
		/// that series' set. Assigning null sets the id to 0 and, through DeleteOnNull, marks the
		/// department for deletion on submit.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataSeries_ComputedDataSeriesDepartment", Storage="_ComputedDataSeries", ThisKey="ComputedDataSeriesId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ComputedDataSeries ComputedDataSeries
		{
			get
			{
				return this._ComputedDataSeries.Entity;
			}
			set
			{
				ComputedDataSeries previousValue = this._ComputedDataSeries.Entity;
				if (((previousValue != value) 
							|| (this._ComputedDataSeries.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ComputedDataSeries");
					if ((previousValue != null))
					{
						// The reference is emptied first so the removal from the old series cannot
						// re-enter this setter with work still to do.
						this._ComputedDataSeries.Entity = null;
						previousValue.ComputedDataSeriesDepartments.Remove(this);
					}
					this._ComputedDataSeries.Entity = value;
					if ((value != null))
					{
						this._ComputedDataSeriesId = value.Id;
						value.ComputedDataSeriesDepartments.Add(this);
					}
					else
					{
						// No series means a key of 0, which the NOT NULL column still accepts, so
						// DeleteOnNull is what keeps such a row from being saved as an orphan.
						this._ComputedDataSeriesId = default(int);
					}
					this.SendPropertyChanged("ComputedDataSeries");
				}
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raised only after the new value is stored, so listeners reading the property see the
		/// updated value.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
