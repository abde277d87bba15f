/*
 * Maps one row of the ManagementAccountsDocument table for Devart LinqConnect and links it to one
 * Client, one ComputedData, one DebtorAnalysis and one CreditorAnalysis. Each link is held twice,
 * as an integer key column and as an EntityRef holding the object. The setters keep the two in
 * step: assigning an object copies its Id into the key, and writing a key directly is refused once
 * the matching reference has been loaded or assigned. Every effective change raises
 * PropertyChanging before the write and PropertyChanged after it, so listeners see the old value
 * first.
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
	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ManagementAccountsDocument")]
	public class ManagementAccountsDocument : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared arguments with an empty property name, used by the parameterless
		/// SendPropertyChanging overload so that call allocates nothing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ClientId;

		private int _ComputedDataId;

		private System.DateTime _Created;

		private int _DebtorAnalysisId;

		private int _Id;

		private int _CreditorAnalysisId;
		
		/// <summary>
		/// Holds the Client object for ClientId; while HasLoadedOrAssignedValue is false, ClientId
		/// may still be written directly.
		/// </summary>
		private EntityRef<Client> _Client;

		private EntityRef<ComputedData> _ComputedData;

		private EntityRef<DebtorAnalysis> _DebtorAnalysis;

		private EntityRef<CreditorAnalysis> _CreditorAnalysis;
				
		public ManagementAccountsDocument()
		{
			// Resetting each EntityRef to its default leaves all four references neither loaded
			// nor assigned, which is the state the key setters need in order to accept direct
			// writes.
			this._Client = default(EntityRef<Client>);

			this._ComputedData = default(EntityRef<ComputedData>);

			this._DebtorAnalysis = default(EntityRef<DebtorAnalysis>);

			this._CreditorAnalysis = default(EntityRef<CreditorAnalysis>);
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps this column out of the optimistic-concurrency comparison when
		/// the row is updated; the other non-key columns are mapped the same way.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ClientId
		{
			get
			{
				return this._ClientId;
			}
			set
			{
				// Writing the key it already holds does nothing and raises no events.
				if ((this._ClientId != value))
				{
					// Once Client is loaded or assigned, the key must change through the Client
					// setter; otherwise ClientId could name one row while Client held another.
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
					// Same guard as ClientId, tied to the ComputedData reference.
					if (this._ComputedData.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("ComputedDataId");
					this._ComputedDataId = value;
					this.SendPropertyChanged("ComputedDataId");
				}
			}
		}
		
		/// <summary>
		/// Non-nullable, so a document never given a time keeps default(DateTime), which is
		/// DateTime.MinValue.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime Created
		{
			get
			{
				return this._Created;
			}
			set
			{
				if ((this._Created != value))
				{
					this.SendPropertyChanging("Created");
					this._Created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DebtorAnalysisId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int DebtorAnalysisId
		{
			get
			{
				return this._DebtorAnalysisId;
			}
			set
			{
				if ((this._DebtorAnalysisId != value))
				{
					if (this._DebtorAnalysis.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("DebtorAnalysisId");
					this._DebtorAnalysisId = value;
					this.SendPropertyChanged("DebtorAnalysisId");
				}
			}
		}
		
		/// <summary>
		/// The database generates Id, and AutoSync.OnInsert copies it back into this property after
		/// the insert; a new object holds 0 until then.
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
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditorAnalysisId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int CreditorAnalysisId
		{
			get
			{
				return this._CreditorAnalysisId;
			}
			set
			{
				if ((this._CreditorAnalysisId != value))
				{
					if (this._CreditorAnalysis.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging("CreditorAnalysisId");
					this._CreditorAnalysisId = value;
					this.SendPropertyChanged("CreditorAnalysisId");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull=true means that setting Client to null marks this document for deletion on
		/// submit, instead of leaving a row without an owner.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Client_ManagementAccountsDocument", Storage="_Client", ThisKey="ClientId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public Client Client
		{
			get
			{
				return this._Client.Entity;
			}
			set
			{
				Client previousValue = this._Client.Entity;
				// The block also runs when the value is unchanged but nothing has been loaded or
				// assigned yet, so a first assignment, even of null, is recorded and the key is
				// reset.
				if (((previousValue != value) 
							|| (this._Client.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("Client");
					if ((previousValue != null))
					{
						// The reference is cleared before the old client's collection is told, so
						// any call back into this setter during Remove finds previousValue already
						// null.
						this._Client.Entity = null;
						previousValue.ManagementAccountsDocuments.Remove(this);
					}
					this._Client.Entity = value;
					if ((value != null))
					{
						// The key is written to the field rather than through ClientId, whose
						// setter would throw now that the reference is assigned. Example: moving
						// from a Client with Id 5 to one with Id 9 removes this from the first
						// client's ManagementAccountsDocuments, sets _ClientId to 9 and adds this
						// to the second client's collection.
						this._ClientId = value.Id;
						value.ManagementAccountsDocuments.Add(this);
					}
					else
					{
						// With no Client the key falls back to 0.
						this._ClientId = default(int);
					}
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDatum_ManagementAccountsDocument", Storage="_ComputedData", ThisKey="ComputedDataId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public ComputedData ComputedData
		{
			get
			{
				return this._ComputedData.Entity;
			}
			set
			{
				ComputedData previousValue = this._ComputedData.Entity;
				if (((previousValue != value) 
							|| (this._ComputedData.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("ComputedData");
					if ((previousValue != null))
					{
						this._ComputedData.Entity = null;
						// Here the other side points back through a single reference rather than a
						// collection, so the old partner's back-reference is set to null instead
						// of being removed from a list.
						previousValue.ManagementAccountsDocuments = null;
					}
					this._ComputedData.Entity = value;
					if ((value != null))
					{
						this._ComputedDataId = value.Id;
						// Points the new ComputedData back at this document after _ComputedDataId
						// has taken its Id.
						value.ManagementAccountsDocuments = this;
					}
					else
					{
						this._ComputedDataId = default(int);
					}
					this.SendPropertyChanged("ComputedData");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="DebtorAnalysis_ManagementAccountsDocument", Storage="_DebtorAnalysis", ThisKey="DebtorAnalysisId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public DebtorAnalysis DebtorAnalysis
		{
			get
			{
				return this._DebtorAnalysis.Entity;
			}
			set
			{
				DebtorAnalysis previousValue = this._DebtorAnalysis.Entity;
				if (((previousValue != value) 
							|| (this._DebtorAnalysis.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("DebtorAnalysis");
					if ((previousValue != null))
					{
						this._DebtorAnalysis.Entity = null;
						// As with ComputedData, the DebtorAnalysis back-reference is a single
						// value that is cleared on the old partner and pointed at this document on
						// the new one.
						previousValue.ManagementAccountsDocuments = null;
					}
					this._DebtorAnalysis.Entity = value;
					if ((value != null))
					{
						this._DebtorAnalysisId = value.Id;
						value.ManagementAccountsDocuments = this;
					}
					else
					{
						this._DebtorAnalysisId = default(int);
					}
					this.SendPropertyChanged("DebtorAnalysis");
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="CreditorAnalysis_ManagementAccountsDocument", Storage="_CreditorAnalysis", ThisKey="CreditorAnalysisId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
		public CreditorAnalysis CreditorAnalysis
		{
			get
			{
				return this._CreditorAnalysis.Entity;
			}
			set
			{
				CreditorAnalysis previousValue = this._CreditorAnalysis.Entity;
				if (((previousValue != value) 
							|| (this._CreditorAnalysis.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging("CreditorAnalysis");
					if ((previousValue != null))
					{
						this._CreditorAnalysis.Entity = null;
						// On the CreditorAnalysis side the back-reference is named
						// ManagementAccountsDocument, in the singular.
						previousValue.ManagementAccountsDocument = null;
					}
					this._CreditorAnalysis.Entity = value;
					if ((value != null))
					{
						this._CreditorAnalysisId = value.Id;
						value.ManagementAccountsDocument = this;
					}
					else
					{
						this._CreditorAnalysisId = default(int);
					}
					this.SendPropertyChanged("CreditorAnalysis");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanging with no property name, using the shared arguments.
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
			// An event with no subscribers is null, and invoking it would throw, so handlers are
			// checked first.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			// Called only after the field has been written, so handlers read the new value.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
