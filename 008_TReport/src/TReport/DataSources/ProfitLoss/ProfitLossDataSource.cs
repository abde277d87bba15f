/*
 * Turns chart values for a date range into profit and loss rows for reporting. Each builder walks
 * every interval of a ChartValues result across a fixed column range, maps each line to a row, and
 * applies BalanceSheetValueFactory.GetBasSignGeneric for selected categories. GetRows returns
 * detail values and uses flat rows only to compute the period and year-to-date totals. It may also
 * append two closing lines carrying a result from GetPreviousYearResult. GetRowsWithPreviousYear
 * instead runs a second query and matches its lines to the current rows by BalanceLineId.
 */
using System;
using System.Linq;
using A;
using DataAccessDB;

namespace TReport.DataSources.ProfitLoss
{
    public class ProfitLossDataSource
    {
        /// <summary>
        /// startDate is used by the current-range queries and by the before-interval lookup in
        /// GetPreviousYearResult; endDate ends every range.
        /// </summary>
        private readonly DateTime startDate;

        private readonly DateTime endDate;

        private readonly CoreDataModel dataModel;

        public ProfitLossDataSource(CoreDataModel dataModel, DateTime startDate, DateTime endDate)
        {
            this.dataModel = dataModel;
            this.startDate = startDate;
            this.endDate = endDate;
        }

        /// <summary>
        /// Builds two GetValues results and pairs them by category. The second result becomes the
        /// year-to-date column, so MonetaryValueYearToDate carries previous-period figures here.
        /// </summary>
        public ProfitLossRowCollection GetRowsWithPreviousYear(ChartValueBo settings, DataAccessDB.Client client, bool isStatement, bool isHideJournals)
        {
            // One getter serves both queries, so both use the same settings and client.
            var getter = new ChartValueGetter(this.dataModel, client, settings);
            var current = getter.GetValues(this.startDate, this.endDate, EL.SubTitleProfitAndLossAccount, isStatement, isHideJournals);
            // Both ranges end at endDate. Only the start of the second range comes from TransitoryReportDbService.GetPreviousYearEnd.
            var previous = getter.GetValues(new TransitoryReportDbService(this.dataModel, client).GetPreviousYearEnd(this.endDate), this.endDate, EL.SubTitleProfitAndLossAccountPreviousYear, isStatement, isHideJournals);
            return BuildRows(current, previous);
        }
        /// <summary>
        /// Builds the flat rows used for the totals in GetRows. CategoryId is never set here and
        /// stays 0; MonetaryValueYearToDate takes the cumulative balance, with null counted as 0.
        /// </summary>
        private static ProfitLossRowCollection BuildRows(ChartValues data)
        {
            var rows = new ProfitLossRowCollection();
            for (var interval = 0; interval < data.Intervals.Count(); interval++)
            {
                // The column bounds and step are fixed, so every interval contributes the same set
                // of columns.
                for (var column = NEZ.T(712); column <= NEZ.T(720); column += NEZ.T(716))
                {
                    var group = data.GetInterval(interval, column);
                    rows.AddRange(group.GetLines().Select(_ => new ProfitLossRow
                    {
                        CategoryName = _.Name,
                        CategoryTitleCategory = _.SageCategoryId,
                        CategoryTitleTitle = _.Title, 
                        GrossNetFlag = (_.SageCategoryId > NEZ.T(11560) ? 1 : 0) == NEZ.T(11564) ? 1 : 0, 
                        IncomeFlag = _.SageCategoryId > NEZ.T(11568) && _.SageCategoryId <= NEZ.T(11572) ? NEZ.T(11580) : NEZ.T(11576), 
                        MonetaryValue = _.SageCategoryId == NEZ.T(11584) ? BalanceSheetValueFactory.GetBasSignGeneric(_.Balance) : _.Balance, 
                        NominalCode = _.SageNominalId, 
                        MonetaryValueYearToDate = 
                            _.SageCategoryId == NEZ.T(11588) ? BalanceSheetValueFactory.GetBasSignGeneric(_.CumulativeBalance.GetValueOrDefault()) : _.CumulativeBalance.GetValueOrDefault()
                    }));
                }
            }
            return rows;
        }
        /// <summary>
        /// Builds current rows and fills MonetaryValueYearToDate from the previous data, matched on
        /// BalanceLineId/CategoryId. A row with no matching previous line keeps 0.
        /// </summary>
        private static ProfitLossRowCollection BuildRows(ChartValues data, ChartValues previousData)
        {
            var rows = new ProfitLossRowCollection();
            for (var interval = 0; interval < data.Intervals.Count(); interval++)
            {
                for (var column = NEZ.T(732); column <= NEZ.T(744); column += NEZ.T(740))
                {
                    var group = data.GetInterval(interval, column);
                    // The previous group is materialised once, so the lookups below do not
                    // enumerate GetInterval/GetLines again for every row.
                    var previousLines = previousData.GetInterval(interval, column).GetLines().ToList(); // Query the previous year data
                    // Rows from earlier groups come first. For example, if 5 rows already exist
                    // and this group adds 3, groupStart is 5 and Skip(5) yields only those 3.
                    var groupStart = rows.Count();
                    rows.AddRange(group.GetLines().Select(_ => new ProfitLossRow
                    {
                        CategoryName = _.Name, 
                        CategoryTitleCategory = _.SageCategoryId, 
                        CategoryTitleTitle = _.Title, 
                        GrossNetFlag = (_.SageCategoryId > NEZ.T(11592) ? 1 : 0) == NEZ.T(11596) ? 1 : 0, 
                        IncomeFlag = _.SageCategoryId > NEZ.T(11600) && _.SageCategoryId <= NEZ.T(11604) ? NEZ.T(11612) : NEZ.T(11608), 
                        MonetaryValue = _.SageCategoryId == NEZ.T(11616) ? BalanceSheetValueFactory.GetBasSignGeneric(_.Balance) : _.Balance, 
                        NominalCode = _.SageNominalId, 
                        MonetaryValueYearToDate = 0, 
                        CategoryId = _.BalanceLineId
                    }));
                    // The loop goes over only the rows added for this group.
                    foreach (var row in rows.Skip(groupStart))
                    {
                        // SingleOrDefault throws InvalidOperationException if two previous lines
                        // in the group share the same BalanceLineId.
                        var previousLine = previousLines.SingleOrDefault(_ => _.BalanceLineId == row.CategoryId);
                        // Example: a row with CategoryId 12 takes the Balance of the previous line
                        // whose BalanceLineId is 12, sign-adjusted when that line's SageCategoryId
                        // matches the tested category. With no such line, the row keeps the 0 set
                        // above.
                        if (previousLine != null) { row.MonetaryValueYearToDate = previousLine.SageCategoryId == NEZ.T(736) ? BalanceSheetValueFactory.GetBasSignGeneric(previousLine.Balance) : previousLine.Balance; }
                    }
                }
            }
            return rows;
        }

        public ValuesColumn GetRows(ChartValueBo settings, DataAccessDB.Client client, bool isStatement, bool isHideJournals)
        {
            var getter = new ChartValueGetter(this.dataModel, client, settings);
            // This report is fed by GetPreValues, not GetValues. Details and rows come from the
            // same data, and rows are used only for the two totals.
            var data = getter.GetPreValues(this.startDate, this.endDate, EL.SubTitleProfitAndLossAccount, isStatement, isHideJournals);
            var details = BuildDetailRows(data);
            var rows = BuildRows(data);
            // Each total passes two sums over rows to RQZ.Z: one over a single category, the other
            // over rows picked by the comparison test. The year-to-date total does the same using
            // MonetaryValueYearToDate.
            var periodTotal = RQZ.Z(rows.Where(_ => _.CategoryTitleCategory == NEZ.T(11620)).Sum(_ => _.MonetaryValue),
                rows.Where(_ => (_.CategoryTitleCategory == NEZ.T(11624) ? 1 : 0) == NEZ.T(11628)).Sum(_ => _.MonetaryValue));
            var yearToDateTotal = RQZ.Z(rows.Where(_ => _.CategoryTitleCategory == NEZ.T(11632))
                .Sum(_ => _.MonetaryValueYearToDate),
                    rows.Where(_ => (_.CategoryTitleCategory == NEZ.T(11636) ? 1 : 0) == NEZ.T(11640)).Sum(_ => _.MonetaryValueYearToDate));
            // Without settings.IncludePreviousYearProfit no previous-year query runs, and both closing lines get 0 as the
            // previous-year part.
            var previousYearResult = settings.IncludePreviousYearProfit ? GetPreviousYearResult(client, settings.Chart) : decimal.Zero;
            if (details.Any())
            {
                // Closing lines are added only when the last detail falls in the tested category;
                // an empty list is returned as is.
                if (details.Last().CategoryTitleSageCategoryId == NEZ.T(756))
                {
                    details.Add(new NominalValue
                    {
                        CategoryName = DEZ.J(2311),
                        CategoryTitleSageCategoryId = details.Last().CategoryTitleSageCategoryId,
                        CategoryTitleTitle = details.Last().CategoryTitleTitle,
                        MonetaryValue = periodTotal,
                        NominalCode = FQZ.Z,
                        MonetaryValueYearToDate = RQZ.Z(yearToDateTotal, previousYearResult)
                    });
                    // details.Last() now points at the line just added, which copied its category
                    // and title from the earlier last line, so both closing lines share them.
                    details.Add(new NominalValue
                    {
                        CategoryName = DEZ.J(2334),
                        CategoryTitleSageCategoryId = details.Last().CategoryTitleSageCategoryId,
                        CategoryTitleTitle = details.Last().CategoryTitleTitle,
                        MonetaryValue = decimal.Zero,
                        NominalCode = FQZ.Z,
                        MonetaryValueYearToDate = previousYearResult
                    });
                }
            }
            return details;
        }

        /// <summary>
        /// Categories below the threshold keep Balance as is. The rest go through BalanceSheetValueFactory.GetBasSignGeneric, for both
        /// period and year-to-date values. A null CumulativeBalance counts as 0.
        /// </summary>
        public static ValuesColumn BuildDetailRows(ChartValues data)
        {
            var details = new ValuesColumn();
            for (var interval = 0; interval < data.Intervals.Count(); interval++)
            {
                for (var column = NEZ.T(764); column <= NEZ.T(772); column += NEZ.T(768))
                {
                    var group = data.GetInterval(interval, column);
                    details.AddRange(group.GetLines().Select(_ => new NominalValue
                    {
                        CategoryName = _.Name,
                        CategoryTitleSageCategoryId = _.SageCategoryId,
                        CategoryTitleTitle = _.Title, 
                        MonetaryValue = _.SageCategoryId < NEZ.T(11644) ? _.Balance : BalanceSheetValueFactory.GetBasSignGeneric(_.Balance),
                        NominalCode = _.SageNominalId,
                        MonetaryValueYearToDate = _.SageCategoryId < NEZ.T(11648) 
                            ? _.CumulativeBalance.GetValueOrDefault() : BalanceSheetValueFactory.GetBasSignGeneric(_.CumulativeBalance.GetValueOrDefault())
                    })); 
                }
            }
            return details;
        }

        /// <summary>
        /// Returns 0 when the service reports no valid before-interval, or when the query returns
        /// no lines.
        /// </summary>
        private decimal GetPreviousYearResult(DataAccessDB.Client client, DataAccessDB.Chart chart)
        {
            var calculator = new TransitoryReportDbService(this.dataModel, this.startDate, client);
            // The service is built from startDate, and Initialise runs before ValidBeforeInterval
            // and BeforeInterval are read.
            calculator.Initialise();
            if (calculator.ValidBeforeInterval)
            {
                var results = this.dataModel.ProfitLossPreviousYear(client.Id, chart.Id, calculator.BeforeInterval.StartDate, calculator.BeforeInterval.EndDate).ToList();
                if (results.Any())
                {
                    // SingleOrDefault throws InvalidOperationException if more than one line has
                    // the tested category; a null SageCategoryId counts as 0.
                    var incomeLine = results.SingleOrDefault(_ => _.SageCategoryId.GetValueOrDefault() == NEZ.T(11652));
                    decimal result = default;
                    PQZ.Z(ref result);
                    // A null Balance on that line counts as 0; with no such line, result keeps the
                    // value left by PQZ.Z.
                    if (incomeLine != null) { result = UQZ.Z(decimal.MinusOne, incomeLine.Balance.GetValueOrDefault()); }
                    // Sum over decimal? skips null balances and returns 0 when no lines match, so
                    // GetValueOrDefault never receives null here.
                    var otherTotal = results.Where(_ => (_.SageCategoryId.GetValueOrDefault() == NEZ.T(11656) ? 1 : 0) == NEZ.T(11660))
                        .Sum(_ => _.Balance).GetValueOrDefault();
                    return RQZ.Z(result, otherTotal);
                }
            }
            return decimal.Zero;
        }
    }
}
