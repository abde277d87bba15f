/*
 * Updates and deletes existing sales ledger split entities in the data model, one per incoming
 * row. Each split is located by the row's id with Single. Insert is not overridden here.
 */
using DataAccessDB;
using Devart.Data.Linq;
using Rhino.Etl.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A {
    public class SalesLedgerSplitLoader : EntityLoader {
        public SalesLedgerSplitLoader(CoreDataModel context, Import import)
          : base(context, import) {
        }

        public override int Update(IEnumerable<Row> rows) {
            int count = PZB.T(1176);
            using (IEnumerator<Row> enumerator = rows.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Row current = enumerator.Current;
                    // The count starts from PZB.T(1176) and grows by PZB.T(1180) for each row
                    // processed.
                    UpdateSplit(current);
                    count += PZB.T(1180);
                }
            }
            return count;
        }

        public override int Delete(IEnumerable<Row> rows) {
            if (!rows.Any())
                return PZB.T(1184);
            // The rows are enumerated twice, by Any and then Select. Every lookup completes in
            // ToList, so one missing id means nothing is queued.
            List<SalesLedgerSplit> list = rows.Select(FindSplit).ToList();
            Context.SalesLedgerSplits.DeleteAllOnSubmit(list);
            return list.Count;
        }

        private void UpdateSplit(Row row) {
            // Throws when the id matches no split or several, leaving splits from earlier rows in
            // this call already changed.
            SalesLedgerSplit salesLedgerSplit = Context.SalesLedgerSplits.Single(s =>
                s.Id == (int)row[XZB.J(1634)]);
            salesLedgerSplit.GrossAmount = Convert.ToDecimal(row[XZB.J(2098)]);
            salesLedgerSplit.NetAmount = Convert.ToDecimal(row[XZB.J(2121)]);
            // PaidFlag is read as a boxed int here, whereas the header loader derives it from a
            // string comparison.
            salesLedgerSplit.PaidFlag = (int)row[XZB.J(2349)];
            salesLedgerSplit.TaxAmount = Convert.ToDecimal(row[XZB.J(2140)]);
            salesLedgerSplit.Details = StringCaster.Cast(row[XZB.J(2159)]);
            salesLedgerSplit.CreatedDate = (DateTime?)row[XZB.J(2174)];
            salesLedgerSplit.ModifiedDate = (DateTime?)row[XZB.J(1734)];
            // Convert.ToInt32 accepts any convertible numeric type and turns null into 0, unlike
            // the direct int casts used elsewhere.
            salesLedgerSplit.Deleted = Convert.ToInt32(row[XZB.J(1719)]);
        }

        private SalesLedgerSplit FindSplit(Row row) {
            return Context.SalesLedgerSplits.Single(s =>
                s.Id == (int)row[XZB.J(1634)]);
        }
    }
}
