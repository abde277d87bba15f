namespace FlexCel.Core
{
	internal sealed class TFormulaCriteria: TCriteria
	{
		readonly TParsedTokenList Formula;
		readonly TWorkbookInfo wi;
		/// <summary>
		/// Row0 is the first data row, the one a criteria formula is written against.
		/// </summary>
		readonly int Row0;

		internal TFormulaCriteria(TParsedTokenList FormulaData, ExcelFile aXls, int SheetIndex, TRowAndCols RowsAndCol, int DbRow) 
		{
			Formula = FormulaData;
			wi = new TWorkbookInfo(aXls, SheetIndex, RowsAndCol.Row, RowsAndCol.Col, RowsAndCol.RowCount, RowsAndCol.ColCount, 0, 0, false);
			Row0 = DbRow + 1;
		}
			
		internal override bool Evaluate(ExcelFile Xls, TCalcState CalcState, TCalcStack CalcStack, int Sheet, int Row)
		{
			// Moves relative references from the first data row to the row being tested. Ex: DbRow
			// 4, so Row0 is 5; testing row 8 gives RowOfs 3.
			wi.RowOfs = Row - Row0;
			object o = Formula.EvaluateAll(wi, CalcState, CalcStack);
			bool b;
			if (!TBaseParsedToken.ExtToBool(o, out b)) return false; //do not cache these erros as they can change somewhere else (for instance user copies and paste the formula).
			return b;
		}
	}
}
