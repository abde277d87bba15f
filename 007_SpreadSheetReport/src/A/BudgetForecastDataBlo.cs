/*
 * Sorts profit and loss budget lines for one reporting entity into sales, purchase, other-item and
 * overhead lists, and keeps the table names, date ranges and entity details that go with them. The
 * first constructor takes the four lists ready-made and sets nothing else, so table names and
 * intervals stay null, department ids stay null and the entity type keeps its default. The other
 * two constructors filter one combined list by CategoryTitleCategory, then fill the four table
 * names from a mapping and fall back to BeanPhysicalTableName.Z for each missing key. Only the
 * table-name properties have setters.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using SpreadSheetReport.Beans;       

namespace A
{    
    public class BudgetForecastDataBlo
    {        
        private readonly List<ProfitLossBudgetLine> budgetLinesSales;
        private readonly List<ProfitLossBudgetLine> budgetLinesPurchase;
        private readonly List<ProfitLossBudgetLine> budgetLinesOtherItems;
        private readonly List<ProfitLossBudgetLine> budgetLinesOverheads;
        /// <summary>
        /// Stays at the enum's default value when the first constructor is used, since nothing else
        /// assigns it.
        /// </summary>
        private ReportingEntityType reportingEntityType;        
        private readonly string entityName;
        private readonly int entityId;
        private string salesTableName;
        private string purchaseTableName;
        private string directExpensesTableName;
        private string overheadsTableName;        
        private readonly DateRange interval;
        private readonly DateRange intervalToDate;
        /// <summary>
        /// Null unless the constructor that takes departmentIds is used; the array reference is
        /// stored as passed.
        /// </summary>
        private readonly int[] departmentIds;
                 
        /// <summary>
        /// Keeps the list references as passed, so later changes the caller makes to those lists
        /// show through the properties.
        /// </summary>
        public BudgetForecastDataBlo(List<ProfitLossBudgetLine> budgetLinesSales, List<ProfitLossBudgetLine> budgetLinesPurchase, List<ProfitLossBudgetLine> budgetLinesOtherItems, List<ProfitLossBudgetLine> budgetLinesOverheads, int entityId, string entityName )
        {
            this.budgetLinesSales = budgetLinesSales;
            this.budgetLinesPurchase = budgetLinesPurchase;
            this.budgetLinesOtherItems = budgetLinesOtherItems;
            this.budgetLinesOverheads = budgetLinesOverheads;
            this.entityId = entityId;
            this.entityName = entityName;
        }

        /// <summary>
        /// Each line goes into a group only if its CategoryTitleCategory equals that group's ResourceNumbers
        /// value. A line that matches none of the four values is dropped.
        /// </summary>
        public BudgetForecastDataBlo(List<ProfitLossBudgetLine> profitLossBudgetLines, int entityId, string entityName,  Dictionary<int, string> tableNameMapping, DateRange interval, DateRange intervalToDate, ReportingEntityType reportingEntityType)
        {
            // Each query walks the whole input list once; a null profitLossBudgetLines throws
            // ArgumentNullException here, and a line lands in two groups only if two of the
            // ResourceNumbers values are equal.
            this.budgetLinesSales = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3428)
                select x).ToList<ProfitLossBudgetLine>();

            this.budgetLinesPurchase = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3432)
                select x).ToList<ProfitLossBudgetLine>();

            this.budgetLinesOtherItems = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3436)
                select x).ToList<ProfitLossBudgetLine>();

            this.budgetLinesOverheads = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3440)
                select x).ToList<ProfitLossBudgetLine>();
            
            this.entityId = entityId;
            this.entityName = entityName;

            // A null tableNameMapping throws a NullReferenceException here, after the four lists
            // are built but before interval, intervalToDate and reportingEntityType are set.
            addTableNames(tableNameMapping);  
          
            this.interval = interval;
            this.intervalToDate = intervalToDate;
            this.reportingEntityType = reportingEntityType;
        }

               
        /// <summary>
        /// Same as the constructor above, except it also keeps the department ids. It compares
        /// categories against its own set of ResourceNumbers values.
        /// </summary>
        public BudgetForecastDataBlo(List<ProfitLossBudgetLine> profitLossBudgetLines, int entityId, string entityName, Dictionary<int, string> tableNameMapping, DateRange interval, DateRange intervalToDate, ReportingEntityType reportingEntityType, int[] departmentIds)
        {
            this.budgetLinesSales = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3444)
                select x).ToList<ProfitLossBudgetLine>();

            this.budgetLinesPurchase = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3448)
                select x).ToList<ProfitLossBudgetLine>();

            this.budgetLinesOtherItems = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3452)
                select x).ToList<ProfitLossBudgetLine>();

            this.budgetLinesOverheads = (
                from x in profitLossBudgetLines
                where x.CategoryTitleCategory == ResourceNumbers.GetInt32(3456)
                select x).ToList<ProfitLossBudgetLine>();
            
            this.entityId = entityId;
            this.entityName = entityName;

            addTableNames(tableNameMapping);

            this.interval = interval;
            this.intervalToDate = intervalToDate;
            this.reportingEntityType = reportingEntityType;            
            this.departmentIds = departmentIds;
        }                
        
        public string EntityName
        {
            get
            {
                return entityName;
            }
        }

        public int EntityId
        {
            get
            {
                return entityId;
            }
        }

        public List<ProfitLossBudgetLine> BudgetLinesSales
        {
            get
            {
                return budgetLinesSales;
            }
        }

        public List<ProfitLossBudgetLine> BudgetLinesPurchase
        {
            get
            {
                return budgetLinesPurchase;
            }
        }		
        public List<ProfitLossBudgetLine> BudgetLinesOtherItems
        {
            get
            {
                return budgetLinesOtherItems;
            }
        }

        public List<ProfitLossBudgetLine> BudgetLinesOverheads
        {
            get
            {
                return budgetLinesOverheads;
            }
        }

        /// <summary>
        /// The public setters let callers replace the names chosen by addTableNames after
        /// construction.
        /// </summary>
        public string SalesTableName
        {
            get
            {
                return salesTableName;
            }
            set
            {
                salesTableName = value;
            }
        }

        public string PurchasesTableName
        {
            get
            {
                return purchaseTableName;
            }
            set
            {
                purchaseTableName = value;
            }
        }

        public string DirectExpensesTableName
        {
            get
            {
                return directExpensesTableName;
            }
            set
            {
                directExpensesTableName = value;
            }
        }

        public string OverheadsTableName
        {
            get
            {
                return overheadsTableName;
            }
            set
            {
                overheadsTableName = value;
            }
        }

        public DateRange Interval
        {
            get
            {
                return interval;
            }
        }

        public DateRange IntervalToDate
        {
            get
            {
                return intervalToDate;
            }
        }

        public ReportingEntityType ReportingEntityType
        {
            get 
            {
                return reportingEntityType;            
            }
        }

        /// <summary>
        /// Returns the stored array itself, so callers can change its elements.
        /// </summary>
        public int[] DepartmentIds
        {
            get
            {
                return departmentIds;
            }
        }

        /// <summary>
        /// For each of the four names, the value found under its ResourceNumbers key wins;
        /// otherwise BeanPhysicalTableName.Z is called with a second ResourceNumbers value. A
        /// mapping that holds only the sales key gives that sales name plus three fallback results.
        /// A key whose value is null still counts as found, so that name becomes null.
        /// </summary>
        private void addTableNames(Dictionary<int, string> tableNameMapping)
        {
            string value;
            SalesTableName = tableNameMapping.TryGetValue(ResourceNumbers.GetInt32(560), out value) ? value : BeanPhysicalTableName.Z(ResourceNumbers.GetInt32(564));
            string value2;
            PurchasesTableName = tableNameMapping.TryGetValue(ResourceNumbers.GetInt32(568), out value2) ? value2 : BeanPhysicalTableName.Z(ResourceNumbers.GetInt32(572));
            string value3;
            DirectExpensesTableName = (tableNameMapping.TryGetValue(ResourceNumbers.GetInt32(576), out value3) ? value3 : BeanPhysicalTableName.Z(ResourceNumbers.GetInt32(580)));
            string value4;
            OverheadsTableName = (tableNameMapping.TryGetValue(ResourceNumbers.GetInt32(584), out value4) ? value4 : BeanPhysicalTableName.Z(ResourceNumbers.GetInt32(588)));
        }
    }
}
