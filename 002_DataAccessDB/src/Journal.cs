/*
 * Maps each row of the Journal table to an object with a reference string, dates, a description
 * and a posted flag. It points at one Client and one FinancialYear through integer keys and owns a
 * collection of JournalItem rows. Scalar setters skip equal values and otherwise run the changing
 * hook, PropertyChanging, the field write, PropertyChanged and the changed hook, in that order.
 * Key setters throw once their reference is loaded or assigned. The Client and FinancialYear
 * setters copy the entity's Id into the key and move this journal between the old and new owner's
 * Journals collections. JournalItems calls attach_JournalItems or detach_JournalItems on each add
 * or remove, which sets the item's Journal to this journal or to null, so both ends stay
 * consistent.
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
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="Journal")]
	public partial class Journal : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One empty-name args instance shared by all Journal objects and used only by the
		/// parameterless SendPropertyChanging.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _Reference;
		
		private int _ClientId;
		
		private int _FinancialYearId;

		private System.DateTime _JournalDate;

        private string _Description;

        /// <summary>
        /// A new Journal starts with the local clock time of its construction. When a row is read,
        /// the mapped column value is written into this field and replaces it.
        /// </summary>
        private System.DateTime _CreatedDate = System.DateTime.Now;
		
		/// <summary>
		/// Null means no modification time is held. In the setter, a lifted comparison treats null
		/// against null as equal and null against any date as a change.
		/// </summary>
		private System.Nullable<System.DateTime> _ModifiedDate;
		
		/// <summary>
		/// Posted and PostedDate are separate columns, and neither setter changes the other.
		/// </summary>
		private bool _Posted;
		
		private System.Nullable<System.DateTime> _PostedDate;
		
		/// <summary>
		/// Starts as a default struct, so ClientId can be set directly until a Client is loaded or
		/// assigned.
		/// </summary>
		private Devart.Data.Linq.EntityRef<Client> _Client;

		private Devart.Data.Linq.EntityRef<FinancialYear> _FinancialYear;
		
		/// <summary>
		/// Set once in the constructor with its attach and detach callbacks; the JournalItems
		/// setter fills this same instance instead of replacing it.
		/// </summary>
		private Devart.Data.Linq.EntitySet<JournalItem> _JournalItems;
		
		public Journal()
		{
			this._Client = default(Devart.Data.Linq.EntityRef<Client>);
			this._FinancialYear = default(Devart.Data.Linq.EntityRef<FinancialYear>);
			// Wiring the callbacks here means every JournalItem added to or removed from
			// JournalItems has its Journal property set to this journal or cleared.
			this._JournalItems = new Devart.Data.Linq.EntitySet<JournalItem>(new Action<JournalItem>(this.attach_JournalItems), new Action<JournalItem>(this.detach_JournalItems));
			// Runs after the references and the collection exist, so an implementation can already
			// use them.
			OnCreated();
		}
		
		/// <summary>
		/// The database assigns Id on insert, and AutoSync.OnInsert reads it back into _Id.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INT NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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
		
		/// <summary>
		/// The mapping declares the column non-null. String != compares contents, so assigning an
		/// equal string held in a different instance raises nothing.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Reference", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string Reference
		{
			get
			{
				return this._Reference;
			}
			set
			{
				if ((this._Reference != value))
				{
					this.OnReferenceChanging(value);
					this.SendPropertyChanging("Reference");
					this._Reference = value;
					this.SendPropertyChanged("Reference");
					this.OnReferenceChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientId", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					this.OnClientIdChanging(value);
					// After a Client is loaded or assigned, ClientId can change only through the
					// Client property. Setting the key directly would let it disagree with the
					// referenced entity.
					if (this._Client.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ClientId");
					this._ClientId = value;
					this.SendPropertyChanged("ClientId");
					this.OnClientIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_FinancialYearId", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int FinancialYearId
		{
			get
			{
				return this._FinancialYearId;
			}
			set
			{
				if ((this._FinancialYearId != value))
				{
					this.OnFinancialYearIdChanging(value);
					// The same rule applies for FinancialYear: once that reference holds a value,
					// the key follows only the FinancialYear setter.
					if (this._FinancialYear.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("FinancialYearId");
					this._FinancialYearId = value;
					this.SendPropertyChanged("FinancialYearId");
					this.OnFinancialYearIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Non-null date column; the setter compares the full DateTime value, including time of
		/// day.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalDate", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime JournalDate
		{
			get
			{
				return this._JournalDate;
			}
			set
			{
				if ((this._JournalDate != value))
				{
					this.OnJournalDateChanging(value);
					this.SendPropertyChanging("JournalDate");
					this._JournalDate = value;
					this.SendPropertyChanged("JournalDate");
					this.OnJournalDateChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
		
		/// <summary>
		/// The column is mapped non-null and carries the construction-time default above.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", CanBeNull=false, DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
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
		/// Stored as a non-null bit column.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Posted", CanBeNull=false, DbType="BIT NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool Posted
		{
			get
			{
				return this._Posted;
			}
			set
			{
				if ((this._Posted != value))
				{
					this.OnPostedChanging(value);
					this.SendPropertyChanging("Posted");
					this._Posted = value;
					this.SendPropertyChanged("Posted");
					this.OnPostedChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PostedDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> PostedDate
		{
			get
			{
				return this._PostedDate;
			}
			set
			{
				if ((this._PostedDate != value))
				{
					this.OnPostedDateChanging(value);
					this.SendPropertyChanging("PostedDate");
					this._PostedDate = value;
					this.SendPropertyChanged("PostedDate");
					this.OnPostedDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Links ClientId to Client.Id. With DeleteOnNull, clearing this reference marks the
		/// journal for deletion on submit.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_Journal", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				// Proceeds on a different Client, or when the reference was never loaded or
				// assigned, so the first assignment always syncs the key even if it matches.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.OnClientChanging(value);
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// The reference is nulled before leaving the old client's Journals. If
						// that collection's removal handler sets Client to null, the guard then
						// finds no change and stops.
						this._Client.Entity = null;
						previousValue.Journals.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						// A Client with Id 7 makes ClientId 7 and puts this journal in that
						// client's Journals. Entity is set before the add, so a handler assigning
						// the same Client back does nothing.
						this._ClientId = value.Id;
						value.Journals.Add(this);
					}
					else
					{
						// A null Client leaves ClientId at 0, written straight to the field
						// without ClientId events.
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
					this.OnClientChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="FinancialYear_Journal", Storage="_FinancialYear", ThisKey="FinancialYearId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public FinancialYear FinancialYear
		{
			get
			{
				return this._FinancialYear.Entity;
			}
			set
			{
				FinancialYear previousValue = this._FinancialYear.Entity;
				// Same pattern as Client: the guard, clearing before removal, and copying the key
				// before adding to the new year's Journals.
				if (((previousValue != value) 
							|| (this._FinancialYear.HasLoadedOrAssignedValue == false)))
				{
					this.OnFinancialYearChanging(value);
					this.SendPropertyChanging("FinancialYear");
					if ((previousValue != null))
					{
						this._FinancialYear.Entity = null;
						previousValue.Journals.Remove(this);
					}
					this._FinancialYear.Entity = value;
					if ((value != null))
					{
						// A FinancialYear with Id 3 makes FinancialYearId 3, and this journal
						// joins that year's Journals.
						this._FinancialYearId = value.Id;
						value.Journals.Add(this);
					}
					else
					{
						this._FinancialYearId = default(int);
					}
					this.SendPropertyChanged("FinancialYear");
					this.OnFinancialYearChanged();
				}
			}
		}
		
		/// <summary>
		/// One-to-many from this Id to JournalItem.JournalId, with CASCADE recorded as the delete
		/// rule.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Journal_JournalItem", Storage="_JournalItems", ThisKey="Id", OtherKey="JournalId", DeleteRule="CASCADE")]
		public Devart.Data.Linq.EntitySet<JournalItem> JournalItems
		{
			get
			{
				return this._JournalItems;
			}
			set
			{
				// Assign replaces the contents with the given items. Each removed item passes
				// through detach_JournalItems and each added one through attach_JournalItems,
				// while the same EntitySet object stays in place.
				this._JournalItems.Assign(value);
			}
		}		
		
		#region Extensibility Method Definitions
		/// <summary>
		/// Partial hooks; calls to any that have no body in another part of this class are removed
		/// by the C# compiler.
		/// </summary>
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();		
		partial void OnReferenceChanging(string value);
		partial void OnReferenceChanged();		
		partial void OnClientIdChanging(int value);
		partial void OnClientIdChanged();		
		partial void OnFinancialYearIdChanging(int value);
		partial void OnFinancialYearIdChanged();		
		partial void OnJournalDateChanging(System.DateTime value);
		partial void OnJournalDateChanged();		
		partial void OnDescriptionChanging(string value);
		partial void OnDescriptionChanged();		
		partial void OnCreatedDateChanging(System.DateTime value);
		partial void OnCreatedDateChanged();		
		partial void OnModifiedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnModifiedDateChanged();		
		partial void OnPostedChanging(bool value);
		partial void OnPostedChanged();		
		partial void OnPostedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnPostedDateChanged();		
		partial void OnClientChanging(Client value);
		partial void OnClientChanged();		
		partial void OnFinancialYearChanging(FinancialYear value);
		partial void OnFinancialYearChanged();		
		#endregion
		
		/// <summary>
		/// Listeners are notified before a property's field is overwritten.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Sends the shared args with an empty property name; it does nothing without handlers.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
            if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Creates new args carrying the property name, only when a handler is attached.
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
		/// Called by the collection when an item is added. Only the changing notice for
		/// JournalItems is raised, then the item's Journal is pointed at this journal.
		/// </summary>
		private void attach_JournalItems(JournalItem entity)
		{
			this.SendPropertyChanging("JournalItems");
			entity.Journal = this;
		}
		
		/// <summary>
		/// Called when an item is removed. It raises the changing notice, then sets the item's
		/// Journal to null.
		/// </summary>
		private void detach_JournalItems(JournalItem entity)
		{
			this.SendPropertyChanging("JournalItems");
			entity.Journal = null;
		}
	}
}
