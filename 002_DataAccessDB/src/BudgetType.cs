/*
 * Distinguishes company-level budgets from department-level budgets.
 */
namespace DataAccessDB
{
    public enum BudgetType
    {
        Company,
        Department,
    }
}
