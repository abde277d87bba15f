/*
 * Base for the report builders: holds computed report data and a data-retrieval object that
 * subclasses assign and then query.
 */
using DataAccessDB;

namespace SpreadSheetReport.Beans
{
    public class Create
    {
        protected ComputedData _cd;
        protected DataRetrieval _dataRetrieval;

        public DataRetrieval DataRetrieval
        {
            get
            {
                return _dataRetrieval;
            }
            set
            {
                _dataRetrieval = value;
            }
        }
    }
}
