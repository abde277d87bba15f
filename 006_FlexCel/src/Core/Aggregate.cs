/*
 * Collects cell values from ranges and merges partial results for the spreadsheet aggregate
 * functions. Each class derives from TBaseAggregate and may override four methods: Agg reads a
 * range, AggValues merges two partial results, AggArray reduces an array, and AggAverages adds one
 * number into a running TAverageValue. Across the classes, an error value returns before any
 * arithmetic, with val1 checked first, and null means "no value yet" so the other side is kept.
 * Averages, counts and means carry their partial results as TAverageValue objects with a Sum and a
 * ValueCount. The shared static instances hold only flags passed to their constructors.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
	/// <summary>
	/// Turns a range reference into a two-dimensional object array of cell values, and joins arrays
	/// or scalars into one array when values are merged; AggArray passes arrays through unchanged.
	/// </summary>
	[Alias("Object", "TFormulaValue")]
	internal class TArrayAggregate: TBaseAggregate
	{
		/// <summary>
		/// Instance keeps cells in hidden rows and columns; InstanceFilterEmpty drops them,
		/// treating zero row height or zero column width as hidden.
		/// </summary>
		internal static readonly TArrayAggregate Instance = new TArrayAggregate(true);
		internal static readonly TArrayAggregate InstanceFilterEmpty = new TArrayAggregate(false);

		internal bool ShowDataInHiddenRowsAndCols;
		internal TArrayAggregate(bool aShowDataInHiddenRowsAndCols)
		{
			this.ShowDataInHiddenRowsAndCols = aShowDataInHiddenRowsAndCols;	
		}

		internal override bool PropagateOnEquality
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Every value placed in a result goes through this conversion, using the workbook's 1904
		/// date setting.
		/// </summary>
		protected static object ConvertToAllowedObjectInArray(object o, bool Dates1904)
		{
			return TExcelTypes.ConvertToAllowedObject(o, Dates1904);
		}

		//We decided to stick to object instead of using the unions.
		internal override object Agg(TWorkbookInfo wi, string extFile, int Sheet1, int Sheet2, int Row1, int Col1, int Row2, int Col2, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Only ranges on one sheet are read; a range spanning sheets falls through to
			// ErrInvalidReference.
			if (Sheet1 == Sheet2) 
			{
				// A single-cell reference yields the bare converted value, not a 1x1 array.
				if ((Row1 == Row2 && Col1 == Col2)) 
					return ConvertToAllowedObjectInArray(wi.Xls.GetCellValueAndRecalc(Sheet1, Row1, Col1, -1, CalcState, CalcStack), wi.Dates1904); //if there's a reference to one cell, change it. 

				// Puts the corners in order so that sizes computed from Row2-Row1 and Col2-Col1
				// are not negative.
				OrderRange(ref Sheet1, ref Sheet2, ref Row1, ref Col1, ref Row2, ref Col2);
				int boff = 0; //Since our array is sized exactly it returns, and since this could mess with indexind, we will shift the array by boff if we find any hidden columns.
				int roff = 0; //the same for rows.

				Dictionary<int, int> colsToShow = null;
				if (ShowDataInHiddenRowsAndCols == false)					
				{
					// Maps each hidden column's offset within the range to the value boff had
					// before that column was counted, which is minus the number of hidden columns
					// to its left; afterwards boff is minus the total hidden count. Example:
					// columns 1 to 4 with column 2 hidden give colsToShow[1]=0 and boff=-1.
					colsToShow = new Dictionary<int, int>(); 
					for (int i = Col1; i <= Col2; i++)
					{
						if (wi.Xls.GetColWidth(Sheet1, i, true) == 0)
						{
							colsToShow[i - Col1] = boff;
							boff--;
						}
					}
				}

			    // boff is zero or negative, so hidden columns are left out of the width: in the
			    // example above the array is 3 columns wide, while hidden rows are removed later
			    // by TrimArray.
			    object[,] Result = new object[Row2 - Row1 + 1, Col2 - Col1 + 1 + boff];

				// Rows past the last used row are left null, and the loop stops there instead of
				// querying them.
				int maxRow = wi.Xls.GetRowCount(Sheet1);
				for (int i = Row1; i <= Row2; i++)
				{
					if (i > maxRow) break;

					if (ShowDataInHiddenRowsAndCols == false) 
					{
						// A hidden row is skipped and every later row moves up one slot through
						// roff; the unused slots at the bottom are cut off by TrimArray.
						if (wi.Xls.GetRowHeight(Sheet1, i, true) == 0)
						{
							roff = roff - 1;
							continue;
						}
					}

					// boffi starts at the full hidden-column offset because columns are walked
					// right to left, and at the right edge all of the range's hidden columns lie
					// to the left.
					int boffi = boff;
					// j runs over the row's stored cells by index, from the index for Col2
					// leftwards, so cells with nothing stored stay null in Result; indexes that
					// land right of Col2 or on column 0 are skipped, and the first column left of
					// Col1 ends the row.
					for (int j = wi.Xls.ColToIndex(Sheet1, i, Col2); j > 0; j--)
					{
						int rc = wi.Xls.ColFromIndex(Sheet1, i, j);
						if (rc > Col2 || rc == 0)
							continue;

						if (rc < Col1) 
							break;

						if (ShowDataInHiddenRowsAndCols == false) 
						{
							int boffj;
							// Passing a hidden column resets boffi to the offset recorded for it,
							// so cells further left shift only by the hidden columns before them;
							// the hidden cell itself is not stored.
							if (colsToShow.TryGetValue(rc - Col1, out boffj))
							{
								boffi = boffj;
								continue;
							}
						}

                        Result[i - Row1 + roff, rc - Col1 + boffi] = ConvertToAllowedObjectInArray(wi.Xls.GetCellValueAndRecalc(Sheet1, i, rc, j, CalcState, CalcStack), wi.Dates1904);
					}
				}
				// roff is minus the number of hidden rows, so trimming keeps only the leading rows
				// that were filled.
				if (roff != 0) return TrimArray(Result, roff);
			    return Result;
			}

			return TFlxFormulaErrorValue.ErrInvalidReference;
		}

		/// <summary>
		/// Keeps the first rows of Orig (its row count plus roff, roff being zero or negative) with
		/// all columns; for example, 5 rows with roff -2 give a 3-row copy of rows 0 to 2.
		/// </summary>
		object TrimArray(object[,] Orig, int roff)
		{
			object[,] Result = new object[Orig.GetLength(0) + roff, Orig.GetLength(1)];

			for (int i = 0; i < Result.GetLength(0); i++)
			{
				for (int j = 0; j < Result.GetLength(1); j++)
				{
					Result[i,j] = Orig[i, j];
				}
			}

			return Result;
		}

		/// <summary>
		/// Builds a vector one element longer than the row or column vector v2: val1 goes at the
		/// end when ofs is 0, or first with v2 shifted by one when ofs is 1. Example: column {a;b}
		/// with ofs 1 gives {val1;a;b}. A 1x1 array counts as a column; anything wider in both
		/// directions gives ErrInvalidReference.
		/// </summary>
		static object AggOneDimToArray(object[,] v2, object val1, int ofs)
		{
			System.Diagnostics.Debug.Assert(ofs == 0 || ofs == 1);
			if (v2.GetLength(1) == 1)
			{
				//val2 is a column vector
				object[,] Result = new object[v2.GetLength(0) + 1, 1];
				for (int i = 0; i < Result.GetLength(0) - 1; i++)
				{
					Result[i + ofs, 0] = v2[i, 0];
				}
				if (ofs == 0)
					Result[Result.GetLength(0) - 1, 0] = val1;
				else
					Result[0,0] = val1;
				return Result;
			}
			else if (v2.GetLength(0) == 1)
			{
				//val2 is a row vector
				object[,] Result = new object[1, v2.GetLength(1) + 1];
				for (int i = 0; i < Result.GetLength(1) - 1; i++)
				{
					Result[0, i + ofs] = v2[0, i];
				}
				if (ofs == 0)
					Result[0, Result.GetLength(1) - 1] = val1;
				else
					Result[0,0] = val1;
				return Result;
			}

			return TFlxFormulaErrorValue.ErrInvalidReference;
		}
		/// <summary>
		/// With ofs2 0, v2 fills the leading columns of ResultArray and v1 is written to its right
		/// starting at column l2; with ofs2 1, v2 fills the top rows and v1 goes below starting at
		/// row l2. ofs1 chooses whether v1 is read as [i,j] or [j,i], and both are walked from the
		/// last index down.
		/// </summary>
		[return: Alias("TSingleFormulaValue")]
		private static void Add2Arrays(ref object[,] ResultArray, object[,] v1, object[,] v2, int ofs1, int ofs2)
		{
			int v1ofs = 1 - ofs1;
			int v2ofs = 1 - ofs2;
			for (int i = v2.GetLength(ofs2) - 1; i >= 0; i--)
			{
				// l2 is v2's size in the other dimension, reused below as the offset where v1
				// begins.
				int l2 = v2.GetLength(v2ofs);
				for (int j = l2 - 1; j >= 0; j--)
				{
					int RRow = ofs2 == 0 ? i : j;
					int RCol = (ofs2 == 0 ? j : i);
					object o = (ofs2 == 0) ? v2[i, j] : v2[j,i];
						
					ResultArray[RRow, RCol] = o;
				}

				for (int j = v1.GetLength(v1ofs) - 1; j >= 0; j--)
				{
					int RRow = ofs2 == 0 ? i : j + l2;
					int RCol = (ofs2 == 0 ? j + l2 : i);

					object o = (ofs1 == 0) ? v1[i, j] : v1[j,i];
						
					ResultArray[RRow, RCol] = o;
				}
			}
		}

		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			object[,] v1 = val1 as object[,];
			object[,] v2 = val2 as object[,];

			// Two scalars form a 2x1 column with val2 above val1.
			if (v1 == null)
			{
				if (v2 == null)
				{
					object[,] Result = new object[2, 1];
					Result[0, 0] = val2;
					Result[1, 0] = val1;
					return Result;
				}
				// A scalar val1 is placed in front of the vector v2, while a scalar val2 is
				// appended after the vector v1.
				return AggOneDimToArray(v2, val1, 1);
			}
			else
			{
				if (v2 == null)
					return AggOneDimToArray(v1, val2, 0);

				// Equal row counts are tested first, so two arrays of the same shape are joined
				// side by side: two 2x2 arrays give a 2x4 array with v2's columns on the left.
				if (v2.GetLength(0) == v1.GetLength(0))
				{
					//const rows, we can concatenate as they are.

					object[,] ResultArr = new object[v1.GetLength(0), v1.GetLength(1) + v2.GetLength(1)];

					Add2Arrays(ref ResultArr, v1, v2, 0, 0);
					return ResultArr;
				}

				// Equal column counts stack the arrays: v1 of 2x3 and v2 of 1x3 give a 3x3 array
				// with v2's row on top and v1's rows beneath.
				if (v2.GetLength(1) == v1.GetLength(1))
				{
					//const columns

					object[,] ResultArr = new object[v1.GetLength(0) + v2.GetLength(0), v1.GetLength(1)];

					Add2Arrays(ref ResultArr, v1, v2, 1, 1);

					return ResultArr; 
				}

				//Transposed arrays
				if (v2.GetLength(1) == v1.GetLength(0))
				{
					//Const one dimension equal to the non-dimension that is not const.
					object[,] ResultArr = new object[v1.GetLength(0) + v2.GetLength(0), v2.GetLength(1)];

					Add2Arrays(ref ResultArr, v1, v2, 1, 0);

					return ResultArr; 
				}

				if (v2.GetLength(0) == v1.GetLength(1))
				{
					//Const one dimension equal to the non-dimension that is not const.
					object[,] ResultArr = new object[v2.GetLength(0), v1.GetLength(0) + v2.GetLength(1)];

					Add2Arrays(ref ResultArr, v1, v2, 0, 1);

					return ResultArr; 
				}
			}
			// Two arrays with no size in common are not joined.
			return TFlxFormulaErrorValue.ErrInvalidReference;
		}

		internal override object AggArray(object[,] arr)
		{
			return arr;
		}
	}

	/// <summary>
	/// Reads no cell values: Agg returns the range itself as a TXls3DRange, so the receiver gets
	/// the reference.
	/// </summary>
	internal class TUdfAggregate: TBaseAggregate
	{
		public TUdfAggregate()
		{
		}
		internal static readonly TUdfAggregate Instance = new TUdfAggregate();
		internal override object Agg(TWorkbookInfo wi, string extFile, int Sheet1, int Sheet2, int Row1, int Col1, int Row2, int Col2, TCalcState CalcState, TCalcStack CalcStack)
		{
			string extf = extFile;
			// When no external file is given, the range is tagged with this workbook's name from
			// its workspace; without a workspace extf stays as passed.
			if (string.IsNullOrEmpty(extf))
			{
				TWorkspace ws = wi.Xls.Workspace;
				if (ws != null)
				{
					extf = ws.FindXlsName(wi.Xls);
				}
			}

			return new TXls3DRange(extf, Sheet1, Sheet2, Row1, Col1, Row2, Col2);
		}

		/// <summary>
		/// This aggregate does not merge two values, so any combination gives ErrInvalidFormula.
		/// </summary>
		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			return TFlxFormulaErrorValue.ErrInvalidFormula;
		}

		internal override object AggArray(object[,] arr)
		{
			return arr;
		}

	}

	/// <summary>
	/// Partial results carry a sum and a count, so ranges can be merged before the final division.
	/// </summary>
	internal class TAverageAggregate: TBaseAggregate
	{
		private readonly bool CountAnything; //If true, then it counts all values. The agregate functions Average0 or AverageA

		internal static readonly TAverageAggregate Instance0 = new TAverageAggregate(false);
		internal static readonly TAverageAggregate InstanceA = new TAverageAggregate(true);

		private TAverageAggregate(bool aCountAnything)
		{
			this.CountAnything = aCountAnything;
		}

		/// <summary>
		/// Non-null inputs other than TAverageValue or an error value give ErrInvalidFormula.
		/// </summary>
		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;

			TAverageValue v1 = val1 as TAverageValue;
			TAverageValue v2 = val2 as TAverageValue;
			if (v1 == null)
			{
				if (val1 == null)
					return v2;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			if (v2 == null)
			{
				if (val2 == null)
					return v1;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			return v1.Add(v2);
		}
		
		/// <summary>
		/// Only doubles are counted, so text, booleans and nulls are skipped, while the first error
		/// value found is returned at once. Example: {2, "x", 4} gives Sum 6 and ValueCount 2.
		/// </summary>
		internal override object AggArray(object[,] arr)
		{
			TAverageValue av = new TAverageValue(0d, 0);
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					object o = arr[i, j];
					if (o is TFlxFormulaErrorValue) return o;
					if (o is double) 
					{
						av.Sum += (double)o;
						av.ValueCount ++;
					}
				}
			}
			return av;
		}

		/// <summary>
		/// Adds a single number into an existing partial in place.
		/// </summary>
		internal override void AggAverages(TAverageValue val1, double val2)
		{
			val1.Sum += val2;
			val1.ValueCount++;
		}

	}

	internal class TSumAggregate: TBaseAggregate
	{
		public TSumAggregate()
		{
		}
		internal static readonly TSumAggregate Instance = new TSumAggregate();

		/// <summary>
		/// Each non-null side is converted with GetDouble using the 1904 setting; null counts as 0,
		/// and a value that cannot be converted gives ErrInvalidFormula.
		/// </summary>
		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;
			
			double v1 = 0;
			if (val1 != null)
			{
				if (TBaseParsedToken.GetDouble(val1, out v1, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;
			}

			double v2 = 0;
			if (val2 != null)
			{
				if (TBaseParsedToken.GetDouble(val2, out v2, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;
			}

			return v1 + v2;
		}
		
		/// <summary>
		/// Unlike AggValues, only doubles in the array are added; other types are ignored without
		/// error.
		/// </summary>
		internal override object AggArray(object[,] arr)
		{
			double v1 = 0;
			
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					object o = arr[i, j];
					if (o is TFlxFormulaErrorValue) return o;
					if (o is double) 
					{
						v1 += (double)o;
					}
				}
			}
			return v1;
		}
	}

	/// <summary>
	/// Sum in the TAverageValue holds the running product of the values and ValueCount their count.
	/// </summary>
	internal class TGeoMeanAggregate: TBaseAggregate
	{
		private TGeoMeanAggregate()
		{
		}
		internal static readonly TGeoMeanAggregate Instance = new TGeoMeanAggregate();

		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;

			TAverageValue v1 = val1 as TAverageValue;
			TAverageValue v2 = val2 as TAverageValue;
			if (v1 == null)
			{
				if (val1 == null)
					return v2;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			if (v2 == null)
			{
				if (val2 == null)
					return v1;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			return v1.Mult(v2);
		}
		
		internal override object AggArray(object[,] arr)
		{
			TAverageValue av = new TAverageValue(0d, 0);
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					object o = arr[i, j];
					if (o is double) 
					{
						if ((double)o <= 0)
							return TFlxFormulaErrorValue.ErrNum;
							
						// Sum starts at 0, so the first value is assigned instead of multiplied:
						// {2, 8} gives Sum 16 and ValueCount 2, and any value at or below zero
						// gives ErrNum.
						if (av.ValueCount == 0)
							av.Sum = (double)o; //can't mult by 0
						else
							av.Sum *= (double)o;
						av.ValueCount ++;
					}
				}
			}
			return av;
		}

		internal override void AggAverages(TAverageValue val1, double val2)
		{
			if (val1.ValueCount == 0)
				val1.Sum = val2; //can't mult by 0
			else
				val1.Sum *= val2;
			val1.ValueCount ++;
		}
	}


	/// <summary>
	/// Partials hold the sum of reciprocals in Sum and the count in ValueCount, so merging two
	/// partials is plain addition.
	/// </summary>
	internal class THarMeanAggregate: TBaseAggregate
	{
		private THarMeanAggregate()
		{
		}
		internal static readonly THarMeanAggregate Instance = new THarMeanAggregate();

		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;

			TAverageValue v1 = val1 as TAverageValue;
			TAverageValue v2 = val2 as TAverageValue;
			if (v1 == null)
			{
				if (val1 == null)
					return v2;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			if (v2 == null)
			{
				if (val2 == null)
					return v1;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			return v1.Add(v2);
		}
		
		internal override object AggArray(object[,] arr)
		{
			TAverageValue av = new TAverageValue(0d, 0);
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					object o = arr[i, j];
					if (o is double) 
					{
						if ((double)o <= 0)
							return TFlxFormulaErrorValue.ErrNum;

						// Example: {2, 4} gives Sum 0.5+0.25=0.75 and ValueCount 2; a value at or
						// below zero returns ErrNum before the division.
						av.Sum += 1/(double)o;
						av.ValueCount ++;
					}
				}
			}
			return av;
		}

		internal override void AggAverages(TAverageValue val1, double val2)
		{
			val1.Sum += 1 / val2;
			val1.ValueCount++;
		}

	}


	/// <summary>
	/// Each partial result is kept as the square root of its sum of squares.
	/// </summary>
	internal class TSumSqAggregate: TBaseAggregate
	{
		public TSumSqAggregate()
		{
		}
		internal static readonly TSumSqAggregate Instance = new TSumSqAggregate();

		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;
			
			double v1 = 0;
			if (val1 != null)
			{
				if (TBaseParsedToken.GetDouble(val1, out v1, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;
			}

			double v2 = 0;
			if (val2 != null)
			{
				if (TBaseParsedToken.GetDouble(val2, out v2, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;
			}

			// Squaring each side recovers its sum of squares, so merging two roots gives the root
			// of the combined total: 3 and 4 give 5, then 5 and 12 give 13.
			return Math.Sqrt(v1 * v1 + v2 * v2);
		}
		
		internal override object AggArray(object[,] arr)
		{
			double v1 = 0;
			
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					object o = arr[i, j];
					if (o is TFlxFormulaErrorValue) return o;
					if (o is double) v1 += (double)o * (double)o;
				}
			}
			// Example: {3, 4} gives 5.
			return Math.Sqrt(v1);
		}
	}

	internal class TProductAggregate: TBaseAggregate
	{
		public TProductAggregate()
		{
		}
		internal static readonly TProductAggregate Instance = new TProductAggregate();

		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;
			
			double v1 = 0;
			if (val1 != null)
			{
				if (TBaseParsedToken.GetDouble(val1, out v1, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;
			}

			double v2 = 0;
			if (val2 != null)
			{
				if (TBaseParsedToken.GetDouble(val2, out v2, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;
			}

			// A null argument is left out of the product.
			if (val1 == null) return val2 == null ? null : (object)v2;
			if (val2 == null) return v1;
			return v1 * v2;
		}
		
		/// <summary>
		/// Result stays null until the first double, so an array with no numbers gives null rather
		/// than 0 or 1; {2, 3} gives 6, and the first error value is returned immediately.
		/// </summary>
		internal override object AggArray(object[,] arr)
		{
			object Result = null;
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					if (arr[i,j] is TFlxFormulaErrorValue) return arr[i,j];
					if (arr[i,j] is double) 
					{
						if (Result != null)
							Result = (double)Result * (double)arr[i,j];
						else
							Result = (double)arr[i,j];
					}
				}
			}
			return Result;
		}
	}

	/// <summary>
	/// Counts only doubles; the count travels in ValueCount of a TAverageValue with Sum left at 0,
	/// and partials are merged by adding them.
	/// </summary>
	internal class TCountAggregate: TBaseAggregate
	{
		public TCountAggregate()
		{
		}
		internal static readonly TCountAggregate Instance = new TCountAggregate();

		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;

			TAverageValue v1 = val1 as TAverageValue;
			TAverageValue v2 = val2 as TAverageValue;
			if (v1 == null)
			{
				if (val1 == null)
					return v2;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			if (v2 == null)
			{
				if (val2 == null)
					return v1;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			return v1.Add(v2);
		}

		internal override object AggArray(object[,] arr)
		{
			TAverageValue av = new TAverageValue(0d, 0);
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					if (arr[i,j] is double) 
					{
						av.ValueCount ++;
					}
				}
			}
			return av;
		}
	}

	internal class TCountAAggregate: TBaseAggregate
	{
		internal static readonly TCountAAggregate InstanceAll = new TCountAAggregate(false);
		internal static readonly TCountAAggregate InstanceBlank = new TCountAAggregate(true);
		
		private readonly bool CountBlanks;
		internal TCountAAggregate(bool aCountBlanks)
		{
			this.CountBlanks = aCountBlanks;
		}

		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;

			TAverageValue v1 = val1 as TAverageValue;
			TAverageValue v2 = val2 as TAverageValue;
			if (v1 == null)
			{
				if (val1 == null)
					return v2;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			if (v2 == null)
			{
				if (val2 == null)
					return v1;
				return TFlxFormulaErrorValue.ErrInvalidFormula;
			}
			return v1.Add(v2);
		}

		internal override object AggArray(object[,] arr)
		{
			TAverageValue av = new TAverageValue(0d, 0);
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					object o = arr[i,j];
					// With CountBlanks false this counts every non-null entry; with it true it
					// counts nulls and empty strings. Example: {1, null, ""} counts 2 for
					// InstanceAll (1 and "") and 2 for InstanceBlank (null and "").
					if (CountBlanks == (o == null) || (CountBlanks && o is string && ((string)o).Length == 0))
					{
						av.ValueCount ++;
					}
				}
			}
			return av;
		}
	}

	internal class TMinAggregate: TBaseAggregate
	{
		private readonly bool CountAnything; //If true, then it counts all values. The agregate functions Average0 or AverageA

		internal static readonly TMinAggregate Instance0 = new TMinAggregate(false);
		internal static readonly TMinAggregate InstanceA = new TMinAggregate(true);

		private TMinAggregate(bool aCountAnything)
		{
			this.CountAnything = aCountAnything;
		}
		
		/// <summary>
		/// A null side returns the other side as it came, without conversion; otherwise both sides
		/// are converted with GetDouble and the smaller is returned.
		/// </summary>
		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;

			double v1 = 0;
			if (val1 == null)
				return val2;
			else if (TBaseParsedToken.GetDouble(val1, out v1, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;

			double v2 = 0;
			if (val2 == null) 
				return val1;
			else if (TBaseParsedToken.GetDouble(val2, out v2, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;

			return Math.Min(v1, v2);
		}


		/// <summary>
		/// Result stays null when the array holds no doubles, so a range of only text gives null
		/// rather than 0; non-double entries are otherwise ignored.
		/// </summary>
		internal override object AggArray(object[,] arr)
		{
			object Result = null;
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					if (arr[i,j] is TFlxFormulaErrorValue) return arr[i,j];
					if (arr[i,j] is double) 
					{
						double d = (double)arr[i,j];
						if (Result == null || (double)Result > d) Result = d;
					}
				}
			}
			return Result;
		}
	}

	internal class TMaxAggregate: TBaseAggregate
	{
		private readonly bool CountAnything; //If true, then it counts all values. The agregate functions Average0 or AverageA

		internal static readonly TMaxAggregate Instance0 = new TMaxAggregate(false);
		internal static readonly TMaxAggregate InstanceA = new TMaxAggregate(true);

		private TMaxAggregate(bool aCountAnything)
		{
			this.CountAnything = aCountAnything;
		}
		/// <summary>
		/// Mirrors the minimum: a null side returns the other unconverted, an unconvertible value
		/// gives ErrInvalidFormula, and otherwise the larger double is returned.
		/// </summary>
		internal override object AggValues(object val1, object val2, bool Dates1904)
		{
			if (val1 is TFlxFormulaErrorValue) return val1;
			if (val2 is TFlxFormulaErrorValue) return val2;

			double v1 = 0;
			if (val1 == null)
				return val2;
			else if (TBaseParsedToken.GetDouble(val1, out v1, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;

			double v2 = 0;
			if (val2 == null) 
				return val1;
			else if (TBaseParsedToken.GetDouble(val2, out v2, Dates1904) == false)
					return TFlxFormulaErrorValue.ErrInvalidFormula;

			return Math.Max(v1, v2);
		}

		/// <summary>
		/// Example: {3, "x", 7} gives 7, while an array with no doubles gives null.
		/// </summary>
		internal override object AggArray(object[,] arr)
		{
			object Result = null;
			for (int i = 0; i < arr.GetLength(0); i++)
			{
				for (int j = 0; j < arr.GetLength(1); j++)
				{
					object o = arr[i,j];
					if (o is TFlxFormulaErrorValue) return o;
					if (o is double) 
					{
						double d = (double)o;
						if (Result == null || (double)Result < d) Result = d;
					}
				}
			}
			return Result;
		}
	}

}
