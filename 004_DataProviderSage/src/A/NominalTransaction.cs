/*
 * Represents one row of SAO_NOMINAL_TRANSACTION and can write it out as a row of NL_TX_IMPORT.
 * FromReader maps the select query's columns by position. GetInsertStatement builds a literal SQL
 * insert with quotes doubled in the text fields. GetParameterizedInsert gives the same import
 * column list with ? placeholders. The import column order differs from the select order:
 * DEPT_NUMBER comes before the two record dates.
 */
namespace A {
  using System;
  using System.Data.Odbc;

  public class NominalTransaction {
    private readonly int tranNumber;
    private readonly string type;
    private readonly string nominalCode;
    private readonly System.DateTime date;
    private readonly string details;
    private readonly double amount;
    private readonly short deletedFlag;
    private readonly System.DateTime recordCreateDate;
    private readonly System.DateTime recordModifyDate;
    private readonly short deptNumber;

    public NominalTransaction(int tranNumber, string type, string nominalCode, System.DateTime date, string details, double amount, short deletedFlag, System.DateTime recordCreateDate, System.DateTime recordModifyDate, short deptNumber) {
      this.tranNumber = tranNumber;
      this.type = type;
      this.nominalCode = nominalCode;
      this.date = date;
      this.details = details;
      this.amount = amount;
      this.deletedFlag = deletedFlag;
      this.recordCreateDate = recordCreateDate;
      this.recordModifyDate = recordModifyDate;
      this.deptNumber = deptNumber;
    }

    public int TranNumber => this.tranNumber;
    public string Type => this.type;
    public string NominalCode => this.nominalCode;
    public System.DateTime Date => this.date;
    public string Details => this.details;
    public double Amount => this.amount;
    public short DeletedFlag => this.deletedFlag;
    public System.DateTime RecordCreateDate => this.recordCreateDate;
    public System.DateTime RecordModifyDate => this.recordModifyDate;
    public short DeptNumber => this.deptNumber;

    /// <summary>
    /// Column order here must match the ordinals read in FromReader.
    /// </summary>
    public static string GetSelectQuery() {
      return "SELECT TRAN_NUMBER,TYPE,NOMINAL_CODE,DATE,DETAILS,AMOUNT,DELETED_FLAG,RECORD_CREATE_DATE,RECORD_MODIFY_DATE,DEPT_NUMBER FROM SAO_NOMINAL_TRANSACTION";
    }

    public static NominalTransaction FromReader(OdbcDataReader reader) {
      var tranNumber = reader.GetInt32(0);
      var type = reader.GetString(1);
      var nominalCode = reader.GetString(2);
      System.DateTime date = NullableHelper.ReadNullableDate(reader, 3);
      var details = reader.GetString(4);
      var amount = reader.GetDouble(5);
      var deletedFlag = reader.GetInt16(6);
      System.DateTime recordCreateDate = NullableHelper.ReadNullableDate(reader, 7);
      System.DateTime recordModifyDate = NullableHelper.ReadNullableDate(reader, 8);
      var deptNumber = reader.GetInt16(9);
      return new NominalTransaction(tranNumber, type, nominalCode, date, details, amount, deletedFlag, recordCreateDate, recordModifyDate, deptNumber);
    }

    /// <summary>
    /// Text fields are wrapped in single quotes after EscapeSql, so Details of rent's becomes
    /// 'rent''s'. Numbers and dates are written as their default string form, without quotes. The
    /// argument array follows the import column order, not the order of the fields.
    /// </summary>
    public string GetInsertStatement() {
      return string.Format("INSERT INTO NL_TX_IMPORT ([TRAN_NUMBER],[TYPE],[NOMINAL_CODE],[DATE],[DETAILS],[AMOUNT],[DELETED_FLAG],[DEPT_NUMBER],[RECORD_CREATE_DATE],[RECORD_MODIFY_DATE]) " + "VALUES ({0},'{1}','{2}',{3},'{4}',{5},{6},{7},{8},{9})", new object[] {
        this.TranNumber,
        EscapeSql(this.Type),
        EscapeSql(this.NominalCode),
        this.Date,
        EscapeSql(this.Details),
        this.Amount,
        this.DeletedFlag,
        this.DeptNumber,
        this.RecordCreateDate,
        this.RecordModifyDate
      });
    }

    /// <summary>
    /// Doubles each single quote so it stays inside the SQL literal. Null stays null, which
    /// string.Format writes as empty text, giving ''.
    /// </summary>
    private static string EscapeSql(string value) {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Placeholders are positional, so parameters must be added in this column order, with
    /// DEPT_NUMBER eighth.
    /// </summary>
    public static string GetParameterizedInsert() {
      return "INSERT INTO NL_TX_IMPORT([TRAN_NUMBER],[TYPE],[NOMINAL_CODE],[DATE],[DETAILS],[AMOUNT],[DELETED_FLAG],[DEPT_NUMBER],[RECORD_CREATE_DATE],[RECORD_MODIFY_DATE]) VALUES (?,?,?,?,?,?,?,?,?,?)";
    }
  }
}
