/*
 * Contract for a date-header series that also carries a settable variable name.
 */
namespace SpreadSheetReport.Beans {
  public interface IBeanDate : IBeanD<DateHeaderValue> {
    string VariableName {
      get;
      set;
    }
  }
}
