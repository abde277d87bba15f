/*
 * A list of nominal transactions that can be cut down to an end date.
 */
namespace A {
  using System.Collections.Generic;
  using System.Linq;
  using System;

  public class NominalTransactionList : List<NominalTransaction> {
    private System.DateTime rowFilterTo;

    public NominalTransactionList() : base() {
    }

    public System.DateTime RowFilterTo {
      get {
        return this.rowFilterTo;
      }

      set {
        this.rowFilterTo = value;
      }
    }

    /// <summary>
    /// An unset RowFilterTo (MinValue) returns this same list. Otherwise a new list keeps rows
    /// dated no later than RowFilterTo plus one day minus 10 ms; for midnight of day D, that is D
    /// 23:59:59.990.
    /// </summary>
    public NominalTransactionList ApplyRowFilter() {
      if (this.RowFilterTo != System.DateTime.MinValue) {
        NominalTransactionList filtered = new NominalTransactionList();
        filtered.AddRange(
          from row in this
          where row.Date <= this.RowFilterTo.AddDays(1).AddMilliseconds(-10)
          select row
        );
        return filtered;
      }

      return this;
    }
  }
}
