/*
 * Reconciles Transaction records against Sage nominal ledger entries in a Rhino ETL pipeline.
 * TransactionRowsOperation and LedgerEntryRowsOperation turn each source object into a Row.
 * TransactionLedgerJoin pairs those rows by transaction number and nominal code, and MergeRows
 * emits the transaction row for each pair. When IsMatch returns true, UpdateFromLedger overwrites
 * that row's fields from the ledger row and records it, while unpaired rows on either side are
 * collected as orphans. PostProcessing copies the join's three lists into the process's own lists,
 * so those lists are meaningful only after the process has run.
 */
using A;
using DataAccessDB;
using DataProviderSage;
using Rhino.Etl.Core;
using Rhino.Etl.Core.Operations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    public class TransactionLedgerProcess : EtlProcess
    {
        /// <summary>
        /// Transaction rows with no ledger partner; filled only by PostProcessing.
        /// </summary>
        public List<Row> LeftOrphans => leftOrphans;

        public List<Row> RightOrphans => rightOrphans;

        public List<Row> UpdatedRows => updatedRows;

        public IEnumerable<SalesLedgerHeader> Processed { get => processed; set => processed = value; }

        private IEnumerable<SalesLedgerHeader> processed;

        private IEnumerable<Transaction> transactions;
        private readonly IEnumerable<SageUkNominalTransaction> ledgerEntries;
        private readonly List<Row> leftOrphans;
        private readonly List<Row> rightOrphans;
        private readonly List<Row> updatedRows;
        private TransactionLedgerJoin joinOperation;
        /// <summary>
        /// Maps a transaction type id to its type text; the join uses it in both directions.
        /// </summary>
        private readonly Dictionary<int, string> transactionTypes;

        protected override void Initialize()
        {
            // The join is kept in a field so PostProcessing can read its lists after the run.
            // Transactions must stay on the left, because MergeRows returns the left row and the
            // join columns are listed left first.
            joinOperation = new TransactionLedgerJoin(transactionTypes);
            JoinOperation join = joinOperation.Left(new TransactionRowsOperation(transactions)).Right(new LedgerEntryRowsOperation(ledgerEntries));

            Register(join);
            // Last step in the pipeline: rows leaving the join end here unchanged.
            Register(new PassThroughOperation());
        }

        protected override void PostProcessing()
        {
            // Runs after the pipeline has been enumerated, which is when the join filled these
            // lists.
            LeftOrphans.AddRange(joinOperation.LeftOrphans);
            RightOrphans.AddRange(joinOperation.RightOrphans);
            UpdatedRows.AddRange(joinOperation.UpdatedRows);
        }

        public class LedgerEntryRowsOperation : AbstractOperation
        {
            private readonly IEnumerable<SageUkNominalTransaction> ledgerEntries;

            public LedgerEntryRowsOperation(IEnumerable<SageUkNominalTransaction> ledgerEntries)
            {
                this.ledgerEntries = ledgerEntries;
            }

            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                // Lazy: each entry becomes a Row only when the join pulls it.
                foreach (SageUkNominalTransaction ledger in ledgerEntries)
                {
                    // Column keys must be the ones the join reads; TranNumber and NominalCode are
                    // the right-hand join keys.
                    Row row = new Row
                    {
                        { XZB.J(1784), ledger.TranNumber },
                        { XZB.J(1844), ledger.Type },
                        { XZB.J(1820), ledger.Date },
                        { XZB.J(1853), ledger.NominalCode },
                        { XZB.J(1829), ledger.Details },
                        { XZB.J(1807),  ledger.Amount},
                        { XZB.J(1878), ledger.DeletedFlag },
                        { XZB.J(1903), ledger.RecordCreateDate },
                        { XZB.J(1940), ledger.RecordModifyDate },
                        { XZB.J(1977), ledger.DeptNumber }
                    };

                    yield return row;
                }
            }
        }

        public class TransactionRowsOperation : AbstractOperation
        {
            private IEnumerable<Transaction> transactions;

            public TransactionRowsOperation(IEnumerable<Transaction> transactions)
            {
                this.transactions = transactions;
            }

            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                foreach (Transaction transaction in transactions)
                {
                    // TransactionNumber and NominalCode stored here are the left-hand join keys.
                    Row row = new Row
                    {
                        { XZB.J(1634), transaction.Id },
                        { XZB.J(1687), transaction.Date },
                        { XZB.J(1696), transaction.Description },
                        { XZB.J(11625), transaction.ImportId },
                        { XZB.J(1639), transaction.Amount },
                        { XZB.J(2379), transaction.NominalCode },
                        { XZB.J(2946), transaction.TransactionNumber },
                        { XZB.J(1652), transaction.TransactionTypeId },
                        { XZB.J(1719), transaction.Deleted },
                        { XZB.J(2174), transaction.CreatedDate },
                        { XZB.J(1734), transaction.ModifiedDate },
                        { XZB.J(1759), transaction.DepartmentId }
                    };

                    yield return row;
                }
            }
        }

        public class TransactionLedgerJoin : JoinOperation
        {
            private readonly Dictionary<int, string> transactionTypes;
            private readonly List<Row> leftOrphans = new List<Row>();
            private readonly List<Row> rightOrphans = new List<Row>();
            private readonly List<Row> updatedRows = new List<Row>();

            public List<Row> LeftOrphans => leftOrphans;

            public List<Row> RightOrphans => rightOrphans;

            public List<Row> UpdatedRows => updatedRows;

            public TransactionLedgerJoin(Dictionary<int, string> transactionTypes)
            {
                this.transactionTypes = transactionTypes;
            }

            protected override void SetupJoinConditions()
            {
                // Keys pair by position: a transaction with TransactionNumber 42 and NominalCode
                // "4000" pairs with a ledger entry whose TranNumber is 42 and NominalCode is
                // "4000".
                InnerJoin.Left(XZB.J(2946), XZB.J(2379))
                        .Right(XZB.J(1784), XZB.J(1853));
            }

            protected override Row MergeRows(Row leftRow, Row rightRow)
            {
                // Only pairs IsMatch accepts are overwritten. In either case the original
                // transaction row object is emitted, not a new row.
                if (IsMatch(leftRow, rightRow))
                {
                    UpdateFromLedger(leftRow, rightRow);
                }

                return leftRow;
            }

            private void UpdateFromLedger(Row transactionRow, Row ledgerRow)
            {
                // Writes go into the transaction row in place, so the row MergeRows returns and
                // the one added to UpdatedRows are the same object. Id, ImportId and the created
                // and modified dates keep their transaction values.
                transactionRow[XZB.J(1639)] = Convert.ToDecimal(ledgerRow[XZB.J(1807)]);
                // Reverse lookup from the ledger's type text to a type id. First() throws
                // InvalidOperationException when no entry passes the StringComparer.AreEqual check. If several
                // entries pass, Dictionary enumeration order decides which id is taken, and that
                // order is not guaranteed.
                transactionRow[XZB.J(1652)] = transactionTypes.Where(pair =>
                    StringComparer.AreEqual(pair.Value, StringCaster.Cast(ledgerRow[XZB.J(1844)]))).Select(pair =>
                        pair.Key).First();

                // Unboxing cast: the ledger date must hold a DateTime, or InvalidCastException is
                // thrown.
                transactionRow[XZB.J(1687)] = (DateTime)ledgerRow[XZB.J(1820)];
                transactionRow[XZB.J(1696)] = StringCaster.Cast(ledgerRow[XZB.J(1829)]);
                transactionRow[XZB.J(1719)] = Convert.ToInt32(ledgerRow[XZB.J(1878)]);
                transactionRow[XZB.J(1759)] = Convert.ToInt32(ledgerRow[XZB.J(1977)]);

                // One entry per accepted pair, so a transaction row that pairs with several ledger
                // rows can be added more than once.
                UpdatedRows.Add(transactionRow);
            }

            private bool IsMatch(Row transactionRow, Row ledgerRow)
            {
                // Unboxing cast: the type id must be a boxed int.
                int transactionTypeId = (int)transactionRow[XZB.J(1652)];

                if (!transactionTypes.ContainsKey(transactionTypeId))
                {
                    // An id missing from transactionTypes stops the run with an exception whose
                    // message is formatted with that id, instead of returning false.
                    throw new Exception(string.Format(XZB.J(11488), transactionTypeId));
                }

                // Fields are compared in order: amount, type text (looked up from the
                // transaction's id), date, description, deleted flag, then department. The first
                // difference skips the remaining checks and falls through to the final return.
                if (!DecimalInequality.AreNotEqual(Convert.ToDecimal(transactionRow[XZB.J(1639)]), Convert.ToDecimal(ledgerRow[XZB.J(1807)])))
                {
                    if (!StringInequality.AreNotEqual(transactionTypes[(int)transactionRow[XZB.J(1652)]], StringCaster.Cast(ledgerRow[XZB.J(1844)])))
                    {
                        if (!DateTimeInequality.AreNotEqual((DateTime)transactionRow[XZB.J(1687)], (DateTime)ledgerRow[XZB.J(1820)]))
                        {
                            if (!StringInequality.AreNotEqual(StringCaster.Cast(transactionRow[XZB.J(1696)]), StringCaster.Cast(ledgerRow[XZB.J(1829)])))
                            {
                                if (Convert.ToInt32(transactionRow[XZB.J(1719)]) == Convert.ToInt32(ledgerRow[XZB.J(1878)]))
                                {
                                    // Reached only when the first five fields agree. The
                                    // department comparison, as 1 or 0, is compared with
                                    // PZB.T(3572).
                                    return (Convert.ToInt32(transactionRow[XZB.J(1759)]) == Convert.ToInt32(ledgerRow[XZB.J(1977)]) ? 1 : 0) == PZB.T(3572);
                                }
                            }
                        }
                    }
                }

                // Reached when any of the first five comparisons fails. The result is whether
                // PZB.T(3576) is non-zero.
                return PZB.T(3576) != 0;
            }

            protected override void LeftOrphanRow(Row row)
            {
                // Collects a transaction row for which no ledger row shares its keys.
                leftOrphans.Add(row);
            }

            protected override void RightOrphanRow(Row row)
            {
                // Collects a ledger row for which no transaction row shares its keys.
                rightOrphans.Add(row);
            }
        }

        public class PassThroughOperation : AbstractOperation
        {
            public PassThroughOperation()
            {
            }

            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                // Hands back the same enumerable without copying or filtering it.
                return rows;
            }
        }
    }
}
