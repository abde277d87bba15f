namespace FlexCel.Core
{
	internal class TWorkbookInfo
	{
		#region Variables
		//Global
		[Borrower] internal ExcelFile Xls;
		internal int SheetIndexBase1;
		internal int Row;
		internal int Col;
		internal int RowCount;
		internal int ColCount;
		internal int RowOfs; //If eval fails, row and col will be overwritten, so we use an copy.
		internal int ColOfs; //If eval fails, row and ocl will be overwritten, so we use an copy.
		internal int SumProductCount;
		internal bool IsArrayFormula;
		internal bool EvaluatingReportExpression;
		[Borrower] internal TDebugStack DebugStack;
		internal int FullDataSetIndex;

		internal bool Dates1904; //this value is specified in calc state, but this way I can cache it.
		#endregion


		/// <summary>
		/// Member-wise copy, so Xls and DebugStack are shared with the original.
		/// </summary>
		internal TWorkbookInfo ShallowClone()
		{
			return (TWorkbookInfo)MemberwiseClone();
		}
		
		internal void AddUnsupported(TUnsupportedFormulaErrorType ErrorType, string FuncName)
		{
			if (Xls != null) Xls.AddUnsupported(ErrorType, FuncName);

		}

		internal void SetXls(ExcelFile aXls)
		{
			Xls = aXls;
			// Dates1904 is cached only here. Assigning Xls directly leaves it stale. aXls must not
			// be null, unlike in AddUnsupported.
			Dates1904 = aXls.OptionsDates1904;
		}
	}
}
