/*
 * Maps two SQLite tables, "main".SalesLedgerSplit and "main".SalesLedgerUsage, to entity classes
 * for the Devart LINQ mapping library, so queries and saves go through plain objects. Each scalar
 * property writes its backing field only when the new value differs, and raises PropertyChanging
 * before the write and PropertyChanged after it, which gives a data context the hooks it needs to
 * track edits. A split points to a header and a transaction type and owns a set of usages; a usage
 * points back to its split and to a transaction type. Association setters keep both sides in step:
 * the foreign-key field, the reference and the other side's collection. A raw foreign-key id
 * cannot be changed once the matching reference has been loaded or assigned.
 */
using System.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Linq;
namespace DataAccessDB
{
	/// <summary>
	/// Entity for one row of the split table; the mapping attributes drive how rows are read and
	/// written, and the class holds no logic beyond change notification and keeping its links
	/// consistent.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".SalesLedgerSplit")]
	public class SalesLedgerSplit : INotifyPropertyChanging, INotifyPropertyChanged
	{

		/// <summary>
		/// One instance shared by every object of this class, passed by the parameterless
		/// SendPropertyChanging so that call allocates nothing.
		/// </summary>
		private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

		private int _Id;

		private int _SalesLedgerHeaderId;

		private System.DateTime _Date;

		private int _TransactionTypeId;

		private int _TransactionNumber;

		private string _NominalCode;

		private string _Details;

		private decimal _GrossAmount;

		private decimal _NetAmount;

		private decimal _TaxAmount;

		private string _InvoiceReference;

		private int _PaidFlag;

		private int _SalesLedgerHeaderNumber;

		private int _Deleted;

		private System.Nullable<System.DateTime> _CreatedDate;

		private System.Nullable<System.DateTime> _ModifiedDate;

		private int _SplitNumber;

		/// <summary>
		/// Lazily filled link to the parent header; the struct default holds no entity until one is
		/// loaded or assigned, and SalesLedgerHeaderId is the column that actually stores the link.
		/// </summary>
		private EntityRef<SalesLedgerHeader> _SalesLedgerHeader;

		private EntityRef<TransactionType> _TransactionType;

		/// <summary>
		/// Child usages whose SalesLedgerSplitId matches this row's Id; adding to or removing from
		/// the set runs attach_SalesLedgerUsages or detach_SalesLedgerUsages.
		/// </summary>
		private EntitySet<SalesLedgerUsage> _SalesLedgerUsages;

		public SalesLedgerSplit()
		{
			this._SalesLedgerHeader = default(EntityRef<SalesLedgerHeader>);
			this._TransactionType = default(EntityRef<TransactionType>);
			// The set is built with the attach and detach callbacks so that any Add or Remove,
			// from any caller, also updates the usage's back reference.
			this._SalesLedgerUsages = new EntitySet<SalesLedgerUsage>(new Action<SalesLedgerUsage>(this.attach_SalesLedgerUsages), new Action<SalesLedgerUsage>(this.detach_SalesLedgerUsages));
		}
		/// <summary>
		/// Primary key; AutoSync.OnInsert reads the value back from the database after an insert,
		/// so a new split's Id is known once it has been saved.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, IsPrimaryKey=true, DbType="INTEGER NOT NULL", CanBeNull=false), CustomGeneratorAttribute(ClassName="", Parameters=new object[] { })]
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
		/// UpdateCheck.Never keeps this column out of the concurrency check on update, as for every
		/// column below it; only Id uses the default setting.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLedgerHeaderId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int SalesLedgerHeaderId
		{
			get
			{
				return this._SalesLedgerHeaderId;
			}
			set
			{
				if ((this._SalesLedgerHeaderId != value))
				{
					// Once the header reference has been loaded or assigned, the id may only
					// change by setting SalesLedgerHeader, which keeps the number and the object
					// from disagreeing; setting the same id again is skipped by the check above
					// and does not throw.
					if (this._SalesLedgerHeader.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("SalesLedgerHeaderId");
					this._SalesLedgerHeaderId = value;
					this.SendPropertyChanged("SalesLedgerHeaderId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("Date");
					this._Date = value;
					this.SendPropertyChanged("Date");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionTypeId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int TransactionTypeId
		{
			get
			{
				return this._TransactionTypeId;
			}
			set
			{
				if ((this._TransactionTypeId != value))
				{
					if (this._TransactionType.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("TransactionTypeId");
					this._TransactionTypeId = value;
					this.SendPropertyChanged("TransactionTypeId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionNumber", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int TransactionNumber
		{
			get
			{
				return this._TransactionNumber;
			}
			set
			{
				if ((this._TransactionNumber != value))
				{
					this.SendPropertyChanging("TransactionNumber");
					this._TransactionNumber = value;
					this.SendPropertyChanged("TransactionNumber");
				}
			}
		}

		/// <summary>
		/// Strings compare by value with !=, so assigning an equal string held in a different
		/// instance raises no events.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", DbType="VARCHAR", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Details", DbType="VARCHAR", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string Details
		{
			get
			{
				return this._Details;
			}
			set
			{
				if ((this._Details != value))
				{
					this.SendPropertyChanging("Details");
					this._Details = value;
					this.SendPropertyChanged("Details");
				}
			}
		}

		/// <summary>
		/// Decimal equality ignores scale: with 1.0 stored, setting 1.00 compares equal, raises
		/// nothing and leaves 1.0 in the field.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_GrossAmount", DbType="NUMERIC NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal GrossAmount
		{
			get
			{
				return this._GrossAmount;
			}
			set
			{
				if ((this._GrossAmount != value))
				{
					this.SendPropertyChanging("GrossAmount");
					this._GrossAmount = value;
					this.SendPropertyChanged("GrossAmount");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NetAmount", DbType="NUMERIC NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal NetAmount
		{
			get
			{
				return this._NetAmount;
			}
			set
			{
				if ((this._NetAmount != value))
				{
					this.SendPropertyChanging("NetAmount");
					this._NetAmount = value;
					this.SendPropertyChanged("NetAmount");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TaxAmount", DbType="NUMERIC NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public decimal TaxAmount
		{
			get
			{
				return this._TaxAmount;
			}
			set
			{
				if ((this._TaxAmount != value))
				{
					this.SendPropertyChanging("TaxAmount");
					this._TaxAmount = value;
					this.SendPropertyChanged("TaxAmount");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceReference", DbType="VARCHAR", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string InvoiceReference
		{
			get
			{
				return this._InvoiceReference;
			}
			set
			{
				if ((this._InvoiceReference != value))
				{
					this.SendPropertyChanging("InvoiceReference");
					this._InvoiceReference = value;
					this.SendPropertyChanged("InvoiceReference");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PaidFlag", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int PaidFlag
		{
			get
			{
				return this._PaidFlag;
			}
			set
			{
				if ((this._PaidFlag != value))
				{
					this.SendPropertyChanging("PaidFlag");
					this._PaidFlag = value;
					this.SendPropertyChanged("PaidFlag");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLedgerHeaderNumber", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int SalesLedgerHeaderNumber
		{
			get
			{
				return this._SalesLedgerHeaderNumber;
			}
			set
			{
				if ((this._SalesLedgerHeaderNumber != value))
				{
					this.SendPropertyChanging("SalesLedgerHeaderNumber");
					this._SalesLedgerHeaderNumber = value;
					this.SendPropertyChanged("SalesLedgerHeaderNumber");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("Deleted");
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
				}
			}
		}

		/// <summary>
		/// Nullable comparison treats null and null as equal, so clearing an empty date raises
		/// nothing, while null against any date counts as a change.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SplitNumber", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int SplitNumber
		{
			get
			{
				return this._SplitNumber;
			}
			set
			{
				if ((this._SplitNumber != value))
				{
					this.SendPropertyChanging("SplitNumber");
					this._SplitNumber = value;
					this.SendPropertyChanged("SplitNumber");
				}
			}
		}

		/// <summary>
		/// Many-to-one link to the header; ThisKey and OtherKey pair SalesLedgerHeaderId with the
		/// header's Id, and the setter keeps that id and the header's SalesLedgerSplits in step.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="SalesLedgerHeader_SalesLedgerSplit", Storage="_SalesLedgerHeader", ThisKey="SalesLedgerHeaderId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public SalesLedgerHeader SalesLedgerHeader
		{
			get
			{
				return this._SalesLedgerHeader.Entity;
			}
			set
			{
				SalesLedgerHeader previousValue = this._SalesLedgerHeader.Entity;
				// The second test lets a first assignment of null through on a reference that was
				// never loaded, so it is marked as assigned even though the value has not changed.
				if (((previousValue != value) 
							|| (this._SalesLedgerHeader.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("SalesLedgerHeader");
					if ((previousValue != null))
					{
						// The reference is cleared before Remove so a re-entrant call from the
						// header's side finds previous and new value both null and stops at the
						// guard instead of recursing.
						this._SalesLedgerHeader.Entity = null;
						previousValue.SalesLedgerSplits.Remove(this);
					}
					// Set before Add for the same reason: when Add calls back into this setter
					// with this same header, previousValue already equals value and nothing runs
					// twice.
					this._SalesLedgerHeader.Entity = value;
					if ((value != null))
					{
						// The foreign key is copied from the header's current Id; writing the
						// field directly bypasses the exception in SalesLedgerHeaderId, which
						// would fire here because the reference is now assigned.
						this._SalesLedgerHeaderId = value.Id;
						value.SalesLedgerSplits.Add(this);
					}
					else
					{
						// Detaching sets the key to 0 rather than leaving the old header's id
						// behind.
						this._SalesLedgerHeaderId = default(int);
					}
					this.SendPropertyChanged("SalesLedgerHeader");
				}
			}
		}

		/// <summary>
		/// Same pattern as the header link, pairing TransactionTypeId with the type's Id and
		/// keeping the type's SalesLedgerSplits in step.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="TransactionType_SalesLedgerSplit", Storage="_TransactionType", ThisKey="TransactionTypeId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public TransactionType TransactionType
		{
			get
			{
				return this._TransactionType.Entity;
			}
			set
			{
				TransactionType previousValue = this._TransactionType.Entity;
				if (((previousValue != value) 
							|| (this._TransactionType.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("TransactionType");
					if ((previousValue != null))
					{
						this._TransactionType.Entity = null;
						previousValue.SalesLedgerSplits.Remove(this);
					}
					this._TransactionType.Entity = value;
					if ((value != null))
					{
						this._TransactionTypeId = value.Id;
						value.SalesLedgerSplits.Add(this);
					}
					else
					{
						this._TransactionTypeId = default(int);
					}
					this.SendPropertyChanged("TransactionType");
				}
			}
		}

		/// <summary>
		/// One-to-many side of the split and usage link, keyed by this row's Id against
		/// SalesLedgerUsage.SalesLedgerSplitId.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="SalesLedgerSplit_SalesLedgerUsage", Storage="_SalesLedgerUsages", ThisKey="Id", OtherKey="SalesLedgerSplitId", DeleteRule="CASCADE")]
		public EntitySet<SalesLedgerUsage> SalesLedgerUsages
		{
			get
			{
				return this._SalesLedgerUsages;
			}
			set
			{
				// Assign replaces the set's contents with the given items instead of swapping the
				// set object, so the attach and detach callbacks stay wired and run for each item
				// moved in or out.
				this._SalesLedgerUsages.Assign(value);
			}
		}

		/// <summary>
		/// Raised before a property changes, giving a listener the chance to record the old value.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// No subscriber means nothing is raised; this overload sends the shared arguments instead
		/// of a property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Builds fresh arguments with the given name on each call; every property setter,
		/// association setter and collection callback in this class routes through here.
		/// </summary>
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Called only after the field has been written, so a handler reading the property sees the
		/// new value.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Runs when a usage is added to SalesLedgerUsages; assigning the usage's SalesLedgerSplit
		/// copies this split's Id into its foreign key, and that setter's own Add is then a no-op
		/// through its equality guard.
		/// </summary>
		private void attach_SalesLedgerUsages(SalesLedgerUsage entity)
		{
			this.SendPropertyChanging("SalesLedgerUsages");
			entity.SalesLedgerSplit = this;
		}

		/// <summary>
		/// Runs on removal and nulls the usage's reference, which also sets its SalesLedgerSplitId
		/// to 0.
		/// </summary>
		private void detach_SalesLedgerUsages(SalesLedgerUsage entity)
		{
			this.SendPropertyChanging("SalesLedgerUsages");
			entity.SalesLedgerSplit = null;
		}
	}

	/// <summary>
	/// Entity for one row of the usage table, linked many-to-one to a split and to a transaction
	/// type, with the same notification scheme as the split class.
	/// </summary>
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".SalesLedgerUsage")]
	public class SalesLedgerUsage : INotifyPropertyChanging, INotifyPropertyChanged
	{

		/// <summary>
		/// Shared arguments for the parameterless SendPropertyChanging in this class, separate from
		/// the split class's own instance.
		/// </summary>
		private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

		private int _Id;

		private int _SalesLedgerSplitId;

		private System.DateTime _Date;

		private decimal _Amount;

		private string _Details;

		private int _TransactionTypeId;

		private int _TransactionNumber;

		private int _SalesLedgerSplitNumber;

		private int _SalesLedgerSplitCrossReference;

		private int _Deleted;

		private System.Nullable<System.DateTime> _CreatedDate;

		private System.Nullable<System.DateTime> _ModifiedDate;

		/// <summary>
		/// Holds the parent split; SalesLedgerSplitId is the stored column and the two are kept in
		/// step by the setters below.
		/// </summary>
		private EntityRef<SalesLedgerSplit> _SalesLedgerSplit;

		private EntityRef<TransactionType> _TransactionType;

		/// <summary>
		/// Only the two references need initializing; this class owns no child collection.
		/// </summary>
		public SalesLedgerUsage()
		{
			this._SalesLedgerSplit = default(EntityRef<SalesLedgerSplit>);
			this._TransactionType = default(EntityRef<TransactionType>);
		}
		/// <summary>
		/// Primary key read back after insert through AutoSync.OnInsert, as on the split.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, IsPrimaryKey = true, DbType = "INTEGER NOT NULL", CanBeNull = false), CustomGeneratorAttribute(ClassName = "", Parameters = new object[] { })]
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
		/// The split id can be set directly only while no split object has been loaded or assigned;
		/// afterwards it must change through SalesLedgerSplit.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLedgerSplitId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int SalesLedgerSplitId
		{
			get
			{
				return this._SalesLedgerSplitId;
			}
			set
			{
				if ((this._SalesLedgerSplitId != value))
				{
					// Throws only when the value actually differs; writing the current id is
					// filtered out by the check above.
					if (this._SalesLedgerSplit.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("SalesLedgerSplitId");
					this._SalesLedgerSplitId = value;
					this.SendPropertyChanged("SalesLedgerSplitId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="DATETIME NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("Date");
					this._Date = value;
					this.SendPropertyChanged("Date");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", DbType="NUMERIC NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("Amount");
					this._Amount = value;
					this.SendPropertyChanged("Amount");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Details", DbType="VARCHAR", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public string Details
		{
			get
			{
				return this._Details;
			}
			set
			{
				if ((this._Details != value))
				{
					this.SendPropertyChanging("Details");
					this._Details = value;
					this.SendPropertyChanged("Details");
				}
			}
		}

		/// <summary>
		/// Same guard as SalesLedgerSplitId, tied to the TransactionType reference instead.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionTypeId", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int TransactionTypeId
		{
			get
			{
				return this._TransactionTypeId;
			}
			set
			{
				if ((this._TransactionTypeId != value))
				{
					if (this._TransactionType.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("TransactionTypeId");
					this._TransactionTypeId = value;
					this.SendPropertyChanged("TransactionTypeId");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionNumber", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int TransactionNumber
		{
			get
			{
				return this._TransactionNumber;
			}
			set
			{
				if ((this._TransactionNumber != value))
				{
					this.SendPropertyChanging("TransactionNumber");
					this._TransactionNumber = value;
					this.SendPropertyChanged("TransactionNumber");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLedgerSplitNumber", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int SalesLedgerSplitNumber
		{
			get
			{
				return this._SalesLedgerSplitNumber;
			}
			set
			{
				if ((this._SalesLedgerSplitNumber != value))
				{
					this.SendPropertyChanging("SalesLedgerSplitNumber");
					this._SalesLedgerSplitNumber = value;
					this.SendPropertyChanged("SalesLedgerSplitNumber");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLedgerSplitCrossReference", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
		public int SalesLedgerSplitCrossReference
		{
			get
			{
				return this._SalesLedgerSplitCrossReference;
			}
			set
			{
				if ((this._SalesLedgerSplitCrossReference != value))
				{
					this.SendPropertyChanging("SalesLedgerSplitCrossReference");
					this._SalesLedgerSplitCrossReference = value;
					this.SendPropertyChanged("SalesLedgerSplitCrossReference");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", DbType="INTEGER NOT NULL", CanBeNull=false, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("Deleted");
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging("CreatedDate");
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
				}
			}
		}

		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", CanBeNull=true, UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

		/// <summary>
		/// Back reference matching the split's SalesLedgerUsages; its setter moves the usage
		/// between splits' sets and rewrites SalesLedgerSplitId.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="SalesLedgerSplit_SalesLedgerUsage", Storage="_SalesLedgerSplit", ThisKey="SalesLedgerSplitId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public SalesLedgerSplit SalesLedgerSplit
		{
			get
			{
				return this._SalesLedgerSplit.Entity;
			}
			set
			{
				// Example: moving a usage from split A to split B clears the reference, removes it
				// from A's set (A's detach callback re-enters here and stops at the guard),
				// assigns B, copies B's Id into the key and adds it to B's set (B's attach
				// callback re-enters and stops).
				SalesLedgerSplit previousValue = this._SalesLedgerSplit.Entity;
				if (((previousValue != value) 
							|| (this._SalesLedgerSplit.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("SalesLedgerSplit");
					if ((previousValue != null))
					{
						// Clearing first is what lets the detach callback's call to this setter
						// with null see nothing to do.
						this._SalesLedgerSplit.Entity = null;
						previousValue.SalesLedgerUsages.Remove(this);
					}
					this._SalesLedgerSplit.Entity = value;
					if ((value != null))
					{
						// If B has not been saved yet, this copies whatever Id B holds now; the
						// key follows B's Id only at the time of assignment.
						this._SalesLedgerSplitId = value.Id;
						value.SalesLedgerUsages.Add(this);
					}
					else
					{
						// With no split, the key falls back to 0.
						this._SalesLedgerSplitId = default(int);
					}
					this.SendPropertyChanged("SalesLedgerSplit");
				}
			}
		}

		/// <summary>
		/// Link to the transaction type, keeping TransactionTypeId and the type's SalesLedgerUsages
		/// in step with the same ordering as the split link.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="TransactionType_SalesLedgerUsage", Storage="_TransactionType", ThisKey="TransactionTypeId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public TransactionType TransactionType
		{
			get
			{
				return this._TransactionType.Entity;
			}
			set
			{
				TransactionType previousValue = this._TransactionType.Entity;
				if (((previousValue != value) 
							|| (this._TransactionType.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("TransactionType");
					if ((previousValue != null))
					{
						this._TransactionType.Entity = null;
						previousValue.SalesLedgerUsages.Remove(this);
					}
					this._TransactionType.Entity = value;
					if ((value != null))
					{
						this._TransactionTypeId = value.Id;
						value.SalesLedgerUsages.Add(this);
					}
					else
					{
						this._TransactionTypeId = default(int);
					}
					this.SendPropertyChanged("TransactionType");
				}
			}
		}

		/// <summary>
		/// Raised before each property write; setters skip it when the value is unchanged.
		/// </summary>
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
		/// Raises a named changing event for any subscriber; with none attached, the call does
		/// nothing.
		/// </summary>
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Raises the named changed event after the write; the association setters send their own
		/// property name here, not the foreign-key name.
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
