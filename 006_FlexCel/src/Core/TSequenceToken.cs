/*
 * Builds a Rows x Cols array of numbers from a start value increased by a step, filled row by row.
 * Arguments are popped last-first (step, start, columns, rows), and omitted ones keep their
 * default of 1. Start and step may also be arrays supplying per-cell values.
 */
namespace FlexCel.Core
{
	#region 153 SEQUENCE
	internal class TSequenceToken : TBaseFunctionToken
	{
		internal TSequenceToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f,
			TCalcState CalcState, TCalcStack CalcStack)
		{
			double Step = 1;
			object[,] StepArr = null;
			if (FArgCount > 3)
			{
				object oStep = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oStep is TFlxFormulaErrorValue) return oStep;
				if (!(oStep is TMissingArg))
				{
					if (!TBaseParsedToken.IsArrayArgument(oStep, out StepArr))
					{
						if (!TBaseParsedToken.ExtToDouble(oStep, out Step, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
					}
				}
			}

			double Start = 1;
			object[,] StartArr = null;
			if (FArgCount > 2)
			{
				object oStart = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oStart is TFlxFormulaErrorValue) return oStart;
				if (!(oStart is TMissingArg))
				{
					if (!TBaseParsedToken.IsArrayArgument(oStart, out StartArr))
					{
						if (!TBaseParsedToken.ExtToDouble(oStart, out Start, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
					}
				}
			}

			// Column and row counts must be integers of at least 1, else ErrValue or the
			// conversion error.
			int Cols = 1;
			if (FArgCount > 1)
			{
				object oCols = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oCols is TFlxFormulaErrorValue) return oCols;
				if (!(oCols is TMissingArg))
				{
					TFlxFormulaErrorValue err;
					if (!TBaseParsedToken.GetInt(oCols, out Cols, out err)) return err;
					if (Cols < 1) return TFlxFormulaErrorValue.ErrValue;
				}
			}

			int Rows = 1;
			if (FArgCount > 0)
			{
				object oRows = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oRows is TFlxFormulaErrorValue) return oRows;
				if (!(oRows is TMissingArg))
				{
					TFlxFormulaErrorValue err;
					if (!TBaseParsedToken.GetInt(oRows, out Rows, out err)) return err;
					if (Rows < 1) return TFlxFormulaErrorValue.ErrValue;
				}
			}

			object[,] resArr = new object[Rows, Cols];
			// The running value carries across rows, so 2 rows, 3 columns, start 10 and step 5
			// give 10,15,20 then 25,30,35. A start array replaces the running value at each cell,
			// and a non-numeric start item gives ErrNA with no step added.
			double curr = Start;
			for (int r = 0; r < Rows; ++r)
			{
				for (int c = 0; c < Cols; ++c)
				{
					if (StartArr != null && !TBaseParsedToken.GetDouble(TBaseParsedToken.GetItem(StartArr, r, c), out curr, wi.Dates1904))
					{
						resArr[r, c] = TFlxFormulaErrorValue.ErrNA;
						continue;
					}
					resArr[r, c] = curr;
					// A step-array item that converts to a number becomes the step; otherwise the
					// current Step is added.
					if (StepArr != null && TBaseParsedToken.GetDouble(TBaseParsedToken.GetItem(StepArr, r, c), out Step, wi.Dates1904))
					{
						curr += Step;
					}
					else
					{
						curr += Step;
					}
				}
			}

			return resArr;
		}
	}
	#endregion
}
