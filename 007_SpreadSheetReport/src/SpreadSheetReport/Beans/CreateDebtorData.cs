/*
 * Builds a debtor table from the analysis rows that the ALTAS retrieval returns for the stored
 * DebtorAnalysis, and can shrink any debtor table to its highest sales-balance rows plus one
 * summary line. CreateDataBean creates the retrieval object itself, and MandateTopTenAndOthers
 * works only on the table passed to it.
 */
using DataAccessDB;
using System.Linq;
using ALTAS = A.BL;
using SpreadSheetReport;

namespace SpreadSheetReport.Beans
{
    public class CreateDebtorData : A.EA
    {
        /// <summary>
        /// The analysis request handed to the retrieval on each CreateDataBean call; it is set once
        /// in the constructor.
        /// </summary>
        protected readonly DebtorAnalysis _data;
        protected A.SC _dataretrieval;

        public CreateDebtorData(DebtorAnalysis data, CoreDataModel context)
            : base(context)
        {
            _data = data;
        }

        public A.SC DataRetrieval
        {
            get { return _dataretrieval; }
            set { _dataretrieval = value; }
        }

        public IDebtorsTable CreateDataBean()
        {
            // A new retrieval object is built on every call, replacing any object assigned through
            // DataRetrieval before.
            _dataretrieval
                = new ALTAS(DbContext);

            var enuData = _dataretrieval
                .GetDebtorAnalysisSentences(_data);

            var beanData = new DebtorsTable();
            // One DebtorsLine per returned item, in the retrieval's order; an empty result gives
            // an empty table.
            foreach (var item in enuData)
            {
                var line = new DebtorsLine(item);
                beanData.AddLine(line);
            }

            return beanData;
        }

        public IDebtorsTable MandateTopTenAndOthers(IDebtorsTable beanData)
        {
            // Keeps the first rows by descending SalesBalance, as many as resource number 2936
            // gives, or all rows if there are fewer.
            var topdata
                = beanData.BeanData
                .OrderByDescending(x => x.SalesBalance)
                .Take(A.ResourceNumbers.GetInt32(2936))
                .ToList();

            // The rows after the count from resource number 2940 are summed column by column; if
            // none remain, every sum is zero.
            var baotdata
                = beanData.BeanData
                .OrderByDescending(x => x.SalesBalance)
                .Skip(A.ResourceNumbers.GetInt32(2940))
                .ToList();
            var othersLine
                = new DebtorsLine
                (A.ResourceStrings.GetString(5556),
                baotdata.Sum(x=>x.SalesBalance),
                baotdata.Sum(x => x.SalesCurrent),
                baotdata.Sum(x => x.SalesUnpaidA),
                baotdata.Sum(x => x.SalesUnpaidB),
                baotdata.Sum(x => x.SalesUnpaidC),
                baotdata.Sum(x => x.SalesUnpaidD),
                baotdata.Sum(x => x.SalesYearToDate),
                baotdata.Sum(x => x.SalesUnpaidFuture));

            // The others line always goes last, after the top rows, even when all its sums are
            // zero.
            topdata.Add(othersLine);
            var sentence = new DebtorsTable();
            sentence.TableName = A.ResourceStrings.GetString(5565);
            sentence.LoadData(topdata);
            return sentence;
        }
    }
}
