/*
 * Lets rows that carry an Amount compute their cumulative Balance from the previous one.
 */
namespace DataAccessDB
{
    public interface IRunningBalance
    {
        decimal Balance { get; set; }
        decimal Amount { get; set; }

        void SetRunningBalance(decimal previousRunningBalance, bool needsFx);
    }
}
