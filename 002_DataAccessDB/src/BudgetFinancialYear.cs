/*
 * Maps one row of the BudgetFinancialYear table to an entity for Devart LINQ, linking one Budget
 * and one FinancialYear and owning a set of BudgetInterval rows. Each column setter does nothing
 * when the value is unchanged. Otherwise it raises PropertyChanging before storing the value and
 * PropertyChanged after, so the change tracker can snapshot the old state. Each foreign key id is
 * kept in step with its navigation reference: assigning a reference copies its Id into the key
 * field, and setting the key directly is refused once a reference is loaded or assigned. The
 * interval collection calls back into this class on add and remove, so each interval's back
 * reference points here.
 */
using System;
using System.Data.Common;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using Devart.Common;

namespace DataAccessDB
{
  [Table(Name = @"BudgetFinancialYear")]
  public class BudgetFinancialYear : INotifyPropertyChanging, INotifyPropertyChanged
  {
    private int _Id;
    private int _BudgetId;
    private int _FinancialYearId;
    private BudgetIntervalType _IntervalType;
    private System.DateTime _DateFrom;
    private System.DateTime _DateTo;
    private EntityRef<Budget> _Budget;
    private EntityRef<FinancialYear> _FinancialYear;
    private EntitySet<BudgetInterval> _BudgetIntervals;

    public BudgetFinancialYear()
    {
      _Budget = default(EntityRef<Budget>);
      _FinancialYear = default(EntityRef<FinancialYear>);
      // The set calls attach_BudgetIntervals when an interval is added and detach_BudgetIntervals
      // when one is removed, which keeps each interval's BudgetFinancialYear reference matching
      // its membership.
      _BudgetIntervals = new EntitySet<BudgetInterval>(new Action<BudgetInterval>(attach_BudgetIntervals), new Action<BudgetInterval>(detach_BudgetIntervals));
    }

    /// <summary>
    /// The database generates Id on insert, and AutoSync.OnInsert copies it back into the entity
    /// afterwards, so any value set before insert is replaced.
    /// </summary>
    [Column(Storage = "_Id", AutoSync = AutoSync.OnInsert, CanBeNull = false, DbType = "INTEGER NOT NULL", IsDbGenerated = true, IsPrimaryKey = true)]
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
    
    [Column(Storage = "_BudgetId", CanBeNull = false, DbType = "INTEGER NOT NULL", UpdateCheck = UpdateCheck.Never)]
    public int BudgetId
    {
      get
      {
        return this._BudgetId;
      }
      set
      {
        if ((this._BudgetId != value))
        {
          // A loaded or assigned Budget would disagree with a new raw key, so the setter throws
          // instead; change the key by assigning the Budget property.
          if (this._Budget.HasLoadedOrAssignedValue)
          {
            throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
          }
          this.SendPropertyChanging("BudgetId");
          this._BudgetId = value;
          this.SendPropertyChanged("BudgetId");
        }
      }
    }

    [Column(Storage = "_FinancialYearId", CanBeNull = false, DbType = "INTEGER NOT NULL", UpdateCheck = UpdateCheck.Never)]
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
          // Same rule as BudgetId: once FinancialYear holds an entity, assign that reference
          // rather than the raw key.
          if (this._FinancialYear.HasLoadedOrAssignedValue)
          {
            throw new Devart.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
          }
          this.SendPropertyChanging("FinancialYearId");
          this._FinancialYearId = value;
          this.SendPropertyChanged("FinancialYearId");
        }
      }
    }

    /// <summary>
    /// UpdateCheck.Never leaves this column out of the optimistic concurrency comparison when an
    /// update is written.
    /// </summary>
    [Column(Storage = "_IntervalType", CanBeNull = false, DbType = "INTEGER NOT NULL", UpdateCheck = UpdateCheck.Never)]
    public BudgetIntervalType IntervalType
    {
      get
      {
        return this._IntervalType;
      }
      set
      {
        if ((this._IntervalType != value))
        {
          this.SendPropertyChanging("IntervalType");
          this._IntervalType = value;
          this.SendPropertyChanged("IntervalType");
        }
      }
    }

    [Column(Storage = "_DateFrom", CanBeNull = false, DbType = "DATETIME NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

    [Column(Storage = "_DateTo", CanBeNull = false, DbType = "DATETIME NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

    [Association(Name = "Budget_BudgetFinancialYear", Storage = "_Budget", ThisKey = "BudgetId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
    public Budget Budget
    {
      get
      {
        return this._Budget.Entity;
      }
      set
      {
        Budget previousValue = this._Budget.Entity;
        // The second condition lets the first assignment through even when it equals the current
        // entity, including null, so the reference becomes marked as assigned.
        if (((previousValue != value) 
              || (this._Budget.HasLoadedOrAssignedValue == false)))
        {
          this.SendPropertyChanging("Budget");
          if ((previousValue != null))
          {
            this._Budget.Entity = null;
            // Removing this entity from the old budget's collection and adding it to the new one
            // keeps both sides of the association in agreement.
            previousValue.BudgetFinancialYears.Remove(this);
          }
          this._Budget.Entity = value;
          if ((value != null))
          {
            // For example, assigning a Budget whose Id is 5 writes 5 straight into the field,
            // skipping the BudgetId setter and its exception check. Assigning null resets the key
            // to 0.
            this._BudgetId = value.Id;
            value.BudgetFinancialYears.Add(this);
          }
          else
          {
            this._BudgetId = default(int);
          }
          this.SendPropertyChanged("Budget");
        }
      }
    }

    [Association(Name = "FinancialYear_BudgetFinancialYear", Storage = "_FinancialYear", ThisKey = "FinancialYearId", OtherKey = "Id", IsForeignKey = true, DeleteOnNull = true)]
    public FinancialYear FinancialYear
    {
      get
      {
        return this._FinancialYear.Entity;
      }
      set
      {
        FinancialYear previousValue = this._FinancialYear.Entity;
        if (((previousValue != value) 
              || (this._FinancialYear.HasLoadedOrAssignedValue == false)))
        {
          this.SendPropertyChanging("FinancialYear");
          // Unlike the Budget setter, this one updates only this side of the association and
          // touches no collection on FinancialYear.
          if ((previousValue != null))
          {
            this._FinancialYear.Entity = null;
          }
          this._FinancialYear.Entity = value;
          if ((value != null))
          {
            this._FinancialYearId = value.Id;
          }
          else
          {
            this._FinancialYearId = default(int);
          }
          this.SendPropertyChanged("FinancialYear");
        }
      }
    }

    /// <summary>
    /// DeleteRule CASCADE means deleting this row also deletes its BudgetInterval rows in the
    /// database.
    /// </summary>
    [Association(Name = "BudgetFinancialYear_BudgetInterval", Storage = "_BudgetIntervals", ThisKey = "Id", OtherKey = "BudgetFinancialYearId", DeleteRule = "CASCADE")]
    public EntitySet<BudgetInterval> BudgetIntervals
    {
      get
      {
        return this._BudgetIntervals;
      }
      set
      {
        // Assign replaces the contents of the existing set instead of the set itself, so the
        // attach and detach callbacks stay wired.
        this._BudgetIntervals.Assign(value);
      }
    }

    public event PropertyChangingEventHandler PropertyChanging;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// This overload reuses the shared empty-name arguments instead of allocating new ones,
    /// signalling a change not tied to one property.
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
    
    protected virtual void SendPropertyChanged(string propertyName)
    {
      if ((this.PropertyChanged != null))
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Raises the collection's changing event, then points the added interval back at this entity.
    /// </summary>
    private void attach_BudgetIntervals(BudgetInterval entity)
    {
      this.SendPropertyChanging("BudgetIntervals");
      entity.BudgetFinancialYear = this;
    }
    
    private void detach_BudgetIntervals(BudgetInterval entity)
    {
      this.SendPropertyChanging("BudgetIntervals");
      // Clearing the back reference when the interval leaves the set keeps the interval from still
      // referring to this entity.
      entity.BudgetFinancialYear = null;
    }

    /// <summary>
    /// One static instance with an empty property name is shared by all entities, because the
    /// arguments carry no per-change state.
    /// </summary>
    static private PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
  }
}
