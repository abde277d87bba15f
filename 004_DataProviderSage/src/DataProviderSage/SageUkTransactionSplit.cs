/*
 * Holds one split record read over ODBC as an immutable value, since every field is readonly and
 * set only by the constructor. LoadFromDataReader takes eleven columns by position from ordinal
 * 14, in the order GetParameters lists them, and passes them straight to the constructor.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlTypes;
using System.Xml.Schema;

namespace DataProviderSage
{
    public class SageUkTransactionSplit
    {
        readonly String _Type;

        public String Type
        {
            get { return this._Type; }
        }

        readonly Int32 _UsageNumber;

        public Int32 UsageNumber
        {
            get { return this._UsageNumber; }
        }

        readonly Int32 _SplitNumber;

        public Int32 SplitNumber
        {
            get { return this._SplitNumber; }
        }

        readonly Int32 _SplitCrossRef;

        public Int32 SplitCrossRef
        {
            get { return this._SplitCrossRef; }
        }

        readonly String _Reference;

        public String Reference
        {
            get { return this._Reference; }
        }

        readonly String _Details;

        public String Details
        {
            get { return this._Details; }
        }

        readonly DateTime _Date;

        public DateTime Date
        {
            get { return this._Date; }
        }

        readonly Double _Amount;

        public Double Amount
        {
            get { return this._Amount; }
        }

        readonly Int16 _DeletedFlag;

        public Int16 DeletedFlag
        {
            get { return this._DeletedFlag; }
        }

        readonly DateTime _CreatedDate;

        public DateTime CreatedDate
        {
            get { return this._CreatedDate; }
        }

        readonly DateTime _ModifiedDate;

        public DateTime ModifiedDate
        {
            get { return this._ModifiedDate; }
        }


        /// <summary>
        /// No argument is checked, and null strings are stored as they are.
        /// </summary>
        public SageUkTransactionSplit(String Type, Int32 UsageNumber, Int32 SplitNumber, Int32 SplitCrossRef, String Reference, String Details, DateTime Date, Double Amount, Int16 DeletedFlag, DateTime CreatedDate, DateTime ModifiedDate)
        {
            this._Type = Type;
            this._UsageNumber = UsageNumber;
            this._SplitNumber = SplitNumber;
            this._SplitCrossRef = SplitCrossRef;
            this._Reference = Reference;
            this._Details = Details;
            this._Date = Date;
            this._Amount = Amount;
            this._DeletedFlag = DeletedFlag;
            this._CreatedDate = CreatedDate;
            this._ModifiedDate = ModifiedDate;
        }

        /// <summary>
        /// Lists eleven columns in constructor order, matching ordinals 14 to 24. r_ref becomes
        /// Type, r_number UsageNumber, sp_number SplitNumber, sp_crossref SplitCrossRef, and s_ref
        /// Reference. Adding or moving a column means shifting the ordinals in LoadFromDataReader.
        /// </summary>
        public static String GetParameters()
        {
            return "r_ref, r_number, sp_number, sp_crossref, s_ref, r_details, r_date, r_amount, _Split._cDeleted, _Split.CreatedDateTime, _Split.ModifiedDateTime";
        }

        public static SageUkTransactionSplit LoadFromDataReader(OdbcDataReader Reader)
        {
            // The reader must already be on a row. A DBNull in any of the eleven columns makes its
            // typed getter throw, and the date columns are read with GetDate.
            SageUkTransactionSplit ret = new SageUkTransactionSplit(Reader.GetString(14), Reader.GetInt32(15), Reader.GetInt32(16), Reader.GetInt32(17), Reader.GetString(18), Reader.GetString(19), Reader.GetDate(20), Reader.GetDouble(21), Reader.GetInt16(22), Reader.GetDate(23), Reader.GetDate(24));
            return ret;
        }
    }
}
