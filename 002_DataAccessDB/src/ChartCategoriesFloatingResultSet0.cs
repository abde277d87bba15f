/*
 * Holds two categories side by side as a left half and a right half, each with an id, title,
 * category id, name and raw id, plus one Low and High string pair for the whole row. Every id is
 * nullable, so either half can be empty while the other is filled. All members are plain virtual
 * storage with no checks between them.
 */
using System;
namespace DataAccessDB
{
    public class ChartCategoriesFloatingResultSet0    
    {
	    private Int32? _leftId;
	    private System.String _leftTitle;
	    private Int32? _leftCategoryId;
	    /// <summary>
	    /// Low and High have no left or right prefix, so the row holds a single pair rather than
	    /// one per half; both are strings, not numbers.
	    /// </summary>
	    private System.String _low;
	    private System.String _high;
	    private System.String _leftName;
	    private Int32? _leftCategoryRawId;
	    /// <summary>
	    /// The right half mirrors the left fields one for one, without Low and High; its ids read
	    /// as null rather than 0 when unset, so a missing right half can be told apart from an id
	    /// of zero.
	    /// </summary>
	    private Int32? _rightId;
	    private System.String _rightTitle;
	    private Int32? _rightCategoryId;
	    private System.String _rightName;
	    private Int32? _rightCategoryRawId;

	    public virtual Int32? LeftId
	    {
		    get { return _leftId; }
            set { _leftId = value; }
	    }
	    public virtual System.String LeftTitle
	    {
		    get { return _leftTitle; }
            set { _leftTitle = value; }
	    }
	    public virtual Int32? LeftCategoryId
	    {
		    get { return _leftCategoryId; }
            set { _leftCategoryId = value; }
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
	    public virtual System.String LeftName
	    {
		    get { return _leftName; }
            set { _leftName = value; }
	    }
	    public virtual Int32? LeftCategoryRawId
	    {
		    get { return _leftCategoryRawId; }
            set { _leftCategoryRawId = value; }
	    }
	    public virtual Int32? RightId
	    {
		    get { return _rightId; }
            set { _rightId = value; }
	    }
	    public virtual System.String RightTitle
	    {
		    get { return _rightTitle; }
            set { _rightTitle = value; }
	    }
	    public virtual Int32? RightCategoryId
	    {
		    get { return _rightCategoryId; }
            set { _rightCategoryId = value; }
	    }
	    public virtual System.String RightName
	    {
		    get { return _rightName; }
            set { _rightName = value; }
	    }
	    public virtual Int32? RightCategoryRawId
	    {
		    get { return _rightCategoryRawId; }
            set { _rightCategoryRawId = value; }
	    }
    }
}
