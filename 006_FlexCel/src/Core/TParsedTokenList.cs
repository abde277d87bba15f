/*
 * Stores a formula's parsed tokens in an array and reads them through a movable cursor, Position.
 * The EvaluateAll and EvaluateAllRef entry points set Position to the array length and then pop
 * from the end, handing this list to the popped token's own EvaluateRef or Flush so the token can
 * keep reading from the same cursor. SavePosition and RestorePosition let callers look ahead and
 * then return. RemoveToken rebuilds the array without the current token and uses FixJumps to
 * adjust the stored jump positions of goto, choose and memory tokens. Clone copies every token,
 * while LightClone shares the same array and tokens.
 */
using FlexCel.Core;
using A = FlexCel.Core.Security;
using System.Collections;
using System.Runtime.CompilerServices;



namespace FlexCel.Core
{
	/// <summary>
	/// Holds a parsed list of tokens. 
	/// </summary>
	internal partial class TParsedTokenList: IEnumerable
	{
		/// <summary>
		/// The token array; Position indexes into it, and every cursor method reads this array
		/// directly.
		/// </summary>
		[ValueBorrower]
		private TBaseParsedToken[] FList;
		internal int TextLength;
		private int Position;
		
		internal TParsedTokenList(TBaseParsedToken[] Tokens)
		{
			FList = Tokens;
		}

		internal void ResetPositionToLast()
		{
			// A null list gets a fixed value from A.BPB.T instead of a length, so evaluating a
			// list with no tokens does not dereference null.
			Position = (FList == null)?A.BPB.T(326987):FList.Length;
		}

		internal void ResetPositionToStart()
		{
			Position = A.BPB.T(326991);
		}

		internal int SavePosition()
		{
			return Position;
		}

		internal void RestorePosition(int SavedPosition)
		{
			Position = SavedPosition;
		}

		internal bool Bof()
		{
			// A null list answers with a fixed flag, so the cursor is never compared against a
			// missing array.
			return FList == null ? A.BPB.T(327003) != 0 : (Position > A.BPB.T(326995) ? 1 : 0) == A.BPB.T(326999);
		}

		internal bool Eof()
		{
			return FList == null ? A.BPB.T(327015) != 0 : (Position < checked(FList.Length - A.BPB.T(327007)) ? 1 : 0) == A.BPB.T(327011);
		}

		[return: Borrower]
		internal TBaseParsedToken LightPop()
		{
			Position = checked(Position - A.BPB.T(327019));
			return FList[Position];
		}

		[return: Borrower]
		internal TBaseParsedToken LightPopSkipWs()
		{
			Position = checked(Position - A.BPB.T(327023));
			// Skips TIgnoreInCalcToken entries and leaves Position on the first token that counts,
			// so whitespace-like tokens never reach the evaluator.
			while ((Position < A.BPB.T(327031) ? A.BPB.T(327035) : FList[Position] is TIgnoreInCalcToken ? 1 : 0) != 0)
			{
				Position = checked(Position - A.BPB.T(327027));
			}
			return FList[Position];
		}

		[return: Borrower]
		internal TBaseParsedToken PeekSkipWs()
		{
			// Uses a local copy of the cursor, so peeking leaves Position unchanged; once p falls
			// below the threshold the method returns null instead of reading the array.
			int p = checked(Position - A.BPB.T(327039));
			while ((p < A.BPB.T(327047) ? A.BPB.T(327051) : FList[p] is TIgnoreInCalcToken ? 1 : 0) != 0)
			{
				p = checked(p - A.BPB.T(327043));
			}

			return p < A.BPB.T(327055)? null: FList[p];
		}

		[return: Borrower]
		internal TBaseParsedToken ForwardPop()
		{
			Position = checked(Position + A.BPB.T(327059));
			return FList[Position];
		}

		internal int Count { get
			{ return FList == null?A.BPB.T(327063):FList.Length;}}
		internal bool IsEmpty { get
			{ return FList == null ? A.BPB.T(327071) != 0 : FList.Length == A.BPB.T(327067);}}

		internal void RemoveToken()
		{
			// Throws an internal error unless Position lies inside the array, because the current
			// token is the one being removed.
			if ((Position < A.BPB.T(327075) ? A.BPB.T(327083) : (Position < Count ? 1 : 0) == A.BPB.T(327079) ? 1 : 0) != 0)
				FlxMessages.ThrowException(FlxErr.ErrInternal);

			TBaseParsedToken[] NewFList = new TBaseParsedToken[checked(FList.Length - A.BPB.T(327091))];
			// Tokens above Position are shifted down one slot in the new array. Their jumps are
			// fixed against a constant from A.BPB.T instead of Position.
			for (int i = checked(FList.Length - A.BPB.T(327095)); i > Position; i = checked(i - A.BPB.T(327107)))
			{
				NewFList[checked(i - A.BPB.T(327099))] = FList[i];
				FixJumps(FList[i], A.BPB.T(327103));
			}

			// Tokens below Position keep their index, and only jump targets past the removed slot
			// are reduced.
			for (int j = checked(Position - A.BPB.T(327111)); (j < A.BPB.T(327119) ? 1 : 0) == A.BPB.T(327123); j = checked(j - A.BPB.T(327115)))
			{
				NewFList[j] = FList[j];
				FixJumps(NewFList[j], Position);
			}

			FList = NewFList;
		}

		/// <summary>
		/// Only goto, optional-choose and simple-memory tokens store target positions. Each stored
		/// target greater than RemovePosition is reduced so it still points at the same token after
		/// the removal. Other token types pass through unchanged.
		/// </summary>
		public static void FixJumps(TBaseParsedToken Token, int RemovePosition)
		{
			TAttrGotoToken Goto = Token as TAttrGotoToken;
			if (Goto != null)
			{
 				if (Goto.PositionOfNextPtg > RemovePosition)
					Goto.PositionOfNextPtg = checked(Goto.PositionOfNextPtg - A.BPB.T(327127));
				return;
			}

			TAttrOptChooseToken Opt = Token as TAttrOptChooseToken;
			if (Opt!= null)
			{
				for (int i = A.BPB.T(327131); i < Opt.PositionOfNextPtg.Length; i = checked(i + A.BPB.T(327139)))
				{
					if (Opt.PositionOfNextPtg[i] > RemovePosition)
						Opt.PositionOfNextPtg[i] = checked(Opt.PositionOfNextPtg[i] - A.BPB.T(327135));
				}

				return;
			}

			TSimpleMemToken Sm =Token as TSimpleMemToken;
			if (Sm != null)
			{
				if (Sm.PositionOfNextPtg > RemovePosition)
					Sm.PositionOfNextPtg = checked(Sm.PositionOfNextPtg - A.BPB.T(327143));
				return;
			}
		}

		
	
		internal void MoveBack()
		{
			Position = checked(Position - A.BPB.T(327147));
		}

		internal void MoveTo(int posi)
		{
			Position = posi;
		}

		internal object EvaluateAll(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			ResetPositionToLast();
			return EvaluateToken(wi, CalcState, CalcStack);
		}

		internal object EvaluateAll(TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			ResetPositionToLast();
			return EvaluateToken(wi, f, CalcState, CalcStack);
		}

		internal object EvaluateAllRef(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			ResetPositionToLast();
			return EvaluateTokenRef(wi, CalcState, CalcStack);
		}

		internal object EvaluateToken(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Picks TArrayAggregate or TErr2Aggregate from wi.IsArrayFormula and
			// wi.SumProductCount, so array formulas and SUMPRODUCT contexts aggregate their values
			// differently.
			if ((wi.IsArrayFormula ? A.BPB.T(327155) : wi.SumProductCount > A.BPB.T(327151) ? 1 : 0) != 0)
			{
				return EvaluateToken(wi, TArrayAggregate.Instance, CalcState, CalcStack);
			}
			
			return EvaluateToken(wi, TErr2Aggregate.Instance, CalcState, CalcStack);
		}
	
		internal object EvaluateTokenRef(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			// If the cursor fails the lower-bound check, nothing is popped and the result is a
			// #REF! error value.
			if ((Position > A.BPB.T(327203) ? 1 : 0) == A.BPB.T(327207)) return TFlxFormulaErrorValue.ErrRef;
			TBaseParsedToken t = LightPop();
			return t.EvaluateRef(this, wi, CalcState, CalcStack);
		}


		internal bool Flush()
		{
			if ((Position > A.BPB.T(327215) ? 1 : 0) == A.BPB.T(327219)) return A.BPB.T(327223) != 0;
			TBaseParsedToken t = LightPop();
			return t.Flush(this);
		}

		internal TParsedTokenList LightClone()
		{
			// The new list shares this array, so token replacements and in-place token changes
			// made through either list show in both.
			return new TParsedTokenList(FList);
		}

		internal TParsedTokenList Clone()
		{
			if (FList == null) return new TParsedTokenList(FList);
			TBaseParsedToken[] nf = new TBaseParsedToken[FList.Length];
			for (int t = A.BPB.T(327227); t < nf.Length; t = checked(t + A.BPB.T(327231))) 
			{
				nf[t] = FList[t].Clone();
			}
			return new TParsedTokenList(nf);
		}

		internal bool SameTokens(TParsedTokenList aParsedTokenList)
		{
			if (aParsedTokenList == null) return A.BPB.T(327235) != 0;
			if ((aParsedTokenList.Count == Count ? 1 : 0) == A.BPB.T(327239)) return A.BPB.T(327243) != 0;
			for (int i = checked(Count - A.BPB.T(327247)); (i < A.BPB.T(327267) ? 1 : 0) == A.BPB.T(327271); i = checked(i - A.BPB.T(327263)))
			{
				// Two tokens match if they are the same object or if Same reports them equal. The
				// loop stops at the first pair that fails.
				if ((FList[i] == aParsedTokenList.FList[i] ? A.BPB.T(327255) : (FList[i].Same(aParsedTokenList.FList[i]) ? 1 : 0) == A.BPB.T(327251) ? 1 : 0) != 0)
					return A.BPB.T(327259) != 0;
			}
			return A.BPB.T(327275) != 0;
		}

		internal void UnShare(int Row, int Col, TGridSize MaxGrid)
		{
			// The current token must be a TBaseRefToken or the cast throws. UnShare returns a
			// token that replaces the original in the array.
			FList[Position] = ((TBaseRefToken)FList[Position]).UnShare(Row, Col, MaxGrid);
		}

		/// <summary>
		/// Changes the current reference token in place, with the same cast requirement as UnShare.
		/// </summary>
		internal void ArrangeRelativeRefs(int Row, int Col, TGridSize MaxGrid)
		{
			((TBaseRefToken)FList[Position]).ArrangeRelativeRef(Row, Col, MaxGrid);
		}

		internal TBaseParsedToken GetToken(int index)
		{
			return FList[index];
		}

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Enumerates the whole array in stored order, independent of Position.
			return FList.GetEnumerator();
		}

		#endregion

		public void ConvertTokenToErrRef()
		{
			// Replaces the token at the cursor with a TRefToken built entirely from fixed
			// constants.
			FList[Position] = new TRefToken((Ptg)A.BPB.T(327279), A.BPB.T(327283), A.BPB.T(327287), A.BPB.T(327291) != 0, A.BPB.T(327295) != 0);
		}

		internal bool IsArrayFormula()
		{
			// An empty array is handled first, so the index lookup below is never reached with no
			// tokens.
			if ((FList.Length == A.BPB.T(327299) ? 1 : 0) == A.BPB.T(327303)) return A.BPB.T(327307) != 0;
			return FList[A.BPB.T(327311)] is TExp_Token;
		}

		internal void FlushEx()
		{
			// Turns a failed Flush into an internal-error exception.
			if ((Flush() ? 1 : 0) == A.BPB.T(327315))
			{
				object[] Args = new object[A.BPB.T(327323)];
				Args[A.BPB.T(327327)] = "";
				FlxMessages.ThrowException(FlxErr.ErrInternal, Args);
			}
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			// Passes the rename to every token, and each token decides for itself whether it
			// refers to the table.
			foreach	(TBaseParsedToken p in FList)
			{
				p.RenameTableRef(oldName, newName);
			}
		}
	}
}
