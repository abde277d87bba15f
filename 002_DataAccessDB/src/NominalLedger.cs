/*
 * Maps one row of the NominalLedger table for Devart LinqConnect: a ledger entry with a code, a
 * name, an account type and optional created and modified dates, owned by one Client. The owner is
 * held both as ClientId and as an EntityRef. The Client setter keeps that key and the client's
 * NominalLedgers collection in step, and ClientId refuses direct writes once the reference is
 * loaded or assigned. Each setter skips equal values and otherwise raises PropertyChanging before
 * writing the field and PropertyChanged after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq.Expressions;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB
{
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".NominalLedger")]
	public class NominalLedger : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared arguments with an empty property name for the parameterless SendPropertyChanging,
		/// so that call allocates nothing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;

		private string _NominalCode;

		private string _Name;

		private int _AccountType;

		private int _ClientId;

		private System.Nullable<System.DateTime> _CreatedDate;

		private System.Nullable<System.DateTime> _ModifiedDate;
		
		private EntityRef<Client> _Client;
				
		public NominalLedger()
		{
			this._Client = default(EntityRef<Client>);
		}
		
		/// <summary>
		/// The database generates Id, and AutoSync.OnInsert reads it back after the insert; a new
		/// object holds 0 until then.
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
		/// NominalCode may be null, and string != compares text, so assigning an equal string
		/// raises no events.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
		
		/// <summary>
		/// The mapping declares Name non-null; the setter itself accepts any value and passes it
		/// on.
		/// </summary>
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
					this.SendPropertyChanging("Name");
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountType", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int AccountType
		{
			get
			{
				return this._AccountType;
			}
			set
			{
				if ((this._AccountType != value))
				{
					this.SendPropertyChanging("AccountType");
					this._AccountType = value;
					this.SendPropertyChanged("AccountType");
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
					// Once Client is loaded or assigned, the key may only change through the
					// Client setter, which keeps ClientId and Client pointing at the same row.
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> CreatedDate
		{
			get
			{
				return this._CreatedDate;
			}
			set
			{
				// Nullable comparison: null against null counts as equal and raises nothing, while
				// null to a date or a date to null counts as a change.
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
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_NominalLedger", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				// Runs on a real change, or on the first assignment while nothing is loaded, so
				// even assigning null the first time resets the key.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// The reference is cleared before the old client's NominalLedgers is told,
						// so any call back into this setter during Remove sees previousValue
						// already null.
						this._Client.Entity = null;
						previousValue.NominalLedgers.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						// Example: assigning a Client with Id 7 sets _ClientId to 7 through the
						// field, because the ClientId setter would throw here, and adds this
						// ledger to that client's NominalLedgers.
						this._ClientId = value.Id;
						value.NominalLedgers.Add(this);
					}
					else
					{
						// With no Client the key becomes 0, and DeleteOnNull=true marks this
						// ledger for deletion on submit.
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Signals a change to the object as a whole, with no property name.
		/// </summary>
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
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
