/*
 * Maps each row of the JournalLedgerUsage table, named with a quoted main schema prefix, to an
 * object tied to one JournalLedgerSplit through JournalLedgerSplitId. The object carries a date,
 * an amount, details text, several integer fields and optional created and modified dates. Scalar
 * setters ignore equal values and otherwise run the changing hook, PropertyChanging, the field
 * write, PropertyChanged and the changed hook. The JournalLedgerSplitId setter throws once the
 * split reference is loaded or assigned. The JournalLedgerSplit setter copies the split's Id into
 * that key and moves this usage between the old and new split's JournalLedgerUsages collections.
 */
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System;

namespace DataAccessDB
{
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".JournalLedgerUsage")]
	public partial class JournalLedgerUsage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One empty-name args object shared by every instance and handed out by the parameterless
		/// SendPropertyChanging.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _JournalLedgerSplitId;
		
		private System.DateTime _Date;
		
		/// <summary>
		/// The decimal is held in a non-null NUMERIC column.
		/// </summary>
		private decimal _Amount;

		private string _Details;

        private int _TransactionTypeId;

        private int _TransactionNumber;

        private int _JournalLedgerSplitNumber;

        private int _JournalLedgerSplitCrossReference;

        /// <summary>
        /// Kept as a plain int, so the setter accepts any integer value.
        /// </summary>
        private int _Deleted;

        /// <summary>
        /// Nullable with no initial value, so a new instance holds null until it is set or read
        /// from a row.
        /// </summary>
        private System.Nullable<System.DateTime> _CreatedDate;

        private System.Nullable<System.DateTime> _ModifiedDate;
		
		/// <summary>
		/// The split named by JournalLedgerSplitId. As a default struct it reports no loaded or
		/// assigned value, which leaves the key setter free to change.
		/// </summary>
		private Devart.Data.Linq.EntityRef<JournalLedgerSplit> _JournalLedgerSplit;
		
		/// <summary>
		/// Only the split reference is reset here.
		/// </summary>
		public JournalLedgerUsage()
		{
			this._JournalLedgerSplit = default(Devart.Data.Linq.EntityRef<JournalLedgerSplit>);
		}
		
		/// <summary>
		/// Primary key that AutoSync.OnInsert refreshes from the database after an insert. It is
		/// not flagged IsDbGenerated.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true)]
        [global::Devart.Data.Linq.Mapping.CustomGeneratorAttribute(ClassName="", Parameters=new object[] { })]
        public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// Equal values return early, so no hooks or events run for a no-op assignment.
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalLedgerSplitId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int JournalLedgerSplitId
		{
			get
			{
				return this._JournalLedgerSplitId;
			}
			set
			{
				if ((this._JournalLedgerSplitId != value))
				{
					this.OnJournalLedgerSplitIdChanging(value);
					// Once a JournalLedgerSplit is loaded or assigned, the key may change only
					// through the JournalLedgerSplit property, keeping the key and the entity on
					// the same row. The changing hook has already run when this throws.
					if (this._JournalLedgerSplit.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// Listeners hear of the change while the old key is still in the field.
					this.SendPropertyChanging("JournalLedgerSplitId");
					this._JournalLedgerSplitId = value;
					this.SendPropertyChanged("JournalLedgerSplitId");
					this.OnJournalLedgerSplitIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Non-null date; any difference in the DateTime value, time included, counts as a change.
		/// </summary>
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
				// Decimal equality compares numeric value, so changing 1.0m to 1.00m is treated as
				// equal and raises no events.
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
		
		/// <summary>
		/// Optional text column; a null Details is allowed by the mapping.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Details", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
					this.OnDetailsChanging(value);
					this.SendPropertyChanging("Details");
					this._Details = value;
					this.SendPropertyChanged("Details");
					this.OnDetailsChanged();
				}
			}
		}

		/// <summary>
		/// Stored as a non-null integer; the setter does no range check.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionTypeId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnTransactionTypeIdChanging(value);
					this.SendPropertyChanging("TransactionTypeId");
					this._TransactionTypeId = value;
					this.SendPropertyChanged("TransactionTypeId");
					this.OnTransactionTypeIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionNumber", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnTransactionNumberChanging(value);
					this.SendPropertyChanging("TransactionNumber");
					this._TransactionNumber = value;
					this.SendPropertyChanged("TransactionNumber");
					this.OnTransactionNumberChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalLedgerSplitNumber", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int JournalLedgerSplitNumber
		{
			get
			{
				return this._JournalLedgerSplitNumber;
			}
			set
			{
				if ((this._JournalLedgerSplitNumber != value))
				{
					this.OnJournalLedgerSplitNumberChanging(value);
					this.SendPropertyChanging("JournalLedgerSplitNumber");
					this._JournalLedgerSplitNumber = value;
					this.SendPropertyChanged("JournalLedgerSplitNumber");
					this.OnJournalLedgerSplitNumberChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalLedgerSplitCrossReference", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int JournalLedgerSplitCrossReference
		{
			get
			{
				return this._JournalLedgerSplitCrossReference;
			}
			set
			{
				if ((this._JournalLedgerSplitCrossReference != value))
				{
					this.OnJournalLedgerSplitCrossReferenceChanging(value);
					this.SendPropertyChanging("JournalLedgerSplitCrossReference");
					this._JournalLedgerSplitCrossReference = value;
					this.SendPropertyChanged("JournalLedgerSplitCrossReference");
					this.OnJournalLedgerSplitCrossReferenceChanged();
				}
			}
		}
		
		/// <summary>
		/// Any integer is stored as given; the setter only checks for a change.
		/// </summary>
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
				// A lifted comparison counts null to a date, or a date to null, as a change, and
				// null to null as none.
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

		/// <summary>
		/// Links JournalLedgerSplitId to JournalLedgerSplit.Id. With DeleteOnNull, setting this
		/// reference to null marks the usage for deletion on submit.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="JournalLedgerSplit_JournalLedgerUsage", Storage="_JournalLedgerSplit", ThisKey="JournalLedgerSplitId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public JournalLedgerSplit JournalLedgerSplit
		{
			get
			{
				return this._JournalLedgerSplit.Entity;
			}
			set
			{
				JournalLedgerSplit previousValue = this._JournalLedgerSplit.Entity;
				// Proceeds on a different split, or when the reference was never loaded or
				// assigned, so a first assignment syncs the key even when it is equal.
				if (((previousValue != value) 
							|| (this._JournalLedgerSplit.HasLoadedOrAssignedValue == false)))
				{
					this.OnJournalLedgerSplitChanging(value);
					this.SendPropertyChanging("JournalLedgerSplit");
					if ((previousValue != null))
					{
						// The reference is nulled before leaving the old split's
						// JournalLedgerUsages. If that collection's removal handler sets this
						// property to null, the guard then sees no change and returns.
						this._JournalLedgerSplit.Entity = null;
						previousValue.JournalLedgerUsages.Remove(this);
					}
					this._JournalLedgerSplit.Entity = value;
					if ((value != null))
					{
						// A split with Id 15 makes JournalLedgerSplitId 15. Because Entity is
						// already set, an add handler that reassigns the same split finds no
						// change.
						this._JournalLedgerSplitId = value.Id;
						value.JournalLedgerUsages.Add(this);
					}
					else
					{
						// A null split resets the key to 0, written directly so no
						// JournalLedgerSplitId events are raised.
						this._JournalLedgerSplitId = default(int);
					}
					this.SendPropertyChanged("JournalLedgerSplit");
					this.OnJournalLedgerSplitChanged();
				}
			}
		}		
		
		#region Extensibility Method Definitions
		/// <summary>
		/// C# removes calls to partial hooks that have no body, so they add nothing unless another
		/// part of this class defines them.
		/// </summary>
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();		
		partial void OnJournalLedgerSplitIdChanging(int value);
		partial void OnJournalLedgerSplitIdChanged();		
		partial void OnDateChanging(System.DateTime value);
		partial void OnDateChanged();		
		partial void OnAmountChanging(decimal value);
		partial void OnAmountChanged();		
		partial void OnDetailsChanging(string value);
		partial void OnDetailsChanged();		
		partial void OnTransactionTypeIdChanging(int value);
		partial void OnTransactionTypeIdChanged();		
		partial void OnTransactionNumberChanging(int value);
		partial void OnTransactionNumberChanged();		
		partial void OnJournalLedgerSplitNumberChanging(int value);
		partial void OnJournalLedgerSplitNumberChanged();		
		partial void OnJournalLedgerSplitCrossReferenceChanging(int value);
		partial void OnJournalLedgerSplitCrossReferenceChanged();		
		partial void OnDeletedChanging(int value);
		partial void OnDeletedChanged();		
		partial void OnCreatedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnCreatedDateChanged();		
		partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnModifiedDateChanged();		
		partial void OnJournalLedgerSplitChanging(JournalLedgerSplit value);
		partial void OnJournalLedgerSplitChanged();		
		#endregion
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Sends the shared empty-name args, and only when a handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
            if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds fresh args with the property name for each call; nothing is allocated without a
		/// handler.
		/// </summary>
		protected virtual void SendPropertyChanging(string propertyName)
		{
            if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raised after the field write, so handlers see the new value.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
