/*
 * Pairs a nominal code and its name with a report category id.
 */
using System;
namespace DataAccessDB
{
    public class BudgetAnalysisStoredChart    
    {
        public Int32 ReportCategoryId { get; set; }
        public String NominalCode { get; set; }
        public String NominalCodeName { get; set; }
    }
}
