/*
 * Holds one cash account row of a cashflow sheet as fixed fields plus a growing list of period
 * amounts, and maps column indexes and names to those values. Columns 0 to 2 hold the nominal
 * code, the account name and the opening balance, and data columns follow them. GetColumnName and
 * GetColumn convert between names and indexes, and GetValue reads a cell by that same index.
 */
using CuttingEdge.Conditions;
using System;
using System.Collections.Generic;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    /// Model for Cashflow Cash line
    /// </summary>
    public partial class CashflowCashLine : ICashflowLine
    {
        private readonly decimal openingBalance;
        private readonly string nominalCode;
        private readonly string description;
        /// <summary>
        /// Number of fixed leading columns; every data column index is offset by it.
        /// </summary>
        protected const int ParameterCount = 3;
        /// <summary>
        /// Period amounts, kept in the order AddData appends them; null entries are stored as they
        /// are.
        /// </summary>
        private List<decimal?> data = new List<decimal?>();
        private readonly BeanCategory beanCategory;

        public CashflowCashLine(string nominalCode, string description, decimal openingBalance)
        {
            this.openingBalance = openingBalance;
            this.nominalCode = nominalCode;
            this.description = description;
            beanCategory = new BeanCategory(2, this.nominalCode, new object[] { this.nominalCode }, "Account");
        }

        public decimal OpeningBalance
        {
            get
            {
                return openingBalance;
            }
        }

        public string NominalCode
        {
            get
            {
                return nominalCode;
            }
        }

        public string Description
        {
            get
            {
                return description;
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

        /// <summary>
        /// Fixed columns plus one per stored amount, so twelve amounts give 15.
        /// </summary>
        public int ColumnCount()
        {
            return ParameterCount + data.Count;
        }

        public static string GetColumnName(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0:
                    return COLUMN_NominalCode;
                case 1:
                    return COLUMN_AccountName;
                case 2:
                    return COLUMN_OpeningBalance;
                default:
                    // Indexes 0 to 2 never reach this point, so this check throws only for a
                    // negative index.
                    Condition.Requires(columnIndex < ParameterCount).IsFalse();
                    // Index 4 gives suffix 0, which matches the offset in GetColumn and GetValue.
                    return string.Format(COLUMN_DATA, columnIndex - ParameterCount - 1);
            }
        }

        public object GetValue(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0:
                    return nominalCode;
                case 1:
                    return description;
                case 2:
                    return openingBalance;
                default:
                    Condition.Requires(columnIndex >= ParameterCount);
                    // Column 4 reads data[0], the inverse of GetColumn's offset of ParameterCount
                    // plus one, so a data name leads back to its own period.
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
            // A data name is split after its first UNDERSCORE and the suffix is parsed as an
            // integer, so suffix 0 gives column 4. int.Parse throws on a non-numeric suffix, and a
            // name that matches none of the four cases throws an Exception that includes the name.
            if (columnName.StartsWith(COLUMN_DATA))
            {
                var index = columnName.IndexOf(UNDERSCORE);
                string countAsString = columnName.Substring(index + 1);
                return int.Parse(countAsString) + ParameterCount + 1;
            }
            else if (columnName.Equals(COLUMN_OpeningBalance))
            {
                return 2;
            }
            else if (columnName.Equals(COLUMN_NominalCode))
            {
                return 0;
            }
            else if (columnName.Equals(COLUMN_AccountName))
            {
                return 1;
            }
            else
                throw new Exception("Cant find column:" + columnName);
        }
    }
}
