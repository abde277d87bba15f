using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents a list of structured references that are unresolved.
	/// </summary>
	internal sealed class TPendingStructRefList : List<TPendingStructRef>
	{
		public TPendingStructRefList(){}
	}

	/// <summary>
	/// Represents a structured reference that has its parameters yet unresolved.
	/// </summary>
	internal sealed class TPendingStructRef
	{
		/// <summary>
		/// The token is referenced here, not created or owned by this entry.
		/// </summary>
		[Borrower]
		internal readonly TStructRefToken Token;
		internal readonly int Sheet;
		internal readonly int Row;
		internal readonly int Col;
		/// <summary>
		/// Args keeps the raw argument text so it can be resolved once the table is known.
		/// </summary>
		internal readonly string Args;

		/// <summary>
		/// Creates a new instance of TPendingStructRef.
		/// </summary>
		/// <param name="aToken">The token that holds this structured reference.</param>
		/// <param name="aSheet">The sheet to evaluate the structured reference.</param>
		/// <param name="aRow">The row to evaluate the structured reference.</param>
		/// <param name="aCol">The column where the formula is found.</param>
		/// <param name="aArgs">The argument text.</param>
		internal TPendingStructRef(TStructRefToken aToken, int aSheet, int aRow, int aCol, string aArgs)
		{
			Token = aToken;
			Sheet = aSheet;
			Row = aRow;
			Col = aCol;
			Args = aArgs;
		}
	}

	/// <summary>
	/// Keeps a table reference as plain text (table name and arguments) in place of a resolved
	/// area.
	/// </summary>
	internal sealed class TVirtualModeStructRefToken : TBaseParsedToken
	{
		private readonly string FTable;
		private readonly string FArgs;
		public TVirtualModeStructRefToken(string aTable, string aArgs) 
			: base(DynamicArrays.ptgStructRefVirtual)
			
		{
			FTable = aTable;
			FArgs = aArgs;
		}

		internal override Ptg GetId {get { return DynamicArrays.ptgStructRefVirtual;}}
		
		/// <summary>
		/// This token has no range to read, so evaluation always yields an error value.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return TFlxFormulaErrorValue.ErrUnknownException;
		}

		internal override Ptg GetIdEx { get { return DynamicArrays.ptgStructRefVirtualArgsX;}}
		internal override Ptg GetBaseId { get { return DynamicArrays.ptgStructRefVirtualFake;}}

		public string GetText()
		{
			// Rebuilds the reference as text. For example, table "T" with args "#All" gives
			// "T[#All]". An empty args string gives "T[]".
			return FTable + "[" + FArgs + "]";
		}

	}	
	
}
