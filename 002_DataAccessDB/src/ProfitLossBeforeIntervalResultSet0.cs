/*
 * Holds a nullable Profit together with an integer PreIntervalFlag; Profit reads back as null when
 * unset and PreIntervalFlag as 0.
 */
using System;
namespace DataAccessDB
{
    public class ProfitLossBeforeIntervalResultSet0    
    {
	    private Int32 _preIntervalFlag;
	    private Decimal? _profit;

	    public virtual Int32 PreIntervalFlag
	    {
		    get { return _preIntervalFlag; }
            set { _preIntervalFlag = value; }
	    }
	    public virtual Decimal? Profit
	    {
		    get { return _profit; }
            set { _profit = value; }
	    }
    }
}
