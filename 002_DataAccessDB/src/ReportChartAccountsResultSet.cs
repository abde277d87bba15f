/*
 * Pairs a nominal code and its name with a category id and an account id.
 */
namespace DataAccessDB
{
    public class ReportChartAccountsResultSet    
    {
        public string NominalCode { get; set; }
        public int CategoryId { get; set; }
        public string NominalCodeName { get; set; }
        public int AccountId { get; set; }
    }
}
