using System;
using System.Collections.Generic;
using DataAccessDB;
using DataProviderSage.OdbcStage;
using Rhino.Etl.Core;
using Rhino.Etl.Core.Operations;

namespace A {
  /// <summary>
  /// 対象外計算
  /// </summary>
  public class ExclusionCalculation : EtlProcess, IJoinSources<SalesLedgerSplit, JIC> {
    /// <summary>計上データ</summary>
    private readonly IEnumerable<SalesLedgerSplit> leftSource;
    /// <summary>JIC データ</summary>
    private readonly IEnumerable<JIC> rightSource;

    /// <summary>Join 操作クラス</summary>
    private ExclusionJoin joinOperation;

    /// <summary>出力列</summary>
    private readonly List<Row> outputRows = new List<Row>();

    /// <summary>監査用の行</summary>
    private readonly List<Row> auditRows = new List<Row>();

    /// <summary>除外の行</summary>
    private readonly List<Row> excludedRows = new List<Row>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="leftSource">計上 データ</param>
    /// <param name="rightSource">JIC データ</param>
    public ExclusionCalculation(IEnumerable<SalesLedgerSplit> leftSource, IEnumerable<JIC> rightSource) {
      this.leftSource = leftSource;
      this.rightSource = rightSource;
    }

    /// <summary>
    /// 出力結果
    /// </summary>
    public List<Row> OutputRows => this.outputRows;

    /// <summary>
    /// 監査用データ
    /// </summary>
    public List<Row> AuditRows => this.auditRows;

    /// <summary>
    /// 除外データ
    /// </summary>
    public List<Row> ExcludedRows => this.excludedRows;

    /// <summary>
    /// Left データ
    /// </summary>
    public IEnumerable<SalesLedgerSplit> LeftSource => this.leftSource;

    /// <summary>
    /// Right データ
    /// </summary>
    public IEnumerable<JIC> RightSource => this.rightSource;

    protected override void Initialize() {
      this.joinOperation = new ExclusionJoin();
      var join = this.joinOperation
        .Left(new SalesLedgerSplitSource(this.LeftSource))
        .Right(new CBC(this.RightSource));
      // The join must come first. PassThroughOperation returns its input unchanged, and the results are collected
      // through ExclusionJoin's lists.
      this.Register(join);
      this.Register(new PassThroughOperation());
    }

    /// <summary>
    /// The three lists are filled while the pipeline runs, so they are copied only after it
    /// finishes. Each run appends to the existing contents.
    /// </summary>
    protected override void PostProcessing() {
      this.outputRows.AddRange(this.joinOperation.OutputRows);
      this.auditRows.AddRange(this.joinOperation.AuditRows);
      this.ExcludedRows.AddRange(this.joinOperation.ExcludedRows);
    }

    /// <summary>
    /// JIC の変換操作
    /// </summary>
    public class CBC : AbstractOperation {
      private IEnumerable<JIC> source;

      public CBC(IEnumerable<JIC> source) {
        this.source = source;
      }

      /// <summary>
      /// 変換処理
      /// </summary>
      /// <param name="rows"></param>
      /// <returns></returns>
      public override IEnumerable<Row> Execute(IEnumerable<Row> rows) {
        foreach (var item in this.source) {
          // DLRFLG is set to null when IsDLRFLGNull() is true, whatever the stored value.
          yield return new Row {
            { "BSECT", item[ "BSECT" ] }, 
            { "BSSCM", item[ "BSSCM" ] }, 
            { "TDATE", item[ "TDATE" ] }, 
            { "BNAME", item[ "BNAME" ] }, 
            { "MKDAT", item[ "MKDAT" ] }, 
            { "DLRFLG", item.IsDLRFLGNull() ? null : item[ "DLRFLG" ] }, 
            { "DTRMKB", item[ "DTRMKB" ] }, 
            { "REFAMT", item[ "REFAMT" ] }, 
            { "PRODKB", item[ "PRODKB" ] }, 
            { "CUSTNO", item[ "CUSTNO" ] }, 
            { "CMPKB", item[ "CMPKB" ] }, 
            { "TSECTNO", item[ "TSECTNO" ] }, 
            { "DAIWKB", item[ "DAIWKB" ] }, 
            { "DELIKB", item[ "DELIKB" ] }, 
            { "SHISAK", item[ "SHISAK" ] },
            { "KOKBN1", item[ "KOKBN1" ] }
          };
        }
      }
    }

    /// <summary>
    /// 計上データの変換操作
    /// </summary>
    public class SalesLedgerSplitSource : AbstractOperation {
      private IEnumerable<SalesLedgerSplit> source;

      public SalesLedgerSplitSource(IEnumerable<SalesLedgerSplit> source) {
        this.source = source;
      }

      public override IEnumerable<Row> Execute(IEnumerable<Row> rows) {
        foreach (var item in this.source) {
          // Row.FromObject turns the object's properties into columns, so property names must
          // equal the keys used in ExclusionJoin, such as TSECTNO, REFAMT and DLRFLG.
          yield return Row.FromObject(item);
        }
      }
    }

    /// <summary>
    /// Join 内の結合条件ロジック
    /// </summary>
    public class ExclusionJoin : JoinOperation {
      /// <summary>出力列</summary>
      private readonly List<Row> outputRows = new List<Row>();

      /// <summary>監査用の行</summary>
      private readonly List<Row> auditRows = new List<Row>();

      /// <summary>除外の行</summary>
      private readonly List<Row> excludedRows = new List<Row>();

      /// <summary>
      /// 出力列
      /// </summary>
      public List<Row> OutputRows => this.outputRows;

      /// <summary>
      /// 監査用データ
      /// </summary>
      public List<Row> AuditRows => this.auditRows;

      /// <summary>
      /// 除外データ
      /// </summary>
      public List<Row> ExcludedRows => this.excludedRows;

      /// <summary>
      /// This key only pairs the candidates. IsMatch applies the full rule to each pair.
      /// </summary>
      protected override void SetupJoinConditions() {
        InnerJoin.Left(new[] { "TSECTNO" })
                 .Right(new[] { "BSECT" });
      }

      protected override Row MergeRows(Row leftRow, Row rightRow) {
        if (this.IsMatch(leftRow, rightRow)) {
          this.ApplyMatch(leftRow, rightRow);
        }
        // The left row is returned whether or not the rule matched. A pair that fails IsMatch
        // passes through unchanged.
        return leftRow;
      }

      /// <summary>
      /// 出力条件
      /// </summary>
      /// <param name="left">左列</param>
      /// <param name="right">右列</param>
      private void ApplyMatch(Row left, Row right) {
        left["REFAMT"] = right["REFAMT"];
        left["PRODKB"] = right["PRODKB"];
        left["CUSTNO"] = right["CUSTNO"];
        left["TSECTNO"] = right["BSECT"];
        left["DAIWKB"] = right["DAIWKB"];
        left["DELIKB"] = right["DELIKB"];
        left["MKDAT"] = right["MKDAT"];
        // DLRFLG is stored as a bool here, while IsMatch reads it as an integer. A right DLRFLG
        // that is null or reads " null " gives false.
        left["DLRFLG"] = (right["DLRFLG"] ?? "NULL").ToString().Trim().ToUpper() != "NULL";
        // Matched rows are also added to ExcludedRows, which PostProcessing copies into the excluded set.
        this.ExcludedRows.Add(left);
      }

      /// <summary>
      /// 突合条件
      /// </summary>
      /// <param name="left">左列</param>
      /// <param name="right">右列</param>
      /// <returns></returns>
      private bool IsMatch(Row left, Row right) {
        // Rows match only if the sections are equal as integers and amount, product and customer
        // each differ by at most 0.51, the right values being the columns CBC sets. For example,
        // left REFAMT 1000.00 and right REFAMT 1000.50 differ by 0.50 and match, while 1000.52
        // differs by 0.52 and does not. The DLRFLG check counts the right DLRFLG as 1 unless it
        // is null or its trimmed text equals "NULL" in any case. Non-numeric values make the
        // Convert calls throw.
        return Convert.ToInt32(left["TSECTNO"]) == Convert.ToInt32(right["BSECT"])
          && System.Math.Abs(
                Convert.ToDecimal(left["REFAMT"])
                - Convert.ToDecimal(right["REFAMT"])
               ) <= 0.51M
          && System.Math.Abs(
                Convert.ToDecimal(left["PRODKB"])
                - Convert.ToDecimal(right["PRODKB"])
                ) <= 0.51M
          && System.Math.Abs(
                Convert.ToDecimal(left["CUSTNO"])
                - Convert.ToDecimal(right["CUSTNO"])
                ) <= 0.51M
          && Convert.ToInt32(left["DLRFLG"]) == ( (right["DLRFLG"] ?? "NULL").ToString().Trim().ToUpper() != "NULL" ? 1 : 0 );
      }

      /// <summary>
      /// 左列の切り離し行を取得
      /// </summary>
      /// <param name="row">左列</param>
      protected override void LeftOrphanRow(Row row) {
        // Left rows without a join partner go straight to output, unchanged.
        this.outputRows.Add(row);
      }

      /// <summary>
      /// 右列の切り離し行を取得
      /// </summary>
      /// <param name="row">右列</param>
      protected override void RightOrphanRow(Row row) {
        // Right rows without a ledger partner go to the audit set.
        this.auditRows.Add(row);
      }
    }

    public class PassThroughOperation : AbstractOperation {
      public PassThroughOperation() {
      }

      public override IEnumerable<Row> Execute(IEnumerable<Row> rows) {
        return rows;
      }
    }
  }
}
