using System;

namespace FlexCel.Core
{
	#region TBaseAggregate
	[Alias("Object", "TFormulaValue")]
	internal abstract class TBaseAggregate
	{
		#region Abstract Methods
		/// <exception cref="FormulaNotImplementedException">The formula is not supported in FlexCel.</exception>
		internal abstract object Agg(TWorkbookInfo wi, string extFile, int Sheet1, int Sheet2, int Row1, int Col1, int Row2, int Col2, TCalcState CalcState, TCalcStack CalcStack); 
		internal abstract object AggValues(object val1, object val2, bool Dates1904);

		/// <summary>
		/// For functions that are required to use a single cell in array formulas (MIN, MAX AVERAGE, etc)
		/// the array version. (or, for single valued functions like COUNT)
		/// </summary>
		/// <param name="arr">Array values</param>
		/// <returns>Aggregated value.</returns>
		internal abstract object AggArray(object[,] arr);
		#endregion

		internal virtual void AggAverages(TAverageValue val1, double val2)
		{
		}

		#region Constructors
		protected TBaseAggregate()
		{
		}
		#endregion
		
		#region Helper Methods
		protected static void OrderRange(ref int Sheet1, ref int Sheet2, ref int Row1, ref int Col1, ref int Row2, ref int Col2)
		{
			TBaseParsedToken.OrderRange(ref Sheet1, ref Sheet2, ref Row1, ref Col1, ref Row2, ref Col2);
		}

		protected static object ConvertToAllowedObject(object o, bool Dates1904)
		{
			return TExcelTypes.ConvertToAllowedObject(o, Dates1904);
		}
		#endregion

        internal virtual bool PropagateOnEquality { get {return false;} }
	}
	#endregion

	#region TBaseErrAggregate
	/// <summary>
	/// This class is used by functions that return the first or last error, so we have to consider all cells.
	/// </summary>
	internal abstract class TBaseErrAggregate: TBaseAggregate
	{
		#region Constructors
		protected TBaseErrAggregate()
		{
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// A single cell returns its own value. A single row or column gives the cell in line with
		/// the formula's column or row when that cell lies outside the range; any other case gives
		/// #N/A.
		/// </summary>
		internal override object Agg(TWorkbookInfo wi, string extFile, int Sheet1, int Sheet2, int Row1, int Col1, int Row2, int Col2, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (!TBaseParsedToken.CheckCell(Sheet1, Row1, Col1)) return TFlxFormulaErrorValue.ErrValue;
			if (!TBaseParsedToken.CheckCell(Sheet2, Row2, Col2)) return TFlxFormulaErrorValue.ErrValue;

			if (Sheet1 == Sheet2)
			{
				if (Row1 == Row2)
				{
					if (Col1 == Col2) return wi.Xls.GetCellValueAndRecalc(Sheet1, Row1, Col1, extFile, CalcState, CalcStack);
					// wi.Col and wi.Row appear to be zero-based, so 1 is added to get the
					// one-based cell number; ColOfs and RowOfs shift it.
					int SubtotalCol = wi.Col + 1 + wi.ColOfs;
					if ((SubtotalCol < Col1) || (SubtotalCol > Col2)) //If we are in subtotal and ranges are larger than single rows or cells, this call comes from subtotal.
						return wi.Xls.GetCellValueAndRecalc(Sheet1, Row1, SubtotalCol, extFile, CalcState, CalcStack); //Take the value we are at.
				}

				if (Col1 == Col2)
				{
					int SubtotalRow = wi.Row + 1 + wi.RowOfs;
					if ((SubtotalRow < Row1) || (SubtotalRow > Row2))
						return wi.Xls.GetCellValueAndRecalc(Sheet1, SubtotalRow, Col1, extFile, CalcState, CalcStack);
				}
			}

			return TFlxFormulaErrorValue.ErrNA;
		}

		/// <summary>
		/// Values cannot be combined pairwise for these functions, so they always return #N/A.
		/// </summary>
		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			return TFlxFormulaErrorValue.ErrNA;
		}
		#endregion
	}
	#endregion

	#region TErr2Aggregate
	/// <summary>
	/// This class is used by the COUNTBLANK function that counts the number of blanks including those returning "";
	/// </summary>
	internal class TErr2Aggregate: TBaseErrAggregate
	{
		#region Constructors
		public TErr2Aggregate()
		{}

		internal static readonly TErr2Aggregate Instance = new TErr2Aggregate();
		#endregion

		/// <summary>
		/// The array is returned unchanged so that the caller handles each cell itself.
		/// </summary>
		internal override object AggArray(object[,] arr)
		{
			return arr;
		}
	}
	#endregion
}
