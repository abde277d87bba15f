/*
 * Maps one row of the CreditorAnalysis table in the main schema to an object that Devart
 * LinqConnect can track, raising PropertyChanging before and PropertyChanged after each real
 * change. It belongs to one Client through ClientId. It is referenced by at most one
 * ManagementAccountsDocument through that document's CreditorAnalysisId, and it owns many
 * CreditorAnalysisDataStorage rows. The association setters keep both ends in step, so assigning
 * either end leaves the other end matching.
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

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".CreditorAnalysis")]
	public class CreditorAnalysis : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ClientId;
		
		private System.DateTime _DateTo;
		
		private int _Id;

		private EntityRef<Client> _Client;
		
		private EntityRef<ManagementAccountsDocument> _ManagementAccountsDocument;

		private EntitySet<CreditorAnalysisDataStorage> _CreditorAnalysisDataStorages;
		
		public CreditorAnalysis()
		{
			this._Client = default(EntityRef<Client>);
			this._ManagementAccountsDocument = default(EntityRef<ManagementAccountsDocument>);
			// The set calls attach_CreditorAnalysisDataStorages or
			// detach_CreditorAnalysisDataStorages for each child added or removed, which keeps the
			// child's DebtorAnalysis reference and key in step with the set.
			this._CreditorAnalysisDataStorages = new EntitySet<CreditorAnalysisDataStorage>(new Action<CreditorAnalysisDataStorage>(this.attach_CreditorAnalysisDataStorages), new Action<CreditorAnalysisDataStorage>(this.detach_CreditorAnalysisDataStorages));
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
					// Once the Client reference is loaded or assigned, the key may change only
					// through the Client property, so a direct change throws rather than letting
					// the key and the reference disagree.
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
		
		/// <summary>
		/// The database generates this value on insert, and it is read back afterwards. The
		/// ManagementAccountsDocument association keys on it, so changing it is refused once that
		/// reference is loaded or assigned.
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
					if (this._ManagementAccountsDocument.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("Id");
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_CreditorAnalysis", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				// The setter also runs when the value is unchanged but the reference was never
				// loaded or assigned, so assigning null to a fresh object still marks the
				// reference as assigned.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// The reference is cleared before removing from the old client's list, so
						// any callback that sets this property to null during Remove sees no
						// change and returns without recursing.
						this._Client.Entity = null;
						previousValue.CreditorAnalyses.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						// Example: assigning a client whose Id is 7 stores 7 in ClientId.
						// Assigning null stores 0, and with DeleteOnNull set the row is marked for
						// deletion.
						this._ClientId = value.Id;
						value.CreditorAnalyses.Add(this);
					}
					else
					{
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="CreditorAnalysis_ManagementAccountsDocument", Storage="_ManagementAccountsDocument", ThisKey="Id", OtherKey="CreditorAnalysisId", IsUnique=true, IsForeignKey=false, DeleteRule="NO ACTION")]
		public ManagementAccountsDocument ManagementAccountsDocument
		{
			get
			{
				return this._ManagementAccountsDocument.Entity;
			}
			set
			{
				ManagementAccountsDocument previousValue = this._ManagementAccountsDocument.Entity;
				// No key is copied here because the key lives on the document side. The one-to-one
				// link is kept by pointing the new document's CreditorAnalysis at this object and
				// setting the old document's to null.
				if (((previousValue != value) 
							|| (this._ManagementAccountsDocument.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ManagementAccountsDocument");
					if ((previousValue != null))
					{
						this._ManagementAccountsDocument.Entity = null;
						previousValue.CreditorAnalysis = null;
					}
					this._ManagementAccountsDocument.Entity = value;
					if ((value != null))
					{
						value.CreditorAnalysis = this;
					}
					this.SendPropertyChanged("ManagementAccountsDocument");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="CreditorAnalysis_CreditorAnalysisDataStorage", Storage="_CreditorAnalysisDataStorages", ThisKey="Id", OtherKey="CreditorAnalysisId", DeleteRule="CASCADE")]
		public EntitySet<CreditorAnalysisDataStorage> CreditorAnalysisDataStorages
		{
			get
			{
				return this._CreditorAnalysisDataStorages;
			}
			set
			{
				// Assign replaces the contents with the given sequence, and removals and additions
				// go through the detach and attach callbacks.
				this._CreditorAnalysisDataStorages.Assign(value);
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
		
		private void attach_CreditorAnalysisDataStorages(CreditorAnalysisDataStorage entity)
		{
			this.SendPropertyChanging("CreditorAnalysisDataStorages");
			// Pointing the child at this analysis copies this Id into the child's
			// CreditorAnalysisId. Detach sets the reference to null, which resets the child's key
			// to 0.
			entity.DebtorAnalysis = this;
		}
		
		private void detach_CreditorAnalysisDataStorages(CreditorAnalysisDataStorage entity)
		{
			this.SendPropertyChanging("CreditorAnalysisDataStorages");
			entity.DebtorAnalysis = null;
		}
	}
}
#pragma warning restore 1591
