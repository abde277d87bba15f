/*
 * Holds one transaction's amount, description, nominal code, date, id and department id as
 * settable properties, with no logic.
 */
using System;

namespace BeldeTro
{
    public class TransactionBBO
    {
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public string NominalCode { get; set; }
        public DateTime Date { get; set; }

        public int Id { get; set; }
        public int DepartmentId { get; set; }
    }
}
