/*
 * A list of transaction splits that carries three settable filter values: a text RowFilter and a
 * from and to date.
 */
using System;
using System.Collections.Generic;

namespace DataProviderSage
{
    public class SageUkTransactionSplitList : List<SageUkTransactionSplit>
    {
        /// <summary>
        /// Nothing in this class reads these three values; they are only stored for whoever uses
        /// the list.
        /// </summary>
        String _RowFilter;

        public String RowFilter
        {
            get { return this._RowFilter; }
            set { this._RowFilter = value; }
        }

        DateTime _RowFilterFrom;

        public DateTime RowFilterFrom
        {
            get { return this._RowFilterFrom; }
            set { this._RowFilterFrom = value; }
        }

        DateTime _RowFilterTo;

        public DateTime RowFilterTo
        {
            get { return this._RowFilterTo; }
            set { this._RowFilterTo = value; }
        }
    }
}
