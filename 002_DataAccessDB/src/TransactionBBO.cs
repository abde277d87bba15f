/*
 * Holds one transaction's amount, description, nominal code, date, id and department id.
 */
using System;

namespace DataAccessDB
{
    public class TransactionBBO
    {
        public decimal Amount { get; set; }
        public String Description { get; set; }
        public String NominalCode { get; set; }
        public DateTime Date { get; set; }
        public int Id { get; set; }
        public int DepartmentId { get; set; }
    }
}
