using System;
using System.Collections.Generic;


using FlxConvert = FlexCel.Core.TFlxConvert;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents a LAMBDA function.
	/// </summary>
	internal class TLambdaToken: TBaseFunctionToken
	{

		internal TLambdaToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Evaluating a LAMBDA token produces a callable value rather than running the body: it
			// records where the body starts and captures the parameters visible at this point.
			int iStart = FTokenList.SavePosition();
			FTokenList.RestorePosition(iStart);
			// Flush skips the arguments; when it returns true the token list could not be consumed
			// and the result is a #VALUE! error instead of a function value.
			return FTokenList.Flush() ?
				(object)TFlxFormulaErrorValue.ErrVALUE: //What should we return here? 
				new TLambdaFunction(FTokenList, iStart, CalcState.LambdaParameters);
		}

		internal TFlxFormulaErrorValue FillParameterNames(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			int iStart = FTokenList.SavePosition();
			try
			{
				if (CalcState.LambdaParameters.Count == 0)
				{
					//The parser will ensure that a LAMBDA function has at least 1 parameter,
					//so we know we are going to have at least one row.
					return TFlxFormulaErrorValue.ErrVALUE;
				}
				// More supplied arguments than declared parameters (ArgumentCount includes the
				// body, hence the minus one) is a #VALUE! error.
				if (CalcState.LambdaParameters.ActiveRowCount() > ArgumentCount - 1)
				{
					return TFlxFormulaErrorValue.ErrVALUE;
				}

				FTokenList.FlushEx();
				TLambdaParamDefinitionToken[] defTokens = new TLambdaParamDefinitionToken[ArgumentCount - 1];
				int optionalPars = 0;
				// Parameter definitions are popped from the end, so the loop fills the array
				// backwards to keep declaration order.
				for (int i = ArgumentCount - 2; i >= 0; i--)
				{
					if (!(FTokenList.LightPopSkipWs() is TLambdaParamDefinitionToken tpd)) return TFlxFormulaErrorValue.ErrVALUE;

					defTokens[i] = tpd;
					if (tpd.IsOptional) optionalPars++;
				}

				// Optional parameters may go unsupplied, so they count towards the minimum; with 3
				// declared, 1 optional and 2 supplied, 2 + 1 >= 3 passes.
				if (CalcState.LambdaParameters.ActiveRowCount() + optionalPars < ArgumentCount - 1) return TFlxFormulaErrorValue.ErrVALUE; //Not enough matching arguments.

				for (int i = 0; i < defTokens.Length; i++)
				{
					CalcState.LambdaParameters.UpdateActiveRowParamName(i, defTokens[i].ParamName, defTokens[i].IsOptional);
				}

			}
			finally
			{
				// The position is always restored, even on an early error return, so the caller
				// can evaluate the body from the same place.
				FTokenList.RestorePosition(iStart);
			}

			// ErrNA is used here as the success signal, not as a result; EvaluateLambda only
			// continues when it gets ErrNA back.
			return TFlxFormulaErrorValue.ErrNA;
		}

		internal object EvaluateLambda(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TFlxFormulaErrorValue err = FillParameterNames(FTokenList, wi, f, CalcState, CalcStack);
			if (err != TFlxFormulaErrorValue.ErrNA) return err;

			TWorkbookInfo newInfo = wi.ShallowClone();
			newInfo.IsArrayFormula = false; //The equation might be inside an array, but here we are referencing a single cell: LAMBDA(x, x*2)(3) should be scalar.

			object aResult = FTokenList.EvaluateToken(newInfo, CalcState, CalcStack);
			return aResult;
		}

		/// <summary>
		/// Creates a new array of tokens that is a copy of the original tokens, but capturing the variables visible on the parameterlist.
		/// </summary>
		public TBaseParsedToken[] CaptureParams(TParsedTokenList Tokens, TLambdaParameterStack Parameters)
		{
			HashSet<string> parameterNames =  new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			int iEndLambdaHeader = Tokens.SavePosition();
			Tokens.FlushEx();
			// Pops only the parameter definitions; what remains between here and the saved header
			// position is the body that gets copied.
			for (int i = ArgumentCount - 2; i >= 0; i--)
			{
				if (!(Tokens.LightPopSkipWs() is TLambdaParamDefinitionToken tpd)) return ArrayHelper.Empty<TBaseParsedToken>();

				bool _ = parameterNames.Add(tpd.ParamName); //Constructing a LAMDA(a,a,a) function is an error.
			}
			int iRealEnd = Tokens.SavePosition();
			Tokens.RestorePosition(iEndLambdaHeader);
			// The copy covers the tokens from iRealEnd through iEndLambdaHeader inclusive, hence
			// the plus one.
			var result = new TBaseParsedToken[iEndLambdaHeader - iRealEnd + 1];
			for (int i = iRealEnd; i < iEndLambdaHeader + 1; i++)
			{
				var tok = Tokens.GetToken(i);
				if (tok is TLambdaParamReferenceToken pr)
				{
					// Parameter references are bound to the current parameter stack unless they
					// name one of this LAMBDA's own parameters.
					result[i - iRealEnd] = pr.Capture(parameterNames, Parameters);
				}
				else
				{
					result[i - iRealEnd] = tok.Clone();
				}
			}

			return result;
		}
	}
}
