/*
 * Applies row-by-row updates and deletions to existing sales ledger usage entities, finding each
 * one by the row's id with Single. Insert ignores its rows and returns PZB.T(1220) without
 * creating anything.
 */
using DataAccessDB;
using Devart.Data.Linq;
using Rhino.Etl.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A {
    public class SalesLedgerUsageLoader : EntityLoader {
        public SalesLedgerUsageLoader(CoreDataModel context, Import import)
          : base(context, import) {
        }

        public override int Insert(IEnumerable<Row> rows) {
            return PZB.T(1220);
        }

        public override int Update(IEnumerable<Row> rows) {
            // The count starts from PZB.T(1224) and adds PZB.T(1228) for each row updated.
            int count = PZB.T(1224);
            using (IEnumerator<Row> enumerator = rows.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Row current = enumerator.Current;
                    UpdateUsage(current);
                    count += PZB.T(1228);
                }
            }
            return count;
        }

        public override int Delete(IEnumerable<Row> rows) {
            if (!rows.Any())
                return PZB.T(1232);
            // All lookups finish in ToList before DeleteAllOnSubmit queues anything, so a missing
            // id leaves nothing queued. Any and Select each enumerate the rows.
            List<SalesLedgerUsage> list = rows.Select(FindUsage).ToList();
            Context.SalesLedgerUsages.DeleteAllOnSubmit(list);
            return list.Count;
        }

        private void UpdateUsage(Row row) {
            // Throws if no usage, or more than one, has this id.
            SalesLedgerUsage salesLedgerUsage = Context.SalesLedgerUsages.Single(u =>
                u.Id == (int)row[XZB.J(1634)]);
            // Convert.ToDecimal and Convert.ToInt32 turn a null value into 0, while the nullable
            // DateTime casts keep null.
            salesLedgerUsage.Amount = Convert.ToDecimal(row[XZB.J(1639)]);
            salesLedgerUsage.Details = StringCaster.Cast(row[XZB.J(2159)]);
            salesLedgerUsage.CreatedDate = (DateTime?)row[XZB.J(2174)];
            salesLedgerUsage.ModifiedDate = (DateTime?)row[XZB.J(1734)];
            salesLedgerUsage.Deleted = Convert.ToInt32(row[XZB.J(1719)]);
        }

        private SalesLedgerUsage FindUsage(Row row) {
            return Context.SalesLedgerUsages.Single(u =>
                u.Id == (int)row[XZB.J(1634)]);
        }
    }
}
