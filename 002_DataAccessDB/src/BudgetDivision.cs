/*
 * Maps one BudgetDivision row, a named division that belongs to one Budget through BudgetId. Its
 * Budget setter keeps BudgetId and the Budget's BudgetDivisions collection in step, with the same
 * ordering as BudgetDepartment. Each write is bracketed by PropertyChanging and PropertyChanged.
 */
namespace DataAccessDB
{
	using System.ComponentModel;
	using System.Data;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System;


	[TableAttribute(Name = "\"main\".BudgetDivision")]
	public class BudgetDivision : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _Id;
		private string _Name;
		private string _Description;
		private int _BudgetId;
		private EntityRef<Budget> _Budget;
		public BudgetDivision()
		{
			this._Budget = default(EntityRef<Budget>);
		}
		
		/// <summary>
		/// The database generates this key on insert, so a new division reads 0 until it is saved.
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
					// Once Budget is loaded or assigned, a different BudgetId written directly
					// throws. Set Budget instead.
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
		
		/// <summary>
		/// DeleteOnNull: removing this division from its Budget's BudgetDivisions sets Budget to
		/// null through detach, which marks the row for deletion on submit.
		/// </summary>
		[AssociationAttribute(Name="Budget_BudgetDivision", Storage="_Budget", ThisKey="BudgetId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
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
						// The reference is cleared before Remove, so the nested Budget = null from
						// detach sees null on an assigned reference and stops.
						this._Budget.Entity=null;
						previousValue.BudgetDivisions.Remove(this);
					}
                    this._Budget.Entity = value;
					if ((value != null))
					{
						// Copies the Budget's Id as it is now. For a Budget not yet inserted, that
						// is 0.
						this._BudgetId = value.Id;
						value.BudgetDivisions.Add(this);
					}
					else
					{
						this._BudgetId = default(int);
					}
					this.SendPropertyChanged("Budget");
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
		/// A single instance shared by every BudgetDivision for the parameterless
		/// SendPropertyChanging.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
	}
}
