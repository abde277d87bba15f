using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using BeldeTro;
using Wintellect.PowerCollections;
using DataAccessDB;

namespace A;

public partial class SageTransactionSynchronizer
{
	/// <summary>
	/// Keyed by transaction number; the true argument lets the same key hold several entries, since
	/// one number can appear under more than one account code.
	/// </summary>
	private MultiDictionary<int, SageTransactionMember> transactionMap = new MultiDictionary<int, SageTransactionMember>(true);

	private DataProviderSage.OdbcStageLoader loader;

	private CoreDataModel databaseContext;

	private TransactionUtils boTransactionUtils;

	public DataProviderSage.OdbcStageLoader Loader
	{
		get
		{
			return loader;
		}
		set
		{
			loader = value;
		}
	}

	public MultiDictionary<int, SageTransactionMember> TransactionMap
	{
		get
		{
			return transactionMap;
		}
		set
		{
			transactionMap = value;
		}
	}

	public CoreDataModel DatabaseContext
	{
		get
		{
			return databaseContext;
		}
		set
		{
			databaseContext = value;
		}
	}

	protected TransactionUtils BoTransactionUtils
	{
		get
		{
			return boTransactionUtils;
		}
		set
		{
			boTransactionUtils = value;
		}
	}

	/// <summary>
	/// Every entry starts flagged ProcessResult.Unmatched; entries still carrying that flag after matching are the
	/// ones ApplyChanges deletes.
	/// </summary>
	public MultiDictionary<int, SageTransactionMember> BuildTransactionMap(IEnumerable<Transaction> transactions)
	{
		MultiDictionary<int, SageTransactionMember> result = new MultiDictionary<int, SageTransactionMember>(true);
		foreach (Transaction transaction in transactions)
		{
			SageTransactionMember member = new SageTransactionMember();
			member.ProcessResultFlag = ProcessResult.Unmatched;
			member.SageTransaction = transaction;
			result.Add(transaction.TransactionNumber, member);
		}
		return result;
	}

	/// <summary>
	/// Incoming rows whose number has no stored entry are flagged ProcessResult.OB. For the rest, each stored
	/// entry with the same account code is flagged ProcessResult.Unchanged or ProcessResult.B from the GB comparison.
	/// </summary>
	public void MatchTransactions(IEnumerable<SageOdbcMember> odbcMembers, MultiDictionary<int, SageTransactionMember> map)
	{
		foreach (SageOdbcMember odbcMember in odbcMembers)
		{
			int transactionNumber = odbcMember.SageOdbcTransaction.TranNumber;
			// A MultiDictionary indexer returns an empty collection for an unknown key rather than
			// throwing, so the count test is the only miss check needed.
			ICollection<SageTransactionMember> collection = map[transactionNumber];
			if (collection.Count == 0)
			{
				odbcMember.ProcessResultFlag = ProcessResult.OB;
				continue;
			}
			List<SageTransactionMember> list = collection.Where((SageTransactionMember candidate) => candidate.SageTransaction.NominalCode == odbcMember.SageOdbcTransaction.NominalCode).ToList();
			for (int i = 0; i < list.Count(); i++)
			{
				bool unchanged = GB(odbcMember, list[i]);
				// Every matched entry, ProcessResult.Unchanged or ProcessResult.B, gets a link back to the incoming row.
				list[i].ProcessResultFlag = ((!unchanged) ? ProcessResult.B : ProcessResult.Unchanged);
				list[i].SageOdbcMemberSynchronizeTo = odbcMember;
				// With several candidates, the incoming row keeps the flag of the last one
				// compared. With no candidate sharing the code, its flag is left unchanged.
				odbcMember.ProcessResultFlag = list[i].ProcessResultFlag;
			}
		}
	}

	/// <summary>
	/// Must run after MatchTransactions: it reads the flags that matching set. Deletions and
	/// updates are only queued on the context; nothing is submitted here.
	/// </summary>
	public void ApplyChanges(IEnumerable<SageOdbcMember> odbcMembers, MultiDictionary<int, SageTransactionMember> map)
	{
		foreach (SageTransactionMember value in map.Values)
		{
			if (value.ProcessResultFlag == ProcessResult.Unmatched)
			{
				// Reflagging keeps a second pass from queueing the same delete twice.
				value.ProcessResultFlag = ProcessResult.Unchanged;
				DatabaseContext.Transactions.DeleteOnSubmit(value.SageTransaction);
			}
			if (value.ProcessResultFlag == ProcessResult.B)
			{
				// UpdateTransaction reads SageOdbcMemberSynchronizeTo, which matching sets on
				// ProcessResult.Unchanged and ProcessResult.B entries.
				UpdateTransaction(value);
			}
		}
		CreateTransactions(odbcMembers, BoTransactionUtils);
	}

	private void CreateTransactions(IEnumerable<SageOdbcMember> odbcMembers, TransactionUtils transactionUtils)
	{
		// Only incoming rows flagged ProcessResult.TB are created; the out value is discarded.
		IEnumerable<SageOdbcMember> enumerable = odbcMembers.Where((SageOdbcMember member) => member.ProcessResultFlag == ProcessResult.TB);
		foreach (SageOdbcMember item in enumerable)
		{
			transactionUtils.OW(item.SageOdbcTransaction, out var _);
		}
	}

	private void UpdateTransaction(SageTransactionMember member)
	{
		SageOdbcTransaction sageOdbcTransaction = member.SageOdbcMemberSynchronizeTo.SageOdbcTransaction;
		member.SageTransaction.Amount = sageOdbcTransaction.Amount;
		member.SageTransaction.Date = sageOdbcTransaction.Date;
		member.SageTransaction.Description = sageOdbcTransaction.Details;
	}
}
