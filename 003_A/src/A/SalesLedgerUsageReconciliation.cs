using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Etl.Core;
using DataAccessDB;
using Rhino.Etl.Core.Operations;
using DataProviderSage.OdbcStage;

namespace A
{
    /// <summary>
    /// This pipeline joins the sales ledger lines already held in our SQL Database with the sage
    /// sales ledger lines using the transaction number as the matching criteria
    /// 
    /// matched lines are updated from sage where they differ, unmatched lines on either side
    /// are kept for the next pipeline step
    /// 
    /// inputs into the pipeline are:
    /// 
    /// sales ledger lines already held in our SQL Database
    /// lines which have been read from sage
    /// </summary>
    public class SalesLedgerUsageReconciliation : EtlProcess
    {
        private readonly IEnumerable<SalesLedgerUsage> SLHeaders = null;
        private readonly IEnumerable<SageUkTransactionSplit> SLLines = null;
        private SalesLedgerUsageJoin processingJoin;

        /// <summary>
        /// Filled only in PostProcessing, so these lists stay empty until the process has run;
        /// running it again appends the same rows a second time.
        /// </summary>
        private readonly List<Row> existing = new List<Row>();
        private readonly List<Row> newOrUpdatedOrphans = new List<Row>();
        private readonly List<Row> newOrUpdatedRowsToValidate = new List<Row>();

        /// <summary>
        /// Constructor for Left JOIN lines - should be from SalesLedgerUsage
        /// </summary>
        public SalesLedgerUsageReconciliation(IEnumerable<SalesLedgerUsage> left, IEnumerable<SageUkTransactionSplit> right)
        {
            this.SLHeaders = left;
            this.SLLines = right;
        }

        /// <summary>
        ///  Sales ledger lines without a matching sage line
        /// </summary>
        public List<Row> InnerJoinRows
        {
            get { return existing; }
        }

        /// <summary>
        ///  Sage lines without a matching sales ledger line
        /// </summary>
        public List<Row> LeftRows
        {
            get { return newOrUpdatedRowsToValidate; }
        }
        
       
        /// <summary>
        /// Sales ledger headers that have been processed
        /// </summary>
        public IEnumerable<SalesLedgerHeader> Processed { get; set; }

        /// <summary>
        /// Matched sales ledger lines which have been updated from sage
        /// </summary>
        public List<Row> RightRows
        {
            get { return newOrUpdatedOrphans; }
        }

        /// <summary>
        /// Initialize the pipeline
        /// </summary>
        protected override void Initialize()
        {
            // Initialise join of sales ledger lines (left) with sage lines (right)
            processingJoin = new SalesLedgerUsageJoin();
            // The database lines are the left input and the sage lines the right; which rows count
            // as left or right orphans depends on this order.
            JoinOperation leftJoinedLines = processingJoin
                .Left(new SalesLedgerUsageSource(SLHeaders))
                .Right(new SageTransactionSplitSource(SLLines));
      
            // add to pipeline
            Register(leftJoinedLines);

            // Registered after the join, so it receives the merged rows the join yields.
            Register(new SalesLedgerHeaderReconciliation.Load());
        }

        /// <summary>
        /// Store joined rows in lists to share with entity pipeline
        /// </summary>
        protected override void PostProcessing()
        {
            // Store processed rows for use outside of the Pipeline
            existing.AddRange(processingJoin.InnerRows);
            // LeftOrphans returns the join's right orphans, so this list receives sage lines with
            // no database line.
            newOrUpdatedRowsToValidate.AddRange(processingJoin.LeftOrphans);
            // RightRows is the same list as newOrUpdatedOrphans and receives the matched database
            // rows that took sage values.
            RightRows.AddRange(processingJoin.RightOrphans);

        }

        #region Pipeline Operations

        /// <summary>
        /// Join sales ledger lines with Sage sales ledger lines on the transaction number
        /// and update the matched sales ledger lines from Sage where they differ
        /// </summary>
        public class SalesLedgerUsageJoin : JoinOperation
        {
            private readonly List<Row> leftOrphans = new List<Row>();
            private readonly List<Row> rightOrphans = new List<Row>();
            private readonly List<Row> innerJoins = new List<Row>();

            public SalesLedgerUsageJoin()
            {
            }

            /// <summary>
            /// Left rows without a matching right row
            /// </summary>
            public List<Row> InnerRows
            {
                // The three properties here return these lists: InnerRows gives the left orphans,
                // LeftOrphans the right orphans and RightOrphans the rows updated from sage.
                get { return leftOrphans; }
            }

            /// <summary>
            /// Right rows without a matching left row
            /// </summary>
            public List<Row> LeftOrphans
            {
                get { return rightOrphans; }
            }

            /// <summary>
            /// Left rows which have been updated from their matching right row
            /// </summary>
            public List<Row> RightOrphans
            {
                get { return innerJoins; }
            }

            /// <summary>
            /// Setup inner join conditions using the transaction number
            /// </summary>
            protected override void SetupJoinConditions()
            {
                // Rows pair when the database TransactionNumber equals the sage HeaderKey, so
                // every SageTransactionSplitSource row must carry a HeaderKey value.
                InnerJoin
                   .Left("TransactionNumber")
                   .Right("HeaderKey");
            }

            protected override Row MergeRows(Row leftRow, Row rightRow)
            {

                if (LineComparer(leftRow, rightRow))
                {
                    RightToLeftRowProperties(leftRow, rightRow);
                }
                
                // The database row is always returned, so its Id and TransactionNumber survive the
                // merge and only the copied fields take sage values.
                return leftRow;
            }

            private void RightToLeftRowProperties(Row systemRow, Row sageRow)
            {
                systemRow["Details"] = sageRow["Details"];
                systemRow["Amount"] = sageRow["Amount"];
                // Stored as an int whatever type sage supplies, for example true becomes 1.
                systemRow["Deleted"] = Convert.ToInt32(sageRow["Deleted"]); ;
                systemRow["CreatedDate"] = sageRow["CreatedDate"];
                systemRow["ModifiedDate"] = sageRow["ModifiedDate"];
                

                // Only rows that had sage values copied are recorded; a match where LineComparer
                // returns false lands in none of the three lists.
                RightOrphans.Add(systemRow);
            }

            private bool LineComparer(Row systemRow, Row sageRow)
            {
                if (Convert.ToInt32(systemRow["Deleted"]) == Convert.ToInt32(sageRow["Deleted"]))
                {
                    return ((Convert.ToDecimal(systemRow["Amount"]) != Convert.ToDecimal(sageRow["Amount"])));
                }
                else
                {
                    return true;
                }
               
            }

            /// <summary>
            /// Handles left orphan rows
            /// </summary>
            protected override void LeftOrphanRow(Row row)
            {
                // Database line with no sage line.
                leftOrphans.Add(row);
            }

            /// <summary>
            /// Handles right orphan rows
            /// </summary>
            protected override void RightOrphanRow(Row row)
            {
                // Sage line with no database line.
                rightOrphans.Add(row);
            }
        }

        /// <summary>
        /// Map the SalesLedgerUsages to rows
        /// </summary>
        public class SalesLedgerUsageSource : Rhino.Etl.Core.Operations.AbstractOperation
        {
           IEnumerable<SalesLedgerUsage> salesLedgerUsages = null;

           public SalesLedgerUsageSource(IEnumerable<SalesLedgerUsage> salesLedgerUsages)
            {
                this.salesLedgerUsages = salesLedgerUsages;
            }

           public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
           {
               // Rows are built lazily on each enumeration; the keys must match those the join
               // reads and copies, such as TransactionNumber and Amount.
               foreach (var line in salesLedgerUsages)
               {
                   Row row = new Row();
                   row["Details"] = line.Details;
                   row["Amount"] = line.Amount;
                   row["Deleted"] = line.Deleted;
                   row["CreatedDate"] = line.CreatedDate;
                   row["ModifiedDate"] = line.ModifiedDate;
                   row["TransactionNumber"] = line.TransactionNumber;
                   // Id passes through the join unchanged, because MergeRows keeps the left row.
                   row["Id"] = line.Id;
              

                   yield return row;
               }
           }
        }

        public class PassThroughOperation : AbstractOperation
        {
            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                return rows;
            }
        }

        /// <summary>
        /// Map the sage sales ledger lines to rows
        /// </summary>
        public class SageTransactionSplitSource : Rhino.Etl.Core.Operations.AbstractOperation
        {
            IEnumerable<SageUkTransactionSplit> sageSageLedgerLines = null;

            public SageTransactionSplitSource(IEnumerable<SageUkTransactionSplit> sageSalesledgerLine)
            {
                this.sageSageLedgerLines = sageSalesledgerLine; 
            }

            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                foreach (SageUkTransactionSplit line in sageSageLedgerLines)
                {
                    // Row.FromObject uses SageUkTransactionSplit's public property names as keys, so SageUkTransactionSplit needs
                    // HeaderKey, Details, Amount, Deleted, CreatedDate and ModifiedDate for the
                    // join and the copy to work.
                    Row row = Row.FromObject(line);

                    yield return row;
                }
            }
        }
        #endregion
    }
}
