/*
 * Describes one transaction against a nominal code: client abbreviation, type, code, date,
 * description, amount, transaction number, department, id, currency code, interval and client ids,
 * and a Posted flag. The first nine values use explicit backing fields and the last five are
 * auto-properties. None of the values is nullable, so unset numbers read as 0 and the date as
 * DateTime.MinValue.
 */
using System;

namespace DataAccessDB
{
    public class DataDrillNominalCodeTransactionsInfo    
    {
	    private System.String _abbreviation;
	    private System.String _transactionType;
	    private System.String _nominalCode;
	    private DateTime _date;
	    private System.String _description;
	    private Decimal _amount;
	    private Int32 _transactionNumber;
	    private Int32 _departmentId;
	    private Int32 _id;

	    /// <summary>
	    /// The Description attribute text is metadata that can be read through reflection or
	    /// TypeDescriptor. It does not change the stored value, and only this property and
	    /// BaseCurrencyCode carry one.
	    /// </summary>
	    [System.ComponentModel.Description("Client Abbreviation")]
	    public System.String Abbreviation
	    {
		    get { return _abbreviation; }
            set { _abbreviation = value; }
	    }
	    public System.String TransactionType
	    {
		    get { return _transactionType; }
            set { _transactionType = value; }
	    }
	    public System.String NominalCode
	    {
		    get { return _nominalCode; }
            set { _nominalCode = value; }
	    }
	    public DateTime Date
	    {
		    get { return _date; }
            set { _date = value; }
	    }
	    public System.String Description
	    {
		    get { return _description; }
            set { _description = value; }
	    }
	    public Decimal Amount
	    {
		    get { return _amount; }
            set { _amount = value; }
	    }
	    public Int32 TransactionNumber
	    {
		    get { return _transactionNumber; }
            set { _transactionNumber = value; }
	    }
	    public Int32 DepartmentId
	    {
		    get { return _departmentId; }
            set { _departmentId = value; }
	    }
	    public Int32 Id
	    {
		    get { return _id; }
            set { _id = value; }
	    }
	    
        [System.ComponentModel.Description("Currency")]
        public String BaseCurrencyCode { get; set; }

        public Int32 IntervalId { get; set; }
        public Int32 ClientId { get; set; }
        /// <summary>
        /// Posted reads false for any row that never sets it.
        /// </summary>
        public Boolean Posted { get; set; }
    }
}
