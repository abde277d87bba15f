/*
 * Carries invoice data for a report. InvoiceLine is a plain settable row of invoice fields.
 * InvoiceBean pairs a table name and a customer name with a sequence of such rows and exposes them
 * read-only through IInvoiceTable.
 */
using System;
using System.Collections.Generic;
using FlexCel.Report;

namespace SpreadSheetReport.Beans
{
    public class InvoiceLine
    {
        public string TransactionType
        { get; set; }

        public Int32 TransactionNumber
        { get; set; }

        public String Description
        { get; set; }

        public Decimal NetAmount
        { get; set; }

        public Decimal TaxAmount
        { get; set; }

        public Decimal GrossAmount
        { get; set; }

        public String InvoiceReference
        { get; set; }

        public Decimal PaidBalance
        { get; set; }

        public DateTime Issued
        { get; set; }

        public DateTime DueDate
        { get; set; }
        public String FlagPaid
        { get; set; }

    }

    public class InvoiceBean : IInvoiceTable
    {
        private readonly String _TableName;
        private readonly String _CustomerName;
        private readonly IEnumerable<InvoiceLine> _data;

        /// <summary>
        /// All three values are kept exactly as passed, with no null check. The sequence is held by
        /// reference, so a deferred query passed here runs again each time BeanData is enumerated.
        /// </summary>
        public InvoiceBean(String tableName, String customerName, IEnumerable<InvoiceLine> data)
        {
            _TableName = tableName;
            _CustomerName = customerName;
            _data = data;
        }

        public String TableName { get { return _TableName; } }
        public String CustomerName { get { return _CustomerName; } }

        public IEnumerable<InvoiceLine> BeanData { get { return _data; } }
    }
}
