/*
 * Computes database variance in two passes over the matching records: the first pass sums numeric
 * values to get the mean, and the second sums squared deviations from that mean.
 */
using FlexCel.Core;

namespace FlexCel.Core
{
	internal class TDVarStDevToken: TDatabaseBaseToken
	{

		private readonly int P;

		protected TDVarStDevToken(Ptg aId, TFunctionParams aFuncData, int aP): base(aId, aFuncData)
		{
			P = aP;
		}

		protected override object Aggregate(object o, TDbState State)
		{
			// Returning an error ends the record loop, and that error becomes the result.
			if (o is TFlxFormulaErrorValue) return o;

			TDbStDevState s = State as TDbStDevState;

			if (o is double)
			{
				if (s.CalculatingAverage)
				{
					s.Count++;
					s.Sum += (double)o;
				}
				else
				{
					double d = (double)o - s.Avg;
					s.AvgSum += d * d;
				}
			}

			return null;
		}

		
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TDbStDevState State = new TDbStDevState();

			int i = FTokenList.SavePosition();
			object o = LoopRecords(FTokenList, State, wi, CalcState, CalcStack);

			if (o != null) return o;
			// This check also guards the final divisor: with P = 1, a single record gives #DIV/0!.
			if (State.Count - P <= 0) return TFlxFormulaErrorValue.ErrDiv0;
			State.Avg = State.Sum / State.Count;
			State.AvgSum = 0;
			State.CalculatingAverage = false;

			// LoopRecords consumes the arguments, so the position is rewound to read them again
			// for the second pass.
			FTokenList.RestorePosition(i);
			
			o = LoopRecords(FTokenList, State, wi, CalcState, CalcStack);
			if (o != null) return o;

			// For values 2, 4 and 6 with P = 1: the mean is 4, AvgSum is 8, and the result is 8 /
			// 2 = 4.
			return State.AvgSum / (State.Count - P);
		}

	}
}
