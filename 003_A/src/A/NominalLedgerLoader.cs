/*
 * Maps rows onto NominalLedger entities for the current import's client, with the same pattern as
 * the department loader. Insert queues one new entity per row on the context, Update edits
 * entities already loaded for the client, and Delete throws. Changes stay pending until
 * Context.SubmitChanges is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using Rhino.Etl.Core;

namespace A;

public class NominalLedgerLoader : EntityLoader
{
	public NominalLedgerLoader(CoreDataModel context, Import import)
		: base(context, import)
	{
	}

	public override int Insert(IEnumerable<Row> rows)
	{
		int inserted = 0;
		foreach (Row row in rows)
		{
			NominalLedger nominalLedger = new NominalLedger();
			nominalLedger.Client = CurrentImport.Client;
			nominalLedger.NominalCode = Convert.ToString(row[XZB.J(2000)]);
			// Reads the same row key as the department name, XZB.J(1537).
			nominalLedger.Name = Convert.ToString(row[XZB.J(1537)]);
			nominalLedger.AccountType = Convert.ToInt32(row[XZB.J(2023)]);
			nominalLedger.CreatedDate = DateTime.Now;
			Context.NominalLedgers.InsertOnSubmit(nominalLedger);
			inserted++;
		}
		return inserted;
	}

	public override int Update(IEnumerable<Row> rows)
	{
		int clientId = CurrentImport.Client.Id;
		// One query per call; every row is then matched against this in-memory list.
		List<NominalLedger> ledgers = Context.NominalLedgers.Where((NominalLedger ledger) => ledger.ClientId == clientId).ToList();
		int updated = 0;
		foreach (Row row in rows)
		{
			UpdateNominalLedger(ledgers, row);
			updated++;
		}
		return updated;
	}

	public override int Delete(IEnumerable<Row> rows)
	{
		throw new NotSupportedException();
	}

	private void UpdateNominalLedger(List<NominalLedger> ledgers, Row row)
	{
		// Single throws when the row's id matches no ledger of this client, or several.
		NominalLedger nominalLedger = ledgers.Single((NominalLedger candidate) => candidate.Id == Convert.ToInt32(row[XZB.J(1634)]));
		nominalLedger.Name = Convert.ToString(row[XZB.J(1594)]);
		nominalLedger.AccountType = Convert.ToInt32(row[XZB.J(2048)]);
	}
}
