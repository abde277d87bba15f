/*
 * Selects which side of entries a cash-flow computation uses: debits, credits or both.
 */
namespace DataAccessDB
{
    public enum CashFlowComputationType
    {
        Both,
        Debit,
        Credit,
    }
}
