/*
 * Holds one category's actual and budget figures for a profit and loss report, for the period, the
 * year to date and the whole budget. The numbers are fixed at construction, while the category
 * object is attached afterwards through Bean.
 */
using DataAccessDB;

namespace SpreadSheetReport.Beans
{
    public class ProfitLossBudgetLine
    {
        private BeanCategory _bean;
        private readonly int _categoryId;
        private readonly string _categoryName;
        private readonly decimal _actual;
        private readonly decimal _budget;
        private readonly decimal _actualYtD;
        private readonly decimal _budgetYtD;
        private readonly decimal _budgetTotal;
        private readonly int _categoryTitleCategory;

        /// <summary>
        /// Arguments go actual, budget, year-to-date actual, year-to-date budget, total budget,
        /// then the title category. The five decimals share one type, so a call with two of them
        /// swapped still compiles.
        /// </summary>
        public ProfitLossBudgetLine(int categoryId, string categoryName, decimal actual, decimal budget, decimal actYtD, decimal budYtD, decimal budTotal, int catTitleCat )
        {
            _actual = actual;
            _budget = budget;
            _actualYtD = actYtD;
            _budgetYtD = budYtD;
            _budgetTotal = budTotal;

            _categoryId = categoryId;
            _categoryName = categoryName;
            _categoryTitleCategory = catTitleCat;
        }

        public BeanCategory Bean
        {
            get { return _bean; }
            set { _bean = value; }
        }

        public int CategoryId { get { return _categoryId; } }
        public string CategoryName { get { return _categoryName; } }
        public decimal Actual { get { return _actual; } }
        public decimal Budget { get { return _budget; } }
        public decimal ActualYtD { get { return _actualYtD; } }
        public decimal BudgetYtD { get { return _budgetYtD; } }
        public decimal BudgetTotal { get { return _budgetTotal; } }
        public int CategoryTitleCategory { get { return _categoryTitleCategory; } }

        /// <summary>
        /// Reads the code from the attached category, so Bean must be set first or this throws.
        /// </summary>
        public string DisplayCode
        {
            get
            {
               return  _bean.BeanCategoryCode;
            }
        }


    }
}
