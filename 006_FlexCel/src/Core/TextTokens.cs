/*
 * Evaluates spreadsheet text functions (replace, substitute, find, search, join, repeat,
 * number-to-text) as formula tokens. Most tokens override Evaluate and pull their arguments from
 * FTokenList one at a time, last argument first, returning any error value as soon as it shows up.
 * TReplaceToken and TConcatenateToken instead implement DoOneArg over a Values array in argument
 * order. TTextJoinAndConcatToken records where each argument starts in the token list, jumps
 * between those positions, and restores the saved position when it is done.
 */
using System;
using System.Text;
using System.Globalization;
using FlexCel.Core;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.Core
{
	#region TReplace
	/// <summary>
	/// Replaces part of a text string, based on the number of characters you specify, with a different text string.
	/// </summary>
	internal sealed class TReplaceToken: TBaseFunctionToken
	{
		#region Interface
		/// <summary>
		/// The fixed count of 4 matches the four Values slots that DoOneArg reads.
		/// </summary>
		internal TReplaceToken(Ptg aId, TFunctionParams aFuncData): base(4, aId, aFuncData)
		{
		}


		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			// The direct casts expect Values to hold string, int, int, string in argument order.
			string OldText = (string)Values[0];
			int StartNum = (int)Values[1];
			int NumChars = (int)Values[2];
			string NewText = (string)Values[3];
			// A start below 1 or a negative count gives #VALUE!; a count of 0 inserts NewText
			// without removing anything.
			if (StartNum < 1 || NumChars < 0) return TFlxFormulaErrorValue.ErrValue;
			// Example: OldText "abcdef", StartNum 3, NumChars 2 gives Head "ab" and Tail "ef", so
			// the result is "ab"+NewText+"ef". A StartNum past the end keeps the whole text as
			// Head and appends NewText.
			string Head = StartNum - 1 < OldText.Length ? OldText.Substring(0, StartNum - 1) : OldText;
			string Tail = StartNum -1 + NumChars < OldText.Length ? OldText.Substring(StartNum -1 + NumChars) : string.Empty;
			return Head + NewText + Tail;
		}

		#endregion

	}
	#endregion

	#region TSubstitute
	/// <summary>
	/// Substitutes new text for old text in a text string.
	/// </summary>
	internal sealed class TSubstituteToken: TBaseFunctionToken
	{
		#region Interface

		internal TSubstituteToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Zero means no instance was given; once read, the instance is held to 1 or more.
			int InstanceNum = 0;
			if (FArgCount > 4)
			{
				object oInst = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oInst is TFlxFormulaErrorValue) return oInst;

				TFlxFormulaErrorValue Err;
				if (!GetUInt(oInst, out InstanceNum, out Err)) return Err;
				if (InstanceNum < 1) return TFlxFormulaErrorValue.ErrValue;
			}

			object oNew = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNew is TFlxFormulaErrorValue) return oNew;
			string NewText = FlxConvert.ToString(oNew);

			object oOld = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oOld is TFlxFormulaErrorValue) return oOld;
			string OldText = FlxConvert.ToString(oOld);

			object oString = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oString is TFlxFormulaErrorValue) return oString;
			string InString = FlxConvert.ToString(oString);

			// An empty search text returns the input unchanged, which also keeps String.Replace
			// from throwing on an empty oldValue.
			if (OldText.Length == 0) return InString;
			// Without an instance number, every occurrence is replaced using an ordinal,
			// case-sensitive comparison.
			if (FArgCount <= 4) return InString.Replace(OldText, NewText);

			int pos = -1;

			// Each search starts one character after the previous match, so overlapping matches
			// count. Example: InString "aaa", OldText "aa", instance 2 finds positions 0 and then
			// 1, giving "a"+NewText.
			for (int i = 0; i < InstanceNum; i++)
			{
				pos = InString.IndexOf(OldText, pos + 1, StringComparison.Ordinal);
				// Fewer occurrences than InstanceNum leaves the text unchanged rather than giving
				// an error.
				if (pos < 0) return InString;
			}
			
			if (pos >= 0)
				return InString.Substring(0, pos) + NewText + InString.Substring(pos + OldText.Length);
			else
				return InString;
		}
		#endregion
	}
	#endregion

	#region TFindToken
	internal sealed class TFindToken: TBaseFunctionToken
	{
		#region Interface
		internal TFindToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The optional start position is the last argument, so it is the first one read from
			// the list.
			int Start;
			if (FArgCount > 2)
			{
				object o = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (o is TFlxFormulaErrorValue) return o;

				TFlxFormulaErrorValue Err;
				if (!GetUInt(o, out Start, out Err)) return Err;
			}
			else
			{
				Start = 1;
			}
			
			object oWithin = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oWithin is TFlxFormulaErrorValue) return oWithin;
			string within = FlxConvert.ToString(TBaseParsedToken.UnPackToFirstElement(oWithin));

			object oFind = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oFind is TFlxFormulaErrorValue) return oFind;
			string find = FlxConvert.ToString(TBaseParsedToken.UnPackToFirstElement(oFind));

			// Start may run from 1 up to within.Length+1. For "abc", a Start of 4 is accepted, and
			// 5 gives #VALUE!.
			if (Start - 1 < 0 || Start - 1 > within.Length) return TFlxFormulaErrorValue.ErrValue;
			// An empty search text matches at Start itself, returned as an int.
			if (find.Length == 0) return Start;
			// The match is ordinal and case-sensitive, and the 0-based index becomes 1-based:
			// FIND("c","abc") gets 2 and returns 3.
			int r = within.IndexOf(find, Start - 1, StringComparison.Ordinal);
			if (r >= 0) return r + 1;
			
			return TFlxFormulaErrorValue.ErrValue;
		}
		#endregion
	}
	#endregion

	#region TConcatenate
	/// <summary>
	/// Joins several text strings into one text string.
	/// </summary>
	internal sealed class TConcatenateToken: TBaseFunctionToken
	{
		#region Interface
		internal TConcatenateToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Each argument is requested as a string with an empty string as its starting value,
			// and DoArguments receives the whole list at once.
			object[] Values = new object[FArgCount];
			TArgType[] types = new TArgType[FArgCount];
			for (int i = 0; i < types.Length; i++)
			{
				types[i] = TArgType.String;
				Values[i] = string.Empty;
			}
			return DoArguments(FTokenList, wi, CalcState, CalcStack, FArgCount, ref Values, types, true); 

		}
		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			// The values are joined in array order with no separator and no length check.
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < Values.Length; i++)
			{
				sb.Append(FlxConvert.ToString(Values[i]));
			}
			return sb.ToString();
		}
		#endregion

	}
	#endregion

	#region TJoinAndConcat
	/// <summary>
	/// Joins several text strings into one text string.
	/// </summary>
	internal sealed class TTextJoinAndConcatToken: TBaseFunctionToken
	{
		/// <summary>
		/// True for CONCAT, which joins every argument. When false, the first argument supplies the
		/// separators and the second is the ignore-empty flag.
		/// </summary>
		private readonly bool IsConcat;
		#region Interface
		internal TTextJoinAndConcatToken(int ArgCount, Ptg aId, TFunctionParams aFuncData, bool aIsConcat): base(ArgCount, aId, aFuncData)
		{
			IsConcat = aIsConcat;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			string[] Seps = ArrayHelper.Empty<string>();
			bool Flag = false;
			object[,] IgnoreEmptyArr = null;
			bool ArgsOk;
			// ArgsPos holds argument start positions in reverse order, so the last entry belongs
			// to the first argument. This is why the flag is found at ArgsPos.Length - 2.
			var ArgsPos = CalcArgumentsPositions(FTokenList, out ArgsOk);
			if (!ArgsOk) return TFlxFormulaErrorValue.ErrValue;

			// DoJoin jumps to each argument's position and returns the list to this saved position
			// when it finishes.
			var OrigPos = FTokenList.SavePosition();
			
			if (!IsConcat)
			{
				// TEXTJOIN needs at least the separator and flag arguments.
				if (ArgsPos.Length < 2) return TFlxFormulaErrorValue.ErrValue;
				FTokenList.RestorePosition(ArgsPos[ArgsPos.Length - 2]);
				Flag = true;
				// The flag defaults to true. If it evaluates to an array, IgnoreEmptyArr is filled
				// and each element later gets its own join. A non-null return is an error to pass
				// on.
				object IEOut = GetBoolArgument(FTokenList, wi, CalcState, CalcStack, ref Flag, out IgnoreEmptyArr);
				if (IEOut != null) return IEOut;

				TAddress cellRef1;
				TAddress cellRef2;
				object[,] Arr;
				// Reading continues straight after the flag, which is the separator argument.
				var err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out cellRef1, out cellRef2, out Arr, TFlxFormulaErrorValue.ErrValue, false, true, true);
				// Only ErrNA lets evaluation go on, with the separator read into Arr or the two
				// references. Any other result, including success codes, is returned as it stands.
				if (err != TFlxFormulaErrorValue.ErrNA) return err;
				if (Arr != null)
				{
					Seps = GetArraySep(Arr);
				}
				else
				{
					// A reference without both corners or without a workbook gives #N/A.
					if (cellRef1 == null || cellRef2 == null) return TFlxFormulaErrorValue.ErrNA; 
					if (cellRef1.Xls == null || cellRef2.Xls == null) return TFlxFormulaErrorValue.ErrNA;
					Seps = GetAdrSep(cellRef1, cellRef2, CalcState, CalcStack);
				}
			}

			if (IgnoreEmptyArr == null)
			{
				return DoJoin(FTokenList, wi, CalcState, CalcStack, Seps, Flag, ArgsPos, OrigPos);
			} 

			object[,] ResArr;

			int Rows = IgnoreEmptyArr.GetLength(0);
			int Cols = IgnoreEmptyArr.GetLength(1);
			ResArr = new object[Rows, Cols];

			// The result has the shape of the flag array. Error elements are copied through,
			// non-boolean elements become #VALUE!, and every other element runs a full join with
			// its own ignore-empty setting.
			for (int i = 0; i < Rows; i++)
			{
				for (int j = 0; j < Cols; j++)
				{
					if (IgnoreEmptyArr[i, j] is TFlxFormulaErrorValue) 
					{
						ResArr[i, j] = IgnoreEmptyArr[i, j];
						continue;
					}
					bool IeItem;
					if (!ExtToBool(IgnoreEmptyArr[i, j], out IeItem)) ResArr[i, j] = TFlxFormulaErrorValue.ErrValue;
					else ResArr[i, j] = DoJoin(FTokenList, wi, CalcState, CalcStack, Seps, IeItem, ArgsPos, OrigPos);
				}
			}
			return ResArr;

		}

		private object DoJoin(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, string[] Seps, 
			bool IgnoreEmpty, int[] ArgPos, int LastPos)
		{
			// The aggregator carries the separators and the flag, so range and array arguments
			// evaluated through it are collapsed by agg.AggArray.
			TTextJoinAggregate agg = new TTextJoinAggregate(Seps, IgnoreEmpty);
			// Index 0 is the first argument. Counting starts at 2 to skip the separators and the
			// flag when IsConcat is false.
			int i = IsConcat? 0 : 2;
			StringBuilder sb = new StringBuilder();
			string sep = string.Empty;
			int Position = 0;
			
			for (; i < FArgCount; i++)
			{
				// The separator moves to the next agg.NextSep() entry only when the text has grown
				// since the last move. An empty value that adds nothing keeps the same separator
				// for the next value.
				if (sb.Length > Position)
				{
					sep = agg.NextSep();
					Position = sb.Length;
				}
				// Because ArgPos is reversed, argument i starts at ArgPos[FArgCount - 1 - i].
				FTokenList.RestorePosition(ArgPos[FArgCount - 1 - i]);
				object val = FTokenList.EvaluateToken(wi, agg, CalcState, CalcStack);
				object[,] ArrVal = val as object[,];
				if (ArrVal != null) val = agg.AggArray(ArrVal);
				if (val is TFlxFormulaErrorValue) return val;	
				var sVal = FlxConvert.ToString(val);
				// The && is evaluated before ||: a separator goes in when text already exists and
				// the value is non-empty, or always when empties are kept. For the first TEXTJOIN
				// value, sep is still empty, so nothing visible is added.
				if (sb.Length > 0 
					&& sVal.Length > 0 
					|| !IgnoreEmpty)
				{
					// This skips a separator before the first CONCAT argument.
					if (i > 0)
					{
						sb.Append(sep);
					}
				}
				
				sb.Append(sVal);
				// The limit is checked after each append, so a long join stops with #VALUE! as
				// soon as it passes MaxFormulaStringLength.
				if(sb.Length > FlxConvert.MaxFormulaStringLength) return TFlxFormulaErrorValue.ErrValue;
			}
			// Restoring the position here lets the next DoJoin call for an array flag, and the
			// caller, continue from the same place in the list.
			FTokenList.RestorePosition(LastPos);
			if(sb.Length > FlxConvert.MaxFormulaStringLength) return TFlxFormulaErrorValue.ErrNA;
			return sb.ToString();
		}
		private string[] GetAdrSep(TAddress CellRef1, TAddress CellRef2, TCalcState CalcState, TCalcStack CalcStack)
		{
			// One entry per cell across all sheets. Example: A1:B2 on one sheet gives 2*2*1 = 4
			// separators.
			string[] Res = new string[(CellRef2.Col - CellRef1.Col + 1) * (CellRef2.Row - CellRef1.Row + 1) * (CellRef2.Sheet - CellRef1.Sheet + 1)];
			int k = 0;
			// The order is sheet, then row, then column, so A1:B2 yields A1, B1, A2, B2. Each cell
			// is recalculated before it is read.
			for (int s = CellRef1.Sheet; s <= CellRef2.Sheet; s++)
				for (int r = CellRef1.Row; r <= CellRef2.Row; r++)
					for (int c = CellRef1.Col; c <= CellRef2.Col; c++)
					{
						Res[k++] = FlxConvert.ToString(CellRef1.Xls.GetCellValueAndRecalc(s,r,c, 1, CalcState, CalcStack));
					}
			return Res;
		}

		private string[] GetArraySep(object[,] arr)
		{
			// The array is flattened row by row into a single list of separators.
			string[] Res = new string[arr.GetLength(0) * arr.GetLength(1)];
			int k = 0;
			for (int r = 0; r < arr.GetLength(0); r++)
				for (int c = 0; c < arr.GetLength(1); c++)
				{
					Res[k++] = FlxConvert.ToString(arr[r,c]);
				}
			return Res;
		}

		#endregion

	}
	#endregion

	#region TExact
	/// <summary>
	/// Determines whether two text strings are exactly the same.
	/// </summary>
	internal sealed class TExactToken: TBaseFunctionToken
	{
		#region Interface
		internal TExactToken(Ptg aId, TFunctionParams aFuncData): base(2, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object first = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (first is TFlxFormulaErrorValue) return first;
			object second = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (second is TFlxFormulaErrorValue) return second;

			// Booleans are compared as the formula's TRUE/FALSE token text instead of FlxConvert's
			// conversion. The == comparison afterwards is ordinal and case-sensitive.
			string firsts = FlxConvert.ToString(first);
			if (first is bool) 
				if((bool)first) firsts = TFormulaMessages.TokenString(TFormulaToken.fTrue);
				else firsts = TFormulaMessages.TokenString(TFormulaToken.fFalse);
			string seconds = FlxConvert.ToString(second);
			if (second is bool) 
				if((bool)second) seconds = TFormulaMessages.TokenString(TFormulaToken.fTrue);
				else seconds = TFormulaMessages.TokenString(TFormulaToken.fFalse);

			return firsts == seconds;
		}
		#endregion

	}
	#endregion

	#region TRept
	/// <summary>
	/// Repeats text a given number of times. Use REPT to fill a cell with a number of instances of a text string.
	/// </summary>
	internal sealed class TReptToken: TBaseFunctionToken
	{
		#region Interface
		internal TReptToken(Ptg aId, TFunctionParams aFuncData): base(2, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The count is the second argument, so it is read first.
			object oNum = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNum is TFlxFormulaErrorValue) return oNum;
			TFlxFormulaErrorValue Err;
			int times;
			if (!GetUInt(oNum, out times, out Err)) return Err;
			if (times < 0) return TFlxFormulaErrorValue.ErrValue;
			object oString = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oString is TFlxFormulaErrorValue) return oString;
			string s = FlxConvert.ToString(oString);
			// The long cast keeps the product from overflowing before the limit test. Example: 10
			// characters times 300,000,000 is 3e9, which does not fit in an int.
			if ((long)s.Length * times > FlxConvert.MaxFormulaStringLength) return TFlxFormulaErrorValue.ErrValue;
			if (s.Length == 0) return string.Empty;
			// The capacity is exact, since the limit check above has already held the product
			// within int range.
			StringBuilder sb = new StringBuilder(s.Length * times + 2);
			for (int i = 0; i < times; i++)
			{
				sb.Append(s);
			}
			return sb.ToString();
		}
		#endregion

	}
	#endregion

	#region TFixed
	/// <summary>
	/// Rounds a number to a specified number of decimals, formats the number in decimal format using a period and commas, and returns the result as text.
	/// </summary>
	internal sealed class TFixedToken: TBaseFunctionToken
	{
		#region Interface

		internal TFixedToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The optional no-commas flag is the last argument and is read first, followed by the
			// decimals (default 2), then the number.
			bool NoCommas = false;
			if (FArgCount > 3)
			{
				object o = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (o is TFlxFormulaErrorValue) return o;
				if (!(ExtToBool(o, out NoCommas))) return TFlxFormulaErrorValue.ErrValue;
			}
			
			int Dec = 2;
			if (FArgCount > 2)
			{
				object o = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (o is TFlxFormulaErrorValue) return o;
				TFlxFormulaErrorValue Err;
				if (!GetInt(o, out Dec, out Err)) return Err;
			}
			// This caps the zero padding added after formatting at the maximum string length.
			if (Dec > FlxConvert.MaxFormulaStringLength) return TFlxFormulaErrorValue.ErrValue;
			object oNum = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNum is TFlxFormulaErrorValue) return oNum;
			double v;
			if (!GetDouble(oNum, out v, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
			int Dec2 = Dec;
			// The .NET format precision is kept within 0 to 15. Extra requested decimals are added as
			// trailing zeros, so FIXED(1.5,17) is formatted with 15 decimals and then gets "00".
			if (Dec2 < 0) Dec2 = 0;
			if (Dec2 > 15) Dec2 = 15;
			// Rounding uses the unclamped Dec, so a negative Dec reaches UpRound while the format
			// uses 0 decimals.
			v = UpRound(v, Dec);
			// "F" prints digits without group separators and "N" adds the current culture's group
			// separators. Both use the current culture's decimal mark.
			string Fmt = NoCommas? "F" :  "N"; 
			string Res = v.ToString(Fmt + Dec2.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
			if (Res == FlxConvert.LostDigits) Res = FlxConvert.ZeroFormatted; 
			if (Dec > Dec2) Res += new string('0', Dec - Dec2);
			return Res;
		}
		#endregion
	}
	#endregion

	#region TDollar
	/// <summary>
	/// Converts a number to text, using the $ (dollar) currency format.
	/// </summary>
	internal sealed class TDollarToken: TBaseFunctionToken
	{
		#region Interface
		internal TDollarToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The optional decimals argument is read before the number. It follows the same
			// clamping and zero padding as TFixedToken.
			int Dec = 2;
			if (FArgCount > 1)
			{
				object o = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (o is TFlxFormulaErrorValue) return o;
				TFlxFormulaErrorValue Err;
				if (!GetInt(o, out Dec, out Err)) return Err;
			}

			if (Dec > FlxConvert.MaxFormulaStringLength) return TFlxFormulaErrorValue.ErrValue;
			object oNum = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNum is TFlxFormulaErrorValue) return oNum;
			double v;
			if (!GetDouble(oNum, out v, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
			int Dec2 = Dec;
			if(Dec2 < 0) Dec2 = 0;
			if (Dec2 > 15) Dec2 = 15;
			v = UpRound(v, Dec);
			// The culture is cloned because CurrentCulture's NumberFormat may be read-only, and
			// the clone is writable.
			CultureInfo ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();

			if (FlxConsts.ExcelVersion == TExcelVersion.Excel97To2003)
			{
				ci.NumberFormat.CurrencyNegativePattern = 1; //Excel parses numbers like $(1.70) back as positive numbers, but it reads negative pattern 1 correctly.
			}

			// The "C" format uses the current culture's currency symbol and placement, not a fixed
			// dollar sign.
			string Res = v.ToString("C" + Dec2.ToString(CultureInfo.InvariantCulture), ci);
			if (Dec > Dec2) Res += new string('0', Dec - Dec2);
			return Res;
		}
		#endregion
	}
	#endregion

	#region TSearch
	/// <summary>
	/// Finds one text value within another (not case-sensitive)
	/// </summary>
	internal sealed class TSearchToken: TBaseFunctionToken
	{
		#region Interface
		internal TSearchToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[,] StartNumArr = null;
			object[,] WithinTextArr = null;
			object[,] FindTextArr = null;
			
			int StartNum = 1;

			// Each argument may come back as a scalar or as an array. An array is returned in the
			// matching *Arr variable, with the scalar left as its default.
			if (FArgCount > 2)
			{
				object err = GetUIntArgument(FTokenList, wi, CalcState, CalcStack, ref StartNum, out StartNumArr);
				if (err != null) return err;
			}
			else StartNum = 1;

			string WithinText = string.Empty;
			{
				object err = GetStringArgument(FTokenList, wi, CalcState, CalcStack, ref WithinText, out WithinTextArr);
				if (err != null) return err;
			}
			
			string FindText = string.Empty;
			{
				object err = GetStringArgument(FTokenList, wi, CalcState, CalcStack, ref FindText, out FindTextArr);
				if (err != null) return err;
			}

			// If any argument is an array, SetupArray sizes the result and each cell is searched
			// with its own items. A cell whose item cannot be read is skipped by the continue and
			// keeps whatever the Get*Item call left there.
			if ((StartNumArr != null || WithinTextArr != null || FindTextArr != null))
			{
				object[,] ret;
				SetupArray(ref StartNumArr, ref WithinTextArr, ref FindTextArr, StartNum, WithinText, FindText, out ret);


				for (int r = 0; r < ret.GetLength(0); r++)
					for (int c = 0; c < ret.GetLength(1); c++)
					{
						if (!GetUIntItem(ref ret, ref StartNumArr, r, c, out StartNum)) continue;
						if (!GetStringItem(ref ret, ref WithinTextArr, r, c, out WithinText)) continue;
						if (!GetStringItem(ref ret, ref FindTextArr, r, c, out FindText)) continue;

						ret[r, c] = DoSearch(FindText, WithinText, StartNum);
					}

				return UnPack(ret);
			}
			return DoSearch(FindText, WithinText, StartNum);
		}

		private static object DoSearch(string FindText, string WithinText, int StartNum)
		{
			// The start range matches TFindToken, from 1 to WithinText.Length+1.
			if (StartNum - 1 < 0 || StartNum - 1 > WithinText.Length) return TFlxFormulaErrorValue.ErrValue;
			if (FindText.Length == 0) return (double)StartNum;
			// Unlike FIND, matching ignores case and goes through TWildcardMatch, and the position
			// is returned as a double. Example: SEARCH("b","ABC") finds index 1 and returns 2.
			int r = TWildcardMatch.IndexOf(FindText, WithinText, StartNum - 1, StringComparison.OrdinalIgnoreCase);
			if (r >= 0) return (double)r + 1;
			return TFlxFormulaErrorValue.ErrValue;
		}
		#endregion

	}
	#endregion

	#region TText
	/// <summary>
	/// Converts a number into text in a specific number format.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "TText")]
	internal sealed class TTextToken: TBaseFunctionToken
	{
		#region Interface
		/// <summary>
		/// Declares only the two-argument constructor, so evaluation comes entirely from
		/// TBaseFunctionToken.
		/// </summary>
		internal TTextToken(Ptg aId, TFunctionParams aFuncData): base(2, aId, aFuncData)
		{

		}
		#endregion
	}
	#endregion

	#region TValueToText
	/// <summary>
	/// Converts a number into text in a specific number format.
	/// </summary>
	internal sealed class TValueToTextToken: TBaseFunctionToken
	{
		#region Interface
		internal TValueToTextToken(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData)
		{

		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			double FormatType = 0;
			// The optional format argument is read first and must be exactly 0 or 1.
			if (ArgumentCount > 1)
			{
				object oInst = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oInst is TFlxFormulaErrorValue) return oInst;

				if (!GetDouble(oInst, out FormatType, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
				if (FormatType != 0 && FormatType != 1 ) return TFlxFormulaErrorValue.ErrValue;
			}
			object val = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			object[,] ValArr = val as object[,];
			// Array results are rewritten in place, with each element formatted on its own.
			if (ValArr != null)
			{
				for (int i = 0; i < ValArr.GetLength(0); i++)
					for (int j = 0; j < ValArr.GetLength(1); j++)
					{
						ValArr[i, j] = GetOneResult(wi, ValArr[i, j], FormatType);
							
					}
				return ValArr;
			}
			return GetOneResult(wi, val, FormatType);
		}

		static public string GetOneResult(TWorkbookInfo wi, object v2, double FormatType)
		{
			TUIColor c = TUIColor.Empty;
			// Every value is first formatted with the "General" number format for the workbook,
			// then returned as a string.
			string s = TFlxNumberFormat.FormatValue(v2, "General", ref c, wi.Xls, new TGeneralDigits(15, 9), true, false).ToString();
			// In format 1, text values are wrapped in quotes, and other values are returned bare.
			if (FormatType == 0 || !IsString(v2)) return s;
			return Escape(s);
		}

		static private bool IsString(object v)
		{
			return v is string || v is TRichString;
		}

		static private string Escape(string s)
		{
			// Embedded quotes are doubled and the text is wrapped in quotes, so a"b becomes
			// "a""b".
			return "\"" + s.Replace("\"", "\"\"") +  "\"";
		}

		#endregion
	}
	#endregion
}
