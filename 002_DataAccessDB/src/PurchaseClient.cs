/*
 * Maps one row of the PurchaseClient table in the main schema. The row belongs to one Client
 * through ClientId and to one Import through ImportId, and it owns many PurchaseLedgerHeader rows
 * that point back through their PurchaseClientId. Setters raise PropertyChanging and
 * PropertyChanged only when the value differs. Each reference setter writes the matching key and
 * updates the other entity's PurchaseClients set, while the ledger header set keeps each header's
 * PurchaseClient in step through the attach and detach callbacks.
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

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".PurchaseClient")]
	public class PurchaseClient : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _ClientId;
		
		private string _PurchaseClientSageId;
		
		private string _PurchaseClientName;
		
		private int _ImportId;
		
		private EntityRef<Client> _Client;
		
		private EntityRef<Import> _Import;

		/// <summary>
		/// Children keyed by this row's Id. The callbacks passed in the constructor run on every
		/// add and remove.
		/// </summary>
		private EntitySet<PurchaseLedgerHeader> _PurchaseLedgerHeaders;
		
		public PurchaseClient()
		{
			this._Client = default(EntityRef<Client>);
			this._Import = default(EntityRef<Import>);
			this._PurchaseLedgerHeaders = new EntitySet<PurchaseLedgerHeader>(new Action<PurchaseLedgerHeader>(this.attach_PurchaseLedgerHeaders), new Action<PurchaseLedgerHeader>(this.detach_PurchaseLedgerHeaders));
		}
		
		/// <summary>
		/// The database generates this value on insert, and it is read back into this object after
		/// the insert.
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
					// Direct key changes are refused once the Client reference is loaded or
					// assigned. Go through Client instead, so the key and the reference agree.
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseClientSageId", DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public string PurchaseClientSageId
		{
			get
			{
				return this._PurchaseClientSageId;
			}
			set
			{
				// Text compares by value, so assigning equal text raises no events.
				if ((this._PurchaseClientSageId != value))
				{
					this.SendPropertyChanging("PurchaseClientSageId");
					this._PurchaseClientSageId = value;
					this.SendPropertyChanged("PurchaseClientSageId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PurchaseClientName", DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					// Same guard as ClientId, tied to the Import reference.
					if (this._Import.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ImportId");
					this._ImportId = value;
					this.SendPropertyChanged("ImportId");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_PurchaseClient", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				// The setter also runs when the value is unchanged but never loaded or assigned,
				// so a first assignment of null still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// The reference is cleared before removing from the old client's
						// PurchaseClients, so a callback that sets this property to null during
						// Remove finds no change and returns.
						this._Client.Entity = null;
						previousValue.PurchaseClients.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						// Example: a client with Id 3 gives ClientId 3. Null gives 0, and
						// DeleteOnNull marks this row for deletion.
						this._ClientId = value.Id;
						value.PurchaseClients.Add(this);
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Import_PurchaseClient", Storage="_Import", ThisKey="ImportId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Import Import
		{
			get
			{
				return this._Import.Entity;
			}
			set
			{
				Import previousValue = this._Import.Entity;
				// Same steps as Client: clear the reference and remove from the old import's
				// PurchaseClients, then store the new value. Finally copy its Id into ImportId and
				// add to its set, or reset ImportId to 0 on null.
				if (((previousValue != value) 
							|| (this._Import.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Import");
					if ((previousValue != null))
					{
						this._Import.Entity = null;
						previousValue.PurchaseClients.Remove(this);
					}
					this._Import.Entity = value;
					if ((value != null))
					{
						this._ImportId = value.Id;
						value.PurchaseClients.Add(this);
					}
					else
					{
						this._ImportId = default(int);
					}
					this.SendPropertyChanged("Import");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="PurchaseClient_PurchaseLedgerHeader", Storage="_PurchaseLedgerHeaders", ThisKey="Id", OtherKey="PurchaseClientId", DeleteRule="CASCADE")]
		public EntitySet<PurchaseLedgerHeader> PurchaseLedgerHeaders
		{
			get
			{
				return this._PurchaseLedgerHeaders;
			}
			set
			{
				// Assign replaces the contents with the given sequence, running the detach and
				// attach callbacks for the entities that leave and join.
				this._PurchaseLedgerHeaders.Assign(value);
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
		
		private void attach_PurchaseLedgerHeaders(PurchaseLedgerHeader entity)
		{
			this.SendPropertyChanging("PurchaseLedgerHeaders");
			// Setting the header's PurchaseClient ties the header to this row. The detach callback
			// sets it to null, so the header no longer points here.
			entity.PurchaseClient = this;
		}
		
		private void detach_PurchaseLedgerHeaders(PurchaseLedgerHeader entity)
		{
			this.SendPropertyChanging("PurchaseLedgerHeaders");
			entity.PurchaseClient = null;
		}
	}
}
#pragma warning restore 1591
