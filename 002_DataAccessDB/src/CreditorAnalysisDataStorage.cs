/*
 * Maps one row of the CreditorAnalysisDataStorage table in the main schema. The row holds amounts,
 * purchase totals, four unpaid amounts and two optional numbers, tagged with PurchaseClientId,
 * PurchaseClientName and PurchaseClientSageId, and it belongs to one CreditorAnalysis through
 * CreditorAnalysisId. Each setter first compares with the stored value; only on a difference does
 * it raise PropertyChanging, store the value and raise PropertyChanged, so reassigning an equal
 * value is silent. The DebtorAnalysis reference holds the parent CreditorAnalysis. Setting it
 * rewrites CreditorAnalysisId and moves this row between parents' CreditorAnalysisDataStorages
 * sets, whose attach and detach callbacks assign the reference back.
 */
#pragma warning disable 1591

namespace DataAccessDB
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".CreditorAnalysisDataStorage")]
	public class CreditorAnalysisDataStorage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// These are the only two nullable columns, declared NUMERIC without NOT NULL, so null
		/// means no value was stored.
		/// </summary>
		private System.Nullable<decimal> _AverageDebtorDays;
		
		private System.Nullable<decimal> _CreditPercentage;
		
		/// <summary>
		/// Foreign key to CreditorAnalysis.Id. Once that reference is loaded or assigned, the
		/// DebtorAnalysis setter keeps it in step and direct assignment is refused.
		/// </summary>
		private int _CreditorAnalysisId;
		
		private int _Id;
		
		private decimal _PurchaseBalance;
		
		/// <summary>
		/// A plain integer column with no association in this class, so nothing here checks it
		/// against a PurchaseClient row.
		/// </summary>
		private int _PurchaseClientId;
		
		private string _PurchaseClientName;
		
		private string _PurchaseClientSageId;
		
		private decimal _PurchasesCurrent;
		
		private decimal _PurchasesUnpaidA;
		
		private decimal _PurchasesUnpaidB;
		
		private decimal _PurchasesUnpaidC;
		
		private decimal _PurchasesUnpaidD;
		
		private decimal _PurchasesYearToDate;
		
		private decimal _PurchaseDebtFuture;

		/// <summary>
		/// Reference to the parent CreditorAnalysis and the other end of its
		/// CreditorAnalysisDataStorages set. It starts neither loaded nor assigned.
		/// </summary>
		private EntityRef<CreditorAnalysis> _DebtorAnalysis;
		
		public CreditorAnalysisDataStorage()
		{
			this._DebtorAnalysis = default(EntityRef<CreditorAnalysis>);
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_AverageDebtorDays", DbType="NUMERIC", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<decimal> AverageDebtorDays
		{
			get
			{
				return this._AverageDebtorDays;
			}
			set
			{
				// Nullable comparison: null against a number counts as a change, but two nulls do
				// not, so clearing an already null value raises no events.
				if ((this._AverageDebtorDays != value))
				{
					this.SendPropertyChanging("AverageDebtorDays");
					this._AverageDebtorDays = value;
					this.SendPropertyChanged("AverageDebtorDays");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditPercentage", DbType="NUMERIC", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<decimal> CreditPercentage
		{
			get
			{
				return this._CreditPercentage;
			}
			set
			{
				if ((this._CreditPercentage != value))
				{
					this.SendPropertyChanging("CreditPercentage");
					this._CreditPercentage = value;
					this.SendPropertyChanged("CreditPercentage");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditorAnalysisId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int CreditorAnalysisId
		{
			get
			{
				return this._CreditorAnalysisId;
			}
			set
			{
				if ((this._CreditorAnalysisId != value))
				{
					// Throws once DebtorAnalysis is loaded or assigned, so the key cannot drift
					// from the referenced parent. Change the parent through DebtorAnalysis
					// instead.
					if (this._DebtorAnalysis.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CreditorAnalysisId");
					this._CreditorAnalysisId = value;
					this.SendPropertyChanged("CreditorAnalysisId");
				}
			}
		}
		
		/// <summary>
		/// The database generates this value on insert, and it is read back into this object. It
		/// has no guard, because no association in this class uses Id as its own key.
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
		
		/// <summary>
		/// Decimal amounts map to NOT NULL NUMERIC columns, so an amount that is never set is
		/// stored as 0.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseBalance", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchaseBalance
		{
			get
			{
				return this._PurchaseBalance;
			}
			set
			{
				if ((this._PurchaseBalance != value))
				{
					this.SendPropertyChanging("PurchaseBalance");
					this._PurchaseBalance = value;
					this.SendPropertyChanged("PurchaseBalance");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseClientId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int PurchaseClientId
		{
			get
			{
				return this._PurchaseClientId;
			}
			set
			{
				if ((this._PurchaseClientId != value))
				{
					this.SendPropertyChanging("PurchaseClientId");
					this._PurchaseClientId = value;
					this.SendPropertyChanged("PurchaseClientId");
				}
			}
		}
		
		/// <summary>
		/// String != compares text, so assigning an equal string from another instance raises no
		/// events. CanBeNull=false declares that null is not a valid value for this column.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseClientName", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string PurchaseClientName
		{
			get
			{
				return this._PurchaseClientName;
			}
			set
			{
				if ((this._PurchaseClientName != value))
				{
					this.SendPropertyChanging("PurchaseClientName");
					this._PurchaseClientName = value;
					this.SendPropertyChanged("PurchaseClientName");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseClientSageId", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string PurchaseClientSageId
		{
			get
			{
				return this._PurchaseClientSageId;
			}
			set
			{
				if ((this._PurchaseClientSageId != value))
				{
					this.SendPropertyChanging("PurchaseClientSageId");
					this._PurchaseClientSageId = value;
					this.SendPropertyChanged("PurchaseClientSageId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchasesCurrent", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchasesCurrent
		{
			get
			{
				return this._PurchasesCurrent;
			}
			set
			{
				if ((this._PurchasesCurrent != value))
				{
					this.SendPropertyChanging("PurchasesCurrent");
					this._PurchasesCurrent = value;
					this.SendPropertyChanged("PurchasesCurrent");
				}
			}
		}
		
		/// <summary>
		/// PurchasesUnpaidA to PurchasesUnpaidD are four separate required amounts, each notified
		/// under its own property name.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchasesUnpaidA", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchasesUnpaidA
		{
			get
			{
				return this._PurchasesUnpaidA;
			}
			set
			{
				if ((this._PurchasesUnpaidA != value))
				{
					this.SendPropertyChanging("PurchasesUnpaidA");
					this._PurchasesUnpaidA = value;
					this.SendPropertyChanged("PurchasesUnpaidA");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchasesUnpaidB", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchasesUnpaidB
		{
			get
			{
				return this._PurchasesUnpaidB;
			}
			set
			{
				if ((this._PurchasesUnpaidB != value))
				{
					this.SendPropertyChanging("PurchasesUnpaidB");
					this._PurchasesUnpaidB = value;
					this.SendPropertyChanged("PurchasesUnpaidB");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchasesUnpaidC", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchasesUnpaidC
		{
			get
			{
				return this._PurchasesUnpaidC;
			}
			set
			{
				if ((this._PurchasesUnpaidC != value))
				{
					this.SendPropertyChanging("PurchasesUnpaidC");
					this._PurchasesUnpaidC = value;
					this.SendPropertyChanged("PurchasesUnpaidC");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchasesUnpaidD", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchasesUnpaidD
		{
			get
			{
				return this._PurchasesUnpaidD;
			}
			set
			{
				if ((this._PurchasesUnpaidD != value))
				{
					this.SendPropertyChanging("PurchasesUnpaidD");
					this._PurchasesUnpaidD = value;
					this.SendPropertyChanged("PurchasesUnpaidD");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchasesYearToDate", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchasesYearToDate
		{
			get
			{
				return this._PurchasesYearToDate;
			}
			set
			{
				if ((this._PurchasesYearToDate != value))
				{
					this.SendPropertyChanging("PurchasesYearToDate");
					this._PurchasesYearToDate = value;
					this.SendPropertyChanged("PurchasesYearToDate");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseDebtFuture", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal PurchaseDebtFuture
		{
			get
			{
				return this._PurchaseDebtFuture;
			}
			set
			{
				if ((this._PurchaseDebtFuture != value))
				{
					this.SendPropertyChanging("PurchaseDebtFuture");
					this._PurchaseDebtFuture = value;
					this.SendPropertyChanged("PurchaseDebtFuture");
				}
			}
		}
		
		/// <summary>
		/// Shares its association name with CreditorAnalysis.CreditorAnalysisDataStorages, which
		/// pairs the two ends. ThisKey CreditorAnalysisId matches OtherKey Id on the parent.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="CreditorAnalysis_CreditorAnalysisDataStorage", Storage="_DebtorAnalysis", ThisKey="CreditorAnalysisId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CreditorAnalysis DebtorAnalysis
		{
			get
			{
				return this._DebtorAnalysis.Entity;
			}
			set
			{
				CreditorAnalysis previousValue = this._DebtorAnalysis.Entity;
				// The setter also proceeds on an unchanged value when the reference was never
				// loaded or assigned, which marks it as assigned.
				if (((previousValue != value) 
							|| (this._DebtorAnalysis.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("DebtorAnalysis");
					if ((previousValue != null))
					{
						// The reference is cleared before Remove because the old parent's detach
						// callback assigns null to this property. Finding null already stored,
						// that call stops instead of recursing.
						this._DebtorAnalysis.Entity = null;
						previousValue.CreditorAnalysisDataStorages.Remove(this);
					}
					this._DebtorAnalysis.Entity = value;
					if ((value != null))
					{
						// Example: moving this row to an analysis with Id 12 sets
						// CreditorAnalysisId to 12. Assigning null sets it to 0, and DeleteOnNull
						// marks the row for deletion.
						this._CreditorAnalysisId = value.Id;
						// Adding fires the parent's attach callback, which assigns this property
						// again with the same parent. That call finds the reference assigned and
						// unchanged, so it returns.
						value.CreditorAnalysisDataStorages.Add(this);
					}
					else
					{
						this._CreditorAnalysisId = default(int);
					}
					this.SendPropertyChanged("DebtorAnalysis");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanging with an empty property name, reusing the shared static argument
		/// instead of allocating a new one.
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
		
		/// <summary>
		/// Each raiser checks for subscribers first, so with no handlers attached a change only
		/// stores the value.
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
#pragma warning restore 1591
