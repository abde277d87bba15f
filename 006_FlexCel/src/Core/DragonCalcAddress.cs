/*
 * Holds the small types used while evaluating formulas: cell addresses with an optional book name,
 * lists of address groups, 2D and 3D cell keys with value equality, captured lambdas, the lambda
 * parameter stack, per-evaluation calc state, and lookup cache keys and comparers. TCalcState owns
 * a TLambdaParameterStack. When a lambda is entered, the caller pushes one row of parameter
 * definitions, names its slots with UpdateActiveRowParamName, reads them through FindParamValue or
 * GetValuesForUdf, and pops the row on exit. TLambdaFunction keeps its token list across calls and
 * restores its read position after each evaluation, so the same tokens can be evaluated again.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
	#region TAddress
	internal class TAddress
	{
		[Borrower] public ExcelFile Xls;
		internal string BookName;
		internal int Sheet;
		internal int Row;
		internal int Col;

		/// <summary>
		/// Same as the full constructor, with BookName set to null.
		/// </summary>
		internal TAddress(ExcelFile aXls, int aSheet, int aRow, int aCol)
			: this(aXls, null, aSheet, aRow, aCol)
		{
		}

		internal TAddress(ExcelFile aXls, string aBookName, int aSheet, int aRow, int aCol)
		{
			Xls = aXls;
			BookName = aBookName;
			Sheet = aSheet;
			Row = aRow;
			Col = aCol;
		}
	}

	#endregion

	#region TAddressList
	/// <summary>
	/// Each entry is an array of addresses. Has3dRef reads positions 0 and 1 of every entry, so
	/// each entry needs at least two addresses before that call.
	/// </summary>
	internal class TAddressList
	{
		private TAddress[][] FList;
	
		internal TAddressList(TAddress[] adr)
		{
			FList = new TAddress[][]{adr};
		}

		internal TAddressList(List<TAddress[]> adr)
		{
			// ToArray gives a new outer array, so later changes to the passed list do not affect
			// this one.
			FList = adr.ToArray();
		}
	
		internal void Add(TAddressList ad2)
		{
			// Builds a new outer array with this list's entries first and ad2's after them. For
			// example, 2 entries plus 3 gives 5, and ad2's first entry lands at index 2.
			TAddress[][] ResultAddresses = new TAddress[unchecked(FList.Length) + unchecked(ad2.FList.Length)][]; 
			Array.Copy(FList, 0, ResultAddresses, 0, FList.Length);	
			Array.Copy(ad2.FList, 0, ResultAddresses, FList.Length, ad2.FList.Length);
			FList = ResultAddresses;
		}
	
		internal int Count
		{
			get
			{
				return FList.Length;
			}
		}

		internal TAddress[] this[int index]
		{
			get
			{
				return (TAddress[])FList[index];
			}
		}

		/// <summary>
		/// Returns true at the first entry whose two addresses differ in workbook (by != on the
		/// ExcelFile values) or in sheet. An empty list returns false.
		/// </summary>
		internal bool Has3dRef()
		{
			for (int i = 0; i < FList.Length; i++)
				if (FList[i][0].Xls != FList[i][1].Xls || FList[i][0].Sheet != FList[i][1].Sheet)
					return true;

			return false;
		}
	}
	#endregion



	#region TOneCellRef
	internal struct TOneCellRef
	{
		internal int Row;
		internal int Col;

		internal TOneCellRef(int aRow, int aCol)
		{
			Row = aRow;
			Col = aCol;
		}

        internal bool IsCell(int aRow, int aCol)
        {
            return (Row == aRow) && Col == aCol;
        }

		internal bool IsEmpty()
		{
			// A zero or negative coordinate counts as empty, so a default struct (0,0) is empty.
			return Row <= 0 || Col <= 0;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is TOneCellRef)) return false;
			return (TOneCellRef)obj == this;
		}

		public static bool operator==(TOneCellRef o1, TOneCellRef o2)
		{
			return o1.Row == o2.Row && o1.Col == o2.Col;
		}

		public static bool operator!=(TOneCellRef o1, TOneCellRef o2)
		{
			return o1.Row != o2.Row || o1.Col != o2.Col;
		}

		public override int GetHashCode()
		{
			// Hashes the same two fields that == compares, so equal refs give equal hashes when
			// used as dictionary keys.
			return HashCoder.GetHash(Row, Col);
		}

	}
	#endregion

	#region TOne3DCellRef
	internal struct TOne3DCellRef
	{
		internal int Sheet;
		internal int Row;
		internal int Col;

		internal TOne3DCellRef(int aSheet, int aRow, int aCol)
		{
			Sheet = aSheet;
			Row = aRow;
			Col = aCol;
		}

		internal bool IsCell(int aSheet, int aRow, int aCol)
		{
			return (Sheet == aSheet && Row == aRow) && Col == aCol;
		}

		internal bool IsEmpty()
		{
			// Empty if any of the three coordinates is zero or negative, so after Clear the struct
			// reports empty.
			return Sheet <= 0 || Row <= 0 || Col <= 0;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is TOne3DCellRef)) return false;
			return (TOne3DCellRef)obj == this;
		}

		public static bool operator==(TOne3DCellRef o1, TOne3DCellRef o2)
		{
			return o1.Sheet == o2.Sheet && o1.Row == o2.Row && o1.Col == o2.Col;
		}

		public static bool operator!=(TOne3DCellRef o1, TOne3DCellRef o2)
		{
			return o1.Sheet != o2.Sheet || o1.Row != o2.Row || o1.Col != o2.Col;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(Sheet, Row, Col);
		}

		public void Clear()
		{
			Sheet = 0;
			Row = 0;
			Col = 0;
		}
	}
	#endregion

	#region TCalcStateAndStack
	internal struct TCalcStateAndStack
	{
		public TCalcState CalcState;
		public TCalcStack CalcStack;

		public TCalcStateAndStack(TCalcState aCalcState, TCalcStack aCalcStack)
		{
			CalcState = aCalcState;
			CalcStack = aCalcStack;
		}
	}
	#endregion



	internal partial class TLambdaFunction
	{
		private readonly TParsedTokenList Tokens;

		/// <summary>
		/// The token list is built once here by Capture from the surrounding tokens, the lambda
		/// start and the active parameters. After that it is only read.
		/// </summary>
		public TLambdaFunction(TParsedTokenList aTokens, int aLambdaStart, TLambdaParameterStack Parameters)
		{
			Tokens = Capture(aTokens, Parameters, aLambdaStart);
		}

		public object EvaluateLambda(TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Saves the read position first. The finally block restores it even when evaluation
			// throws, so each call starts from the same state.
			int oldPos = Tokens.SavePosition();			
			try
			{
				if (Tokens.Count == 0) return TFlxFormulaErrorValue.ErrNA;
				// The lambda token is read from the end of the list. An empty list, or a last
				// token that is not a TLambdaToken, gives #N/A.
				Tokens.ResetPositionToLast();
				var lambda = Tokens.LightPop() as TLambdaToken;
				if (lambda == null) return TFlxFormulaErrorValue.ErrNA;
				return lambda.EvaluateLambda(Tokens, wi, f, CalcState, CalcStack);
			}
			finally
			{
				Tokens.RestorePosition(oldPos);
			}


		}
	}

	internal struct TLambdaParameterDefinition
	{
		public string ParameterName;		
		public object ParameterValue;

		public TLambdaParameterDefinition(string aParameterName, object aParameterValue)
		{
			ParameterName = aParameterName;
			ParameterValue = aParameterValue;
		}
	}

	/// <summary>
	/// Each row pushed holds the parameters of one active lambda call. The last row is the
	/// innermost call.
	/// </summary>
	internal class TLambdaParameterStack
	{
		readonly List<TLambdaParameterDefinition[]> Data = new List<TLambdaParameterDefinition[]>();
		
		public int Count { get { return Data.Count; } }
		public void Clear() { Data.Clear(); }

		/// <summary>
		/// Searches rows from the top down and each row from its first slot, using ordinal,
		/// case-sensitive names, and skips null rows. Inner names therefore shadow outer ones. For
		/// example, with rows [x=1] then [x=2, y=3], x gives 2. A name that is not found gives
		/// TMissingArg.Instance and false.
		/// </summary>
		public bool FindParamValue(string paramName, out object Value)
		{
			for (int i = Data.Count - 1; i >= 0; i--)
			{
				if (Data[i] != null)
				{
					for (int j = 0; j < Data[i].Length; j++)
					{
						if (string.Equals(Data[i][j].ParameterName, paramName, StringComparison.Ordinal))
						{
							Value = CloneValue(Data[i][j].ParameterValue);
							return true;
						}
					}
				}
			}
			Value = TMissingArg.Instance;
			return false;
		}

		/// <summary>
		/// Only 2D object arrays get a new array, with the elements copied shallowly. Other values
		/// are returned as they are.
		/// </summary>
		private object CloneValue(object parameterValue)
		{
			if (parameterValue == null) return null;
			var arr = parameterValue as object[,];
			//We need this arrays are passed by value if they are not boxed.
			if (arr != null)
			{
				object[,] result = new object[arr.GetLength(0), arr.GetLength(1)];
				for (int i = 0; i < arr.GetLength(0); i++)
				{
					for (int j = 0; j < arr.GetLength(1); j++)
					{
						result[i, j] = arr[i, j];
					}
				}
				return result;
			}
			return parameterValue;
		}

		/// <summary>
		/// Stores the caller's array itself. UpdateActiveRowParamName later writes names into that
		/// same array.
		/// </summary>
		public void Push(TLambdaParameterDefinition[] values)
		{
			Data.Add(values);
		}
		
		
		[return: Alias("TFormulaValue")]
		public object[] GetValuesForUdf(bool Dates1904)
		{
			if (Data.Count < 1) FlxMessages.ThrowException(FlxErr.ErrInternal);

			TLambdaParameterDefinition[] last = Data[Data.Count - 1];
			object[] result = new object[last.Length];
			for (int i = 0; i < last.Length; i++)
			{
				result[i] = TBaseParsedToken.ConvertToAllowedParam(last[i].ParameterValue, true, Dates1904);
				if (result[i] is TLambdaFunction) result[i] = TFlxFormulaErrorValue.ErrNA;
			}
			return result;
		}

		public void Pop()
		{
			if (Data.Count < 1) FlxMessages.ThrowException(FlxErr.ErrInternal);
			Data.RemoveAt(Data.Count - 1);
		}

		public int ActiveRowCount()
		{
			if (Data.Count < 1) FlxMessages.ThrowException(FlxErr.ErrInternal);
			return Data[Data.Count - 1].Length;
		}

		/// <summary>
		/// A position past the end of the row is ignored when optional; otherwise it raises an
		/// internal error, as does a slot that already has a name. For example, with a row of 2
		/// values, position 2 marked optional returns silently.
		/// </summary>
		public void UpdateActiveRowParamName(int position, string paramName, bool isOptional)
		{
			int pos = Data.Count - 1;
			if (pos < 0) FlxMessages.ThrowException(FlxErr.ErrInternal);
			if (position < 0) FlxMessages.ThrowException(FlxErr.ErrInternal);
			if (position >= Data[pos].Length) 
			{
				if (isOptional) return; //there are more optionals than params.
				FlxMessages.ThrowException(FlxErr.ErrInternal);
			}
			if (!string.IsNullOrEmpty(Data[pos][position].ParameterName)) FlxMessages.ThrowException(FlxErr.ErrInternal); //It is already named, but not optioanal.
			// Array elements of a struct type are written in place, so the name is stored in the
			// pushed array.
			Data[pos][position].ParameterName = paramName;
		}
	}

	internal class TCalcState 
	{

		internal bool IgnoreHidden;
		internal bool IgnoreErrors;
		internal bool InSubTotal;
		internal bool Aborted;
		internal int WhatIfRow;
		internal int WhatIfCol;
		internal int WhatIfSheet;
		internal TOne3DCellRef TableRowCell;
		internal TOne3DCellRef TableColCell;
		[Alias("TCellValue")] internal object TableRowValue;
		[Alias("TCellValue")] internal object TableColValue;

		internal bool HasCircularRefs;

		public TLambdaParameterStack LambdaParameters = new TLambdaParameterStack();

		public bool AllowIndirectArrays;
		public bool TAddressResult;

		public TCalcState()
		{
		}

		/// <summary>
		/// The clone does not copy HasCircularRefs, AllowIndirectArrays or TAddressResult, which
		/// stay false. It gets its own new, empty LambdaParameters.
		/// </summary>
		internal TCalcState Clone()
		{
			TCalcState result = new TCalcState();
			result.IgnoreHidden = IgnoreHidden;
			result.IgnoreErrors = IgnoreErrors;
			result.InSubTotal = InSubTotal;
			result.Aborted = Aborted;
			result.WhatIfRow = WhatIfRow;
			result.WhatIfCol = WhatIfCol;
			result.WhatIfSheet = WhatIfSheet;
			result.TableRowCell = TableRowCell;
			result.TableColCell = TableColCell;
			result.TableRowValue = TableRowValue;
			result.TableColValue = TableColValue;
			return result;
		}

		/// <summary>
		/// Empties the existing LambdaParameters object rather than replacing it, so other holders
		/// of that stack see it cleared.
		/// </summary>
		public void Clear()
		{
			IgnoreHidden = false;
			IgnoreErrors = false;
			InSubTotal = false;
			Aborted = false;
			WhatIfRow = 0;
			WhatIfCol = 0;
			WhatIfSheet = 0;
			TableRowCell.Clear();
			TableColCell.Clear();
			TableRowValue = null;
			TableColValue = null;
			HasCircularRefs = false;
			AllowIndirectArrays = false;
			TAddressResult = false;
			LambdaParameters.Clear();
		}
	}

	internal struct TLookupCacheKey
	{
		private readonly int Sheet;
		private readonly int Row1;
		private readonly int Col1;
		private readonly int Row2;
		private readonly int Col2;
		private readonly bool ReverseOrder;

		public TLookupCacheKey(int aSheet, int aRow1, int aCol1, int aRow2, int aCol2, bool aReverseOrder)
		{
			Sheet = aSheet;
			Row1 = aRow1;
			Col1 = aCol1;
			Row2 = aRow2;
			Col2 = aCol2;
			ReverseOrder = aReverseOrder;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is TLookupCacheKey)) return false;
			return (TLookupCacheKey)obj == this;
		}

		public static bool operator ==(TLookupCacheKey o1, TLookupCacheKey o2)
		{
			// All six fields must match. The same range with ReverseOrder flipped is a different
			// key, and GetHashCode hashes the flag as 1 or 0.
			return (o1.Sheet == o2.Sheet && o1.Row1 == o2.Row1 && o1.Col1 == o2.Col1 && o1.Row2 == o2.Row2 && o1.Col2 == o2.Col2 &&
				o1.ReverseOrder == o2.ReverseOrder);
		}

		public static bool operator !=(TLookupCacheKey o1, TLookupCacheKey o2)
		{
			return !(o1 == o2);
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(Sheet, Row1, Col1, Row2, Col2, ReverseOrder ? 1 : 0);
		}
	}

	/// <summary>
	/// Strings compare with ordinal case-insensitive rules, so "ABC" and "abc" are the same key.
	/// The hash uses the same comparer, which keeps it consistent. A string x against a non-string
	/// y is unequal; other values fall back to object.Equals.
	/// </summary>
	[Alias("Object", "TFormulaValue")]
	internal class TLookupCacheValueComparer : IEqualityComparer<Object>
	{
		#region Public methods
		public TLookupCacheValueComparer()
		{
		}
		#endregion Public methods

		#region IEqualityComparer Members

		public bool Equals(object x, object y)
		{
			string sx = x as string;
			if (sx != null)
			{
				string sy = y as string;
				if (sy == null) return false;
				return string.Equals(sx, sy, StringComparison.OrdinalIgnoreCase);
			}
			return object.Equals(x, y);
		}

		public int GetHashCode(object obj)
		{
			string s = obj as string;
			if (s != null)
			{
				return StringComparer.OrdinalIgnoreCase.GetHashCode(s);
			}
			return obj.GetHashCode();
		}

		#endregion
	}

	/// <summary>
	/// Ordering, equality and hash use only Key, and Position just travels along. Sorting therefore
	/// orders by key while keeping each item's original index, and two items with the same Key but
	/// different Positions are Equal.
	/// </summary>
	internal struct TDoubleAndInt: IComparable<TDoubleAndInt>
	{
		public double Key;
		public int Position;

		public TDoubleAndInt(double aKey, int aPosition)
		{
			Key = aKey;
			Position = aPosition;
		}

		public int CompareTo(TDoubleAndInt other)
		{
			return Key.CompareTo(other.Key);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is TDoubleAndInt)) return false;			
			return ((TDoubleAndInt)obj).Key == Key;
		}

		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}
	}
}
