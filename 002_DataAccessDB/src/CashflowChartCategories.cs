/*
 * Maps four database tables to change-tracked entity classes for a LINQ mapping library: cashflow
 * categories, charts, nominal codes and stored cashflow amounts. Each scalar setter acts only on a
 * real change. It runs a partial "changing" hook, raises PropertyChanging, writes the field,
 * raises PropertyChanged and runs a partial "changed" hook, which is how the data context learns
 * of edits. Parent links live in EntityRef fields and child lists in EntitySet fields. Their
 * attach and detach callbacks set the child's back-reference, so editing either side of a relation
 * keeps both sides and the foreign-key integer in step. A guarded foreign-key integer can be set
 * directly only while its reference has not been loaded or assigned.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using Devart.Data.Linq.Mapping;
using Devart.Data.Linq;
using System.Linq.Expressions;


namespace DataAccessDB
{
	[TableAttribute(Name="\"main\".CashflowCategory")]
	public partial class CashflowCategory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args instance for the parameterless SendPropertyChanging overload; it is made
		/// once per type because it carries no per-call data.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key marked database-generated; AutoSync.OnInsert copies the new key back into
		/// this field after an insert, so a new object holds 0 here until then unless it is set by
		/// hand.
		/// </summary>
		private int _Id;
		
		/// <summary>
		/// Foreign-key value that mirrors _CashflowActivity; the CashflowActivity setter writes
		/// this field directly and so bypasses the guard in the CashflowActivityId setter.
		/// </summary>
		private int _CashflowActivityId;
		
		private string _Name;
		
		private int _SortOrder;
		
		private int _ExpandAccountsFlag;
		
		private System.DateTime _CreatedDate;
		
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		/// <summary>
		/// Parent activity reference; its HasLoadedOrAssignedValue flag tells whether it has been
		/// fetched or set, and the CashflowActivityId setter and CashflowActivity setter both read
		/// it.
		/// </summary>
		private EntityRef<CashflowActivity> _CashflowActivity;
		
		/// <summary>
		/// Child nominal codes whose CashflowCategoryId matches this row's Id.
		/// </summary>
		private EntitySet<CashflowNominalCode> _ChartNominalCodes;
		
		#region Extensibility Method Declarations
		/// <summary>
		/// The language drops calls to a partial method that has no body, so these hooks cost
		/// nothing unless another part of the class implements them; an implementation runs inside
		/// the matching setter.
		/// </summary>
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OncashFlowActivityIdChanging(int value);
		partial void OncashFlowActivityIdChanged();
		partial void OnNameChanging(string value);
		partial void OnNameChanged();
		partial void OnSortOrderChanging(int value);
		partial void OnSortOrderChanged();
		partial void OnExpandAccountsFlagChanging(int value);
		partial void OnExpandAccountsFlagChanged();
		partial void OnCreatedDateChanging(System.DateTime value);
		partial void OnCreatedDateChanged();
		partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnModifiedDateChanged();
		partial void OnCashflowActivityChanging(CashflowActivity value);
		partial void OnCashflowActivityChanged();
		#endregion
		
		
		public CashflowCategory()
		{
			// The reference starts neither loaded nor assigned, which is what lets
			// CashflowActivityId be set directly on a new object.
			this._CashflowActivity = default(EntityRef<CashflowActivity>);
			// The delegates run when a code is added to or removed from this set. For example,
			// category.ChartNominalCodes.Add(code) reaches attach_ChartNominalCodes, which sets
			// code.CashflowCategory and leaves code.CashflowCategoryId equal to category.Id.
			this._ChartNominalCodes = new EntitySet<CashflowNominalCode>(new Action<CashflowNominalCode>(this.attach_ChartNominalCodes), new Action<CashflowNominalCode>(this.detach_ChartNominalCodes));
			// Called last so an implementation of the hook sees both association fields already
			// built.
			OnCreated();
		}
		
		[ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey = true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// Equality guard: assigning the value already held raises no events and runs no
				// hooks, so the change tracker, which listens to PropertyChanging, records no
				// modification.
				if ((this._Id != value))
				{
					// The changing hook and event fire while the field still holds the old value,
					// the changed ones after the write, so listeners can see both states.
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the optimistic-concurrency comparison made
		/// when the row is updated; Id, with no setting, keeps the library default.
		/// </summary>
		[ColumnAttribute(Storage="_CashflowActivityId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int CashflowActivityId
		{
			get
			{
				return this._CashflowActivityId;
			}
			set
			{
				if ((this._CashflowActivityId != value))
				{
					// Once the reference is loaded or assigned, changing the integer alone would
					// make it disagree with the referenced object; change the relation through the
					// CashflowActivity property instead, which rewrites this field itself.
					if (this._CashflowActivity.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					// Hook names here keep their declared casing, OncashFlowActivityId, which an
					// implementation must match.
					this.OncashFlowActivityIdChanging(value);
					this.SendPropertyChanging("CashflowActivityId");
					this._CashflowActivityId = value;
					this.SendPropertyChanged("CashflowActivityId");
					this.OncashFlowActivityIdChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_Name", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// String != compares contents, so an equal string from elsewhere is not a change,
				// while null against any string is one.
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
		
		[ColumnAttribute(Storage="_SortOrder", DbType="INT", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int SortOrder
		{
			get
			{
				return this._SortOrder;
			}
			set
			{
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
		
		[ColumnAttribute(Storage="_ExpandAccountsFlag", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
		
		[ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					this.OnCreatedDateChanging(value);
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
					this.OnCreatedDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable != compares both presence and value, so going from null to a date, or back to
		/// null, counts as a change.
		/// </summary>
		[ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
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
		/// IsForeignKey marks this side as holding the key (CashflowActivityId pointing at the
		/// activity's Id); DeleteOnNull means setting this reference to null schedules the category
		/// row for deletion on submit.
		/// </summary>
		[AssociationAttribute(Name="CategoryTitle_Category1", Storage="_CashflowActivity", ThisKey="CashflowActivityId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowActivity CashflowActivity
		{
			get
			{
				return this._CashflowActivity.Entity;
			}
			set
			{
				CashflowActivity previousValue = this._CashflowActivity.Entity;
				// The second test admits a first assignment even when the value equals the current
				// null. For example, assigning null to a new object still marks the reference as
				// assigned and sets the key to 0, after which the CashflowActivityId setter throws
				// on change.
				if (((previousValue != value) 
							|| (this._CashflowActivity.HasLoadedOrAssignedValue == false)))
				{
					this.OnCashflowActivityChanging(value);
					this.SendPropertyChanging("CashflowActivity");
					if ((previousValue != null))
					{
						// Cleared before the removal so that any call back into this setter made
						// while the old parent drops this object finds the reference already null
						// and does nothing.
						this._CashflowActivity.Entity = null;
						previousValue.CashflowCategories.Remove(this);
					}
					// Set before Add for the same reason: a nested call made while the new parent
					// adds this object sees the same value and returns.
					this._CashflowActivity.Entity = value;
					if ((value != null))
					{
						// Copied from the parent, for example an activity with Id 7 gives 7 here.
						// It is written to the field rather than the property so the guard, which
						// would now throw, is skipped and no separate CashflowActivityId events
						// fire.
						this._CashflowActivityId = value.Id;
						value.CashflowCategories.Add(this);
					}
					else
					{
						this._CashflowActivityId = default(int);
					}
					this.SendPropertyChanged("CashflowActivity");
					this.OnCashflowActivityChanged();
				}
			}
		}
		
		/// <summary>
		/// ThisKey Id matches OtherKey CashflowCategoryId on the codes; DeleteRule names a
		/// cascading delete for this relation in the schema.
		/// </summary>
		[AssociationAttribute(Name="CashflowCategory_ChartNominalCode", Storage="_ChartNominalCodes", ThisKey="Id", OtherKey="CashflowCategoryId", DeleteRule="CASCADE")]
		public EntitySet<CashflowNominalCode> ChartNominalCodes
		{
			get
			{
				return this._ChartNominalCodes;
			}
			set
			{
				// Assign replaces the set's contents with the given items, and the attach and
				// detach callbacks run for the codes that enter or leave.
				this._ChartNominalCodes.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			// With no subscribers, nothing is raised.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				// A fresh args object carries the property name on each call.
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
		
		private void attach_ChartNominalCodes(CashflowNominalCode entity)
		{
			// Announces the collection change before the child is relinked.
			this.SendPropertyChanging("ChartNominalCodes");
			// Goes through the child's CashflowCategory setter, which updates its
			// CashflowCategoryId.
			entity.CashflowCategory = this;
		}
		
		private void detach_ChartNominalCodes(CashflowNominalCode entity)
		{
			this.SendPropertyChanging("ChartNominalCodes");
			// Clearing the child's reference sets its CashflowCategoryId to 0, and with
			// DeleteOnNull on that association the code is marked for deletion on submit, so
			// removing a code from this set deletes it.
			entity.CashflowCategory = null;
		}
	}
	
	[TableAttribute(Name="\"main\".CashflowChart")]
	public partial class CashflowChart : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Each chart belongs to one Client and owns two child sets, activities and documents, both
		/// linked through their CashflowChartId.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		/// <summary>
		/// Stored in the column named SageId, so code uses ChartSageId while the SQL uses SageId.
		/// </summary>
		private int _ChartSageId;
		
		private string _Name;
		
		private int _ClientId;
		
		private System.DateTime _CreatedDate;
		
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		private EntityRef<Client> _Client;
		
		private EntitySet<CashflowActivity> _CashflowActivities;
		
		private EntitySet<CashflowDocument> _CashflowDocuments;
		
		#region Extensibility Method Declarations
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnChartSageIdChanging(int value);
		partial void OnChartSageIdChanged();
		partial void OnNameChanging(string value);
		partial void OnNameChanged();
		partial void OnClientIdChanging(int value);
		partial void OnClientIdChanged();
		partial void OnCreatedDateChanging(System.DateTime value);
		partial void OnCreatedDateChanged();
		partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnModifiedDateChanged();
		partial void OnClientChanging(Client value);
		partial void OnClientChanged();
		#endregion
		
		
		public CashflowChart()
		{
			this._Client = default(EntityRef<Client>);
			this._CashflowActivities = new EntitySet<CashflowActivity>(new Action<CashflowActivity>(this.attach_CashflowActivities), new Action<CashflowActivity>(this.detach_CashflowActivities));
			this._CashflowDocuments = new EntitySet<CashflowDocument>(new Action<CashflowDocument>(this.attach_CashflowDocuments), new Action<CashflowDocument>(this.detach_CashflowDocuments));
			OnCreated();
		}
		
		[ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey = true, IsDbGenerated=true)]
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
		
		[ColumnAttribute(Name="SageId", Storage="_ChartSageId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int ChartSageId
		{
			get
			{
				return this._ChartSageId;
			}
			set
			{
				if ((this._ChartSageId != value))
				{
					this.OnChartSageIdChanging(value);
					this.SendPropertyChanging("ChartSageId");
					this._ChartSageId = value;
					this.SendPropertyChanged("ChartSageId");
					this.OnChartSageIdChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_Name", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
		
		[ColumnAttribute(Storage="_ClientId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					// Same guard as other foreign keys: once Client is loaded or assigned, change
					// the relation through Client, not through the integer.
					if (this._Client.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnClientIdChanging(value);
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
					this.OnClientIdChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					this.OnCreatedDateChanging(value);
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
					this.OnCreatedDateChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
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
		/// DeleteOnNull means setting Client to null schedules this chart row for deletion on
		/// submit.
		/// </summary>
		[AssociationAttribute(Name="Client_CashflowChart", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				// Also admits a first assignment of null on a new object, which marks the
				// reference assigned and sets ClientId to 0.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.OnClientChanging(value);
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// Cleared before the old client drops this chart so any nested call into
						// this setter finds nothing to change.
						this._Client.Entity = null;
						previousValue.CashflowCharts.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						// For example a client with Id 12 leaves _ClientId at 12; the direct field
						// write skips the ClientId guard.
						this._ClientId = value.Id;
						value.CashflowCharts.Add(this);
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
		
		[AssociationAttribute(Name="Chart_CategoryTitle1", Storage="_CashflowActivities", ThisKey="Id", OtherKey="CashflowChartId", DeleteRule="CASCADE")]
		public EntitySet<CashflowActivity> CashflowActivities
		{
			get
			{
				return this._CashflowActivities;
			}
			set
			{
				// Replaces the activity list; callbacks relink each activity added or removed.
				this._CashflowActivities.Assign(value);
			}
		}
		
		[AssociationAttribute(Name="CashflowChart_CashflowDocument", Storage="_CashflowDocuments", ThisKey="Id", OtherKey="CashflowChartId", DeleteRule="CASCADE")]
		public EntitySet<CashflowDocument> CashflowDocuments
		{
			get
			{
				return this._CashflowDocuments;
			}
			set
			{
				// Replaces the document list; callbacks relink each document added or removed.
				this._CashflowDocuments.Assign(value);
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
		
		private void attach_CashflowActivities(CashflowActivity entity)
		{
			this.SendPropertyChanging("CashflowActivities");
			// Links the activity back to this chart through its own CashflowChart property.
			entity.CashflowChart = this;
		}
		
		private void detach_CashflowActivities(CashflowActivity entity)
		{
			this.SendPropertyChanging("CashflowActivities");
			// Clears the activity's back-reference when it leaves this chart's set.
			entity.CashflowChart = null;
		}
		
		private void attach_CashflowDocuments(CashflowDocument entity)
		{
			this.SendPropertyChanging("CashflowDocuments");
			// Links the document back to this chart through its own CashflowChart property.
			entity.CashflowChart = this;
		}
		
		private void detach_CashflowDocuments(CashflowDocument entity)
		{
			this.SendPropertyChanging("CashflowDocuments");
			// Clears the document's back-reference when it leaves this chart's set.
			entity.CashflowChart = null;
		}
	}
		
	[TableAttribute(Name="\"main\".CashflowNominalCode")]
	public partial class CashflowNominalCode : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Each code belongs to one CashflowCategory through _CashflowCategory and
		/// CashflowCategoryId, and carries a ComputationType and SortOrder.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _NominalCode;

		private string _NominalCodeName;
		
		private int _CashflowCategoryId;
		
		/// <summary>
		/// Enum.Parse of the numeric string gives the value with underlying number 0, the same
		/// value default would give, so new codes start there.
		/// </summary>
		private CashFlowComputationType _ComputationType = ((CashFlowComputationType)(Enum.Parse(typeof(CashFlowComputationType), "0")));
		
		private int _SortOrder;
		
		private EntityRef<CashflowCategory> _CashflowCategory;
		
		#region Extensibility Method Declarations
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnNominalCodeChanging(string value);
		partial void OnNominalCodeChanged();
		partial void OnNominalCodeNameChanging(string value);
		partial void OnNominalCodeNameChanged();
		partial void OnChartCategoryIdChanging(int value);
		partial void OnChartCategoryIdChanged();
		partial void OnComputationTypeChanging(CashFlowComputationType value);
		partial void OnComputationTypeChanged();
		partial void OnSortOrderChanging(int value);
		partial void OnSortOrderChanged();
		partial void OnCashflowCategoryChanging(CashflowCategory value);
		partial void OnCashflowCategoryChanged();
		#endregion
		
		
		public CashflowNominalCode()
		{
			// Starting neither loaded nor assigned lets CashflowCategoryId be set directly until
			// the reference is touched.
			this._CashflowCategory = default(EntityRef<CashflowCategory>);
			OnCreated();
		}
		
		[ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey = true, IsDbGenerated=true)]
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
		
		[ColumnAttribute(Storage="_NominalCode", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string NominalCode
		{
			get
			{
				return this._NominalCode;
			}
			set
			{
				// Content comparison, so setting the same code text again raises no events.
				if ((this._NominalCode != value))
				{
					this.OnNominalCodeChanging(value);
					this.SendPropertyChanging("NominalCode");
					this._NominalCode = value;
					this.SendPropertyChanged("NominalCode");
					this.OnNominalCodeChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_NominalCodeName", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
					this.OnNominalCodeNameChanging(value);
					this.SendPropertyChanging("NominalCodeName");
					this._NominalCodeName = value;
					this.SendPropertyChanged("NominalCodeName");
					this.OnNominalCodeNameChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_CashflowCategoryId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int CashflowCategoryId
		{
			get
			{
				return this._CashflowCategoryId;
			}
			set
			{
				if ((this._CashflowCategoryId != value))
				{
					// Set CashflowCategory instead once it is loaded or assigned; that setter
					// keeps this integer in step.
					if (this._CashflowCategory.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					// The hooks run here are the OnChartCategoryId pair declared above, not ones
					// named after CashflowCategoryId.
					this.OnChartCategoryIdChanging(value);
					this.SendPropertyChanging("CashflowCategoryId");
					this._CashflowCategoryId = value;
					this.SendPropertyChanged("CashflowCategoryId");
					this.OnChartCategoryIdChanged();
				}
			}
		}
		
		/// <summary>
		/// The enum is stored through its integer value in an INT column.
		/// </summary>
		[ColumnAttribute(Storage="_ComputationType", DbType="INT NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public CashFlowComputationType ComputationType
		{
			get
			{
				return this._ComputationType;
			}
			set
			{
				if ((this._ComputationType != value))
				{
					this.OnComputationTypeChanging(value);
					this.SendPropertyChanging("ComputationType");
					this._ComputationType = value;
					this.SendPropertyChanged("ComputationType");
					this.OnComputationTypeChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_SortOrder", DbType="INT", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int SortOrder
		{
			get
			{
				return this._SortOrder;
			}
			set
			{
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
		
		[AssociationAttribute(Name="CashflowCategory_ChartNominalCode", Storage="_CashflowCategory", ThisKey="CashflowCategoryId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowCategory CashflowCategory
		{
			get
			{
				return this._CashflowCategory.Entity;
			}
			set
			{
				CashflowCategory previousValue = this._CashflowCategory.Entity;
				// The second test lets a first assignment of null run, marking the reference
				// assigned and setting the key to 0.
				if (((previousValue != value) 
							|| (this._CashflowCategory.HasLoadedOrAssignedValue == false)))
				{
					this.OnCashflowCategoryChanging(value);
					this.SendPropertyChanging("CashflowCategory");
					if ((previousValue != null))
					{
						// Moving a code from category A (Id 3) to B (Id 5): the reference is
						// cleared, then A's Remove runs A.detach_ChartNominalCodes, which sets
						// this property to null. That nested call sees null against null on an
						// assigned reference and returns at once.
						this._CashflowCategory.Entity = null;
						previousValue.ChartNominalCodes.Remove(this);
					}
					// Set before the Add below so that B.attach_ChartNominalCodes, which assigns B
					// back to this property, finds the value already equal and returns without
					// recursing.
					this._CashflowCategory.Entity = value;
					if ((value != null))
					{
						// In the example above this becomes 5; on null it becomes 0, and with
						// DeleteOnNull the code is then marked for deletion on submit.
						this._CashflowCategoryId = value.Id;
						value.ChartNominalCodes.Add(this);
					}
					else
					{
						this._CashflowCategoryId = default(int);
					}
					this.SendPropertyChanged("CashflowCategory");
					this.OnCashflowCategoryChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			// Raised only when a listener is attached.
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
	
	[TableAttribute(Name="CashflowDataStorage")]
	public partial class CashflowDataStorage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Each row holds one amount tied to a CashflowDataInterval through a reference; its
		/// activity and category ids are plain columns with no reference, so their setters have no
		/// guard.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _CashflowDataIntervalId;
		
		private int _CashflowActivityId;
		
		private int _CashflowCategoryId;
		
		private string _CashflowCategoryName;
		
		private decimal _Amount;
		
		private EntityRef<CashflowDataInterval> _CashflowDataInterval;
		
		#region Extensibility Method Declarations
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnChartDataIntervalIdChanging(int value);
		partial void OnChartDataIntervalIdChanged();
		partial void OnCashflowActivityIdChanging(int value);
		partial void OnCashflowActivityIdChanged();
		partial void OnCashflowCategoryIdChanging(int value);
		partial void OnCashflowCategoryIdChanged();
		partial void OnCashflowCategoryNameChanging(string value);
		partial void OnCashflowCategoryNameChanged();
		partial void OnAmountChanging(decimal value);
		partial void OnAmountChanged();
		partial void OnCashflowDataIntervalChanging(CashflowDataInterval value);
		partial void OnCashflowDataIntervalChanged();
		#endregion
		
		
		public CashflowDataStorage()
		{
			// Starting neither loaded nor assigned lets CashflowDataIntervalId be set directly
			// until the reference is touched.
			this._CashflowDataInterval = default(EntityRef<CashflowDataInterval>);
			OnCreated();
		}
		
		[ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsPrimaryKey = true, IsDbGenerated=true)]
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
		
		[ColumnAttribute(Storage="_CashflowDataIntervalId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int CashflowDataIntervalId
		{
			get
			{
				return this._CashflowDataIntervalId;
			}
			set
			{
				if ((this._CashflowDataIntervalId != value))
				{
					// Once the interval is loaded or assigned, relink through
					// CashflowDataInterval, which keeps this key in step.
					if (this._CashflowDataInterval.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					// These calls use the OnChartDataIntervalId hooks declared above.
					this.OnChartDataIntervalIdChanging(value);
					this.SendPropertyChanging("CashflowDataIntervalId");
					this._CashflowDataIntervalId = value;
					this.SendPropertyChanged("CashflowDataIntervalId");
					this.OnChartDataIntervalIdChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_CashflowActivityId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int CashflowActivityId
		{
			get
			{
				return this._CashflowActivityId;
			}
			set
			{
				// No reference backs this id, so any value can be written at any time; nothing
				// here checks it against an activity row.
				if ((this._CashflowActivityId != value))
				{
					this.OnCashflowActivityIdChanging(value);
					this.SendPropertyChanging("CashflowActivityId");
					this._CashflowActivityId = value;
					this.SendPropertyChanged("CashflowActivityId");
					this.OnCashflowActivityIdChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_CashflowCategoryId", DbType="Int", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public int CashflowCategoryId
		{
			get
			{
				return this._CashflowCategoryId;
			}
			set
			{
				// Like CashflowActivityId, a plain value with no linked reference to keep
				// consistent.
				if ((this._CashflowCategoryId != value))
				{
					this.OnCashflowCategoryIdChanging(value);
					this.SendPropertyChanging("CashflowCategoryId");
					this._CashflowCategoryId = value;
					this.SendPropertyChanged("CashflowCategoryId");
					this.OnCashflowCategoryIdChanged();
				}
			}
		}
		
		/// <summary>
		/// The category name is stored in this row itself rather than read through a category
		/// reference, so it does not follow later changes to a category's Name.
		/// </summary>
		[ColumnAttribute(Storage="_CashflowCategoryName", DbType="VARCHAR NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string CashflowCategoryName
		{
			get
			{
				return this._CashflowCategoryName;
			}
			set
			{
				if ((this._CashflowCategoryName != value))
				{
					this.OnCashflowCategoryNameChanging(value);
					this.SendPropertyChanging("CashflowCategoryName");
					this._CashflowCategoryName = value;
					this.SendPropertyChanged("CashflowCategoryName");
					this.OnCashflowCategoryNameChanged();
				}
			}
		}
		
		[ColumnAttribute(Storage="_Amount", DbType="NUMERIC", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public decimal Amount
		{
			get
			{
				return this._Amount;
			}
			set
			{
				// Decimal != compares numeric value and ignores scale, so replacing 1.0m with
				// 1.00m is not a change and raises no events.
				if ((this._Amount != value))
				{
					this.OnAmountChanging(value);
					this.SendPropertyChanging("Amount");
					this._Amount = value;
					this.SendPropertyChanged("Amount");
					this.OnAmountChanged();
				}
			}
		}
				
		/// <summary>
		/// DeleteOnNull means setting CashflowDataInterval to null schedules this row for deletion
		/// on submit.
		/// </summary>
		[AssociationAttribute(Name="CashflowDataInterval_CashflowDataStorage", Storage="_CashflowDataInterval", ThisKey="CashflowDataIntervalId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CashflowDataInterval CashflowDataInterval
		{
			get
			{
				return this._CashflowDataInterval.Entity;
			}
			set
			{
				CashflowDataInterval previousValue = this._CashflowDataInterval.Entity;
				// Admits a first assignment of null on a new object, which marks the reference
				// assigned and sets the key to 0.
				if (((previousValue != value) 
							|| (this._CashflowDataInterval.HasLoadedOrAssignedValue == false)))
				{
					this.OnCashflowDataIntervalChanging(value);
					this.SendPropertyChanging("CashflowDataInterval");
					if ((previousValue != null))
					{
						// Cleared before the old interval drops this row so any nested call into
						// this setter finds nothing to change.
						this._CashflowDataInterval.Entity = null;
						previousValue.CashflowDataStorages.Remove(this);
					}
					this._CashflowDataInterval.Entity = value;
					if ((value != null))
					{
						// For example an interval with Id 4 leaves the key at 4; the direct field
						// write skips the CashflowDataIntervalId guard.
						this._CashflowDataIntervalId = value.Id;
						value.CashflowDataStorages.Add(this);
					}
					else
					{
						this._CashflowDataIntervalId = default(int);
					}
					this.SendPropertyChanged("CashflowDataInterval");
					this.OnCashflowDataIntervalChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			// Nothing is raised when no listener is attached.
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
