/*
 * Links an invoice to one payment: both ids, both type strings, both dates and the amount paid.
 * Dates that are never set read back as DateTime.MinValue.
 */
using System;
namespace DataAccessDB
{
    public class CalculatorPaymentDataSet    
    {
        public Int32 InvoiceId { get; set; }
        public Int32 PaymentId { get; set; }
        public String InvoiceType { get; set; }
        public String PaymentType { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime PaymentDate { get; set; }
        public Decimal PaidAmount { get; set; }
    }
}
