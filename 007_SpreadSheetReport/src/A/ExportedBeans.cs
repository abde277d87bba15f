/*
 * Turns a rectangular cell selection in a live table into lists of report beans. Column bounds
 * become indices into a builder's Intervals list, and row bounds, taken relative to table.Top,
 * become a slice of its Categories or debtor ids. IntervalBuilder does the basic translation, and
 * EntityIntervalBuilder adds the reporting entity and department ids. BudgetIntervalBuilder splits
 * the columns at BudgetOrdinateMonth into actual and budgeted beans. IntervalBuilderRegistry keeps
 * builder delegates per table name and dispatches on the table's TableName, so Intervals,
 * categories and budget settings must be set before any build runs.
 */
using CuttingEdge.Conditions;

using DataAccessDB;

using FlexCel.LiveTable;

using SpreadSheetReport.Beans;

using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    public static class ChartConstants
    {
        public const int PLA_RiskChartIndex = 2;
    }

    public interface IProfitLossGroupSource
    {
        IEnumerable<ProfitLossGroup> GetProfitLossGroups();
        DateHeaders DateHeaders { get; }
    }

    /// <summary>
    /// Values 0 to 4 follow the parameter order of TableBuilder and BuildBeans: table, left column,
    /// top row, right column, bottom row.
    /// </summary>
    public enum TableBuilderArgument
    {
        Table = 0,
        ColumnLeft = 1,
        RowTop = 2,
        ColumnRight = 3,
        RowBottom = 4,
    }

    public enum IntervalKind
    {
        Actual = 0,
        Budget = 1,
    }

    public interface IIntervalBeanBuilder<TBean> where TBean : class
    {
        List<TBean> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom);
        List<DateRange> GetIntervals(int columnLeft, int columnRight, int ordinate);
    }

    /// <summary>
    /// Holds bean-building and interval-building delegates side by side, keyed by table name, and
    /// records the bean type each key yields.
    /// </summary>
    public class IntervalBuilderRegistry
    {
        private readonly Dictionary<string, Delegate> builders = new Dictionary<string, Delegate>();
        private readonly Dictionary<string, Type> beanTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Registering the same table name again replaces both the stored delegate and its bean
        /// type.
        /// </summary>
        public void Register<TBean>(string tableName, TableBuilder<TBean> builder)
        {
            beanTypes[tableName] = typeof(TBean);
            builders[tableName] = builder;
        }

        /// <summary>
        /// Stored under a key derived from the table name, so a table can have an interval delegate
        /// and a bean delegate without one overwriting the other.
        /// </summary>
        public void Register(string tableName, LinesOfRow builder)
        {
            var key = IntervalsKey(tableName);
            beanTypes[key] = typeof(DateRange);
            builders[key] = builder;
        }

        private static string IntervalsKey(string tableName)
            => tableName + SPR.T(5217);

        /// <summary>
        /// The key must match how it was stored: the plain table name for bean builders, the
        /// derived key for interval builders. An unknown key throws KeyNotFoundException.
        /// </summary>
        public Type BeanType(string key)
            => beanTypes[key];

        /// <summary>
        /// An unregistered table name throws from the dictionary indexer. A delegate registered for
        /// a different bean type fails the pattern match and throws the generic exception.
        /// </summary>
        public List<TBean> Build<TBean>(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            if (builders[table.TableName] is TableBuilder<TBean> builder)
                return builder(table, columnLeft, rowTop, columnRight, rowBottom);
            throw new Exception(SPR.T(5238));
        }

        /// <summary>
        /// The ordinate defaults to 0 and is passed unchanged to the registered LinesOfRow
        /// delegate.
        /// </summary>
        public List<DateRange> BuildIntervals(LiveDataTable table, int columnLeft, int columnRight, int ordinate = 0)
        {
            var key = IntervalsKey(table.TableName);
            if (builders[key] is LinesOfRow builder)
                return builder(columnLeft, columnRight, ordinate);
            throw new Exception(SPR.T(5238));
        }

        public delegate List<DateRange> LinesOfRow(int columnLeft, int columnRight, int ordinate);

        public delegate List<TBean> TableBuilder<TBean>(
            LiveDataTable table, int columnLeft, int rowTop,
            int columnRight, int rowBottom);
    }

    /// <summary>
    /// Yields one NVR per selected debtor row with only Id set; the column bounds are ignored.
    /// </summary>
    public class DebtorsBeanBuilder : IIntervalBeanBuilder<NVR>
    {
        private List<int> salesClientIds = new List<int>();

        /// <summary>
        /// Replaces the id list, so the order of BeanData decides which debtor each table row maps
        /// to.
        /// </summary>
        public void LoadDebtors(IDebtorsTable debtors) => salesClientIds = debtors.BeanData.Select(x => x.SalesClientId).ToList();

        public virtual List<NVR> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            var bottom = rowBottom - table.Top;
            // Example: with table.Top 10, rowTop 12 and rowBottom 14, the range starts at index 2
            // and holds 3 ids.
            var ids = salesClientIds.GetRange((rowTop - table.Top), (bottom - (rowTop - table.Top)) + 1);
            var beans = ids.Select(x => new NVR { Id = x }).ToList();
            return beans;
        }

        public List<DateRange> GetIntervals(int columnLeft, int columnRight, int ordinate)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Splits a column selection at BudgetOrdinateMonth. Interval indices below it give actual
    /// beans, and indices at or above it give budgeted beans.
    /// </summary>
    public class BudgetIntervalBuilder : EntityIntervalBuilder
    {
        private int budgetOrdinateMonth;
        public int BudgetOrdinateMonth
        {
            get => budgetOrdinateMonth;
            set => budgetOrdinateMonth = value;
        }

        private int budgetId;
        public int BudgetId
        {
            get => budgetId;
            set => budgetId = value;
        }

        /// <summary>
        /// This method hides the base method rather than overriding it, so a call through an
        /// EntityIntervalBuilder reference or the interface runs the base version.
        /// </summary>
        public new List<IVR> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            var beans = BuildActualBeans(table, columnLeft, rowTop, columnRight, rowBottom);
            // Actual beans come first in the result, followed by budgeted ones.
            beans.AddRange(BuildBudgetedBeans(table, columnLeft, rowTop, columnRight, rowBottom));
            return beans;
        }

        private List<IVR> BuildActualBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            // Returns no actual beans when the whole selection lies in the budgeted part.
            if (!TryGetActualRange(columnLeft, columnRight, out var range))
                return new List<IVR>();
            var start = Intervals[range.Item1].DateFrom;
            var end = Intervals[range.Item2].DateTo;
            var interval = new DateRange(start, end);

            var top = rowTop - table.Top; var bottom = rowBottom - table.Top;
            var beans = Categories.GetRange(top, bottom - top + 1)
                .Select(e => new IVR { BeanCategory = e, Interval = interval, IsDepartmental = IsDepartmental,
                    DepartmentId = DepartmentId, ReportingEntity = ReportingEntity })
                .ToList();

            // Actual beans already get ReportingEntity from the initializer. For non-Client
            // entities, this loop also attaches DepartmentIds.
            if (ReportingEntity != ReportingEntityType.Client)
            {
                foreach (var bean in beans)
                {
                    bean.ReportingEntity = ReportingEntity;
                    bean.DepartmentIds = DepartmentIds;
                }
            }

            return beans;
        }

        private List<IVR> BuildBudgetedBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            if (!TryGetBudgetedRange(columnLeft, columnRight, out var range))
                return new List<IVR>();
            var start = Intervals[range.Item1].DateFrom;
            var end = Intervals[range.Item2].DateTo;
            var interval = new DateRange(start, end);

            var top = rowTop - table.Top; var bottom = rowBottom - table.Top;
            // Budgeted beans also carry BudgetId and EntityType, with IsBudgeted set to true.
            var beans = Categories.GetRange(top, bottom - top + 1)
                .Select(e => new IVR { BeanCategory = e, Interval = interval, IsDepartmental = IsDepartmental,
                    DepartmentId = DepartmentId, BudgetId = BudgetId,
                    EntityType = ReportingEntity, IsBudgeted = true })
                .ToList();

            if (ReportingEntity != ReportingEntityType.Client)
            {
                foreach (var bean in beans)
                {
                    bean.ReportingEntity = ReportingEntity;
                    bean.DepartmentIds = DepartmentIds;
                }
            }

            return beans;
        }

        /// <summary>
        /// Example: with BudgetOrdinateMonth 6 and columns 43 to 50, the indices are 3 to 10. The
        /// start index 3 is below 6, so the end is clamped to 5, giving the range (3,5).
        /// </summary>
        private bool TryGetActualRange(int columnLeft, int columnRight, out (int, int) range)
        {
            // The Condition checks throw an argument exception when a column is below its required
            // minimum.
            Condition.Requires(columnLeft).IsGreaterOrEqual(FPR.J(2536));
            Condition.Requires(columnRight).IsGreaterOrEqual(FPR.J(2540));
            // Columns map to interval indices by subtracting 40. Unlike IntervalBuilder, this
            // ignores intervalOffset.
            var first = columnLeft - 39 - 1;
            var last = columnRight - 39 - 1;
            if (first >= BudgetOrdinateMonth)
            {
                range = default;
                return false;
            }
            if (last >= BudgetOrdinateMonth)
                last = BudgetOrdinateMonth - 1;
            range = (first, last);
            return true;
        }

        /// <summary>
        /// Example: with BudgetOrdinateMonth 6 and columns 43 to 50, the end index 10 is not below
        /// 6. The start index 3 is raised to 6, giving the range (6,10), so no index falls in both
        /// ranges.
        /// </summary>
        private bool TryGetBudgetedRange(int columnLeft, int columnRight, out (int, int) range)
        {
            Condition.Requires(columnLeft).IsGreaterOrEqual(FPR.J(2572));
            Condition.Requires(columnRight).IsGreaterOrEqual(FPR.J(2576));
            var first = columnLeft - 39 - 1;
            var last = columnRight - 39 - 1;
            if (last < BudgetOrdinateMonth)
            {
                range = default;
                return false;
            }
            if (first <= BudgetOrdinateMonth)
                first = BudgetOrdinateMonth;
            range = (first, last);
            return true;
        }

        /// <summary>
        /// Until this is called, BudgetOrdinateMonth is 0, so any non-negative start index yields
        /// no actual beans.
        /// </summary>
        public void SetBudget(int budgetOrdinateMonth, int budgetId)
        {
            BudgetOrdinateMonth = budgetOrdinateMonth;
            BudgetId = budgetId;
        }
    }

    /// <summary>
    /// Adds a reporting entity type and department ids to the beans built by IntervalBuilder.
    /// </summary>
    public class EntityIntervalBuilder : IntervalBuilder
    {
        /// <summary>
        /// The default is Department, which makes BuildBeans stamp nothing until SetReportingEntity
        /// picks another type.
        /// </summary>
        private ReportingEntityType reportingEntity = ReportingEntityType.Department;
        protected ReportingEntityType ReportingEntity
        {
            get => reportingEntity;
            set => reportingEntity = value;
        }

        private int[] departmentIds;
        protected int[] DepartmentIds
        {
            get => departmentIds;
            set => departmentIds = value;
        }

        /// <summary>
        /// Clears the IsDepartmental flag that SetDepartment sets, so whichever of the two is
        /// called last decides the flag.
        /// </summary>
        public void SetReportingEntity(ReportingEntityType reportingEntity, int[] departmentIds)
        {
            IsDepartmental = false;
            ReportingEntity = reportingEntity;
            DepartmentIds = departmentIds;
        }

        public override List<OVR> BuildBeans(
            LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            var beans = base.BuildBeans(table, columnLeft, rowTop, columnRight, rowBottom);
            if (ReportingEntity != ReportingEntityType.Department)
            {
                foreach (var bean in beans)
                {
                    bean.ReportingEntity = ReportingEntity;
                    bean.DepartmentIds = DepartmentIds;
                }
            }
            return beans;
        }
    }

    /// <summary>
    /// Maps selected columns to a date span from Intervals, and selected rows to categories. It
    /// produces one OVR per category, all sharing that span.
    /// </summary>
    public class IntervalBuilder : IIntervalBeanBuilder<OVR>
    {
        private List<DateRange> intervals;
        public List<DateRange> Intervals
        {
            get => intervals;
            set => intervals = value;
        }

        private bool isDepartmental;
        protected bool IsDepartmental
        {
            get => isDepartmental;
            set => isDepartmental = value;
        }

        private int departmentId;
        protected int DepartmentId
        {
            get => departmentId;
            set => departmentId = value;
        }

        /// <summary>
        /// Defaults to 3; the one-argument constructor replaces it. It shifts a column number to an
        /// interval index.
        /// </summary>
        private readonly int intervalOffset = 3;
        /// <summary>
        /// Holds one category per table row, in order from table.Top, and is filled only through
        /// AddCategory.
        /// </summary>
        protected readonly List<BeanCategory> Categories = new List<BeanCategory>();

        public IntervalBuilder() { }
        public IntervalBuilder(int intervalOffset)
        {
            this.intervalOffset = intervalOffset;
        }

        public virtual List<OVR> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            // Example: with offset 3, columns 5 to 8 give indices (1,4).
            var range = GetIntervalRange(columnLeft, columnRight);
            var first = range.Item1;
            var last = range.Item2;
            // A column left of the interval area gives a negative index, and the result is an
            // empty list.
            if (first < 0 || last < 0)
                return new List<OVR>();
            var start = Intervals[first].DateFrom;
            var end = Intervals[last].DateTo;
            // The span runs from the first interval's DateFrom to the last interval's DateTo.
            var interval = new DateRange(start, end);
            var top = rowTop - table.Top;
            var bottom = rowBottom - table.Top;

            // GetRange throws when the row slice runs past the registered categories.
            return Categories.GetRange(top, bottom - top + 1)
                .Select(e => new OVR { BeanCategory = e, Interval = interval, IsDepartmental = IsDepartmental, DepartmentId = DepartmentId })
                .ToList();
        }

        public (int, int) GetIntervalRange(int columnLeft, int columnRight)
        {
            var first = columnLeft - intervalOffset - 1;
            var last = columnRight - intervalOffset - 1;
            return (first, last);
        }

        public virtual List<DateRange> GetIntervals(int columnLeft, int columnRight, int ordinate)
        {
            var range = GetIntervalRange(columnLeft, columnRight);
            var first = range.Item1;
            var last = range.Item2;
            if (first < 0 || last < 0)
                return new List<DateRange>();
            var result = new List<DateRange>();
            // Takes every second interval from first to last. Example: indices 1 to 4 yield
            // Intervals[1] and Intervals[3].
            for (var index = first; index <= last; index += 2)
                result.Add(Intervals[index]);
            return result;
        }

        public void AddCategory(BeanCategory category)
            => Categories.Add(category);

        /// <summary>
        /// Sets the flag and id copied into every bean built afterwards.
        /// </summary>
        public void SetDepartment(int departmentId)
        {
            IsDepartmental = true;
            DepartmentId = departmentId;
        }
    }
}
