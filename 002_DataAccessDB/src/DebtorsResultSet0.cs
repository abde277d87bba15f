/*
 * Holds one client's balance row: client id, string id and name, the balance, a current amount and
 * four further amounts, SalesUnpaidA to SalesUnpaidD. All amounts are non-nullable decimals, so a
 * missing value reads back as 0.
 */
using System;
namespace DataAccessDB
{
    public class DebtorsResultSet0    
    {
	    private Int32 _salesClientId;
	    private System.String _salesClientSageId;
	    private System.String _salesClientName;
	    private Decimal _salesBalance;
	    private Decimal _salesCurrent;
	    /// <summary>
	    /// The four unpaid amounts are independent fields, and nothing here sums them or checks
	    /// them against SalesBalance. For example, a balance of 100 with current 40 and A to D of
	    /// 10 each is stored exactly as given.
	    /// </summary>
	    private Decimal _salesUnpaidA;
	    private Decimal _salesUnpaidB;
	    private Decimal _salesUnpaidC;
	    private Decimal _salesUnpaidD;

	    public virtual Int32 SalesClientId
	    {
		    get { return _salesClientId; }
            set { _salesClientId = value; }
	    }
	    public virtual System.String SalesClientSageId
	    {
		    get { return _salesClientSageId; }
            set { _salesClientSageId = value; }
	    }
	    public virtual System.String SalesClientName
	    {
		    get { return _salesClientName; }
            set { _salesClientName = value; }
	    }
	    public virtual Decimal SalesBalance
	    {
		    get { return _salesBalance; }
            set { _salesBalance = value; }
	    }
	    public virtual Decimal SalesCurrent
	    {
		    get { return _salesCurrent; }
            set { _salesCurrent = value; }
	    }
	    public virtual Decimal SalesUnpaidA
	    {
		    get { return _salesUnpaidA; }
            set { _salesUnpaidA = value; }
	    }
	    public virtual Decimal SalesUnpaidB
	    {
		    get { return _salesUnpaidB; }
            set { _salesUnpaidB = value; }
	    }
	    public virtual Decimal SalesUnpaidC
	    {
		    get { return _salesUnpaidC; }
            set { _salesUnpaidC = value; }
	    }
	    public virtual Decimal SalesUnpaidD
	    {
		    get { return _salesUnpaidD; }
            set { _salesUnpaidD = value; }
	    }
    }
}
