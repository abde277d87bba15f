/*
 * Contract for a named table that exposes its rows as categorised series of nullable decimals.
 */
using System.Collections.Generic;

namespace SpreadSheetReport.Beans {
  public interface IBeanTable {
    string BeanTableName {
      get;
      set;
    }
    IEnumerable<IBeanData<decimal?>> BeanData {
      get;
    }
  }
}
