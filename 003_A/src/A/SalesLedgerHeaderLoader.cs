/*
 * Loads sales ledger header rows into the data model for an import. Insert builds a new header for
 * each row whose client key is found in the client dictionary given to the constructor. It
 * attaches that header to the client and records it in NewHeaders. Update and Delete instead find
 * existing headers through the context by the row's id, using Single. Insert also takes the
 * context's transaction-type cache from AppSession so each new header's transaction type can be
 * resolved from a string in the row.
 */
using AppState;
using DataAccessDB;
using Devart.Data.Linq;
using Rhino.Etl.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A {
    public class SalesLedgerHeaderLoader : EntityLoader {
        /// <summary>
        /// The caller's dictionary itself, not a copy. Insert adds new headers to the matched
        /// clients' collections, so those changes are visible to anyone else holding these clients.
        /// </summary>
        private readonly Dictionary<string, SalesClient> clients;
        private Dictionary<int, SalesLedgerHeader> headers;

        public SalesLedgerHeaderLoader(CoreDataModel context, Import import, Dictionary<string, SalesClient> clients)
          : base(context, import) {
            this.clients = clients;
        }

        /// <summary>
        /// Null until Insert runs. After that it maps each new header under a key read from its source
        /// row.
        /// </summary>
        public Dictionary<int, SalesLedgerHeader> NewHeaders {
            get {
                return this.headers;
            }
        }

        public override int Insert(IEnumerable<Row> rows) {
            DataSourceCache transactionTypes = AppSession.Instance.GetDataSource(Context);
            // Replaced on every call, so NewHeaders holds only the headers from the most recent
            // Insert.
            this.headers = new Dictionary<int, SalesLedgerHeader>();
            // The returned count starts from PZB.T(1120) and grows by PZB.T(1124) only for rows
            // whose client was found.
            int count = PZB.T(1120);
            using (IEnumerator<Row> enumerator = rows.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Row current = enumerator.Current;
                    SalesClient salesClient;
                    // A row whose client key is not in the dictionary is skipped: no header is
                    // built and the count is not raised.
                    if (this.clients.TryGetValue(StringCaster.Cast(current[XZB.J(2000)]), out salesClient)) {
                        SalesLedgerHeader salesLedgerHeader = this.CreateHeader(salesClient, current, transactionTypes);
                        // Indexer assignment rather than Add, so a repeated key overwrites the
                        // earlier entry in NewHeaders. Both headers still stay attached to their
                        // clients.
                        this.headers[(int)current[XZB.J(2071)]] = salesLedgerHeader;
                        salesClient.SalesLedgerHeaders.Add(salesLedgerHeader);
                        count += PZB.T(1124);
                    }
                }
            }
            return count;
        }

        public override int Update(IEnumerable<Row> rows) {
            int count = PZB.T(1128);
            using (IEnumerator<Row> enumerator = rows.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Row current = enumerator.Current;
                    this.UpdateHeader(current);
                    count += PZB.T(1132);
                }
            }
            return count;
        }

        public override int Delete(IEnumerable<Row> rows) {
            if (!rows.Any())
                return PZB.T(1136);
            // The rows are enumerated twice, first by Any and then by Select, so the sequence must
            // yield the same items again. ToList finishes every lookup before anything is queued.
            List<SalesLedgerHeader> list = rows.Select(this.FindHeader).ToList();
            // This only queues the deletions; they take effect when the context's changes are
            // submitted.
            Context.SalesLedgerHeaders.DeleteAllOnSubmit(list);
            return list.Count;
        }

        private void UpdateHeader(Row row) {
            // Single throws when no header, or more than one, has the row's id. The exception
            // leaves headers from earlier rows in this call already modified.
            SalesLedgerHeader salesLedgerHeader = Context.SalesLedgerHeaders.Single(h =>
                h.Id == (int)row[XZB.J(1634)]);
            salesLedgerHeader.GrossAmount = Convert.ToDecimal(row[XZB.J(2098)]);
            salesLedgerHeader.NetAmount = Convert.ToDecimal(row[XZB.J(2121)]);
            salesLedgerHeader.TaxAmount = Convert.ToDecimal(row[XZB.J(2140)]);
            // Direct unboxing casts need the boxed value to be exactly int or DateTime. The
            // nullable DateTime casts accept null.
            salesLedgerHeader.TransactionTypeId = (int)row[XZB.J(1652)];
            salesLedgerHeader.Date = (DateTime)row[XZB.J(1687)];
            salesLedgerHeader.Details = StringCaster.Cast(row[XZB.J(2159)]);
            salesLedgerHeader.Deleted = (int)row[XZB.J(1719)];
            salesLedgerHeader.CreatedDate = (DateTime?)row[XZB.J(2174)];
            salesLedgerHeader.ModifiedDate = (DateTime?)row[XZB.J(1734)];
        }

        private SalesLedgerHeader CreateHeader(SalesClient client, Row row, DataSourceCache transactionTypes) {
            // PaidFlag starts as 1 or 0 depending on whether StringComparer.AreEqual matches the
            // row's string. That value is then compared against PZB.T(1156) to give the final 1 or
            // 0. Deleted is unboxed as short before widening, unlike UpdateHeader, which expects a
            // boxed int.
            SalesLedgerHeader salesLedgerHeader = new SalesLedgerHeader() {
                SalesClient = client,
                Date = (DateTime)row[XZB.J(1820)],
                Details = StringCaster.Cast(row[XZB.J(1829)]),
                DueDate = (DateTime?)row[XZB.J(2197)],
                GrossAmount = Convert.ToDecimal(row[XZB.J(2214)]),
                InvoiceReference = StringCaster.Cast(row[XZB.J(2239)]),
                InvoiceReferenceNumeric = (int)row[XZB.J(2254)],
                NetAmount = Convert.ToDecimal(row[XZB.J(2285)]),
                PaidFlag = (StringComparer.AreEqual(StringCaster.Cast(row[XZB.J(2306)]), XZB.J(2325)) ? 1 : 0) > PZB.T(1156) ? 1 : 0,
                TaxAmount = Convert.ToDecimal(row[XZB.J(2328)]),
                TransactionNumber = (int)row[XZB.J(1784)],
                TransactionTypes = transactionTypes.GetTransactionType(StringCaster.Cast(row[XZB.J(1844)])),
                CreatedDate = (DateTime?)row[XZB.J(1903)],
                Deleted = (int)(short)row[XZB.J(1878)],
                ModifiedDate = (DateTime?)row[XZB.J(1940)],
                Import = this.CurrentImport
            };
            return salesLedgerHeader;
        }

        private SalesLedgerHeader FindHeader(Row row) {
            // Uses the same id lookup as UpdateHeader. A missing or duplicated id throws inside
            // Delete's ToList, before any deletion is queued.
            return Context.SalesLedgerHeaders.Single(h =>
                h.Id == (int)row[XZB.J(1634)]);
        }
    }
}
