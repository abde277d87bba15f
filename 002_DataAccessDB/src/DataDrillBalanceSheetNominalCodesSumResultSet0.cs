/*
 * Holds one nominal code with its account name and a nullable summed amount.
 */
using System;
namespace DataAccessDB
{
    public class DataDrillBalanceSheetNominalCodesSumResultSet0    
    {
	    /// <summary>
	    /// SumAmount is Decimal?, so it can read back as null rather than 0, and any caller that
	    /// adds it up must handle that case.
	    /// </summary>
	    private Decimal? _sumAmount;
	    private System.String _nominalCode;
	    private System.String _accountName;

	    public virtual Decimal? SumAmount
	    {
		    get { return _sumAmount; }
            set { _sumAmount = value; }
	    }
	    public virtual System.String NominalCode
	    {
		    get { return _nominalCode; }
            set { _nominalCode = value; }
	    }
	    public virtual System.String AccountName
	    {
		    get { return _accountName; }
            set { _accountName = value; }
	    }
    }
}
