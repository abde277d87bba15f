/*
 * Holds one monetary value keyed by a department id and a nominal code string.
 */
using System;
namespace DataAccessDB
{
    public class BudgetActualsManagementAccountSet    
    {
        public Int32 DepartmentId { get; set; }
        public String NominalCode { get; set; }
        public Decimal MonetaryValue { get; set; }
    }
}
