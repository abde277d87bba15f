/*
 * Holds one shared integer constant, a default offset of 2.
 */
namespace SpreadSheetReport.Beans {
  public static class MerchReportConstants {
    public const int DefaultOffset = 2;
  }
}
