/*
 * Read-only contract for a named invoice table tied to one customer name.
 */
using System.Collections.Generic;

namespace SpreadSheetReport.Beans {
  public interface IInvoiceTable {
    string TableName {
      get;
    }
    string CustomerName {
      get;
    }
    IEnumerable<InvoiceLine> BeanData {
      get;
    }
  }
}
