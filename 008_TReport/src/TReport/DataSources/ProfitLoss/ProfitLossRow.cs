/*
 * Plain mutable record for one profit and loss line, filled by the ProfitLossDataSource row
 * builders and summed there for report totals.
 */
namespace TReport.DataSources.ProfitLoss
{
    public class ProfitLossRow
    {
        private string nominalCode;

        private string nomCodeHigh;

        private string categoryName;

        private string categoryTitleTitle;

        private decimal monetaryValue;

        private int incomeFlag;

        private int grossNetFlag;

        private decimal monetaryValueYearToDate;

        private int categoryTitleCategory;

        private int categoryId;

        public string NominalCode
        {
            get { return nominalCode; }
            set { nominalCode = value; }
        }

        public string NomCodeHigh
        {
            get { return nomCodeHigh; }
            set { nomCodeHigh = value; }
        }

        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public string CategoryTitleTitle
        {
            get { return categoryTitleTitle; }
            set { categoryTitleTitle = value; }
        }

        public decimal MonetaryValue
        {
            get { return monetaryValue; }
            set { monetaryValue = value; }
        }

        /// <summary>
        /// Set by the builders from a range test on SageCategoryId; both possible values are
        /// constants in those builders.
        /// </summary>
        public int IncomeFlag
        {
            get { return incomeFlag; }
            set { incomeFlag = value; }
        }

        /// <summary>
        /// Set to 0 or 1 by the builders from a comparison on SageCategoryId.
        /// </summary>
        public int GrossNetFlag
        {
            get { return grossNetFlag; }
            set { grossNetFlag = value; }
        }

        /// <summary>
        /// Holds a cumulative balance from BuildRows(ChartValues), or a previous-period balance from the
        /// paired builder.
        /// </summary>
        public decimal MonetaryValueYearToDate
        {
            get { return monetaryValueYearToDate; }
            set { monetaryValueYearToDate = value; }
        }

        /// <summary>
        /// Carries the line's SageCategoryId; GetRows filters on it to pick rows for the totals.
        /// </summary>
        public int CategoryTitleCategory
        {
            get { return categoryTitleCategory; }
            set { categoryTitleCategory = value; }
        }

        /// <summary>
        /// Holds the BalanceLineId only when set by the paired builder, which matches it against
        /// previous lines; the single-data builder leaves it 0.
        /// </summary>
        public int CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }
    }
}
