/*
 * Collects report lines under a table name, "beanData" by default; AddLine appends one line and
 * LoadData swaps in the caller's list.
 */
using System.Collections.Generic;

namespace SpreadSheetReport.Beans
{
    public class DebtorsTable : IDebtorsTable
    {
        private string _name = "beanData";
        private List<DebtorsLine> beanData = new List<DebtorsLine>();

        public void AddLine(DebtorsLine value)
        {
            beanData.Add(value);
        }

        public string TableName
        {
            get { return _name; }
            set { _name = value; }
        }

        public IEnumerable<DebtorsLine> BeanData
        {
            get { return beanData; }
        }

        public void LoadData(List<DebtorsLine> data)
        {
            // Stores the reference, so the caller's later edits show through BeanData.
            beanData = data;
        }
    }
}
