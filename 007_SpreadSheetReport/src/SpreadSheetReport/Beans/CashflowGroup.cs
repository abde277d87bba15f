/*
 * Exposes a list of cashflow lines to FlexCel reports as a virtual table. Column names and indexes
 * are resolved through CashflowLine's static mapping. Each report run gets a
 * CashflowGroupDataState that reads the same list object this table holds, so the lines added
 * through TableDataList are the rows the report sees. The group can also gather the categories of
 * its lines into a BeanCategoryMaxDataList.
 */
using FlexCel.Core;
using FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    ///     Cashflow Group aggregates the lines.
    ///     It is a virtal table for FlexCel.
    /// </summary>
    public class CashflowGroup : VirtualDataTable
    {
        private List<ICashflowLine> data;
        private readonly CultureInfo locale;
        private readonly int columnCount;
        private string tableName;

        public CashflowGroup(string name, VirtualDataTable table)
            : base(name, table)
        {
            data = new List<ICashflowLine>();
            // BeanTableName is kept apart from the base TableName, and starts from the same name
            // that is given to the base constructor.
            BeanTableName = name;
        }

        /// <summary>
        /// The sort, master-detail and split arguments are not applied, so the state reads rows in
        /// list order.
        /// </summary>
        public override VirtualDataTableState CreateState(string sort, TMasterDetailLink[] masterDetailLinks,
                                                          TSplitLink splitLink)
        {
            return new CashflowGroupDataState(this, data);
        }

        public override int GetColumn(string columnName)
        {
            // Uses CashflowLine's layout, which has one fixed column, not CashflowCashLine's
            // layout with three.
            return CashflowLine.GetColumn(columnName);
        }

        public override string GetColumnName(int columnIndex)
        {
            return CashflowLine.GetColumnName(columnIndex);
        }

        public override string GetColumnCaption(int columnIndex)
        {
            throw new NotSupportedException();
        }

        public override CultureInfo Locale
        {
            get
            {
                return locale;
            }
        }

        public override int ColumnCount
        {
            get
            {
                return columnCount;
            }
        }

        public string BeanTableName
        {
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            }
        }

        public List<ICashflowLine> TableDataList
        {
            get
            {
                return data;
            }
        }

        public string GetMoveToCacheSqlStatement()
        {
            // Builds a SELECT INTO statement that copies every row of Temp into a new table named
            // after this table.
            return string.Format("select * into {0} from Temp", base.TableName);
        }

        public virtual BeanCategoryMaxDataList GetBeanCategoryMaxDataList()
        {
            var retVal = new BeanCategoryMaxDataList();
            FillBeanCategoryMaxDataList(retVal);
            return retVal;
        }

        /// <summary>
        /// This is an override point for subclasses; the base version adds the category of each
        /// line in list order.
        /// </summary>
        protected virtual void FillBeanCategoryMaxDataList(BeanCategoryMaxDataList beanCategoryMaxDataList)
        {
            foreach (var line in this.TableDataList)
            {
                beanCategoryMaxDataList.AddCategory(line.BeanCategory);
            }
        }
    }
}
