/*
 * A list of nominal transactions that Filter can cut off at the date in RowFilterTo. The list is
 * left unfiltered while that date is MinValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataProviderSage
{
    public class SageUkNominalTransactionList : List<SageUkNominalTransaction>
    {
        DateTime _RowFilterTo;

        public DateTime RowFilterTo
        {
            get { return this._RowFilterTo; }
            set { this._RowFilterTo = value; }
        }

        public SageUkNominalTransactionList Filter()
        {
            if (this.RowFilterTo != DateTime.MinValue)
            {
                SageUkNominalTransactionList Ret = new SageUkNominalTransactionList();
                // A RowFilterTo at midnight gives a cutoff of 23:59:59.999 on that day. A value
                // with a time of day moves the cutoff into the next day.
                Ret.AddRange(this.Where(qQ => qQ.Date <= this.RowFilterTo.AddDays(1).AddMilliseconds(-1)).Select(qq => qq));
                return Ret;
            }
            return this;
        }
    }
}
