/*
 * Maps each row of the ClientConsolidation table to an object that links two Client rows through
 * the integer keys ConsolidatedClientId and ClientId. Every mapped setter does nothing on an equal
 * value. Otherwise it calls a partial changing hook, raises PropertyChanging, writes the field,
 * raises PropertyChanged, then calls the changed hook. The key setters throw once the matching
 * Client reference is loaded or assigned, and the two reference setters copy the Client's Id into
 * the key. The ConsoldatedCompanyClient setter also adds this row to, or removes it from, that
 * client's ClientConsolidationMembers collection, while the MemberClientOfConsolidation setter
 * changes only this side.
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
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="ClientConsolidation")]
	public partial class ClientConsolidation : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One instance with an empty property name, shared by all objects of this class. The
		/// parameterless SendPropertyChanging passes it so no new args object is allocated on each
		/// call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _ConsolidatedClientId;
		
		private int _ClientId;
		
		private bool _Flagged;
		
		/// <summary>
		/// Holds the Client named by ConsolidatedClientId. As a default struct,
		/// HasLoadedOrAssignedValue stays false until a Client is loaded into it or assigned to it.
		/// </summary>
		private Devart.Data.Linq.EntityRef<Client> _ConsoldatedCompanyClient;
		
		private Devart.Data.Linq.EntityRef<Client> _MemberClientOfConsolidation;
		
		/// <summary>
		/// Both references start empty, so ConsolidatedClientId and ClientId can still be set
		/// directly until a Client is attached.
		/// </summary>
		public ClientConsolidation()
		{
			this._ConsoldatedCompanyClient = default(Devart.Data.Linq.EntityRef<Client>);
			this._MemberClientOfConsolidation = default(Devart.Data.Linq.EntityRef<Client>);
		}
		
		/// <summary>
		/// The database assigns Id on insert, and AutoSync.OnInsert copies that value back into _Id
		/// afterwards. IsPrimaryKey makes it the value the row is identified by.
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
				// An equal value returns at once, so reassigning the current Id raises no events
				// and runs no hooks.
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
		/// UpdateCheck.Never leaves this column out of the optimistic concurrency comparison when
		/// the row is updated.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ConsolidatedClientId", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ConsolidatedClientId
		{
			get
			{
				return this._ConsolidatedClientId;
			}
			set
			{
				if ((this._ConsolidatedClientId != value))
				{
					this.OnConsolidatedClientIdChanging(value);
					// Once ConsoldatedCompanyClient holds a loaded or assigned Client, the key can
					// change only through that reference, so the key and the entity cannot name
					// different rows. The changing hook has already run when this throws.
					if (this._ConsoldatedCompanyClient.HasLoadedOrAssignedValue)
					{
						throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// PropertyChanging is raised before the field is overwritten, so a listener
					// such as a change tracker can still read the old value.
					this.SendPropertyChanging("ConsolidatedClientId");
					this._ConsolidatedClientId = value;
					this.SendPropertyChanged("ConsolidatedClientId");
					this.OnConsolidatedClientIdChanged();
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
					if (this._MemberClientOfConsolidation.HasLoadedOrAssignedValue)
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Flagged", CanBeNull=false, DbType="INT", UpdateCheck=UpdateCheck.Never)]
		public bool Flagged
		{
			get
			{
				return this._Flagged;
			}
			set
			{
				if ((this._Flagged != value))
				{
					this.OnFlaggedChanging(value);
					this.SendPropertyChanging("Flagged");
					this._Flagged = value;
					this.SendPropertyChanged("Flagged");
					this.OnFlaggedChanged();
				}
			}
		}
		
		/// <summary>
		/// Links ConsolidatedClientId to Client.Id. With DeleteOnNull, setting this reference to
		/// null marks the row for deletion when changes are submitted.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ClientConsolidation", Storage="_ConsoldatedCompanyClient", ThisKey="ConsolidatedClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client ConsoldatedCompanyClient
		{
			get
			{
				return this._ConsoldatedCompanyClient.Entity;
			}
			set
			{
				Client previousValue = this._ConsoldatedCompanyClient.Entity;
				// Proceeds when the Client differs, or when the reference was never loaded or
				// assigned. This lets assigning null to a fresh reference still mark it assigned
				// and reset the key.
				if (((previousValue != value) 
							|| (this._ConsoldatedCompanyClient.HasLoadedOrAssignedValue == false)))
				{
					this.OnConsoldatedCompanyClientChanging(value);
					this.SendPropertyChanging("ConsoldatedCompanyClient");
					if ((previousValue != null))
					{
						// The reference is cleared before the row leaves the old client's
						// collection. If that collection's removal handler sets this property to
						// null, the guard above then sees null equal to null on an assigned
						// reference and returns instead of recursing.
						this._ConsoldatedCompanyClient.Entity = null;
						previousValue.ClientConsolidationMembers.Remove(this);
					}
					this._ConsoldatedCompanyClient.Entity = value;
					if ((value != null))
					{
						// Assigning a Client whose Id is 42 makes ConsolidatedClientId 42. Because
						// Entity is already set, an add handler that assigns this same Client back
						// finds no change.
						this._ConsolidatedClientId = value.Id;
						value.ClientConsolidationMembers.Add(this);
					}
					else
					{
						// A null Client resets the key to 0. The field is written directly, so no
						// ConsolidatedClientId events are raised.
						this._ConsolidatedClientId = default(int);
					}
					this.SendPropertyChanged("ConsoldatedCompanyClient");
					this.OnConsoldatedCompanyClientChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ClientConsolidation_Associated", Storage="_MemberClientOfConsolidation", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client MemberClientOfConsolidation
		{
			get
			{
				return this._MemberClientOfConsolidation.Entity;
			}
			set
			{
				Client previousValue = this._MemberClientOfConsolidation.Entity;
				if (((previousValue != value) 
							|| (this._MemberClientOfConsolidation.HasLoadedOrAssignedValue == false)))
				{
					this.OnMemberClientOfConsolidationChanging(value);
					this.SendPropertyChanging("MemberClientOfConsolidation");
					// Same flow as ConsoldatedCompanyClient, but no Client collection is touched;
					// only this object's reference and ClientId change.
					if ((previousValue != null))
					{
						this._MemberClientOfConsolidation.Entity = null;
					}
					this._MemberClientOfConsolidation.Entity = value;
					if ((value != null))
					{
						this._ClientId = value.Id;
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("MemberClientOfConsolidation");
					this.OnMemberClientOfConsolidationChanged();
				}
			}
		}		
		
		#region Extensibility Method Definitions
		/// <summary>
		/// C# removes calls to partial methods that have no implementation, so each hook costs
		/// nothing unless another part of this partial class supplies a body.
		/// </summary>
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();		
		partial void OnConsolidatedClientIdChanging(int value);
		partial void OnConsolidatedClientIdChanged();		
		partial void OnClientIdChanging(int value);
		partial void OnClientIdChanged();		
		partial void OnFlaggedChanging(bool value);
		partial void OnFlaggedChanged();		
		partial void OnConsoldatedCompanyClientChanging(Client value);
		partial void OnConsoldatedCompanyClientChanged();		
		partial void OnMemberClientOfConsolidationChanging(Client value);
		partial void OnMemberClientOfConsolidationChanged();		
		#endregion
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Passes the shared empty-name args; nothing is raised when no handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
            if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds a new args object carrying the property name for each call, and only when a
		/// handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging(string propertyName)
		{
            if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raised only after the field has been written, so handlers read the new value.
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
