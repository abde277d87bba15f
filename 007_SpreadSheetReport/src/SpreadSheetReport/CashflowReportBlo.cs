using System;
using System.Collections.Generic;
using System.Linq;
using CuttingEdge.Conditions;
using DataAccessDB;
using Devart.Data.Linq;
using BeldeTro.DatabaseManager;
using BeldeTro;
using A;

namespace SpreadSheetReport
{
    /// <summary>
    /// Creates one cash-flow document per InvokeStoredProc call for a single client, using the period and
    /// interval type set by SetPeriod.
    /// </summary>
    public class CashflowReportBlo : ReportBlo
    {
        private readonly int clientId;
        private DateTime dateFrom;
        private DateTime dateTo;
        private PeriodicityEnum intervalType;

        public CashflowReportBlo(CoreDataModel dbContext, int clientId)
            : base(dbContext)
        {
            this.clientId = clientId;
        }

        public int ClientId
        {
            get
            {
                return clientId;
            }
        }

        /// <summary>
        /// Must be called before InvokeStoredProc, because InvokeStoredProc rejects a date left at DateTime.MinValue and
        /// requires dateTo to be later than dateFrom.
        /// </summary>
        public void SetPeriod(DateTime dateFrom, DateTime dateTo, PeriodicityEnum intervalType)
        {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
            this.intervalType = intervalType;
        }

        public override int InvokeStoredProc()
        {
            Condition.Requires(dateFrom).IsNotEqualTo(DateTime.MinValue);
            Condition.Requires(dateTo).IsNotEqualTo(DateTime.MinValue).IsGreaterThan(dateFrom);

            // Single throws unless exactly one client matches and that client has exactly one
            // cash-flow chart.
            Client client = base.DbContext.Clients.Single(c => (c.Id == ClientId));
            CashflowChart chart = client.CashflowCharts.Single();
            // The source chart is matched by Sage id and client, and archived charts are skipped.
            // More or fewer than one match throws.
            Chart chartSource = base.DbContext.Charts.Single(c => (c.SageId == chart.ChartSageId) && (c.Archived == false) && (c.ClientId == this.ClientId));
            ChartValueBo settings = new ChartValueBo(chartSource);
            SA sa = new SA(base.DbContext);
            ComputedData data = sa.BJ(client, settings, dateFrom, this.dateTo, intervalType, new VL(ResourceNumbers.GetInt32(668) != 0), ResourceNumbers.GetInt32(672) != 0, ResourceNumbers.GetInt32(676) != 0);
            base.DbContext.ComputedDatas.InsertOnSubmit(data);
            DataContext dataContext = base.DbContext;
            // This first submit is needed so that data.Id is assigned before the document and PRZ
            // use it.
            dataContext.SubmitChanges();

            CashflowDocument cashflowDocument = new CashflowDocument()
                {
                    CashflowChart = chart,
                    Client = client,
                    ComputedDataId = data.Id,
                    Created = DateTime.Now
                };
            base.DbContext.CashflowDocuments.InsertOnSubmit(cashflowDocument);

            CashflowDataSeries cashflowDataSeries = new CashflowDataSeries()
            {
                CashflowDocument = cashflowDocument,
                DateFrom = dateFrom,
                DateTo = this.dateTo,
                IntervalType = (int)intervalType
            };

            List<CashflowCategoryCodes> cashflowCategories = GetCashflowCategories(chart);
            // Only the series with ordinate 0 is read. Single throws if that series is missing or
            // appears twice.
            List<ComputedDataInterval> computedDataIntervals = data.ComputedDataSeries.Single(series => series.DataSeriesOrdinate == 0).ComputedDataIntervals.ToList();
            // This is a 1-based position counting only the non-pre-intervals. The net operating
            // profit amount for an interval is looked up by this position.
            var intervalsId = 1;

            var cashflowNominalCodeRepo = new PRZ(base.DbContext, data.Id);
            // Pre-intervals are skipped, so they produce no cash-flow interval and do not advance
            // intervalsId.
            foreach (ComputedDataInterval computedDataInterval in computedDataIntervals.Where(interval => interval.PreIntervalFlag == 0))
            {
                CashflowDataInterval cashflowDataInterval = new CashflowDataInterval()
                {
                    CashflowDataSeries = cashflowDataSeries,
                    DateFrom = computedDataInterval.DateFrom,
                    DateTo = computedDataInterval.DateTo
                };
                cashflowDataSeries.CashflowDataIntervals.Add(cashflowDataInterval);

                // ToDictionary throws if two storages in one interval share a nominal code.
                var computedData = computedDataInterval.ComputedDataStorages.ToDictionary(cds => cds.NominalCode, cds => cds.MonetaryValue);

                Func<CashflowCategoryCodes, UVZ<CashflowCategoryCodes, decimal>> funcA = category =>
                {
                    // A category's amount is the sum of the values of its nominal codes found in
                    // this interval. It is 0 when none of them occur.
                    var cashflowAmount = (from kv in computedData where category.NominalCodes.Contains(kv.Key) select kv.Value).Sum();
                    return new UVZ<CashflowCategoryCodes, decimal>(category, cashflowAmount);
                };

                Func<UVZ<CashflowCategoryCodes, decimal>, CashflowDataStorage> funcB = category =>
                {
                    var cashflowStorage = new CashflowDataStorage()
                    {
                        CashflowActivityId = category.category.CashflowActivityId,
                        CashflowCategoryId = category.category.CategoryId
                    };
                    cashflowStorage.CashflowCategoryName = category.category.Description;
                    // The net operating profit category ignores the summed amount and takes its
                    // value from PRZ for the current interval position.
                    cashflowStorage.Amount = category.category.IsNetOperatingProfit ? cashflowNominalCodeRepo.SZ(intervalsId) : category.amount;
                    cashflowStorage.CashflowDataInterval = cashflowDataInterval;
                    return cashflowStorage;
                };

                // The lambdas capture intervalsId. Enumerating here, before the increment below,
                // ties each storage to the correct interval.
                foreach (var newCashflow in cashflowCategories.Select(funcA).Select(funcB))
                {
                    cashflowDataInterval.CashflowDataStorages.Add(newCashflow);
                }

                intervalsId += 1;
            }

            // A single submit saves the document, the series, the intervals and the storages
            // together. The document Id is only valid after this.
            dataContext.SubmitChanges();

            CashflowCashSeriesReportBlo cashSeriesBlo = new CashflowCashSeriesReportBlo(base.DbContext, cashflowDocument.Id);
            cashSeriesBlo.InvokeStoredProc();

            return cashflowDocument.Id;
        }

        /// <summary>
        /// Categories are returned activity by activity, and sorted by SortOrder within each
        /// activity.
        /// </summary>
        private List<CashflowCategoryCodes> GetCashflowCategories(CashflowChart chart)
        {
            List<CashflowCategoryCodes> categories = new List<CashflowCategoryCodes>();
            foreach (CashflowActivity activity in chart.CashflowActivities)
            {
                var selected = from category in (activity.CashflowCategories)
                                orderby category.SortOrder
                                select 
                                new CashflowCategoryCodes(category.Id, category.Name, category.CashflowActivityId,
                                    category.SortOrder == activity.CashflowCategories.Min(cat => cat.SortOrder) &&
                                    (int)activity.ActivityType == (int)ActivityType.NetProfitFromOperations ? true : false)
                                    {NominalCodes = (from code in category.ChartNominalCodes select code.NominalCode).ToList()};
                categories.AddRange(selected);
            }
            return categories;
        }
    }
}
