/*
 * Evaluates the spreadsheet logical functions (IFS, SWITCH, AND, OR, XOR, NOT, TRUE, FALSE,
 * IFERROR, IFNA) over a parsed formula token list. Most tokens read their arguments off FTokenList
 * in sequence and return a bool, an error value or an object[,] array. IFS and SWITCH work
 * differently: they record each argument's start with CalcArgumentsPositions and jump between
 * arguments with RestorePosition, so only the chosen result argument is evaluated. A saved
 * position is restored in a finally block afterwards. Array arguments are processed cell by cell,
 * and any error value stops evaluation and is returned as is.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Core
{
	#region IfsToken
	internal sealed class TIfsToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TIfsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}
		
		/// <summary>
		/// The value path; EvaluateRef below shares the same logic with DoRef set so the selected
		/// argument is evaluated as a reference.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return EvaluareRefOrValue(FTokenList, wi, f, CalcState, CalcStack, false);
		}

		/// <summary>
		/// Shared driver for value and reference evaluation. Arguments are visited from the highest
		/// ArgPos index downwards, so the first condition sits at ArgPos.Length - 2 and its result
		/// just below it. For example, with five positions, index 3 is condition 1, 2 its value, 1
		/// condition 2 and 0 its value.
		/// </summary>
		private object EvaluareRefOrValue(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, bool DoRef)
		{
			bool IfWithRef;

			int[] ArgPos = CalcArgumentsPositions(FTokenList, out IfWithRef);

			if (IfWithRef)
			{
				// When CalcArgumentsPositions sets IfWithRef, the function yields #VALUE! without
				// evaluating any argument.
				return TFlxFormulaErrorValue.ErrValue;
			}

			int LastCondPosition = ArgPos.Length - 2;

			// Every branch below moves the read position freely, so the finally block puts the
			// list back where the caller left it, even on an early return.
			int OldPosition = FTokenList.SavePosition();

			try
			{			
				FTokenList.RestorePosition(ArgPos[LastCondPosition]);

				// The first condition is evaluated here, once, to decide between the scalar and
				// array paths; both helpers reuse it through the ref parameter instead of
				// evaluating it again.
				object Cond0 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (Cond0 is TFlxFormulaErrorValue) return Cond0;
				// A blank condition counts as FALSE.
				if (Cond0 == null) Cond0 = false;

				object[,] Conds0;
				if (IsArrayArgument(Cond0, out Conds0))
				{
					return CalcArray(FTokenList, wi, f, CalcState, CalcStack, ArgPos, LastCondPosition, ref Cond0, ref Conds0, DoRef);
				}
				else
				{
					return CalcOne(FTokenList, wi, f, CalcState, CalcStack, ArgPos, LastCondPosition, ref Cond0, DoRef);
				}
			}
			finally
			{
				FTokenList.RestorePosition(OldPosition);
			}
		}

		/// <summary>
		/// Walks the condition/value pairs two indices at a time until one condition is TRUE. Only
		/// that pair's value argument is evaluated, so value arguments of FALSE or later pairs are
		/// never evaluated. Example: with Cond0Pos 3, i takes 3 then 1, and a TRUE at i = 1
		/// evaluates ArgPos[0].
		/// </summary>
		private static object CalcOne(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, int[] ArgPos, int Cond0Pos, ref object Cond, bool DoRef)
		{
			for (int i = Cond0Pos; i > 0;  i-=2)
			{
				FTokenList.RestorePosition(ArgPos[i]);
				
				if (i != Cond0Pos) //no need to calc the first condition
				{
					Cond = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
					if (Cond is TFlxFormulaErrorValue) return Cond;
					if (Cond == null) Cond = false;
				}
				
				object Comp = TIFToken.GetCondition(Cond);
				// GetCondition returns a non-bool (such as an error) when the condition cannot be
				// read as a boolean; that result becomes the function's result.
				if (!(Comp is bool)) return Comp;
				if (!((bool)Comp)) continue;

				FTokenList.RestorePosition(ArgPos[i-1]);
				object retVal = DoRef ? FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack) : FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
				FTokenList.RestorePosition(ArgPos[ArgPos.Length - 1]);
				return retVal;
			}

			// No condition was TRUE.
			return TFlxFormulaErrorValue.ErrNA;
		}

		/// <summary>
		/// Array form: each cell of the result takes the value of the first pair whose condition is
		/// TRUE at that cell. A value argument is evaluated at most once per pair, at the first
		/// matching cell, and is not evaluated at all if no pending cell matches. Cells that never
		/// match keep #N/A.
		/// </summary>
		private static object CalcArray(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, int[] ArgPos, int Cond0Pos, ref object Cond, ref object[,] Conds0, bool DoRef)
		{
			//figure out the function for the full array.
			object[,] retVal = new object[Conds0.GetLength(0), Conds0.GetLength(1)];
			// Done marks cells already settled; NDone counts those still open, so evaluation stops
			// as soon as every cell is settled, skipping the remaining pairs.
			bool[,] Done = new bool[Conds0.GetLength(0), Conds0.GetLength(1)];
			int NDone = Conds0.GetLength(0) * Conds0.GetLength(1);

			//Array start as #N/A!. If result is not found, it is kept as is.
			for (int r = 0; r < retVal.GetLength(0); r++)
			{
				for (int c = 0; c < retVal.GetLength(1); c++)
				{
					retVal[r, c] = TFlxFormulaErrorValue.ErrNA;
				}
			}

			//required items to be calculated.
			object[,] ConditionArray = Conds0;

			for (int i = Cond0Pos; i > 0;  i-=2)
			{
				FTokenList.RestorePosition(ArgPos[i]);
				
				if (i != Cond0Pos) //no need to calc the first condition
				{
					Cond = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
					if (Cond is TFlxFormulaErrorValue) return Cond;
					if (Cond == null) Cond = false;
					// Later conditions may be scalars; GetConds wraps them in an array so GetItem
					// can read them per cell.
					ConditionArray = GetConds(Cond);
				}
				// The list is parked on this pair's value argument so the lazy evaluation inside
				// the loop reads it.
				FTokenList.RestorePosition(ArgPos[i-1]);

                object ConditionedRes = null; //even if more than one item in an array matches the the condition we only calculate once.
                bool WaitingForCondition = true;

				for (int r = 0; r < retVal.GetLength(0); r++)
				{
					for (int c = 0; c < retVal.GetLength(1); c++)
					{
						if (Done[r, c]) continue;
						object Comp = TIFToken.GetCondition(GetItem(ConditionArray, r, c));
						// A cell whose condition is not a boolean is closed without a match,
						// keeping its #N/A start value.
						if (!(Comp is bool))
						{
							Done[r, c] = true;
							NDone --;
							if (NDone <= 0) return UnPack(retVal);
							continue;
						}
						if (!((bool)Comp)) continue;

						if (WaitingForCondition)
						{
							WaitingForCondition = false;
							if (DoRef)
							{
								ConditionedRes = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
							}
							else
							{
								ConditionedRes = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
							}
						}					

						object[,] ConditionedResArray = ConditionedRes as object[,];
						// An array result is indexed per cell; a scalar result fills every
						// matching cell. E.g. result {10,20} gives 20 to cell (0,1) if it matches.
						if (ConditionedResArray != null) retVal[r, c] = GetItem(ConditionedResArray, r, c); else retVal[r, c] = ConditionedRes;
						Done[r, c] = true;
						NDone --;
						if (NDone <= 0) return UnPack(retVal);
					}
				}
			}

			return UnPack(retVal);
		}

		/// <summary>
		/// cond as object[,] is null for a scalar, and FillArray then fills retVal from cond.
		/// </summary>
		private static object[,] GetConds(object cond)
		{
			object[,] retVal = cond as object[,];
			FillArray<object>(ref retVal, cond);
            return retVal;
		}

		#endregion

		/// <summary>
		/// Reference path: DoRef makes the chosen argument go through EvaluateTokenRef, and
		/// TErr2Aggregate.Instance is passed as the aggregate.
		/// </summary>
		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			return EvaluareRefOrValue(FTokenList, wi, TErr2Aggregate.Instance, CalcState, CalcStack, true);
		}
	}


	#endregion

	#region SwitchToken
	internal sealed class TSwitchToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TSwitchToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}
		
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return EvaluareRefOrValue(FTokenList, wi, f, CalcState, CalcStack, false);
		}

		/// <summary>
		/// Same driver as IFS, but the argument at ArgPos.Length - 2 is the expression being
		/// matched, and the match/result pairs start one index below it.
		/// </summary>
		private object EvaluareRefOrValue(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, bool DoRef)
		{
			bool DummyRef = false;

			int[] ArgPos = CalcArgumentsPositions(FTokenList, out DummyRef);

			if (DummyRef)
			{
				return TFlxFormulaErrorValue.ErrValue;
			}

			// Example: SWITCH(x, 1, "a", "b") with five positions puts x at 3, 1 at 2, "a" at 1
			// and the default "b" at 0.
			int LastCondPosition = ArgPos.Length - 2;

			int OldPosition = FTokenList.SavePosition();

			try
			{			
				FTokenList.RestorePosition(ArgPos[LastCondPosition]);

				object Cond0 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (Cond0 is TFlxFormulaErrorValue) return Cond0;
				// A blank expression is compared as FALSE.
				if (Cond0 == null) Cond0 = false;

				object[,] Conds0;
				if (IsArrayArgument(Cond0, out Conds0))
				{
					return CalcArray(FTokenList, wi, f, CalcState, CalcStack, ArgPos, LastCondPosition, ref Cond0, ref Conds0, DoRef);
				}
				else
				{
					return CalcOne(FTokenList, wi, f, CalcState, CalcStack, ArgPos, LastCondPosition, ref Cond0, DoRef);
				}
			}
			finally
			{
				FTokenList.RestorePosition(OldPosition);
			}
		}

		/// <summary>
		/// Compares each match value against Cond0 from index Cond0Pos - 1 downwards. Reaching
		/// index 0 means the remaining argument is the default, which is returned unevaluated
		/// against anything. If the pairs run out without reaching 0, the result is #N/A.
		/// </summary>
		private static object CalcOne(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, int[] ArgPos, int Cond0Pos, ref object Cond0, bool DoRef)
		{
			for (int i = Cond0Pos - 1; i >= 0;  i-=2)
			{
				FTokenList.RestorePosition(ArgPos[i]);
				object Cond = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (i == 0) return Cond; //If no match and no default, return value.

				if (Cond is TFlxFormulaErrorValue) return Cond;

				// Compare yields TRUE only when CompareValues reports equality; a comparison error
				// comes back as a non-bool and is returned.
				object Comp = TIFToken.GetCondition(Compare(Cond0, Cond));
				if (!(Comp is bool)) return Comp;
				if (!((bool)Comp)) continue;

				FTokenList.RestorePosition(ArgPos[i-1]);
				object retVal = DoRef ? FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack) : FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
				FTokenList.RestorePosition(ArgPos[ArgPos.Length - 1]);
				return retVal;
			}

			return TFlxFormulaErrorValue.ErrNA;
		}

		/// <summary>
		/// CompareValues signals success by leaving error as ErrNull, so any other value is
		/// returned as the result instead of the bool.
		/// </summary>
		private static object Compare(object cond0, object cond)
		{
			TFlxFormulaErrorValue error;
			int Comp = CompareValues(cond0, cond, out error);
			if (error != TFlxFormulaErrorValue.ErrNull) return error;
			return (Comp == 0);
		}


		/// <summary>
		/// Array form of SWITCH: Conds0 holds the expression per cell, and each pending cell takes
		/// the result of the first match value equal to its expression. Results are evaluated
		/// lazily and once per pair, and unmatched cells stay #N/A.
		/// </summary>
		private static object CalcArray(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, int[] ArgPos, int Cond0Pos, ref object Cond, ref object[,] Conds0, bool DoRef)
		{
			//figure out the function for the full array
			object[,] retVal = new object[Conds0.GetLength(0), Conds0.GetLength(1)];
			bool[,] Done = new bool[Conds0.GetLength(0), Conds0.GetLength(1)];
			int NDone = Conds0.GetLength(0) * Conds0.GetLength(1);

			//Array start as #N/A!. If result is not found, it is kept as is.
			for (int r = 0; r < retVal.GetLength(0); r++)
			{
				for (int c = 0; c < retVal.GetLength(1); c++)
				{
					retVal[r, c] = TFlxFormulaErrorValue.ErrNA;
				}
			}

			for (int i = Cond0Pos - 1; i >= 0;  i-=2)
			{
				FTokenList.RestorePosition(ArgPos[i]);

				object[,] Conds;
				if (i == 0) 
				{
					// At index 0 the list already sits on the default argument. Comparing Conds0
					// with itself lets pending cells match, so they take the default.
					Conds = Conds0; //first item doesn't need to be calculated
				}
				else
				{
					Cond = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
					if (Cond is TFlxFormulaErrorValue) return Cond;

					// For a match value, the list is moved to the paired result before the cell
					// loop so the lazy evaluation reads the result, not the match value.
					FTokenList.RestorePosition(ArgPos[i-1]);
					Conds = GetConds(Cond);
				}

                object ConditionedRes = null;//we know that the condition will only be evaluated once per array item.
                bool WaitingForCondition = true;

				for (int r = 0; r < retVal.GetLength(0); r++)
				{
					for (int c = 0; c < retVal.GetLength(1); c++)
					{
						if (Done[r, c]) continue;

						// Both sides are read per cell with GetItem, so a scalar match value is
						// compared against every expression cell.
						object Comp = TIFToken.GetCondition(Compare(
							GetItem(Conds0, r, c), GetItem(Conds, r, c)));
						if (!(Comp is bool))
						{
							Done[r, c] = true;
							NDone --;
							if (NDone <= 0) return UnPack(retVal);
							continue;
						}
						if (!((bool)Comp)) continue;

						if (WaitingForCondition)
						{
							WaitingForCondition = false;

							if (DoRef)
							{
								ConditionedRes = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
							}
							else
							{
								ConditionedRes = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
							}
						}					

						object[,] ConditionedResArray = ConditionedRes as object[,];
						if (ConditionedResArray != null) retVal[r, c] = GetItem(ConditionedResArray, r, c); else retVal[r, c] = ConditionedRes;
						Done[r, c] = true;
						NDone --;
						if (NDone <= 0) return UnPack(retVal);
					}
				}
			}

			return UnPack(retVal);
		}

		private static object[,] GetConds(object cond)
		{
			object[,] retVal = cond as object[,];
			FillArray<object>(ref retVal, cond);
            return retVal;
		}

		#endregion

		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			return EvaluareRefOrValue(FTokenList, wi, TErr2Aggregate.Instance, CalcState, CalcStack, true);
		}
	}
	#endregion

	#region And
	internal sealed class TAndToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TAndToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}
		
		/// <summary>
		/// Evaluates every argument with TAndAggregate and folds the values with AND. Array
		/// arguments contribute each element. Any error element is returned at once, and any
		/// element ExtToBool cannot convert gives #VALUE!. Example: AND(TRUE,{TRUE,FALSE}) is
		/// FALSE.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			bool retVal = true;

			for (int i = 0; i < FArgCount; i++)
			{
				object Item = FTokenList.EvaluateToken(wi, TAndAggregate.Instance, CalcState, CalcStack);
				if (Item is TFlxFormulaErrorValue) return Item;
				
				object[,] Items = Item as object[,];

				if (Items != null)
				{
					for (int r = 0; r < Items.GetLength(0); r++)
					{
						for (int c = 0; c < Items.GetLength(1); c++)
						{
							if (Items[r, c] is TFlxFormulaErrorValue) return Items[r, c];
							bool b;
							if (!ExtToBool(Items[r,c], out b)) return TFlxFormulaErrorValue.ErrValue;
							if (!b) retVal = false;
						}
					}
				}
				else
				{
					bool b;
					if (!ExtToBool(Item, out b)) return TFlxFormulaErrorValue.ErrValue;
					retVal &= b;
				}
			}

			return retVal;
		}
		#endregion
	}
	#endregion

	#region Or
	internal sealed class TOrToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TOrToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}
		
		/// <summary>
		/// Mirror of AND: starts FALSE and becomes TRUE once any scalar or array element converts
		/// to TRUE. Errors and unconvertible elements end evaluation the same way.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			bool retVal = false;

			for (int i = 0; i < FArgCount; i++)
			{
				object Item = FTokenList.EvaluateToken(wi, TOrAggregate.Instance, CalcState, CalcStack);
				if (Item is TFlxFormulaErrorValue) return Item;
				
				object[,] Items = Item as object[,];

				if (Items != null)
				{
					for (int r = 0; r < Items.GetLength(0); r++)
					{
						for (int c = 0; c < Items.GetLength(1); c++)
						{
							if (Items[r, c] is TFlxFormulaErrorValue) return Items[r, c];
							bool b;
							if (!ExtToBool(Items[r,c], out b)) return TFlxFormulaErrorValue.ErrValue;
							if (b) retVal = true;
						}
					}
				}
				else
				{
					bool b;
					if (!ExtToBool(Item, out b)) return TFlxFormulaErrorValue.ErrValue;
					retVal |= b;
				}
			}

			return retVal;
		}
		#endregion
	}
	#endregion

	#region Xor
	internal sealed class TXORToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TXORToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}
		
		/// <summary>
		/// Every scalar and array element is XORed into the result, so it is TRUE when an odd
		/// number of elements are TRUE. Example: XOR(TRUE,{TRUE,TRUE}) has three TRUEs and gives
		/// TRUE.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			bool retVal = false;

			for (int i = 0; i < FArgCount; i++)
			{
				object Item = FTokenList.EvaluateToken(wi, TXorAggregate.Instance, CalcState, CalcStack);
				if (Item is TFlxFormulaErrorValue) return Item;
				
				object[,] Items = Item as object[,];

				if (Items != null)
				{
					for (int r = 0; r < Items.GetLength(0); r++)
					{
						for (int c = 0; c < Items.GetLength(1); c++)
						{
							if (Items[r, c] is TFlxFormulaErrorValue) return Items[r, c];
							bool b;
							if (!ExtToBool(Items[r,c], out b)) return TFlxFormulaErrorValue.ErrValue;
							retVal ^= b;
						}
					}
				}
				else
				{
					bool b;
					if (!ExtToBool(Item, out b)) return TFlxFormulaErrorValue.ErrValue;
					retVal ^= b;
				}
			}

			return retVal;
		}
		#endregion
	}
	#endregion

	#region Not
	internal sealed class TNotToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TNotToken(Ptg aId, TFunctionParams aFuncData): base(1, aId, aFuncData)
		{
		}
				
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// NOT takes one argument; an error is passed straight through.
			object Item = FTokenList.EvaluateToken(wi, CalcState, CalcStack);

			if (Item is TFlxFormulaErrorValue) return Item;

			object[,] ItemArray; object[,] DefaultData;
			
            // Array argument: each element GetBoolItem can read as a boolean is negated in place
            // in ItemArray, and the other elements are left unchanged.
            if (IsArrayArgument(Item, out ItemArray, out DefaultData))
            {
                for (int r = 0; r < ItemArray.GetLength(0); r++)
                {
                    for (int c = 0; c < ItemArray.GetLength(1); c++)
                    {
                        if (!GetBoolItem(ref ItemArray, ref DefaultData, r, c, out bool it)) continue; //If not a bool, leave as is. Blank is not a number here.
                        ItemArray[r, c] = !it;
                    }
                }

                return UnPack(ItemArray);
            }

            // A scalar is negated when ExtToBool can convert it; anything else gives #VALUE!.
            if (ExtToBool(Item, out bool i)) return !i;

			return TFlxFormulaErrorValue.ErrValue;
		}
		#endregion
	}
	#endregion

	#region True
	internal sealed class TTrueToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TTrueToken(Ptg aId, TFunctionParams aFuncData): base(0, aId, aFuncData)
		{
		}
		
		/// <summary>
		/// Constant with no arguments.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return true;
		}
		#endregion
	}
	#endregion

	#region False
	internal sealed class TFalseToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TFalseToken(Ptg aId, TFunctionParams aFuncData): base(0, aId, aFuncData)
		{
		}
		
		/// <summary>
		/// Constant with no arguments.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return false;
		}
		#endregion
	}
	#endregion

	#region IfError
	internal sealed class TIfErrorToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TIfErrorToken(Ptg aId, TFunctionParams aFuncData): base(2, aId, aFuncData)
		{
		}

		/// <summary>
		/// Value, read first, is the fallback. ErrorValue, read second, is the tested expression
		/// and is returned unless it is an error. For an array result, each error cell is replaced
		/// in place by the matching fallback cell, or by the whole fallback when it is a scalar.
		/// Example: tested {1,#DIV/0!} with fallback 0 gives {1,0}.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object Value = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			int OldPosition = FTokenList.SavePosition();
			object ErrorValue = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			FTokenList.RestorePosition(OldPosition);
			bool b = FTokenList.Flush();

			object[,] ErrorValueArray = ErrorValue as object[,];
			object[,] ValueArray = Value as object[,];

			if (ErrorValueArray != null)
			{
				for (int r = 0; r < ErrorValueArray.GetLength(0); r++)
				{
					for (int c = 0; c < ErrorValueArray.GetLength(1); c++)
					{
						if (ErrorValueArray[r, c] is TFlxFormulaErrorValue)
						{
                            if (ValueArray != null) ErrorValueArray[r, c] = GetItem(ValueArray, r, c); else ErrorValueArray[r, c] = Value;
						}
					}
				}
			}

			// A scalar error is replaced by the fallback as a whole.
			if (ErrorValue is TFlxFormulaErrorValue) return Value;

			return ErrorValue;
		}

		#endregion
	}
	#endregion

	#region IfNa
	internal sealed class TIfNAToken: TBaseFunctionToken
	{
		#region Inherited methods

		internal TIfNAToken(Ptg aId, TFunctionParams aFuncData): base(2, aId, aFuncData)
		{
		}

		/// <summary>
		/// Same scheme as IFERROR, but only #N/A is replaced; other errors, scalar or per cell,
		/// pass through unchanged.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object Value = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			int OldPosition = FTokenList.SavePosition();
			object ErrorValue = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			FTokenList.RestorePosition(OldPosition);
            bool _ = FTokenList.Flush();

            object[,] ErrorValueArray = ErrorValue as object[,];
			object[,] ValueArray = Value as object[,];

			if (ErrorValueArray != null)
			{
				for (int r = 0; r < ErrorValueArray.GetLength(0); r++)
				{
					for (int c = 0; c < ErrorValueArray.GetLength(1); c++)
					{
						// The cast is only reached after the type test, so non-error cells are
						// skipped without an invalid cast.
						if (ErrorValueArray[r, c] is TFlxFormulaErrorValue && (TFlxFormulaErrorValue) ErrorValueArray[r, c] == TFlxFormulaErrorValue.ErrNA)
						{
                            if (ValueArray != null) ErrorValueArray[r, c] = GetItem(ValueArray, r, c); else ErrorValueArray[r, c] = Value;
						}
					}
				}
			}

			if (ErrorValue is TFlxFormulaErrorValue && (TFlxFormulaErrorValue) ErrorValue == TFlxFormulaErrorValue.ErrNA) return Value;

			return ErrorValue;
		}

		#endregion
	}
	#endregion

}
