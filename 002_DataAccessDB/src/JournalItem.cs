/*
 * Maps one row of the JournalItem table to an object for Devart's LINQ mapping, with attributes
 * tying each property to a column through its private storage field. Every column setter returns
 * early when the value is unchanged; otherwise it raises PropertyChanging, stores the value, then
 * raises PropertyChanged, so a change tracker sees the old value before the write. The Journal
 * association keeps the JournalId foreign key and the parent's JournalItems collection in step.
 * JournalId can no longer be set directly once that association has been loaded or assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;

namespace DataAccessDB
{
    [global::Devart.Data.Linq.Mapping.TableAttribute(Name="JournalItem")]
    public class JournalItem : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// One shared instance with an empty property name, so the parameterless
        /// SendPropertyChanging allocates nothing per call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _Id;
        
        private int _JournalId;
        
        private int _Ordinate;
        
        private string _NominalCode;
        
        private string _Description;
        
        private decimal _Amount;

        /// <summary>
        /// Filled from the local clock when the object is constructed, so a new item carries a
        /// creation time before it is first submitted.
        /// </summary>
        private DateTime? _CreatedDate = DateTime.Now;

        private DateTime? _ModifiedDate;
        
        /// <summary>
        /// Holds the parent Journal; its HasLoadedOrAssignedValue flag decides whether JournalId
        /// may still be written directly.
        /// </summary>
        private EntityRef<Journal> _Journal;

        public JournalItem()
        {
            // A default EntityRef has no loaded or assigned entity, so a freshly constructed item
            // can have JournalId set freely.
            this._Journal = default(EntityRef<Journal>);
        }

        /// <summary>
        /// The database generates this key, and AutoSync.OnInsert copies it back after insert, so
        /// an unsaved item reads 0.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, CanBeNull=false, DbType="INT NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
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
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalId", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int JournalId
        {
            get
            {
                return this._JournalId;
            }
            set
            {
                if ((this._JournalId != value))
                {
                    // With the parent reference present, a raw key change would disagree with the
                    // Journal entity, so it is refused; assign Journal instead.
                    if (this._Journal.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging("JournalId");
                    this._JournalId = value;
                    this.SendPropertyChanged("JournalId");
                }
            }
        }
        
        /// <summary>
        /// UpdateCheck.Never keeps this column out of the optimistic-concurrency comparison when an
        /// update is submitted; the remaining columns are mapped the same way.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Ordinate", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_NominalCode", CanBeNull=false, DbType="VARCHAR NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public string NominalCode
        {
            get
            {
                return this._NominalCode;
            }
            set
            {
                // String != compares contents, so assigning an equal string, or null over null,
                // raises no events.
                if ((this._NominalCode != value))
                {
                    this.SendPropertyChanging("NominalCode");
                    this._NominalCode = value;
                    this.SendPropertyChanged("NominalCode");
                }
            }
        }
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", CanBeNull=false, DbType="VARCHAR", UpdateCheck=UpdateCheck.Never)]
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
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", CanBeNull=false, DbType="NUMERIC NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
        
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_CreatedDate", DbType = "DATETIME", UpdateCheck = UpdateCheck.Never)]
        public DateTime? CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                // Nullable comparison treats null and a date as different, so clearing a set date
                // raises both events.
                if ((this._CreatedDate != value))
                {
                    this.SendPropertyChanging("CreatedDate");
                    this._CreatedDate = value;
                    this.SendPropertyChanged("CreatedDate");
                }
            }
        }

        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage = "_ModifiedDate", DbType = "DATETIME", UpdateCheck = UpdateCheck.Never)]
        public DateTime? ModifiedDate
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
        /// Joins JournalId here to Journal.Id; DeleteOnNull means that setting Journal to null
        /// marks this item for deletion rather than leaving it orphaned.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.AssociationAttribute(Name="Journal_JournalItem", Storage="_Journal", ThisKey="JournalId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true)]
        public Journal Journal
        {
            get
            {
                return this._Journal.Entity;
            }
            set
            {
                Journal previousValue = this._Journal.Entity;
                // The second test lets the first assignment proceed even when it equals the
                // current unloaded value, so the reference becomes marked as assigned.
                if (((previousValue != value) 
                            || (this._Journal.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging("Journal");
                    if ((previousValue != null))
                    {
                        // The reference is cleared before removal from the old parent's
                        // collection, so any call back into this setter during removal finds both
                        // old and new values null and does nothing.
                        this._Journal.Entity = null;
                        previousValue.JournalItems.Remove(this);
                    }
                    this._Journal.Entity = value;
                    if ((value != null))
                    {
                        // Writes the backing field rather than the JournalId property, whose
                        // setter would throw now that the reference is assigned; for example,
                        // assigning a Journal with Id 7 sets JournalId to 7 without raising a
                        // JournalId event.
                        this._JournalId = value.Id;
                        value.JournalItems.Add(this);
                    }
                    else
                    {
                        // Without a parent the key falls back to 0.
                        this._JournalId = default(int);
                    }
                    this.SendPropertyChanged("Journal");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises PropertyChanging without naming a property, using the shared empty-name
        /// arguments.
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
            // The null check lets the event be raised safely when nobody has subscribed.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            // Raised only after the backing field holds the new value, so handlers reading the
            // property see the update.
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
