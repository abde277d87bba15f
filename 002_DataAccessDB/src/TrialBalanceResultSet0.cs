/*
 * Holds a nominal code, its narrative and one signed amount, which is shown as either Debit or
 * Credit.
 */
using System;
namespace DataAccessDB
{
    public class TrialBalanceResultSet0    
    {
	    private System.String _nominalCode;
	    private System.String _nominalCodeNarrative;
	    private Decimal? _amount;

	    public virtual System.String NominalCode
	    {
		    get { return _nominalCode; }
            set { _nominalCode = value; }
	    }
	    public virtual System.String NominalCodeNarrative
	    {
		    get { return _nominalCodeNarrative; }
            set { _nominalCodeNarrative = value; }
	    }
	    public virtual Decimal? Debit
	    {
		    // Debit and Credit are both derived from Amount. For example, 250 gives Debit 250 and
		    // Credit null, -80 gives Debit null and Credit -80, 0 counts as a debit, and a null
		    // amount gives null for both.
		    get { return _amount >= 0 ? _amount : default(decimal?); }
	    }
	    public virtual Decimal? Credit
	    {
		    get { return _amount < 0 ? _amount : default(decimal?); }
	    }
	    public Decimal? Amount
	    {
		    get { return _amount; }
            set { _amount = value; }
	    }
    }
}
