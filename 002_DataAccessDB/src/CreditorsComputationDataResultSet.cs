/*
 * Holds one transaction line keyed by PurchaseClientId: the client's integer and string ids,
 * import and header ids, date, transaction type id and name, gross, net and tax amounts, an
 * optional due date, details text and an invoice reference. All members are virtual properties
 * over private fields and do no arithmetic, so nothing here keeps gross equal to net plus tax.
 * Amounts read as 0 when unset, so a zero amount and a missing one look the same.
 */
using System;
namespace DataAccessDB
{
    public class CreditorsComputationDataResultSet    
    {
        private Int32 _purchaseClientId;
	    /// <summary>
	    /// PurchaseClientSageId is a string, unlike the Int32 PurchaseClientId, so leading zeros or
	    /// letters in it are kept exactly as given.
	    /// </summary>
	    private System.String _purchaseClientSageId;
	    private Int32 _importId;
	    private Int32 _purchaseHeaderId;
	    private DateTime _date;
	    private Int32 _transactionTypeId;
	    private System.String _transactionType;
	    private Decimal _grossAmount;
	    private Decimal _netAmount;
	    private Decimal _taxAmount;
	    /// <summary>
	    /// DueDate is the only nullable date, and null means none was set; Date itself cannot be
	    /// null and reads DateTime.MinValue when unset.
	    /// </summary>
	    private DateTime? _dueDate;
	    private System.String _details;
	    private System.String _invoiceReference;

	    public virtual Int32 PurchaseClientId
	    {
		    get { return _purchaseClientId; }
            set { _purchaseClientId = value; }
	    }
	    public virtual System.String PurchaseClientSageId
	    {
		    get { return _purchaseClientSageId; }
            set { _purchaseClientSageId = value; }
	    }
	    public virtual Int32 ImportId
	    {
		    get { return _importId; }
            set { _importId = value; }
	    }
	    public virtual Int32 PurchaseHeaderId
	    {
		    get { return _purchaseHeaderId; }
            set { _purchaseHeaderId = value; }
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
