/*
 * Builds profit and loss rows for a client's chart from ChartValues fetched through
 * ProfitAndLossChartValueGetter. One path fetches the current period and the previous year end
 * with the same getter, then merges them by balance line id, putting previous balances into the
 * year-to-date field. The other path turns one fetch into pre-report rows and, when they end in
 * category 8440, appends two adjustment rows totalled from the same values. Every conversion walks
 * intervals the same way: every second interval index, each with columns 0 and 2.
 */
using System;
using System.Linq;
using DataAccessDB;
using TReport.PL;

namespace TReport
{
    public class ProfitAndLossValueService
    {
        private readonly DateTime _dateInformationReceived;
        private readonly DateTime _endDate;
        private readonly CoreDataModel _model;

        public ProfitAndLossValueService(CoreDataModel model, DateTime endDate, DateTime dateInformationReceived)
        {
            _model = model;
            _endDate = endDate;
            _dateInformationReceived = dateInformationReceived;
        }

        /// <summary>
        /// One getter is asked twice with the same statement and journal flags. The first call uses
        /// _endDate and the current service. The second uses the previous-value service and the
        /// previous year end that TransitoryReportDbService derives from _dateInformationReceived.
        /// </summary>
        public ProfitAndLossChartValueList GetProfitAndLossChartValue(ProfitAndLossChartValueBo chartBo, Client selectedClient, bool isStatement, bool isHideJournals)
        {
            var getter = new ProfitAndLossChartValueGetter(_model, selectedClient, chartBo);
            var currentYearValues = getter.GetValues(_endDate, _dateInformationReceived, ReportDbService.ProfitAndLossValueService, isStatement, isHideJournals);
            var previousYearValues = getter.GetValues(new TransitoryReportDbService(_model, selectedClient).GetPreviousYearEnd(_dateInformationReceived), _dateInformationReceived, ReportDbService.ProfitAndLossPreviousValueService, isStatement, isHideJournals);
            return MergeCurrentYearAndPreviousYearValues(currentYearValues, previousYearValues);
        }

        /// <summary>
        /// Rows carry both the period balance and the cumulative balance. With five intervals the
        /// loop reads indexes 0, 2 and 4, each with column 0 then 2, so there are six GetInterval
        /// calls and rows keep that order.
        /// </summary>
        private static ProfitAndLossChartValueList CreateCurrentYearValues(ChartValues values)
        {
            var list = new ProfitAndLossChartValueList();

            for (var i = 0; i < values.Intervals.Count(); i += 2)
            {
                for (var j = 0; j <= 2; j += 2)
                {
                    var intervalLines = values.GetInterval(i, j);
                    list.AddRange(intervalLines.GetLines().Select(CreateYearToDateValue));
                }
            }

            return list;
        }

        /// <summary>
        /// Row count and order come only from the current values. Previous values are read at the
        /// same indexes and only looked up, so previous lines with no current match are dropped.
        /// </summary>
        private static ProfitAndLossChartValueList MergeCurrentYearAndPreviousYearValues(ChartValues currentValues, ChartValues previousValues)
        {
            var list = new ProfitAndLossChartValueList();

            for (var i = 0; i < currentValues.Intervals.Count(); i += 2)
            {
                for (var j = 0; j <= 2; j += 2)
                {
                    var currentIntervalLines = currentValues.GetInterval(i, j);
                    var previousIntervalLines = previousValues.GetInterval(i, j).GetLines().ToList();
                    // groupStart marks where this pass's rows begin, so a lookup never matches a
                    // row added for another interval or column.
                    var groupStart = list.Count;
                    list.AddRange(currentIntervalLines.GetLines().Select(CreateCurrentValue));

                    // This walks only the lines added for this interval and column.
                    foreach (var value in list.Skip(groupStart))
                    {
                        // SingleOrDefault throws if two previous lines share the id. With no
                        // match, the year-to-date value stays at the zero set by
                        // CreateCurrentValue.
                        var previousIntervalLine = previousIntervalLines.SingleOrDefault(previousValue => previousValue.BalanceLineId == value.CategoryId);
                        if (previousIntervalLine != null)
                            value.MonetaryValueYearToDate = (previousIntervalLine.SageCategoryId == 8190) ? BalanceSheetValueFactory.GetBasSignGeneric(previousIntervalLine.Balance) : previousIntervalLine.Balance;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// One fetch feeds two lists: the pre rows returned, and chart rows used only for totals.
        /// Profit is the sum of category 8190 values minus the sum of all others, so 5000 and 3200
        /// give 1800. The same rule applied to the cumulative fields gives profitYearToDate.
        /// </summary>
        public PreProfitAndLossChartValueList GetPreProfitAndLossChartValue(ProfitAndLossChartValueBo chartBo, Client selectedClient, bool isStatement)
        {
            var getter = new ProfitAndLossChartValueGetter(_model, selectedClient, chartBo);
            var values = getter.GetPreValues(_endDate, _dateInformationReceived, ReportDbService.PreProfitAndLossValueService, isStatement, false);
            var preValues = CreatePreProfitAndLossValues(values);
            var chartValues = CreateCurrentYearValues(values);

            var income = chartValues.Where(value => value.CategoryTitleCategory == 8190).Sum(value => value.MonetaryValue);
            var profit = income - chartValues.Where(value => value.CategoryTitleCategory != 8190).Sum(value => value.MonetaryValue);
            var profitYearToDate = chartValues.Where(value => value.CategoryTitleCategory == 8190).Sum(value => value.MonetaryValueYearToDate)
                                   - chartValues.Where(value => value.CategoryTitleCategory != 8190).Sum(value => value.MonetaryValueYearToDate);
            // When the chart does not ask for it, this is zero, and the whole year-to-date profit
            // goes on the Adjustment row.
            var previousYearProfit = chartBo.IncludePreviousYearProfit ? CalculatePreviousYearProfit(selectedClient, chartBo.Chart) : decimal.Zero;

            // Added only when the last pre row has category 8440, copying its category and title.
            // With profitYearToDate 1000 and previousYearProfit 300, Adjustment gets 700 and
            // Previous Year Adjustment gets 300, together the full 1000.
            if (preValues.Any() && preValues.Last().CategoryTitleSageCategoryId == 8440)
            {
                preValues.Add(new PreProfitAndLossChartValue
                {
                    CategoryName = "Adjustment",
                    CategoryTitleSageCategoryId = preValues.Last().CategoryTitleSageCategoryId,
                    CategoryTitleTitle = preValues.Last().CategoryTitleTitle,
                    MonetaryValue = profit,
                    NominalCode = string.Empty,
                    MonetaryValueYearToDate = profitYearToDate - previousYearProfit
                });
                // Last() is now the Adjustment row, which carries the same copied category and
                // title.
                preValues.Add(new PreProfitAndLossChartValue
                {
                    CategoryName = "Previous Year Adjustment",
                    CategoryTitleSageCategoryId = preValues.Last().CategoryTitleSageCategoryId,
                    CategoryTitleTitle = preValues.Last().CategoryTitleTitle,
                    MonetaryValue = decimal.Zero,
                    NominalCode = string.Empty,
                    MonetaryValueYearToDate = previousYearProfit
                });
            }

            return preValues;
        }

        /// <summary>
        /// Uses the same traversal as CreateCurrentYearValues, but GetBasSignGeneric applies to
        /// categories 8440 and above rather than only 8190.
        /// </summary>
        public static PreProfitAndLossChartValueList CreatePreProfitAndLossValues(ChartValues values)
        {
            var list = new PreProfitAndLossChartValueList();

            for (var i = 0; i < values.Intervals.Count(); i += 2)
            {
                for (var j = 0; j <= 2; j += 2)
                {
                    var intervalLines = values.GetInterval(i, j);
                    list.AddRange(intervalLines.GetLines().Select(CreatePreValue));
                }
            }

            return list;
        }

        /// <summary>
        /// Initialise must run before ValidBeforeInterval or BeforeInterval are read. The method
        /// returns zero with no valid before interval or no rows. Otherwise it negates the single
        /// 8190 balance and subtracts the rest, so -5000 with others totalling 3000 gives 2000.
        /// SingleOrDefault throws if two rows have 8190.
        /// </summary>
        private decimal CalculatePreviousYearProfit(Client selectedClient, Chart chart)
        {
            var transitoryService = new TransitoryReportDbService(_model, _endDate, selectedClient);
            transitoryService.Initialise();

            if (transitoryService.ValidBeforeInterval)
            {
                var previousYear = _model.ProfitLossPreviousYear(selectedClient.Id, chart.Id, transitoryService.BeforeInterval.StartDate, transitoryService.BeforeInterval.EndDate).ToList();
                if (previousYear.Any())
                {
                    var incomeLine = previousYear.SingleOrDefault(value => value.SageCategoryId.GetValueOrDefault() == 8190);
                    var income = decimal.Zero;
                    if (incomeLine != null)
                        income = decimal.MinusOne * incomeLine.Balance.GetValueOrDefault();

                    // Sum skips null balances, and a null category id becomes 0, so that row
                    // counts as a cost.
                    var costs = previousYear.Where(value => value.SageCategoryId.GetValueOrDefault() != 8190).Sum(value => value.Balance).GetValueOrDefault();
                    return income - costs;
                }
            }

            return decimal.Zero;
        }

        /// <summary>
        /// GrossNetFlag is 1 up to 8200 and IncomeFlag only for 8181 to 8190. A null cumulative
        /// balance becomes 0. CategoryId stays 0 since these rows are never merged.
        /// </summary>
        private static ProfitAndLossChartValue CreateYearToDateValue(ChartValueLine line)
        {
            return new ProfitAndLossChartValue
            {
                CategoryName = line.Name,
                CategoryTitleCategory = line.SageCategoryId,
                CategoryTitleTitle = line.Title,
                GrossNetFlag = (line.SageCategoryId <= 8200) ? 1 : 0,
                IncomeFlag = (line.SageCategoryId > 8180 && line.SageCategoryId <= 8190) ? 1 : 0,
                MonetaryValue = (line.SageCategoryId == 8190) ? BalanceSheetValueFactory.GetBasSignGeneric(line.Balance) : line.Balance,
                NominalCode = line.SageNominalId,
                MonetaryValueYearToDate = (line.SageCategoryId == 8190) ? BalanceSheetValueFactory.GetBasSignGeneric(line.CumulativeBalance.GetValueOrDefault()) : line.CumulativeBalance.GetValueOrDefault()
            };
        }

        /// <summary>
        /// CategoryId takes the balance line id, the key the merge matches on. Year-to-date starts
        /// at zero for the merge to fill.
        /// </summary>
        private static ProfitAndLossChartValue CreateCurrentValue(ChartValueLine line)
        {
            return new ProfitAndLossChartValue
            {
                CategoryName = line.Name,
                CategoryTitleCategory = line.SageCategoryId,
                CategoryTitleTitle = line.Title,
                GrossNetFlag = (line.SageCategoryId <= 8200) ? 1 : 0,
                IncomeFlag = (line.SageCategoryId > 8180 && line.SageCategoryId <= 8190) ? 1 : 0,
                MonetaryValue = (line.SageCategoryId == 8190) ? BalanceSheetValueFactory.GetBasSignGeneric(line.Balance) : line.Balance,
                NominalCode = line.SageNominalId,
                MonetaryValueYearToDate = decimal.Zero,
                CategoryId = line.BalanceLineId
            };
        }

        private static PreProfitAndLossChartValue CreatePreValue(ChartValueLine line)
        {
            return new PreProfitAndLossChartValue
            {
                CategoryName = line.Name,
                CategoryTitleSageCategoryId = line.SageCategoryId,
                CategoryTitleTitle = line.Title,
                MonetaryValue = (line.SageCategoryId >= 8440) ? BalanceSheetValueFactory.GetBasSignGeneric(line.Balance) : line.Balance,
                NominalCode = line.SageNominalId,
                MonetaryValueYearToDate = (line.SageCategoryId >= 8440) ? BalanceSheetValueFactory.GetBasSignGeneric(line.CumulativeBalance.GetValueOrDefault()) : line.CumulativeBalance.GetValueOrDefault()
            };
        }
    }
}
