/*
 * Holds one category row: a title id and title, category and raw ids, a name, a Low and High
 * string pair, a nullable FlagAssetLiability and an integer ExpandAccountsFlag.
 */
using System;
namespace DataAccessDB
{
    public class ChartCategoriesResultSet0    
    {
	    private Int32 _categoryTitleId;
	    private System.String _title;
	    private Int32 _categoryId;
	    /// <summary>
	    /// FlagAssetLiability is the only nullable member, so it alone can read back as null; the
	    /// other integers read as 0 when never set.
	    /// </summary>
	    private Int32? _flagAssetLiability;
	    private System.String _low;
	    private System.String _high;
	    private System.String _name;
	    private Int32 _categoryRawId;
	    /// <summary>
	    /// ExpandAccountsFlag is an Int32, not a Boolean, so it can hold values other than 0 and 1;
	    /// nothing here limits it.
	    /// </summary>
	    private Int32 _expandAccountsFlag;

	    public virtual Int32 CategoryTitleId
	    {
		    get { return _categoryTitleId; }
            set { _categoryTitleId = value; }
	    }
	    public virtual System.String Title
	    {
		    get { return _title; }
            set { _title = value; }
	    }
	    public virtual Int32 CategoryId
	    {
		    get { return _categoryId; }
            set { _categoryId = value; }
	    }
	    public virtual Int32? FlagAssetLiability
	    {
		    get { return _flagAssetLiability; }
            set { _flagAssetLiability = value; }
	    }
	    public virtual System.String Low
	    {
		    get { return _low; }
            set { _low = value; }
	    }
	    public virtual System.String High
	    {
		    get { return _high; }
            set { _high = value; }
	    }
	    public virtual System.String Name
	    {
		    get { return _name; }
            set { _name = value; }
	    }
	    public virtual Int32 CategoryRawId
	    {
		    get { return _categoryRawId; }
            set { _categoryRawId = value; }
	    }
	    public virtual Int32 ExpandAccountsFlag
	    {
		    get { return _expandAccountsFlag; }
            set { _expandAccountsFlag = value; }
	    }
    }
}
