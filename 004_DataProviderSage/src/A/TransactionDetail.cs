/*
 * One row of SAO_TRANSACTION_DETAIL; the select query keeps only rows with DELETED_FLAG 0.
 * FromReader reads the query's fifteen columns by ordinal into the constructor. Most values are
 * fixed once built, but InvoiceReference, HeaderNumber and SplitNumber have setters, so callers
 * can change them after reading. ExchangeFlag uses the same "DPQ" rule as LedgerHeader.
 */
namespace A {
  using System;
  using System.Data.Odbc;

  public class TransactionDetail {
    private readonly string exchangeReference;
    private readonly int tranNumber;
    private readonly string type;
    private readonly System.DateTime date;
    private readonly string nominalCode;
    private readonly string details;
    private readonly double grossAmount;
    private readonly double netAmount;
    private readonly double taxAmount;
    /// <summary>
    /// Filled from the TAX_CODE column (ordinal 8), not from an invoice column. It has a setter, so
    /// later code may overwrite it.
    /// </summary>
    private string invoiceReference;
    private readonly short deletedFlag;
    private readonly System.DateTime createdDate;
    private readonly System.DateTime modifiedDate;
    private int headerNumber;
    private int splitNumber;

    public TransactionDetail(int tranNumber, string type, System.DateTime date, string nominalCode, string details, double grossAmount, double netAmount, double taxAmount, string invoiceReference, string exchangeReference, short deletedFlag, System.DateTime createdDate, System.DateTime modifiedDate, int headerNumber, int splitNumber) {
      this.tranNumber = tranNumber;
      this.type = type;
      this.date = date;
      this.nominalCode = nominalCode;
      this.details = details;
      this.grossAmount = grossAmount;
      this.netAmount = netAmount;
      this.taxAmount = taxAmount;
      // These three values go through their property setters, which only store the value.
      this.InvoiceReference = invoiceReference;
      this.exchangeReference = exchangeReference;
      this.deletedFlag = deletedFlag;
      this.createdDate = createdDate;
      this.modifiedDate = modifiedDate;
      this.HeaderNumber = headerNumber;
      this.SplitNumber = splitNumber;
    }

    public int TranNumber => this.tranNumber;
    public string Type => this.type;
    public System.DateTime Date => this.date;
    public string NominalCode => this.nominalCode;
    public string Details => this.details;
    public double GrossAmount => this.grossAmount;
    public double NetAmount => this.netAmount;
    public double TaxAmount => this.taxAmount;
    public string InvoiceReference {
      get {
        return this.invoiceReference;
      }

      set {
        this.invoiceReference = value;
      }
    }

    public short DeletedFlag => this.deletedFlag;

    /// <summary>
    /// Gives 1 only for an exact, case-sensitive match of "DPQ"; null or any other text gives 0.
    /// </summary>
    public int ExchangeFlag {
      get {
        return (System.String.Equals(this.exchangeReference, "DPQ") ? 1 : 0) > 0 ? 1 : 0;
      }
    }

    public System.DateTime CreatedDate => this.createdDate;
    public System.DateTime ModifiedDate => this.modifiedDate;

    public int HeaderNumber {
      get {
        return this.headerNumber;
      }

      set {
        this.headerNumber = value;
      }
    }

    public int SplitNumber {
      get {
        return this.splitNumber;
      }

      set {
        this.splitNumber = value;
      }
    }

    /// <summary>
    /// Because of the WHERE clause, every object built from this query has DeletedFlag 0. The
    /// column positions 0 to 14 must match the ordinals in FromReader. The first two fragments end
    /// in a space, so the joined SQL stays valid.
    /// </summary>
    public static string GetSelectQuery() {
      return "SELECT TRAN_NUMBER,TYPE,T_DATE,NOMINAL_REF,DETAILS,GROSS_AMOUNT, " + "NET_AMOUNT,TAX_AMOUNT,TAX_CODE,EXCH_REF,DELETED_FLAG,DATE_CREATED,DATE_MODIFIED, " + "HEADER_RECORD,SPLT_NUMBER FROM SAO_TRANSACTION_DETAIL WHERE (DELETED_FLAG = 0)";
    }

    /// <summary>
    /// T_DATE at ordinal 2 is read directly with GetDateTime, while DATE_CREATED and DATE_MODIFIED
    /// go through ReadNullableDate. HEADER_RECORD fills headerNumber and SPLT_NUMBER fills
    /// splitNumber.
    /// </summary>
    public static TransactionDetail FromReader(OdbcDataReader reader) {
      var tranNumber = reader.GetInt32(0);
      var type = reader.GetString(1);
      System.DateTime date = reader.GetDateTime(2);
      var nominalCode = reader.GetString(3);
      var details = reader.GetString(4);
      var grossAmount = reader.GetDouble(5);
      var netAmount = reader.GetDouble(6);
      var taxAmount = reader.GetDouble(7);
      var invoiceReference = reader.GetString(8);
      var exchangeReference = reader.GetString(9);
      var deletedFlag = reader.GetInt16(10);
      var createdDate = NullableHelper.ReadNullableDate(reader, 11);
      var modifiedDate = NullableHelper.ReadNullableDate(reader, 12);
      var headerNumber = reader.GetInt32(13);
      var splitNumber = reader.GetInt32(14);
      return new TransactionDetail(tranNumber, type, date, nominalCode, details, grossAmount, netAmount, taxAmount, invoiceReference, exchangeReference, deletedFlag, createdDate, modifiedDate, headerNumber, splitNumber);
    }
  }
}
