/*
 * Builds column headers and intervals for a report that places budget or forecast periods after
 * the actual ones.
 */
using System.Linq;

using DataAccessDB;

using SpreadSheetReport.Database;

using System.Collections.Generic;

namespace SpreadSheetReport.Beans
{
    public class CreateDateHeaderBudgeForecast : Create
    {
        private BudgetForecastDocument budgetForecastDocument;

        public CreateDateHeaderBudgeForecast(ComputedData computedData, BudgetForecastDocument budgetForecastDocument)
        {
            this.ReportData = computedData;
            this.budgetForecastDocument = budgetForecastDocument;
        }



        public DateHeaders MakeHeader(out List<ComputedInterval> li)
        {
            var computedDataSeriesList = this.ReportData.ComputedDataSeries.Where(x => x.DataSeriesOrdinate == 0).ToList();
            // The actual intervals come from the first series with ordinate 0 and exclude
            // pre-intervals. The forecast intervals come from the first budget forecast series.
            // Each list is sorted by start date.
            var computedDataIntervalList = computedDataSeriesList.First().ComputedDataIntervals.Where(x => x.PreIntervalFlag == 0).OrderBy(x => x.DateFrom).ToList();
            var bfDataIntervalList = budgetForecastDocument.BudgetForecastDataSeries.First().BudgetForecastDataIntervals.ToList().OrderBy(x => x.DateFrom).ToList();

            li = computedDataIntervalList.Select(x => new ComputedInterval(x.DateFrom, x.DateTo)).ToList();
            // Forecast intervals are appended after the actual ones without sorting again. Three
            // actual and two forecast periods give five entries with the forecast at positions 3
            // and 4, and the headers below follow that same order.
            li.AddRange(bfDataIntervalList.Select(x => new ComputedInterval(x.DateFrom, x.DateTo)).ToList());

            var headers = new DateHeaders();
            foreach (var item in computedDataIntervalList)
            {
                headers.Add(item.DateTo.Date);
            }

            foreach (var item in bfDataIntervalList)
            {
                headers.Add(item.DateTo.Date);
            }

            return headers;
        }
    }
}
