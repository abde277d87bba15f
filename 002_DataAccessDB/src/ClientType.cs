/*
 * Tells a single company client apart from a consolidated company client.
 */
namespace DataAccessDB
{
    public enum ClientType
    {
        Company,
        ConsolidatedCompany
    }
}
