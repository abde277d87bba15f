/*
 * Maps one row of the ReportAccount table for Devart LinqConnect: a nominal code with an optional
 * display name and sort position, belonging to one ReportCategory and referenced by many
 * BudgetReportAccount rows. The parent is held as ReportCategoryId plus an EntityRef, whose setter
 * keeps the key and the category's ReportAccounts collection in step. The children sit in an
 * EntitySet wired to attach and detach callbacks, so adding or removing a BudgetReportAccount also
 * sets or clears that item's ReportAccount. Setters raise PropertyChanging and PropertyChanged
 * only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq.Expressions;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB
{
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ReportAccount")]
	public class ReportAccount : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;

		private string _NominalCode;

		private string _NominalCodeName;

		private System.Nullable<int> _SortOrder;

		private int _ReportCategoryId;

		private System.DateTime _CreatedDate;

		private System.Nullable<System.DateTime> _ModifiedDate;
		
		private EntityRef<ReportCategory> _ReportCategory;
		
		/// <summary>
		/// Holds the BudgetReportAccount rows whose ReportAccountId refers to this account.
		/// </summary>
		private EntitySet<BudgetReportAccount> _BudgetReportAccounts;
				
		public ReportAccount()
		{
			this._ReportCategory = default(EntityRef<ReportCategory>);
			// Passing the callbacks here means each add to or remove from the set also updates the
			// child's ReportAccount reference.
			this._BudgetReportAccounts = new EntitySet<BudgetReportAccount>(new Action<BudgetReportAccount>(this.attach_BudgetReportAccounts), new Action<BudgetReportAccount>(this.detach_BudgetReportAccounts));
		}
		
		/// <summary>
		/// The database generates Id, and AutoSync.OnInsert copies it back after the insert;
		/// children are matched on this value.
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
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string NominalCode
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCodeName", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
		/// Nullable int: null against null counts as equal and raises no events.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SortOrder", DbType="INT", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportCategoryId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					// Once ReportCategory is loaded or assigned, the key must change through that
					// reference, so that the key and the object cannot name different categories.
					if (this._ReportCategory.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ReportCategoryId");
					this._ReportCategoryId = value;
					this.SendPropertyChanged("ReportCategoryId");
				}
			}
		}
		
		/// <summary>
		/// Non-nullable, so it holds DateTime.MinValue until set.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.SendPropertyChanging("ModifiedDate");
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportCategory_ReportAccount", Storage="_ReportCategory", ThisKey="ReportCategoryId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ReportCategory ReportCategory
		{
			get
			{
				return this._ReportCategory.Entity;
			}
			set
			{
				ReportCategory previousValue = this._ReportCategory.Entity;
				// Runs on a real change, or on the first assignment while nothing is loaded, so a
				// first null still resets the key.
				if (((previousValue != value) 
							|| (this._ReportCategory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ReportCategory");
					if ((previousValue != null))
					{
						// Cleared before the old category's ReportAccounts is told, so any call
						// back into this setter during Remove finds nothing left to undo.
						this._ReportCategory.Entity = null;
						previousValue.ReportAccounts.Remove(this);
					}
					this._ReportCategory.Entity = value;
					if ((value != null))
					{
						// Written to the field, because the ReportCategoryId setter would throw
						// now that the reference is assigned. Example: a category with Id 3 gives
						// _ReportCategoryId 3 and gains this account in its ReportAccounts.
						this._ReportCategoryId = value.Id;
						value.ReportAccounts.Add(this);
					}
					else
					{
						// With no category the key becomes 0, and DeleteOnNull=true marks this
						// account for deletion on submit.
						this._ReportCategoryId = default(int);
					}
					this.SendPropertyChanged("ReportCategory");
				}
			}
		}
		
		/// <summary>
		/// Children are the rows whose ReportAccountId equals this Id; the mapping records RESTRICT
		/// as the delete rule for the relationship.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportAccount_BudgetReportAccount", Storage="_BudgetReportAccounts", ThisKey="Id", OtherKey="ReportAccountId", DeleteRule="RESTRICT")]
		public EntitySet<BudgetReportAccount> BudgetReportAccounts
		{
			get
			{
				return this._BudgetReportAccounts;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the set itself, so
				// the attach and detach callbacks stay in force.
				this._BudgetReportAccounts.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Signals a change to the object as a whole, with no property name.
		/// </summary>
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
		/// Called by the EntitySet when an item is added: raises PropertyChanging for the
		/// collection, then points the child at this account. No PropertyChanged follows.
		/// </summary>
		private void attach_BudgetReportAccounts(BudgetReportAccount entity)
		{
			this.SendPropertyChanging("BudgetReportAccounts");
			entity.ReportAccount = this;
		}
		
		/// <summary>
		/// Called by the EntitySet when an item is removed: raises PropertyChanging for the
		/// collection, then clears the child's ReportAccount.
		/// </summary>
		private void detach_BudgetReportAccounts(BudgetReportAccount entity)
		{
			this.SendPropertyChanging("BudgetReportAccounts");
			entity.ReportAccount = null;
		}
	}
}
