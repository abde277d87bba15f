/*
 * Computes a variance over function arguments in two passes over the same tokens. The first pass
 * finds the count and the mean. The token position is then restored, and each argument is
 * evaluated again with a squared-difference aggregate around that mean. The sum of squared
 * differences is divided by the count minus P.
 */
namespace FlexCel.Core
{
	#region Variance Token
	/// <summary>
	/// These functions are instead of VAR(range).
	/// </summary>
	internal sealed class TVarToken: TRangeParsedToken
	{
		private readonly int P;

		internal TVarToken(int ArgCount, Ptg aId, TFunctionParams aFuncData, int aP, bool aCountAnything): base(ArgCount, aId, aFuncData, 0, aCountAnything, false)
		{
			P = aP;
		}

		 internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		 {
			 return CalcVar(FArgCount, FStartArg, IgnoreMissingArg, CountAnything, P, FTokenList, wi, CalcState, CalcStack);
		 }
		
		/// <summary>
		/// Calculates the variance of a set of values.
		/// </summary>
		/// <param name="P">0 if var, 1 if varp</param>
		internal static object CalcVar(int FArgCount, int FStartArg, bool IgnoreMissingArg, bool CountAnything, int P, TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
            TAverageAggregate avg = CountAnything ? TAverageAggregate.InstanceA : TAverageAggregate.Instance0;

			// Saved so the second pass can read the same arguments again after the averaging pass
			// has consumed them.
			int oldPos = FTokenList.SavePosition();
			object FAvg = TRangeParsedToken.EvaluateAvg2St(FArgCount, FStartArg, IgnoreMissingArg, CountAnything, FTokenList, wi, avg, CalcState, CalcStack, true, true);
			if (FAvg is TFlxFormulaErrorValue) return FAvg;

			TAverageValue av = FAvg as TAverageValue;
			if (av == null) return TFlxFormulaErrorValue.ErrNA;
			// Returns early when the divisor n - P would be zero, before the second pass runs.
			if (av.ValueCount - P == 0) return TFlxFormulaErrorValue.ErrDivideByZero;

			FTokenList.RestorePosition(oldPos);
			double at = av.Sum / av.ValueCount;

			TSquaredDiffAggregate f = new TSquaredDiffAggregate(at, CountAnything);
			
			double Sum = 0;
			long valueCount = 0;
			for (int i = FStartArg; i < FArgCount; i++)
			{
				// A range comes back as a TAverageValue that already holds its summed squared
				// differences, while a single value is squared here.
				object res = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
				if (res is TFlxFormulaErrorValue) return res;

				TAverageValue aVal = res as TAverageValue;
				if (aVal == null)
				{
					double d;
					// A single argument that cannot be read as a number makes the whole call
					// return the invalid value error.
					if (TBaseParsedToken.GetDouble(res, out d, wi.Dates1904))
					{
						Sum += (d - at) * (d - at);
						valueCount++;
					}
					else return TFlxFormulaErrorValue.ErrInvalidValueInFunction;
				}
				else
				{
					if (aVal.HasErr)return aVal.Err;
					Sum += aVal.Sum;
					valueCount = valueCount + aVal.ValueCount;
				}
			}

			// Example: values 2 and 4 give mean 3 and Sum 2, so P = 1 returns 2 and P = 0 returns
			// 1.
			if (valueCount - P <= 0) return TFlxFormulaErrorValue.ErrDivideByZero;
			return Sum / (valueCount - P);
		}
	}

	#endregion
}
