/*
 * Maps one BudgetDepartment row, which links a Budget to a Department and carries an Included flag
 * and an optional DivisionId. The Budget reference is two-way: setting it also moves this row
 * between the BudgetDepartments collections of the old and new Budget. The Department reference
 * updates only this object and DepartmentId. As in Budget, each write is bracketed by
 * PropertyChanging and PropertyChanged, and nothing happens when the value is unchanged.
 */
namespace DataAccessDB
{
	using System.ComponentModel;
	using System.Data;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System;


	[TableAttribute(Name = "\"main\".BudgetDepartment")]
	public class BudgetDepartment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _Id;
		private int _BudgetId;
		private int _DepartmentId;
		/// <summary>
		/// Plain nullable column with no navigation reference. Writing it never throws, and nothing
		/// here checks it against the Budget's divisions.
		/// </summary>
		private System.Nullable<int> _DivisionId;
		private bool _Included;
		private EntityRef<Budget> _Budget;
		private EntityRef<Department> _Department;
		public BudgetDepartment()
		{
			this._Budget= default(EntityRef<Budget>);
			this._Department= default(EntityRef<Department>);
		}
		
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
		
		[ColumnAttribute(Storage = "_BudgetId", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "INT")]
		public int BudgetId
		{
			get
			{
				return this._BudgetId;
			}
			set
			{
				if ((this._BudgetId != value))
				{
					// Once Budget is loaded or assigned, BudgetId can change only through the
					// Budget property. A different value written directly throws.
					if (this._Budget.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("BudgetId");
					this._BudgetId = value;
					this.SendPropertyChanged("BudgetId");
				}
			}
		}
		
		[ColumnAttribute(Storage = "_DepartmentId", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "INTEGER NOT NULL")]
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
					// Same rule for DepartmentId against the Department reference.
					if (this._Department.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("DepartmentId");
					this._DepartmentId = value;
					this.SendPropertyChanged("DepartmentId");
				}
			}
		}
		
		[ColumnAttribute(Storage = "_DivisionId", UpdateCheck = UpdateCheck.Never, DbType = "INT NULL")]
		public System.Nullable<int> DivisionId
		{
			get
			{
				return this._DivisionId;
			}
			set
			{
				if ((this._DivisionId != value))
				{
					this.SendPropertyChanging("DivisionId");
					this._DivisionId = value;
					this.SendPropertyChanged("DivisionId");
				}
			}
		}
		
		[ColumnAttribute(Storage = "_Included", UpdateCheck = UpdateCheck.Never, CanBeNull = false, DbType = "INT")]
		public bool Included
		{
			get
			{
				return this._Included;
			}
			set
			{
				if ((this._Included != value))
				{
					this.SendPropertyChanging("Included");
					this._Included = value;
					this.SendPropertyChanged("Included");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull: clearing this reference, including through removal from the Budget's
		/// BudgetDepartments, marks this row for deletion on submit.
		/// </summary>
		[AssociationAttribute(Name="Budget_BudgetDepartment", Storage="_Budget", ThisKey="BudgetId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Budget Budget
		{
            get { return this._Budget.Entity; }
            set
			{
                Budget previousValue = this._Budget.Entity;
				if (((previousValue != value) 
							|| (this._Budget.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Budget");
					if ((previousValue != null))
					{
						// Trace of d.Budget = null while linked to b. The reference is cleared
						// first. Then b.BudgetDepartments.Remove(d) runs detach, which sets
						// d.Budget = null again. That nested call sees null equal to null on an
						// assigned reference, so it does nothing.
						this._Budget.Entity=null;
						previousValue.BudgetDepartments.Remove(this);
					}
                    this._Budget.Entity = value;
					if ((value != null))
					{
						this._BudgetId = value.Id;
						// Likewise, Add runs attach_BudgetDepartments, whose d.Budget = this finds
						// the reference already equal and assigned, and returns.
						value.BudgetDepartments.Add(this);
					}
					else
					{
						// A null Budget leaves BudgetId at 0, which no generated key holds before
						// insert either.
						this._BudgetId = default(int);
					}
					this.SendPropertyChanged("Budget");
				}
			}
		}
		
		[AssociationAttribute(Name="Department_BudgetDepartment", Storage="_Department", ThisKey="DepartmentId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Department Department
		{
            get { return this._Department.Entity; }
            set
			{
                Department previousValue = this._Department.Entity;
				if (((previousValue != value) 
							|| (this._Department.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Department");
					// Unlike Budget, this touches no collection on Department. Only this object
					// and DepartmentId change.
					if ((previousValue != null))
					{
						this._Department.Entity=null;
					}
                    this._Department.Entity = value;
					if ((value != null))
					{
						this._DepartmentId = value.Id;
					}
					else
					{
						this._DepartmentId = default(int);
					}
					this.SendPropertyChanged("Department");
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
		/// A single instance shared by every BudgetDepartment for the parameterless
		/// SendPropertyChanging.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
	}
}
