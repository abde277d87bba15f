using System.Collections.Generic;
using A;

namespace SpreadSheetReport
{
    /// <summary>
    /// A cash-flow category along with the nominal codes whose values are added into it.
    /// </summary>
    public class CashflowCategoryCodes
    {
        private readonly bool isNetOperatingProfit;
        private readonly int categoryId;
        private readonly string description;
        private readonly int cashflowActivityId;
        /// <summary>
        /// This stays null until it is set after construction. CashflowReportBlo always sets it in the object
        /// initializer.
        /// </summary>
        private List<string> nominalCodes;


        public CashflowCategoryCodes(int categoryId, string description, int cashflowActivityId, bool isNetOperatingProfit)
        {
            this.categoryId = categoryId;
            this.description = description;
            this.cashflowActivityId = cashflowActivityId;
            this.isNetOperatingProfit = isNetOperatingProfit;
        }

        public bool IsNetOperatingProfit
        {
            get
            {
                return isNetOperatingProfit;
            }
        }

        public int CategoryId
        {
            get
            {
                return categoryId;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public int CashflowActivityId
        {
            get
            {
                return cashflowActivityId;
            }
        }

        public List<string> NominalCodes
        {
            get { return nominalCodes; }
            set { nominalCodes = value; }
        }
    }
}
