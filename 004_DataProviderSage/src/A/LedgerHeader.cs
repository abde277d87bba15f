/*
 * Holds one row of SAO_LEDGER_HDR as an immutable object. GetSelectQuery gives the column list,
 * and FromReader maps a reader row of that query to a LedgerHeader by ordinal, so both must list
 * the columns in the same order. Due, create and modify dates pass through
 * NullableHelper.ReadNullableDate; every other column is read with a typed getter. ExchangeFlag is
 * derived on each read from the stored exchange reference.
 */
namespace A {
  using System.Data.Odbc;

  public class LedgerHeader {
    /// <summary>
    /// Has no property of its own; it is stored only so ExchangeFlag can be computed from it.
    /// </summary>
    private readonly string exchangeReference;
    private readonly int tranNumber;
    private readonly string type;
    private readonly string accountReference;
    private readonly string details;
    private readonly string invoiceReference;
    /// <summary>
    /// Filled from the ORDER_REF column (ordinal 5) as an Int32, not from INVOICE_REF.
    /// </summary>
    private readonly int invoiceReferenceNumeric;
    private readonly System.DateTime dueDate;
    private readonly double grossAmount;
    private readonly double netAmount;
    private readonly double taxAmount;
    private readonly System.DateTime date;
    private readonly int headerNumber;
    private readonly short deletedFlag;
    private readonly System.DateTime recordCreateDate;
    private readonly System.DateTime recordModifyDate;

    /// <summary>
    /// The parameter order differs from the field order. exchangeReference comes ninth, between
    /// grossAmount and netAmount, following the reader ordinals. Swapping two string, double or
    /// DateTime arguments still compiles, so positional calls must keep this order.
    /// </summary>
    public LedgerHeader(int tranNumber, string type, string accountReference, string details, string invoiceReference, int invoiceReferenceNumeric, System.DateTime dueDate, double grossAmount, string exchangeReference, double netAmount, double taxAmount, System.DateTime date, int headerNumber, short deletedFlag, System.DateTime recordCreateDate, System.DateTime recordModifyDate) {
      this.exchangeReference = exchangeReference;
      this.netAmount = netAmount;
      this.taxAmount = taxAmount;
      this.date = date;
      this.headerNumber = headerNumber;
      this.deletedFlag = deletedFlag;
      this.recordCreateDate = recordCreateDate;
      this.recordModifyDate = recordModifyDate;
      this.tranNumber = tranNumber;
      this.type = type;
      this.accountReference = accountReference;
      this.details = details;
      this.invoiceReference = invoiceReference;
      this.invoiceReferenceNumeric = invoiceReferenceNumeric;
      this.dueDate = dueDate;
      this.grossAmount = grossAmount;
    }

    public int TranNumber => this.tranNumber;
    public string Type => this.type;
    public string AccountReference => this.accountReference;
    public string Details => this.details;
    public string InvoiceReference => this.invoiceReference;
    public int InvoiceReferenceNumeric => this.invoiceReferenceNumeric;
    public System.DateTime DueDate => this.dueDate;
    public double GrossAmount => this.grossAmount;
    public double NetAmount => this.netAmount;
    public double TaxAmount => this.taxAmount;
    public System.DateTime Date => this.date;
    public int HeaderNumber => this.headerNumber;
    public short DeletedFlag => this.deletedFlag;
    public System.DateTime RecordCreateDate => this.recordCreateDate;
    public System.DateTime RecordModifyDate => this.recordModifyDate;

    /// <summary>
    /// Gives 1 when the exchange reference is exactly "DPQ" (ordinal, case-sensitive), and 0 for
    /// any other text or for null. The outer comparison passes that same 0 or 1 through unchanged.
    /// </summary>
    public int ExchangeFlag {
      get {
        return (System.String.Equals(this.exchangeReference, "DPQ") ? 1 : 0) > 0 ? 1 : 0;
      }
    }

    /// <summary>
    /// Positions 0 to 15 of this list are the ordinals FromReader reads. Adding, removing or
    /// reordering a column means changing both methods.
    /// </summary>
    public static string GetSelectQuery() {
      return "SELECT TRAN_NUMBER,TYPE,ACCOUNT_REF,DETAILS,INVOICE_REF,ORDER_REF," + "DUE_DATE,GROSS_AMOUNT,EXCH_REF,NET_AMOUNT,TAX_AMOUNT,DATE,HEADER_NB," + "DELETED_FLAG,RECORD_CREATE_DATE,RECORD_MODIFY_DATE FROM SAO_LEDGER_HDR";
    }

    /// <summary>
    /// The reader must already be on a row, with Read having returned true. The DATE column at
    /// ordinal 11 is read with GetDate directly, while ordinals 6, 14 and 15 go through
    /// ReadNullableDate.
    /// </summary>
    public static LedgerHeader FromReader(OdbcDataReader reader) {
      var tranNumber = reader.GetInt32(0);
      var type = reader.GetString(1);
      var accountReference = reader.GetString(2);
      var details = reader.GetString(3);
      var invoiceReference = reader.GetString(4);
      var invoiceReferenceNumeric = reader.GetInt32(5);
      var dueDate = NullableHelper.ReadNullableDate(reader, 6);
      var grossAmount = reader.GetDouble(7);
      var exchangeReference = reader.GetString(8);
      var netAmount = reader.GetDouble(9);
      var taxAmount = reader.GetDouble(10);
      var date = reader.GetDate(11);
      var headerNumber = reader.GetInt32(12);
      var deletedFlag = reader.GetInt16(13);
      var recordCreateDate = NullableHelper.ReadNullableDate(reader, 14);
      var recordModifyDate = NullableHelper.ReadNullableDate(reader, 15);
      return new LedgerHeader(tranNumber, type, accountReference, details, invoiceReference, invoiceReferenceNumeric, dueDate, grossAmount, exchangeReference, netAmount, taxAmount, date, headerNumber, deletedFlag, recordCreateDate, recordModifyDate);
    }
  }
}
