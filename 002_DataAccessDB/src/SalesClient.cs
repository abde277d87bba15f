/*
 * Maps one row of the quoted main.SalesClient table onto an object that the Devart LINQ mapping
 * layer can load, track and save. Each scalar setter first ignores a value equal to the stored
 * one. Otherwise it calls the OnXChanging hook, raises PropertyChanging, stores the value, raises
 * PropertyChanged and calls OnXChanged. The Client and Import references share state with the
 * ClientId and ImportId columns: once a reference is loaded or assigned, its setter owns the id
 * and the id setter refuses changes. SalesLedgerHeaders holds the child headers, and its attach
 * and detach callbacks point each header's SalesClient back at this object.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using System.Data.Common;
namespace DataAccessDB
{
    [global::Devart.Data.Linq.Mapping.TableAttribute(Name = "\"main\".SalesClient")]
    public partial class SalesClient : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared arguments with an empty property name, used only by the parameterless
        /// SendPropertyChanging overload so that call allocates nothing; an empty name signals that
        /// any property of the object may change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _Id;
        
        private int _ClientId;
        
        private string _SalesClientSageId;
        
        private string _SalesClientName;
        
        private int _ImportId;
        
        /// <summary>
        /// A default EntityRef holds no entity and reports no loaded or assigned value until the
        /// Client setter runs or the mapping layer loads the parent.
        /// </summary>
        private EntityRef<Client> _Client;
        
        private EntityRef<Import> _Import;
        
        /// <summary>
        /// Child headers whose SalesClientId equals this Id; created in the constructor so that
        /// additions and removals run the attach and detach callbacks below.
        /// </summary>
        private EntitySet<SalesLedgerHeader> _SalesLedgerHeaders;

        public SalesClient()
        {
            this._Client = default(EntityRef<Client>);
            this._Import = default(EntityRef<Import>);
            // The set is built with both callbacks bound here, so every Add or Remove on
            // SalesLedgerHeaders updates the header's own SalesClient reference as well.
            this._SalesLedgerHeaders = new EntitySet<SalesLedgerHeader>(new Action<SalesLedgerHeader>(this.attach_SalesLedgerHeaders), new Action<SalesLedgerHeader>(this.detach_SalesLedgerHeaders));
        }


        /// <summary>
        /// IsDbGenerated leaves the key to the database, and AutoSync.OnInsert copies the stored
        /// key back into _Id after the insert, so a new object reads 0 until then.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "INTEGER NOT NULL", IsPrimaryKey = true, IsDbGenerated = true, CanBeNull = false)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Assigning the current value raises nothing; otherwise the hook runs before the
                // field changes, so an exception from OnIdChanging leaves _Id untouched.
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
        /// UpdateCheck.Never keeps this column out of the optimistic concurrency comparison when
        /// the row is updated; the other scalar columns use the same setting.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ClientId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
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
                    // Once Client is loaded or assigned, its setter keeps _ClientId equal to
                    // Client.Id, so changing the id here would let the two disagree; set Client
                    // instead, or set ClientId before the reference is touched.
                    if (this._Client.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnClientIdChanging(value);
                    this.SendPropertyChanging("ClientId");
                    this._ClientId = value;
                    this.SendPropertyChanged("ClientId");
                    this.OnClientIdChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_SalesClientSageId", DbType = "VARCHAR NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string SalesClientSageId
        {
            get
            {
                return this._SalesClientSageId;
            }
            set
            {
                // String != compares contents, so an equal string raises no events, while null and
                // an empty string count as different values.
                if ((this._SalesClientSageId != value))
                {
                    this.OnSalesClientSageIdChanging(value);
                    this.SendPropertyChanging("SalesClientSageId");
                    this._SalesClientSageId = value;
                    this.SendPropertyChanged("SalesClientSageId");
                    this.OnSalesClientSageIdChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_SalesClientName", DbType = "VARCHAR NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string SalesClientName
        {
            get
            {
                return this._SalesClientName;
            }
            set
            {
                if ((this._SalesClientName != value))
                {
                    this.OnSalesClientNameChanging(value);
                    this.SendPropertyChanging("SalesClientName");
                    this._SalesClientName = value;
                    this.SendPropertyChanged("SalesClientName");
                    this.OnSalesClientNameChanged();
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ImportId", DbType = "INTEGER NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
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
                    if (this._Import.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnImportIdChanging(value);
                    this.SendPropertyChanging("ImportId");
                    this._ImportId = value;
                    this.SendPropertyChanged("ImportId");
                    this.OnImportIdChanged();
                }
            }
        }
        
        /// <summary>
        /// DeleteOnNull asks the mapping layer to delete this row when Client is set to null;
        /// ThisKey ClientId is matched against the parent's Id.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "Client_SalesClient", Storage = "_Client", ThisKey = "ClientId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public Client Client
        {
            get
            {
                return this._Client.Entity;
            }
            set
            {
                Client previousValue = this._Client.Entity;
                // The HasLoadedOrAssignedValue test lets an assignment run even when value equals
                // the current entity if the reference was never loaded or assigned: setting Client
                // to null on a new object still marks the reference assigned and sets _ClientId to
                // 0.
                if (((previousValue != value) 
                            || (this._Client.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("Client");
                    if ((previousValue != null))
                    {
                        // The reference is cleared before leaving the old parent's collection, so
                        // any callback that sets Client back to null meets null against null on an
                        // assigned reference and returns without recursing.
                        this._Client.Entity = null;
                        previousValue.SalesClients.Remove(this);
                    }
                    this._Client.Entity = value;
                    if ((value != null))
                    {
                        // Writes the backing field rather than ClientId, whose setter would now
                        // throw; this also skips the ClientId hooks and notifications. Example:
                        // assigning a Client with Id 12 makes ClientId read 12.
                        this._ClientId = value.Id;
                        value.SalesClients.Add(this);
                    }
                    else
                    {
                        // With no parent the id falls back to 0.
                        this._ClientId = default(int);
                    }
                    this.SendPropertyChanged("Client");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "Import_SalesClient", Storage = "_Import", ThisKey = "ImportId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public Import Import
        {
            get
            {
                return this._Import.Entity;
            }
            set
            {
                Import previousValue = this._Import.Entity;
                if (((previousValue != value) 
                            || (this._Import.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("Import");
                    if ((previousValue != null))
                    {
                        this._Import.Entity = null;
                        previousValue.SalesClients.Remove(this);
                    }
                    // Same order as the Client setter: the reference is stored before this object
                    // is added to value.SalesClients, so a nested assignment of the same Import
                    // sees no change.
                    this._Import.Entity = value;
                    if ((value != null))
                    {
                        this._ImportId = value.Id;
                        value.SalesClients.Add(this);
                    }
                    else
                    {
                        this._ImportId = default(int);
                    }
                    this.SendPropertyChanged("Import");
                }
            }
        }
        
        /// <summary>
        /// Links this Id to each header's SalesClientId; the CASCADE rule describes the database
        /// deleting a client's headers along with it.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "SalesClient_SalesLedgerHeader", Storage = "_SalesLedgerHeaders", ThisKey = "Id", OtherKey = "SalesClientId", DeleteRule = "CASCADE")]
        public EntitySet<SalesLedgerHeader> SalesLedgerHeaders
        {
            get
            {
                return this._SalesLedgerHeaders;
            }
            set
            {
                // Assign replaces the contents of the existing set instead of swapping the set
                // object, so the callbacks bound in the constructor stay in place and run for the
                // entities moved in and out.
                this._SalesLedgerHeaders.Assign(value);
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;

        #region Changing and Changed Handlers
        /// <summary>
        /// Partial hooks called by the setters; any that no other part of this partial class
        /// implements are removed together with their calls.
        /// </summary>
        partial void OnIdChanged();

        partial void OnIdChanging(int value);
        partial void OnClientIdChanged();

        partial void OnClientIdChanging(int value);
        partial void OnSalesClientSageIdChanged();

        partial void OnSalesClientSageIdChanging(string value);
        partial void OnSalesClientNameChanged();

        partial void OnSalesClientNameChanging(string value);
        partial void OnImportIdChanged();

        partial void OnImportIdChanging(int value);



        #endregion

        protected virtual void SendPropertyChanging()
        {
            // The handler is copied to a local before the null check, so a subscriber removed on
            // another thread between the check and the call cannot cause a NullReferenceException.
            PropertyChangingEventHandler handler = this.PropertyChanging;

            if ((handler != null))
            {
                handler(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler handler = this.PropertyChanging;
            if ((handler != null))
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        
        protected virtual void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler != null))
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        private void attach_SalesLedgerHeaders(SalesLedgerHeader entity)
        {
            this.SendPropertyChanging("SalesLedgerHeaders");
            // Runs when a header joins SalesLedgerHeaders; the header's SalesClient setter then
            // removes it from any previous client's set and writes this Id into its SalesClientId.
            entity.SalesClient = this;
        }
        
        private void detach_SalesLedgerHeaders(SalesLedgerHeader entity)
        {
            this.SendPropertyChanging("SalesLedgerHeaders");
            // Runs when a header leaves the set; clearing its SalesClient sets its SalesClientId
            // to 0, and DeleteOnNull on that association asks the mapping layer to delete the
            // header on submit.
            entity.SalesClient = null;
        }
    }
}
