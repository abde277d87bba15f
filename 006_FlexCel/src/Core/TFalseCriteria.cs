namespace FlexCel.Core
{
	//Special case used for false formulas as constant criteria. Ex: =B2>0. We replace these with false so O(n^) is avoided.
	internal class TFalseCriteria: TCriteria
	{

		public TFalseCriteria()
		{
		}
			
		/// <summary>
		/// Called with the whole criteria row in mind: PassesOneRowCriteria puts this in slot 0, so
		/// the row fails before any other check runs.
		/// </summary>
		internal override bool Evaluate(ExcelFile Xls, TCalcState CalcState, TCalcStack CalcStack, int Sheet, int Row)
		{
			return false; 
		}


	}
}
