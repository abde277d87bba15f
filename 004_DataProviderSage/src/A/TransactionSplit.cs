/*
 * An immutable record for one non-deleted row of SAO_TRANSACTION_SPLIT. GetSelectQuery lists
 * eleven columns, and FromReader reads them by positions 0 to 10 into the constructor, so the
 * query text and the reader must change together.
 */
namespace A {
  using System.Data.Odbc;

  public class TransactionSplit {
    private readonly string type;
    private readonly int usageNumber;
    private readonly int splitNumber;
    private readonly int splitCrossRef;
    private readonly string reference;
    private readonly string details;
    private readonly System.DateTime date;
    private readonly double amount;
    private readonly short deletedFlag;
    private readonly System.DateTime createdDate;
    private readonly System.DateTime modifiedDate;

    /// <summary>
    /// The arguments follow the select column order. The three DateTime arguments and the three int
    /// arguments can be swapped without a compile error, so positional calls must keep this order.
    /// </summary>
    public TransactionSplit(string type, int usageNumber, int splitNumber, int splitCrossRef, string reference, string details, System.DateTime date, double amount, short deletedFlag, System.DateTime createdDate, System.DateTime modifiedDate) {
      this.type = type;
      this.usageNumber = usageNumber;
      this.splitNumber = splitNumber;
      this.splitCrossRef = splitCrossRef;
      this.reference = reference;
      this.details = details;
      this.date = date;
      this.amount = amount;
      this.deletedFlag = deletedFlag;
      this.createdDate = createdDate;
      this.modifiedDate = modifiedDate;
    }

    public string Type => this.type;
    public int UsageNumber => this.usageNumber;
    public int SplitNumber => this.splitNumber;
    public int SplitCrossRef => this.splitCrossRef;
    public string Reference => this.reference;
    public string Details => this.details;
    public System.DateTime Date => this.date;
    public double Amount => this.amount;
    public short DeletedFlag => this.deletedFlag;
    public System.DateTime CreatedDate => this.createdDate;
    public System.DateTime ModifiedDate => this.modifiedDate;

    /// <summary>
    /// The WHERE clause drops deleted rows, so DeletedFlag is 0 on every object built from this
    /// query.
    /// </summary>
    public static string GetSelectQuery() {
      return "SELECT TYPE,USAGE_NB,SPLT_NUMBER,SPLT_XREF,REFERENCE,DETAILS,T_DATE,T_AMOUNT,DELETED_FLAG,DATE_CREATED,DATE_MODIFIED FROM SAO_TRANSACTION_SPLIT WHERE (DELETED_FLAG = 0)";
    }

    /// <summary>
    /// T_DATE, DATE_CREATED and DATE_MODIFIED go through ReadNullableDate. USAGE_NB, SPLT_NUMBER
    /// and SPLT_XREF are read as Int32, and T_AMOUNT as a double.
    /// </summary>
    public static TransactionSplit FromReader(OdbcDataReader reader) {
      var type = reader.GetString(0);
      var usageNumber = reader.GetInt32(1);
      var splitNumber = reader.GetInt32(2);
      var splitCrossRef = reader.GetInt32(3);
      var reference = reader.GetString(4);
      var details = reader.GetString(5);
      var date = NullableHelper.ReadNullableDate(reader, 6);
      var amount = reader.GetDouble(7);
      var deletedFlag = reader.GetInt16(8);
      var createdDate = NullableHelper.ReadNullableDate(reader, 9);
      var modifiedDate = NullableHelper.ReadNullableDate(reader, 10);
      return new TransactionSplit(type, usageNumber, splitNumber, splitCrossRef, reference, details, date, amount, deletedFlag, createdDate, modifiedDate);
    }
  }
}
