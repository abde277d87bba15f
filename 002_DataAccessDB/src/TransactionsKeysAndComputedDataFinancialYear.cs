/*
 * Maps rows of four tables in the "main" schema: transactions, transaction types, a table of
 * per-table integer counters, and computed financial-year periods. Each class keeps column values
 * in private fields, and every setter raises PropertyChanging before and PropertyChanged after a
 * real change, so a change tracker can record the old state first. A child holds a parent through
 * an EntityRef plus a scalar key, and the parent holds its children in EntitySets. Those sets are
 * wired to attach/detach callbacks that set the child's reference, and that in turn sets the
 * child's key. Once a reference has been loaded or assigned, its scalar key can no longer be set
 * directly and has to be changed through the reference property.
 */
using System;

namespace DataAccessDB
{

        /// <summary>
        /// Maps one row of "main".Transactions. Every column except the primary key Id is marked
        /// UpdateCheck.Never, so an update matches the row by Id alone and does not compare old
        /// column values.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".Transactions")]
		public class Transaction : System.ComponentModel.INotifyPropertyChanging,
        System.ComponentModel.INotifyPropertyChanged
		{
            /// <summary>
            /// Shared, read-only in practice, and carrying an empty property name. The
            /// parameterless SendPropertyChanging passes this one instance so that each raise does
            /// not allocate new arguments.
            /// </summary>
            private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
			
			#region Private Fields

            /// <summary>
            /// Null means the transaction has no type. The TransactionType setter keeps this field
            /// in step with the reference: it copies the type's Id on assignment and writes null
            /// when the reference is cleared.
            /// </summary>
            private System.Nullable<int> _TransactionTypeId;

            private int _TransactionNumber;

            private string _NominalCode;

            /// <summary>
            /// Kept equal to _Import's Id by the Import setter. It is 0 when no import is assigned,
            /// because the column is NOT NULL and cannot hold null.
            /// </summary>
            private int _ImportId;

            private int _Id;

            private string _Description;

            private System.DateTime _Date;

            private decimal _Amount;

            /// <summary>
            /// Mapped as an INTEGER NOT NULL column. This class stores whatever value it is given
            /// and places no range on it.
            /// </summary>
            private int _Deleted;

            /// <summary>
            /// Nullable, unlike _Date. A new object starts with null here and in _ModifiedDate, and
            /// nothing in this class fills them in.
            /// </summary>
            private System.Nullable<System.DateTime> _CreatedDate;

            private System.Nullable<System.DateTime> _ModifiedDate;

            private int _DepartmentId;

            /// <summary>
            /// Holds the Import this transaction belongs to. Its HasLoadedOrAssignedValue flag
            /// decides whether ImportId may still be set directly.
            /// </summary>
            private Devart.Data.Linq.EntityRef<Import> _Import;
			
			private Devart.Data.Linq.EntityRef<TransactionType> _TransactionType;
			#endregion

			/// <summary>
			/// Both references start at their default, which is neither loaded nor assigned. While
			/// they stay that way, ImportId and TransactionTypeId can be set as plain values.
			/// </summary>
			public Transaction()
			{
				this._Import = default(Devart.Data.Linq.EntityRef<Import>);
				this._TransactionType = default(Devart.Data.Linq.EntityRef<TransactionType>);
			}

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionTypeId", DbType="INT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public System.Nullable<int> TransactionTypeId
            {
                get
                {
                    return this._TransactionTypeId;
                }
                set
                {
                    // Both sides are Nullable<int>, so null compared with null counts as equal.
                    // Re-assigning null therefore raises no events.
                    if ((this._TransactionTypeId != value))
                    {
                        // Once the reference has been loaded or assigned, changing only the key
                        // would leave _TransactionType pointing at a different row. The setter
                        // refuses, and the change has to go through the TransactionType property
                        // instead.
                        if (this._TransactionType.HasLoadedOrAssignedValue)
                        {
                            throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                        }
                        // The order is changing event, then store, then changed event. A listener
                        // on PropertyChanging still sees the old value.
                        this.SendPropertyChanging("TransactionTypeId");
                        this._TransactionTypeId = value;
                        this.SendPropertyChanged("TransactionTypeId");
                    }
                }
            }

            /// <summary>
            /// This is not a key column. Nothing here checks that the number is unique or positive.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactionNumber", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public string NominalCode
            {
                get
                {
                    return this._NominalCode;
                }
                set
                {
                    // The string != operator compares contents, so assigning an equal string held
                    // in another instance raises no events. Null and the empty string count as
                    // different values.
                    if ((this._NominalCode != value))
                    {
                        this.SendPropertyChanging("NominalCode");
                        this._NominalCode = value;
                        this.SendPropertyChanged("NominalCode");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
                        // Same guard as TransactionTypeId. When Import has already been loaded or
                        // set, assigning a different ImportId throws instead of letting the key
                        // and the reference disagree.
                        if (this._Import.HasLoadedOrAssignedValue)
                        {
                            throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                        }
                        this.SendPropertyChanging("ImportId");
                        this._ImportId = value;
                        this.SendPropertyChanged("ImportId");
                    }
                }
            }

            /// <summary>
            /// This is the primary key. Its mapping carries no IsDbGenerated or AutoSync, so
            /// nothing in this class fills it in: the value in _Id, 0 for a new object, is the key
            /// the row is written with.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true)]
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

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
                        this.SendPropertyChanging("Description");
                        this._Description = value;
                        this.SendPropertyChanged("Description");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public System.DateTime Date
            {
                get
                {
                    return this._Date;
                }
                set
                {
                    // DateTime equality compares ticks only and ignores Kind. Changing a value
                    // from Local to Utc with the same ticks raises no events and is not seen as a
                    // change.
                    if ((this._Date != value))
                    {
                        this.SendPropertyChanging("Date");
                        this._Date = value;
                        this.SendPropertyChanged("Date");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public decimal Amount
            {
                get
                {
                    return this._Amount;
                }
                set
                {
                    // Decimal equality ignores scale, so 1.0m and 1.00m are equal. Swapping one
                    // for the other raises no events, and the stored scale stays the old one.
                    if ((this._Amount != value))
                    {
                        this.SendPropertyChanging("Amount");
                        this._Amount = value;
                        this.SendPropertyChanged("Amount");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DATETIME", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public System.Nullable<System.DateTime> CreatedDate
            {
                get
                {
                    return this._CreatedDate;
                }
                set
                {
                    // This is a lifted Nullable comparison. Going from null to a date, or from a
                    // date to null, counts as a change, and null to null does not.
                    if ((this._CreatedDate != value))
                    {
                        this.SendPropertyChanging("CreatedDate");
                        this._CreatedDate = value;
                        this.SendPropertyChanged("CreatedDate");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DATETIME", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DepartmentId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public int DepartmentId
            {
                get
                {
                    return this._DepartmentId;
                }
                set
                {
                    if ((this._DepartmentId != value))
                    {
                        this.SendPropertyChanging("DepartmentId");
                        this._DepartmentId = value;
                        this.SendPropertyChanged("DepartmentId");
                    }
                }
            }

            /// <summary>
            /// DeleteOnNull=true means that setting Import to null and then submitting deletes this
            /// transaction row, rather than saving it with ImportId 0.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Import_Transaction", Storage="_Import", ThisKey="ImportId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
            public Import Import
            {
                get
                {
                    return this._Import.Entity;
                }
                set
                {
                    Import previousValue = this._Import.Entity;
                    // The second test lets the first assignment through even when the value
                    // matches what is held. For example, assigning null to a fresh object still
                    // runs the body and marks the reference as assigned.
                    if (((previousValue != value) 
                                || (this._Import.HasLoadedOrAssignedValue == false)))
                    {
                        this.SendPropertyChanging("Import");
                        // The entity is cleared before Remove. When the old Import's detach
                        // callback sets this.Import = null, previousValue is then already null, so
                        // the inner call returns without doing anything instead of recursing.
                        if ((previousValue != null))
                        {
                            this._Import.Entity = null;
                            previousValue.Transactions.Remove(this);
                        }
                        // The entity is stored before Add. If the parent's attach callback assigns
                        // this transaction's Import again, the value matches and the reference is
                        // already assigned, so that nested call does nothing.
                        this._Import.Entity = value;
                        if ((value != null))
                        {
                            // The key is copied from value.Id once, at assignment. This setter
                            // does not follow later changes to value.Id.
                            this._ImportId = value.Id;
                            value.Transactions.Add(this);
                        }
                        else
                        {
                            // Clearing the reference resets the key to 0. On submit, DeleteOnNull
                            // then deletes this row.
                            this._ImportId = default(int);
                        }
                        this.SendPropertyChanged("Import");
                    }
                }
            }

            /// <summary>
            /// This association has no DeleteOnNull. Setting the reference to null only sets
            /// TransactionTypeId to null, and the row stays.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="TransactionType_Transaction", Storage="_TransactionType", ThisKey="TransactionTypeId", OtherKey="Id", IsForeignKey=true)]
            public TransactionType TransactionType
            {
                get
                {
                    return this._TransactionType.Entity;
                }
                set
                {
                    // The setter follows the same steps as Import. It clears the old reference
                    // before removing from the old type's Transactions, and stores the new
                    // reference before adding to the new type's set, so the type's attach/detach
                    // callbacks meet a value that is already current.
                    TransactionType previousValue = this._TransactionType.Entity;
                    if (((previousValue != value) 
                                || (this._TransactionType.HasLoadedOrAssignedValue == false)))
                    {
                        this.SendPropertyChanging("TransactionType");
                        if ((previousValue != null))
                        {
                            this._TransactionType.Entity = null;
                            previousValue.Transactions.Remove(this);
                        }
                        this._TransactionType.Entity = value;
                        if ((value != null))
                        {
                            this._TransactionTypeId = value.Id;
                            value.Transactions.Add(this);
                        }
                        else
                        {
                            // Nullable default is null, so clearing the reference writes NULL to
                            // the column. This differs from Import, which writes 0.
                            this._TransactionTypeId = default(Nullable<int>);
                        }
                        this.SendPropertyChanged("TransactionType");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
			
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
			
			/// <summary>
			/// Raises PropertyChanging with an empty property name, meaning the change is not tied
			/// to a single named property. It reuses the shared static arguments.
			/// </summary>
			protected virtual void SendPropertyChanging()
			{
				if ((this.PropertyChanging != null))
				{
					this.PropertyChanging(this, emptyChangingEventArgs);
				}
			}
			
			/// <summary>
			/// Does nothing when no handler is attached. Otherwise it allocates new arguments that
			/// carry the given name.
			/// </summary>
			protected virtual void SendPropertyChanging(String propertyName)
			{
				if ((this.PropertyChanging != null))
				{
					this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
				}
			}
			
			/// <summary>
			/// Raised after the field has been written, so handlers read the new value.
			/// </summary>
			protected virtual void SendPropertyChanged(String propertyName)
			{
				if ((this.PropertyChanged != null))
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
				}
			}
		}

        /// <summary>
        /// Maps one row of "main".TransactionType. It is the parent side of four associations, each
        /// keyed on the child's TransactionTypeId.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".TransactionType")]
		public class TransactionType : System.ComponentModel.INotifyPropertyChanging,
        System.ComponentModel.INotifyPropertyChanged
		{
            private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
			
			#region Private Fields

            /// <summary>
            /// The column is named TransactionType, but the property cannot use that name, because
            /// C# forbids a member named like its enclosing class. The Name= on the mapping links
            /// the two.
            /// </summary>
            private string _TransactionTypeDescription;

            private int _Id;

            /// <summary>
            /// Each of these sets is created in the constructor with its own attach/detach pair.
            /// The set object is kept for the entity's lifetime, and its contents are replaced
            /// through Assign.
            /// </summary>
            private Devart.Data.Linq.EntitySet<SalesLedgerHeader> _SalesLedgerHeaders;

            private Devart.Data.Linq.EntitySet<SalesLedgerSplit> _SalesLedgerSplits;

            private Devart.Data.Linq.EntitySet<SalesLedgerUsage> _SalesLedgerUsages;
			
			private Devart.Data.Linq.EntitySet<Transaction> _Transactions;
			#endregion

			/// <summary>
			/// Wires each set to callbacks so that adding a child to a set, or removing it, sets or
			/// clears that child's reference back to this type. That in turn updates the child's
			/// TransactionTypeId.
			/// </summary>
			public TransactionType()
			{
				this._SalesLedgerHeaders = new Devart.Data.Linq.EntitySet<SalesLedgerHeader>(new System.Action<SalesLedgerHeader>(this.attach_SalesLedgerHeaders), new System.Action<SalesLedgerHeader>(this.detach_SalesLedgerHeaders));
				this._SalesLedgerSplits = new Devart.Data.Linq.EntitySet<SalesLedgerSplit>(new System.Action<SalesLedgerSplit>(this.attach_SalesLedgerSplits), new System.Action<SalesLedgerSplit>(this.detach_SalesLedgerSplits));
				this._SalesLedgerUsages = new Devart.Data.Linq.EntitySet<SalesLedgerUsage>(new System.Action<SalesLedgerUsage>(this.attach_SalesLedgerUsages), new System.Action<SalesLedgerUsage>(this.detach_SalesLedgerUsages));
				this._Transactions = new Devart.Data.Linq.EntitySet<Transaction>(new System.Action<Transaction>(this.attach_Transactions), new System.Action<Transaction>(this.detach_Transactions));
			}

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="TransactionType", Storage="_TransactionTypeDescription", DbType="VARCHAR", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public string TransactionTypeDescription
            {
                get
                {
                    return this._TransactionTypeDescription;
                }
                set
                {
                    if ((this._TransactionTypeDescription != value))
                    {
                        this.SendPropertyChanging("TransactionTypeDescription");
                        this._TransactionTypeDescription = value;
                        this.SendPropertyChanged("TransactionTypeDescription");
                    }
                }
            }

            /// <summary>
            /// AutoSync.OnInsert has the value read back from the database into _Id after the row
            /// is inserted.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsPrimaryKey=true)]
			[global::Devart.Data.Linq.Mapping.CustomGeneratorAttribute(ClassName="", Parameters=new object[0])]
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
            /// The DeleteRule values record the database rule for each foreign key: RESTRICT here,
            /// and NO ACTION on the other three sets.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="TransactionType_SalesLedgerHeader", Storage="_SalesLedgerHeaders", ThisKey="Id", OtherKey="TransactionTypeId", DeleteRule="RESTRICT")]
            public Devart.Data.Linq.EntitySet<SalesLedgerHeader> SalesLedgerHeaders
            {
                get
                {
                    return this._SalesLedgerHeaders;
                }
                set
                {
                    // Assign replaces the set's contents with the items in value and does not swap
                    // the set object. The callbacks wired in the constructor therefore stay in
                    // force and run for the items removed and added.
                    this._SalesLedgerHeaders.Assign(value);
                }
            }

            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="TransactionType_SalesLedgerSplit", Storage="_SalesLedgerSplits", ThisKey="Id", OtherKey="TransactionTypeId", DeleteRule="NO ACTION")]
            public Devart.Data.Linq.EntitySet<SalesLedgerSplit> SalesLedgerSplits
            {
                get
                {
                    return this._SalesLedgerSplits;
                }
                set
                {
                    this._SalesLedgerSplits.Assign(value);
                }
            }

            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="TransactionType_SalesLedgerUsage", Storage="_SalesLedgerUsages", ThisKey="Id", OtherKey="TransactionTypeId", DeleteRule="NO ACTION")]
            public Devart.Data.Linq.EntitySet<SalesLedgerUsage> SalesLedgerUsages
            {
                get
                {
                    return this._SalesLedgerUsages;
                }
                set
                {
                    this._SalesLedgerUsages.Assign(value);
                }
            }

            /// <summary>
            /// This is the other side of Transaction.TransactionType. Both sides use
            /// TransactionTypeId as the key.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="TransactionType_Transaction", Storage="_Transactions", ThisKey="Id", OtherKey="TransactionTypeId", DeleteRule="NO ACTION")]
            public Devart.Data.Linq.EntitySet<Transaction> Transactions
            {
                get
                {
                    return this._Transactions;
                }
                set
                {
                    this._Transactions.Assign(value);
                }
            }

            public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
			
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
			
			/// <summary>
			/// Same pattern as in Transaction: it uses the shared empty-name arguments and does
			/// nothing when no handler is attached.
			/// </summary>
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
					this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
				}
			}
			
			protected virtual void SendPropertyChanged(String propertyName)
			{
				if ((this.PropertyChanged != null))
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
				}
			}

            /// <summary>
            /// Raises PropertyChanging on this type before touching the child. The child's setter
            /// then records the new key and reference.
            /// </summary>
            private void attach_SalesLedgerHeaders(SalesLedgerHeader entity)
            {
                this.SendPropertyChanging("SalesLedgerHeaders");
                // Sets the header's TransactionTypes reference to this type.
                entity.TransactionTypes = this;
            }

            /// <summary>
            /// Detaching clears the child's reference. This goes through the child's setter, so the
            /// child's key changes along with it.
            /// </summary>
            private void detach_SalesLedgerHeaders(SalesLedgerHeader entity)
            {
                this.SendPropertyChanging("SalesLedgerHeaders");
                entity.TransactionTypes = null;
            }

            private void attach_SalesLedgerSplits(SalesLedgerSplit entity)
            {
                this.SendPropertyChanging("SalesLedgerSplits");
                entity.TransactionType = this;
            }

            private void detach_SalesLedgerSplits(SalesLedgerSplit entity)
            {
                this.SendPropertyChanging("SalesLedgerSplits");
                entity.TransactionType = null;
            }

            private void attach_SalesLedgerUsages(SalesLedgerUsage entity)
            {
                this.SendPropertyChanging("SalesLedgerUsages");
                entity.TransactionType = this;
            }

            private void detach_SalesLedgerUsages(SalesLedgerUsage entity)
            {
                this.SendPropertyChanging("SalesLedgerUsages");
                entity.TransactionType = null;
            }

            /// <summary>
            /// Traced through Transaction's setter: the transaction's old type, if any, loses it
            /// from its set, TransactionTypeId becomes this.Id, and Transactions.Add is called on
            /// this set for the same item.
            /// </summary>
            private void attach_Transactions(Transaction entity)
            {
                this.SendPropertyChanging("Transactions");
                entity.TransactionType = this;
            }

            /// <summary>
            /// Through Transaction's setter, this removes the item from this set again while the
            /// reference is being cleared, and writes null to TransactionTypeId.
            /// </summary>
            private void detach_Transactions(Transaction entity)
            {
                this.SendPropertyChanging("Transactions");
                entity.TransactionType = null;
            }
        }

        /// <summary>
        /// Maps "main".voa_keygen. There is one row per table_name, each holding an integer
        /// last_used_id. This class only stores that number and does not advance it.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".voa_keygen")]
		public class TVoaKeys : System.ComponentModel.INotifyPropertyChanging,
        System.ComponentModel.INotifyPropertyChanged
		{
            private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
			
			#region Private Fields

            /// <summary>
            /// This is the primary key. Unlike the other columns in this file, it has no
            /// UpdateCheck setting.
            /// </summary>
            private string _TableName;

            private int _LastUsedId;
			#endregion

			/// <summary>
			/// There are no associations, so nothing needs to be set up.
			/// </summary>
			public TVoaKeys()
			{
			}

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="table_name", Storage="_TableName", CanBeNull=false, DbType="VARCHAR NOT NULL", IsPrimaryKey=true)]
            public string TableName
            {
                get
                {
                    return this._TableName;
                }
                set
                {
                    if ((this._TableName != value))
                    {
                        this.SendPropertyChanging("TableName");
                        this._TableName = value;
                        this.SendPropertyChanged("TableName");
                    }
                }
            }

            /// <summary>
            /// UpdateCheck.Never keeps the previous last_used_id out of the update's match
            /// condition. An update is matched on table_name alone.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="last_used_id", Storage="_LastUsedId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public int LastUsedId
            {
                get
                {
                    return this._LastUsedId;
                }
                set
                {
                    if ((this._LastUsedId != value))
                    {
                        this.SendPropertyChanging("LastUsedId");
                        this._LastUsedId = value;
                        this.SendPropertyChanged("LastUsedId");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
			
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
			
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
					this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
				}
			}
			
			protected virtual void SendPropertyChanged(String propertyName)
			{
				if ((this.PropertyChanged != null))
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
				}
			}
		}

        /// <summary>
        /// Maps a computed financial-year period in "main".ComputedDataFinancialYears. It belongs
        /// to one ComputedData and owns storage and mini-journal rows, which are linked by their
        /// ComputedDataFYId.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".ComputedDataFinancialYears")]
		public class ComputedDataFinancialYear : System.ComponentModel.INotifyPropertyChanging,
        System.ComponentModel.INotifyPropertyChanged
		{
            private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
			
			#region Private Fields

            /// <summary>
            /// The database generates this value. Because of AutoSync.OnInsert, it holds 0 on a new
            /// object until the insert is submitted and the generated value is read back.
            /// </summary>
            private int _Id;

            /// <summary>
            /// Nothing in this class checks that _DateFrom is on or before _DateTo, or that the
            /// range matches _Year and _StartingMonth.
            /// </summary>
            private System.DateTime _DateFrom;

            private System.DateTime _DateTo;

            /// <summary>
            /// This column and _PreIntervalFlag are plain integers. This class gives them no range
            /// or meaning beyond storing them.
            /// </summary>
            private int _Ordinate;

            private int _PreIntervalFlag;

            private int _ComputedDataId;

            /// <summary>
            /// This class does not check the value against 1–12. Any int is accepted and saved.
            /// </summary>
            private int _StartingMonth;

            private int _Year;

            /// <summary>
            /// Its HasLoadedOrAssignedValue flag decides whether ComputedDataId may still be set
            /// directly.
            /// </summary>
            private Devart.Data.Linq.EntityRef<ComputedData> _ComputedData;
			
			private Devart.Data.Linq.EntitySet<ComputedDataFinancialYearStorage> _ComputedDataFinancialYearStorages;
			
			private Devart.Data.Linq.EntitySet<ComputedDataFYMiniJournal> _ComputedDataFYMiniJournals;
			
			#endregion

			/// <summary>
			/// The parent reference starts neither loaded nor assigned. The two child sets are
			/// wired to callbacks that set each child's ComputedDataFinancialYear reference.
			/// </summary>
			public ComputedDataFinancialYear()
			{
				this._ComputedData = default(Devart.Data.Linq.EntityRef<ComputedData>);
				this._ComputedDataFinancialYearStorages = new Devart.Data.Linq.EntitySet<ComputedDataFinancialYearStorage>(new System.Action<ComputedDataFinancialYearStorage>(this.attach_ComputedDataFinancialYearStorages), new System.Action<ComputedDataFinancialYearStorage>(this.detach_ComputedDataFinancialYearStorages));
				this._ComputedDataFYMiniJournals = new Devart.Data.Linq.EntitySet<ComputedDataFYMiniJournal>(new System.Action<ComputedDataFYMiniJournal>(this.attach_ComputedDataFYMiniJournals), new System.Action<ComputedDataFYMiniJournal>(this.detach_ComputedDataFYMiniJournals));
			}

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=global::Devart.Data.Linq.Mapping.AutoSync.OnInsert, CanBeNull=false, DbType="INTEGER NOT NULL", IsDbGenerated=true, IsPrimaryKey=true)]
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

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateFrom", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public System.DateTime DateFrom
            {
                get
                {
                    return this._DateFrom;
                }
                set
                {
                    if ((this._DateFrom != value))
                    {
                        this.SendPropertyChanging("DateFrom");
                        this._DateFrom = value;
                        this.SendPropertyChanged("DateFrom");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTo", CanBeNull=false, DbType="DATETIME NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Ordinate", CanBeNull=false, DbType="INT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public int Ordinate
            {
                get
                {
                    return this._Ordinate;
                }
                set
                {
                    if ((this._Ordinate != value))
                    {
                        this.SendPropertyChanging("Ordinate");
                        this._Ordinate = value;
                        this.SendPropertyChanged("Ordinate");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_PreIntervalFlag", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public int PreIntervalFlag
            {
                get
                {
                    return this._PreIntervalFlag;
                }
                set
                {
                    if ((this._PreIntervalFlag != value))
                    {
                        this.SendPropertyChanging("PreIntervalFlag");
                        this._PreIntervalFlag = value;
                        this.SendPropertyChanged("PreIntervalFlag");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputedDataId", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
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
                        // Once ComputedData is loaded or set, changing only the key would leave
                        // the reference pointing at a different row. The setter throws instead,
                        // and the change has to go through the ComputedData property.
                        if (this._ComputedData.HasLoadedOrAssignedValue)
                        {
                            throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                        }
                        this.SendPropertyChanging("ComputedDataId");
                        this._ComputedDataId = value;
                        this.SendPropertyChanged("ComputedDataId");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_StartingMonth", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public int StartingMonth
            {
                get
                {
                    return this._StartingMonth;
                }
                set
                {
                    if ((this._StartingMonth != value))
                    {
                        this.SendPropertyChanging("StartingMonth");
                        this._StartingMonth = value;
                        this.SendPropertyChanged("StartingMonth");
                    }
                }
            }

            [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Year", CanBeNull=false, DbType="INTEGER NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
            public int Year
            {
                get
                {
                    return this._Year;
                }
                set
                {
                    if ((this._Year != value))
                    {
                        this.SendPropertyChanging("Year");
                        this._Year = value;
                        this.SendPropertyChanged("Year");
                    }
                }
            }

            /// <summary>
            /// DeleteOnNull=true means that setting ComputedData to null and then submitting
            /// deletes this row. The mapping marks both child associations with CASCADE.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedData_ComputedDataFinancialYears", Storage="_ComputedData", ThisKey="ComputedDataId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
            public ComputedData ComputedData
            {
                get
                {
                    return this._ComputedData.Entity;
                }
                set
                {
                    ComputedData previousValue = this._ComputedData.Entity;
                    // The guard lets the first assignment through even when the value matches what
                    // is held, so assigning null to a fresh object still marks the reference as
                    // assigned.
                    if (((previousValue != value) 
                                || (this._ComputedData.HasLoadedOrAssignedValue == false)))
                    {
                        this.SendPropertyChanging("ComputedData");
                        if ((previousValue != null))
                        {
                            // The reference is cleared before Remove, so the parent's detach
                            // callback setting ComputedData = null finds nothing left to change.
                            this._ComputedData.Entity = null;
                            previousValue.ComputedDataFinancialYears.Remove(this);
                        }
                        this._ComputedData.Entity = value;
                        if ((value != null))
                        {
                            // The parent's Id is copied once, at assignment. A parent whose Id is
                            // still 0 at that moment leaves ComputedDataId at 0 here.
                            this._ComputedDataId = value.Id;
                            value.ComputedDataFinancialYears.Add(this);
                        }
                        else
                        {
                            // The key is reset to 0 because the column is NOT NULL. On submit,
                            // DeleteOnNull then deletes this row.
                            this._ComputedDataId = default(int);
                        }
                        this.SendPropertyChanged("ComputedData");
                    }
                }
            }

            /// <summary>
            /// Children point back through ComputedDataFYId, which matches this row's Id.
            /// </summary>
            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataFinancialYear_ComputedDataFinancialYearStorage", Storage="_ComputedDataFinancialYearStorages", ThisKey="Id", OtherKey="ComputedDataFYId", DeleteRule="CASCADE")]
            public Devart.Data.Linq.EntitySet<ComputedDataFinancialYearStorage> ComputedDataFinancialYearStorages
            {
                get
                {
                    return this._ComputedDataFinancialYearStorages;
                }
                set
                {
                    this._ComputedDataFinancialYearStorages.Assign(value);
                }
            }

            [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="ComputedDataFinancialYear_ComputedDataFYMiniJournal", Storage="_ComputedDataFYMiniJournals", ThisKey="Id", OtherKey="ComputedDataFYId", DeleteRule="CASCADE")]
            public Devart.Data.Linq.EntitySet<ComputedDataFYMiniJournal> ComputedDataFYMiniJournals
            {
                get
                {
                    return this._ComputedDataFYMiniJournals;
                }
                set
                {
                    this._ComputedDataFYMiniJournals.Assign(value);
                }
            }

            public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
			
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
			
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
					this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
				}
			}
			
			protected virtual void SendPropertyChanged(String propertyName)
			{
				if ((this.PropertyChanged != null))
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
				}
			}

            /// <summary>
            /// Raises PropertyChanging for the set on this object, then sets the child's reference
            /// through the child's own setter, which updates its key.
            /// </summary>
            private void attach_ComputedDataFinancialYearStorages(ComputedDataFinancialYearStorage entity)
            {
                this.SendPropertyChanging("ComputedDataFinancialYearStorages");
                entity.ComputedDataFinancialYear = this;
            }

            /// <summary>
            /// Clearing the child's reference through its setter also changes the child's
            /// ComputedDataFYId.
            /// </summary>
            private void detach_ComputedDataFinancialYearStorages(ComputedDataFinancialYearStorage entity)
            {
                this.SendPropertyChanging("ComputedDataFinancialYearStorages");
                entity.ComputedDataFinancialYear = null;
            }

            /// <summary>
            /// Works the same way for mini-journals: adding one to the set makes this object its
            /// ComputedDataFinancialYear.
            /// </summary>
            private void attach_ComputedDataFYMiniJournals(ComputedDataFYMiniJournal entity)
            {
                this.SendPropertyChanging("ComputedDataFYMiniJournals");
                entity.ComputedDataFinancialYear = this;
            }

            /// <summary>
            /// Removing a mini-journal from the set clears its ComputedDataFinancialYear reference
            /// through the child's setter.
            /// </summary>
            private void detach_ComputedDataFYMiniJournals(ComputedDataFYMiniJournal entity)
            {
                this.SendPropertyChanging("ComputedDataFYMiniJournals");
                entity.ComputedDataFinancialYear = null;
            }
        }
}
