/*
 * Two entity classes mapped to database tables with Devart LINQ attributes: cash amounts per
 * nominal code tied to a cashflow interval, and CSV import file paths tied to a client. Every
 * property setter does nothing when the value is unchanged; otherwise it raises PropertyChanging,
 * writes the field, then raises PropertyChanged, which is how change tracking sees edits. Each
 * class holds a foreign-key id and an EntityRef to its parent. Setting the parent reference keeps
 * the id and the parent's child collection in step. Setting the raw id is refused once that
 * reference is loaded or assigned.
 */
using System;
using System.ComponentModel;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB
{
    /// <summary>
    /// Rows of the CashflowDataStorageCash table; each row belongs to one CashflowDataInterval
    /// through CashflowDataIntervalId.
    /// </summary>
    [global::Devart.Data.Linq.Mapping.TableAttribute(Name="CashflowDataStorageCash")]
    public class CashflowDataStorageCash : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// One shared instance used by the parameterless SendPropertyChanging, so that overload
        /// allocates nothing per call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _Id;
        
        private int _CashflowDataIntervalId;
        
        private string _NominalCode;
        
        private decimal _Amount;
        
        /// <summary>
        /// Holds the parent interval once it is loaded or assigned; until then
        /// HasLoadedOrAssignedValue is false and only the raw id is meaningful.
        /// </summary>
        private EntityRef<CashflowDataInterval> _CashflowDataInterval;

        public CashflowDataStorageCash()
        {
            this._CashflowDataInterval = default(EntityRef<CashflowDataInterval>);
        }

        /// <summary>
        /// Primary key generated by the database; AutoSync.OnInsert reads the generated value back
        /// into this property after an insert.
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
                // Equal values return early, so re-assigning the same id raises no events and does
                // not mark the entity as changed.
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
        /// update, as with the other non-key columns.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CashflowDataIntervalId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int CashflowDataIntervalId
        {
            get
            {
                return this._CashflowDataIntervalId;
            }
            set
            {
                if ((this._CashflowDataIntervalId != value))
                {
                    // Once the parent reference is present, the id belongs to it; changing the id
                    // alone would leave the two disagreeing. Assign CashflowDataInterval instead.
                    if (this._CashflowDataInterval.HasLoadedOrAssignedValue)
                    {
                        throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging("CashflowDataIntervalId");
                    this._CashflowDataIntervalId = value;
                    this.SendPropertyChanged("CashflowDataIntervalId");
                }
            }
        }

        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", CanBeNull=false, DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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

        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", CanBeNull=false, DbType="NUMERIC", UpdateCheck=UpdateCheck.Never)]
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

        /// <summary>
        /// Links CashflowDataIntervalId to the parent's Id. With DeleteOnNull, setting this to null
        /// marks the row for deletion rather than orphaning it.
        /// </summary>
        [Devart.Data.Linq.Mapping.AssociationAttribute(Name = "CashflowDataInterval_CashflowDataStorageCash", Storage = "_CashflowDataInterval", ThisKey = "CashflowDataIntervalId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public CashflowDataInterval CashflowDataInterval
        {
            get
            {
                return this._CashflowDataInterval.Entity;
            }
            set
            {
                CashflowDataInterval previousValue = this._CashflowDataInterval.Entity;
                // The second test lets the first assignment through even when both old and new are
                // null, so the reference becomes marked as assigned.
                if (((previousValue != value) 
                            || (this._CashflowDataInterval.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("CashflowDataInterval");
                    // Detaches from the previous parent's collection so that parent stops listing
                    // this row before it joins the new one.
                    if ((previousValue != null))
                    {
                        this._CashflowDataInterval.Entity = null;
                        previousValue.CashflowDataStorageCashes.Remove(this);
                    }
                    this._CashflowDataInterval.Entity = value;
                    if ((value != null))
                    {
                        // Writes the backing field, not the CashflowDataIntervalId setter, which
                        // would throw here because the reference now has a value. Example:
                        // assigning an interval with Id 7 sets the id to 7 and adds this row to
                        // that interval's CashflowDataStorageCashes.
                        this._CashflowDataIntervalId = value.Id;
                        value.CashflowDataStorageCashes.Add(this);
                    }
                    else
                    {
                        // With no parent the id falls back to 0.
                        this._CashflowDataIntervalId = default(int);
                    }
                    this.SendPropertyChanged("CashflowDataInterval");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Overload without a property name, raising the event with the shared empty-name
        /// arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a NullReferenceException.
            PropertyChangingEventHandler PropertyChanging = this.PropertyChanging;
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanging(String propertyName)
        {
            PropertyChangingEventHandler PropertyChanging = this.PropertyChanging;
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler PropertyChanged = this.PropertyChanged;
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Rows of the ClientCsvImportFile table: one stored file path per client and import entity
    /// type. Same mapping and notification pattern as CashflowDataStorageCash, with Client as the
    /// parent.
    /// </summary>
    [global::Devart.Data.Linq.Mapping.TableAttribute(Name = "ClientCsvImportFile")]
    public class ClientCsvImportFile : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _Id;

        private int _ClientId;

        /// <summary>
        /// Stored as the enum's integer value in an INT column.
        /// </summary>
        private CsvImportEntityType _ImportEntityType;

        private string _PathToFile;

        private EntityRef<Client> _Client;

        public ClientCsvImportFile()
        {
            this._Client = default(EntityRef<Client>);
        }

        /// <summary>
        /// Database-generated key, read back after insert; declared as INT here, where the cash
        /// table uses INTEGER.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, CanBeNull = false, DbType = "INT NOT NULL", IsDbGenerated = true, IsPrimaryKey = true)]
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
        /// Foreign key to Client.Id; it can change freely only while the Client reference is
        /// unloaded and unassigned.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ClientId", CanBeNull = false, DbType = "INT NOT NULL", UpdateCheck = UpdateCheck.Never)]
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
                    // Throws once Client is loaded or assigned; change the client through the
                    // Client property so the id and the collections stay consistent.
                    if (this._Client.HasLoadedOrAssignedValue)
                    {
                        throw new global::Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging("ClientId");
                    this._ClientId = value;
                    this.SendPropertyChanged("ClientId");
                }
            }
        }

        /// <summary>
        /// Column declared as INT NOT NULL, excluded from concurrency checks.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ImportEntityType", CanBeNull = false, DbType = "INT NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public CsvImportEntityType ImportEntityType
        {
            get
            {
                return this._ImportEntityType;
            }
            set
            {
                if ((this._ImportEntityType != value))
                {
                    this.SendPropertyChanging("ImportEntityType");
                    this._ImportEntityType = value;
                    this.SendPropertyChanged("ImportEntityType");
                }
            }
        }

        /// <summary>
        /// Declared NOT NULL in the mapping; the setter itself performs no null or format check on
        /// the path.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_PathToFile", CanBeNull = false, DbType = "VARCHAR NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public string PathToFile
        {
            get
            {
                return this._PathToFile;
            }
            set
            {
                if ((this._PathToFile != value))
                {
                    this.SendPropertyChanging("PathToFile");
                    this._PathToFile = value;
                    this.SendPropertyChanged("PathToFile");
                }
            }
        }

        /// <summary>
        /// Association from ClientId to Client.Id; DeleteOnNull means clearing Client marks this
        /// row for deletion.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name = "Client_ClientCsvImportFile", Storage = "_Client", ThisKey = "ClientId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
        public Client Client
        {
            get
            {
                return this._Client.Entity;
            }
            set
            {
                Client previousValue = this._Client.Entity;
                // Also passes when the reference was never loaded, so a first assignment is always
                // recorded.
                if (((previousValue != value)
                            || (this._Client.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("Client");
                    if ((previousValue != null))
                    {
                        this._Client.Entity = null;
                        // Removes this file from the old client's CsvImportFiles before the new
                        // client is attached.
                        previousValue.CsvImportFiles.Remove(this);
                    }
                    this._Client.Entity = value;
                    if ((value != null))
                    {
                        // Direct field write, because the ClientId setter would reject the change
                        // now that the reference holds a value; the new client's CsvImportFiles
                        // then gains this row.
                        this._ClientId = value.Id;
                        value.CsvImportFiles.Add(this);
                    }
                    else
                    {
                        // Clearing the client resets ClientId to 0.
                        this._ClientId = default(int);
                    }
                    this.SendPropertyChanged("Client");
                }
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

        /// <summary>
        /// Raised after the backing field has been written, so handlers read the new value.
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
