/*
 * Holds a single department id, which reads 0 when never set.
 */
using System;
namespace DataAccessDB
{
    public class UsedDepartmentsForClientResultSet0    
    {
	    private Int32 _departmentid;

	    public virtual Int32 Departmentid
	    {
		    get { return _departmentid; }
            set { _departmentid = value; }
	    }
    }
}
