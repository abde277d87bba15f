/*
 * Shared engine for database functions. It reads the criteria range, the field and the database
 * range from the token list, resolves the field to a column, and builds a criteria table. It then
 * feeds the value of each matching record in that column to the subclass's Aggregate. Criteria
 * rows are ORed together, and the criteria within one row are ANDed. Criteria columns whose header
 * matches a database header compare values in that column; other columns hold formula criteria
 * evaluated per record. A non-null Aggregate result stops the loop and becomes the result.
 */
using FlexCel.Core;
using System.Globalization;
using System;


namespace FlexCel.Core
{
	internal abstract class TDatabaseBaseToken: TBaseFunctionToken
	{
		#region Loop
		protected TDatabaseBaseToken(Ptg aId, TFunctionParams aFuncData): base(TFunctionCode.Calculation, aId, aFuncData)
		{
		}

		protected abstract object Aggregate(object o, TDbState State);

		internal object LoopRecords(TParsedTokenList FTokenList, TDbState State, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			//Database has headers, but criteria might be missing the headers or repeated when used in the following columns.
			//It can also have formulas instead of values, in that case, the cell is evaluated as relative to the next row. Headers are evaluated as is.
			object EvalCriteria = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
			if (EvalCriteria is TFlxFormulaErrorValue) return TFlxFormulaErrorValue.ErrValue;
			TAddress Criteria1 = null;
			TAddress Criteria2 = null;
			TFlxFormulaErrorValue err = TBaseParsedToken.GetRange(EvalCriteria, out Criteria1, out Criteria2, TFlxFormulaErrorValue.ErrValue);
			if (err == TFlxFormulaErrorValue.ErrValue) return err;
			// Both ranges must lie on one sheet of one workbook and span at least two rows, a
			// header plus one more; otherwise the result is #REF! or #N/A.
			if (Criteria1.Xls != Criteria2.Xls || Criteria1.Sheet != Criteria2.Sheet) return TFlxFormulaErrorValue.ErrRef;
			if (Criteria1.Row >= Criteria2.Row) return TFlxFormulaErrorValue.ErrNA;

			object EvalField = FTokenList.EvaluateToken(wi, TArrayAggregate.Instance, CalcState, CalcStack);
			if (EvalField is TFlxFormulaErrorValue) return EvalField;

			object EvalAddress = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
			if (EvalAddress is TFlxFormulaErrorValue) return TFlxFormulaErrorValue.ErrValue;
			TAddress Cell1 = null;
			TAddress Cell2 = null;
			err = TBaseParsedToken.GetRange(EvalAddress, out Cell1, out Cell2, TFlxFormulaErrorValue.ErrValue);
			if (err == TFlxFormulaErrorValue.ErrValue) return err;
			if (Cell1.Xls != Cell2.Xls || Cell1.Sheet != Cell2.Sheet) return TFlxFormulaErrorValue.ErrRef;
			if (Cell1.Row >= Cell2.Row) return TFlxFormulaErrorValue.ErrNA;

			int AggColumn;

			// Text is matched against the database header row, ignoring case. The index is 1-based
			// and stays -1 if no header matches, which the range check below turns into #VALUE!.
			string asc = EvalField as string;
			if (asc!=null)
			{

				AggColumn = -1;
				for (int i = Cell1.Col; i <= Cell2.Col; i++)
				{
					if (string.Equals(asc, Convert.ToString(Cell1.Xls.GetCellValueAndRecalc(Cell1.Sheet, Cell1.Row, i, false, CalcState, CalcStack), CultureInfo.CurrentCulture), StringComparison.OrdinalIgnoreCase))
					{
					AggColumn = i - Cell1.Col + 1;
						break;
					}
				}
			}
			else
			{
				double d;
				if (!TBaseParsedToken.ExtToDouble(EvalField, out d, wi.Dates1904))
					return TFlxFormulaErrorValue.ErrValue;

				// Numbers are floored, so a field of 2.7 selects the second column.
				AggColumn = (int)Math.Floor(d);
			}
		
			// The field must fall within the database width, for example 1..3 for A1:C10.
			if(AggColumn < 1 || AggColumn > Cell2.Col - Cell1.Col + 1) return TFlxFormulaErrorValue.ErrValue;

			TCaseInsensitiveHashtableStrInt HeaderCaptions = ParseHeaders(wi.Xls, Cell1, Cell2, CalcState, CalcStack);
			FillCriteria(wi.Xls, State, Criteria1, Criteria2, HeaderCaptions, CalcState, CalcStack, Cell1.Row);
			
			// Converts the 1-based field index to an absolute sheet column.
			return CalcValue(wi.Xls, State, Cell1, Cell2, Cell1.Col + AggColumn - 1, CalcState, CalcStack);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Maps each non-empty header text to its absolute sheet column.
		/// </summary>
		private static TCaseInsensitiveHashtableStrInt ParseHeaders(ExcelFile Xls, TAddress Cell1, TAddress Cell2, TCalcState CalcState, TCalcStack CalcStack)
		{
			TCaseInsensitiveHashtableStrInt HeaderCaptions = new TCaseInsensitiveHashtableStrInt();
			for (int i = Cell1.Col; i <= Cell2.Col; i++)
			{
				object o = TBaseParsedToken.ConvertToAllowedObject(Cell1.Xls.GetCellValueAndRecalc(Cell1.Sheet, Cell1.Row, i, false, CalcState, CalcStack), Xls.OptionsDates1904);
				if (o == null) continue;
				string s = Convert.ToString(o, CultureInfo.CurrentCulture);
				if (s == null || s.Length == 0) continue;
				if (HeaderCaptions.ContainsKey(s)) continue; //The first one gets precedence, not the last one.
				HeaderCaptions[s]=i;
			}
			return HeaderCaptions;
		}

		/// <summary>
		/// For each criteria column, returns the absolute database column whose header text equals
		/// the criteria header, or -1. An empty criteria header converts to an empty string, which
		/// ParseHeaders never stores, so it maps to -1.
		/// </summary>
		private static int[] ParseCriteriaHeaders(ExcelFile Xls, TAddress Cell1, TAddress Cell2, TCaseInsensitiveHashtableStrInt HeaderCaptions, TCalcState CalcState, TCalcStack CalcStack)
		{
			int[] CriteriaHeaders = new int[Cell2.Col - Cell1.Col + 1];
			for (int i = Cell1.Col; i <= Cell2.Col; i++)
			{
				object o = TBaseParsedToken.ConvertToAllowedObject(Cell1.Xls.GetCellValueAndRecalc(Cell1.Sheet, Cell1.Row, i, false, CalcState, CalcStack), Xls.OptionsDates1904);
				string s = Convert.ToString(o, CultureInfo.CurrentCulture);

                int f;
                if (HeaderCaptions.TryGetValue(s, out f))
				{
					CriteriaHeaders[i - Cell1.Col]=f;
                }
                else
                {
                    CriteriaHeaders[i - Cell1.Col]=-1;
                }
			}
			return CriteriaHeaders;
		}


		/// <summary>
		/// Builds one TCriteria array per criteria row below the header, each as wide as the
		/// criteria range. Entries are packed from index 0 through iCr, so the first null marks the
		/// end of a row.
		/// </summary>
		private static void FillCriteria(ExcelFile Xls, TDbState State, TAddress Cell1, TAddress Cell2, TCaseInsensitiveHashtableStrInt HeaderCaptions, TCalcState CalcState, TCalcStack CalcStack, int FirstDbRow)
		{
			int[] ColMap = ParseCriteriaHeaders(Xls, Cell1, Cell2, HeaderCaptions, CalcState, CalcStack);
			
			State.Criteria = new TCriteria[Cell2.Row - Cell1.Row][];

			int i = 0;
			for (int r = Cell1.Row + 1; r <= Cell2.Row; r++)
			{
				int iCr =0;
				State.Criteria[i] = new TCriteria[Cell2.Col - Cell1.Col + 1];
				for (int c = Cell1.Col; c <= Cell2.Col; c++)
				{
					int col = ColMap[c - Cell1.Col];
					if (col < 0)
					{
						// The cell is read without recalculating, so formula cells arrive as
						// TFormula and become per-record criteria rather than a single value.
						object o = Cell1.Xls.GetCellValueNoRecalc(Cell1.Sheet, r, c, false, CalcState, CalcStack);
						if (o == null) continue;

						TFormula f = o as TFormula;
						if (f != null)
						{
							// The formula is anchored at its own cell and evaluated relative to
							// the first data row, which is the row after FirstDbRow, the database
							// header row.
							State.Criteria[i][iCr] = new TFormulaCriteria(f.Data, Cell1.Xls, Cell1.Sheet, new TRowAndCols(r, 1, c, 1), FirstDbRow);
							iCr++;
						}
						else
						{
							bool BoolCriteria;
							// A constant that converts to false makes the whole row unmatchable:
							// TFalseCriteria takes slot 0, and the rest of the row is skipped.
							if (TBaseParsedToken.ExtToBool(o, out BoolCriteria) && !BoolCriteria)
							{
								State.Criteria[i][0] = new TFalseCriteria();
								break;
							}
						}
					}
					else
					{
						object ov = TBaseParsedToken.ConvertToAllowedObject(Cell1.Xls.GetCellValueAndRecalc(Cell1.Sheet, r, c, false, CalcState, CalcStack), Xls.OptionsDates1904);
						if (ov == null) continue;
						// The criterion keeps the absolute database column it tests.
						State.Criteria[i][iCr] = TValueCriteria.Create(ov, col, false);
						iCr++;
					}
				}
				i++;
			}
		}

		private static bool PassesOneRowCriteria(ExcelFile Xls, TCalcState CalcState, TCalcStack CalcStack, int DataSheet, int DataRow, TCriteria[] CritRow)
		{
			for (int i = 0; i < CritRow.Length; i++)
			{
				TCriteria cr = CritRow[i];
				// A null slot ends the packed list, so a criteria row with no entries matches
				// every record.
				if (cr == null) return true;
				if (!cr.Evaluate(Xls, CalcState, CalcStack, DataSheet, DataRow)) return false;
			}

			return true;
		}

		private static bool PassesCriteria(ExcelFile Xls, TCalcState CalcState, TCalcStack CalcStack, TDbState State, int DataSheet, int DataRow)
		{
			for (int i = 0; i < State.Criteria.Length; i++)
			{
				// Matching any one criteria row is enough.
				if (PassesOneRowCriteria(Xls, CalcState, CalcStack, DataSheet, DataRow, State.Criteria[i])) return true;
			}

			return false;
		}

		object CalcValue(ExcelFile Xls, TDbState State, TAddress Cell1, TAddress Cell2, int AggColumn, TCalcState CalcState, TCalcStack CalcStack)
		{
			for (int r = Cell1.Row + 1; r <= Cell2.Row; r++)
			{
				if (PassesCriteria(Cell1.Xls, CalcState, CalcStack, State, Cell1.Sheet, r))
				{
					// Only rows that pass the criteria are read; their value is recalculated and
					// converted before aggregation.
					object RecVal = TBaseParsedToken.ConvertToAllowedObject(Cell1.Xls.GetCellValueAndRecalc(Cell1.Sheet, r, AggColumn, false, CalcState, CalcStack), Xls.OptionsDates1904);
					object Ret = Aggregate(RecVal, State);
					if (Ret != null) return Ret;
				}
			}

			return null;
		}
		#endregion
	}
}
