/*
 * Pairs a budget id and name with counts of its departments and divisions.
 */
namespace DataAccessDB
{
    public class BudgetSelector
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CountDepartments { get; set; }
        public int CountDivisions { get; set; }
    }
}
