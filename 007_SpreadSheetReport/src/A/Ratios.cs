/*
 * Builds lists of records whose string properties hold report expressions such as
 * "=Sales.Item(2).", not figures, with one record for each index from 0 to count - 1.
 * ProfitAndLossValues holds the shared Date, the profit-and-loss fields and the expression builder
 * GetFieldExpression. BalanceValues and CashFlowValues derive from it, reuse that builder for
 * their own fields, and declare their own GetLast and CreateItem. Because the signatures match,
 * these hide the base methods rather than override them, so calling GetLast through a
 * ProfitAndLossValues reference runs the base version. The instance GetLast is called on only
 * provides access to the builder and contributes no data.
 */
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Balance
    /// </summary>
    public class BalanceValues : ProfitAndLossValues
    {
        private string fixedAssets;
        private string currentAssets;
        private string currentLiabilities;
        private string longTermLiabilities;
        private string capitalAndReserves;

        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceValues()
        {
        }

        /// <summary>
        /// Fixed Assets value
        /// </summary>
        public string FixedAssets
        {
            get { return fixedAssets; }
            set { fixedAssets = value; }
        }

        /// <summary>
        /// Current Assets value
        /// </summary>
        public string CurrentAssets
        {
            get { return currentAssets; }
            set { currentAssets = value; }
        }

        /// <summary>
        /// Current Liabilities value
        /// </summary>
        public string CurrentLiabilities
        {
            get { return currentLiabilities; }
            set { currentLiabilities = value; }
        }

        /// <summary>
        /// Long Term Liabilities value
        /// </summary>
        public string LongTermLiabilities
        {
            get { return longTermLiabilities; }
            set { longTermLiabilities = value; }
        }

        /// <summary>
        /// Capital and Reserves value
        /// </summary>
        public string CapitalandReserves
        {
            get { return capitalAndReserves; }
            set { capitalAndReserves = value; }
        }

        /// <summary>
        /// Get Last N balance values
        /// </summary>
        public List<BalanceValues> GetLast(int count)
        {
            // A count of zero returns an empty list. A negative count makes the List constructor
            // throw ArgumentOutOfRangeException.
            var values = new List<BalanceValues>(count);
            // Index 0 produces the first item, so a count of 3 yields items for indexes 0, 1 and
            // 2.
            for (int index = 0; index < count; index += 1)
            {
                values.Add(CreateItem(index));
            }
            return values;
        }

        private BalanceValues CreateItem(int index)
        {
            // Only Date and the balance fields are filled. Inherited Sales, Purchases,
            // DirectExpenses and Overheads stay null on these items.
            return new BalanceValues
            {
                Date = GetFieldExpression("Month", index),
                FixedAssets = GetFieldExpression("Fixed Assets", index),
                CurrentAssets = GetFieldExpression("Current Assets", index),
                CurrentLiabilities = GetFieldExpression("Current Liabilities", index),
                LongTermLiabilities = GetFieldExpression("Long Term Liabilities", index),
                CapitalandReserves = GetFieldExpression("Capital & Reserves", index)
            };
        }
    }

    /// <summary>
    /// Profit and loss
    /// </summary>
    public class ProfitAndLossValues
    {
        private string date;
        private string sales;
        private string purchases;
        private string directExpenses;
        private string overheads;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProfitAndLossValues()
        {
        }

        /// <summary>
        /// Month value
        /// </summary>
        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Sales value
        /// </summary>
        public string Sales
        {
            get { return sales; }
            set { sales = value; }
        }

        /// <summary>
        /// Purchases value
        /// </summary>
        public string Purchases
        {
            get { return purchases; }
            set { purchases = value; }
        }

        /// <summary>
        /// Direct Expenses
        /// </summary>
        public string DirectExpenses
        {
            get { return directExpenses; }
            set { directExpenses = value; }
        }

        /// <summary>
        /// Overheads value
        /// </summary>
        public string Overheads
        {
            get { return overheads; }
            set { overheads = value; }
        }

        /// <summary>
        /// Get Last N profit and loss values
        /// </summary>
        public List<ProfitAndLossValues> GetLast(int count)
        {
            var values = new List<ProfitAndLossValues>(count);
            for (int index = 0; index < count; index += 1)
            {
                values.Add(CreateItem(index));
            }
            return values;
        }

        private ProfitAndLossValues CreateItem(int index)
        {
            return new ProfitAndLossValues
            {
                Date = GetFieldExpression("Month", index),
                Sales = GetFieldExpression("Sales", index),
                Purchases = GetFieldExpression("Purchases", index),
                DirectExpenses = GetFieldExpression("Direct Expenses", index),
                Overheads = GetFieldExpression("Overheads", index),
            };
        }
        /// <summary>
        /// No class here overrides this. For ("Sales", 3) it returns "=Sales.Item(3).", and field
        /// names with spaces go in verbatim, as in "=Fixed Assets.Item(0).". "Month" is the only
        /// field that gets KUZ.BB appended after the dot.
        /// </summary>
        protected virtual string GetFieldExpression(string field, int index)
        {
            if (field == "Month")
            {
                return "=" + field + ".Item(" + index.ToString() + ")." + KUZ.BB;
            }
            return "=" + field + ".Item(" + index.ToString() + ").";
        }
    }

    /// <summary>
    /// Cash flow
    /// </summary>
    public class CashFlowValues : ProfitAndLossValues
    {
        private string operating;
        private string investing;
        private string financing;

        /// <summary>
        /// Constructor
        /// </summary>
        public CashFlowValues()
        {
        }

        /// <summary>
        /// Operating
        /// </summary>
        public string Operating
        {
            get { return operating; }
            set { operating = value; }
        }

        /// <summary>
        /// Investing
        /// </summary>
        public string Investing
        {
            get { return investing; }
            set { investing = value; }
        }

        /// <summary>
        /// Financing
        /// </summary>
        public string Financing
        {
            get { return financing; }
            set { financing = value; }
        }

        /// <summary>
        /// Get Last N cash flow values
        /// </summary>
        public List<CashFlowValues> GetLast(int count)
        {
            var values = new List<CashFlowValues>(count);
            for (int index = 0; index < count; index += 1)
            {
                values.Add(CreateItem(index));
            }
            return values;
        }

        private CashFlowValues CreateItem(int index)
        {
            // Only Date and the three cash-flow fields are set. The inherited profit-and-loss
            // fields stay null.
            return new CashFlowValues
            {
                Date = GetFieldExpression("Month", index),
                Operating = GetFieldExpression("Operating", index),
                Investing = GetFieldExpression("Investing", index),
                Financing = GetFieldExpression("Financing", index)
            };
        }
    }
}
