/*
 * Holds one balance with a category id and a title; both the id and the balance are nullable, so
 * either can read back as null where a plain value type would read 0.
 */
using System;
namespace DataAccessDB
{
    public class ProfitLossPreviousYearResultSet0    
    {
	    private Int32? _sageCategoryId;
	    private System.String _categoryTitleTitle;
	    private Decimal? _balance;

	    public virtual Int32? SageCategoryId
	    {
		    get { return _sageCategoryId; }
            set { _sageCategoryId = value; }
	    }
	    public virtual System.String CategoryTitleTitle
	    {
		    get { return _categoryTitleTitle; }
            set { _categoryTitleTitle = value; }
	    }
	    public virtual Decimal? Balance
	    {
		    get { return _balance; }
            set { _balance = value; }
	    }
    }
}
