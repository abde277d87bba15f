/*
 * Loads transaction rows into the data context for the current import. Insert converts each row to
 * a SageOdbcTransaction and passes it to one TransactionUtils built per call, submitting every
 * 1000 rows and once more at the end. Update edits stored transactions by id, unless the import's
 * client is still queued for insert. Delete looks up each row's transaction and queues all of them
 * for deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppState;
using DataAccessDB;
using Rhino.Etl.Core;
using BeldeTro;

namespace A;

public class TransactionLoader : EntityLoader
{
	public TransactionLoader(CoreDataModel context, Import import)
		: base(context, import)
	{
	}

	public override int Insert(IEnumerable<Row> rows)
	{
		// One TransactionUtils per call, shared by all rows.
		TransactionUtils transactionUtils = new TransactionUtils(Context, CurrentImport, AppSession.Instance.GetDataSource(Context));
		int inserted = 0;
		foreach (Row row in rows)
		{
			SageOdbcTransaction odbcTransaction = ToOdbcTransaction(row);
			// The returned Transaction is not used here; the count goes by rows handled.
			Transaction transaction = transactionUtils.ZW(odbcTransaction);
			inserted++;
			// For example, 2500 rows submit at 1000 and at 2000, and the final submit below writes
			// the remaining 500.
			if (inserted % 1000 == 0)
			{
				Context.SubmitChanges();
			}
		}
		// This runs even for zero rows or an exact multiple of 1000, flushing anything still
		// pending.
		Context.SubmitChanges();
		return inserted;
	}

	public override int Update(IEnumerable<Row> rows)
	{
		Client client = CurrentImport.Client;
		// If the client is still only in the context's pending inserts, the method returns 0
		// without touching any row.
		if (Context.GetChangeSet().Inserts.Contains(client))
		{
			return 0;
		}
		int updated = 0;
		foreach (Row row in rows)
		{
			UpdateTransaction(row);
			updated++;
		}
		return updated;
	}

	public override int Delete(IEnumerable<Row> rows)
	{
		// An empty batch returns before any lookup.
		if (!rows.Any())
		{
			return 0;
		}
		// Each lookup is a separate query and throws if the id matches no transaction or several.
		// ToList runs all the lookups before anything is queued for deletion.
		List<Transaction> list = rows.Select(FindTransaction).ToList();
		Context.Transactions.DeleteAllOnSubmit(list);
		return list.Count;
	}

	private void UpdateTransaction(Row row)
	{
		// This is one database query per row. The direct (int) and (DateTime) casts throw unless
		// the row value is boxed as exactly that type, unlike the Convert calls.
		Transaction transaction = Context.Transactions.Single((Transaction candidate) => candidate.Id == (int)row[XZB.J(1634)]);
		transaction.Amount = Convert.ToDecimal(row[XZB.J(1639)]);
		transaction.TransactionTypeId = (int)row[XZB.J(1652)];
		transaction.Date = (DateTime)row[XZB.J(1687)];
		transaction.Description = Convert.ToString(row[XZB.J(1696)]);
		transaction.Deleted = (int)row[XZB.J(1719)];
		// Amount is set again here, converted the same way as above.
		transaction.Amount = Convert.ToDecimal(row[XZB.J(1639)]);
		// A null row value gives a null ModifiedDate.
		transaction.ModifiedDate = (DateTime?)row[XZB.J(1734)];
		transaction.DepartmentId = (int)row[XZB.J(1759)];
	}

	private SageOdbcTransaction ToOdbcTransaction(Row row)
	{
		// SageOdbcTransaction is a value type; fields are set on a local copy that is then returned.
		SageOdbcTransaction result = default(SageOdbcTransaction);
		result.TranNumber = (int)row[XZB.J(1784)];
		result.Amount = Convert.ToDecimal(row[XZB.J(1807)]);
		result.Date = (DateTime)row[XZB.J(1820)];
		result.Details = Convert.ToString(row[XZB.J(1829)]);
		result.Type = Convert.ToString(row[XZB.J(1844)]);
		result.NominalCode = Convert.ToString(row[XZB.J(1853)]);
		result.DeletedFlag = Convert.ToInt32(row[XZB.J(1878)]);
		// The nullable casts accept null. The direct casts above need a boxed value of exactly the
		// target type.
		result.RecordCreateDate = (DateTime?)row[XZB.J(1903)];
		result.RecordModifyDate = (DateTime?)row[XZB.J(1940)];
		result.DeptNumber = Convert.ToInt32(row[XZB.J(1977)]);
		return result;
	}

	private Transaction FindTransaction(Row row)
	{
		return Context.Transactions.Single((Transaction candidate) => candidate.Id == (int)row[XZB.J(1634)]);
	}
}
