/*
 * Named list of ProfitLossRow that the row builders fill with AddRange and return.
 */
using System.Collections.Generic;

namespace TReport.DataSources.ProfitLoss
{
    public class ProfitLossRowCollection : List<ProfitLossRow>
    {
    }
}
