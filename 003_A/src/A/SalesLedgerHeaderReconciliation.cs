/*
 * Reconciles sales ledger headers against posted records in a Rhino ETL process. Headers and
 * posted items are each turned into rows and inner-joined where a header's ID equals a posted
 * SalesOrderNo. Each joined pair is compared field by field. When the order number, net, gross and
 * VAT totals and local-currency flag all agree, the posted values are copied onto the header row
 * and that row is collected as updated. Headers with no posted partner are collected as unmatched,
 * and posted rows with no header as errors. Initialize builds the join before the run, and
 * PostProcessing copies the join's lists into this class's lists afterwards.
 */
namespace A
{
    using DataAccessDB;
    using DataProviderSage.OdbcStage;
    using Rhino.Etl.Core;
    using Rhino.Etl.Core.Operations;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class SalesLedgerHeaderReconciliation : EtlProcess
    {
        /// <summary>
        /// Headers that found no posted row whose SalesOrderNo equals their ID.
        /// </summary>
        private readonly List<Row> Unmatched = new List<Row>();
        /// <summary>
        /// Posted rows whose SalesOrderNo matched no header ID.
        /// </summary>
        private readonly List<Row> Errors= new List<Row>();

        public SalesLedgerHeaderReconciliation(IEnumerable<SalesLedgerHeader> headers, IEnumerable<HWB> posted)
        {
            this.Headers = headers;
            this.Posted = posted;
        }
        public List<Row> UnmatchedRows
        {
            get
            {
                return Unmatched;
            }
        }
        public List<Row> ErrorRows
        {
            get
            {
                return Errors;
            }
        }
        public IEnumerable<SalesLedgerHeader> Processed
        {
            get
            {
                return IEProcessed;
            }
            set
            {
                IEProcessed = value;
            }
        }
        IEnumerable<SalesLedgerHeader> Headers;
        IEnumerable<SalesLedgerHeader> IEProcessed;
        IEnumerable<HWB> Posted;
        /// <summary>
        /// Header rows that matched, compared equal and were overwritten with the posted values.
        /// </summary>
        private readonly List<Row> Updated = new List<Row>();
        Reconcile Reconciler;
        protected override void Initialize()
        {
            Reconciler = new Reconcile();

            // Headers are the left input and posted records the right; the join keys are set in
            // Reconcile.SetupJoinConditions.
            var Join = Reconciler.Left(new Extract(Headers)).Right(new EPosted(Posted));

            Register(Join);

            // Load hands the merged rows on unchanged, so the results are read from the lists the
            // join gathers, not from the pipeline output.
            Register(new Load());

        }
        protected override void PostProcessing()
        {
            // The Reconciler is created in Initialize, so these lists are filled only once the
            // process has run. Until then UnmatchedRows, ErrorRows and UpdatedRows are empty.
            Unmatched.AddRange(Reconciler.LeftOrphans);
            // AddRange appends, so a second call would add every row again.
            Errors.AddRange(Reconciler.RightOrphans);
            Updated.AddRange(Reconciler.UpdatedRows);
        }
        public List<Row> UpdatedRows
        {
            get
            {
                return Updated;
            }
        }
        public class EPosted : AbstractOperation
        {
            private IEnumerable<HWB> IHPosted;
            public EPosted(IEnumerable<HWB> IHPosted)
            {
                this.IHPosted = IHPosted;
            }

            /// <summary>
            /// The incoming rows are ignored; one row is yielded per posted record, copying a fixed
            /// set of columns including every one Reconcile reads.
            /// </summary>
            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                foreach (HWB posted in IHPosted)
                {
                    var row = new Row();

                    row["SalesOrderNo"] = posted["SalesOrderNo"];
                    row["Raised"] = posted["Raised"];
                    row["InvoicedOn"] = posted["InvoicedOn"];
                    row["EC_ExtOrderguid"] = posted["EC_ExtOrderguid"];
                    // When the check is true the column is set to DBNull.Value, and the value from
                    // posted is not copied.
                    row["TransDate"] = ((!posted.IsTransDateNull()) ? posted["TransDate"] : DBNull.Value);
                    row["CreatedBy"] = posted["CreatedBy"];
                    row["ModifiedBy"] = ((!posted.IsModifiedByNull()) ? posted["ModifiedBy"] : DBNull.Value);
                    row["NetTotal"] = posted["NetTotal"];
                    row["EC_LocalCurrency"] = posted["EC_LocalCurrency"];
                    row["Total"] = posted["Total"];
                    row["VATAmount"] = posted["VATAmount"];
                    row["InvoicedFlag"] = ((!posted.IsInvoicedFlagNull()) ? posted["InvoicedFlag"] : DBNull.Value);
                    row["CreatedOn"] = posted["CreatedOn"];
                    row["Ex_OrderNumber"] = posted["Ex_OrderNumber"];
                    row["Balance"] = posted["Balance"];
                    row["EC_SageOrderRef"] = posted["EC_SageOrderRef"];

                    yield return row;
                }
            }
            
        }
        public class Extract : AbstractOperation
        {
            private IEnumerable<SalesLedgerHeader> Headers;
            public Extract(IEnumerable<SalesLedgerHeader> Headers)
            {
                this.Headers = Headers;
            }

            /// <summary>
            /// Ignores incoming rows and turns each header into a row with Row.FromObject, so the
            /// columns carry the header's property names, such as ID, Number and Local.
            /// </summary>
            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                foreach (SalesLedgerHeader header in Headers)
                {
                    yield return Row.FromObject(header);
                }
            }
            
        }
        public class Reconcile : JoinOperation
        {
            /// <summary>
            /// This list backs LeftOrphans, ErrorRows backs RightOrphans and Errors backs
            /// UpdatedRows.
            /// </summary>
            private readonly List<Row> Processed = new List<Row>();
            private readonly List<Row> ErrorRows = new List<Row>();
            private readonly List<Row> Errors = new List<Row>();
            public Reconcile()
            {
            }
            public List<Row> LeftOrphans
            {
                get
                {
                    return Processed;
                }
            }
            public List<Row> RightOrphans
            {
                get
                {
                    return ErrorRows;
                }
            }
            public List<Row> UpdatedRows
            {
                get
                {
                    return Errors;
                }
            }
            protected override void SetupJoinConditions()
            {
                InnerJoin
                    .Left("ID")
                    .Right("SalesOrderNo");
            }
            /// <summary>
            /// Called for each joined pair. The header row is always returned but is updated only
            /// when RowsAreEqual holds, so a mismatched pair is passed on unchanged and is not
            /// added to any list.
            /// </summary>
            protected override Row MergeRows(Row leftRow, Row rightRow)
            {
                if (RowsAreEqual(leftRow, rightRow))
                {
                    SortRow(leftRow, rightRow);
                }
                return leftRow;
            }
            private void SortRow(Row header, Row posted)
            {
                header["NetTotal"] = posted["NetTotal"];
                header["Total"] = posted["Total"];
                header["VATAmount"] = posted["VATAmount"];
                header["Balance"] = posted["Balance"];
                // The same conversion already succeeded in RowsAreEqual, so it cannot throw here.
                header["Number"] = Convert.ToInt32((posted["Ex_OrderNumber"]));
                header["OrderNo"] = posted["EC_SageOrderRef"];
                header["Reference"] = posted["EC_ExtOrderguid"];
                // Local becomes true when the EC_LocalCurrency text contains an underscore:
                // Contains gives true, Convert.ToInt32 turns that into 1, and 1 > 0. For example,
                // "A_B" gives true and "AB" gives false.
                header["Local"] = (Convert.ToInt32(posted["EC_LocalCurrency"].ToString()?.Contains("_")) > 0);
                // Only rows that passed every comparison in RowsAreEqual reach this list.
                Errors.Add(header);
            }
            private bool RowsAreEqual(Row header, Row posted)
            {
                // Both sides are converted before comparing, so their stored types may differ. A
                // header Number of 42 and an Ex_OrderNumber of "42" both become 42. Decimal
                // equality ignores scale, so a NetTotal of 100.0 matches 100.00. The first failing
                // check returns false.
                if (!Convert.ToInt32((header["Number"])).Equals(Convert.ToInt32((posted["Ex_OrderNumber"]))))
                {
                    return false;
                }
                if (!Convert.ToDecimal((header["NetTotal"])).Equals(Convert.ToDecimal((posted["NetTotal"]))))
                {
                    return false;
                }
                if (!Convert.ToDecimal((header["Total"])).Equals(Convert.ToDecimal((posted["Total"]))))
                {
                    return false;
                }
                if (!Convert.ToDecimal((header["VATAmount"])).Equals(Convert.ToDecimal((posted["VATAmount"]))))
                {
                    return false;
                }
                // The header's Local flag becomes 1 or 0 and is compared with the posted
                // underscore test, converted the same way as in SortRow.
                if (!(Convert.ToInt32((header["Local"])) == Convert.ToInt32((posted["EC_LocalCurrency"].ToString()?.Contains("_")))))
                {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Receives each header row that found no posted partner.
            /// </summary>
            protected override void LeftOrphanRow(Row row)
            {
                Processed.Add(row);
            }
            /// <summary>
            /// Receives each posted row that found no header partner.
            /// </summary>
            protected override void RightOrphanRow(Row row)
            {
                ErrorRows.Add(row);
            }
        }
        public class Load : AbstractOperation
        {
            public Load()
            {
            }
            /// <summary>
            /// Passes the joined rows through unchanged.
            /// </summary>
            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                return rows;
            }
        }
    }
}
