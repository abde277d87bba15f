/*
 * Loads creditor lines for a CreditorAnalysis from the database into a DebtorsTable. It can also
 * condense such a table into its fifteen largest lines plus one Others line. GetData builds a new
 * command on the shared context at each call and keeps it in DataRetrieval.
 */
using SpreadSheetReport.Action.Pporac;
using SpreadSheetReport.Database;

using System.Linq;

using DataAccessDB;


namespace SpreadSheetReport.Beans
{
    public class CreateCreditorData : BaseActionData
    {
        protected readonly CreditorAnalysis CreditorAnalysis;
        private BaseCreditorsCommand dataRetrieval;

        public CreateCreditorData(CreditorAnalysis pporacReportQueryParameter, CoreDataModel dataContext) : base(dataContext)
        {
            this.CreditorAnalysis = pporacReportQueryParameter;
        }

        protected BaseCreditorsCommand DataRetrieval
        {
            get { return dataRetrieval; }
            set { dataRetrieval = value; }
        }

        public IDebtorsTable GetData()
        {
            DataRetrieval = new CreditorsCommand(DbContext);
            var dataList = DataRetrieval.Retrieve(CreditorAnalysis);
            var data = new DebtorsTable();
            foreach (var item in dataList)
            {
                var line = new DebtorsLine(item);
                data.AddLine(line);
            }
            return data;
        }


        public IDebtorsTable CreateTopFifteen(IDebtorsTable table)
        {
            // Lines are ranked by SalesBalance, largest first, and every line after the first
            // fifteen goes into the remainder, however many there are.
            var topFifteen = table.BeanData.OrderByDescending(x => x.SalesBalance).Take(15).ToList();
            var lastTwentyFive = table.BeanData.OrderByDescending(x => x.SalesBalance).Skip(15).ToList();

            // Each Others column is the sum of that column over the remainder. With 40 lines it
            // sums 25 of them, and with fifteen or fewer the remainder is empty and every sum is
            // zero.
            var last = new DebtorsLine("Others", lastTwentyFive.Sum(x => x.SalesBalance), lastTwentyFive.Sum(x => x.SalesCurrent),
                lastTwentyFive.Sum(x => x.SalesUnpaidA),
                lastTwentyFive.Sum(x => x.SalesUnpaidB),
                lastTwentyFive.Sum(x => x.SalesUnpaidC),
                lastTwentyFive.Sum(x => x.SalesUnpaidD),
                lastTwentyFive.Sum(x => x.SalesYearToDate),
                lastTwentyFive.Sum(x => x.SalesUnpaidFuture));

            topFifteen.Add(last);

            var retVal = new DebtorsTable();
            retVal.TableName = "Top Fifteen";
            retVal.LoadData(topFifteen);

            return retVal;
        }
    }
}
