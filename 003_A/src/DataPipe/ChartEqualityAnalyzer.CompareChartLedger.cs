using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessDB;

namespace DataPipe
{
    public partial class ChartEqualityAnalyzer
    {
        /// <summary>
        /// The stored chart's nominal codes must be those that the package's chart definition lists
        /// for the chart, neither more nor fewer.
        /// </summary>
        ChartCompareResult CompareChartLedger(Chart chart, DataTable chartDefinition)
        {
            var packageCodes = chartDefinition.Rows.Cast<DataRow>()
                                              .Where(row => Convert.ToInt32(row["CHARTID"]) == chart.SageId)
                                              .Select(row => Convert.ToString(row["NOMINAL_CODE"]));
            var storedCodes = new HashSet<string>(chart.ChartNominalCodes.Select(code => code.NominalCode));
            return storedCodes.SetEquals(packageCodes) ? ChartCompareResult.DataAreSame : ChartCompareResult.ChartLedgerIsDifferent;
        }
    }
}
