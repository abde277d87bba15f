/*
 * Holds the token classes for spreadsheet aggregate functions, each built on TRangeParsedToken.
 * Most of them pass a singleton aggregate to the base Evaluate and override EvalOne to fold one
 * number into a running result: adding it, adding its square, multiplying, or keeping the smaller
 * or larger value. The count tokens instead call the base EvaluateAvg with a count aggregate and a
 * fixed flag. THarMeanToken runs its own loop, EvaluateAvg3, which adds up a constant divided by
 * each value in a TAverageValue, then derives the result from that sum and the count. Each
 * constructor passes three extra fixed arguments to the base.
 */
namespace FlexCel.Core
{
#region HarMean
	sealed class THarMeanToken: TRangeParsedToken
	{
        internal THarMeanToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData, A.BPB.T(334139), A.BPB.T(334143) != 0, A.BPB.T(334147) != 0)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object res = EvaluateAvg3(FTokenList, wi, THarMeanAggregate.Instance, CalcState, CalcStack);
			if (res is TFlxFormulaErrorValue) return res;

			TAverageValue resultV = res as TAverageValue;
			if (resultV == null) return (TFlxFormulaErrorValue)A.BPB.T(334031);
			if (resultV.ValueCount==A.BPB.T(334035)) return (TFlxFormulaErrorValue)A.BPB.T(334039);

            double fr = resultV.Sum / resultV.ValueCount;
            if (fr == A.BPB.ZB(334043))
                return (TFlxFormulaErrorValue)A.BPB.T(334051);

            return A.BPB.ZB(334055) / fr;
		}

		/// <summary>
		/// Evaluates arguments FStartArg up to FArgCount, one per loop pass; each EvaluateToken
		/// call consumes the next argument in the token list. An error in any argument ends the
		/// loop at once. Any TAverageValue, whether produced by the aggregate from an array, is
		/// merged as a whole. Scalars are converted and, when they end up as doubles, each adds one
		/// term and one to the count.
		/// </summary>
		internal object EvaluateAvg3(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			long ValueCount = A.BPB.T(334063);
			double Sum = A.BPB.ZB(334067);
			for (int i = FStartArg; i < FArgCount; i = checked(i + A.BPB.T(334135)))
			{
				object v = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
                if (v is TFlxFormulaErrorValue) return v;
				object[,] values = v as object[,];
				// Arrays from ranges or literals go through f.AggArray, so the aggregate alone
				// decides how their elements are filtered and summed. The scalar rules below never
				// see them.
				if (values != null) v = f.AggArray(values);

				TAverageValue av = v as TAverageValue;
                if (av != null)
				{
					Sum+= av.Sum;
					// The count is a long kept in checked arithmetic, so an overflow throws
					// instead of wrapping.
					ValueCount = checked(ValueCount + av.ValueCount);
				}
				else
				{
					v = ConvertToAllowedObject(v, wi.Dates1904);
					if (CountAnything)
					{
						// With CountAnything set, a bool becomes one of two fixed numbers, and
						// some non-double values, null included, become another fixed number. They
						// then take part in the sum like any other number.
						if (v is bool)
							if ((bool)v) v = A.BPB.ZB(334075); else v = A.BPB.ZB(334083);
						else if (v == null ? A.BPB.T(334095) != 0 : (v is double ? 1 : 0) == A.BPB.T(334091)) v = A.BPB.ZB(334099);
					}
					if (v is string)
					{
						double dres;
						if (ExtToDouble(v, out dres, wi.Dates1904)) v = dres;
					}

					if (v is double)
					{
						if ((!((double)v <= A.BPB.ZB(334107))) == (A.BPB.T(334115) != 0))
                            return (TFlxFormulaErrorValue)A.BPB.T(334119);
                        
                        Sum+= A.BPB.ZB(334123) / (double) v;
						ValueCount = checked(ValueCount + A.BPB.T(334131));
					}

				}
			}

            return new TAverageValue(Sum, ValueCount);

		}
	}
	#endregion

	#region Sum
	class TSumToken: TRangeParsedToken
	{
		internal TSumToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334151), A.BPB.T(334155) != 0, A.BPB.T(334159) != 0)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return base.Evaluate (FTokenList, wi, TSumAggregate.Instance, CalcState, CalcStack);
		}

		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			ResultValue += d;
		}


	}
	#endregion

	#region SumSq
	class TSumSqToken: TRangeParsedToken
	{
		internal TSumSqToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334163), A.BPB.T(334167) != 0, A.BPB.T(334171) != 0)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return base.Evaluate (FTokenList, wi, TSumSqAggregate.Instance, CalcState, CalcStack);
		}

		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			ResultValue += d * d;
		}

	}
	#endregion


	#region Product
	class TProductToken: TRangeParsedToken
	{
		internal TProductToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334179), A.BPB.T(334183) != 0, A.BPB.T(334187) != 0)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return base.Evaluate (FTokenList, wi, TProductAggregate.Instance, CalcState, CalcStack);
		}

		/// <summary>
		/// One value of First multiplies into the running product. The other overwrites ResultValue
		/// with d, which seeds the product from the first number so that the initial ResultValue
		/// does not matter.
		/// </summary>
		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			if (First == (A.BPB.T(334175) != 0)) ResultValue = ResultValue * d;
				else ResultValue = d;
		}

	}
	#endregion

	#region Count
	class TCountToken: TRangeParsedToken
	{
		internal TCountToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334195), A.BPB.T(334199) != 0, A.BPB.T(334203) != 0)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Counting is delegated to EvaluateAvg. TCountToken, TCountAToken and TCountBlankToken
			// differ only in the aggregate instance and the fixed flag they pass.
			return EvaluateAvg (FTokenList, wi, TCountAggregate.Instance,CalcState, CalcStack, A.BPB.T(334191) != 0);
		}
	}
	#endregion

	#region CountA
	class TCountAToken: TRangeParsedToken
	{
		internal TCountAToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334211), A.BPB.T(334215) != 0, A.BPB.T(334219) != 0)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return EvaluateAvg (FTokenList, wi, TCountAAggregate.InstanceAll, CalcState, CalcStack, A.BPB.T(334207) != 0);
		}
	}

	#endregion

	#region CountBlank
	class TCountBlankToken: TRangeParsedToken
	{
		internal TCountBlankToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334227), A.BPB.T(334231) != 0, A.BPB.T(334235) != 0)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return EvaluateAvg (FTokenList, wi, TCountAAggregate.InstanceBlank, CalcState, CalcStack, A.BPB.T(334223) != 0);
		}

	}
	#endregion

	#region Min
	sealed class TMinToken: TRangeParsedToken
	{
		internal TMinToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334243), A.BPB.T(334247) != 0, A.BPB.T(334251) != 0)
		{
		}

		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			// On the first value, a fixed boolean decides whether d is taken. After that, d
			// replaces ResultValue only when it is smaller: with a running value of 5, d = 3 gives
			// 3 and d = 7 leaves 5.
			if (First ? A.BPB.T(334239) != 0 : d < ResultValue) ResultValue = d;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
            // TMinToken and TMinAToken have identical EvalOne bodies. What separates them is the
            // aggregate instance (Instance0 versus InstanceA), which decides how array contents
            // are treated.
            return base.Evaluate(FTokenList, wi, TMinAggregate.Instance0, CalcState, CalcStack);
		}

	}
	#endregion

	#region MinA
	sealed class TMinAToken: TRangeParsedToken
	{
		internal TMinAToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334259), A.BPB.T(334263) != 0, A.BPB.T(334267) != 0)
		{
		}

		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			if (First ? A.BPB.T(334255) != 0 : d < ResultValue) ResultValue = d;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
            return base.Evaluate(FTokenList, wi, TMinAggregate.InstanceA, CalcState, CalcStack);
		}

	}
	#endregion



	#region Max
	sealed class TMaxToken: TRangeParsedToken
	{
		internal TMaxToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData,
			A.BPB.T(334275), A.BPB.T(334279) != 0, A.BPB.T(334283) != 0)
		{
		}

		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			if (First ? A.BPB.T(334271) != 0 : d > ResultValue) ResultValue = d;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
            // As with Min, TMaxToken and TMaxAToken differ only in the TMaxAggregate instance
            // passed here.
            return base.Evaluate(FTokenList, wi, TMaxAggregate.Instance0, CalcState, CalcStack);
		}
	}
	#endregion

	#region MaxA
	sealed class TMaxAToken: TRangeParsedToken
	{
		internal TMaxAToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):base(ArgCount, aId, aFuncData,
			A.BPB.T(334291), A.BPB.T(334295) != 0, A.BPB.T(334299) != 0)
		{
		}

		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			if (First ? A.BPB.T(334287) != 0 : d > ResultValue) ResultValue = d;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
            return base.Evaluate(FTokenList, wi, TMaxAggregate.InstanceA, CalcState, CalcStack);
		}

	}
	#endregion



}
