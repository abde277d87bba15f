using System;
using System.Collections.Generic;
using System.Linq;
using CuttingEdge.Conditions;
using DataAccessDB;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    /// Takes computed FY spot rate adjustments and applies them to balance sheet data
    /// i.e. summation of P&amp;L and Balance Sheet per nominal between the interval periods
    /// </summary>
    public class BalanceSheetComposer : Create
    {
        /// <summary>
        /// Average-rate summation; its category list supplies the balance sheet figures for each
        /// period.
        /// </summary>
        private readonly Summation _summationIntervalAverage;
        /// <summary>
        /// Spot-rate summation fed the same entries; only its fx totals are read.
        /// </summary>
        private readonly Summation _summationIntervalSpot;

        /// <summary>
        /// Both summations are built from the same computed data and must be non-null, because
        /// every step in Create feeds and resets them together.
        /// </summary>
        public BalanceSheetComposer(ComputedData computedData)
        {
            this.computedData = computedData;
            this._summationIntervalAverage = SummationFactory.CreateBalanceSheetSummation(computedData);
            Condition.Requires(this._summationIntervalAverage).IsNotNull();
            this._summationIntervalSpot = SummationFactory.CreateBalanceSheetSummation(computedData);
            Condition.Requires(this._summationIntervalSpot).IsNotNull();
        }

        /// <summary>
        /// Creates a collection of nominal items per category in a balance sheet averaging the correct values between
        /// the preperiod interval and the period interval ranges
        /// </summary>
        /// <returns></returns>
        public Income Create()
        {
            // The context is disposed when Create returns, so the FloatingSwapper built from it
            // must not be used after that.
            var context = SpreadSheetReport.DataController.Instance.GetContext();
            using (var dbContext = context.Item1)
            {
                var income = new Income(this.computedData.ClientId)
                {
                    ReportPeriod = new ReportPeriod(this.computedData.DateFrom, this.computedData.DateTo),
                    FloatingSwapper = new FloatingSwapper(dbContext, this._summationIntervalAverage.Database, this._summationIntervalAverage.GetMiniJournalNominalCodes()),
                    CategoriesList = new List<List<BeanCategoryTotal>>(),
                    CategoriesBeforePeriodList = new List<BeanCategoryTotal>(),
                    PreviousYearAdjustmentExists = this.computedData.ComputedDataFinancialYears.Any(x => x.PreIntervalFlag == -1)
                };

                var previousYearAdjustment = new Tuple<decimal, decimal>(0, 0);

                //process previous balances - get rid of any pre financial year related ranges to get to the beginning of the statement
                var pips = this.computedData.ComputedDataSeries.Single(x => x.DataSeriesOrdinate == 0).ComputedDataIntervals.Where(x => x.PreIntervalFlag > 0).OrderByDescending(x => x.PreIntervalFlag);
                // Pre-interval periods are walked from the highest PreIntervalFlag down, and their
                // categories are folded into one opening-balance list.
                foreach (var pip in pips)
                {
                    foreach (var cds in pip.ComputedDataStorages)
                    {
                        this._summationIntervalAverage.IncorporateEntry(cds, false);
                        this._summationIntervalSpot.IncorporateEntry(cds, false);
                    }

                    var beforeIntervalPlFx = 0m;
                    var beforeIntervalNomFx = 0m;
                    // The filter above admits only PreIntervalFlag greater than zero, so this
                    // branch is not entered here and both fx values stay zero.
                    if (pip.PreIntervalFlag == 0)
                    {
                        this.SortOutFloatingMiniJournalPeriodStuff(_summationIntervalAverage, ToIntervalAndFinancialYearOrdinate(pip), dbContext, out beforeIntervalPlFx, out beforeIntervalNomFx);
                        // Both calls write the same out variables, so the spot-rate results
                        // overwrite the average-rate ones.
                        this.SortOutFloatingMiniJournalPeriodStuff(_summationIntervalSpot, ToIntervalAndFinancialYearOrdinate(pip), dbContext, out beforeIntervalPlFx, out beforeIntervalNomFx);
                    }

                    // Totals are only read after RegisterEntries, and ResetEntries must follow
                    // before the next period is incorporated, or the entries would carry into the
                    // next total.
                    this._summationIntervalAverage.RegisterEntries();
                    this._summationIntervalSpot.RegisterEntries();
                    var categories = this._summationIntervalAverage.CompileCategoryList();
                    var plfx = this._summationIntervalSpot.GetProfitAndLossFxTotal();
                    var nomfx = this._summationIntervalSpot.GetNominalFxTotal();
                    income.AddBeforeIntervalProfitLossFx(plfx, beforeIntervalPlFx);
                    income.AddReserveMovementPreviousYearFx(nomfx, beforeIntervalNomFx);

                    // This call resets and reuses the spot summation, so it has to come after the
                    // spot fx totals above are read. Only the result from the last pre-interval
                    // period is kept for the running revaluation.
                    previousYearAdjustment = this.GetFxBalanceSheetValueForPreviousFinancialYear(_summationIntervalSpot.GetAllNominalEntries());
                    // A zero adjustment leaves the before-interval flag unset, so a previous year
                    // with no revaluation is treated as absent.
                    if (Math.Abs(previousYearAdjustment.Item1) > 0)
                    {
                        income.PreviousYearAdjustmentWasSetForBeforeInterval = true;
                        income.PreviousYearAdjustmentBeforeInterval = previousYearAdjustment.Item1;
                    }

                    this._summationIntervalAverage.ResetEntries();
                    this._summationIntervalSpot.ResetEntries();

                    //add an entire collection if not found
                    if (!income.CategoriesBeforePeriodList.Any())
                    {
                        income.CategoriesBeforePeriodList.AddRange(categories);
                    }
                    else
                    {
                        this.JoinCategories(income.CategoriesBeforePeriodList, categories);
                    }
                }

                //now process the interval range
                var intervals = this.computedData.ComputedDataSeries.Single(x => x.DataSeriesOrdinate == 0).ComputedDataIntervals
                    .Where(x => x.PreIntervalFlag == 0).OrderBy(x => x.DateTo).Select(ToIntervalAndFinancialYearOrdinate).ToArray();
                var financialYears = this.computedData.ComputedDataFinancialYears.Where(x => x.PreIntervalFlag == 0).ToList();

                // The running revaluation starts from the last pre-interval adjustment and is
                // replaced at each interval that closes a financial year.
                var runningFxRevaluation = previousYearAdjustment.Item1;

                //need to add the effects of previous fx revaluation transactions calculated by the miniJournals
                //so add these in
                var currentFx = income.BeforeIntervalProfitLossFxDifferences.Sum() + income.ReserveMovementPreviousYearFxDifferences.Sum();

                foreach (var pip in intervals)
                {
                    foreach (var cds in pip.Interval.ComputedDataStorages)
                    {
                        this._summationIntervalAverage.IncorporateEntry(cds, false);
                        this._summationIntervalSpot.IncorporateEntry(cds, false);
                    }

                    var beforeIntervalPlFx = 0m;
                    var beforeIntervalNomFx = 0m;
                    var useAverageRateForPreviousFxRevaluation = true;

                    // An interval counts as a year end only when its DateTo equals the DateTo of a
                    // financial year inside the range. The Single below then needs exactly one
                    // such year.
                    var isProcessedByFinancialYearJournal = financialYears.Any(x => x.DateTo == pip.Interval.DateTo);
                    if (isProcessedByFinancialYearJournal)
                    {
                        this.SortOutFloatingMiniJournalPeriodStuff(this._summationIntervalAverage, pip, dbContext, out beforeIntervalPlFx, out beforeIntervalNomFx);
                        this.SortOutFloatingMiniJournalPeriodStuff(this._summationIntervalSpot, pip, dbContext, out beforeIntervalPlFx, out beforeIntervalNomFx);

                        //match the financial year of this interval, this has all the summarised fx revaluation values
                        useAverageRateForPreviousFxRevaluation = false;
                        var balanceSheetFy = financialYears.Single(x => x.DateTo == pip.Interval.DateTo);
                        // This resets the average summation and registers the year's storages into
                        // it. The entries incorporated above are therefore dropped before
                        // RegisterEntries, and the categories for this interval come from the
                        // financial year data.
                        var adj = this.GetFxBalanceSheetValueForPreviousFinancialYear(_summationIntervalAverage.GetAllNominalEntries(), balanceSheetFy);
                        runningFxRevaluation = adj.Item1;
                    }

                    this._summationIntervalAverage.RegisterEntries();
                    this._summationIntervalSpot.RegisterEntries();
                    var categories = this._summationIntervalAverage.CompileCategoryList();

                    var plSpotFx = this._summationIntervalSpot.GetProfitAndLossFxTotal();
                    income.AddProfitAndLossFx(plSpotFx, beforeIntervalPlFx, useAverageRateForPreviousFxRevaluation, runningFxRevaluation);

                    //need to add FYMiniJournals which include the summary of the fxReval entries in the fx total in the balancesheet
                    var nomSpotFx = this._summationIntervalSpot.GetNominalFxTotal();
                    // Example: a nominal spot fx of 10, a journal fx of 2 and a carried fx of 5
                    // give 17 for the first interval; later intervals leave out the 5.
                    var beforeFx = nomSpotFx + beforeIntervalNomFx + currentFx;

                    //process the fx differences carried forward on the operating profit
                    income.AddOperatingProfitFx(beforeFx);
                    currentFx = 0;

                    this._summationIntervalAverage.ResetEntries();
                    this._summationIntervalSpot.ResetEntries();
                    income.CategoriesList.Add(categories);
                }

                return income;
            }
        }


        /// <summary>
        /// Gets the fx balance sheet values for the previous financial year if there is one,
        /// otherwise zero values
        /// </summary>
        /// <returns></returns>
        private Tuple<decimal, decimal> GetFxBalanceSheetValueForPreviousFinancialYear(Summation summation)
        {
            // (0, 0) is returned when no financial year has PreIntervalFlag -1. SingleOrDefault
            // throws if there is more than one.
            Tuple<decimal, decimal> ret = new Tuple<decimal, decimal>(0, 0);
            var previousFyAdjust = this.computedData.ComputedDataFinancialYears.SingleOrDefault(x => x.PreIntervalFlag == -1);
            
            //check if exists
            if (previousFyAdjust != null)
            {
                ret = GetFxBalanceSheetValueForPreviousFinancialYear(summation, previousFyAdjust);
            }

            return ret;
        }

        /// <summary>
        /// Registers the financial year storages and mini journal values and returns the
        /// profit and loss fx total and the nominal fx total
        /// </summary>
        private static Tuple<decimal, decimal> GetFxBalanceSheetValueForPreviousFinancialYear(Summation summation, ComputedDataFinancialYear financialYear)
        {
            // The passed summation is cleared first, so any entries incorporated into it before
            // this call are lost.
            summation.ResetEntries();

            var computedDataFinancialYearStorages = financialYear.ComputedDataFinancialYearStorages.ToList();
            var balanceNominals = computedDataFinancialYearStorages.Select((x => new ComputedDataStorage
            {
                MonetaryValue = x.MonetaryValueProfitAndLoss,
                MonetaryValueBalanceSheet = x.MonetaryValueBalanceSheet,
                NominalCode = x.NominalCode
            })).ToArray();

            // The average conversion goes into MonetaryValue and the spot conversion into
            // MonetaryValueBalanceSheet. SortOutFloatingMiniJournalPeriodStuff maps them the other
            // way round.
            var miniJournalNoms = financialYear.ComputedDataFYMiniJournals.Select((x => new ComputedDataStorage
            {
                MonetaryValue = x.ConversionAmountAverage,
                MonetaryValueBalanceSheet = x.ConversionAmountSpot,
                NominalCode = x.NominalCode
            })).ToArray();

            // With no mini-journal entries the year's storages are ignored and zero is returned,
            // even if balances exist.
            if (!miniJournalNoms.Any())
            {
                return new Tuple<decimal, decimal>(0, 0);
            }

            var noms = balanceNominals.Concat(miniJournalNoms).ToArray();

            foreach (var nominal in noms)
            {
                summation.IncorporateEntry(nominal, false);
            }

            summation.RegisterEntries();

            var plFx = summation.GetProfitAndLossFxTotal();

            var operatingProfitFx = summation.GetNominalFxTotal();

            return new Tuple<decimal, decimal>(plFx, operatingProfitFx);
        }


        private static IntervalAndFinancialYearOrdinate ToIntervalAndFinancialYearOrdinate(ComputedDataInterval pip)
        {
            var x = new IntervalAndFinancialYearOrdinate();
            x.Interval = pip;
            x.OrdinateFinancialYearJournal = pip.ComputedDataFYOrdinate;
            return x;
        }

        /// <summary>
        /// Extracts the MiniJournal Hedged nominals of the current ordinate and registers them with the Summation classes
        /// </summary>
        private void SortOutFloatingMiniJournalPeriodStuff(Summation summation, IntervalAndFinancialYearOrdinate ordinate, CoreDataModel dbContext, out decimal plFx, out decimal nominalFx)
        {
            plFx = 0;
            nominalFx = 0;
            // The swapper needs its DbContext assigned before SetUp, which builds the nominal list
            // read next.
            var fx = new FloatingMiniJournalSwapper(summation.Database, summation.GetMiniJournalNominalCodes());
            fx.DbContext = dbContext;
            fx.SetUp();
            var nominalCodes = fx.GetRestraintNominals();
            // Intervals with no financial year ordinate add nothing and return zero fx.
            if (ordinate.OrdinateFinancialYearJournal != null)
            {
                var fyMiniJournal = this.computedData.ComputedDataFinancialYears.Single(x => x.Ordinate == ordinate.OrdinateFinancialYearJournal.Value);
                foreach (var nominalCode in nominalCodes)
                {
                    //for each nominal found in the journal - NB: per nominal ordinate there is only one nominal code per FY
                    var ndata = fyMiniJournal.ComputedDataFYMiniJournals.Where(x => x.NominalCode == nominalCode).Select(x =>
                        new ComputedDataStorage
                        {
                            MonetaryValue = x.ConversionAmountSpot,
                            MonetaryValueBalanceSheet = x.ConversionAmountAverage,
                            NominalCode = x.NominalCode
                        }).ToArray();
                    foreach (var nm in ndata)
                    {
                        summation.IncorporateEntry(nm, false);
                        plFx += nm.MonetaryValueBalanceSheet;
                        // Example: with spot 100 and average 95, MonetaryValue is 100 and
                        // MonetaryValueBalanceSheet is 95, so plFx gains 95 and nominalFx gains
                        // -5.
                        nominalFx += nm.MonetaryValueBalanceSheet - nm.MonetaryValue;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the totals of the given categories onto the matching categories by category id
        /// </summary>
        /// <param name="ordinals"></param>
        /// <param name="additions"></param>
        private void JoinCategories(List<BeanCategoryTotal> ordinals, List<BeanCategoryTotal> additions)
        {
            // ToDictionary throws on duplicate category ids, and the indexer throws when an
            // addition has an id missing from ordinals.
            var lookup = ordinals.Select(x => new KeyValuePair<int, BeanCategoryTotal>(x.CategoryId, x)).ToDictionary(x => x.Key, y => y.Value);
            foreach (var beanCategory in additions)
            {
                lookup[beanCategory.CategoryId].AddMonetaryValueFromCopy(beanCategory.GetMonetaryValue());
            }
        }
    }

    /// <summary>
    /// Intermediate DataObject to allow for a linkage between an interval and a financial year i.e. used to decide
    /// which Dictionary to use when reports are composed
    /// </summary>
    public class IntervalAndFinancialYearOrdinate
    {
        public ComputedDataInterval Interval { get; set; }

        public int? OrdinateFinancialYearJournal { get; set; }
    }
}
