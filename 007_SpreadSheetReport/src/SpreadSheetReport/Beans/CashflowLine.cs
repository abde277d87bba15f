/*
 * Holds a cashflow row whose only fixed column is its category description, followed by a list of
 * period amounts. GetColumnName and GetColumn convert between names and indexes with the same
 * offset GetValue uses, which lets CashflowGroup resolve names through these static methods.
 */
using CuttingEdge.Conditions;
using System;
using System.Collections.Generic;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    /// Model for some of the lines in the Cashflow Selection.
    /// </summary>
    public partial class CashflowLine : ICashflowLine
    {
        private decimal openingBalance;
        private List<decimal?> data = new List<decimal?>();

        /// <summary>
        /// With one fixed column, data name suffix N maps to column N plus 2.
        /// </summary>
        private const int ParameterCount = 1;

        private BeanCategory beanCategory;

        public CashflowLine(BeanCategory beanCategory)
        {
            this.beanCategory = beanCategory;
        }

        public decimal OpeningBalance
        {
            get
            {
                return openingBalance;
            }
            set
            {
                openingBalance = value;
            }
        }

        public List<decimal?> Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        public int ColumnCount()
        {
            return ParameterCount + data.Count;
        }

        public static string GetColumnName(int columnIndex)
        {
            if (columnIndex == 0)
                return COLUMN_Description;
            else
            {
                // Only a negative index reaches this check, and it throws.
                Condition.Requires(columnIndex < ParameterCount).IsFalse();
                // Index 2 gives suffix 0, and index 3 gives suffix 1.
                return string.Format(COLUMN_DATA, columnIndex - ParameterCount - 1);
            }
        }

        public object GetValue(int columnIndex)
        {
            if (columnIndex == 0)
                return beanCategory.Description;
            else
            {
                Condition.Requires(columnIndex >= ParameterCount);

                // Column 2 reads data[0], the inverse of the plus-two offset in GetColumn.
                var retVal = data[columnIndex - ParameterCount - 1];
                return retVal;
            }
        }
        public BeanCategory BeanCategory
        {
            get
            {
                return this.beanCategory;
            }
        }
        public void AddData(decimal? d)
        {
            data.Add(d);
        }

        public static int GetColumn(string columnName)
        {
            // The text after the first UNDERSCORE is parsed as the period number, so suffix 0
            // gives column 2. A non-numeric suffix makes int.Parse throw, and any other name
            // throws an Exception that includes the name.
            if (columnName.StartsWith(COLUMN_DATA))
            {
                var index = columnName.IndexOf(UNDERSCORE);
                string countAsString = columnName.Substring(index + 1);
                return int.Parse(countAsString) + ParameterCount + 1;
            }
            else if (columnName.Equals(COLUMN_Description))
            {
                return 0;
            }
            else
                throw new Exception("Cant find column:" + columnName);
        }
    }
}
