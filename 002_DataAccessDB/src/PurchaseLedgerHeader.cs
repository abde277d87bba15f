/*
 * Maps one row of the PurchaseLedgerHeader table in the quoted "main" schema. A row holds the
 * header's date, transaction type and number, gross, net and tax amounts, invoice references, due
 * date, paid and deleted flags and audit dates, along with its owning PurchaseClient and its
 * PurchaseLedgerSplit children. Each scalar property raises PropertyChanging and PropertyChanged
 * only when its value really changes, which is how the data context learns of edits. The
 * PurchaseClient setter keeps PurchaseClientId and the client's PurchaseLedgerHeaders collection
 * consistent. The split collection's callbacks keep each split's back-reference pointing at this
 * header.
 */
#pragma warning disable 1591

namespace DataAccessDB
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".PurchaseLedgerHeader")]
	public class PurchaseLedgerHeader : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args instance for the parameterless SendPropertyChanging, so that overload
		/// allocates nothing per call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _PurchaseClientId;
		
		private System.DateTime _Date;
		
		private int _TransactionTypeId;
		
		private int _TransactionNumber;
		
		private decimal _GrossAmount;
		
		private decimal _NetAmount;
		
		private decimal _TaxAmount;
		
		private string _Details;
		
		private string _InvoiceReference;
		
		private int _InvoiceReferenceNumeric;
		
		private System.Nullable<System.DateTime> _DueDate;
		
		private int _PaidFlag;
		
		private int _HeaderNumber;
		
		private int _ImportId;
		
		private int _Deleted;
		
		private System.Nullable<System.DateTime> _CreatedDate;
		
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		/// <summary>
		/// Starts with no client loaded or assigned; while that stays so, PurchaseClientId may be
		/// set directly.
		/// </summary>
		private EntityRef<PurchaseClient> _PurchaseClient;
		
		private EntitySet<PurchaseLedgerSplit> _PurchaseLedgerSplits;
		
		public PurchaseLedgerHeader()
		{
			this._PurchaseClient = default(EntityRef<PurchaseClient>);
			// Each split added to this set, one at a time or through Assign, gets its
			// PurchaseLedgerHeader set to this header by attach_PurchaseLedgerSplits; removal
			// clears it through detach_PurchaseLedgerSplits.
			this._PurchaseLedgerSplits = new EntitySet<PurchaseLedgerSplit>(new Action<PurchaseLedgerSplit>(this.attach_PurchaseLedgerSplits), new Action<PurchaseLedgerSplit>(this.detach_PurchaseLedgerSplits));
		}
		
		/// <summary>
		/// This key is not flagged as database-generated; a CustomGenerator attribute is attached
		/// instead, and AutoSync.OnInsert copies the stored value back into _Id after an insert is
		/// submitted.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", IsPrimaryKey=true, CanBeNull=false)]
		[global::Devart.Data.Linq.Mapping.CustomGeneratorAttribute(ClassName="", Parameters=new object[0])]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// An equal value returns early, so assigning the same value again raises no events
				// and marks nothing as changed; every setter in this class follows the same rule.
				if ((this._Id != value))
				{
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps this column out of the optimistic-concurrency comparison on
		/// update, and every non-key column in this class is mapped the same way.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseClientId", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
					// After a client has been assigned to PurchaseClient, changing this key
					// directly throws ForeignKeyReferenceAlreadyHasValueException. Example: with
					// client 3 assigned, setting PurchaseClientId to 5 throws, but assigning the
					// client whose Id is 5 to PurchaseClient works and updates the key itself.
					if (this._PurchaseClient.HasLoadedOrAssignedValue)
					{
						throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("PurchaseClientId");
					this._PurchaseClientId = value;
					this.SendPropertyChanged("PurchaseClientId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionTypeId", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
					this.SendPropertyChanging("TransactionTypeId");
					this._TransactionTypeId = value;
					this.SendPropertyChanged("TransactionTypeId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionNumber", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		/// GrossAmount, NetAmount and TaxAmount are set independently; nothing in this class
		/// derives one from the others or compares net plus tax with gross.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_GrossAmount", DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NetAmount", DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TaxAmount", DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		
		/// <summary>
		/// The mapping leaves this VARCHAR column nullable (no CanBeNull=false), so Details may be
		/// null; the same holds for InvoiceReference.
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
					this.SendPropertyChanging("Details");
					this._Details = value;
					this.SendPropertyChanged("Details");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceReference", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
		
		/// <summary>
		/// This is a separate required integer column; setting InvoiceReference does not change it,
		/// so the two agree only as far as the code that sets both makes them.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceReferenceNumeric", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
		public int InvoiceReferenceNumeric
		{
			get
			{
				return this._InvoiceReferenceNumeric;
			}
			set
			{
				if ((this._InvoiceReferenceNumeric != value))
				{
					this.SendPropertyChanging("InvoiceReferenceNumeric");
					this._InvoiceReferenceNumeric = value;
					this.SendPropertyChanged("InvoiceReferenceNumeric");
				}
			}
		}
		
		/// <summary>
		/// The setter's != on a nullable DateTime treats two nulls as equal, so setting null over
		/// null raises no events; CreatedDate and ModifiedDate behave the same way.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DueDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> DueDate
		{
			get
			{
				return this._DueDate;
			}
			set
			{
				if ((this._DueDate != value))
				{
					this.SendPropertyChanging("DueDate");
					this._DueDate = value;
					this.SendPropertyChanged("DueDate");
				}
			}
		}
		
		/// <summary>
		/// PaidFlag, like Deleted, is a plain integer; the class puts no range on it and stores any
		/// int as given.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PaidFlag", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_HeaderNumber", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
		public int HeaderNumber
		{
			get
			{
				return this._HeaderNumber;
			}
			set
			{
				if ((this._HeaderNumber != value))
				{
					this.SendPropertyChanging("HeaderNumber");
					this._HeaderNumber = value;
					this.SendPropertyChanged("HeaderNumber");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportId", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
		public int ImportId
		{
			get
			{
				return this._ImportId;
			}
			set
			{
				if ((this._ImportId != value))
				{
					this.SendPropertyChanging("ImportId");
					this._ImportId = value;
					this.SendPropertyChanged("ImportId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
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
		/// Nothing in this class fills CreatedDate or ModifiedDate; they hold whatever was loaded
		/// or assigned.
		/// </summary>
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
		
		/// <summary>
		/// DeleteOnNull means that setting this reference to null marks the header for deletion
		/// when changes are submitted, instead of leaving it with key 0.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="PurchaseClient_PurchaseLedgerHeader", Storage="_PurchaseClient", ThisKey="PurchaseClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public PurchaseClient PurchaseClient
		{
			get
			{
				return this._PurchaseClient.Entity;
			}
			set
			{
				PurchaseClient previousValue = this._PurchaseClient.Entity;
				// The second condition lets an assignment run while the reference is still unset,
				// even when it equals the current Entity, so the key and the client's collection
				// are set on that first assignment.
				if (((previousValue != value) 
							|| (this._PurchaseClient.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("PurchaseClient");
					if ((previousValue != null))
					{
						// Entity is nulled before the old client's collection drops this header,
						// so a callback that writes null back into this setter sees no change and
						// returns instead of recursing.
						this._PurchaseClient.Entity = null;
						previousValue.PurchaseLedgerHeaders.Remove(this);
					}
					this._PurchaseClient.Entity = value;
					if ((value != null))
					{
						// Example: assigning the client with Id 12 writes 12 straight into the key
						// field, bypassing the PurchaseClientId setter and its exception, and then
						// adds this header to that client's PurchaseLedgerHeaders.
						this._PurchaseClientId = value.Id;
						value.PurchaseLedgerHeaders.Add(this);
					}
					else
					{
						// A null client resets the key to 0.
						this._PurchaseClientId = default(int);
					}
					this.SendPropertyChanged("PurchaseClient");
				}
			}
		}
		
		/// <summary>
		/// The association links this header's Id to each split's PurchaseLedgerHeaderId and
		/// declares a CASCADE delete rule for it.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="PurchaseLedgerHeader_PurchaseLedgerSplit", Storage="_PurchaseLedgerSplits", ThisKey="Id", OtherKey="PurchaseLedgerHeaderId", DeleteRule="CASCADE")]
		public EntitySet<PurchaseLedgerSplit> PurchaseLedgerSplits
		{
			get
			{
				return this._PurchaseLedgerSplits;
			}
			set
			{
				// Assign replaces the set's contents; splits dropped and added pass through detach
				// and attach, so their back-references follow.
				this._PurchaseLedgerSplits.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
            // The local copy guards against the last subscriber detaching between the null test
            // and the call.
            global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
            global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				// A fresh args object per call carries the name of the property that is about to
				// change.
				handler(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void attach_PurchaseLedgerSplits(PurchaseLedgerSplit entity)
		{
			this.SendPropertyChanging("PurchaseLedgerSplits");
			// Sets the split's side of the link, so both ends name the same header.
			entity.PurchaseLedgerHeader = this;
		}
		
		private void detach_PurchaseLedgerSplits(PurchaseLedgerSplit entity)
		{
			this.SendPropertyChanging("PurchaseLedgerSplits");
			// On removal the split's back-reference is set to null, so it no longer names this
			// header.
			entity.PurchaseLedgerHeader = null;
		}
	}
}
#pragma warning restore 1591
