/*
 * Maps one row of the Budget table to an object that raises a notification before and after each
 * property write, so a listener can see the old state and then the new one. Scalar properties
 * write straight to their backing fields. The Client and ReportChart references keep their
 * foreign-key ids in step, and the five child collections keep both ends of each relationship in
 * step. Adding a child to a collection, or removing one, runs the attach or detach callback wired
 * in the constructor, and that callback rewrites the child's Budget reference. A foreign-key id
 * can be written directly only while its matching reference has not been loaded or assigned.
 */
namespace DataAccessDB
{
	using System.ComponentModel;
	using System.Data;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System;


	[TableAttribute(Name = "\"main\".Budget")]
	public class Budget : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _Id;
		private string _Name;
		private string _Description;
		private int _ClientId;
		private int _ReportChartId;
		private System.DateTime _CreatedDate;
		private System.Nullable<System.DateTime> _ModifiedDate;
		/// <summary>
		/// Starts at the BudgetType value 0, which is also what an unset enum field would hold.
		/// </summary>
		private BudgetType _BudgetType = ((BudgetType)(System.Enum.Parse(typeof(BudgetType), "0")));
		private bool _EnableDivisions;
		private EntityRef<Client> _Client;
		private EntityRef<ReportChart> _ReportChart;
		private EntitySet<BudgetDepartment> _BudgetDepartments;
		private EntitySet<BudgetDivision> _BudgetDivisions;
		private EntitySet<BudgetFinancialYear> _BudgetFinancialYears;
		private EntitySet<BudgetAccountsDocument> _BudgetAccountsDocuments;
		private EntitySet<BudgetForecastDocument> _BudgetForecastDocuments;
		/// <summary>
		/// Each EntitySet gets this object's attach and detach methods as its add and remove
		/// actions, so adding or removing a child runs the matching callback below. The EntityRefs
		/// start empty, so neither reference counts as loaded or assigned until it is loaded or
		/// set.
		/// </summary>
		public Budget()
		{
			this._Client= default(EntityRef<Client>);
			this._ReportChart= default(EntityRef<ReportChart>);
			this._BudgetDepartments = new EntitySet<BudgetDepartment>(new Action<BudgetDepartment>(this.attach_BudgetDepartments), new Action<BudgetDepartment>(this.detach_BudgetDepartments));
			this._BudgetDivisions = new EntitySet<BudgetDivision>(new Action<BudgetDivision>(this.attach_BudgetDivisions), new Action<BudgetDivision>(this.detach_BudgetDivisions));
			this._BudgetFinancialYears = new EntitySet<BudgetFinancialYear>(new Action<BudgetFinancialYear>(this.attach_BudgetFinancialYears), new Action<BudgetFinancialYear>(this.detach_BudgetFinancialYears));
			this._BudgetAccountsDocuments = new EntitySet<BudgetAccountsDocument>(new Action<BudgetAccountsDocument>(this.attach_BudgetAccountsDocuments), new Action<BudgetAccountsDocument>(this.detach_BudgetAccountsDocuments));
			this._BudgetForecastDocuments = new EntitySet<BudgetForecastDocument>(new Action<BudgetForecastDocument>(this.attach_BudgetForecastDocuments), new Action<BudgetForecastDocument>(this.detach_BudgetForecastDocuments));
		}
		
		/// <summary>
		/// The database generates this key and AutoSync.OnInsert reads it back after the insert, so
		/// a new Budget holds 0 here until it is saved. Like every scalar setter in this class,
		/// this one does nothing when the value is unchanged. It raises PropertyChanging before the
		/// write and PropertyChanged after it.
		/// </summary>
		[ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, CanBeNull = false, IsPrimaryKey = true, DbType = "INTEGER NOT NULL", IsDbGenerated = true)]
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
		/// UpdateCheck.Never keeps this column out of the optimistic concurrency check on update,
		/// and every non-key column here is marked the same way.
		/// </summary>
		[ColumnAttribute(Storage = "_Name", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "VARCHAR NOT NULL")]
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
		
		[ColumnAttribute(Storage = "_Description", UpdateCheck = UpdateCheck.Never, DbType = "VARCHAR")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging("Description");
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[ColumnAttribute(Storage = "_ClientId", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "INT")]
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
					// Once Client has been loaded or assigned, this id must follow that object, so
					// writing a different value throws. Set Client instead, because its setter
					// updates this id. Writing the same id still passes because of the equality
					// check above.
					if (this._Client.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
				}
			}
		}
		
		[ColumnAttribute(Storage = "_ReportChartId", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "INTEGER NOT NULL")]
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
					// Same rule as ClientId: once ReportChart is loaded or assigned, only the
					// ReportChart property may change this id.
					if (this._ReportChart.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ReportChartId");
					this._ReportChartId = value;
					this.SendPropertyChanged("ReportChartId");
				}
			}
		}
		
		[ColumnAttribute(Storage = "_CreatedDate", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "DATETIME NOT NULL")]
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

		[ColumnAttribute(Storage = "_ModifiedDate", UpdateCheck = UpdateCheck.Never, DbType = "DATETIME")]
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
		
		[ColumnAttribute(Storage = "_BudgetType", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "INT")]
		public BudgetType BudgetType
		{
			get
			{
				return this._BudgetType;
			}
			set
			{
				if ((this._BudgetType != value))
				{
					this.SendPropertyChanging("BudgetType");
					this._BudgetType = value;
					this.SendPropertyChanged("BudgetType");
				}
			}
		}
		
		[ColumnAttribute(Storage = "_EnableDivisions", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "INT")]
		public bool EnableDivisions
		{
			get
			{
				return this._EnableDivisions;
			}
			set
			{
				if ((this._EnableDivisions != value))
				{
					this.SendPropertyChanging("EnableDivisions");
					this._EnableDivisions = value;
					this.SendPropertyChanged("EnableDivisions");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull marks this Budget for deletion on submit when the reference is cleared,
		/// rather than keeping a row that has no client.
		/// </summary>
		[AssociationAttribute(Name="Client_Budget", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
            get { return this._Client.Entity; }
            set
			{
                Client previousValue = this._Client.Entity;
				// Proceeds when the target changes, and also on the first assignment even when the
				// value is the same (for example null on a new Budget), so the reference becomes
				// assigned and ClientId is synced.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// The reference is cleared before this Budget is taken out of the old
						// client's Budgets. That way, a callback that sets Client to null finds
						// the reference already null and assigned, and returns without recursing.
						this._Client.Entity=null;
						previousValue.Budgets.Remove(this);
					}
                    this._Client.Entity = value;
					if ((value != null))
					{
						// Copies the new client's Id as it is at this moment. A null client resets
						// the id to 0 below. This Budget is added to value.Budgets only after the
						// reference is set, so a callback that assigns Client = value again finds
						// the reference unchanged and assigned, and stops.
						this._ClientId = value.Id;
						value.Budgets.Add(this);
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		[AssociationAttribute(Name="ReportChart_Budget", Storage="_ReportChart", ThisKey="ReportChartId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ReportChart ReportChart
		{
            get { return this._ReportChart.Entity; }
            set
			{
                ReportChart previousValue = this._ReportChart.Entity;
				// Same flow as Client: clear the old reference, unlink from its Budgets, set the
				// new reference, copy its Id (or 0 for null), then add to its Budgets.
				if (((previousValue != value) 
							|| (this._ReportChart.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ReportChart");
					if ((previousValue != null))
					{
						this._ReportChart.Entity=null;
						previousValue.Budgets.Remove(this);
					}
                    this._ReportChart.Entity = value;
					if ((value != null))
					{
						this._ReportChartId = value.Id;
						value.Budgets.Add(this);
					}
					else
					{
						this._ReportChartId = default(int);
					}
					this.SendPropertyChanged("ReportChart");
				}
			}
		}

		/// <summary>
		/// CASCADE states the database rule for child rows when a Budget row is deleted. The setter
		/// replaces the collection's contents through Assign instead of swapping the EntitySet, so
		/// the attach and detach callbacks stay wired.
		/// </summary>
		[AssociationAttribute(Name = "Budget_BudgetDepartment", Storage = "_BudgetDepartments", ThisKey = "Id", OtherKey = "BudgetId", DeleteRule = "CASCADE")]
		public EntitySet<BudgetDepartment> BudgetDepartments
		{
			get
			{
				return this._BudgetDepartments;
			}
			set
			{
				this._BudgetDepartments.Assign(value);
			}
		}
		
		[AssociationAttribute(Name="Budget_BudgetDivision", Storage="_BudgetDivisions", ThisKey="Id", OtherKey="BudgetId", DeleteRule="CASCADE")]
		public EntitySet<BudgetDivision> BudgetDivisions
		{
			get
			{
				return this._BudgetDivisions;
			}
			set
			{
				this._BudgetDivisions.Assign(value);
			}
		}
		
		[AssociationAttribute(Name="Budget_BudgetFinancialYear", Storage="_BudgetFinancialYears", ThisKey="Id", OtherKey="BudgetId", DeleteRule="CASCADE")]
		public EntitySet<BudgetFinancialYear> BudgetFinancialYears
		{
			get
			{
				return this._BudgetFinancialYears;
			}
			set
			{
				this._BudgetFinancialYears.Assign(value);
			}
		}

		[AssociationAttribute(Name = "Budget_BudgetAccountsDocument", Storage = "_BudgetAccountsDocuments", ThisKey = "Id", OtherKey = "BudgetId", DeleteRule = "CASCADE")]
		public EntitySet<BudgetAccountsDocument> BudgetAccountsDocuments
		{
			get
			{
				return this._BudgetAccountsDocuments;
			}
			set
			{
				this._BudgetAccountsDocuments.Assign(value);
			}
		}

		[AssociationAttribute(Name = "Budget_BudgetForecastDocument", Storage = "_BudgetForecastDocuments", ThisKey = "Id", OtherKey = "BudgetId", DeleteRule = "CASCADE")]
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
		/// Sends the shared args whose property name is empty, so no single property is named. The
		/// overloads below allocate new args on each call.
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
				// Raised before the write so a listener can still read the old value.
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
		/// Run by _BudgetDepartments when a department is added. It raises PropertyChanging for the
		/// collection, then points the child back at this Budget. The child's setter copies this Id
		/// into the child's BudgetId.
		/// </summary>
		private void attach_BudgetDepartments(BudgetDepartment entity)
		{
			this.SendPropertyChanging("BudgetDepartments");
			entity.Budget = this;
		}
		
		/// <summary>
		/// Run when a department is removed. Setting the child's Budget to null resets its BudgetId
		/// to 0. Because that association is DeleteOnNull, it also marks the child for deletion on
		/// submit.
		/// </summary>
		private void detach_BudgetDepartments(BudgetDepartment entity)
		{
			this.SendPropertyChanging("BudgetDepartments");
			entity.Budget = null;
		}
		
		/// <summary>
		/// Division, financial-year, accounts-document and forecast-document callbacks follow the
		/// same pattern as the department pair above, each for its own collection.
		/// </summary>
		private void attach_BudgetDivisions(BudgetDivision entity)
		{
			this.SendPropertyChanging("BudgetDivisions");
			entity.Budget = this;
		}
		
		private void detach_BudgetDivisions(BudgetDivision entity)
		{
			this.SendPropertyChanging("BudgetDivisions");
			entity.Budget = null;
		}
		
		private void attach_BudgetFinancialYears(BudgetFinancialYear entity)
		{
			this.SendPropertyChanging("BudgetFinancialYears");
			entity.Budget = this;
		}
		
		private void detach_BudgetFinancialYears(BudgetFinancialYear entity)
		{
			this.SendPropertyChanging("BudgetFinancialYears");
			entity.Budget = null;
		}

		private void attach_BudgetAccountsDocuments(BudgetAccountsDocument entity)
		{
			this.SendPropertyChanging("BudgetAccountsDocuments");
			entity.Budget = this;
		}
		
		private void detach_BudgetAccountsDocuments(BudgetAccountsDocument entity)
		{
			this.SendPropertyChanging("BudgetAccountsDocuments");
			entity.Budget = null;
		}

		private void attach_BudgetForecastDocuments(BudgetForecastDocument entity)
		{
			this.SendPropertyChanging("BudgetForecastDocuments");
			entity.Budget = this;
		}
		
		private void detach_BudgetForecastDocuments(BudgetForecastDocument entity)
		{
			this.SendPropertyChanging("BudgetForecastDocuments");
			entity.Budget = null;
		}

		
		/// <summary>
		/// A single instance shared by every Budget for the parameterless SendPropertyChanging.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
	}
}
