/*
 * Turns the actual intervals of a report's computed data into column headers and a matching
 * interval list.
 */
using DataAccessDB;

using SpreadSheetReport.Database;

using System.Collections.Generic;
using System.Linq;

namespace SpreadSheetReport.Beans
{
    public class CreateDateHeader : Create
    {
        public CreateDateHeader(ComputedData computedData)
        {
            this.ReportData = computedData;
        }
        public DateHeaders MakeHeader(int ordinate, out List<ComputedInterval> li)
        {
            // Only the first series with ordinate 0 is used, and First throws if there is none.
            // Pre-intervals are dropped and the rest are sorted by start date, so li and the
            // headers share one order.
            var computedDataSeriesList = this.ReportData.ComputedDataSeries.Where(x => x.DataSeriesOrdinate == 0).ToList();
            var computedDataIntervalList =
                computedDataSeriesList.First().ComputedDataIntervals.Where(x => x.PreIntervalFlag == 0).OrderBy(
                    x => x.DateFrom).ToList();
            li = computedDataIntervalList.Select(x => new ComputedInterval(x.DateFrom, x.DateTo)).ToList();
            var headers = new DateHeaders();
            foreach (var item in computedDataIntervalList)
            {
                headers.Add(item.DateTo.Date);
            }

            return headers;
        }
    }
}
