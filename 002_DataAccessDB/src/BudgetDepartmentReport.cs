/*
 * Carries one department row with its division details and an Included flag that reads false when
 * never set.
 */
using System;
namespace DataAccessDB
{
    public class BudgetDepartmentReport    
    {
        public Int32 SageId { get; set; }
        public Int32 SageReferenceId { get; set; }
        public String DepartmentName { get; set; }
        public Boolean Included { get; set; }
        public String DivisionName { get; set; }
        public String DivisionDescription { get; set; }
        /// <summary>
        /// Both ids are nullable, so a row can read back with no division or department id rather
        /// than 0.
        /// </summary>
        public Int32? DivisionId { get; set; }
        public Int32? DepartmentId { get; set; }
    }
}
