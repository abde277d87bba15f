#pragma warning disable 1591

namespace DataAccessDB
{
	using System.Data;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ComputedDataFinancialYearStorage")]
	public partial class ComputedDataFinancialYearStorage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ComputedDataFYId;
		
		private int _Id;
		
		private string _NominalCode;
		
		private decimal _MonetaryValue;
		
		private string _AccountName;
		
		private decimal _MonetaryValueBalanceSheet;
		
		private decimal _MonetaryValueProfitAndLoss;
		
		private EntityRef<ComputedDataFinancialYear> _ComputedDataFinancialYear;
		
		public ComputedDataFinancialYearStorage()
		{
			this._ComputedDataFinancialYear = default(EntityRef<ComputedDataFinancialYear>);
			OnCreated();
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataFYId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ComputedDataFYId
		{
			get
			{
				return this._ComputedDataFYId;
			}
			set
			{
				if ((this._ComputedDataFYId != value))
				{
					if (this._ComputedDataFinancialYear.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnComputedDataFYIdChanging(value);
					this.SendPropertyChanging("ComputedDataFYId");
					this._ComputedDataFYId = value;
					this.SendPropertyChanged("ComputedDataFYId");
					this.OnComputedDataFYIdChanged();
				}
			}
		}
		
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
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
					this.OnNominalCodeChanging(value);
					this.SendPropertyChanging("NominalCode");
					this._NominalCode = value;
					this.SendPropertyChanged("NominalCode");
					this.OnNominalCodeChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_MonetaryValue", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal MonetaryValue
		{
			get
			{
				return this._MonetaryValue;
			}
			set
			{
				if ((this._MonetaryValue != value))
				{
					this.OnMonetaryValueChanging(value);
					this.SendPropertyChanging("MonetaryValue");
					this._MonetaryValue = value;
					this.SendPropertyChanged("MonetaryValue");
					this.OnMonetaryValueChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountName", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string AccountName
		{
			get
			{
				return this._AccountName;
			}
			set
			{
				if ((this._AccountName != value))
				{
					this.OnAccountNameChanging(value);
					this.SendPropertyChanging("AccountName");
					this._AccountName = value;
					this.SendPropertyChanged("AccountName");
					this.OnAccountNameChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_MonetaryValueBalanceSheet", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal MonetaryValueBalanceSheet
		{
			get
			{
				return this._MonetaryValueBalanceSheet;
			}
			set
			{
				if ((this._MonetaryValueBalanceSheet != value))
				{
					this.OnMonetaryValueBalanceSheetChanging(value);
					this.SendPropertyChanging("MonetaryValueBalanceSheet");
					this._MonetaryValueBalanceSheet = value;
					this.SendPropertyChanged("MonetaryValueBalanceSheet");
					this.OnMonetaryValueBalanceSheetChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_MonetaryValueProfitAndLoss", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal MonetaryValueProfitAndLoss
		{
			get
			{
				return this._MonetaryValueProfitAndLoss;
			}
			set
			{
				if ((this._MonetaryValueProfitAndLoss != value))
				{
					this.OnMonetaryValueProfitAndLossChanging(value);
					this.SendPropertyChanging("MonetaryValueProfitAndLoss");
					this._MonetaryValueProfitAndLoss = value;
					this.SendPropertyChanged("MonetaryValueProfitAndLoss");
					this.OnMonetaryValueProfitAndLossChanged();
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataFinancialYear_ComputedDataFinancialYearStorage", Storage="_ComputedDataFinancialYear", ThisKey="ComputedDataFYId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ComputedDataFinancialYear ComputedDataFinancialYear
		{
			get
			{
				return this._ComputedDataFinancialYear.Entity;
			}
			set
			{
				ComputedDataFinancialYear previousValue = this._ComputedDataFinancialYear.Entity;
				if (((previousValue != value) 
							|| (this._ComputedDataFinancialYear.HasLoadedOrAssignedValue == false)))
				{
					this.OnComputedDataFinancialYearChanging(value);
					this.SendPropertyChanging("ComputedDataFinancialYear");
					if ((previousValue != null))
					{
						this._ComputedDataFinancialYear.Entity = null;
						previousValue.ComputedDataFinancialYearStorages.Remove(this);
					}
					this._ComputedDataFinancialYear.Entity = value;
					if ((value != null))
					{
						this._ComputedDataFYId = value.Id;
						value.ComputedDataFinancialYearStorages.Add(this);
					}
					else
					{
						this._ComputedDataFYId = default(int);
					}
					this.SendPropertyChanged("ComputedDataFinancialYear");
					this.OnComputedDataFinancialYearChanged();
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
		partial void OnCreated();
		partial void OnComputedDataFYIdChanging(int value);
		partial void OnComputedDataFYIdChanged();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnNominalCodeChanging(string value);
		partial void OnNominalCodeChanged();
		partial void OnMonetaryValueChanging(decimal value);
		partial void OnMonetaryValueChanged();
		partial void OnAccountNameChanging(string value);
		partial void OnAccountNameChanged();
		partial void OnMonetaryValueBalanceSheetChanging(decimal value);
		partial void OnMonetaryValueBalanceSheetChanged();
		partial void OnMonetaryValueProfitAndLossChanging(decimal value);
		partial void OnMonetaryValueProfitAndLossChanged();
		partial void OnComputedDataFinancialYearChanging(ComputedDataFinancialYear value);
		partial void OnComputedDataFinancialYearChanged();
	}
	
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="ComputedDataFYMiniJournal")]
	public partial class ComputedDataFYMiniJournal : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _ComputedDataFYId;
		
		private int _TransactionId;
		
		private System.DateTime _Date;
		
		private decimal _Amount;
		
		private string _Description;
		
		private decimal _ConversionAmountSpot;
		
		private decimal _ConversionAmountAverage;
		
		private string _NominalCode;
		
		private EntityRef<ComputedDataFinancialYear> _ComputedDataFinancialYear;
		
		public ComputedDataFYMiniJournal()
		{
			this._ComputedDataFinancialYear = default(EntityRef<ComputedDataFinancialYear>);
			OnCreated();
		}
		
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataFYId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ComputedDataFYId
		{
			get
			{
				return this._ComputedDataFYId;
			}
			set
			{
				if ((this._ComputedDataFYId != value))
				{
					if (this._ComputedDataFinancialYear.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnComputedDataFYIdChanging(value);
					this.SendPropertyChanging("ComputedDataFYId");
					this._ComputedDataFYId = value;
					this.SendPropertyChanged("ComputedDataFYId");
					this.OnComputedDataFYIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionId", CanBeNull=false, DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public int TransactionId
		{
			get
			{
				return this._TransactionId;
			}
			set
			{
				if ((this._TransactionId != value))
				{
					this.OnTransactionIdChanging(value);
					this.SendPropertyChanging("TransactionId");
					this._TransactionId = value;
					this.SendPropertyChanged("TransactionId");
					this.OnTransactionIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime Date
		{
			get
			{
				return this._Date;
			}
			set
			{
				if ((this._Date != value))
				{
					this.OnDateChanging(value);
					this.SendPropertyChanging("Date");
					this._Date = value;
					this.SendPropertyChanged("Date");
					this.OnDateChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal Amount
		{
			get
			{
				return this._Amount;
			}
			set
			{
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnDescriptionChanging(value);
					this.SendPropertyChanging("Description");
					this._Description = value;
					this.SendPropertyChanged("Description");
					this.OnDescriptionChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ConversionAmountSpot", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal ConversionAmountSpot
		{
			get
			{
				return this._ConversionAmountSpot;
			}
			set
			{
				if ((this._ConversionAmountSpot != value))
				{
					this.OnConversionAmountSpotChanging(value);
					this.SendPropertyChanging("ConversionAmountSpot");
					this._ConversionAmountSpot = value;
					this.SendPropertyChanged("ConversionAmountSpot");
					this.OnConversionAmountSpotChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ConversionAmountAverage", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public decimal ConversionAmountAverage
		{
			get
			{
				return this._ConversionAmountAverage;
			}
			set
			{
				if ((this._ConversionAmountAverage != value))
				{
					this.OnConversionAmountAverageChanging(value);
					this.SendPropertyChanging("ConversionAmountAverage");
					this._ConversionAmountAverage = value;
					this.SendPropertyChanged("ConversionAmountAverage");
					this.OnConversionAmountAverageChanged();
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
					this.OnNominalCodeChanging(value);
					this.SendPropertyChanging("NominalCode");
					this._NominalCode = value;
					this.SendPropertyChanged("NominalCode");
					this.OnNominalCodeChanged();
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataFinancialYear_ComputedDataFYMiniJournal", Storage="_ComputedDataFinancialYear", ThisKey="ComputedDataFYId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ComputedDataFinancialYear ComputedDataFinancialYear
		{
			get
			{
				return this._ComputedDataFinancialYear.Entity;
			}
			set
			{
				ComputedDataFinancialYear previousValue = this._ComputedDataFinancialYear.Entity;
				if (((previousValue != value) 
							|| (this._ComputedDataFinancialYear.HasLoadedOrAssignedValue == false)))
				{
					this.OnComputedDataFinancialYearChanging(value);
					this.SendPropertyChanging("ComputedDataFinancialYear");
					if ((previousValue != null))
					{
						this._ComputedDataFinancialYear.Entity = null;
						previousValue.ComputedDataFYMiniJournals.Remove(this);
					}
					this._ComputedDataFinancialYear.Entity = value;
					if ((value != null))
					{
						this._ComputedDataFYId = value.Id;
						value.ComputedDataFYMiniJournals.Add(this);
					}
					else
					{
						this._ComputedDataFYId = default(int);
					}
					this.SendPropertyChanged("ComputedDataFinancialYear");
					this.OnComputedDataFinancialYearChanged();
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
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnComputedDataFYIdChanging(int value);
		partial void OnComputedDataFYIdChanged();
		partial void OnTransactionIdChanging(int value);
		partial void OnTransactionIdChanged();
		partial void OnDateChanging(System.DateTime value);
		partial void OnDateChanged();
		partial void OnAmountChanging(decimal value);
		partial void OnAmountChanged();
		partial void OnDescriptionChanging(string value);
		partial void OnDescriptionChanged();
		partial void OnConversionAmountSpotChanging(decimal value);
		partial void OnConversionAmountSpotChanged();
		partial void OnConversionAmountAverageChanging(decimal value);
		partial void OnConversionAmountAverageChanged();
		partial void OnNominalCodeChanging(string value);
		partial void OnNominalCodeChanged();
		partial void OnComputedDataFinancialYearChanging(ComputedDataFinancialYear value);
		partial void OnComputedDataFinancialYearChanged();
	}
	
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".Department")]
	public partial class Department : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ClientId;
		
		private int _Id;

		private int _SageId;

		private int _SageReferenceId;

		private string _Name;

		private int _Deleted;

		private System.Nullable<System.DateTime> _CreatedDate;
		
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		private EntityRef<Client> _Client;
		
		public Department()
		{
			this._Client = default(EntityRef<Client>);
			OnCreated();
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientId", CanBeNull=false, DbType="INT", UpdateCheck=UpdateCheck.Never)]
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
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnClientIdChanging(value);
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
					this.OnClientIdChanged();
				}
			}
		}
		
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SageId", CanBeNull=false, DbType="INT", UpdateCheck=UpdateCheck.Never)]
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
					this.OnSageIdChanging(value);
					this.SendPropertyChanging("SageId");
					this._SageId = value;
					this.SendPropertyChanged("SageId");
					this.OnSageIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SageReferenceId", CanBeNull=false, DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public int SageReferenceId
		{
			get
			{
				return this._SageReferenceId;
			}
			set
			{
				if ((this._SageReferenceId != value))
				{
					this.OnSageReferenceIdChanging(value);
					this.SendPropertyChanging("SageReferenceId");
					this._SageReferenceId = value;
					this.SendPropertyChanged("SageReferenceId");
					this.OnSageReferenceIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int Deleted
		{
			get
			{
				return this._Deleted;
			}
			set
			{
				if ((this._Deleted != value))
				{
					this.OnDeletedChanging(value);
					this.SendPropertyChanging("Deleted");
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
					this.OnDeletedChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> CreatedDate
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
					this.OnModifiedDateChanging(value);
					this.SendPropertyChanging("ModifiedDate");
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
					this.OnModifiedDateChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Department", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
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
					this.OnClientChanging(value);
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						this._Client.Entity = null;
						previousValue.Departments.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						this._ClientId = value.Id;
						value.Departments.Add(this);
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
		partial void OnCreated();
		partial void OnClientIdChanging(int value);
		partial void OnClientIdChanged();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnSageIdChanging(int value);
		partial void OnSageIdChanged();
		partial void OnSageReferenceIdChanging(int value);
		partial void OnSageReferenceIdChanged();
		partial void OnNameChanging(string value);
		partial void OnNameChanged();
		partial void OnDeletedChanging(int value);
		partial void OnDeletedChanged();
		partial void OnCreatedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnCreatedDateChanged();
		partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnModifiedDateChanged();
		partial void OnClientChanging(Client value);
		partial void OnClientChanged();
	}
}
#pragma warning restore 1591
