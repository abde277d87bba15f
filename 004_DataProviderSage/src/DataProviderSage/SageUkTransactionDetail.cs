/*
 * Represents one split line of a transaction, pairing transaction-level fields with per-split
 * amounts read over ODBC. LoadFromDataReader takes fifteen columns by position from ordinal 25, in
 * the order GetParameters lists them. Most values are fixed after construction, but
 * InvoiceReference, HeaderNumber and SplitNumber have setters and can be changed afterwards.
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
    public class SageUkTransactionDetail
    {
        Int32 _TranNumber;

        public Int32 TranNumber
        {
            get { return this._TranNumber; }
        }

        String _Type;

        public String Type
        {
            get { return this._Type; }
        }

        DateTime _Date;

        public DateTime Date
        {
            get { return this._Date; }
        }

        String _NominalCode;

        public String NominalCode
        {
            get { return this._NominalCode; }
        }

        String _Details;

        public String Details
        {
            get { return this._Details; }
        }

        Double _GrossAmount;

        public Double GrossAmount
        {
            get { return this._GrossAmount; }
        }

        Double _NetAmount;

        public Double NetAmount
        {
            get { return this._NetAmount; }
        }

        Double _TaxAmount;

        public Double TaxAmount
        {
            get { return this._TaxAmount; }
        }

        String _InvoiceReference;

        public String InvoiceReference
        {
            get { return this._InvoiceReference; }
            set { this._InvoiceReference = value; }
        }

        /// <summary>
        /// Has no property of its own; only ForeignCurrencyFlag reads it.
        /// </summary>
        private readonly string _Currency;

        Int16 _DeletedFlag;

        public Int16 DeletedFlag
        {
            get { return this._DeletedFlag; }
        }

        DateTime _CreatedDate;

        public DateTime CreatedDate
        {
            get { return this._CreatedDate; }
        }

        DateTime _ModifiedDate;

        public DateTime ModifiedDate
        {
            get { return this._ModifiedDate; }
        }

        int _HeaderNumber;

        public int HeaderNumber
        {
            get { return this._HeaderNumber; }
            // When loaded from a reader, HeaderNumber and SplitNumber start from tr_Header and
            // sp_Number. Their setters let a caller overwrite them afterwards.
            set { this._HeaderNumber = value; }
        }

        int _SplitNumber;

        public int SplitNumber
        {
            get { return this._SplitNumber; }
            set { this._SplitNumber = value; }
        }


        /// <summary>
        /// Gross, net and tax amounts are stored as given, with no check that they add up.
        /// </summary>
        public SageUkTransactionDetail(Int32 TranNumber, String Type, DateTime Date, String NominalCode, String Details, Double GrossAmount, Double NetAmount, Double TaxAmount, String Currency, String InvoiceReference, Int16 DeletedFlag, DateTime CreatedDate, DateTime ModifiedDate, Int32 HeaderNumber, Int32 SplitNumber)
        {
            this._TranNumber = TranNumber;
            this._Type = Type;
            this._Date = Date;
            this._NominalCode = NominalCode;
            this._Details = Details;
            this._GrossAmount = GrossAmount;
            this._NetAmount = NetAmount;
            this._TaxAmount = TaxAmount;
            this._Currency = Currency;
            this._InvoiceReference = InvoiceReference;
            this._DeletedFlag = DeletedFlag;
            this._CreatedDate = CreatedDate;
            this._ModifiedDate = ModifiedDate;
            this._HeaderNumber = HeaderNumber;
            this._SplitNumber = SplitNumber;
        }

        /// <summary>
        /// Follows the same rule as the ledger header. It returns 0 only for exactly "GBP" under a
        /// culture-sensitive, case-sensitive comparison and 1 for anything else, and a null
        /// currency throws.
        /// </summary>
        public int ForeignCurrencyFlag
        {
            get { return this._Currency.CompareTo("GBP") == 0 ? 0 : 1; }
        }

        /// <summary>
        /// Lists fifteen columns in constructor order, matching ordinals 25 to 39 in
        /// LoadFromDataReader. The split's sp_TaxRef column is the one that lands in
        /// InvoiceReference.
        /// </summary>
        public static String GetParameters()
        {
            return "_BTran.tr_Number, tr_Type, tr_Date, tr_Account, tr_Comment, _Split.sp_GrossValue, _Split.sp_Value, _Split.sp_TaxValue, tr_Currency, _Split.sp_TaxRef, _BTran._cDeleted, _Split.CreatedDateTime, _Split.ModifiedDateTime, tr_Header, sp_Number";
        }

        public static SageUkTransactionDetail LoadFromDataReader(OdbcDataReader Reader)
        {
            // The transaction date at ordinal 27 is read with GetDateTime, while the created and
            // modified columns use GetDate. No column is checked for DBNull, so a null makes its
            // getter throw.
            SageUkTransactionDetail ret = new SageUkTransactionDetail(Reader.GetInt32(25), Reader.GetString(26), Reader.GetDateTime(27), Reader.GetString(28), Reader.GetString(29), Reader.GetDouble(30), Reader.GetDouble(31), Reader.GetDouble(32), Reader.GetString(33), Reader.GetString(34), Reader.GetInt16(35), Reader.GetDate(36), Reader.GetDate(37), Reader.GetInt32(38), Reader.GetInt32(39));
            return ret;
        }
    }
}
