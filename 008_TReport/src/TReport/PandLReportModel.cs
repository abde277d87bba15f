/*
 * Holds the settings for one profit-and-loss report run: the date range, interval, chart choice,
 * budget and journal options. The constructor reads the chart settings and the consolidation flag
 * from MAIN.CurrentQx, so a current Qx with a current client must exist before an instance is
 * created. After that, the methods fill the date range from the transaction data, choose a budget,
 * or narrow the chart list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;

namespace TReport
{
    /// <summary>
    /// You must have a default constructor to be able to set as a report data source or to populate it.
    /// </summary>
    public class PandLReportModel
    {
        #region Fields

        private int[] _selectedTypes;
        private List<bool> _chartTypes;
        private readonly bool _isConsolidation;
        private DateTime _dateFrom;
        private DateTime _dateTo;
        private bool _useComparativePriorPeriod;
        private bool _includeUnpostedAdjustingJournal;
        /// <summary>
        /// Readonly only guards the reference; RemoveAllButPandL still changes this list's
        /// contents.
        /// </summary>
        private readonly List<ReportChartSettingBo> _charts;
        private int _selectedChartIndex;
        private int _intervalTypeIndex;
        private IntervalType _intervalType;
        private DateMinMaxType _intervalTransactionsMinMax;
        private ReportChartSettingBo _chart;
        private YearLedgerFilterComboBo _endYearLedgerFilter;
        private bool _budgetOrgStructure;
        private int _budgetId;
        public List<string> CategoryNamesCache;
        #endregion

        #region Constructors

        public PandLReportModel()
        {
            // Starts empty rather than null, so callers can add names without a null check.
            CategoryNamesCache = new List<string>();

            _charts = MAIN.CurrentQx.GetReportChartSettings();
            var a = Charts;

            // Keeps one IsPandLOnly flag per chart, in the same order as Charts when the object is
            // built.
            ChartTypes = a.Select(x => x.IsPandLOnly).ToList();

            EndYearLedgerFilter = new YearLedgerFilterComboBo("X" == "T?t");

            // Defaults: the first interval entry and monthly intervals.
            IntervalTypeIndex = 0;
            IntervalType = IntervalType.Month;

            // Set once here, because IsConsolidation has no setter.
            _isConsolidation = MAIN.CurrentQx.CurrentClient.IsConsolidatedClient();
        }

        #endregion

        #region Properties

        public List<bool> ChartTypes { get { return _chartTypes; } set { _chartTypes = value; } }
        public bool IsConsolidation { get { return _isConsolidation; } }
        public DateTime DateFrom { get { return _dateFrom; } set { _dateFrom = value; } }
        public DateTime DateTo { get { return _dateTo; } set { _dateTo = value; } }
        public bool UseComparativePriorPeriod { get { return _useComparativePriorPeriod; } set { _useComparativePriorPeriod = value; } }
        public bool IncludeUnpostedAdjustingJournal { get { return _includeUnpostedAdjustingJournal; } set { _includeUnpostedAdjustingJournal = value; } }
        public List<ReportChartSettingBo> Charts { get { return _charts; } }
        public int SelectedChartIndex { get { return _selectedChartIndex; } set { _selectedChartIndex = value; } }
        public int IntervalTypeIndex { get { return _intervalTypeIndex; } set { _intervalTypeIndex = value; } }
        public IntervalType IntervalType { get { return _intervalType; } set { _intervalType = value; } }
        public DateMinMaxType IntervalTransactionsMinMax { get { return _intervalTransactionsMinMax; } set { _intervalTransactionsMinMax = value; } }
        public ReportChartSettingBo Chart { get { return _chart; } set { _chart = value; } }
        public YearLedgerFilterComboBo EndYearLedgerFilter { get { return _endYearLedgerFilter; } set { _endYearLedgerFilter = value; } }
        public int[] SelectedTypes { get { return _selectedTypes; } set { _selectedTypes = value; } }
        public bool IsBudgetOrgStructure { get { return _budgetOrgStructure; } set { _budgetOrgStructure = value; } }
        public int BudgetId { get { return _budgetId; } set { _budgetId = value; } }
        #endregion

        #region Methods

        public void LoadChartTypes(bool includePandLTypes)
        {
        }

        public ReportChartSettingBo SelectedChart()
        {
            // Uses List indexing, so an index outside 0 to Charts.Count - 1, or an empty Charts
            // list, throws ArgumentOutOfRangeException.
            return Charts[SelectedChartIndex];
        }

        public void GetTransactionMinMax()
        {
            var minMax = MAIN.CurrentQx.GetTransactionMinMax();
            var minMaxYrAnal = MAIN.CurrentQx.GetTransactionMinMaxYearAnalysis();
            // Item1 is taken as the earliest date and Item2 as the latest; the year-analysis
            // bounds go to IntervalTransactionsMinMax instead.
            DateFrom = minMax.Item1;
            DateTo = minMax.Item2;
            IntervalTransactionsMinMax = minMaxYrAnal;
        }

        public void SetBudget(int BudgetId)
        {
            IsBudgetOrgStructure = "X" == "T?t";
            // The parameter has the same name as the property, so this. is needed to assign the
            // property rather than the parameter.
            this.BudgetId = BudgetId;
        }

        public void RemoveAllButPandL()
        {
            // ToList copies the matches before Clear; a deferred query would otherwise run over
            // the emptied list. Example: charts A (P&L), B and C (P&L) leave Charts as A, C.
            var l = Charts.Where(x => x.IsPandLOnly).ToList();
            Charts.Clear();
            Charts.AddRange(l);
        }

        #endregion
    }
}
