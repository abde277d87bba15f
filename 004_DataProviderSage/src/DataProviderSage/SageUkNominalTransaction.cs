/*
 * Represents one nominal ledger transaction, built either from an ODBC row or from a CSV record
 * and held behind read-only properties. LoadFromDataReader reads ten columns by position starting
 * at ordinal 21, in the order GetParameters lists them. LoadFromCsvReader reads six CSV fields and
 * fills the rest with fixed values. ToString gives a comma-separated line of most fields.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlTypes;
using System.Xml.Schema;
using Rhino.Etl.Core.DataReaders;
using CsvReader;
using System.Globalization;

namespace DataProviderSage
{
    public class SageUkNominalTransaction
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

        String _NominalCode;

        public String NominalCode
        {
            get { return this._NominalCode; }
        }

        DateTime _Date;

        public DateTime Date
        {
            get { return this._Date; }
        }

        String _Details;

        public String Details
        {
            get { return this._Details; }
        }

        /// <summary>
        /// Day first, then month, with a four- or two-digit year. ParseExact tries both formats and
        /// throws FormatException when the text fits neither.
        /// </summary>
        private static readonly string[] DateFormats = new string[] { "dd/MM/yyyy", "dd/MM/yy" };

        Double _Amount;

        public Double Amount
        {
            get { return this._Amount; }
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

        Int16 _DeptNumber;

        public Int16 DeptNumber
        {
            get { return this._DeptNumber; }
        }

        public SageUkNominalTransaction(Int32 TranNumber, String Type, String NominalCode, DateTime Date, String Details, Double Amount, Int16 DeletedFlag, DateTime RecordCreateDate, DateTime RecordModifyDate, Int16 DeptNumber)
        {
            this._TranNumber = TranNumber;
            this._Type = Type;
            this._NominalCode = NominalCode;
            this._Date = Date;
            this._Details = Details;
            this._Amount = Amount;
            this._DeletedFlag = DeletedFlag;
            this._RecordCreateDate = RecordCreateDate;
            this._RecordModifyDate = RecordModifyDate;
            this._DeptNumber = DeptNumber;
        }

        /// <summary>
        /// The transaction's columns start at ordinal 21 of the row, after columns the query
        /// selects before them. Nothing checks for DBNull, so a null in any of the ten columns
        /// makes its getter throw.
        /// </summary>
        public static SageUkNominalTransaction LoadFromDataReader(OdbcDataReader Reader)
        {
            Int32 TranNumber=Reader.GetInt32(21);
            String Type= Reader.GetString(22);
            String NominalCode=Reader.GetString(23);
            DateTime Date=Reader.GetDate(24);
            String Details=Reader.GetString(25);
            Double Amount=Reader.GetDouble(26);
            Int16 DeletedFlag=Reader.GetInt16(27);
            DateTime RecordCreateDate=Reader.GetDate(28);
            DateTime RecordModifyDate=Reader.GetDate(29);
            Int16 DeptNumber = Reader.GetInt16(30);
            SageUkNominalTransaction ret = new SageUkNominalTransaction(TranNumber, Type, NominalCode, Date, Details, Amount, DeletedFlag, RecordCreateDate, RecordModifyDate, DeptNumber);
            return ret;
        }

        /// <summary>
        /// Reads CSV fields 5 to 10, and field 8 becomes Details. The record carries no deleted
        /// flag, department or timestamps, so these are set to 0, 0, the local time of loading, and
        /// DateTime.MinValue.
        /// </summary>
        public static SageUkNominalTransaction LoadFromCsvReader(CsvReader.CsvReader Reader )
        {
            // Convert.ToInt32 turns a null field into 0 but throws FormatException for empty or
            // non-numeric text.
            Int32 TranNumber = Convert.ToInt32(Reader[5]);
            String Type = Reader[6];
            String NominalCode = Reader[7];
            String A_Notes = Reader[8];
            DateTime Date = DateTime.ParseExact(Reader[9], DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
            Double Amount = Convert.ToDouble(Reader[10]);
            Int16 DeletedFlag = 0;
            DateTime RecordCreateDate = DateTime.Now;
            DateTime RecordModifyDate = DateTime.MinValue;
            Int16 DeptNumber = 0;
            SageUkNominalTransaction ret = new SageUkNominalTransaction(TranNumber, Type, NominalCode, Date, A_Notes, Amount, DeletedFlag, RecordCreateDate, RecordModifyDate, DeptNumber);
            return ret;
        }


        /// <summary>
        /// Hides object.ToString rather than overriding it, so it runs only through a SageUkNominalTransaction-typed
        /// reference. DeptNumber is left out of the text.
        /// </summary>
        public String ToString()
        {
            String Str = "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}";
            return String.Format(Str, this.TranNumber, this.Type, this.NominalCode, this.Date, this.Details, this.Amount, this.DeletedFlag, this.RecordCreateDate, this.RecordModifyDate);
        }

        /// <summary>
        /// The ten columns appear in the same order as the constructor parameters and as ordinals
        /// 21 to 30 in LoadFromDataReader, so changing one means changing the others.
        /// </summary>
        public static String GetParameters()
        {
            return "_BTran.tr_Number, tr_Type, tr_Account, tr_Date, tr_Comment, tr_Value, _BTran._cDeleted, CreatedDateTime, ModifiedDateTime, tr_Department";
        }
    }
}
