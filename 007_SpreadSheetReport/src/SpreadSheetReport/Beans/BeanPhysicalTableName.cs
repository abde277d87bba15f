/*
 * Maps a numeric table suffix to one of the spreadsheet's table name constants, so callers can
 * pick a table by position instead of by name.
 */
using SpreadSheetReport.Beans;
using SpreadSheetReport.Constants;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    /// Gets a dynamic unique constants for the physical table in the spreadsheet - Cashflow in one piece and Financial Review in another
    /// </summary>
    public static class BeanPhysicalTableName
    {
        public static string GetPhysicalTableName(int tableSuffix)
        {
            // Each suffix from 0 to 8 maps to exactly one constant; for example, a suffix of 2
            // returns the balance sheet table name.
            switch (tableSuffix)
            {
                case 0:
                    return SpreadSheetConstants.TableFinancialReview;
                case 1:
                    return SpreadSheetConstants.TablePandL;
                case 2:
                    return SpreadSheetConstants.TableBalanceSheet;
                case 3:
                    return SpreadSheetConstants.TableOptionsIntraMonth;
                case 4:
                    return SpreadSheetConstants.TableSystemInPlace;
                case 5:
                    return SpreadSheetConstants.TableFyRecommendations;
                case 6:
                    return SpreadSheetConstants.TableCoverImageNotification;
                case 7:
                    return SpreadSheetConstants.TableCashflowDataNotification;
                case 8:
                    return SpreadSheetConstants.TableCashflowHedgeInformation;
                // Any other value, including negatives, throws instead of returning null, so a bad
                // suffix fails at lookup rather than later in report composition.
                default:
                    throw new System.Exception(SpreadSheetConstants.ExceptionTableVirtualDataTableInvalid);
            }
        }
    }
}
