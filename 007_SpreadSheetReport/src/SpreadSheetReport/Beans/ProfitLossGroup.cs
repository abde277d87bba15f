/*
 * Serves a list of profit and loss lines to FlexCel as a virtual data table. Rows are appended
 * through CreateTableRow or AddTableRow, and CreateState hands the report a
 * ProfitLossGroupDataState that reads them back by position. Column names and indexes come from
 * ProfitLossLine's static mapping unless a subclass overrides them. The same rows also feed the
 * statutory, departmental and drill containers, which receive each line's category in list order,
 * and FillTotalsColumn appends one more value to every line from a balance sheet view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BespokeFusion;
using FlexCel.Report;
using ApplicationServices;
using System.Globalization;

namespace SpreadSheetReport.Beans
{
    public class ProfitLossGroup : VirtualDataTable, IBeanTable
    {

        private String _beanTableName;
        private readonly List<ProfitLossLine> _list = new List<ProfitLossLine>();
        /// <summary>
        /// Kept as the enum cast of the constructor's int and turned back into the same name string
        /// that the base constructor received.
        /// </summary>
        private BeanConstants.BeanPhysicalName _beanPhysicalTable;

        public ProfitLossGroup(String tableName, VirtualDataTable t, int physicalName)
            : base(BeanPhysicalTableName.Value(physicalName), t)
        {
            _beanTableName = tableName;
            _beanPhysicalTable = (BeanConstants.BeanPhysicalName)physicalName;
        }

        /// <summary>
        /// The new line is already in the list when returned, so the caller fills it in place. Its
        /// Category is still unset, and the category-based members need it.
        /// </summary>
        public ProfitLossLine CreateTableRow()
        {
            var bean = new ProfitLossLine();
            _list.Add(bean);
            return bean;
        }

        public void AddTableRow(ProfitLossLine line)
        {
            _list.Add(line);
        }

        public String BeanTableName { get { return _beanTableName; } set { _beanTableName = value; } }
        public String PhysicalTableName { get { return BeanPhysicalTableName.Value((int)_beanPhysicalTable); } }
        public List<ProfitLossLine> TableDataList { get { return _list; } }
        public IEnumerable<IBeanData<Decimal?>> BeanData { get { return _list; } }

        /// <summary>
        /// A new culture built from the invariant culture's name is returned on every read, so
        /// report values are formatted the same whatever the machine's culture.
        /// </summary>
        public override CultureInfo Locale
        {
            get
            {
                return new CultureInfo(CultureInfo.InvariantCulture.Name);
            }
        }

        public override VirtualDataTableState CreateState(string sort, TMasterDetailLink[] masterDetailLinks, TSplitLink splitLink)
        {
            return new ProfitLossGroupDataState(this);
        }

        /// <summary>
        /// The count comes from the first row only: three fixed columns plus its values. Rows are
        /// therefore expected to hold the same number of values, and an empty list throws.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                if (_list != null)
                {
                    if (_list.Count > 0)
                    {
                        return _list[0].GetColumnCount();
                    }

                }

                throw new Exception("Table data is empty");
            }
        }

        public override int GetColumn(string columnName)
        {
           return ProfitLossLine.GetColumnIndex(columnName);
        }

        public override string GetColumnName(int columnIndex)
        {
            return ProfitLossLine.GetColumnName(columnIndex);
        }

        public override string GetColumnCaption(int columnIndex)
        {
           return GetColumnName(columnIndex);
        }

        public AllStatutoryData GetStatutoryData()
        {
            var retVal = new AllStatutoryData();
            FillStatutoryData(retVal);
            return retVal;
        }

        /// <summary>
        /// Fills the statutory result and both drill results, since those derive from
        /// AllStatutoryData.
        /// </summary>
        private void FillStatutoryData( AllStatutoryData data)
        {
             foreach (var s in this.BeanData)
             {
                 data.Add(s.Category);
             }
        }


        public ProfitLossGroupAvPDrillData DrillAvPData()
        {
            var retVal = new ProfitLossGroupAvPDrillData();
            FillStatutoryData(retVal);
            return retVal;
        }

        public ProfitLossGroupSummaryDrillData DrillSummaryData()
        {
            var retVal = new ProfitLossGroupSummaryDrillData();
            FillStatutoryData(retVal);
            return retVal;
        }

        public AllDepartmentalData GetDepartmentalData()
        {
            var retVal = new AllDepartmentalData();
    
            foreach (var s in this.BeanData)
            {
                retVal.Add(s.Category);
            }

            return retVal;

        }

        public AllDepartmentalActualPriorDepartmentalData GetDepartmentalAvPData()
        {
            var retVal = new AllDepartmentalActualPriorDepartmentalData();

            foreach (var s in this.BeanData)
            {
                retVal.Add(s.Category);
            }

            return retVal;
        }

        /// <summary>
        /// Sums value index col over all lines, treating null as 0; for values 10, null and 5 the
        /// total is 15. Every line must hold more than col values, since GetData rejects a shorter
        /// one.
        /// </summary>
        public Decimal ColumnTotal(int col)
        {
            Decimal total = 0;
            foreach (ProfitLossLine line in _list)
            {
                total += line.GetData( col ).GetValueOrDefault();
            }

            return total;
        }

        /// <summary>
        /// Fill Totalscolumn
        /// </summary>
        /// <param name="view"></param>
        public void FillTotalsColumn(BalanceSheetView view)
        {
            // ToDictionary throws on a repeated CategoryId. Every line gets exactly one new value,
            // null when its category has no trial balance, so value positions stay aligned across
            // rows.
            var trialBalances = view.TrialBalances.ToDictionary(t => t.CategoryId, t => t);

            foreach (var entry in this.TableDataList)
            {
                TrialBalance trial;
                if (trialBalances.TryGetValue(entry.Category.CategoryId, out trial))
                {
                    entry.AddData(trial.Balance);
                }
                else
                {
                    entry.AddData(null);
                }
            }
        }



        public string GetQueryName()
        {
            return String.Format("Table={0}", PhysicalTableName );
        }
   
    }
}
