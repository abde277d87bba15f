/*
 * Holds profit and loss chart rows as plain data. ProfitAndLossValueService fills these objects
 * from chart value lines and returns them in the list type, which adds nothing to List.
 */
using System.Collections.Generic;

namespace TReport
{
    public class ProfitAndLossChartValueList : List<ProfitAndLossChartValue>
    { }

    public class ProfitAndLossChartValue
    {
        public string NominalCode { get; set; }
        public string NomCodeHigh { get; set; }
        public string CategoryName { get; set; }
        public string CategoryTitleTitle { get; set; }
        public decimal MonetaryValue { get; set; }
        public int IncomeFlag { get; set; }
        public int GrossNetFlag { get; set; }
        public decimal MonetaryValueYearToDate { get; set; }
        public int CategoryTitleCategory { get; set; }
        public int CategoryId { get; set; }
    }
}
