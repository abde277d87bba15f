/*
 * Matches client nominal-ledger entities against Sage nominal-ledger rows using a Rhino ETL
 * process. Initialize sets up an inner join on nominal code with the entities as the left input
 * and the Sage rows as the right input, followed by a pass-through step. While the pipeline runs,
 * the join fills three lists: pairs that also agree on reference and id, unmatched ledger
 * entities, and unmatched Sage rows. PostProcessing reads these lists after the run, so it relies
 * on the pipeline having executed first. It then fills NewLedgers, NewRows and ChangedRows from
 * them.
 */
using Rhino.Etl.Core;
using Rhino.Etl.Core.Operations;
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using DataProviderSage.OdbcStage;
using System.Data;
using CuttingEdge.Conditions;

namespace DataPipe
{
	public class DataImport : EtlProcess
	{
		private IEnumerable<NominalLedger> _processed;
		private IEnumerable<NominalLedger> _nominal;
		private IEnumerable<NOMINAL_LEDGERRow> _nominalTransactions;
		/// <summary>
		/// The join is kept in a field so that PostProcessing can read the rows it collected during
		/// the run.
		/// </summary>
		private JoinNominlaTransactionToAccountCodes _joinOperation;
	    private readonly List<NominalLedger> _newLedgers = new List<NominalLedger>();
	    private readonly List<Row> _dw = new List<Row>();
	    private readonly List<Row> _stg = new List<Row>();

		private readonly CoreDataModel Entities;

		private readonly int _clientid;

		public DataImport(CoreDataModel entities, IEnumerable<NominalLedger> nominal, IEnumerable<NOMINAL_LEDGERRow> nominaltransactions, int clientid)
		{
			_nominal = nominal;
			_nominalTransactions = nominaltransactions;
			Entities = entities;
			_clientid = clientid;
		}

		public List<NominalLedger> NewLedgers
		{
			get { return _newLedgers; }
		}

		public List<Row> NewRows
		{
			get { return _dw; }
		}

		public IEnumerable<NominalLedger> Processed
		{
			get { return _processed; }
			set { _processed = value; }
		}

		public List<Row> ChangedRows
		{
			get { return _stg; }
		}

		protected override void Initialize()
		{
			_joinOperation = new JoinNominlaTransactionToAccountCodes();
			// The two sides use different key spellings: entity rows carry property names, while
			// Sage rows keep their space-separated column names.
			var join = _joinOperation.Left(new NominalTransactionOperation(this._nominal)).Right(new SageTransactionOperation(_nominalTransactions));
			Register(join);
			// now, we can start over with our pipeline once more, with the result of the join operation
			Register(new JoinTransactionDesc());
		}

		protected override void PostProcessing()
		{
			var codes = new List<string>();
			foreach (var row in _joinOperation.DwAccountCodes)
			{
				// The Conditions library throws here if the code is not a string, which stops
				// post-processing before any ledger is loaded.
				ValidatorExtensions.IsOfType<object>(Condition.Requires<object>(((QuackingDictionary)row)["NominalCode"]), typeof(string));
				codes.Add(Convert.ToString(((QuackingDictionary)row)["NominalCode"]));
			}

			if (codes.Any())
			{
				// Every ledger for this client is loaded and then filtered in memory against the
				// orphaned codes; this query is skipped when no entity went unmatched.
				var source = Entities.NominalLedgers.Where(nl => nl.ClientId == _clientid)
					.ToList();
				_newLedgers.AddRange(source.Where(x => codes.Contains(x.NominalCode)));
			}

			// NewRows gets the transactions whose code matched no ledger row, and ChangedRows gets the
			// merged rows.
			_dw.AddRange(_joinOperation.DwStagingRows);
			_stg.AddRange(_joinOperation.DwDataRows);
		}

		public class NominalTransactionOperation : AbstractOperation
		{
			private IEnumerable<NominalLedger> _nominal;

			public NominalTransactionOperation(IEnumerable<NominalLedger> nominal)
			{
				_nominal = nominal;
			}

			public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
			{
				foreach (var nominalLedger in _nominal)
				{
					// Row keys come from the entity's property names, and the join and IsMatch
					// look up "NominalCode", "Reference" and "NominalLedgerId" by those names.
					yield return Row.FromObject(nominalLedger);
				}
			}
		}

		public class SageTransactionOperation : AbstractOperation
		{
			private IEnumerable<NOMINAL_LEDGERRow> _nominalTransaction;

			public SageTransactionOperation(IEnumerable<NOMINAL_LEDGERRow> nominalTransaction)
			{
				_nominalTransaction = nominalTransaction;
			}

			public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
			{
				foreach (var sageRow in _nominalTransaction)
				{
					var result = new Row();
					// Only these three columns are carried, so nothing else from the Sage row
					// reaches the join.
					result["Nominal Code"] = sageRow["Nominal Code"];
					result["Transaction Ref"] = sageRow["Transaction Ref"];
					result["Id"] = sageRow["Id"];
					yield return result;
				}
			}
		}

		public class JoinNominlaTransactionToAccountCodes : JoinOperation
		{
			private readonly List<Row> _dwAccountCodes = new List<Row>();

			private readonly List<Row> _stagingRows = new List<Row>();

			private readonly List<Row> _dwDataRows = new List<Row>();

			public JoinNominlaTransactionToAccountCodes()
			{
			}

			public List<Row> DwAccountCodes
			{
				get { return _dwAccountCodes; }
			}

			public List<Row> DwStagingRows
			{
				get { return _stagingRows; }
			}

			public List<Row> DwDataRows
			{
				get { return _dwDataRows; }
			}

			protected override void SetupJoinConditions()
			{
				InnerJoin
					.Left(new[] {"NominalCode"})
					.Right(new[] {"Nominal Code"});
			}

			protected override Row MergeRows(Row leftRow, Row rightRow)
			{
				// A code match alone is not enough. For example, Reference "A1" with
				// NominalLedgerId 5 merges with Transaction Ref "A1" and Id 5, but a pair with Id
				// 6 does not.
				if (IsMatch(leftRow, rightRow))
				{
					Merge(leftRow, rightRow);
				}
				// The left row is passed downstream whether or not it merged, but only merged rows
				// are recorded in DwDataRows.
				return leftRow;
			}

			private void Merge(Row left, Row right)
			{
				left["NominalLedgerId"] = right["Id"];
				left["Reference"] = right["Transaction Ref"];
				_dwDataRows.Add(left);
			}

			private bool IsMatch(Row left, Row right)
			{
				return
					Convert.ToString(left["Reference"]) == Convert.ToString(right["Transaction Ref"]) &&
					Convert.ToInt32(left["NominalLedgerId"]) == Convert.ToInt32(right["Id"]);
			}

			/// <summary>
			/// Entities whose code has no Sage row are collected here; their codes decide which
			/// ledgers end up in NewLedgers.
			/// </summary>
			protected override void LeftOrphanRow(Row row)
			{
				_dwAccountCodes.Add(row);
			}

			protected override void RightOrphanRow(Row row)
			{
				_stagingRows.Add(row);
			}
		}
	}

	public class JoinTransactionDesc : AbstractOperation
	{
		/// <summary>
		/// Executes this operation
		/// </summary>
		public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
		{
			// Rows are returned unchanged.
			return rows;
		}
	}
}
