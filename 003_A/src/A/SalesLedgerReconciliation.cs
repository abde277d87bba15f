namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using DataAccessDB;
    using DataProviderSage.OdbcStage;
    using Rhino.Etl.Core;
    using Rhino.Etl.Core.Operations;

    public class SalesLedgerReconciliation : EtlProcess, IJoinSources<SalesLedgerSplit, IWB>
    {
        private readonly IEnumerable<SalesLedgerSplit> leftSource;

        private readonly IEnumerable<IWB> rightSource;

        /// <summary>
        /// This is created in Initialize, so it is null until the process runs. PostProcessing
        /// depends on it having been set.
        /// </summary>
        private SalesLedgerReconciliation.SalesLedgerJoin join;

        private readonly List<Row> leftOrphans = new List<Row>();

        private readonly List<Row> rightOrphans = new List<Row>();

        private readonly List<Row> matches = new List<Row>();

        public SalesLedgerReconciliation(IEnumerable<SalesLedgerSplit> leftSource, IEnumerable<IWB> rightSource)
        {
            this.leftSource = leftSource;
            this.rightSource = rightSource;
        }

        /// <summary>Gets the left orphans.</summary>
        /// <value>The left orphans.</value>
        public List<Row> LeftOrphans
        {
            get
            {
                return this.leftOrphans;
            }
        }

        /// <summary>Gets the right orphans.</summary>
        /// <value>The right orphans.</value>
        public List<Row> RightOrphans
        {
            get
            {
                return this.rightOrphans;
            }
        }

        /// <summary>Gets the matches.</summary>
        /// <value>The matches.</value>
        public List<Row> Matches
        {
            get
            {
                return this.matches;
            }
        }

        /// <summary>
        /// Gets the left source.
        /// </summary>
        /// <value>The left source.</value>
        public IEnumerable<SalesLedgerSplit> LeftSource
        {
            get
            {
                return this.leftSource;
            }
        }

        /// <summary>
        /// Gets the right source.
        /// </summary>
        /// <value>The right source.</value>
        public IEnumerable<IWB> RightSource => rightSource;

        protected override void Initialize()
        {
            this.join = new SalesLedgerReconciliation.SalesLedgerJoin();
            // The ledger splits form the left input and the staged entries form the right input.
            // This order decides which rows count as left orphans and which as right orphans.
            this.Register(this.join.Left(new SalesLedgerReconciliation.SalesLedgerSplitSource(this.LeftSource)).Right(new SalesLedgerReconciliation.StageEntrySource(this.RightSource)));
            // Every joined row flows into this operation, which forwards the rows unchanged and
            // writes nothing anywhere.
            this.Register(new SalesLedgerReconciliation.PassThroughOperation());
        }

        /// <summary>
        /// This runs after the pipeline has finished, once the join has filled its lists. AddRange
        /// appends rather than replacing, so running the process again on the same instance adds a
        /// second set of rows.
        /// </summary>
        protected override void PostProcessing()
        {
            this.leftOrphans.AddRange(this.join.LeftOrphanRows);
            this.rightOrphans.AddRange(this.join.RightOrphanRows);
            this.Matches.AddRange(this.join.MatchedRows);
        }

        /// <summary>
        /// This is a source operation, so it ignores the incoming rows parameter and enumerates
        /// only the staged entries.
        /// </summary>
        public class StageEntrySource : AbstractOperation
        {
            private IEnumerable<IWB> entries;

            public StageEntrySource(IEnumerable<IWB> entries)
            {
                this.entries = entries;
            }

            /// <summary>
            /// Execute this instance
            /// </summary>
            /// <param name="rows">The rows(Irrelevent as it is the first operation.)</param>
            /// <returns>Transformed rows</returns>
            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                // One row is built per entry, copying a fixed set of columns. Columns not listed
                // here do not reach the join.
                foreach (IWB entry in this.entries)
                {
                    Row row = new Row();
                    row[XZB.J(1784)] = entry[XZB.J(1784)];
                    row[XZB.J(1844)] = entry[XZB.J(1844)];
                    row[XZB.J(2000)] = entry[XZB.J(2000)];
                    row[XZB.J(1853)] = entry[XZB.J(1853)];
                    row[XZB.J(1829)] = entry[XZB.J(1829)];
                    // When HB() is true, the value OJB.Z is stored in place of the entry's own
                    // value for this column.
                    row[XZB.J(2239)] = entry.HB() ? OJB.Z : entry[XZB.J(2239)];
                    row[XZB.J(2306)] = entry[XZB.J(2306)];
                    row[XZB.J(2214)] = entry[XZB.J(2214)];
                    row[XZB.J(1820)] = entry[XZB.J(1820)];
                    row[XZB.J(2071)] = entry[XZB.J(2071)];
                    row[XZB.J(4693)] = entry[XZB.J(4693)];
                    row[XZB.J(2285)] = entry[XZB.J(2285)];
                    row[XZB.J(2328)] = entry[XZB.J(2328)];
                    row[XZB.J(1878)] = entry[XZB.J(1878)];
                    row[XZB.J(1903)] = entry[XZB.J(1903)];
                    row[XZB.J(1940)] = entry[XZB.J(1940)];
                    yield return row;
                }
            }
        }

        public class SalesLedgerSplitSource : AbstractOperation
        {
            private IEnumerable<SalesLedgerSplit> splits;

            public SalesLedgerSplitSource(IEnumerable<SalesLedgerSplit> splits)
            {
                this.splits = splits;
            }

            /// <summary>
            /// Execute this instance
            /// </summary>
            /// <param name="rows">The rows(Irrelevent as it is the first operation.)</param>
            /// <returns>Transformed rows</returns>
            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                foreach (SalesLedgerSplit split in this.splits)
                {
                    // Row.FromObject builds the row from the split's properties, so the join and
                    // comparison keys must match those property names.
                    yield return Row.FromObject(split);
                }
            }
        }

        /// <summary>
        /// JoinOperation is used when two datasources needs to be joined.
        /// </summary>
        public class SalesLedgerJoin : JoinOperation
        {
            private readonly List<Row> leftOrphanRows = new List<Row>();

            private readonly List<Row> rightOrphanRows = new List<Row>();

            private readonly List<Row> matchedRows = new List<Row>();

            /// <summary>
            /// Gets the LeftOrphanRows.
            /// </summary>
            /// <value>The LeftOrphanRows.</value>
            public List<Row> LeftOrphanRows
            {
                get
                {
                    return this.leftOrphanRows;
                }
            }

            /// <summary>
            /// Gets the RightOrphanRows.
            /// </summary>
            /// <value>The RightOrphanRows.</value>
            public List<Row> RightOrphanRows
            {
                get
                {
                    return this.rightOrphanRows;
                }
            }

            /// <summary>
            /// Gets the MatchedRows.
            /// </summary>
            /// <value>The MatchedRows.</value>
            public List<Row> MatchedRows
            {
                get
                {
                    return this.matchedRows;
                }
            }

            /// <summary>
            /// Setup the join condition.
            /// </summary>
            protected override void SetupJoinConditions()
            {
                // The inner join pairs a left column with a different right column. Rows on either
                // side whose key finds no partner go to LeftOrphanRow or RightOrphanRow.
                base.InnerJoin.Left(new string[] { XZB.J(2946) }).Right(new string[] { XZB.J(1784) });
            }

            /// <summary>
            /// A joined pair that fails IsMatch still returns the left row, but it is added to
            /// neither the matches nor the orphan lists. Only pairs that pass every check end up in
            /// MatchedRows.
            /// </summary>
            protected override Row MergeRows(Row leftRow, Row rightRow)
            {
                if (this.IsMatch(leftRow, rightRow))
                {
                    this.UpdateLedger(leftRow, rightRow);
                }
                return leftRow;
            }

            /// <summary>
            /// Copies the entry values onto the ledger row and records it as a match.
            /// </summary>
            /// <param name="ledger">The ledger.</param>
            /// <param name="entry">The entry.</param>
            private void UpdateLedger(Row ledger, Row entry)
            {
                // This runs only after IsMatch has passed, so the entry values copied here agree
                // with the ledger values under the same comparisons.
                ledger[XZB.J(2098)] = entry[XZB.J(2214)];
                ledger[XZB.J(2121)] = entry[XZB.J(2285)];
                ledger[XZB.J(2140)] = entry[XZB.J(2328)];
                ledger[XZB.J(1719)] = entry[XZB.J(1878)];
                ledger[XZB.J(11593)] = entry[XZB.J(1903)];
                ledger[XZB.J(11608)] = entry[XZB.J(1940)];
                ledger[XZB.J(2159)] = entry[XZB.J(1829)];
                // This writes the boolean from the same conversion IsMatch tests. The stored value
                // is therefore a bool, not the 1 or 0 form compared against the integer.
                ledger[XZB.J(2349)] = StringComparer.AreEqual(StringCaster.Cast(entry[XZB.J(2306)]), XZB.J(2325));
                // The same row instance is both returned from MergeRows and kept here, so later
                // changes to the row show up in both places.
                this.MatchedRows.Add(ledger);
            }

            /// <summary>
            /// Equals the specified parameters.
            /// </summary>
            /// <param name="ledger">The ledger.</param>
            /// <param name="entry">The entry.</param>
            /// <returns>
            /// A <see cref="Boolean" /> value, True if they are the same.
            /// </returns>
            private bool IsMatch(Row ledger, Row entry)
            {
                // Checks run in a fixed order and the first one that fails returns false. The
                // integer field is compared first, then three decimal pairs, each through DecimalInequality.AreNotEqual,
                // and last the flag. Convert.ToInt32 and Convert.ToDecimal throw on values they
                // cannot convert, which stops the join.
                if (Convert.ToInt32(ledger[XZB.J(1719)]) == Convert.ToInt32(entry[XZB.J(1878)]))
                {
                    if (!DecimalInequality.AreNotEqual(Convert.ToDecimal(ledger[XZB.J(2098)]), Convert.ToDecimal(entry[XZB.J(2214)])))
                    {
                        if (!DecimalInequality.AreNotEqual(Convert.ToDecimal(ledger[XZB.J(2121)]), Convert.ToDecimal(entry[XZB.J(2285)])))
                        {
                            if (!DecimalInequality.AreNotEqual(Convert.ToDecimal(ledger[XZB.J(2140)]), Convert.ToDecimal(entry[XZB.J(2328)])))
                            {
                                // The ledger stores the flag as an integer, while the entry side
                                // is turned into a boolean here. True counts as 1 and false as 0,
                                // so a ledger flag of 2 never matches.
                                return Convert.ToInt32(ledger[XZB.J(2349)]) == (StringComparer.AreEqual(StringCaster.Cast(entry[XZB.J(2306)]), XZB.J(2325)) ? 1 : 0);
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Records an orphan row that appeared in the left side input stream but did not 
            /// match a row in the right side input streams.
            /// </summary>
            /// <param name="row">The row.</param>
            protected override void LeftOrphanRow(Row row)
            {
                this.leftOrphanRows.Add(row);
            }

            /// <summary>
            /// Records an orphan row that appeared in the right side input stream but did not
            /// match a row in the left side input streams.
            /// </summary>
            /// <param name="row">The row.</param>
            protected override void RightOrphanRow(Row row)
            {
                this.rightOrphanRows.Add(row);
            }
        }

        public class PassThroughOperation : AbstractOperation
        {
            public PassThroughOperation()
            {
            }

            /// <summary>
            /// Executes the specified rows.
            /// </summary>
            /// <param name="rows">The rows.</param>
            public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
            {
                return rows;
            }
        }
    }
}
