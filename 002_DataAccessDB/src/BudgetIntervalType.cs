/*
 * Lists budget interval lengths from Day to Year, numbered 0 to 4 by default.
 */
namespace DataAccessDB
{
    public enum BudgetIntervalType
    {
        Day,
        Week,
        Month,
        Quarter,
        Year,
    }
}
