/*
 * Groups one entity's profit and loss budget lines into four category lists: sales, purchases,
 * direct expenses and overheads. For each category it also carries a physical table name, along
 * with the reporting intervals and the entity's identity. The first constructor takes lists that
 * are already split. It leaves the table names, intervals, entity type and department ids at their
 * defaults. The other two constructors split a single list by CategoryTitleCategory and resolve
 * the four table names through SetPhysicalTableNames. The last of them also stores department ids.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using SpreadSheetReport.Beans;

namespace SpreadSheetReport.ExportImportReportBudgetForecast.Beans
{
    /// <summary>
    /// Every getter returns the stored field itself. Any change made to a returned list or array is
    /// seen by every other reader of this object.
    /// </summary>
    public class BudgetForecastDataBlo
    {
        /// <summary>
        /// The four category lists. A line can land in only one of them, because each Where checks
        /// a single CategoryTitleCategory value.
        /// </summary>
        private readonly List<ProfitLossBudgetLine> _sales;
        private readonly List<ProfitLossBudgetLine> _purchases;
        private readonly List<ProfitLossBudgetLine> _directExpenses;
        private readonly List<ProfitLossBudgetLine> _overheads;
        /// <summary>
        /// Set only in the second and third constructors. The first constructor leaves it at the
        /// enum's default value.
        /// </summary>
        private ReportingEntityType _reportingEntityType;
        private readonly string _entityName;
        private readonly int _entityId;
        /// <summary>
        /// The table names stay null after the first constructor, unless a caller sets them through
        /// the public setters.
        /// </summary>
        private string _salesTableName;
        private string _purchasesTableName;
        private string _directExpensesTableName;
        private string _overheadsTableName;
        private readonly ReportInterval _interval;
        private readonly ReportInterval _intervalToDate;
        /// <summary>
        /// Null unless the constructor that takes departmentIds is used.
        /// </summary>
        private readonly int[] _departmentIds;

        /// <summary>
        /// Stores the caller's list references as given, so later changes to those lists show
        /// through Sales, Purchases, DirectExpenses and Overheads.
        /// </summary>
        public BudgetForecastDataBlo(List<ProfitLossBudgetLine> sales, List<ProfitLossBudgetLine> purchases,
                                     List<ProfitLossBudgetLine> directExpenses, List<ProfitLossBudgetLine> overheads,
                                     int entityId, string entityName)
        {
            _sales = sales;
            _purchases = purchases;
            _directExpenses = directExpenses;
            _overheads = overheads;
            _entityId = entityId;
            _entityName = entityName;
        }

        /// <summary>
        /// Lines whose CategoryTitleCategory matches none of the four categories are dropped. An
        /// empty budgetValues gives four empty lists. A null physicalTableNamesDictionary makes
        /// SetPhysicalTableNames throw, because TryGetValue is called on it.
        /// </summary>
        public BudgetForecastDataBlo(List<ProfitLossBudgetLine> budgetValues, int entityId, string entityName,
                                     Dictionary<int, string> physicalTableNamesDictionary, ReportInterval interval,
                                     ReportInterval intervalToDate, ReportingEntityType reportingEntityType)
        {
            // Each Where walks budgetValues once, so the whole list is scanned four times.
            _sales =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.Sales).ToList();
            _purchases =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.Purchases).ToList();
            _directExpenses =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.DirectExpenses).ToList();
            _overheads =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.Overheads).ToList();
            _entityId = entityId;
            _entityName = entityName;
            // The table names are resolved before the intervals are stored, but this order doesn't
            // matter, since SetPhysicalTableNames reads only its argument.
            SetPhysicalTableNames(physicalTableNamesDictionary);
            _interval = interval;
            _intervalToDate = intervalToDate;
            _reportingEntityType = reportingEntityType;
        }

        /// <summary>
        /// Identical to the previous constructor except that it also keeps departmentIds, which the
        /// previous constructor leaves null.
        /// </summary>
        public BudgetForecastDataBlo(List<ProfitLossBudgetLine> budgetValues, int entityId, string entityName,
                                     Dictionary<int, string> physicalTableNamesDictionary, ReportInterval interval,
                                     ReportInterval intervalToDate, ReportingEntityType reportingEntityType, int[] departmentIds)
        {
            _sales =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.Sales).ToList();
            _purchases =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.Purchases).ToList();
            _directExpenses =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.DirectExpenses).ToList();
            _overheads =
                budgetValues.Where(x => x.CategoryTitleCategory == CategoryTitleCategories.Overheads).ToList();
            _entityId = entityId;
            _entityName = entityName;
            SetPhysicalTableNames(physicalTableNamesDictionary);
            _interval = interval;
            _intervalToDate = intervalToDate;
            _reportingEntityType = reportingEntityType;
            _departmentIds = departmentIds;
        }

        public string EntityName
        {
            get { return _entityName; }
        }

        public int EntityId
        {
            get { return _entityId; }
        }

        public List<ProfitLossBudgetLine> Sales
        {
            get { return _sales; }
        }

        public List<ProfitLossBudgetLine> Purchases
        {
            get { return _purchases; }
        }

        public List<ProfitLossBudgetLine> DirectExpenses
        {
            get { return _directExpenses; }
        }

        public List<ProfitLossBudgetLine> Overheads
        {
            get { return _overheads; }
        }

        /// <summary>
        /// The setter is public, so a caller can replace a name chosen by SetPhysicalTableNames
        /// after construction.
        /// </summary>
        public string SalesTableName
        {
            get { return _salesTableName; }
            set { _salesTableName = value; }
        }

        public string PurchasesTableName
        {
            get { return _purchasesTableName; }
            set { _purchasesTableName = value; }
        }

        public string DirectExpensesTableName
        {
            get { return _directExpensesTableName; }
            set { _directExpensesTableName = value; }
        }

        public string OverheadsTableName
        {
            get { return _overheadsTableName; }
            set { _overheadsTableName = value; }
        }

        public ReportInterval Interval
        {
            get { return _interval; }
        }

        public ReportInterval IntervalToDate
        {
            get { return _intervalToDate; }
        }

        public ReportingEntityType ReportingEntityType
        {
            get { return _reportingEntityType; }
        }

        public int[] DepartmentIds
        {
            get { return _departmentIds; }
        }

        /// <summary>
        /// For each category, a name found in the dictionary wins. Otherwise the default comes from
        /// BeanPhysicalTableName for the same budget sum type id. An empty dictionary therefore
        /// gives all four defaults.
        /// </summary>
        private void SetPhysicalTableNames(Dictionary<int, string> physicalTableNamesDictionary)
        {
            string value;
            // Sales is keyed by NetBaseTypeId, not by a sales-named id. Purchases uses
            // PurchaseTypeId, direct expenses use SalaryTypeId and overheads use OverheadsTypeId.
            if (!physicalTableNamesDictionary.TryGetValue(BudgetTypeSum.NetBaseTypeId, out value))
                value = BeanPhysicalTableName.GetPhysicalTableByBudgetSumTypeId(BudgetTypeSum.NetBaseTypeId);
            // Assigned through the property setter, so any later setter logic would apply here
            // too.
            SalesTableName = value;
            string value2;
            PurchasesTableName = physicalTableNamesDictionary.TryGetValue
                                       (BudgetTypeSum.PurchaseTypeId, out value2)
                                        ? value2
                                        : BeanPhysicalTableName.GetPhysicalTableByBudgetSumTypeId(
                                            BudgetTypeSum.PurchaseTypeId);
            string value3;
            // Direct expenses take the table registered for the salary budget sum type.
            DirectExpensesTableName = physicalTableNamesDictionary.TryGetValue
                                            (BudgetTypeSum.SalaryTypeId, out value3)
                                             ? value3
                                             : BeanPhysicalTableName.GetPhysicalTableByBudgetSumTypeId(
                                                 BudgetTypeSum.SalaryTypeId);
            string value4;
            // For example, with a dictionary holding only OverheadsTypeId, overheads get that
            // entry while the other three fall back to their defaults.
            OverheadsTableName = physicalTableNamesDictionary.TryGetValue
                                       (BudgetTypeSum.OverheadsTypeId, out value4)
                                        ? value4
                                        : BeanPhysicalTableName.GetPhysicalTableByBudgetSumTypeId(
                                            BudgetTypeSum.OverheadsTypeId);
        }
    }
}
