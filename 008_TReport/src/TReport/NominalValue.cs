/*
 * Plain data holder for one nominal code's figures: the code and its high code, the category name
 * and title, the period value, the year-to-date value and a category id. Each property is a direct
 * get and set over its own private field with no checks, so strings stay null until assigned and
 * both decimals start at zero.
 */
using DataAccessDB;

namespace TReport
{
    public class NominalValue
    {
        #region Fields

        private string _nominalCode;
        private string _nomCodeHigh;
        private string _categoryName;
        private string _categoryTitle;
        private decimal _monetaryValue;
        private decimal _monetaryValueYearToDate;
        private int _categoryTitleSageCategoryId;

        #endregion

        #region Constructors
        public NominalValue()
            : base()
        {
        }
        #endregion
        #region Properties

        public string NominalCode { get { return _nominalCode; } set { _nominalCode = value; } }
        public string NomCodeHigh { get { return _nomCodeHigh; } set { _nomCodeHigh = value; } }
        public string CategoryName { get { return _categoryName; } set { _categoryName = value; } }
        /// <summary>
        /// CategoryTitleTitle is the accessor for _categoryTitle; the class has no property named
        /// CategoryTitle.
        /// </summary>
        public string CategoryTitleTitle { get { return _categoryTitle; } set { _categoryTitle = value; } }
        public decimal MonetaryValue { get { return _monetaryValue; } set { _monetaryValue = value; } }
        public decimal MonetaryValueYearToDate { get { return _monetaryValueYearToDate; } set { _monetaryValueYearToDate = value; } }
        public int CategoryTitleSageCategoryId { get { return _categoryTitleSageCategoryId; } set { _categoryTitleSageCategoryId = value; } }
        #endregion
    }
}
