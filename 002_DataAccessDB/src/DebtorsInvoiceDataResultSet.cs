/*
 * Holds one debtor invoice row for a sales client: gross, paid and net amounts, invoice and due
 * dates, and transaction type text.
 */
using System;

namespace DataAccessDB
{
    public class DebtorsInvoiceDataResultSet
    {
        public int SalesClientId { get; set; }
        public int InvoiceId { get; set; }
        public decimal GrossAmount { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal NetAmount { get; set; }
        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public string TransactionType { get; set; }
    }
}
