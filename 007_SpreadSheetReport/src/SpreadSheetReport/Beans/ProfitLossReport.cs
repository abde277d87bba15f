/*
 * Enumerations that select a profit-and-loss report's mode and its processing stage.
 */
namespace SpreadSheetReport.Beans {
  public enum ProfitLossReportMode {
    Default,
    Extended
  }

  public enum ProfitLossReportStage {
    Initial,
    First,
    Second,
    Third,
    Fourth
  }
}
