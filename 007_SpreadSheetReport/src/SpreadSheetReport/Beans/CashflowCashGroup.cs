using System;
using FlexCel.Report;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    /// Data model and interaction for Cashflow Cash category
    /// </summary>
    public class CashflowCashGroup : CashflowGroup
    {
        private DateTime openingBalanceDate;

        /// <summary>
        /// DataObject COAGrouping Balance Sheet
        /// </summary>
        /// <param name="categoryName">
        /// The category Name from Core - needs to be Opening or Closing
        /// </param>
        /// <param name="tableDataList">
        /// The data to be included
        /// </param>
        public CashflowCashGroup(string categoryName, VirtualDataTable tableDataList)
            : base(categoryName, tableDataList)
        {
        }

        /// <summary>
        /// Gets or sets the opening balance date - sometimes it may be the last day of the previous financial year
        /// </summary>
        public DateTime OpeningBalanceDate
        {
            get { return this.openingBalanceDate; }
            set { this.openingBalanceDate = value; }
        }
    
        /// <summary>
        /// Adds a BeanCategory for the nominal code of each cashflow line
        /// </summary>
        /// <param name="categories">
        /// The collection the categories are added to
        /// </param>
        protected override void CreateMonetaryCategoryList(BeanCategoryCollection categories)
        {
            foreach (var cashflowLine in this.TableDataList)
            {
                var nominalCode = cashflowLine.GetNominalCode();
                // Each line becomes its own level 2 category named after its nominal code, with id
                // 0. A JoinCategories lookup by id would therefore fail on duplicate keys.
                categories.Add(new BeanCategory(0, nominalCode, new string[1] { nominalCode }, 2));
            }
        }

        /// <summary>
        /// Creates the category collection for the cashflow lines
        /// </summary>
        /// <returns>
        /// The new category collection
        /// </returns>
        public override BeanCategoryCollection CreateBeanCategory()
        {
            // The collection is created with 0 and filled from the table lines only.
            var category = new BeanCategoryCollection(0);
            this.CreateMonetaryCategoryList(category);
            return category;
        }

        /// <summary>
        /// Gets the correct column based on the name passed into the Core class
        /// </summary>
        /// <param name="columnName">
        /// The column name defined in the core
        /// </param>
        /// <returns>
        /// The index of the column in the virtual data table
        /// </returns>
        public override int GetColumn(string columnName)
        {
            // Column lookup goes through CashflowCashLine, so the names must match that class's
            // columns.
            return CashflowCashLine.GetColumn(columnName);
        }
    }
}
