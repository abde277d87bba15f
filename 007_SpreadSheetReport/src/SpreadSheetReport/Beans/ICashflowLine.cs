/*
 * Contract for a cashflow row: a category plus untyped values fetched by position.
 */
namespace SpreadSheetReport.Beans {
  public interface ICashflowLine {
    BeanCategory BeanCategory {
      get;
    }
    object GetValue(int index);
  }
}
