namespace FlexCel.Core
{
	#region Using Directives

	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Globalization;
	using FlexCel.Core;

    #endregion

	#region Interface

	///<summary>
	///Represents a cell reference in A1 style format (ie. "A1", "H23:F23", or "[take_this_link.xls]Sheet1!$C$3:$D$3) also in R1C1 style format (ie "R1C1" "R[-4]C[3]").
	///The class can be set from a string and read in string representation.
	///</summary>
	[ToStruct]
	public partial class TCellAddress
	{
		/// <summary>
		/// The sheet name is stored unquoted; GetSheetRef adds quoting again when the reference is
		/// written out.
		/// </summary>
		private string FSheet;
		private int FRow;
		private int FCol;
		private bool FRowAbsolute;
		private bool FColAbsolute;


		///<summary>
		///Creates a new instance of the TCellAddress class with a default reference pointing at cell A1.
		///</summary>
		public TCellAddress()
		{
			FRow = 1;
			FCol = 1;
			FSheet = string.Empty;
		}

		///<overloads>
		///<summary>
		///Creates a new instance of the TCellAddress class with the specified values.
		///</summary>
		///<param name="aRow">The row in the spreadsheet starting from 1.</param>
		///<param name="aCol">The column in the spreadsheet starting from 1.</param>
		///</overloads>
		public TCellAddress(int aRow, int aCol)
		{
			FRow = aRow;
			FCol = aCol;
			FSheet = string.Empty;
		}

		///<param name="aRow">The row in the spreadsheet starting from 1.</param>
		///<param name="aCol">The column in the spreadsheet starting from 1.</param>
		///<param name="aRowAbsolute">True to use an absolute row reference (can only be used in formulas). $A$1 style references.</param>
		///<param name="aColAbsolute">True to use an absolute column reference (can only be used in formulas). $A$1 style references.</param>
		public TCellAddress(int aRow, int aCol, bool aRowAbsolute, bool aColAbsolute)
		{
			FRow = aRow;
			FCol = aCol;
			FSheet = string.Empty;
			FRowAbsolute = aRowAbsolute;
			FColAbsolute = aColAbsolute;
		}

		///<param name="aSheet">External sheet name (ie 'C:\Excel\MyFile.xls'Sheet1!$C$12:$E$8)</param>
		///<param name="aRow">The row in the spreadsheet starting from 1.</param>
		///<param name="aCol">The column in the spreadsheet starting from 1.</param>
		///<param name="aRowAbsolute">True to use an absolute row reference (can only be used in formulas). $A$1 style references.</param>
		///<param name="aColAbsolute">True to use an absolute column reference (can only be used in formulas). $A$1 style references.</param>
		public TCellAddress(string aSheet, int aRow, int aCol, bool aRowAbsolute, bool aColAbsolute)
		{
			FRow = aRow;
			FCol = aCol;
			FSheet = (aSheet == null)? string.Empty: aSheet;
			FRowAbsolute = aRowAbsolute;
			FColAbsolute = aColAbsolute;
		}

		///<param name="aCellRef">The cell reference in A1 style format (ie. "A1" "H23:F23" or "[take_this_link.xls]Sheet1!$C$3:$D$3")</param>
		public TCellAddress(string aCellRef)
		{
			CellRef = aCellRef;
		}

		///<summary>
		///Creates and returns a copy of this object.
		///</summary>
		public TCellAddress Clone()
		{
			return (TCellAddress)MemberwiseClone();
		}

		#region Properties

		/// <summary>
		/// External Sheet name.
		/// </summary>
		/// <example>
		/// External Sheet name (ie 'C:\Excel\MyFile.xls'Sheet1!$C$12:$E$8)
		/// </example>
		public string Sheet
		{
			get {return FSheet;}
			set {FSheet = value;}
		}

		///<summary>
		///Gets or sets the row part of the reference starting from 1.
		///</summary>
		public int Row
		{
			get {return FRow;}
			set
			{
				// The upper bound is Max_Rows + 1, so Max_Rows appears to be a zero-based maximum
				// and rows here are one-based.
				if (value < 1 || value > FlxConsts.Max_Rows + 1)
				{
					FlxMessages.ThrowException(FlxErr.ErrInvalidRow, value);
				}

				FRow = value;
			}
		}

		///<summary>
		///Gets or sets the column part of the reference starting from 1.
		///</summary>
		public int Col
		{
			get {return FCol;}
			set
			{
				// The same one-based bound rule as Row, using Max_Columns + 1.
				if (value < 1 || value > FlxConsts.Max_Columns + 1)
				{
					FlxMessages.ThrowException(FlxErr.ErrInvalidCol, value);
				}
				FCol = value;
			}
		}

		///<summary>
		///True to use an absolute row reference (can only be used in formulas). $A$1 style references. (ie. "$A1")
		///</summary>
		public bool RowAbsolute
		{
			get {return FRowAbsolute;}
			set {FRowAbsolute = value;}
		}

		///<summary>
		///True to use an absolute column reference (can only be used in formulas). $A$1 style references. (ie. "A$1")
		///</summary>
		public bool ColAbsolute
		{
			get {return FColAbsolute;}
			set {FColAbsolute = value;}
		}

		#endregion

		#region Class
		///<summary>
		///Returns true if the string is a reserved name in the spreadsheet and cannot be used for a defined name or function.
		///</summary>
		/// <param name="Name">The word to test if it is reserved.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "Exception is thrown in a different place.")]
		public static bool NameIsReserved(string Name)
		{
			// The A1 style and the current argument separator choose which names count as
			// reserved, so the answer can depend on the workbook's settings.
			return NameIsReserved(Name, FormulaWorkBook.ArgumentSeparatorString == FormulaWorkBook.UsArgumentSeparatorString, TReferenceStyle.A1);
		}

		///<overloads>
		///<summary>
		///Converts a number to "A", "B", "C"... "AA".. etc.
		///</summary>
		///<remarks>This method converts from a 1 based column number, as returned by FlexCel.Core.TCellAddress.DecodeColumn(string) to a column string.</remarks>
		///</overloads>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "Exception messages won't be translated for now.")]
		public static string EncodeColumn(int column)
		{
			// Worked example: 28 gives DivRem(27, 26) = 1 rem 1, which appends 'B', then DivRem(0,
			// 26) = 0 rem 0, which appends 'A'. The reversed result is "AB".
			int col = column;
			// Columns up to 26 are a single letter, so they skip the StringBuilder work.
			if (col <= 26) return (char)('A' + col - 1)  + string.Empty;
			StringBuilder ret = new StringBuilder(10);
			while (col > 0)
			{
				int rem;
				// Subtracting 1 before dividing is what makes this bijective base 26 with no zero
				// digit, so 26 becomes "Z" and 27 becomes "AA".
				col = Math.DivRem(col - 1, 26, out rem);
				ret.Append((char)('A' + rem));
			}
			// Letters are produced least significant first, so the buffer is reversed into the
			// result.
			int l = ret.Length;
			StringBuilder ret2 = new StringBuilder(l);
			ret2.Length = ret.Length;
			for (int i = 0; i < l; i++)
			{
				ret2[i] = ret[l - 1 - i];
			}
			return ret2.ToString();
		}

        ///<summary>
		///Converts a string with an excel column reference to an int.
		///</summary>
		///<param name="col">A,B,C, .. AB.. etc.</param>
		///<remarks>Returns 0 if the column string is invalid. The column is 1 based and will return with values from 1 to 16384.</remarks>
		public static int DecodeColumn(string col)
		{
			if (string.IsNullOrEmpty(col)) return 0;
			int ret;
			// ReadSimpleCol does not accept '$' here. Any character left over after the letters
			// makes the whole string invalid, so the method returns 0.
			int last = ReadSimpleCol(col, 0, false, out ret);
			if (last == col.Length) return ret;
			return 0;
		}

        #endregion

        #region Overrides
        /// <include file='TSize.xml' path='doc/ToString/*'/>
        public override string ToString()
		{
			return CellRef;
		}
		#endregion

		#region CellRef

		///<summary>
		///Gets or sets the cell reference for the object. CellRef must be a string in the format like "A1", "H23:F23" or "[take_this_link.xls]Sheet1!$C$3:$D$3"
		///</summary>
		public string CellRef
		{
			get
			{
				// The sheet prefix comes first, then the optional '$' before the column, then the
				// column letters, then the optional '$' before the row.
				StringBuilder ret = GetSheetRef();

				if (FColAbsolute) ret.Append(TFormulaMessages.TokenChar(TFormulaToken.FmAbsolute));

				ret.Append(EncodeColumn(Col));

				if (FRowAbsolute) ret.Append(TFormulaMessages.TokenChar(TFormulaToken.FmAbsolute));

				// The invariant culture keeps row digits ASCII whatever the thread culture is.
				ret.Append(Row.ToString(CultureInfo.InvariantCulture));

				return ret.ToString();
			}
			set
			{
				// On failure, TrySetCellRef may already have changed some fields before the
				// exception is thrown.
				if (!TrySetCellRef(value))
					FlxMessages.ThrowException(FlxErr.ErrInvalidAddress, value);
			}
		}

        private StringBuilder GetSheetRef()
        {
            StringBuilder ret = new StringBuilder();
            if (!string.IsNullOrEmpty(FSheet))
            {
                // The sheet is quoted before the separator is added, so names with special
                // characters can be parsed back by TryParseSheet.
                ret.Append(QuoteSheet(FSheet));
                ret.Append(TFormulaMessages.TokenString(TFormulaToken.FmSheetSep));
            }
            return ret;
        }

        /// <summary>
        /// Returns the cell reference in R1C1 format. (ie. "R1C1" "R[-1]C[0]").
        /// </summary>
        /// <param name="cellRow">The 1 based row of the cell where this reference is originated.</param>
        /// <param name="cellCol">The 1 based column of the cell where this reference is originated.</param>
        public string CellRefR1C1(int cellRow, int cellCol)
        {
            StringBuilder ret = GetSheetRef();
            return ret.ToString() + GetR1C1Ref(Row, Col, cellRow - 1, cellCol - 1, RowAbsolute, ColAbsolute);
        }


        ///<overloads>
        ///<summary>
        ///Assigns a A1 style cell reference from the specified string to the current instance. It will set this object reference to an invalid value (rangeref; E3; bb;...) if the string cannot be converted to a valid address.
        ///</summary>
        ///<param name="value">The cell reference string in A1 style format (ie. "A1" "H23:F23" or "[take_this_link.xls]Sheet1!$C$3:$D$3")</param>A boolean value indicating whether the value could be converted into a valid instance of TCellAddress.
        ///<returns>True if conversion succeeds, else false.</returns>
        ///</overloads>
        public bool TrySetCellRef(string value)
        {
            // A1 references do not depend on the origin cell, so 1,1 is only a placeholder for the
            // R1C1 overload.
            return TrySetCellRef(value, TReferenceStyle.A1, 1, 1); //This data doesn't get saved, so it is ok.
        }

        ///<include file='Doc.xml' path='doc/Out/*'/>
        public static bool TryParseSheet(string value, out string sheet, out string rest)
        {
            sheet = string.Empty;
            rest = value;

            string sepstr = TFormulaMessages.TokenString(TFormulaToken.FmSheetSep);
            // This is the first separator, so only the text before it is treated as the sheet
            // part. If there is no separator, the whole value is the rest and the sheet is empty.
            int p = rest.IndexOf(sepstr, StringComparison.OrdinalIgnoreCase);
            if (p >= 0)
            {
                sheet = rest.Substring(0, p);
                // An empty sheet part before the separator is kept as an empty sheet rather than
                // rejected.
                if (sheet.Length > 0)
                {
                    if (!TryUnquote(sheet, out string tunquoted, out _)) return false;
                    sheet = tunquoted;
                }
                rest = rest.Substring(p + sepstr.Length);
            }
            return true;
        }

        ///<include file='Doc.xml' path='doc/Out/*'/>
        internal static bool TryUnquote(string sheetName, out string Sheets, out int i)
        {
            // A quoted name uses a doubled quote character as an escaped quote. For example,
            // 'a''b' unquotes to a'b.
            char QuoteSheetChar = TFormulaMessages.TokenChar(TFormulaToken.FmSheetQuote);

            i = 0;
            Sheets = null;
            // An empty name fails, as does a single quote with nothing after it.
            if (sheetName.Length < 1) return false;
            if (sheetName[0] == QuoteSheetChar)
            {
                if (sheetName.Length < 2) return false;

                StringBuilder s = new StringBuilder();
                i = 1;
                // The loop stops one character before the end, so the lookahead i + 1 never runs
                // past the string.
                while (i < sheetName.Length - 1)
                {
                    if (sheetName[i] == QuoteSheetChar)
                    {
                        if (sheetName[i + 1] == QuoteSheetChar) i++;
                        else break;
                    }
                    s.Append(sheetName[i]);

                    i++;
                }
                // On return, i indexes the character right after the closing quote.
                // TryParseAddress expects the sheet separator there.
                i++; //skip the closing '
                Sheets = s.ToString();
            }
            else
            {
                // An unquoted name runs up to the last sheet separator. If there is none, it runs
                // to the end of the string, and i is set to that length.
                i = sheetName.LastIndexOf(TFormulaMessages.TokenChar(TFormulaToken.FmSheetSep));
                if (i < 0) i = sheetName.Length;
                Sheets = sheetName.Substring(0, i);
            }
            return true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "FlexCel.Core.TCellAddress.TrySetCellRef(System.String)")]
        private bool ParseA1Address(string v)
        {
            char QuoteChar = TFormulaMessages.TokenChar(TFormulaToken.FmAbsolute);
            // A leading absolute marker makes the column absolute and is skipped before the
            // letters are read.
            FColAbsolute = v.Length > 0 && v[0] == QuoteChar;
            int start = 0;
            if (FColAbsolute) start++;

            int col = 0;
            start = ReadSimpleCol(v, start, true, out col);
            if (start < 0) return false;
            // The Col setter range-checks again, so an out-of-range value throws instead of
            // returning false.
            Col = col;

            // A second marker between the letters and the digits makes the row absolute.
            FRowAbsolute = v.Length > start && v[start] == QuoteChar;
            if (FRowAbsolute) start++;

            int row = 0;
            start = ReadSimpleRow(v, start, out row);
            if (start < 0) return false;
            Row = row;

            return true;
        }

        private static bool PeekChar(int ParsePos, string Fw, ref char c)
        {
            // PeekChar returns false at the end of the string and leaves c unchanged, so callers
            // still see the previous character.
            if (ParsePos >= Fw.Length) return false;
            c = Fw[ParsePos];
            return true;
        }

        /// <summary>
        /// NextCharPc always advances and throws once the position reaches MaxFormulaLen.
        /// </summary>
        private static void NextCharPc(ref int ParsePos, string Fw, int MaxFormulaLen)
        {
            ParsePos++;
            if (ParsePos >= MaxFormulaLen)
            {
                FlxMessages.ThrowException(FlxErr.ErrDataInvalid, Fw);
            }
        }

        private static void NextChar(ref int ParsePos, string Fw, int MaxFormulaLen)
        {
            // Unlike NextCharPc, NextChar does not advance past the end of the string.
            if (ParsePos >= Fw.Length) return;

            ParsePos++;
            if (ParsePos >= MaxFormulaLen)
            {
                FlxMessages.ThrowException(FlxErr.ErrDataInvalid, Fw);
            }
        }

        ///<summary>
        ///Reads an R1C1 reference to a row or a column.
        ///</summary>
        ///<param name="Fw">The string reference.</param>
        ///<param name="ParsePos">Position in the string to read.</param>
        ///<param name="RC">Indicates to read the row ('R') or the column ('C').</param>
        ///<param name="RowOrCol">The value of the read Row or Col.</param>
        ///<param name="CurrentRowOrCol">The row or the column of the original cell (to convert R[2] to "normal" references).</param>
        ///<param name="MaxRowOrCol">The max row or column in the spreadsheet.</param>
        ///<param name="LocalRowColAbs">true when this refernce is relative in R1C1 notation (ie R[1], R[-3]).</param>
        private static bool ReadRowOrCol(string Fw, ref int ParsePos, char RC, ref int RowOrCol, int MaxRowOrCol, out bool LocalRowColAbs, int CurrentRowOrCol, int MaxFormulaLen)
        {
            // On a false return, or when an exception is thrown, the finally block puts ParsePos
            // back to where it was, so a failed row read does not consume input before the column
            // read.
            int saveParsePos = ParsePos;
            bool restoreParsePos = true;
            try
            {
                char c = '\0';
                LocalRowColAbs = false;

                if (!PeekChar(ParsePos, Fw, ref c) || char.ToUpperInvariant(c) != RC)
                {
                    return false;
                }
                NextCharPc(ref ParsePos, Fw, MaxFormulaLen);
                bool neg = false;
                if (PeekChar(ParsePos, Fw, ref c) && c == TFormulaMessages.TokenChar(TFormulaToken.fmRelOpen))
                {
                    LocalRowColAbs = true;
                    NextCharPc(ref ParsePos, Fw, MaxFormulaLen);
                    if (PeekChar(ParsePos, Fw, ref c) && c == '-')
                    {
                        neg = true;
                        NextCharPc(ref ParsePos, Fw, MaxFormulaLen);
                    }
                }

                RowOrCol = 0;
                bool hasDigits = false;
                // The guard stops accumulating once the value exceeds MaxRowCount, which keeps the
                // digit loop from overflowing int.
                while (PeekChar(ParsePos, Fw, ref c) && Char.IsDigit(c) && RowOrCol <= FlxConsts.MaxRowCount)
                {
                    NextCharPc(ref ParsePos, Fw, MaxFormulaLen);
                    hasDigits = true;
                    RowOrCol = RowOrCol * 10 + (c - 48);
                }
                if (LocalRowColAbs)
                {
                    if (c != TFormulaMessages.TokenChar(TFormulaToken.fmRelClose)) return false;
                    NextChar(ref ParsePos, Fw, MaxFormulaLen);
                }
                if (LocalRowColAbs)
                {
                    if (neg) RowOrCol = -RowOrCol;
                    // CurrentRowOrCol is zero-based, so adding 1 gives the one-based target. For
                    // example, origin index 4 with an offset of -1 gives 4 + 1 - 1 = 4.
                    RowOrCol = CurrentRowOrCol + 1 + RowOrCol;
                    // Offsets that fall outside the sheet wrap around by MaxRowOrCol instead of
                    // failing.
                    while (RowOrCol <= 0)
                        RowOrCol += MaxRowOrCol;
                    while (RowOrCol > MaxRowOrCol)
                        RowOrCol -= MaxRowOrCol;
                }
                // A bare R or C with no number refers to the origin's own row or column and is
                // treated as relative.
                if (!hasDigits)
                {
                    RowOrCol = CurrentRowOrCol + 1;
                    LocalRowColAbs = true;
                }
                restoreParsePos = false;
                return true;
            }
            finally
            {
                if (restoreParsePos) ParsePos = saveParsePos;
            }
        }

        internal static bool ReadR1C1Ref(string Fw, ref int ParsePos, bool ForceAbs, int CurrentRow, int CurrentCol, ref bool RowAbs, ref bool ColAbs, out int Row, out int Col, ref bool IsFullRowRange, ref bool IsFullColRange, int MaxFormulaLen)
        {
            Row = 0; Col = 0;
            bool localRowAbs, localColAbs;

            bool readRow = ReadRowOrCol(Fw, ref ParsePos, TFormulaMessages.TokenChar(TFormulaToken.fmR), ref Row, FlxConsts.Max_Rows + 1, out localRowAbs, CurrentRow, MaxFormulaLen);
            bool readCol = ReadRowOrCol(Fw, ref ParsePos, TFormulaMessages.TokenChar(TFormulaToken.fmC), ref Col, FlxConsts.Max_Columns + 1, out localColAbs, CurrentCol, MaxFormulaLen);
            // Either part alone is accepted. A missing column means a whole row, and a missing row
            // means a whole column.
            if ((!readRow) && !(readCol)) return false;

            // When ForceAbs is false, the caller's RowAbs and ColAbs values are left unchanged.
            if (ForceAbs)
            {
                RowAbs = !localRowAbs;
                ColAbs = !localColAbs;
            }

            IsFullRowRange = !readCol;
            IsFullColRange = !readRow;
            return true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#", Justification = "Needed to determine full row and columns.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#", Justification = "Needed to determine full row and columns.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "FlexCel.Core.TCellAddress.TrySetCellRef(System.String)")]
        private bool ParseR1C1Address(string v, int cellRow, int cellCol, bool allowPartialR1C1Match, out bool IsFullRowRange, out bool IsFullColRange, out bool FullyParsed)
        {
            FullyParsed = false;
            IsFullRowRange = false; IsFullColRange = false;
            int p = 0;
            // The origin is converted to zero-based here, because ReadRowOrCol adds 1 back.
            bool ret = ReadR1C1Ref(v, ref p, true, cellRow - 1, cellCol - 1, ref FRowAbsolute, ref FColAbsolute, out FRow, out FCol, ref IsFullRowRange, ref IsFullColRange, FlxConsts.Max_FormulaLen);
            if (!ret) return false;

            string remaining = p < v.Length ? v.Substring(p) : string.Empty;
            // Trailing whitespace still counts as fully parsed.
            FullyParsed = remaining.Trim().Length == 0;
            if (!allowPartialR1C1Match && !FullyParsed) { return false; }
            return true;
        }

        ///<overloads>
        ///<summary>
        ///Assigns a cell reference from the specified string to the current instance depending on the current ReferenceStyle for this workbook.
        ///If the string can be parsed to a valid reference, it will set its reference to it, else it will set it to indetereminate, and the method
        ///will return false.
        ///</summary>
        ///<param name="value">The cell reference string in A1 or R1C1 style format. (ie. "A1", "H23:F23" or in R1C1 format "R1C1", "R[-4]C[3]", etc...)</param>
        ///<param name="referenceStyle">Sets this cell reference in a specified ReferenceStyle (A1 or R1C1).</param>
        ///<param name="cellRow">The row of the cell where this reference is originated. (1 based)</param>
        ///<param name="cellCol">The column of the cell where this reference is originated. (1 based)</param>
        ///</overloads>
        public bool TrySetCellRef(string value, TReferenceStyle referenceStyle, int cellRow, int cellCol)
        {
            return TrySetCellRef(value, referenceStyle, cellRow, cellCol, false, out _, out _, out _);
        }

        internal bool TrySetCellRef(string value, TReferenceStyle referenceStyle, int cellRow, int cellCol, bool allowPartialR1C1Match, out bool IsFullRowRange, out bool IsFullColRange, out bool FullyParsed)
        {
            IsFullRowRange = false; IsFullColRange = false; FullyParsed = false;
            // The sheet is parsed into FSheet first, so it stays set even if the address part then
            // fails.
            if (!ParseSheet(value, out string v)) return false;
            if (referenceStyle == TReferenceStyle.R1C1)
            {
                return ParseR1C1Address(v, cellRow, cellCol, allowPartialR1C1Match, out IsFullRowRange, out IsFullColRange, out FullyParsed);
            }
            else return ParseA1Address(v);
        }

        private bool ParseSheet(string value, out string v)
        {
            return TryParseSheet(value, out FSheet, out v);
        }

        ///<summary>
        ///This method is used by the FormulaParser to parse a cell address.
        ///</summary>
        ///<param name="CellRef">Cell ref in A1 style to be converted, without any external references or quotes.</param>
        ///<param name="allowAbsolute">True to allow $ in the address.</param>
        ///<param name="StrStart">Where to start parsing</param>
        /// <param name="aCol">Int where to set the column.</param>
        ///<returns>The next position to parse or -1 if this is not a valid cellref.</returns>
        internal static int ReadSimpleCol(string CellRef, int StrStart, bool allowAbsolute, out int aCol)
        {
            aCol = 0;
            int i = StrStart;
            while (i < CellRef.Length)
            {
                char c = CellRef[i];
                // A '$' anywhere in the letters is skipped when allowed, and it does not count
                // toward the letter limit check.
                if (c == '$' && allowAbsolute) i++;
                else
                {
                    // This folds ASCII lowercase to uppercase, so "ab" and "AB" both give 28.
                    if (c >= 'a' && c <= 'z') c = (char)(c - 32);
                    if (c < 'A' || c > 'Z') break;
                    // The length is checked before multiplying, which keeps aCol from overflowing
                    // on long letter runs.
                    if (i - StrStart > FlxConsts.Max_LettersInColumnName) return -1;
                    aCol *= 26;
                    // Each letter maps A to 1 through Z to 26. For example, "AB" gives 1*26 + 2 =
                    // 28.
                    aCol += (c + 1 - 65);
                    i++;
                }
            }

            // No letters means aCol is 0, which is rejected.
            if (aCol < 1 || aCol > FlxConsts.Max_Columns + 1) return -1;
            return i;
        }

        ///<summary>
        ///This method is used by the FormulaParser to parse a cell address.
        ///</summary>
        ///<param name="CellRef">Cell ref in A1 style to be converted, without any external references or quotes.</param>
        ///<param name="StrStart">Where to start parsing</param>
        /// <param name="aRow">Int where to set the row.</param>
        ///<returns>The next position to parse or -1 if this is not a valid cellref.</returns>
        internal static int ReadSimpleRow(string CellRef, int StrStart, out int aRow)
        {
            aRow = 0;
            int i = StrStart;
            while (i < CellRef.Length)
            {
                char c = CellRef[i];
                // Any non-digit character fails the whole row, so the row must reach the end of
                // the string.
                if (c < '0' || c > '9') return -1;

                aRow *= 10;
                aRow += (c - '0');
                // Checking the bound after each digit stops overflow on long digit strings.
                if (aRow > FlxConsts.Max_Rows + 1) return -1;
                i++;
            }
            // An empty digit run leaves aRow at 0 and is rejected.
            if (aRow < 1 || aRow > FlxConsts.Max_Rows + 1) return -1;
            return i;
        }

        internal static string GetR1C1Ref(int Row, int Col, int CellRow, int CellCol, bool RowAbs, bool ColAbs)
        {
            string R = TFormulaMessages.TokenString(TFormulaToken.fmR);
            R += GetR1SimpleRef(Row, CellRow, RowAbs);
            R += TFormulaMessages.TokenString(TFormulaToken.fmC);
            R += GetR1SimpleRef(Col, CellCol, ColAbs);

            return R;
        }

        internal static string GetR1SimpleRef(int RowCol, int CellRowCol, bool Abs)
        {
            if (Abs)
            {
                // Absolute parts are written as the plain one-based number.
                return (RowCol).ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                // CellRowCol is zero-based. For example, row 5 from origin index 2 gives 5 - 1 - 2
                // = 2, written as an offset inside the relative brackets.
                int RelRow = RowCol - 1 - CellRowCol;
                // A zero offset is omitted, so the same row gives just "R".
                if (RelRow == 0) return string.Empty;
                return TFormulaMessages.TokenString(TFormulaToken.fmRelOpen) + RelRow.ToString(CultureInfo.CurrentCulture) + TFormulaMessages.TokenString(TFormulaToken.fmRelClose);
            }
        }

        #endregion

        #region Overrides

        /// <include file='TSize.xml' path='doc/GetHashCode/*'/>

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
        public override int GetHashCode()
        {
            return HashCoder.GetHashObj(FRow, FCol, FRowAbsolute, FColAbsolute, FSheet);

        }
        #endregion
    }
    #endregion
}
