/*
 * Holds a nominal code, its name and a category id; ChartAccountsCategorizationResultSet derives
 * from this class.
 */
using System;
namespace DataAccessDB
{
    public class ChartAccountsResultSet0    
    {
	    private System.String _nominalCode;
	    private Int32 _categoryId;
	    private System.String _nominalCodeName;

	    /// <summary>
	    /// All three properties are virtual, so a derived class can override how any of them is
	    /// read or stored.
	    /// </summary>
	    public virtual System.String NominalCode
	    {
		    get { return _nominalCode; }
            set { _nominalCode = value; }
	    }
	    public virtual Int32 CategoryId
	    {
		    get { return _categoryId; }
            set { _categoryId = value; }
	    }
	    public virtual System.String NominalCodeName
	    {
		    get { return _nominalCodeName; }
            set { _nominalCodeName = value; }
	    }
    }
}
