/*
 * Implements text functions that join an array into one string, take the text before or after the
 * n-th delimiter, and split text into a two-dimensional array. The before/after and split tokens
 * work on arguments already unpacked into a Values array for DoOneArg, and build a TTrie from the
 * delimiter array so each scan position can find its longest matching delimiter.
 * TTextBeforeAfterToken does the scanning and leaves the cut to StringPart, which each subclass
 * overrides to keep the head or the tail. TTextSplitToken records each piece as a TSplitPart with
 * its target row and column, then copies the pieces into a padded result array.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using FlexCel.Core;
#endregion


namespace FlexCel.Core
{
	internal sealed class TArrayToTextToken: TBaseFunctionToken
	{
		#region Function Evaluation
		internal TArrayToTextToken(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData)
		{
		}

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // Mode 0 is used when only the array is given; mode 1 wraps the result in the array
            // open and close characters.
            double FormatType = 0;
            if (ArgumentCount > 1)
            {
                object oFormatMode = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (oFormatMode is TFlxFormulaErrorValue) return oFormatMode;
                // The format argument must convert to a number that is exactly 0 or 1, otherwise
                // the result is #VALUE!.
                if (!TBaseParsedToken.GetDouble(oFormatMode, out FormatType, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
                if (FormatType != 0 && FormatType != 1) return TFlxFormulaErrorValue.ErrValue;
            }

            // A missing array argument yields #N/A rather than an empty string.
            if (FTokenList.PeekSkipWs() is TMissingArgDataToken) return TFlxFormulaErrorValue.ErrNA;
            // Evaluated with the array aggregate so a range arrives as an object[,] instead of a
            // single value.
            object oArray = FTokenList.EvaluateToken(wi, TArrayAggregate.Instance, CalcState, CalcStack);
            if (oArray is TFlxFormulaErrorValue) return oArray;

            string Rta;
            if (oArray is object[,] arr1)
            {
                StringBuilder sb = new StringBuilder();

                for (int row = 0; row < arr1.GetLength(0); row++)
                {
                    for (int col1 = 0; col1 < arr1.GetLength(1); col1++)
                    {
                        // Every item after the first is preceded by a separator; col1 == 0 marks
                        // the start of a new row, which GetSep uses to choose the row separator in
                        // mode 1.
                        if (col1 != 0 || row > 0) sb.Append(GetSep(col1, FormatType));
                        string s = TValueToTextToken.GetOneResult(wi, arr1[row, col1], FormatType);
                        sb.Append(s);
                    }
                }
                Rta = sb.ToString();
            }
            else
            {
                // A scalar is converted alone, with no separators.
                Rta = TValueToTextToken.GetOneResult(wi, oArray, FormatType);
            }

            if (FormatType == 0) return Rta;
            return TFormulaMessages.TokenChar(TFormulaToken.fmOpenArray) + Rta + TFormulaMessages.TokenChar(TFormulaToken.fmCloseArray);
        }

        /// <summary>
        /// In mode 0 items are joined with ", ", or "; " when the decimal separator is ","; in mode
        /// 1 a new row gets ";" ("; " when the decimal separator is ";") and other columns get ","
        /// or "; " when the decimal separator is ",".
        /// </summary>
        private static string GetSep(int col, double FormatType)
        {
            bool comma = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",";
            bool semicolon = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ";";
            if (FormatType == 0)
            {
                if (comma)
                {
                    return "; ";
                }
                return ", ";
            }
            else if (col == 0)
            {
                if (semicolon)
                {
                    return "; ";
                }
                return ";";
            }
            else if (comma)
            {
                return "; ";
            }
            return ",";
        }

        #endregion
    }

    internal abstract class TTextBeforeAfterToken: TBaseFunctionToken
	{
		#region Function Evaluation
		internal TTextBeforeAfterToken(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData)
		{
		}

		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			string source = (string)Values[0];
            string[,] delim = (string[,])Values[1];
            int instance = 1;

			// An error in slot 2 ends evaluation by returning whatever slot 3 holds.
			if (Values[2] is TFlxFormulaErrorValue ) return Values[3];

			TFlxFormulaErrorValue error;
			// Slot 2 only tells whether an instance was supplied; the number itself is read from
			// slot 4, and instance stays 1 otherwise.
			bool haveInstance = !(Values[2] is TMissingArg);
			if (haveInstance)
			{
				if (!GetInt(Values[4], out instance, out error))
					return error;
			}
			bool matchCase = (bool) Values[5];
			bool matchendfinal = (bool)Values[6];

			// The value returned when no match is found: slot 9 when slot 7 is an error, otherwise
			// slot 8 as text.
			object missing = (Values[7] is TFlxFormulaErrorValue ? Values[9] : FlxConvert.ToString(Values[8]));

			// Instance 0 is rejected; a positive instance counts from the start, a negative one
			// from the end.
			if (instance == 0) return TFlxFormulaErrorValue.ErrValue;

			// An empty delimiter matches at once: a positive instance cuts at position 0 and a
			// negative one at the end, so TextBefore gives "" or the whole text and TextAfter the
			// reverse.
			if (HasAnyEmpty(delim)) 
			{
				int pos = instance > 0 ? 0 : source.Length;
				return StringPart(source, pos, 0);
			}

			if (haveInstance)
			{
				// Each delimiter's length plus the instance size may exceed the source length by
				// at most one; source "abc", delimiter "," and instance 4 give 1 + 4 = 5 > 4, so
				// #VALUE!.
				if (!ParamsFit(instance, source, delim))
					return TFlxFormulaErrorValue.ErrValue;
			}

			// The last flag builds the trie for backward search, and the backward loop treats a
			// match found at i as ending at i.
			TTrie trie = new TTrie(delim, !matchCase, instance < 0);
			int nextstringlength = 0;
			int curinstance = 0;

			if (instance > 0)
			{//start to end
				int i = -1;
				while (i + 1 < source.Length)
				{
					i++;
					nextstringlength = trie.GetLongestString(source, i);
					if (nextstringlength > 0)
					{
						curinstance ++;
						if (curinstance == instance)
						{
							return StringPart(source, i, nextstringlength);
						}

						// Skip to the match's last character so the loop's i++ resumes after it;
						// "a-b-c" with "-" and instance 2 matches at 1 and then 3, so TextBefore
						// returns "a-b" and TextAfter "c".
						i += nextstringlength - 1;
					}
				}
				// With match-end enabled, the end of the text counts as one more zero-length
				// delimiter, giving the whole text for TextBefore and "" for TextAfter.
				if (matchendfinal)
				{
					curinstance ++;
					if (curinstance == instance)
					{
						return StringPart(source, source.Length, 0);
					}
				}
			}

			if (instance < 0)
			{ //end to start
				int i = source.Length;
				while (i > 0)
				{
					i--;
					nextstringlength = trie.GetLongestString(source, i);
					if (nextstringlength > 0)
					{
						curinstance ++;
						if (curinstance == 0 - instance)
						{
							// The match ends at i, so it starts at i - nextstringlength + 1.
							return StringPart(source, i - nextstringlength + 1, nextstringlength);
						}

						// Step back over the rest of the match so the next search starts just
						// before it.
						i -= nextstringlength - 1;
					}
				}
				// Scanning backwards, the start of the text serves as the extra delimiter.
				if (matchendfinal)
				{
					curinstance ++;
					if (curinstance == 0 - instance)
					{
						return StringPart(source, 0, 0);
					}
				}
			}
			// Fewer delimiters than the requested instance were found.
			return missing;
		}

		private bool HasAnyEmpty(string[,] delim)
		{
			for(int row = 0; row < delim.GetLength(0); row++)
			{
				for(int col = 0; col < delim.GetLength(1); col++)
				{
					if (string.IsNullOrEmpty(delim[row, col])) return true;
				}
			}
			return false;
		}

		private static bool ParamsFit(int position, string s, string[,] delim)
		{
			if (delim == null) return false;
			for(int row = 0; row < delim.GetLength(0); row++)
			{
				for(int col = 0; col < delim.GetLength(1); col++)
				{
					if (delim[row, col].Length + Math.Abs(position) > s.Length + 1) return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Cuts the source around a match that starts at p and spans len characters; subclasses
		/// keep the part before or after it.
		/// </summary>
		internal abstract string StringPart(string s, int p, int len);

		#endregion

    }
	internal sealed class TTextBeforeToken: TTextBeforeAfterToken
	{
		#region Function Evaluation
		internal TTextBeforeToken(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData)
		{
		}

		internal override string StringPart(string s, int p, int len)
		{
			// The match length is not needed here, only its start.
			return s.Substring(0, p);
		}
		#endregion
    }

	internal sealed class TTextAfterToken: TTextBeforeAfterToken
	{
		#region Function Evaluation
		internal TTextAfterToken(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData)
		{
		}

		internal override string StringPart(string s, int p, int len)
		{
			return s.Substring(p + len);
		}

		#endregion
	}

    /// <summary>
    /// One piece of split text: its span in the source and the row and column it fills in the
    /// result.
    /// </summary>
    internal struct TSplitPart
	{
		public int StartPos;
		public int Length;
		public int Row;
		public int Col;

		public TSplitPart(int aStartPos, int aLength, int aRow, int aCol)
		{
			StartPos = aStartPos;
			Length = aLength;
			Row = aRow;
			Col = aCol;
		}
	}

    internal sealed partial class TTextSplitToken: TBaseFunctionToken
	{
		#region Function Evaluation
		internal TTextSplitToken(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData)
		{
		}

		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			string source = (string)Values[0];
			if (string.IsNullOrEmpty(source)) return TFlxFormulaErrorValue.ErrValue;

			string[,] coldelim = (string[,])Values[1];
			string[,] rowdelim = (string[,])Values[2];
			if (!CheckDelim(rowdelim, coldelim)) return TFlxFormulaErrorValue.ErrValue;

			bool ignoreempty = (bool)Values[3];
			// Match mode 0 sets casesensitive, 1 clears it; any other value is #VALUE!.
			int matchmode = (int)Values[4];
			if (matchmode < 0 || matchmode > 1) return TFlxFormulaErrorValue.ErrValue;
			bool casesensitive = (matchmode == 0);

			object truepad = Values[5];
			// With fewer than 6 arguments, unfilled cells get #N/A whatever slot 5 holds.
			object pad = (ArgumentCount < 6 ? TFlxFormulaErrorValue.ErrNA : truepad);

			TTrie coltrie = new TTrie(coldelim, casesensitive, false);
			TTrie rowtrie  = new TTrie(rowdelim, casesensitive, false);
			
			int curRow = 0;
			int curCol = 0;
			int maxCol = 0;
			int nextstringlength = 0;
			int strStart = 0;
			int runStart = 0;

			bool PendingRow = false;

			List<TSplitPart> Parts = new List<TSplitPart>();

			// At each position a column delimiter is tried first, so text matching both kinds
			// splits columns.
			while (strStart < source.Length)
			{
				nextstringlength = coltrie.GetLongestString(source, strStart);
				if (nextstringlength > 0)
				{
					// Applies any row break left pending by a row delimiter first, so this piece
					// lands in column 0 of the next row.
					MoveToNextRow(ref curCol, ref maxCol, ref curRow, ref PendingRow);
					// Empty pieces between adjacent delimiters are kept unless ignoreempty is set.
					if (strStart > runStart || !ignoreempty)
					{
						Parts.Add(new TSplitPart(runStart, strStart - runStart, curRow, curCol));
						curCol++;

						if (curCol > maxCol) maxCol = curCol;
					}
					strStart += nextstringlength;
					runStart = strStart;

					PendingRow = false;
				}
				else 
				{
					nextstringlength = rowtrie.GetLongestString(source, strStart);
					if (nextstringlength > 0)
					{
						// The run before a row delimiter becomes the last cell of the current row;
						// curCol is not advanced because the row ends here.
						if (strStart > runStart || !ignoreempty)
						{
							MoveToNextRow(ref curCol, ref maxCol, ref curRow, ref PendingRow);
							Parts.Add(new TSplitPart(runStart, strStart - runStart, curRow, curCol));
						}
						// The row change waits until the next piece is placed, so with ignoreempty
						// a trailing row delimiter adds no row and consecutive row delimiters
						// collapse into one break.
						PendingRow = true;

						strStart += nextstringlength;
						runStart = strStart;
					}
					else
						strStart++;
				}
			}
			// Adds the text after the last delimiter, or an empty final piece when the text ends
			// on a delimiter and empties are kept; "a,b;c" with "," and ";" gives a(0,0), b(0,1),
			// c(1,0) and a 2x2 result whose cell (1,1) gets the pad.
			if (runStart < source.Length || (runStart == source.Length && !ignoreempty))
			{
				MoveToNextRow(ref curCol, ref maxCol, ref curRow, ref PendingRow);
				Parts.Add(new TSplitPart(runStart, source.Length - runStart, curRow, curCol));

				curCol++;
				if (curCol > maxCol) maxCol = curCol;

			}
			// No piece was placed, for example when every piece was empty and ignored.
			if (maxCol == 0) return TFlxFormulaErrorValue.ErrNA;
		
			// Rows come from the last row index and columns from the widest row; cells no piece
			// reaches keep the pad value.
			object[,] Data = new object[curRow + 1, maxCol];
			Fill(Data, pad);

			foreach (TSplitPart p in Parts)
			{
				Data[p.Row, p.Col] = source.Substring(p.StartPos, p.Length);
			}

			return Data;
		}

		/// <summary>
		/// Widens MaxCol to include the current column, then performs a pending row break by moving
		/// to column 0 of the next row.
		/// </summary>
		private static void MoveToNextRow(ref int CurrentCol, ref int MaxCol, ref int CurrentRow, ref bool PendingRow)
		{
			if (CurrentCol + 1 > MaxCol)
			{
				MaxCol = CurrentCol + 1;
			}


			if (PendingRow)
			{
				CurrentRow++;
				CurrentCol = 0;
				PendingRow = false;
			}

		}
		/// <summary>
		/// True when any delimiter is exactly the empty string; null entries and a null array do
		/// not count.
		/// </summary>
		private bool IsEmpty(string[,] cdelim)
		{
			if (cdelim != null)
			{
				for (int r = 0; r < cdelim.GetLength(0); r++)
				{
					for (int c = 0; c < cdelim.GetLength(1); c++)
					{
						if (cdelim[r, c] == "") return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True for a null or zero-size array, or a single cell holding null.
		/// </summary>
		private bool IsNullOrMissArg(string[,] rdelim)
		{
			return rdelim == null || rdelim.GetLength(0) == 0 || rdelim.GetLength(1) == 0 || (rdelim.GetLength(0) == 1 && rdelim.GetLength(1) == 1 && rdelim[0,0] == null);
		}
		/// <summary>
		/// Sets every cell to Pad; a null array is left alone.
		/// </summary>
		private void Fill(object[,] Data, object Pad)
		{
			if (Data != null)
			{
				for (int r = 0; r < Data.GetLength(0); r++)
				{
					for (int c = 0; c < Data.GetLength(1); c++)
					{
						Data[r, c] = Pad;
					}
				}
			}
		}


		#endregion
    }

}
