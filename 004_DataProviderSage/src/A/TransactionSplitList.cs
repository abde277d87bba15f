/*
 * A list of transaction splits that also carries a text row filter and a from/to date range.
 * Nothing in this class applies them; they are only stored for other code to read.
 */
namespace A {
  using System.Collections.Generic;
  using System;

  public class TransactionSplitList : List<TransactionSplit> {
    private string rowFilter;
    private System.DateTime rowFilterFrom;
    private System.DateTime rowFilterTo;

    public TransactionSplitList() : base() {
    }

    public string RowFilter {
      get {
        return this.rowFilter;
      }

      set {
        this.rowFilter = value;
      }
    }

    public System.DateTime RowFilterFrom {
      get {
        return this.rowFilterFrom;
      }

      set {
        this.rowFilterFrom = value;
      }
    }

    public System.DateTime RowFilterTo {
      get {
        return this.rowFilterTo;
      }

      set {
        this.rowFilterTo = value;
      }
    }
  }
}
