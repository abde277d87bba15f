/*
 * Chooses between Strict and Greedy handling of currency FX results.
 */
namespace DataAccessDB
{
    public enum CurrencyFxResultEnum
    {
        Strict,
        Greedy,
    }
}
