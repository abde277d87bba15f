/*
 * Extends ChartAccountsResultSet0 with one integer, CategoryTitleCategory, so each instance
 * carries the code, name and category id along with this value.
 */
using System;
namespace DataAccessDB
{
    public class ChartAccountsCategorizationResultSet : ChartAccountsResultSet0    
    {
	    private Int32 _categoryTitleCategory;

	    public virtual Int32 CategoryTitleCategory
	    {
		    get { return _categoryTitleCategory; }
            set { _categoryTitleCategory = value; }
	    }
    }
}
