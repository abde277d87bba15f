/*
 * Holds a report category id paired with a decimal budgeted amount, through plain get/set
 * properties.
 */
namespace A
{
	class BudgetCategoryAmount
	{
		public BudgetCategoryAmount ()
		{
		}

		int reportCategoryId;
		public int ReportCategoryId
		{
			get { return reportCategoryId; }
			set { reportCategoryId = value; }
		}
		decimal budgetedAmount;
		public decimal BudgetedAmount
		{
			get { return budgetedAmount; }
			set { budgetedAmount = value; }
		}
	}
}
