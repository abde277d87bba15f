/*
 * Holds one ledger header row read over ODBC as values set once by the constructor and exposed
 * through read-only properties. LoadFromDataReader builds an instance from the reader's current
 * row, taking sixteen columns by position in constructor order. The currency code is kept only to
 * derive ForeignCurrencyFlag.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlTypes;
using System.Xml.Schema;
using CsvReader;

namespace DataProviderSage
{
    public class SageUkLedgerHeader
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

        String _AccountReference;

        public String AccountReference
        {
            get { return this._AccountReference; }
        }

        String _Details;

        public String Details
        {
            get { return this._Details; }
        }

        String _InvoiceReference;

        public String InvoiceReference
        {
            get { return this._InvoiceReference; }
        }

        Int32 _InvoiceReferenceNumeric;

        public Int32 InvoiceReferenceNumeric
        {
            get { return this._InvoiceReferenceNumeric; }
        }

        DateTime _DueDate;

        public DateTime DueDate
        {
            get { return this._DueDate; }
        }

        Double _GrossAmount;

        public Double GrossAmount
        {
            get { return this._GrossAmount; }
        }

        /// <summary>
        /// Has no property of its own; only ForeignCurrencyFlag reads it.
        /// </summary>
        private readonly string _Currency;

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

        DateTime _Date;

        public DateTime Date
        {
            get { return this._Date; }
        }

        Int32 _HeaderNumber;

        public Int32 HeaderNumber
        {
            get { return this._HeaderNumber; }
        }

        Int16 _DeletedFlag;

        public Int16 DeletedFlag
        {
            get { return this._DeletedFlag; }
        }

        DateTime _RecordCreateDate;

        public DateTime RecordCreateDate
        {
            get { return this._RecordCreateDate; }
        }

        DateTime _RecordModifyDate;

        public DateTime RecordModifyDate
        {
            get { return this._RecordModifyDate; }
        }


        /// <summary>
        /// Values are stored exactly as given. Nothing checks, for example, that GrossAmount equals
        /// NetAmount plus TaxAmount, or that DueDate falls after Date.
        /// </summary>
        public SageUkLedgerHeader(Int32 TranNumber, String Type, String AccountReference, String Details, String InvoiceReference, Int32 InvoiceReferenceNumeric, DateTime DueDate, Double GrossAmount, String Currency, Double NetAmount, Double TaxAmount, DateTime Date, Int32 HeaderNumber, Int16 DeletedFlag, DateTime RecordCreateDate, DateTime RecordModifyDate)
        {
            this._Currency = Currency;
            this._NetAmount = NetAmount;
            this._TaxAmount = TaxAmount;
            this._Date = Date;
            this._HeaderNumber = HeaderNumber;
            this._DeletedFlag = DeletedFlag;
            this._RecordCreateDate = RecordCreateDate;
            this._RecordModifyDate = RecordModifyDate;

            this._TranNumber = TranNumber;
            this._Type = Type;
            this._AccountReference = AccountReference;
            this._Details = Details;
            this._InvoiceReference = InvoiceReference;
            this._InvoiceReferenceNumeric = InvoiceReferenceNumeric;
            this._DueDate = DueDate;
            this._GrossAmount = GrossAmount;
        }

        /// <summary>
        /// Returns 0 only when the stored currency is exactly "GBP" under a culture-sensitive,
        /// case-sensitive comparison. For example, "GBP" gives 0, while "EUR" or "gbp" give 1. A
        /// null currency makes CompareTo throw NullReferenceException.
        /// </summary>
        public Int32 ForeignCurrencyFlag
        {
            get { return this._Currency.CompareTo("GBP") == 0 ? 0 : 1; }
        }

        /// <summary>
        /// Returns a fixed text of four column names. LoadFromDataReader does not read it and takes
        /// its columns by position.
        /// </summary>
        public static String GetParameters()
        {
            return "TR_NOMREF, A_NOTES, ISWBALANCE, ISWTAX";
        }

        /// <summary>
        /// Ordinals 0 to 15 feed the constructor in parameter order, so the query's select list
        /// must follow that order. The reader must already be positioned on a row by Read. No
        /// DBNull check is made, so a null in any column makes its typed getter throw.
        /// </summary>
        public static SageUkLedgerHeader LoadFromDataReader(OdbcDataReader Reader)
        {
            SageUkLedgerHeader ret = new SageUkLedgerHeader(Reader.GetInt32(0), Reader.GetString(1), Reader.GetString(2), Reader.GetString(3), Reader.GetString(4), Reader.GetInt32(5), Reader.GetDate(6), Reader.GetDouble(7), Reader.GetString(8), Reader.GetDouble(9), Reader.GetDouble(10), Reader.GetDate(11), Reader.GetInt32(12), Reader.GetInt16(13), Reader.GetDate(14), Reader.GetDate(15));
            return ret;
        }
    }
}
