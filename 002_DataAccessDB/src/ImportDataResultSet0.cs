/*
 * Holds one dated line with a nominal code, texts, ids and debit and credit values, and filters
 * the debit and credit values by sign when they are read.
 */
using System;
namespace DataAccessDB
{
    public class ImportDataResultSet0    
    {
	    private DateTime _date;
	    private System.String _nominalCode;
	    private System.String _narrative;
	    private System.String _description;
	    private Decimal? _debit;
	    private Decimal? _credit;
	    private Int32 _transactionNumber;
	    private Int32 _id;

	    public virtual DateTime Date
	    {
		    get { return _date; }
            set { _date = value; }
	    }
	    public virtual System.String NominalCode
	    {
		    get { return _nominalCode; }
            set { _nominalCode = value; }
	    }
	    public virtual System.String Narrative
	    {
		    get { return _narrative; }
            set { _narrative = value; }
	    }
	    public virtual System.String Description
	    {
		    get { return _description; }
            set { _description = value; }
	    }
	    public virtual Decimal? Debit
	    {
		    // The getter returns the stored value only when it is zero or positive. Setting Debit
		    // to -5 reads back as null, and null stays null because a lifted comparison with null
		    // is false.
		    get { return _debit >= 0 ? _debit : default(decimal?); }
            set { _debit = value; }
	    }
	    public virtual Decimal? Credit
	    {
		    // Credit reads back only when negative: -20 returns -20, while 0 or 15 return null.
		    // The two fields are stored separately, so a line may show both or neither.
		    get { return _credit < 0 ? _credit : default(decimal?); }
            set { _credit = value; }
	    }
	    public virtual Int32 TransactionNumber
	    {
		    get { return _transactionNumber; }
            set { _transactionNumber = value; }
	    }
	    public int DepartmentId { get; set; }
	    public virtual Int32 Id
	    {
		    get { return _id; }
            set { _id = value; }
	    }
    }
}
