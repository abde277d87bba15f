/*
 * Stores one profit and loss row: a category supplies the three fixed text columns, and an ordered
 * list of nullable decimals holds the interval values appended through AddData. The static
 * GetColumnIndex and GetColumnName map between column names and indexes. GetColumnValue reads a
 * cell by the same index, which is how ProfitLossGroup and its data state serve the row to
 * FlexCel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BespokeFusion;
using CuttingEdge.Conditions;
using DataAccessDB;


namespace SpreadSheetReport.Beans
{
    public class ProfitLossLine : IBeanData<Decimal?>
    {
        private BeanCategory _bean;
        public String _tableName;
        public List<Decimal?> _list = new List<Decimal?>();

        public ProfitLossLine()
        {
        }


        public void AddData( Decimal? decimalValue)
        {
            _list.Add( decimalValue );
        }

        public Decimal? GetData( int index )
        {
            // An index at or past the end fails the condition instead of reaching the list.
            Condition.Requires(index).IsLessThan( _list.Count);

            return _list[index];
        }

        public int GetColumnCount()
        {
            return 3 + _list.Count;
        }

        public static int GetColumnIndex( String columName)
        {
            if (columName.StartsWith("CurrentInterval"))
            {
                    int underscore = columName.IndexOf('_');
                    String intervalIndexInt = columName.Substring(underscore + 1);
                    int intervalIndex = int.Parse(intervalIndexInt);
                    // CurrentInterval_n maps to n + 4, matching GetColumnName and GetColumnValue:
                    // CurrentInterval_1 is index 5, which reads Data[1].
                    return intervalIndex + 2 + 2;
                }

            
            if (columName.Equals("NominalCodeLow"))
            {
                return 0; // this.GetColumnValue(0)
            }

            if (columName.Equals("DisplayCode"))
            {
                return 1; // this.GetColumnValue(1)
            }

            if (columName.Equals("CategoryName"))
            {
                return 2; // this.GetColumnValue(2)
            }

            throw new Exception("Wrong column name");

        }


        /// <summary>
        /// These read straight from Category, so it must be set before they, GetColumnValue or
        /// Divide1000 are used.
        /// </summary>
        public String DisplayCode { get { return _bean.BeanCategoryCode; } }
        public String NominalCodeHigh { get { return _bean.ExternalNominalTo; } }
        public String NominalCodeLow { get { return _bean.ExternalNominalFrom; } }
        public String CategoryName { get { return _bean.BeanCategoryName; } }
        public List<Decimal?> Data { get { return _list; } set { _list = value; } }
        public String TableName { get { return _tableName; } set { _tableName = value; } }
        public BeanCategory Category { get { return _bean; } set { _bean = value; } }


        /// <summary>
        /// Return column data in Statutory accounts , Balance sheet
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Decimal? GetDataOrNull(int index)
        {

            Decimal? retVal = null;

            // With five values, index 5 or higher returns null, while a negative index still
            // reaches the list and throws.
            if (Data.Count <= index )
            {
                // if total row is 3 columns shorter
             
                return retVal;
            }

            return Data[index];
        }


        public static string GetColumnName(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0: return "NominalCodeLow";
                case 2: return "CategoryName";
                case 1: return "DisplayCode";
            }

            // Indexes 3 to 12 pass, and the name carries the index minus 4, so 12 gives
            // CurrentInterval_8.
            Condition.Requires<bool>(columnIndex >= 3 && columnIndex <= 12);

            return String.Format(@"CurrentInterval_{0}",columnIndex - 3 - 1 /*fixed cols*/);
        }

        public Object GetColumnValue(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0: return this.NominalCodeLow;
                case 2: return this.CategoryName;
                case 1: return this.DisplayCode;
            }

            Condition.Requires<bool>(columnIndex >= 3 && columnIndex <= 12);

            var temp = Data[columnIndex - 3 - 1 /*fixed cols*/];

            // When Divide1000 holds, a non-null value is rounded to a whole number. Math.Round on
            // a decimal rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            if (Divide1000 == true)
            {
                if (temp == null)
                {
                    return null;
                }

                return Math.Round(temp.GetValueOrDefault());
            }

            return temp;
        }

        /// <summary>
        /// Any PlToStatutory value from 1 to 4 turns rounding on; other values leave the stored
        /// figure as is.
        /// </summary>
        private Boolean Divide1000 
        {
            get
            {
                return this._bean.PlToStatutory == 1 || this._bean.PlToStatutory == 2 ||
                       this._bean.PlToStatutory == 3 || this._bean.PlToStatutory == 4;
            }
        }

    }
}
