using System;
using System.Collections.Generic;
using System.Globalization;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    /// Virtual table with a single row whose columns are the date headers, in the order they were
    /// added.
    /// </summary>
    public class DateHeaders : FlexCel.Report.VirtualDataTable, IBeanDate, IBeanD<DateHeaderValue>
    {
        /// <summary>
        /// Static, so setting VariableName on any instance renames the table for every later
        /// default-constructed instance.
        /// </summary>
        protected static string name = "theDates";

        public string VariableName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public DateHeaders()
            : base(name, null)
        {

        }

        public DateHeaders(string name, FlexCel.Report.VirtualDataTable parentDataTable)
            : base(name, parentDataTable)
        {
            VariableName = name;
        }

        private List<DateHeaderValue> _dates = new List<DateHeaderValue>();

        #region IBeanDate Members

        public void Add(string valueString)
        {
            _dates.Add(new DateHeaderValue(valueString));
        }

        public void Add(DateTime dateValue)
        {
            _dates.Add(new DateHeaderValue(dateValue));
        }
        #endregion

        #region IBeanD<DateHeaderValue> Members
        int IBeanD<DateHeaderValue>.Count()
        {
            return _dates.Count;
        }
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public List<DateHeaderValue> Data
        {
            get
            {
                return _dates;
            }
            set
            {
                _dates = value;
            }
        }

        #endregion

        /// <summary>
        /// Throws when read, so nothing may rely on this table's culture.
        /// </summary>
        public override CultureInfo Locale
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// When overriden in a derived class, creates the table state object where any iteration
        /// variables will be stored.
        /// </summary>
        /// <returns>The <see cref="FlexCel.Report.VirtualDataTableState"/> object associated with this table.</returns>
        /// <param name="sort">Can be used to sort the table data.</param>
        /// <param name="masterDetailLinks">Master detail links that can be used on databases that provide true master detail capabilities.
        /// This array will always contain the <see cref="FlexCel.Report.TMasterDetailLink"/> in the current data level and the level immediatly above,
        /// if there is any.</param>
        public override FlexCel.Report.VirtualDataTableState CreateState(string sort, FlexCel.Report.TMasterDetailLink[] masterDetailLinks, FlexCel.Report.TSplitLink splitLink)
        {
            return new DateHeadersDataState(this);
        }

        /// <summary>
        /// When overriden in a derived class, gets the number of columns in this virtual data table.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                return _dates.Count;
            }
        }

        /// <summary>
        /// When overriden in a derived class, gets the column index in the table from the column name.
        /// This is used by the Report Engine when parsing the template to replace column names by
        /// the actual column index.
        /// </summary>
        /// <param name="columnName">Name of the column to query.</param>
        /// <returns>The number that follows the first underscore in the column name.</returns>
        public override int GetColumn(string columnName)
        {
            int iter = columnName.IndexOf("_");
            string yearColumn = columnName.Substring(iter + 1);
            return int.Parse(yearColumn);
        }

        /// <summary>
        /// When overriden in a derived class, gets the column name by its index. Column name
        /// can be used in flexcel report templates by using this syntax [DataTableName.ColumnName].
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>The column name.</returns>
        public override string GetColumnName(int columnIndex)
        {
            return string.Format("Column_{0}", columnIndex);
        }

        /// <summary>
        /// When overriden in a derived class, gets the column caption given the column index.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>Not supported.</returns>
        public override string GetColumnCaption(int columnIndex)
        {
            throw new NotImplementedException();
        }

    }
    /// <summary>
    /// Holds two columns per period, one Actual and one Prior, so the column index doubles.
    /// </summary>
    public class DateHeadersActualPrior : DateHeaders{

        public DateHeadersActualPrior() : base() {
        }

        public override int GetColumn(string columnName)
        {
            int iter = columnName.IndexOf("_");
            string yearColumn = columnName.Substring(iter + 1);
            // The text before the first underscore is compared with "Actual".
            string actualColumn = columnName.Substring(0, iter);
            // A period number doubled, plus one for the Actual column: period 2 gives 4, or 5 for
            // Actual.
            return int.Parse(yearColumn) * 2 + (actualColumn == "Actual" ? 1 : 0);
        }
        public override string GetColumnName(int columnIndex)
        {
            if (columnIndex % 2 == 0)
            {
                return string.Format("Prior_{0}", columnIndex / 2);
            }
            else
            {
                return string.Format("Actual_{0}", columnIndex / 2);
            }
        }
    }

    /// <summary>
    /// Iteration state for DateHeaders: there is always exactly one row, and the row index is
    /// ignored.
    /// </summary>
    public class DateHeadersDataState : FlexCel.Report.VirtualDataTableState
    {

        private List<DateHeaderValue> _dates
        {
            get
            {
                return ((DateHeaders)TableData).Data;
            }
        }
        public DateHeadersDataState(FlexCel.Report.VirtualDataTable table)
            : base(table)
        {
        }

        public override int RowCount
        {
            get
            {
                return 1;
            }
        }

        public override object GetValue(int column)
        {
            // Column must be below the header count or the list indexer throws.
            return _dates[column].GetValue();
        }

		public override object GetValue(int row, int column)
		{
			return _dates[column].GetValue();
		}

		/// <summary>
		/// Throws if called, so templates must not iterate over this table.
		/// </summary>
		public override void MoveNext()
        {
            throw new NotImplementedException();
        }

    }


    /// <summary>
    /// the class for a date
    /// </summary>
    public class DateHeaderValue
    {
        private readonly DateTime _dateValue;
        private readonly string _valueString;
        private readonly bool _isDate;

        public DateHeaderValue(DateTime dateValue)
        {
            _dateValue = dateValue;
            _isDate = true;
        }
        public DateHeaderValue(string valueString)
        {
            _valueString = valueString;
            _isDate = false;
        }
        /// <summary>
        /// Returns the boxed DateTime or the string, depending on which constructor made the value.
        /// </summary>
        public object GetValue()
        {
            if (_isDate)
                return _dateValue;
            return _valueString;
        }
    }
}
