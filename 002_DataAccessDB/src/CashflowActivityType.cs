/*
 * Classifies cash flow as operating, investing or financing, with fixed integer values 0, 1 and 2.
 */
namespace DataAccessDB
{
    public enum CashflowActivityType
    {
        Operating=0,
        Investing=1,
        Financing=2
    }
}
