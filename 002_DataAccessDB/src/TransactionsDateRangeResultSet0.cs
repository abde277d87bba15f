/*
 * Holds a minimum and a maximum date; both read DateTime.MinValue when unset, and nothing here
 * checks that DateMin is not after DateMax.
 */
using System;
namespace DataAccessDB
{
    public class TransactionsDateRangeResultSet0    
    {
	    private DateTime _dateMin;
	    private DateTime _dateMax;

	    public DateTime DateMin
	    {
		    get { return _dateMin; }
            set { _dateMin = value; }
	    }
	    public DateTime DateMax
	    {
		    get { return _dateMax; }
            set { _dateMax = value; }
	    }
    }
}
