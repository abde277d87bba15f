/*
 * Holds one dated amount with its transaction type and invoice id; the first three values use
 * explicit backing fields and InvoiceId an auto-property, and none of them does more than store
 * its value.
 */
using System;
namespace DataAccessDB
{
    public class CalculatorDataResultSet    
    {
	    private DateTime _date;
	    private System.String _transactionType;
	    private Decimal _grossAmount;

	    public DateTime Date
	    {
		    get { return _date; }
            set { _date = value; }
	    }
	    public System.String TransactionType
	    {
		    get { return _transactionType; }
            set { _transactionType = value; }
	    }
	    public Decimal GrossAmount
	    {
		    get { return _grossAmount; }
            set { _grossAmount = value; }
	    }
        public Int32 InvoiceId { get; set; }
    }
}
