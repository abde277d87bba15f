/*
 * Matches existing Department records against Sage department rows with a Rhino ETL join, then
 * sorts the results into three lists for the caller. Initialize builds the join with the
 * departments on the left and the Sage rows on the right, keyed on the department's SageId against
 * the Sage AcctNo. While the pipeline runs, the nested join operation records matched rows and
 * orphans from each side in its own lists. PostProcessing runs after the pipeline and copies those
 * lists into the public collections, loading departments of the target client for the unmatched
 * left rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CuttingEdge.Conditions;
using DataAccessDB;
using DataProviderSage.OdbcStage;
using Rhino.Etl.Core;
using Rhino.Etl.Core.Operations;

namespace DataPipe {
    internal class RenameDepartmentProcess : EtlProcess {
        /// <summary>
        /// Only set through the Processed property; nothing in this class reads it.
        /// </summary>
        private IEnumerable<Department> _processed;
        private IEnumerable<Department> _oldGroups;
        private IEnumerable<DEPARTMENTRow> _sageGroups;

        private readonly List<Department> _processedGroups = new List<Department>();
        private readonly List<Row>        _notProccessed   = new List<Row>();
        private readonly List<Row>        _rowsToSave      = new List<Row>();

        /// <summary>
        /// Created in Initialize and read back in PostProcessing, so Initialize must run first.
        /// </summary>
        private RenameDepartmentProcess.PrimaryJoinOperation _primaryJoinOp;
        private readonly CoreDataModel _db;
        /// <summary>
        /// Client whose departments PostProcessing loads for unmatched left rows.
        /// </summary>
        private readonly int           _toClientId;


        public RenameDepartmentProcess(CoreDataModel             db, IEnumerable<Department> oldGroups,
                                       IEnumerable<DEPARTMENTRow> sageGroups, int toClientId) {
            _oldGroups  = oldGroups;
            _sageGroups = sageGroups;
            _db         = db;
            _toClientId = toClientId;
        }

        public List<Department> ProccessedGroups => _processedGroups;

        public List<Row> RowsToSave => _rowsToSave;

        public IEnumerable<Department> Processed {
            get => _processed;
            set => _processed = value;
        }

        public List<Row> NotProccessed => _notProccessed;


        protected override void Initialize() {
            _primaryJoinOp = new PrimaryJoinOperation();

            var leftsource = new SourceCollection(_oldGroups);
            var rightsource = new PrimaryJoinAsLeftOfOperation(_sageGroups);


            // Left rows are the existing departments and right rows are the Sage groups, so left
            // orphans are departments with no Sage row keyed by their SageId.
            JoinOperation ProcessOperation = 
                _primaryJoinOp.Left(leftsource)
                              .Right(rightsource);
            
            EtlProcess sageProccesor   = Register(ProcessOperation);
            // Passes the merged rows straight through; the results are taken from the join's own
            // lists, not from this stream.
            EtlProcess noFurtherAction = Register(new NoFurtherAction());
        }

        protected override void PostProcessing() {
            var ends = new List<int>();
            foreach (var row in _primaryJoinOp.NotJoinedLeft) {
                // Throws if an orphan's SageId is not an Int32, which the cast below needs.
                Condition.Requires(row["SageId"])
                         .IsOfType(typeof(Int32));
                ends.Add((int) row["SageId"]);
            }

            // Skips the database query when every department found a Sage row.
            if (ends.Any()) {
                // Loads all of the target client's departments and filters in memory: with orphan
                // SageIds 5 and 9 and client departments with SageIds 5 and 7, only the one with 5
                // is added.
                var startRangeDepartments = _db.Departments.Where(
                                                    x =>
                                                        x.ClientId == _toClientId)
                                               .ToList();
                _processedGroups.AddRange(startRangeDepartments.Where(x => ends.Contains(x.SageId)));
            }

            _notProccessed.AddRange(_primaryJoinOp.NotJoinedRight);
            // Only rows whose group names matched are here; joined rows with differing names end
            // up in none of the three lists.
            _rowsToSave.AddRange(_primaryJoinOp.JoinedRows);
        }

        public class SourceCollection : AbstractOperation {
            private readonly IEnumerable<Department> _sourceSql;

            public SourceCollection(IEnumerable<Department> source) {
                _sourceSql = source;
            }

            public override IEnumerable<Row> Execute(IEnumerable<Row> rows) {
                // Turns each department into a Row through its public members, giving the join its
                // SageId and GroupName columns.
                foreach (var row in _sourceSql)
                    yield return Row.FromObject(row);
            }
        }

        public class
            PrimaryJoinAsLeftOfOperation : AbstractOperation
        {
            private readonly IEnumerable<DEPARTMENTRow> _sourceSql;

            public PrimaryJoinAsLeftOfOperation(IEnumerable<DEPARTMENTRow> source) {
                _sourceSql = source;
            }

            public override IEnumerable<Row> Execute(IEnumerable<Row> rows) {
                // Groups with a null or empty Text11 are dropped here, so they never join and
                // never show up in NotJoinedRight.
                foreach (var item in _sourceSql.Where(x => !string.IsNullOrEmpty(x.Text11))) {
                    // SageId is forced to Int32, while AcctNo, the column used as the join key, is
                    // passed through unchanged.
                    yield return new Row {["SageId"] = Convert.ToInt32(item["SageId"]),
                                          ["AcctNo"] = item["AcctNo"],
                                          ["Text11"] = item["Text11"],
                                          ["SageGroup"] = item["SageGroup"],
                                          ["GroupName"] = item["GroupName"],
                                          ["Status"] = item["Status"]};
                }
            }
        }

        public class PrimaryJoinOperation : JoinOperation {
            private readonly List<Row> _joinedRows     = new List<Row>();
            private readonly List<Row> _notJoinedLeft  = new List<Row>();
            private readonly List<Row> _notJoinedRight = new List<Row>();

            public List<Row> NotJoinedLeft => _notJoinedLeft;

            public List<Row> NotJoinedRight => _notJoinedRight;

            public List<Row> JoinedRows => _joinedRows;

            protected override void SetupJoinConditions() { 
                InnerJoin.Left("SageId").Right("AcctNo");
            }

            protected override Row MergeRows(Row leftRow, Row rightRow) {
                // On a name mismatch the left row is returned unchanged and is not recorded.
                if (IsGroupNameMatch(leftRow, rightRow)) {
                    MergeInLeftRow(leftRow, rightRow);
                }

                return leftRow;
            }

            private void MergeInLeftRow(Row leftRow, Row rightRow) {
                // AcctNo is equal to the left SageId here because it was the join key, so the
                // effective change is the SageGroup copied from the Sage GroupName.
                leftRow["SageId"]   = rightRow["AcctNo"];
                leftRow["SageGroup"] = rightRow["GroupName"];
                _joinedRows.Add(leftRow);
            }

            private bool IsGroupNameMatch(Row leftRow, Row rightRow) {
                // Convert.ToString turns null into an empty string, so a null name and an empty
                // name count as a match.
                return Convert.ToString(leftRow["GroupName"]) == Convert.ToString(rightRow["GroupName"]);
            }

            protected override void LeftOrphanRow(Row row) {
                _notJoinedLeft.Add(row);
            }

            protected override void RightOrphanRow(Row row) {
                _notJoinedRight.Add(row);
            }
        }
    }

    public class NoFurtherAction : AbstractOperation {
        public override IEnumerable<Row> Execute(IEnumerable<Row> rows) {
            return rows;
        }
    }
}
