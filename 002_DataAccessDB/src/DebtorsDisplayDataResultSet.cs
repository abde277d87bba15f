/*
 * Holds one transaction line keyed by SalesClientId and shaped like
 * CreditorsComputationDataResultSet: the client's integer and string ids, import and header ids,
 * date, transaction type id and name, gross, net and tax amounts, an optional due date, details
 * and an invoice reference, plus a PaidFlag integer. None of the members computes anything; each
 * only stores what is assigned.
 */
using System;
namespace DataAccessDB
{
    public class DebtorsDisplayDataResultSet    
    {
	    /// <summary>
	    /// PaidFlag is a non-virtual auto-property declared ahead of the backing fields, so unlike
	    /// the other members a derived class cannot override it; being an int, it is not limited to
	    /// 0 or 1.
	    /// </summary>
	    public int PaidFlag {get;set;}
        private Int32 _salesClientId;
	    private System.String _salesClientSageId;
	    private Int32 _importId;
	    private Int32 _salesHeaderId;
	    private DateTime _date;
	    private Int32 _transactionTypeId;
	    private System.String _transactionType;
	    private Decimal _grossAmount;
	    private Decimal _netAmount;
	    private Decimal _taxAmount;
	    /// <summary>
	    /// DueDate is the only nullable value. An unset Date reads as DateTime.MinValue and unset
	    /// amounts read as 0, so a zero amount and a missing one look alike.
	    /// </summary>
	    private DateTime? _dueDate;
	    private System.String _details;
	    private System.String _invoiceReference;

	    public virtual Int32 SalesClientId
	    {
		    get { return _salesClientId; }
            set { _salesClientId = value; }
	    }
	    public virtual System.String SalesClientSageId
	    {
		    get { return _salesClientSageId; }
            set { _salesClientSageId = value; }
	    }
	    public virtual Int32 ImportId
	    {
		    get { return _importId; }
            set { _importId = value; }
	    }
	    public virtual Int32 SalesHeaderId
	    {
		    get { return _salesHeaderId; }
            set { _salesHeaderId = value; }
	    }
	    public virtual DateTime Date
	    {
		    get { return _date; }
            set { _date = value; }
	    }
	    public virtual Int32 TransactionTypeId
	    {
		    get { return _transactionTypeId; }
            set { _transactionTypeId = value; }
	    }
	    public virtual System.String TransactionType
	    {
		    get { return _transactionType; }
            set { _transactionType = value; }
	    }
	    public virtual Decimal GrossAmount
	    {
		    get { return _grossAmount; }
            set { _grossAmount = value; }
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
	    public virtual DateTime? DueDate
	    {
		    get { return _dueDate; }
            set { _dueDate = value; }
	    }
	    public virtual System.String Details
	    {
		    get { return _details; }
            set { _details = value; }
	    }
	    public virtual System.String InvoiceReference
	    {
		    get { return _invoiceReference; }
            set { _invoiceReference = value; }
	    }
    }
}
