/*
 * Contract for a profit-and-loss source: shared date headers plus an enumeration of grouped lines.
 */
using System.Collections.Generic;

namespace SpreadSheetReport.Beans {
  public interface IProfitLoss {
    DateHeaders DateHeaders {
      get;
    }

    IEnumerable<ProfitLossGroup> GetProfitLossGroups();
  }
}
