/*
 * Read-only contract for a named table of debtor lines.
 */
using System.Collections.Generic;

namespace SpreadSheetReport.Beans {
  public interface IDebtorsTable {
    string TableName {
      get;
    }

    IEnumerable<DebtorsLine> BeanData {
      get;
    }
  }
}
