using System;
using System.Data;
using System.ComponentModel;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB
{
	[Table(Name="\"main\"." + @"DebtorAnalysis")]
	public class DebtorAnalysis:INotifyPropertyChanging, INotifyPropertyChanged
	{
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        #region Private fields for all columns
        private int _ClientId;
        private System.DateTime _DateTo;
        private int _Id;
    	
        #endregion
		
		#region Foreign references
        private EntityRef<Client> _Client;
        private EntitySet<DebtorAnalysisDataStorage> _DebtorAnalysisDataStorages;
        private EntityRef<ManagementAccountsDocument> _ManagementAccountsDocuments;

        #endregion
    	
		public DebtorAnalysis()
		{
        
				this._Client = default(EntityRef<Client>);
				this._DebtorAnalysisDataStorages = new EntitySet<DebtorAnalysisDataStorage>(new Action<DebtorAnalysisDataStorage>(this.attach_DebtorAnalysisDataStorages), new Action<DebtorAnalysisDataStorage>(this.detach_DebtorAnalysisDataStorages));
				this._ManagementAccountsDocuments = default(EntityRef<ManagementAccountsDocument>);
        }
			
    				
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
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTo", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime DateTo
		{
			get
			{
				return this._DateTo;
			}
			set
			{
				if ((this._DateTo != value))
				{
					this.SendPropertyChanging("DateTo");
					this._DateTo = value;
					this.SendPropertyChanged("DateTo");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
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
					if (this._ManagementAccountsDocuments.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}

		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_DebtorAnalysis", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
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
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						this._Client.Entity = null;
						previousValue.DebtorAnalyses.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						this._ClientId = value.Id;
						value.DebtorAnalyses.Add(this);
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="DebtorAnalysis_DebtorAnalysisDataStorage", Storage="_DebtorAnalysisDataStorages", ThisKey="Id", OtherKey="DebtorAnalysisId", DeleteRule="CASCADE")]
		public EntitySet<DebtorAnalysisDataStorage> DebtorAnalysisDataStorages
		{
			get
			{
				return this._DebtorAnalysisDataStorages;
			}
			set
			{
				this._DebtorAnalysisDataStorages.Assign(value);
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="DebtorAnalysis_ManagementAccountsDocument", Storage="_ManagementAccountsDocuments", ThisKey="Id", OtherKey="DebtorAnalysisId", IsUnique=true, IsForeignKey=false, DeleteRule="NO ACTION")]
		public ManagementAccountsDocument ManagementAccountsDocuments
		{
			get
			{
				return this._ManagementAccountsDocuments.Entity;
			}
			set
			{
				ManagementAccountsDocument previousValue = this._ManagementAccountsDocuments.Entity;
				if (((previousValue != value) 
							|| (this._ManagementAccountsDocuments.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ManagementAccountsDocuments");
					if ((previousValue != null))
					{
						this._ManagementAccountsDocuments.Entity = null;
						previousValue.DebtorAnalysis = null;
					}
					this._ManagementAccountsDocuments.Entity = value;
					if ((value != null))
					{
						value.DebtorAnalysis = this;
					}
					this.SendPropertyChanged("ManagementAccountsDocuments");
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

		private void attach_DebtorAnalysisDataStorages(DebtorAnalysisDataStorage entity)
		{
			this.SendPropertyChanging("DebtorAnalysisDataStorages");
			entity.DebtorAnalysis = this;
		}
		
		private void detach_DebtorAnalysisDataStorages(DebtorAnalysisDataStorage entity)
		{
			this.SendPropertyChanging("DebtorAnalysisDataStorages");
			entity.DebtorAnalysis = null;
		}
	}
	
	[Table(Name="\"main\"." + @"DebtorAnalysisDataStorage")]
	public class DebtorAnalysisDataStorage:INotifyPropertyChanging, INotifyPropertyChanged
	{
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        #region Private fields for all columns
        private System.Nullable<decimal> _AverageDebtorDays;
        private System.Nullable<decimal> _DebtPercentage;
        private int _DebtorAnalysisId;
        private int _Id;
        private decimal _SalesBalance;
        private int _SalesClientId;
        private string _SalesClientName;
        private string _SalesClientSageId;
        private decimal _SalesCurrent;
        private decimal _SalesUnpaidA;
        private decimal _SalesUnpaidB;
        private decimal _SalesUnpaidC;
        private decimal _SalesUnpaidD;
        private decimal _SalesYearToDate;
        private decimal _SalesDebtFuture;
        #endregion
		
		#region Foreign references
        private EntityRef<DebtorAnalysis> _DebtorAnalysis;

        #endregion
    	
		public DebtorAnalysisDataStorage()
		{
        
				this._DebtorAnalysis = default(EntityRef<DebtorAnalysis>);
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
				if ((this._AverageDebtorDays != value))
				{
					this.SendPropertyChanging("AverageDebtorDays");
					this._AverageDebtorDays = value;
					this.SendPropertyChanged("AverageDebtorDays");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DebtPercentage", DbType="NUMERIC", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<decimal> DebtPercentage
		{
			get
			{
				return this._DebtPercentage;
			}
			set
			{
				if ((this._DebtPercentage != value))
				{
					this.SendPropertyChanging("DebtPercentage");
					this._DebtPercentage = value;
					this.SendPropertyChanged("DebtPercentage");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DebtorAnalysisId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int DebtorAnalysisId
		{
			get
			{
				return this._DebtorAnalysisId;
			}
			set
			{
				if ((this._DebtorAnalysisId != value))
				{
					if (this._DebtorAnalysis.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("DebtorAnalysisId");
					this._DebtorAnalysisId = value;
					this.SendPropertyChanged("DebtorAnalysisId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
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

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesBalance", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesBalance
		{
			get
			{
				return this._SalesBalance;
			}
			set
			{
				if ((this._SalesBalance != value))
				{
					this.SendPropertyChanging("SalesBalance");
					this._SalesBalance = value;
					this.SendPropertyChanged("SalesBalance");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesClientId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int SalesClientId
		{
			get
			{
				return this._SalesClientId;
			}
			set
			{
				if ((this._SalesClientId != value))
				{
					this.SendPropertyChanging("SalesClientId");
					this._SalesClientId = value;
					this.SendPropertyChanged("SalesClientId");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesClientName", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string SalesClientName
		{
			get
			{
				return this._SalesClientName;
			}
			set
			{
				if ((this._SalesClientName != value))
				{
					this.SendPropertyChanging("SalesClientName");
					this._SalesClientName = value;
					this.SendPropertyChanged("SalesClientName");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesClientSageId", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string SalesClientSageId
		{
			get
			{
				return this._SalesClientSageId;
			}
			set
			{
				if ((this._SalesClientSageId != value))
				{
					this.SendPropertyChanging("SalesClientSageId");
					this._SalesClientSageId = value;
					this.SendPropertyChanged("SalesClientSageId");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesCurrent", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesCurrent
		{
			get
			{
				return this._SalesCurrent;
			}
			set
			{
				if ((this._SalesCurrent != value))
				{
					this.SendPropertyChanging("SalesCurrent");
					this._SalesCurrent = value;
					this.SendPropertyChanged("SalesCurrent");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesUnpaidA", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesUnpaidA
		{
			get
			{
				return this._SalesUnpaidA;
			}
			set
			{
				if ((this._SalesUnpaidA != value))
				{
					this.SendPropertyChanging("SalesUnpaidA");
					this._SalesUnpaidA = value;
					this.SendPropertyChanged("SalesUnpaidA");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesUnpaidB", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesUnpaidB
		{
			get
			{
				return this._SalesUnpaidB;
			}
			set
			{
				if ((this._SalesUnpaidB != value))
				{
					this.SendPropertyChanging("SalesUnpaidB");
					this._SalesUnpaidB = value;
					this.SendPropertyChanged("SalesUnpaidB");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesUnpaidC", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesUnpaidC
		{
			get
			{
				return this._SalesUnpaidC;
			}
			set
			{
				if ((this._SalesUnpaidC != value))
				{
					this.SendPropertyChanging("SalesUnpaidC");
					this._SalesUnpaidC = value;
					this.SendPropertyChanged("SalesUnpaidC");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesUnpaidD", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesUnpaidD
		{
			get
			{
				return this._SalesUnpaidD;
			}
			set
			{
				if ((this._SalesUnpaidD != value))
				{
					this.SendPropertyChanging("SalesUnpaidD");
					this._SalesUnpaidD = value;
					this.SendPropertyChanged("SalesUnpaidD");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesYearToDate", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesYearToDate
		{
			get
			{
				return this._SalesYearToDate;
			}
			set
			{
				if ((this._SalesYearToDate != value))
				{
					this.SendPropertyChanging("SalesYearToDate");
					this._SalesYearToDate = value;
					this.SendPropertyChanged("SalesYearToDate");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesDebtFuture", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal SalesDebtFuture
		{
			get
			{
				return this._SalesDebtFuture;
			}
			set
			{
				if ((this._SalesDebtFuture != value))
				{
					this.SendPropertyChanging("SalesDebtFuture");
					this._SalesDebtFuture = value;
					this.SendPropertyChanged("SalesDebtFuture");
				}
			}
		}

		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="DebtorAnalysis_DebtorAnalysisDataStorage", Storage="_DebtorAnalysis", ThisKey="DebtorAnalysisId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public DebtorAnalysis DebtorAnalysis
		{
			get
			{
				return this._DebtorAnalysis.Entity;
			}
			set
			{
				DebtorAnalysis previousValue = this._DebtorAnalysis.Entity;
				if (((previousValue != value) 
							|| (this._DebtorAnalysis.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("DebtorAnalysis");
					if ((previousValue != null))
					{
						this._DebtorAnalysis.Entity = null;
						previousValue.DebtorAnalysisDataStorages.Remove(this);
					}
					this._DebtorAnalysis.Entity = value;
					if ((value != null))
					{
						this._DebtorAnalysisId = value.Id;
						value.DebtorAnalysisDataStorages.Add(this);
					}
					else
					{
						this._DebtorAnalysisId = default(int);
					}
					this.SendPropertyChanged("DebtorAnalysis");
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
	}

	
	[Table(Name="\"main\"." + @"DepartmentalAccountsDocument")]
	public class DepartmentalAccountsDocument:INotifyPropertyChanging, INotifyPropertyChanged
	{
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        #region Private fields for all columns
        private int _Id;
        private int _ClientId;
        private int _ComputedDataId;
        private System.DateTime _Created;
        #endregion
		
		#region Foreign references
        private EntityRef<Client> _Client;
        private EntityRef<ComputedData> _ComputedData;

        #endregion
    	
		public DepartmentalAccountsDocument()
		{
        
				this._Client = default(EntityRef<Client>);
				this._ComputedData = default(EntityRef<ComputedData>);
        }
			
    				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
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
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ComputedDataId
		{
			get
			{
				return this._ComputedDataId;
			}
			set
			{
				if ((this._ComputedDataId != value))
				{
					if (this._ComputedData.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ComputedDataId");
					this._ComputedDataId = value;
					this.SendPropertyChanged("ComputedDataId");
				}
			}
		}

				
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime Created
		{
			get
			{
				return this._Created;
			}
			set
			{
				if ((this._Created != value))
				{
					this.SendPropertyChanging("Created");
					this._Created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_DepartmentalAccountsDocument", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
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
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						this._Client.Entity = null;
						previousValue.DepartmentalAccountsDocuments.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						this._ClientId = value.Id;
						value.DepartmentalAccountsDocuments.Add(this);
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedData_DepartmentalAccountsDocument", Storage="_ComputedData", ThisKey="ComputedDataId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ComputedData ComputedData
		{
			get
			{
				return this._ComputedData.Entity;
			}
			set
			{
				ComputedData previousValue = this._ComputedData.Entity;
				if (((previousValue != value) 
							|| (this._ComputedData.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ComputedData");
					if ((previousValue != null))
					{
						this._ComputedData.Entity = null;
						previousValue.DepartmentalAccountsDocuments = null;
					}
					this._ComputedData.Entity = value;
					if ((value != null))
					{
						this._ComputedDataId = value.Id;
						value.DepartmentalAccountsDocuments = this;
					}
					else
					{
						this._ComputedDataId = default(int);
					}
					this.SendPropertyChanged("ComputedData");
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
	}
}
#pragma warning restore 1591
