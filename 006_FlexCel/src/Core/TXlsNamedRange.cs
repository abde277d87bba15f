using System;
using System.Collections.Generic;
namespace FlexCel.Core
{
    /// <summary>
    /// Represents a named range.
    /// It contains from the simplest case of a named reference, to more complex named formulas.
    /// For example: Why not just use a name like A1 for row1, column A?, while its true that this
    /// will work on .xls files, this won't work on .xlsx, as A1 is reserved.
    /// </summary>
    [ToStruct]
    public class TXlsNamedRange: TXlsCellRange
    {
		internal TXlsNamedRange(string aName, int aSheetIndex, int aFirstRow, int aFirstCol, int aLastRow, int aLastCol, int aOptionFlags, string aRangeFormula):
			base(aFirstRow, aFirstCol, aLastRow, aLastCol)
		{
			Name = aName;
			SheetIndex = aSheetIndex;
			// Names built through this constructor start as global (-1) unless a public overload
			// overwrites NameSheetIndex.
			NameSheetIndex = -1;
			OptionFlags = aOptionFlags;
			RangeFormula = aRangeFormula;
		}
		/// <summary>
		/// Initialices a new instance ot TName class.
		/// </summary>
		/// <param name="aName">Name of the range.</param>
		/// <param name="aNameSheetIndex">0 based index of the sheet where the name is visible. Use > Workbook.SheetCount to make it global. -2 or -1 is invalid.</param>
		/// <param name="aSheetIndex">0 based Sheet. May be ignored</param>
		/// <param name="aFirstRow">First Row of the range. (0 based)</param>
		/// <param name="aFirstCol">First Column of the range (0 based).</param>
		/// <param name="aLastRow">Last Row of the range (0 based).</param>
		/// <param name="aLastCol">Last Column of the range (0 based).</param>
		/// <param name="aOptionFlags">Option Flags. Ignored.</param>
		/// <param name="aRangeFormula">Set it null to ignore the use of a formula.</param>
		public TXlsNamedRange(string aName, int aNameSheetIndex, int aSheetIndex, int aFirstRow, int aFirstCol, int aLastRow, int aLastCol, int aOptionFlags, string aRangeFormula)
			: this(aName, aSheetIndex, aFirstRow,  aFirstCol,  aLastRow,  aLastCol,  aOptionFlags, aRangeFormula)
		{
			NameSheetIndex = aNameSheetIndex;
		}

        /// <summary>
        /// Initialices a new instance ot TName class.
        /// </summary>
        /// <param name="aName">Name of the range.</param>
        /// <param name="aNameSheetIndex">0 based index of the sheet where the name is visible. Use > Workbook.SheetCount to make it global. -2 or -1 is invalid.</param>
        /// <param name="aSheetIndex">0 based Sheet. May be ignored</param>
        /// <param name="aFirstRow">First Row of the range. (0 based)</param>
        /// <param name="aFirstCol">First Column of the range (0 based).</param>
        /// <param name="aLastRow">Last Row of the range (0 based).</param>
        /// <param name="aLastCol">Last Column of the range (0 based).</param>
        /// <param name="aOptionFlags">Option Flags. Ignored.</param>
        /// <param name="aRangeFormula">Set it null to ignore the use of a formula.</param>
        /// <param name="aComment">A comment for the named range.</param>
        internal TXlsNamedRange(string aName, int aNameSheetIndex, int aSheetIndex, int aFirstRow, int aFirstCol, int aLastRow, int aLastCol, int aOptionFlags, string aRangeFormula, string aComment)
            : this(aName, aSheetIndex, aFirstRow, aFirstCol, aLastRow, aLastCol, aOptionFlags, aRangeFormula)
        {
            NameSheetIndex = aNameSheetIndex;
            Comment = aComment;
        }

		/// <summary>
		/// Initialices a new instance ot TName class.
		/// </summary>
		/// <param name="aName">Name of the range.</param>
		/// <param name="aNameSheetIndex">0 based index of the sheet where the name is visible. Use > Workbook.SheetCount to make it global. -2 or -1 is invalid.</param>
		/// <param name="aSheetIndex">0 based Sheet. May be ignored</param>
		/// <param name="aFirstRow">First Row of the range. (0 based)</param>
		/// <param name="aFirstCol">First Column of the range (0 based).</param>
		/// <param name="aLastRow">Last Row of the range (0 based).</param>
		/// <param name="aLastCol">Last Column of the range (0 based).</param>
		/// <param name="aOptionFlags">Option Flags. Ignored.</param>
		public TXlsNamedRange(string aName, int aNameSheetIndex, int aSheetIndex, int aFirstRow, int aFirstCol, int aLastRow, int aLastCol, int aOptionFlags)
			: this(aName, aSheetIndex, aFirstRow,  aFirstCol,  aLastRow,  aLastCol,  aOptionFlags, null)
		{
			NameSheetIndex = aNameSheetIndex;
		}

		/// <summary>
		/// Initialices a new instance ot TName class.
		/// </summary>
		/// <param name="aName">Name of the range.</param>
		/// <param name="aNameSheetIndex">0 based index of the sheet where the name is visible. Use > Workbook.SheetCount to make it global. -2 or -1 is invalid.</param>
		/// <param name="aOptionFlags">Option Flags. Ignored.</param>
		/// <param name="aRangeFormula">Formula of the range. Can be set to null.</param>
        public TXlsNamedRange(string aName, int aNameSheetIndex, int aOptionFlags, string aRangeFormula)
            : this(aName, -1, 0, 0, 0, 0, aOptionFlags, aRangeFormula)
		{
			NameSheetIndex = aNameSheetIndex;
		}

		/// <summary>
		/// Initialices a new instance ot TName class.
		/// Crates a default instance meant to be loaded by a flxreader.
		/// </summary>
        public TXlsNamedRange()
        {
            // This constructor leaves NameSheetIndex at 0, not -1, and RangeFormula and Comment at
            // null.
            Name = string.Empty;
            SheetIndex = -1;
            OptionFlags = 0;
        }

        /// <summary>
        /// Built once and shared by InvalidUnicodeName and InvalidUnicodeChar. Both only read it,
        /// so the array must not be changed after creation.
        /// </summary>
        private static readonly char[] InvalidChars = NameInvalidChars();

		private string FName;
		/// <summary>
		/// Name of the range.
		/// </summary>

		public string Name
		{
			get { return FName; }
			set { FName = value; }
		}

		private int FSheetIndex;
        /// <summary>
        /// Sheet this name refers to or -1 if a wb name. Has no effect on .xlsx files.
        /// </summary>
		public int SheetIndex
		{
			get { return FSheetIndex; }
			set { FSheetIndex = value; }
		}

		private int FNameSheetIndex;
        /// <summary>
        /// 0 based Index of the sheet where the name is visible, or -1 if the name is global.
        /// </summary>
		public int NameSheetIndex
		{
			get { return FNameSheetIndex; }
			set { FNameSheetIndex = value; }
		}

		private int FOptionFlags;
		/// <summary>
		/// Option flags that determine the options for a name, for example, if the name is a vba name, or a parameter, function, etc.
		/// </summary>
		public int OptionFlags
		{
			get { return FOptionFlags; }
			set { FOptionFlags = value; }
		}

		private string FRangeFormula;
		/// <summary>
		/// Formula that has the range.
		/// If this is not a formula (it was loaded with Excel 4 macros), this returns null.
		/// </summary>
		public string RangeFormula
		{
			get { return FRangeFormula; }
			set { FRangeFormula = value; }
		}

		/// <summary>
		/// If set to true, it won't be displayed in the names dialog.
		/// </summary>
		public bool Hidden
		{
			// Each boolean flag property owns one bit of OptionFlags; setting it leaves every
			// other bit untouched.
			get {return (OptionFlags & 0x1) != 0;}
			set {if (value) OptionFlags |= 0x1; else OptionFlags &=~0x1;}
		}

		/// <summary>
		/// True if this name is a user defined function.
		/// </summary>
		public bool Function
		{
			get {return (OptionFlags & 0x2) != 0;}
			set {if (value) OptionFlags |= 0x2; else OptionFlags &=~0x2;}
		}

		/// <summary>
		/// True if this NAME is a command equivalent macro (defined in a VBA module)
		/// </summary>
		public bool VisualBasicProc
		{
			get {return (OptionFlags & 0x4) != 0;}
			set {if (value) OptionFlags |= 0x4; else OptionFlags &=~0x4;}
		}

		/// <summary>
		/// True if this is a macro name (defined in a VBA module)
		/// </summary>
		public bool Proc
		{
			get {return (OptionFlags & 0x8) != 0;}
			set {if (value) OptionFlags |= 0x8; else OptionFlags &=~0x8;}
		}

		/// <summary>
		/// True if the formula is an Excel 4 macro or a user defined function.
		/// </summary>
		public bool CalcExp
		{
			get {return (OptionFlags & 0x10) != 0;}
			set {if (value) OptionFlags |= 0x10; else OptionFlags &=~0x10;}
		}
		/// <summary>
		/// True if this is a built in Excel name.
		/// </summary>
		public bool BuiltIn
		{
			get {return (OptionFlags & 0x20) != 0;}
			set {if (value) OptionFlags |= 0x20; else OptionFlags &=~0x20;}
		}

		/// <summary>
		/// The function group this name belongs to (useful only with Excel 4 macro extensions).
		/// </summary>
		public TFunctionGroup FunctionGroup
		{
			// FunctionGroup occupies bits 6 to 11 of OptionFlags. For example, flags 0xC0 give
			// group 3.
			get {return (TFunctionGroup)((OptionFlags >> 6) & 0x3F);}
			set
			{
				// The six group bits are cleared before writing, so the old group never leaks into
				// the new one. The value is also masked to 6 bits, so it cannot spill into
				// PublishToServer (0x1000).
				OptionFlags = OptionFlags & ~0xFC0;
				OptionFlags = OptionFlags | (((int)value & 0x3F) << 6);
			}
		}

		/// <summary>
		/// True if the name is published to the server.
		/// </summary>
		public bool PublishToServer
		{
			get {return (OptionFlags & 0x1000) != 0;}
			set {if (value) OptionFlags |= 0x1000; else OptionFlags &=~0x1000;}
		}

		/// <summary>
		/// True if the name is a workbook parameter.
		/// </summary>
		public bool WorkbookParameter
		{
			get {return (OptionFlags & 0x2000) != 0;}
			set {if (value) OptionFlags |= 0x2000; else OptionFlags &=~0x2000;}
		}

    /// <summary>
    /// An attached comment to the named range.
    /// </summary>
    private string FComment;
    public string Comment
    {
      get {return FComment;}
      set {FComment = value;}
    }

		/// <summary>
		/// Returns true if both ranges are equal.
		/// </summary>
		/// <param name="o1"></param>
		/// <param name="o2"></param>
		/// <returns></returns>
		public static bool operator==(TXlsNamedRange o1, TXlsNamedRange o2)
		{
			// Two null references are equal; a null and a non-null are not. The casts to object
			// keep these checks from calling this operator again.
			if ((object)o1 == null) return (object)o2 == null;
			return o1.Equals(o2);
		}

 		/// <summary>
		/// Returns true if both ranges are not equal.
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <returns></returns>
		public static bool operator!=(TXlsNamedRange s1, TXlsNamedRange s2)
		{
			// The exact inverse of ==, including the null cases.
			if ((object)s1 == null) return (object)s2 != null;
			return !s1.Equals(s2);
		}

		/// <summary>
		/// Gets the hash for this range.
		/// </summary>
		/// <returns>Hash code for this range.</returns>
		public override int GetHashCode()
		{
			// The hash combines the cell bounds, Name and RangeFormula. Flags, the sheet indexes
			// and Comment do not take part.
			int m = base.GetHashCode();
			int n = FName != null? FName.GetHashCode(): 0;
            int o = FRangeFormula != null ? FRangeFormula.GetHashCode(): 0;

			return HashCoder.GetHash(m, n, o);
        }

        /// <summary>
        /// Returns one of the internal names from an InternalNameRange enumeration.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetInternalName(InternalNameRange name)
        {
            // The enum value is used directly as the character code. That is why GetXlsxInternal
            // can cast the single character back to InternalNameRange.
            char c = (char)name;
            return c.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

		/// <summary>
		/// Returns the name of the range.
		/// </summary>
		public override string ToString()
		{
			// Built-in single-character names are shown in their xlsx form, and an empty or null
			// name is shown as "Name".
			string n = GetXlsxInternal(Name);
			if (string.IsNullOrEmpty(n)) n= "Name";
            // The formula wins when present; otherwise the cell range text is used.
            return n + " = " + (string.IsNullOrEmpty(FRangeFormula) ? base.ToString() : FRangeFormula);
		}

		/// <summary>
		/// Maps an xlsx built-in name such as "_xlnm.Print_Area" to its one-character binary code,
		/// and sets IsInternal. Matching is exact and case-sensitive. Any other text is returned as
		/// is, with IsInternal false.
		/// </summary>
		internal static string GetInternal(string defname, out bool IsInternal)
		{
			IsInternal = true;
			switch(defname)
			{
				case "_xlnm.Print_Area":
					return GetInternalName(InternalNameRange.Print_Area);
				case "_xlnm.Print_Titles":
					return GetInternalName(InternalNameRange.Print_Titles);
				case "_xlnm.Auto_Open":
					return GetInternalName(InternalNameRange.Auto_Open);
				case "_xlnm.Auto_Close":
					return GetInternalName(InternalNameRange.Auto_Close);
				case "_xlnm.Sheet_Title":
					return GetInternalName(InternalNameRange.Sheet_Title);
				case "_xlnm.Extract":
					return GetInternalName(InternalNameRange.Extract);
				case "_xlnm.Database":
					return GetInternalName(InternalNameRange.Database);
				case "_xlnm.Criteria":
					return GetInternalName(InternalNameRange.Criteria);
				case "_xlnm.Recorder":
					return GetInternalName(InternalNameRange.Recorder);
				case "_xlnm.Data_Form":
					return GetInternalName(InternalNameRange.Data_Form);
				case "_xlnm.Auto_Activate":
					return GetInternalName(InternalNameRange.Auto_Activate);
				case "_xlnm.Auto_Deactivate":
					return GetInternalName(InternalNameRange.Auto_Deactivate);
				case "_xlnm.Consolidate_Area":
					return GetInternalName(InternalNameRange.Consolidate_Area);
				case "_xlnm._FilterDatabase":
					return GetInternalName(InternalNameRange.Filter_DataBase);
			}

			// Reached only when no built-in name matched.
			IsInternal = false;
			return defname;
		}

		internal static string GetXlsxInternal(string biff8Name)
		{
			// Null and empty names pass straight through, so the caller sees the same value it
			// passed in.
			if (string.IsNullOrEmpty(biff8Name)) return biff8Name;
			// Only a name that is a single character no higher than 0x0D is treated as a built-in
			// code. Longer names, and single characters above 0x0D, come back unchanged.
			if (biff8Name.Length == 1 && biff8Name[0] <= 0x0D)
			{
				switch ((InternalNameRange)biff8Name[0])
				{
					case InternalNameRange.Consolidate_Area:
						return "_xlnm.Consolidate_Area";
					case InternalNameRange.Auto_Open:
						return "_xlnm.Auto_Open";
					case InternalNameRange.Auto_Close:
						return "_xlnm.Auto_Close";
					case InternalNameRange.Extract:
						return "_xlnm.Extract";
					case InternalNameRange.Database:
						return "_xlnm.Database";
					case InternalNameRange.Criteria:
						return "_xlnm.Criteria";
					case InternalNameRange.Print_Area:
						return "_xlnm.Print_Area";
					case InternalNameRange.Print_Titles:
						return "_xlnm.Print_Titles";
					case InternalNameRange.Recorder:
						return "_xlnm.Recorder";
					case InternalNameRange.Data_Form:
						return "_xlnm.Data_Form";
					case InternalNameRange.Auto_Activate:
						return "_xlnm.Auto_Activate";
					case InternalNameRange.Auto_Deactivate:
						return "_xlnm.Auto_Deactivate";
					case InternalNameRange.Sheet_Title:
						return "_xlnm.Sheet_Title";
					case InternalNameRange.Filter_DataBase:
						return "_xlnm._FilterDatabase";
				}
			}
			return biff8Name;

		}

		private static bool InvalidUnicodeName(string Name)
		{
			// True when any character of the name appears in InvalidChars. The name must not be
			// null.
			if (Name.IndexOfAny(InvalidChars) < 0) return false;
			return true;
		}

        internal static bool InvalidUnicodeChar(char c)
        {
            for (int i = 0; i < InvalidChars.Length; i++)
            {
                if (c == InvalidChars[i]) return true;
            }
            return false;
        }

		private static char[] NameInvalidChars()
		{
			// The table has 77 entries: 32 control characters at 0 to 0x1F, twelve punctuation
			// slots at 0x20 to 0x2B, 32 slots at 0x2C to 0x4B for the characters 0x90 to 0xAF, and
			// a tab at 76. Changing a group's size shifts every later index, so the array length
			// must change with it.
			char[] res = new char[77];

            // Control characters
			for (int i = 0; i < 0x20; i++)
				res[i] = (char)i;

            // Illegal characters
			res[0x20] = '[';
			res[0x21] = ']';
			res[0x22] = ':';
			res[0x23] = '\\';
			res[0x24] = '?';
			res[0x25] = '*';
			res[0x26] = '/';
            res[0x27] = '\'';
            res[0x28] = '\\';
			res[0x29] = '/';
			res[0x2A] = '?';
			res[0x2B] = '*';
			for (int i = 0x90; i < 0xB0; i++)
			{
				switch (i - 0x90)
				{
					case 0x0: //0x90
					case 0x3: //0x93
					case 0x6: //0x96
					case 0x7: //0x97
					case 0x9: //0x99
					case 0xE: //0x9E	
					case 0xF: //0x9F
					case 0x10: //0xA0
					case 0x11: //0xA1
					case 0x12: //0xA2
					case 0x13: //0xA3
					case 0x15: //0xA5
					case 0x16: //0xA6	
					case 0x17: //0xA7
					case 0x18: //0xA8
					case 0x19: //0xA9
					case 0x1B: //0xAB
					case 0x1C: //0xAC
					case 0x1D: //0xAD
					case 0x1E: //0xAE
						// Characters in 0x90 to 0xAF that take this branch are stored as a space
						// instead of themselves. So those characters are not rejected, while the
						// space character itself is. For example, 0xA0 lands at index 0x2C + 0x10
						// = 0x3C as ' '.
						res[0x2C + i - 0x90] = ' ';
						break;
					default:
						// Every other character in 0x90 to 0xAF is stored as itself, at index 0x2C
						// + (i - 0x90). For example, 0x91 goes to 0x2D.
						res[0x2C + i - 0x90] = (char)i;
						break;
				}
			}
			res[76] = '\t';

			return res;
		}

		internal TParsedTokenList GetFormulaData(ExcelFile Workbook, int baseOfs)
		{
			if (RangeFormula != null)
			{
				// A formula that is only whitespace gives an empty token list, not a parse.
				if (RangeFormula.Trim().Length == 0)
				{
					return new TParsedTokenList(new TBaseParsedToken[]{});
				}

				// A NameSheetIndex of 0 or less resolves against sheet 1; otherwise baseOfs is
				// subtracted first. For example, NameSheetIndex 3 with baseOfs 1 gives
				// GetSheetName(3), and with baseOfs 0 gives GetSheetName(4).
				string nameSheet = Workbook.GetSheetName((NameSheetIndex <= 0? 0: NameSheetIndex - baseOfs) + 1);
				TFormulaConvertTextToInternal p = new TFormulaConvertTextToInternal(Workbook, Workbook.ActiveSheet, true, RangeFormula, 
					true, true, true, nameSheet, TFmReturnType.Value, true);
				p.Parse();
				return p.GetTokens();
			}
			else
			{
				// Without a formula, the stored coordinates are used only when every bound is at
				// least 1 and SheetIndex is at least -1. Anything else gives an empty list.
				if (SheetIndex >= -1 && Left >= 1 && Right >= 1 && Top >= 1 && Bottom >= 1)
				{
					// A range of one cell is emitted as a single-cell reference; any larger range
					// is emitted as an area.
					if (Left == Right && Top == Bottom)
					{
						return new TParsedTokenList(new TBaseParsedToken[] {
  							new TRef3dToken(Ptg.Ref3d, Workbook.AddSheetRef(SheetIndex + 1 - baseOfs), Top - baseOfs, Left - baseOfs, false, false)
														  });
					}
					else
					{
                        return new TParsedTokenList(new TBaseParsedToken[] {
  							new TArea3dToken(Ptg.Area3d, Workbook.AddSheetRef(SheetIndex + 1 - baseOfs), Top - baseOfs, Left - baseOfs, false, false,
                            Bottom - baseOfs, Right - baseOfs, false, false)
														  });
					}
				}

				return new TParsedTokenList(new TBaseParsedToken[]{});
			}
		}

        /// <summary>
        /// Returns the ranges referred to by this named range. If the named range is not a simple range, returns null.
        /// </summary>
        /// <param name="Workbook">Workbook to use to parse the named range.</param>
        /// <returns>An array of TXlsCellRanges that this named range represents, or null if
        /// the named range can not be converted to a simple range.</returns>
	    public TXlsCellRange[] GetRanges(ExcelFile Workbook)
	    {
            return GetRanges(Workbook, -1);
	    }

        /// <summary>
        /// Returns the ranges referred to by this named range. If the named range is not a simple range, returns null.
        /// </summary>
        /// <param name="Workbook">Workbook to use to parse the named range.</param>
        /// <param name="targetSheet">Sheet you are trying to convert. If this is -1, it will take the entire file as reference,
        /// else only ranges on this sheet will be considered valid, other sheets will return null.</param>
        /// <returns>An array of TXlsCellRanges that this named range represents, or null if
        /// the named range can not be converted to a simple range or if  
        /// any part of it is on sheets other than SheetIndex.</returns>
        public TXlsCellRange[] GetRanges(ExcelFile Workbook, int targetSheet)
        {
            TParsedTokenList tokens = GetFormulaData(Workbook, 0);
            // An empty token list counts as "not a simple range", and null is returned, not an
            // empty array.
            if (tokens == null || tokens.Count < 1) return null;
            // Tokens are read from the last one backwards, so the result lists ranges in reverse
            // formula order.
            tokens.ResetPositionToLast();

            List<TXlsCellRange> res = new List<TXlsCellRange>();
            while (!tokens.Bof())
            {
                TBaseParsedToken t = tokens.LightPop();
                // Error references are skipped. Other token kinds, such as operators, are ignored
                // and do not stop the scan.
                if (t is TArea3dToken a && !a.IsErr())
                {
                    // Only a targetSheet above 0 restricts the sheet, so 0 behaves the same as -1.
                    // One reference on another sheet makes the whole result null.
                    if (targetSheet > 0 && !a.IsInSheet(Workbook, Workbook.GetSheetName(targetSheet))) return null; //Some refers to another sheet.
                    // Token coordinates are 0-based and TXlsCellRange is 1-based, hence the +1.
                    // For example, row 0, column 2 becomes row 1, column 3.
                    res.Add(new TXlsCellRange(a.Row1 + 1, a.Col1 + 1, a.Row2 + 1, a.Col2 + 1));
                }
                if (t is TRef3dToken r && !r.IsErr())
                {
                    if (targetSheet > 0 && !r.IsInSheet(Workbook, Workbook.GetSheetName(targetSheet))) return null; //Some refers to another sheet.
                    res.Add(new TXlsCellRange(r.Row + 1, r.Col + 1, r.Row + 1, r.Col + 1));
                }
            }

            // A formula with no usable reference gives null, not an empty array.
            if (res.Count == 0) return null;
            return res.ToArray();
        }
	}

		/// <summary>
		/// Represents a cell address with the byte file name as used on tokens.
		/// </summary>
	public partial struct TCellAddressWithFileName
	{
		/// <summary>
		/// Name of the referenced file.
		/// </summary>
		public readonly string FileName;
		/// <summary>
		/// Address of the cell inside the file.
		/// </summary>
		public readonly TCellAddress Address;

		/// <summary>
		/// Creates a new instance of a TCellAddressWithFileName.
		/// </summary>
		/// <param name="aFileName">Name of the referenced file.</param>
		/// <param name="aAddress">Address of the cell inside the file.</param>
		public TCellAddressWithFileName(string aFileName, TCellAddress aAddress)
		{
			FileName = aFileName;
			Address = aAddress;
		}

		/// <summary>
		/// Returns true if the object is equal to this one.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Any object that is not this struct type, including null, is unequal.
			if (!(obj is TCellAddressWithFileName)) return false;
			TCellAddressWithFileName c = (TCellAddressWithFileName) obj;
			return c == this;
		}

		/// <summary>
		/// GetHash.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
            // The hash uses FileName as given, so names that differ only in case hash differently.
            return HashCoder.GetHashObj(new object[] { FileName, Address });
		}

		/// <summary>
		/// Returns true if both CellAddresss are not equal. (For speedyness, case will be considered in FileName)
		/// </summary>
		/// <param name="o1"></param>
		/// <param name="o2"></param>
		/// <returns></returns>
		public static bool operator != (TCellAddressWithFileName o1, TCellAddressWithFileName o2)
		{
			return !(o1 == o2);
		}
	}



}
