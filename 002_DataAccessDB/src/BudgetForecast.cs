namespace DataAccessDB
{
	using Devart.Data.Linq.Mapping;
	using System;
	using System.ComponentModel;
	using System.Data;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Provider;

	/// <summary>
	/// Provides access for tables on BudgetForecastDocument.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="BudgetForecastDocument")]
	public partial class BudgetForecastDocument : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private int _Id;
		
		private int _ClientId;
		
		private int _BudgetId;
		
		private int _ComputedDataId;
		
		private global::System.DateTime _DateFrom;
		
		private global::System.DateTime _DateTo;
		
		private BudgetIntervalType _IntervalType;
		
		private global::System.Nullable<int> _ReportChartId;
		
		private global::System.DateTime _DateFromBudget;
		
		private int _OrdinateFromBudget;
		
		private global::System.DateTime _Created;
		
		private EntityRef<Client> _Client;
		
		private EntityRef<ReportChart> _ReportChart;

		private EntityRef<Budget> _Budget;

		private EntitySet<BudgetForecastDataSeries> _BudgetForecastDataSeries;

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnClientIdChanging(int value);
		partial void OnClientIdChanged();
		partial void OnBudgetIdChanging(int value);
		partial void OnBudgetIdChanged();
		partial void OnComputedDataIdChanging(int value);
		partial void OnComputedDataIdChanged();
		partial void OnDateFromChanging(global::System.DateTime value);
		partial void OnDateFromChanged();
		partial void OnDateToChanging(global::System.DateTime value);
		partial void OnDateToChanged();
		partial void OnIntervalTypeChanging(BudgetIntervalType value);
		partial void OnIntervalTypeChanged();
		partial void OnReportChartIdChanging(global::System.Nullable<int> value);
		partial void OnReportChartIdChanged();
		partial void OnDateFromBudgetChanging(global::System.DateTime value);
		partial void OnDateFromBudgetChanged();
		partial void OnOrdinateFromBudgetChanging(int value);
		partial void OnOrdinateFromBudgetChanged();
		partial void OnCreatedChanging(global::System.DateTime value);
		partial void OnCreatedChanged();
		partial void OnClientChanging(Client value);
		partial void OnClientChanged();
		partial void OnReportChartChanging(ReportChart value);
		partial void OnReportChartChanged();
		partial void OnBudgetChanging(Budget value);
		partial void OnBudgetChanged();
		#endregion

		public BudgetForecastDocument()
		{
			this._Client = default(EntityRef<Client>);
			this._ReportChart = default(EntityRef<ReportChart>);
			this._Budget = default(EntityRef<Budget>);
			this._BudgetForecastDataSeries = new EntitySet<BudgetForecastDataSeries>(new Action<BudgetForecastDataSeries>(this.attach_BudgetForecastDataSeries), new Action<BudgetForecastDataSeries>(this.detach_BudgetForecastDataSeries));
			OnCreated();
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BudgetId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					if (this._Budget.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnBudgetIdChanging(value);
					this.SendPropertyChanging("BudgetId");
					this._BudgetId = value;
					this.SendPropertyChanged("BudgetId");
					this.OnBudgetIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataId", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnComputedDataIdChanging(value);
					this.SendPropertyChanging("ComputedDataId");
					this._ComputedDataId = value;
					this.SendPropertyChanged("ComputedDataId");
					this.OnComputedDataIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateFrom", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public global::System.DateTime DateFrom
		{
			get
			{
				return this._DateFrom;
			}
			set
			{
				if ((this._DateFrom != value))
				{
					this.OnDateFromChanging(value);
					this.SendPropertyChanging("DateFrom");
					this._DateFrom = value;
					this.SendPropertyChanged("DateFrom");
					this.OnDateFromChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTo", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public global::System.DateTime DateTo
		{
			get
			{
				return this._DateTo;
			}
			set
			{
				if ((this._DateTo != value))
				{
					this.OnDateToChanging(value);
					this.SendPropertyChanging("DateTo");
					this._DateTo = value;
					this.SendPropertyChanged("DateTo");
					this.OnDateToChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_IntervalType", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public BudgetIntervalType IntervalType
		{
			get
			{
				return this._IntervalType;
			}
			set
			{
				if ((this._IntervalType != value))
				{
					this.OnIntervalTypeChanging(value);
					this.SendPropertyChanging("IntervalType");
					this._IntervalType = value;
					this.SendPropertyChanged("IntervalType");
					this.OnIntervalTypeChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportChartId", DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public global::System.Nullable<int> ReportChartId
		{
			get
			{
				return this._ReportChartId;
			}
			set
			{
				if ((this._ReportChartId != value))
				{
					if (this._ReportChart.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnReportChartIdChanging(value);
					this.SendPropertyChanging("ReportChartId");
					this._ReportChartId = value;
					this.SendPropertyChanged("ReportChartId");
					this.OnReportChartIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateFromBudget", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public global::System.DateTime DateFromBudget
		{
			get
			{
				return this._DateFromBudget;
			}
			set
			{
				if ((this._DateFromBudget != value))
				{
					this.OnDateFromBudgetChanging(value);
					this.SendPropertyChanging("DateFromBudget");
					this._DateFromBudget = value;
					this.SendPropertyChanged("DateFromBudget");
					this.OnDateFromBudgetChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="Ordinate", Storage="_OrdinateFromBudget", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int OrdinateFromBudget
		{
			get
			{
				return this._OrdinateFromBudget;
			}
			set
			{
				if ((this._OrdinateFromBudget != value))
				{
					this.OnOrdinateFromBudgetChanging(value);
					this.SendPropertyChanging("OrdinateFromBudget");
					this._OrdinateFromBudget = value;
					this.SendPropertyChanged("OrdinateFromBudget");
					this.OnOrdinateFromBudgetChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public global::System.DateTime Created
		{
			get
			{
				return this._Created;
			}
			set
			{
				if ((this._Created != value))
				{
					this.OnCreatedChanging(value);
					this.SendPropertyChanging("Created");
					this._Created = value;
					this.SendPropertyChanged("Created");
					this.OnCreatedChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_BudgetForecastDocument", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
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
						previousValue.BudgetForecastDocuments.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						this._ClientId = value.Id;
						value.BudgetForecastDocuments.Add(this);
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
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ReportChart_BudgetForecastDocument", Storage="_ReportChart", ThisKey="ReportChartId", OtherKey="Id", IsForeignKey=true)]
		public ReportChart ReportChart
		{
			get
			{
				return this._ReportChart.Entity;
			}
			set
			{
				ReportChart previousValue = this._ReportChart.Entity;
				if (((previousValue != value) 
							|| (this._ReportChart.HasLoadedOrAssignedValue == false)))
				{
					this.OnReportChartChanging(value);
					this.SendPropertyChanging("ReportChart");
					if ((previousValue != null))
					{
						this._ReportChart.Entity = null;
						previousValue.BudgetForecastDocuments.Remove(this);
					}
					this._ReportChart.Entity = value;
					if ((value != null))
					{
						this._ReportChartId = value.Id;
						value.BudgetForecastDocuments.Add(this);
					}
					else
					{
						this._ReportChartId = default(Nullable<int>);
					}
					this.SendPropertyChanged("ReportChart");
					this.OnReportChartChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Budget_BudgetForecastDocument", Storage="_Budget", ThisKey="BudgetId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Budget Budget
		{
			get
			{
				return this._Budget.Entity;
			}
			set
			{
				Budget previousValue = this._Budget.Entity;
				if (((previousValue != value) 
							|| (this._Budget.HasLoadedOrAssignedValue == false)))
				{
					this.OnBudgetChanging(value);
					this.SendPropertyChanging("Budget");
					if ((previousValue != null))
					{
						this._Budget.Entity = null;
						previousValue.BudgetForecastDocuments.Remove(this);
					}
					this._Budget.Entity = value;
					if ((value != null))
					{
						this._BudgetId = value.Id;
						value.BudgetForecastDocuments.Add(this);
					}
					else
					{
						this._BudgetId = default(int);
					}
					this.SendPropertyChanged("Budget");
					this.OnBudgetChanged();
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetForecastDocument_BudgetForecastDataSeries", Storage="_BudgetForecastDataSeries", ThisKey="Id", OtherKey="BudgetForecastDocumentId", DeleteRule="CASCADE")]
		public EntitySet<BudgetForecastDataSeries> BudgetForecastDataSeries
		{
			get
			{
				return this._BudgetForecastDataSeries;
			}
			set
			{
				this._BudgetForecastDataSeries.Assign(value);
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
		
		private void attach_BudgetForecastDataSeries(BudgetForecastDataSeries entity)
		{
			this.SendPropertyChanging("BudgetForecastDataSeries");
			entity.BudgetForecastDocument = this;
		}
		
		private void detach_BudgetForecastDataSeries(BudgetForecastDataSeries entity)
		{
			this.SendPropertyChanging("BudgetForecastDataSeries");
			entity.BudgetForecastDocument = null;
		}
	}
	
	/// <summary>
	/// Provides access for tables on BudgetForecastDataSeries.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".BudgetForecastDataSeries")]
	public partial class BudgetForecastDataSeries : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private int _Id;
		
		private int _BudgetForecastDocumentId;
		
		private int _OrdinateInWorkBook;
		
		private global::System.DateTime _DateFrom;
		
		private global::System.DateTime _DateTo;
		
		private BudgetIntervalType _IntervalType;
		
		private int _DataSeriesOrdinate;
		
		private ReportingEntityType _ReportingEntity = (ReportingEntityType)Enum.Parse(typeof(ReportingEntityType), "4");
		
		private global::System.Nullable<int> _EntityId;
		
		private string _EntityName;
		
		private EntityRef<BudgetForecastDocument> _BudgetForecastDocument;

		private EntitySet<BudgetForecastDataInterval> _BudgetForecastDataIntervals;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnBudgetForecastDocumentIdChanging(int value);
		partial void OnBudgetForecastDocumentIdChanged();
		partial void OnOrdinateInWorkBookChanging(int value);
		partial void OnOrdinateInWorkBookChanged();
		partial void OnDateFromChanging(global::System.DateTime value);
		partial void OnDateFromChanged();
		partial void OnDateToChanging(global::System.DateTime value);
		partial void OnDateToChanged();
		partial void OnIntervalTypeChanging(BudgetIntervalType value);
		partial void OnIntervalTypeChanged();
		partial void OnDataSeriesOrdinateChanging(int value);
		partial void OnDataSeriesOrdinateChanged();
		partial void OnReportingEntityChanging(ReportingEntityType value);
		partial void OnReportingEntityChanged();
		partial void OnEntityIdChanging(global::System.Nullable<int> value);
		partial void OnEntityIdChanged();
		partial void OnEntityNameChanging(string value);
		partial void OnEntityNameChanged();
		partial void OnBudgetForecastDocumentChanging(BudgetForecastDocument value);
		partial void OnBudgetForecastDocumentChanged();
		#endregion

		public BudgetForecastDataSeries()
		{
			this._BudgetForecastDocument = default(EntityRef<BudgetForecastDocument>);
			this._BudgetForecastDataIntervals = new EntitySet<BudgetForecastDataInterval>(new Action<BudgetForecastDataInterval>(this.attach_BudgetForecastDataIntervals), new Action<BudgetForecastDataInterval>(this.detach_BudgetForecastDataIntervals));
			OnCreated();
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BudgetForecastDocumentId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int BudgetForecastDocumentId
		{
			get
			{
				return this._BudgetForecastDocumentId;
			}
			set
			{
				if ((this._BudgetForecastDocumentId != value))
				{
					if (this._BudgetForecastDocument.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnBudgetForecastDocumentIdChanging(value);
					this.SendPropertyChanging("BudgetForecastDocumentId");
					this._BudgetForecastDocumentId = value;
					this.SendPropertyChanged("BudgetForecastDocumentId");
					this.OnBudgetForecastDocumentIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_OrdinateInWorkBook", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int OrdinateInWorkBook
		{
			get
			{
				return this._OrdinateInWorkBook;
			}
			set
			{
				if ((this._OrdinateInWorkBook != value))
				{
					this.OnOrdinateInWorkBookChanging(value);
					this.SendPropertyChanging("OrdinateInWorkBook");
					this._OrdinateInWorkBook = value;
					this.SendPropertyChanged("OrdinateInWorkBook");
					this.OnOrdinateInWorkBookChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateFrom", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public global::System.DateTime DateFrom
		{
			get
			{
				return this._DateFrom;
			}
			set
			{
				if ((this._DateFrom != value))
				{
					this.OnDateFromChanging(value);
					this.SendPropertyChanging("DateFrom");
					this._DateFrom = value;
					this.SendPropertyChanged("DateFrom");
					this.OnDateFromChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTo", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public global::System.DateTime DateTo
		{
			get
			{
				return this._DateTo;
			}
			set
			{
				if ((this._DateTo != value))
				{
					this.OnDateToChanging(value);
					this.SendPropertyChanging("DateTo");
					this._DateTo = value;
					this.SendPropertyChanged("DateTo");
					this.OnDateToChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_IntervalType", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public BudgetIntervalType IntervalType
		{
			get
			{
				return this._IntervalType;
			}
			set
			{
				if ((this._IntervalType != value))
				{
					this.OnIntervalTypeChanging(value);
					this.SendPropertyChanging("IntervalType");
					this._IntervalType = value;
					this.SendPropertyChanged("IntervalType");
					this.OnIntervalTypeChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DataSeriesOrdinate", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int DataSeriesOrdinate
		{
			get
			{
				return this._DataSeriesOrdinate;
			}
			set
			{
				if ((this._DataSeriesOrdinate != value))
				{
					this.OnDataSeriesOrdinateChanging(value);
					this.SendPropertyChanging("DataSeriesOrdinate");
					this._DataSeriesOrdinate = value;
					this.SendPropertyChanged("DataSeriesOrdinate");
					this.OnDataSeriesOrdinateChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportingEntity", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnReportingEntityChanging(value);
					this.SendPropertyChanging("ReportingEntity");
					this._ReportingEntity = value;
					this.SendPropertyChanged("ReportingEntity");
					this.OnReportingEntityChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityId", DbType="INT NULL", UpdateCheck=UpdateCheck.Never)]
		public global::System.Nullable<int> EntityId
		{
			get
			{
				return this._EntityId;
			}
			set
			{
				if ((this._EntityId != value))
				{
					this.OnEntityIdChanging(value);
					this.SendPropertyChanging("EntityId");
					this._EntityId = value;
					this.SendPropertyChanged("EntityId");
					this.OnEntityIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityName", DbType="VARCHAR NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnEntityNameChanging(value);
					this.SendPropertyChanging("EntityName");
					this._EntityName = value;
					this.SendPropertyChanged("EntityName");
					this.OnEntityNameChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetForecastDocument_BudgetForecastDataSeries", Storage="_BudgetForecastDocument", ThisKey="BudgetForecastDocumentId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public BudgetForecastDocument BudgetForecastDocument
		{
			get
			{
				return this._BudgetForecastDocument.Entity;
			}
			set
			{
				BudgetForecastDocument previousValue = this._BudgetForecastDocument.Entity;
				if (((previousValue != value) 
							|| (this._BudgetForecastDocument.HasLoadedOrAssignedValue == false)))
				{
					this.OnBudgetForecastDocumentChanging(value);
					this.SendPropertyChanging("BudgetForecastDocument");
					if ((previousValue != null))
					{
						this._BudgetForecastDocument.Entity = null;
						previousValue.BudgetForecastDataSeries.Remove(this);
					}
					this._BudgetForecastDocument.Entity = value;
					if ((value != null))
					{
						this._BudgetForecastDocumentId = value.Id;
						value.BudgetForecastDataSeries.Add(this);
					}
					else
					{
						this._BudgetForecastDocumentId = default(int);
					}
					this.SendPropertyChanged("BudgetForecastDocument");
					this.OnBudgetForecastDocumentChanged();
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="BudgetForecastDataSeries_BudgetForecastDataInterval", Storage="_BudgetForecastDataIntervals", ThisKey="Id", OtherKey="BudgetForecastDataSeriesId", DeleteRule="CASCADE")]
		public EntitySet<BudgetForecastDataInterval> BudgetForecastDataIntervals
		{
			get
			{
				return this._BudgetForecastDataIntervals;
			}
			set
			{
				this._BudgetForecastDataIntervals.Assign(value);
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
		
		private void attach_BudgetForecastDataIntervals(BudgetForecastDataInterval entity)
		{
			this.SendPropertyChanging("BudgetForecastDataIntervals");
			entity.BudgetForecastDataSeries = this;
		}
		
		private void detach_BudgetForecastDataIntervals(BudgetForecastDataInterval entity)
		{
			this.SendPropertyChanging("BudgetForecastDataIntervals");
			entity.BudgetForecastDataSeries = null;
		}
	}
	
	/// <summary>
	/// Provides access for tables on BudgetForecastDataStorage.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="BudgetForecastDataStorage")]
	public partial class BudgetForecastDataStorage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private int _Id;
		
		private int _BudgetForecastDataIntervalId;
		
		private int _ReportCategoryTitleCategory;
		
		private int _ReportCategoryId;
		
		private string _ReportCategoryName;
		
		private decimal _Budget;
		
		private EntityRef<BudgetForecastDataInterval> _BudgetForecastDataInterval;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnBudgetForecastDataIntervalIdChanging(int value);
		partial void OnBudgetForecastDataIntervalIdChanged();
		partial void OnReportCategoryTitleCategoryChanging(int value);
		partial void OnReportCategoryTitleCategoryChanged();
		partial void OnReportCategoryIdChanging(int value);
		partial void OnReportCategoryIdChanged();
		partial void OnReportCategoryNameChanging(string value);
		partial void OnReportCategoryNameChanged();
		partial void OnBudgetChanging(decimal value);
		partial void OnBudgetChanged();
		partial void OnBudgetForecastDataIntervalChanging(BudgetForecastDataInterval value);
		partial void OnBudgetForecastDataIntervalChanged();
		#endregion

		public BudgetForecastDataStorage()
		{
			this._BudgetForecastDataInterval = default(EntityRef<BudgetForecastDataInterval>);
			OnCreated();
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
					this.OnIdChanging(value);
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_BudgetForecastDataIntervalId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int BudgetForecastDataIntervalId
		{
			get
			{
				return this._BudgetForecastDataIntervalId;
			}
			set
			{
				if ((this._BudgetForecastDataIntervalId != value))
				{
					if (this._BudgetForecastDataInterval.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnBudgetForecastDataIntervalIdChanging(value);
					this.SendPropertyChanging("BudgetForecastDataIntervalId");
					this._BudgetForecastDataIntervalId = value;
					this.SendPropertyChanged("BudgetForecastDataIntervalId");
					this.OnBudgetForecastDataIntervalIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportCategoryTitleCategory", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ReportCategoryTitleCategory
		{
			get
			{
				return this._ReportCategoryTitleCategory;
			}
			set
			{
				if ((this._ReportCategoryTitleCategory != value))
				{
					this.OnReportCategoryTitleCategoryChanging(value);
					this.SendPropertyChanging("ReportCategoryTitleCategory");
					this._ReportCategoryTitleCategory = value;
					this.SendPropertyChanged("ReportCategoryTitleCategory");
					this.OnReportCategoryTitleCategoryChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportCategoryId", CanBeNull=false, DbType="Int", UpdateCheck=UpdateCheck.Never)]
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
					this.OnReportCategoryIdChanging(value);
					this.SendPropertyChanging("ReportCategoryId");
					this._ReportCategoryId = value;
					this.SendPropertyChanged("ReportCategoryId");
					this.OnReportCategoryIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ReportCategoryName", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string ReportCategoryName
		{
			get
			{
				return this._ReportCategoryName;
			}
			set
			{
				if ((this._ReportCategoryName != value))
				{
					this.OnReportCategoryNameChanging(value);
					this.SendPropertyChanging("ReportCategoryName");
					this._ReportCategoryName = value;
					this.SendPropertyChanged("ReportCategoryName");
					this.OnReportCategoryNameChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Budget", CanBeNull=false, DbType="NUMERIC", UpdateCheck=UpdateCheck.Never)]
		public decimal Budget
		{
			get
			{
				return this._Budget;
			}
			set
			{
				if ((this._Budget != value))
				{
					this.OnBudgetChanging(value);
					this.SendPropertyChanging("Budget");
					this._Budget = value;
					this.SendPropertyChanged("Budget");
					this.OnBudgetChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataInterval_ComputedDataStorage1", Storage="_BudgetForecastDataInterval", ThisKey="BudgetForecastDataIntervalId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public BudgetForecastDataInterval BudgetForecastDataInterval
		{
			get
			{
				return this._BudgetForecastDataInterval.Entity;
			}
			set
			{
				BudgetForecastDataInterval previousValue = this._BudgetForecastDataInterval.Entity;
				if (((previousValue != value) 
							|| (this._BudgetForecastDataInterval.HasLoadedOrAssignedValue == false)))
				{
					this.OnBudgetForecastDataIntervalChanging(value);
					this.SendPropertyChanging("BudgetForecastDataInterval");
					if ((previousValue != null))
					{
						this._BudgetForecastDataInterval.Entity = null;
						previousValue.BudgetForecastDataStorages.Remove(this);
					}
					this._BudgetForecastDataInterval.Entity = value;
					if ((value != null))
					{
						this._BudgetForecastDataIntervalId = value.Id;
						value.BudgetForecastDataStorages.Add(this);
					}
					else
					{
						this._BudgetForecastDataIntervalId = default(int);
					}
					this.SendPropertyChanged("BudgetForecastDataInterval");
					this.OnBudgetForecastDataIntervalChanged();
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
	}
}
#pragma warning restore 1591
