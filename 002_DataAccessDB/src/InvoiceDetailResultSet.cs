/*
 * Holds one invoice detail line: id, type, transaction number, nominal code, details, net, tax and
 * gross amounts, invoice reference, a paid flag and a ledger header number. All members are
 * virtual properties over private fields with no calculations, so gross is stored as given rather
 * than derived from net and tax.
 */
using System;
namespace DataAccessDB
{
    public class InvoiceDetailResultSet    
    {
	    private Int32 _id;
	    private System.String _transactionType;
	    private Int32 _transactionNumber;
	    private System.String _nominalCode;
	    private System.String _details;
	    private Decimal _netAmount;
	    private Decimal _taxAmount;
	    private Decimal _grossAmount;
	    private System.String _invoiceReference;
	    /// <summary>
	    /// PaidFlag is an Int32 rather than a Boolean, so nothing here restricts it to 0 or 1; it
	    /// reads 0 when never set.
	    /// </summary>
	    private Int32 _paidFlag;
	    /// <summary>
	    /// LedgerHeaderNumber is a separate value from Id and TransactionNumber, and all three are
	    /// plain integers.
	    /// </summary>
	    private Int32 _ledgerHeaderNumber;

	    public virtual Int32 Id
	    {
		    get { return _id; }
            set { _id = value; }
	    }
	    public virtual System.String TransactionType
	    {
		    get { return _transactionType; }
            set { _transactionType = value; }
	    }
	    public virtual Int32 TransactionNumber
	    {
		    get { return _transactionNumber; }
            set { _transactionNumber = value; }
	    }
	    public virtual System.String NominalCode
	    {
		    get { return _nominalCode; }
            set { _nominalCode = value; }
	    }
	    public virtual System.String Details
	    {
		    get { return _details; }
            set { _details = value; }
	    }
	    public virtual Decimal NetAmount
	    {
		    get { return _netAmount; }
            set { _netAmount = value; }
	    }
	    public virtual Decimal TaxAmount
	    {
		    get { return _taxAmount; }
            set { _taxAmount = value; }
	    }
	    public virtual Decimal GrossAmount
	    {
		    get { return _grossAmount; }
            set { _grossAmount = value; }
	    }
	    public virtual System.String InvoiceReference
	    {
		    get { return _invoiceReference; }
            set { _invoiceReference = value; }
	    }
	    public virtual Int32 PaidFlag
	    {
		    get { return _paidFlag; }
            set { _paidFlag = value; }
	    }
	    public virtual Int32 LedgerHeaderNumber
	    {
		    get { return _ledgerHeaderNumber; }
            set { _ledgerHeaderNumber = value; }
	    }
    }
}
