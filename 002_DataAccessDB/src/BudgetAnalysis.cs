/*
 * Maps one row of the BudgetAnalysis table to an object that raises a notice before and after each
 * property write, so the mapping library can track edits. The row sits between a parent
 * BudgetAccountsDocument, held as a foreign-key reference, and two child sets of data-storage and
 * department rows. The reference setter and the child-set attach and detach callbacks keep both
 * sides of each link in step. Setting the parent updates the key field and the parent's
 * collection, and adding or removing a child rewrites that child's back-reference. Scalar setters
 * raise events only when the new value differs.
 */
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System;
using System.ComponentModel;
using System.Data;

namespace DataAccessDB
{
	[Table(Name="BudgetAnalysis")]
	public class BudgetAnalysis : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance, used by the parameterless changing notice, which names no property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _BudgetAccountsDocumentId;
		
		private ReportingEntityType _ReportingEntity;
		
		private System.Nullable<int> _EntityId;
		
		private string _EntityName;
		
		/// <summary>
		/// Holds the parent document; once it has a loaded or assigned value, the raw key setter
		/// refuses changes.
		/// </summary>
		private EntityRef<BudgetAccountsDocument> _BudgetAccountsDocument;
		
		private EntitySet<BudgetAnalysisDataStorage> _BudgetAnalysisDataStorages;
		
		private EntitySet<BudgetAnalysisDepartment> _BudgetAnalysisDepartments;
		
		public BudgetAnalysis()
		{
			this._BudgetAccountsDocument = default(EntityRef<BudgetAccountsDocument>);
			// Each child set gets callbacks that run when an item is added or removed, so the
			// child's BudgetAnalysis reference is set or cleared to match its membership.
			this._BudgetAnalysisDataStorages = new EntitySet<BudgetAnalysisDataStorage>(new Action<BudgetAnalysisDataStorage>(this.attach_BudgetAnalysisDataStorages), new Action<BudgetAnalysisDataStorage>(this.detach_BudgetAnalysisDataStorages));
			this._BudgetAnalysisDepartments = new EntitySet<BudgetAnalysisDepartment>(new Action<BudgetAnalysisDepartment>(this.attach_BudgetAnalysisDepartments), new Action<BudgetAnalysisDepartment>(this.detach_BudgetAnalysisDepartments));
		}
		
		/// <summary>
		/// Database-generated key; AutoSync.OnInsert copies the generated value back into _Id after
		/// an insert.
		/// </summary>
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
		
		[Column(Storage="_BudgetAccountsDocumentId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					// Once the document reference is loaded or assigned, the key can change only
					// through the BudgetAccountsDocument property, so the key and the reference
					// cannot disagree.
					if (this._BudgetAccountsDocument.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("BudgetAccountsDocumentId");
					this._BudgetAccountsDocumentId = value;
					this.SendPropertyChanged("BudgetAccountsDocumentId");
				}
			}
		}
		
		[Column(Storage="_ReportingEntity", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public ReportingEntityType ReportingEntity
		{
			get
			{
				return this._ReportingEntity;
			}
			set
			{
				if ((this._ReportingEntity != value))
				{
					this.SendPropertyChanging("ReportingEntity");
					this._ReportingEntity = value;
					this.SendPropertyChanged("ReportingEntity");
				}
			}
		}
		
		[Column(Storage="_EntityId", DbType="INT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<int> EntityId
		{
			get
			{
				return this._EntityId;
			}
			set
			{
				if ((this._EntityId != value))
				{
					this.SendPropertyChanging("EntityId");
					this._EntityId = value;
					this.SendPropertyChanged("EntityId");
				}
			}
		}
		
		[Column(Storage="_EntityName", DbType="VARCHAR NULL", UpdateCheck=UpdateCheck.Never)]
		public string EntityName
		{
			get
			{
				return this._EntityName;
			}
			set
			{
				if ((this._EntityName != value))
				{
					this.SendPropertyChanging("EntityName");
					this._EntityName = value;
					this.SendPropertyChanged("EntityName");
				}
			}
		}
		
		[Association(Name="BudgetAccountsDocument_BudgetAnalysis", Storage="_BudgetAccountsDocument", ThisKey="BudgetAccountsDocumentId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public BudgetAccountsDocument BudgetAccountsDocument
		{
			get
			{
				return this._BudgetAccountsDocument.Entity;
			}
			set
			{
				BudgetAccountsDocument previousValue = this._BudgetAccountsDocument.Entity;
				// The second test lets an assignment through when the reference has not yet been
				// loaded or assigned, even if the old and new values compare equal.
				if (((previousValue != value) 
							|| (this._BudgetAccountsDocument.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("BudgetAccountsDocument");
					if ((previousValue != null))
					{
						// The reference is cleared before this row is removed from the old
						// document's collection, so it no longer points at that document during
						// the removal.
						this._BudgetAccountsDocument.Entity = null;
						previousValue.BudgetAnalyses.Remove(this);
					}
					this._BudgetAccountsDocument.Entity = value;
					if ((value != null))
					{
						// Writes the field directly instead of calling the key setter, which would
						// throw now that the reference holds a value.
						this._BudgetAccountsDocumentId = value.Id;
						value.BudgetAnalyses.Add(this);
					}
					else
					{
						// With no document the key falls back to 0, and DeleteOnNull on the
						// association marks this row for deletion.
						this._BudgetAccountsDocumentId = default(int);
					}
					this.SendPropertyChanged("BudgetAccountsDocument");
				}
			}
		}
		
		/// <summary>
		/// DeleteRule CASCADE means that deleting an analysis in the database also deletes its
		/// data-storage rows.
		/// </summary>
		[Association(Name="BudgetAnalysis_BudgetAnalysisDataStorage", Storage="_BudgetAnalysisDataStorages", ThisKey="Id", OtherKey="BudgetAnalysisId", DeleteRule="CASCADE")]
		public EntitySet<BudgetAnalysisDataStorage> BudgetAnalysisDataStorages
		{
			get
			{
				return this._BudgetAnalysisDataStorages;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the set object, so
				// the attach and detach callbacks still run for each item.
				this._BudgetAnalysisDataStorages.Assign(value);
			}
		}
		
		[Association(Name="BudgetAnalysis_BudgetAnalysisDepartment", Storage="_BudgetAnalysisDepartments", ThisKey="Id", OtherKey="BudgetAnalysisId", DeleteRule="CASCADE")]
		public EntitySet<BudgetAnalysisDepartment> BudgetAnalysisDepartments
		{
			get
			{
				return this._BudgetAnalysisDepartments;
			}
			set
			{
				this._BudgetAnalysisDepartments.Assign(value);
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
		/// Runs before each field write so a listener can capture the old value; does nothing when
		/// no handler is subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Runs when a child is added. Assigning this analysis to the child's reference also sets
		/// the child's BudgetAnalysisId to this Id, and the child's own Add call back into this set
		/// finds the link already made.
		/// </summary>
		private void attach_BudgetAnalysisDataStorages(BudgetAnalysisDataStorage entity)
		{
			this.SendPropertyChanging("BudgetAnalysisDataStorages");
			entity.BudgetAnalysis = this;
		}
		
		/// <summary>
		/// Runs on removal; clearing the child's reference also resets its BudgetAnalysisId to
		/// null.
		/// </summary>
		private void detach_BudgetAnalysisDataStorages(BudgetAnalysisDataStorage entity)
		{
			this.SendPropertyChanging("BudgetAnalysisDataStorages");
			entity.BudgetAnalysis = null;
		}
		
		/// <summary>
		/// Same pattern for department rows: the child's back-reference follows its membership in
		/// this set.
		/// </summary>
		private void attach_BudgetAnalysisDepartments(BudgetAnalysisDepartment entity)
		{
			this.SendPropertyChanging("BudgetAnalysisDepartments");
			entity.BudgetAnalysis = this;
		}
		
		private void detach_BudgetAnalysisDepartments(BudgetAnalysisDepartment entity)
		{
			this.SendPropertyChanging("BudgetAnalysisDepartments");
			entity.BudgetAnalysis = null;
		}
	}
}
