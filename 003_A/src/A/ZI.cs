using DataAccessDB;
using Devart.Data.Linq;
using Rhino.Etl.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A {
    /// <summary>
    /// Updates and deletes sales ledger splits. It has no insert step of its own.
    /// </summary>
    public class ZI : LH {
        public ZI(CoreDataModel Z, Import O)
          : base(Z, O) {
        }

        public override int BB(IEnumerable<Row> Z) {
            int count = PZB.T(1176);
            using (IEnumerator<Row> enumerator = Z.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Row current = enumerator.Current;
                    UpdateSplit(current);
                    count += PZB.T(1180);
                }
            }
            return count;
        }

        /// <summary>
        /// Deletes are queued and only run when the data context submits.
        /// </summary>
        public override int ZB(IEnumerable<Row> Z) {
            if (!Z.Any())
                return PZB.T(1184);
            // Every lookup runs before anything is queued, so one unmatched Id throws and queues
            // none.
            List<SalesLedgerSplit> list = Z.Select(FindSplit).ToList();
            OB.SalesLedgerSplits.DeleteAllOnSubmit(list);
            return list.Count;
        }

        /// <summary>
        /// Single throws unless exactly one split has the row's Id.
        /// </summary>
        private void UpdateSplit(Row row) {
            SalesLedgerSplit salesLedgerSplit = OB.SalesLedgerSplits.Single(s =>
                s.Id == (int)row[XZB.J(1634)]);
            salesLedgerSplit.GrossAmount = Convert.ToDecimal(row[XZB.J(2098)]);
            salesLedgerSplit.NetAmount = Convert.ToDecimal(row[XZB.J(2121)]);
            // A direct cast, so a null flag or one boxed as a non-int type throws. Deleted below
            // uses Convert instead.
            salesLedgerSplit.PaidFlag = (int)row[XZB.J(2349)];
            salesLedgerSplit.TaxAmount = Convert.ToDecimal(row[XZB.J(2140)]);
            salesLedgerSplit.Details = StringCaster.Cast(row[XZB.J(2159)]);
            salesLedgerSplit.CreatedDate = (DateTime?)row[XZB.J(2174)];
            salesLedgerSplit.ModifiedDate = (DateTime?)row[XZB.J(1734)];
            salesLedgerSplit.Deleted = Convert.ToInt32(row[XZB.J(1719)]);
        }

        private SalesLedgerSplit FindSplit(Row row) {
            return OB.SalesLedgerSplits.Single(s =>
                s.Id == (int)row[XZB.J(1634)]);
        }
    }
}
