using FlxConvert = FlexCel.Core.TFlxConvert;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents a LET function.
	/// </summary>
	internal class TLetToken: TBaseFunctionToken
	{

		internal TLetToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			//We need to parse the tokens twice as we need to evaluate the last one inside the context of all the other pars. For no we don't have a guarantee on
			//when the let token will be evaluated (just the fist time it is evaluated), so there is no place where we can disable this context.

			int[] ArgPos = new int[ArgumentCount];
			// Records where each argument starts and then skips it, so that any argument can be
			// evaluated later in any order.
			for (int i = 0; i < ArgPos.Length; i++)
			{
				ArgPos[i] = FTokenList.SavePosition();
				FTokenList.FlushEx();
			}
			int iEndLet = FTokenList.SavePosition();

			// Arguments come as name/value pairs followed by the body, so 5 arguments give 2
			// names: (5 - 1) / 2.
			TLambdaParameterDefinition[] defTokens = new TLambdaParameterDefinition[(ArgumentCount - 1) / 2];
			// The pushed frame must be popped in the finally block, or later formulas would see
			// these names.
			CalcState.LambdaParameters.Push(defTokens);
			try
			{
				int j = ArgPos.Length - 1;
				// Pairs are read backwards from the saved positions; j steps down by two each
				// round, first the name then its value.
				for (int i = defTokens.Length - 1; i >= 0; i--)
				{
					FTokenList.RestorePosition(ArgPos[j--]);
					string name = FTokenList.EvaluateToken(wi, CalcState, CalcStack) as string;
					if (string.IsNullOrEmpty(name)) return TFlxFormulaErrorValue.ErrVALUE; //-- Not sure what error to return here.

					FTokenList.RestorePosition(ArgPos[j--]);
					// The value is evaluated with TUdfAggregate so that ranges and arrays are kept
					// whole instead of being reduced to one value.
					object value = TBaseParsedToken.ConvertToAllowedParam(FTokenList.EvaluateToken(wi, TUdfAggregate.Instance, CalcState, CalcStack), false, wi.Dates1904);

					defTokens[i] = new TLambdaParameterDefinition(name, value);
				}

				// Index 0 holds the body, evaluated last, with all the names already defined.
				FTokenList.RestorePosition(ArgPos[0]);
				TWorkbookInfo newInfo = wi.ShallowClone();
				newInfo.IsArrayFormula = false; //The formula might be inside an array, but we are referencing a single cell. LET(x, 3, x) should be scalar.

				object aResult = FTokenList.EvaluateToken(newInfo, CalcState, CalcStack);

				// Moves past the whole LET so that the caller resumes after its arguments.
				FTokenList.RestorePosition(iEndLet);
				return aResult;
			}
			finally
			{
				CalcState.LambdaParameters.Pop();
			}
		}
	}
}
