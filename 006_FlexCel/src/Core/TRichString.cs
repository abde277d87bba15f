using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;

namespace FlexCel.Core
{
	/// <summary>
	/// A string that knows about fonts.
    /// <seealso cref="ExcelFile.SetRichText(int, int, TRichString)">ExcelFile.SetRichText</seealso>
    /// <seealso cref="ExcelFile.SetRichText(int, TRichString)">ExcelFile.SetRichText</seealso>
    /// <seealso cref="ExcelFile.SetRichText(int,int,TRichString,int)">ExcelFile.SetRichText</seealso>
    /// <seealso cref="ExcelFile.SetRichText(int,TRichString,int)">ExcelFile.SetRichText</seealso>
    /// <seealso cref="ExcelFile.GetRichString(int,int)">ExcelFile.GetRichString</seealso>
    /// <seealso cref="ExcelFile.GetRichString(string)">ExcelFile.GetRichString</seealso>
    /// <example>Use the given code to set a cell value with mixed formattings inside.
    /// <code>
    /// using System;
    /// using System.Collections.Generic;
    /// using System.IO;
    /// using FlexCel.Core;
    /// using FlexCel.XlsAdapter;
    /// using FlexCel.Report;
    /// using ExampleCommon;
    /// using System.Text;
    /// 
    /// namespace Demo
    /// {
    /// 	/// <summary>
    /// 	/// This class contains the code to create the RichString example that is shipped with the demo.
    /// 	/// </summary>
    /// 	class RichStrings
    /// 	{
    /// 		/// <summary>
    /// 		/// Inputs a path where xls files are stored and which xls to open, and a path for the output folder and creates a 
    /// 		/// new file. See the CreateNew method to see more details.
    /// 		/// </summary>
    /// 		[STAThread]
    /// 		static void Main(string[] args)
    /// 		{
    ///             string ExcelPath;
    ///             string OutputPath;
    ///             ExampleUtils.GetPathFromArgsOrUser(args, out ExcelPath, out OutputPath);
    /// 
    ///             try
    /// 			{
    /// 				CreateNew(ExcelPath, Path.Combine(OutputPath, "RichStrings.xls"));
    /// 			}
    ///             catch (Exception e)
    ///             {
    ///                 ExampleUtils.HandleException(e, ExampleUtils.PauseOnExceptionDescription.UserChoose);
    ///             }
    /// 		}
    /// 
    /// 		/// <summary>
    /// 		/// Creates a new File that contains a cell with mixed formatting.
    /// 		/// A cell can have different formats in each letter, even for Html text. 
    /// 		/// To create a format with different fonts inside a cell we have to use a TRichString, which is basically a string with some formatting
    /// 		/// information that specify the font to use for each segment of text.
    /// 		/// In this example we will use a RichString to create a text cell with bold,underline, italics, superscript, subscript and colors. We will also create
    /// 		/// a text cell that contains html and format it with the same font as the Excel tags in column B.
    /// 		/// </summary>
    /// 		/// <param name="ExcelPath">The Path where xls files to open are found.</param>
    /// 		/// <param name="OutFileName">The path and filename of the new file that will beggenerated.</param>
    /// 		/// <returns></returns>
    /// 		public static void CreateNew(string ExcelPath, string OutFileName)
    /// 		{
    /// 
    /// 			ExcelFile xls = new XlsFile(1, true);
    /// 			xls.Open(Path.Combine(ExcelPath, Resources.BlankSheet));
    /// 
    /// 			using(FlxConvert.UsePrecisionHtml())
    /// 			{
    ///                 const string MyString = "<font color=\"red\">red, </font><b>bold, </b><u>underline, </u><i>italics and </i><sup>superscript</sup>, <sub>subscript</sub>";
    /// 
    ///                 TRichString rcMyString = SetFromHtml(xls, MyString);
    /// 
    /// 				xls.SetCellFromHtml(4, 1, MyString);
    /// 				xls.SetRichText(5, 1, rcMyString);
    /// 				xls.SetCellRotation(5, 1, 270); //We rotate this to display side by side with the rich text generated from Excel.
    /// 				
    /// 
    /// 				const string AnotherString = "<font size=\"18\" face=\"arial\">This text should look like the text in cell B7</font>";
    /// 
    /// 				xls.SetCellFromHtml(6, 1, AnotherString);
    /// 				TRichString rcAnotherString = SetFromHtml(xls, AnotherString);
    /// 				
    /// 				TFlxFormat fmt = xls.GetFormat(6, 2);
    /// 				fmt.Font.Name = rcAnotherString.GetFont(0).Name; //We read the font used in the first part of the string.
    /// 				fmt.Font.Size20 = rcAnotherString.GetFont(0).Size20;
    /// 				xls.SetFormat(6,2,fmt);
    /// 
    /// 				xls.Save(OutFileName);
    /// 			}
    /// 		}
    /// 
    /// 		private static TRichString SetFromHtml(ExcelFile cXls, string HtmlString)
    /// 		{
    ///             THtmlParsedString ps = new THtmlParsedString(HtmlString);
    /// 			
    /// 			StringBuilder sb = new StringBuilder(HtmlString.Length);
    /// 
    /// 			sb.Append(ps);
    /// 
    /// 			THtmlTag[] Tags = ps.Tags;
    /// 			TRTFRun[] RTFRuns = new TRTFRun[Tags.Length];
    /// 
    /// 			int FontCount = 0;
    /// 			int i = 0;
    /// 			do
    /// 			{
    /// 				int j = i + 1;
    /// 				while (j < Tags.Length && Tags[i].Position == Tags[j].Position) j++;
    /// 
    /// 				TFlxFont cf = null;
    /// 				int CellFont = GetFontIndex(cXls, cf, Tags, i, j);
    /// 
    /// 				RTFRuns[FontCount].FirstChar = Tags[i].Position;
    /// 				RTFRuns[FontCount].FontIndex = CellFont;
    /// 
    /// 				FontCount += 1;
    /// 				i = j;
    /// 			}
    /// 			while (i < Tags.Length);
    /// 
    /// 			Array.Resize(ref RTFRuns, FontCount);
    /// 
    /// 			return new TRichString(ps.RawText, RTFRuns, cXls);
    /// 		}
    /// 
    /// 		private static int GetFontIndex(ExcelFile cXls, TFlxFont CellFont, THtmlTag[] Tags, int first, int last)
    /// 		{
    /// 			//here we are processing a font. We map some html simbols to the ones used by excel, and we insert custom tags where Excel would need more than one tag to display
    /// 			//all html attributes.
    /// 			for (int i = first; i < last; i++)
    /// 			{
    /// 				string s = Tags[i].Text;
    /// 				switch (s.ToLowerInvariant())
    /// 				{
    /// 					case "b": 
    /// 						CellFont.Style |= TFlxFontStyles.Bold;
    /// 						break;
    /// 					case "/b": 
    /// 						CellFont.Style &= ~TFlxFontStyles.Bold;
    /// 						break;
    /// 					case "i": 
    /// 						CellFont.Style |= TFlxFontStyles.Italic;
    /// 						break;
    /// 					case "/i": 
    /// 						CellFont.Style &= ~TFlxFontStyles.Italic;
    /// 						break;
    /// 					case "u":
    /// 						CellFont.Underline = TFlxUnderline.Single;
    /// 						break;
    /// 					case "/u":
    /// 						CellFont.Underline = TFlxUnderline.None;
    /// 						break;
    /// 				}
    /// 			}
    /// 			return cXls.AddFont(CellFont);
    /// 		}
    /// 	}
    /// }
    /// </code></example>
	/// </summary>
	[ToStruct]
	public partial class TRichString:ICloneable, IConvertible
	{
        private string FValue;
		private TRTFRun[] FRTFRuns;
		private TFlxFont[] FontList;
		internal TRichString(string aValue, Byte[] aRTFRuns, IFlexCelFontList aFontList)
		{
			Value = aValue;
			FRTFRuns = TRTFRun.ToRTFRunArray(aRTFRuns);
			FillFontList(aFontList);
		}

        /// <summary>
        /// Creates an emty TRichString.
        /// </summary>
		public TRichString()
		{
            Value = string.Empty;
            FRTFRuns = ArrayHelper.Empty<TRTFRun>();
			FontList = ArrayHelper.Empty<TFlxFont>();
		}

        /// <summary>
        /// Creates a TRichString with the given value and no formatting.
        /// </summary>
        /// <param name="aValue">The string value.</param>
		public TRichString(string aValue)
		{
			Value = aValue;
			FRTFRuns = ArrayHelper.Empty<TRTFRun>();
			FontList = ArrayHelper.Empty<TFlxFont>();
		}

        /// <summary>
        /// Creates a TRichString with the given value and format.
        /// </summary>
        /// <param name="aValue">The string value.</param>
        /// <param name="aRTFRuns">Array of formatting needed for the string.</param>
        /// <param name="aWorkbook">Workbook where this string will be used.</param>
		public TRichString(string aValue, TRTFRun[] aRTFRuns, ExcelFile aWorkbook)
		{
			Value = aValue;
			FRTFRuns = new TRTFRun[aRTFRuns.Length];
			Array.Copy(aRTFRuns, 0, FRTFRuns, 0, aRTFRuns.Length);
			FillFontList(aWorkbook);
		}

		internal TRichString(string aValue, TRTFRun[] aRTFRuns, TFlxFont[] aFontList)
		{
			Value = aValue;
			FRTFRuns = new TRTFRun[aRTFRuns.Length];
			Array.Copy(aRTFRuns, 0, FRTFRuns, 0, aRTFRuns.Length);
			FontList = new TFlxFont[aFontList.Length];
			for (int i = 0; i < aFontList.Length; i++) if (aFontList[i] != null) FontList[i] = (TFlxFont)aFontList[i].Clone();
		}

		internal TRichString(string aValue, TRTFRun[] aRTFRuns, IFlexCelFontList aFontList, bool dummy)
		{
			Value = aValue;
			FRTFRuns = aRTFRuns;
			FillFontList(aFontList);
		}

        /// <summary>
        /// Creates a TRichString with the given value, using the formatting of another TRichString starting at the given offset.
        /// </summary>
        /// <param name="aValue">The string value.</param>
        /// <param name="aRichString">TRichString whose formatting will be used.</param>
        /// <param name="offset">Position in aRichString that corresponds to the first character of aValue.</param>
		public TRichString(string aValue, TRichString aRichString, int offset)
		{
            if (aRichString == null)
            {
                // With no source string only the value is kept, and unformatted text gets empty
                // run and font arrays. FValue is set directly, so a null aValue stays null here,
                // but the Value getter still returns "".
                FValue = aValue;
                FRTFRuns = ArrayHelper.Empty<TRTFRun>();
                FontList = ArrayHelper.Empty<TFlxFont>();
            }
            else
            {
                Value = aValue;
                int RunCount = 0;
                // The sentinel FirstChar of -1 is below every real run start, so the first run at
                // or before offset replaces it; if none does, it stays negative and no leading run
                // is added.
                TRTFRun lastBeforeRun = new TRTFRun(-1, 0);
                foreach (TRTFRun run in aRichString.FRTFRuns)
                {
                    // A run is kept if it starts anywhere inside the new text, including exactly
                    // at its end, so a run starting at offset+Length is kept with FirstChar equal
                    // to the new length.
                    if (run.FirstChar >= offset && run.FirstChar <= offset + aValue.Length) RunCount++;
                    if (run.FirstChar <= offset && run.FirstChar > lastBeforeRun.FirstChar) lastBeforeRun = run;
                }
                // The run covering the character at offset but starting before it has to be
                // carried over, or the first characters of the substring would lose their font. A
                // run starting exactly at offset is already counted above, so it is not counted
                // twice.
                if (lastBeforeRun.FirstChar >= 0 && lastBeforeRun.FirstChar < offset) RunCount++;

                FRTFRuns = new TRTFRun[RunCount];
                int Count = 0;

                // This leading run must come first so the runs stay sorted by FirstChar;
                // GetFontForChar relies on that order for its binary search.
                if (lastBeforeRun.FirstChar >= 0 && lastBeforeRun.FirstChar < offset)
                {
                    FRTFRuns[Count] = lastBeforeRun;
                    // The carried run is moved to start at 0 because it began before the cut. For
                    // example, a run at 2 with offset 5 becomes a run at 0.
                    FRTFRuns[Count].FirstChar = 0;
                    Count++;
                }

                foreach (TRTFRun run in aRichString.FRTFRuns)
                {
                    if (run.FirstChar >= offset && run.FirstChar <= offset + aValue.Length)
                    {
                        FRTFRuns[Count] = run;
                        // Runs are shifted into the coordinates of the new text. For example, with
                        // offset 5, a run at 8 becomes a run at 3.
                        FRTFRuns[Count].FirstChar -= offset;
                        Count++;
                    }
                }

                // The whole font list is copied with its original indexes, because the copied runs
                // keep their FontIndex values unchanged.
                FontList = new TFlxFont[aRichString.FontList.Length];
                for (int i = 0; i < aRichString.FontList.Length; i++) if (aRichString.FontList[i] != null) FontList[i] = (TFlxFont)aRichString.FontList[i].Clone();
            }
		}

		internal TRichString(string aValue, List<TRTFRun> RTFRuns, IFlexCelFontList aFontList)
		{
			Value = aValue;
			FRTFRuns = new TRTFRun[RTFRuns.Count];
			for (int i = 0; i < FRTFRuns.Length; i++)
			{
				FRTFRuns[i].FirstChar = RTFRuns[i].FirstChar;
				FRTFRuns[i].FontIndex = RTFRuns[i].FontIndex; 
			}
			
			FillFontList(aFontList);
		}

		/// <summary>
		/// Creates a RichString with the given HtmlString and the TCellFormat as a base.
		/// </summary>
		/// <param name="HtmlString">HtmlString to parse</param>
		/// <param name="aCellFormat">Format used as base. With the exception of fonts, the rest of the format will be ignored.</param>
		/// <param name="aWorkbook">Workbook where this format will be used.</param>
		/// <returns></returns>
		public static TRichString FromHtml(string HtmlString, TFlxFormat aCellFormat, ExcelFile aWorkbook)
		{
			TRichString l = new TRichString();
			l.SetFromHtml(HtmlString, aCellFormat, aWorkbook);
			return l;
		}

		/// <summary>
		/// Builds a local font list indexed by FontIndex, with one cloned font for each index a run
		/// uses. Unused slots below the highest index stay null. Each font is cloned so later
		/// changes to the workbook's fonts do not reach this string.
		/// </summary>
		private void FillFontList(IFlexCelFontList aFontList)
		{
			// MaxIndex starts at 0, so the list always has at least one slot even when there are
			// no runs. Index 0 is what GetFontForChar returns when there are no runs.
			int MaxIndex = 0;
			for (int i = 0; i < this.RTFRunCount; i++)
			{
				if (this.RTFRun(i).FontIndex > MaxIndex) 
				{
					TRTFRun r = this.RTFRun(i);
					MaxIndex = r.FontIndex;
				}
			}

			FontList = new TFlxFont[MaxIndex + 1];
			for (int i = 0; i < RTFRunCount; i++)
			{
				// Each index is filled only once even when several runs share a font, so GetFont
				// is called once per distinct index.
				if (FontList[this.RTFRun(i).FontIndex] == null) FontList[this.RTFRun(i).FontIndex] = (TFlxFont)aFontList.GetFont(this.RTFRun(i).FontIndex).Clone();
			}
		}

        /// <summary>
        /// Gets the string value.
        /// </summary>
		public string Value
		{
			get
			{
                if (FValue == null) return "";
				return FValue;
			}
			set 
			{
                if (value == null) FValue = "";
                else FValue = value; 
			}
		}

		///<summary>
		///Gets the RunFormat for the specified RunFormat index.
		///</summary>
		///<param name="index">RunFormat Index.</param>
		///<returns>The TRunFormat for the given position.</returns>
		public TRTFRun RTFRun(int index)
		{
			return FRTFRuns[index];
		}

        /// <summary>
        /// Changes the font run used at the specified first position.
        /// </summary>
        /// <param name="xls">Workbook where this rich string will be used.</param>
        /// <param name="index">0 based index of the RTFRun to change.</param>
        /// <param name="value">Value to set.</param>
        public void SetRTFRun(ExcelFile xls, int index, TRTFRun value)
		{
			FRTFRuns[index] = value;
			FillFontList(xls);
		}

		internal TRTFRun[] GetRuns()
		{
			return FRTFRuns;
		}

		/// <summary>
		/// Gets the number of RunFormats used in the string.
		/// </summary>
		public int RTFRunCount
		{
			get
			{
				return FRTFRuns.Length;
			}
		}

		/// <summary>
		/// Gets a given font in the string using the returning value of <see cref="GetFontForChar">GetFontForChar</see> as index.
		/// </summary>
		/// <param name="i">Index of the font obtained from <see cref="GetFontForChar">GetFontForChar</see> . i=0 always specifies the first font.</param>
		/// <returns>The given font.</returns>
		/// <example>
		/// <code lang="CS">
		/// TRichString rs = new TRichString("CAPITAL HELLO", new TRTFRun[]{new TRTFRun(10, 1)}, xls);
		/// TRichString tt = xls.GetCellVisible(1, 1).RichText;
		/// for (int i = 0; i &lt; tt.RTFRunCount; i++)
		/// {
		///     System.Diagnostics.Debug.Write(tt.Substring(tt.RTFRun(i).FirstChar, tt.RTFRun[i + 1].FirstChar - tt.RTFRun[i].FirstChar));
		///  	if (rs.GetFont(tt.GetFontForChar(tt.RTFRun[i].FirstChar)).Size20 &gt; 
		///     	   rs.GetFont(rs.GetFontForChar(0)).Size20 * 2) System.Diagnostics.Debug.Write("/");
		/// }
		/// </code></example>
		/// <remarks>Fonts returned from this property should be treated as read-only. This is useful when creating
		/// rich texts from html or when using the <see cref="Replace(string, string)">Replace</see> method.
		/// </remarks>
		public TFlxFont GetFont(int i)
		{
			return FontList[i];
		}

		/// <summary>
		/// Gets the index to access the font for a given position in the string.
		/// </summary>
		/// <param name="charIndex">The character index.</param>
		/// <returns>A value to use with the <see cref="GetFont">GetFont</see> method to obtain the font.</returns>
		public int GetFontForChar(int charIndex)
		{
			if (FRTFRuns == null || FRTFRuns.Length == 0) return 0;
			// The binary search uses FirstChar only, so the runs must be sorted by FirstChar in
			// ascending order.
			int i = Array.BinarySearch(FRTFRuns, new TRTFRun(charIndex, 0), TRTFRun.RTFFirstCharComparerMethod);
			// The index returned is the FontIndex of the run covering charIndex.
			if (i >= 0) return FRTFRuns[i].FontIndex;
			// On a miss, ~i is the insertion point, and the run before it is the one covering
			// charIndex. For example, with runs starting at 0 and 5, charIndex 3 gives ~i = 1,
			// which uses run 0. A charIndex before the first run gives 0.
			int k = ~i - 1;
			if (k < 0) return 0;
			return FRTFRuns[k].FontIndex;
		}

		/// <summary>
		/// Gets the maximum allowed value for <see cref="GetFontForChar">GetFontForChar</see> 
		/// </summary>
		public int MaxFontIndex
		{
			get
			{
				// This is the length of the font list, one more than the highest font index in
				// use; valid indexes go up to MaxFontIndex - 1.
				return FontList.Length;
			}
		}

		
		/// <summary>
		/// Returns the internal value, without the formatting information.
		/// </summary>
		/// <returns>The internal value, without the formatting information.</returns>
		public override string ToString()
		{
			return Value;
		}

		/// <summary>
		/// Retrieves a substring from this TRichString with the specified index and length.
		/// </summary>
		/// <param name="index">The index in this instance that marks the beginning of the substring.</param>
		/// <param name="count">The number of characters in the substring.</param>
		/// <returns>The substring from this TRichString.</returns>
		public TRichString Substring(int index, int count)
		{
			return new TRichString(Value.Substring(index, count), this, index);
		}

		/// <summary>
		/// Retrieves a substring from this TRichString with the specified index.
		/// </summary>
		/// <param name="index">The index in this instance that marks the beginning of the substring.</param>
		/// <returns>The substring from this TRichString.</returns>
		public TRichString Substring(int index)
		{
			return Substring(index, Length - index);
		}

		/// <summary>
		/// Gets the character at a specified position. 
		/// </summary>
		/// <param name="index">The zero-based index of the character to get.</param>
		/// <returns>The character at position index.</returns>
		public char this[int index]
		{
			get
			{
				return Value[index];
			}
		}

		/// <summary>
		/// Returns the length of the string;
		/// </summary>
		public int Length
		{
			get
			{
				if (Value == null) return 0;
				return Value.Length;
			}
		}

		/// <summary>
		/// True if the current richString has no value nor formatting
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return Length == 0 && RTFRunCount == 0;
			}
		}


		/// <summary>
		/// Returns the concatenation of 2 TRichStrings.
		/// </summary>
		/// <param name="s1">First String.</param>
		/// <param name="s2">Second String.</param>
		/// <returns>The concatenation of the two strings.</returns>
		public static TRichString operator +(TRichString s1, TRichString s2)
		{
			// When either side is null, the other operand is returned as is, not a copy, so the
			// result may be the same instance as an argument.
			if (s1 == null || s1.Value == null) return s2;
			if (s2 == null || s2.Value == null) return s1;
			int MaxIndex = 0;

			TRTFRun[] r = new TRTFRun[s1.RTFRunCount + s2.RTFRunCount];

			for (int i = 0; i < s1.RTFRunCount; i++)
			{
				r[i] = s1.RTFRun(i);
				if (s1.RTFRun(i).FontIndex > MaxIndex) 
				{
					TRTFRun rr = s1.RTFRun(i);
					MaxIndex = rr.FontIndex;
				}
			}
			for (int i = 0; i < s2.RTFRunCount; i++)
			{
				r[i + s1.RTFRunCount] = s2.RTFRun(i);
				// The runs of s2 are shifted by the length of s1. For example, when s1 has length
				// 4, a run of s2 at 2 moves to 6.
				r[i + s1.RTFRunCount].FirstChar += s1.Length;

				if (s2.RTFRun(i).FontIndex > MaxIndex) 
				{
					TRTFRun rr = s2.RTFRun(i);
					MaxIndex = rr.FontIndex;
				}
			}

			// The two font lists are merged by index. If s1 and s2 use the same FontIndex, the
			// font from whichever string first uses that index is the one kept.
			TFlxFont[] fs = new TFlxFont[MaxIndex + 1];

			for (int i = 0; i < r.Length; i++)
			{
				int j = r[i].FontIndex;
				TRichString s = (i<s1.RTFRunCount) ? s1: s2;
				// Runs from s1 come first in r, so the index i tells which string the font is
				// taken from.
				if (fs[j] == null) fs[j] = (TFlxFont)s.FontList[j].Clone();
			}

			return new TRichString(s1.Value + s2.Value, r, fs);

		}

		/// <summary>
		/// Creates a new TRichString obtained by concatenating this richstring with the s1 richstring.
		/// </summary>
		/// <param name="s1">The string to concatenate.</param>
		/// <returns>The concatenation of the two strings.</returns>
		public TRichString Add(TRichString s1)
		{
			return this + s1;
		}


		/// <summary>
		/// Using a TRichString in a method that does string substitutions (for example string.Format) can be tricky since
		/// it can give a FormatException with a wrong format specification.
		/// This method returns a new TRichString replacing newValue values in richString for every ocurrence of oldValue string.
		/// </summary>
		/// <param name="oldValue">The string to be replaced</param>
		/// <param name="newValue">The string to be substituted</param>
		/// <returns>The new TRichString.</returns>
		public TRichString Replace(string oldValue, string newValue)
		{
			return Replace(oldValue, newValue, true);
		}

        /// <summary>
        /// Using a TRichString in a method that does string substitutions (for example string.Format) can be tricky since
        /// it can give a FormatException with a wrong format specification.
        /// This method returns a new TRichString replacing newValue values in richString for every ocurrence of oldValue string using
        /// the given case option to compare the string.
        /// </summary>
        /// <param name="oldValue">The string to be replaced</param>
        /// <param name="newValue">The string to be substituted</param>
        /// <param name="CaseInsensitive">If the comparison is case sensitive.</param>
        /// <returns>The new TRichString.</returns>
        public TRichString Replace(string oldValue, string newValue, bool CaseInsensitive)
		{
            if (Value == null) return new TRichString();
            if (oldValue.Length == 0) return (TRichString)Clone();
			// An ordinal comparison is used whether or not case is ignored, so the result does not
			// depend on the current culture.
			StringComparison c = StringComparison.Ordinal;
			if (CaseInsensitive)
			{
				c = StringComparison.OrdinalIgnoreCase;
			}
			StringBuilder Result = new StringBuilder();
			var RTFRuns = new List<TRTFRun>();

			int CurPos = 0;
			int NextPos = 0;
			int CurRTF = 0;
            // Offset is the total length change from the replacements made so far, and each run
            // start is shifted by it when copied. For example, replacing "ab" with "xyz" twice
            // shifts runs after the second match by 2.
            int Offset = 0;


            int LenDiff = newValue.Length - oldValue.Length;

			// The search starts after the previous match, so replaced text is never searched again
			// and matches never overlap. An empty oldValue makes IndexOf succeed at every
			// position.
			while (((NextPos = Value.IndexOf(oldValue, CurPos, c)) >= 0))
			{
				Result.Append(Value.Substring(CurPos, NextPos - CurPos));
				Result.Append(newValue);

                // This copies the runs that start in the unchanged segment up to the match and
                // returns the index of the next run, so every run is visited only once over the
                // whole loop.
                CurRTF = CopyRTFRunsUpToPos(RTFRuns, CurPos, NextPos, CurRTF, Offset);

                Offset += LenDiff;

				CurPos = NextPos + oldValue.Length;
			}

			// The text after the last match is copied along with any runs still left in it.
			if (Value.Length - CurPos > 0)
			{
				Result.Append(Value.Substring(CurPos, Value.Length - CurPos));
                CurRTF = CopyRTFRunsUpToPos(RTFRuns, CurPos, Value.Length, CurRTF, Offset);
			}

			// The run list can be shorter than before when runs started inside a replaced part;
			// their font indexes still match the copied FontList.
			return new TRichString(Result.ToString(), RTFRuns.ToArray(), FontList);
		}

        private int CopyRTFRunsUpToPos(List<TRTFRun> NewRTFRuns, int iPos, int newiPos, int rtfPos, int runningOfs)
		{
			//copies RTFRuns starting in rtfpos up to the position of newiPos. Returns the index of the first run not processed.
			int curRTF = rtfPos;
		

            for (int i = rtfPos; i < FRTFRuns.Length; i++)
            {
                // Runs starting after newiPos belong to later segments. A run starting exactly at
                // newiPos, which is the start of a match, is still copied here.
                if (FRTFRuns[i].FirstChar > newiPos)
                {
                    break;
                }
		

                TRTFRun newRun = FRTFRuns[i];

                // Runs starting inside the text that was replaced (before iPos) are skipped.
                if (newRun.FirstChar >= iPos)
                {
                    newRun.FirstChar += runningOfs;
                    // When two runs end up at the same shifted position, the later one wins, which
                    // keeps start positions unique and in order for the binary search.
                    if (NewRTFRuns.Count > 0 && newRun.FirstChar == NewRTFRuns[NewRTFRuns.Count - 1].FirstChar) NewRTFRuns[NewRTFRuns.Count - 1] = newRun; //Same run used twice...
                    else if (NewRTFRuns.Count == 0 || newRun.FirstChar > NewRTFRuns[NewRTFRuns.Count - 1].FirstChar) NewRTFRuns.Add(newRun);
				}
                
                // curRTF also moves past skipped runs, so they are not looked at again in later
                // calls.
                curRTF++;
			}

			return curRTF;
		}

		private static string GetTagName(string Tag)
		{
			for (int j = 0; j < Tag.Length; j++) if (char.IsWhiteSpace(Tag[j])) return Tag.Substring(0, j);
			return Tag;
		}

		private static bool IsAttrValue(char c)
		{
			return (char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '+' || c == '#' || c == '%');
		}


		private static void DoFont(ExcelFile aWorkbook, TFontState FontState, TFlxFont CellFont, string Tag, string TagName, bool MsFormat)
		{
			// Attribute parsing starts right after the tag name in the raw tag text.
			int i = TagName.Length;
			while (i < Tag.Length)
			{
				string Name, FontValue;
				// Parsing stops at the first attribute that cannot be read, so any attributes
				// after a malformed one are ignored.
				if (!GetAttr(Tag, ref i, out Name, out FontValue)) return;
				switch(Name.ToLowerInvariant())
				{
					case "style": //We currently do not support font class. Style tags recognizes a limited set of html that we need for the richtext.
						DoFontStyle(FontValue, aWorkbook, CellFont);
						break;
					case "face":
						DoFontFace(CellFont, FontValue);
						break;
					case "color":
						DoFontColor(aWorkbook, CellFont, FontValue);
						break;

					case "size":
						double dd;
						// The size is given in points, and Size20 is in twentieths of a point. For
						// example, size 10.5 gives 210.
						if (PlatformSpecific.ConvertToNumber(FontValue, System.Globalization.CultureInfo.InvariantCulture, out dd)) CellFont.Size20 = (int)Math.Round(dd * 20);
						break;
					case "font-size":
						if (MsFormat)
						{
							double MsDd;
							if (!PlatformSpecific.ConvertToNumber(FontValue, System.Globalization.CultureInfo.InvariantCulture, out MsDd)) return;
							// In MsFormat, font-size is taken as already being in twentieths of a
							// point and is only rounded.
							CellFont.Size20 = (int)Math.Round(MsDd);
							break;
						}
						// These are the seven HTML font sizes from 1 to 7 in points; size n maps
						// to sizes[n-1].
						int[] sizes = new int[] { 8, 10, 12, 14, 18, 24 , 36};
						string s = FontValue.Trim();

                        if (s.Length < 1) return;
						int p = sizes.Length - 1;

						if (s[0] == '+' || s[0] == '-')
						{
							// For a relative size, the current size is matched to the nearest step
							// using the midpoints between steps. For example, 11pt falls at or
							// below the midpoint 11 and is treated as step 1 (10pt). Sizes above
							// 30 keep p at the last step.
							double DbSize = (double)CellFont.Size20/20.0;
							for (int m = 0; m < sizes.Length - 1; m++)
							{
								if ((sizes[m] + sizes[m+1])/2.0 >= DbSize) 
								{
									p = m;
									break;
								}
							}
							double d;
							if (!PlatformSpecific.ConvertToNumber(s, System.Globalization.CultureInfo.InvariantCulture, out d)) return;
							// A relative size of +1 moves one step up. From 10pt, it gives step 2,
							// which is 12pt.
							p += (int)Math.Round(d);
						}
						else
						{
							double d;
							if (!PlatformSpecific.ConvertToNumber(s, System.Globalization.CultureInfo.InvariantCulture, out d)) return;
							p = (int)Math.Round(d) -1;
						}

						// The step index is clamped so that sizes out of range give 8pt or 36pt
						// rather than failing on the array.
						if (p < 0) p = 0;										
						if (p >= sizes.Length) p = sizes.Length - 1;
						CellFont.Size20 = sizes[p] * 20;
						break;
				}
			}
		}

		private static void DoFontFace(TFlxFont CellFont, string FontValue)
		{
			// A face name given explicitly removes the theme font scheme, so the name is used as
			// set.
			CellFont.Scheme = TFontScheme.None;	
			int i = FontValue.IndexOf(',');
			// Only the first family in a comma-separated list is used.
			if (i < 0) CellFont.Name = FontValue;
			else CellFont.Name = FontValue.Substring(0, i);
		}

		private static void DoFontColor(ExcelFile aWorkbook, TFlxFont CellFont, string FontValue)
		{
			TUIColor c = GetMsHtmlColor(aWorkbook, FontValue);
			if (!c.IsEmpty)
			{
				CellFont.Color = c;
			}
		}

		private static void DoFontStyle(string StyleStr, ExcelFile aWorkbook, TFlxFont CellFont)
		{
			// Rules without a colon, or with nothing before it, are skipped.
			if (string.IsNullOrEmpty(StyleStr)) return;
			string[] Rules = StyleStr.Split(';');
			foreach (string r in Rules)
			{
				string rr = r.Trim();
				int i = rr.IndexOf(':');
				if (i <= 0) continue;
				string Style = rr.Substring(0, i).Trim();
				string FontValue = rr.Substring(i+1).Trim();

				switch (Style.ToLowerInvariant())
				{
					case "color":
						DoFontColor(aWorkbook, CellFont, FontValue);
						break;
					case "font-family":
						DoFontFace(CellFont, FontValue);
						break;
					case "font-size":
						DoFontSize(CellFont, FontValue);
						break;
					case "font-style":
						DoFontStyleFontStyle(CellFont, FontValue);
						break;
					case "font-weight":
						DoFontWeight(CellFont, FontValue);
						break;
				}
			}

		}

		private static void DoFontWeight(TFlxFont CellFont, string FontValue)
		{
			switch (FontValue.ToLowerInvariant())
			{
				case "normal":
				case "lighter":
					CellFont.Style &= ~TFlxFontStyles.Bold;	
					return;
				case "bold":
				case "bolder":
					CellFont.Style |= TFlxFontStyles.Bold;	
					return;
			}

			double d;
			if (!PlatformSpecific.ConvertToNumber(FontValue.Trim(), System.Globalization.CultureInfo.InvariantCulture, out d)) return;

			// Numeric weights of 600 and above count as bold, and lower weights clear bold.
			if (d < 600) CellFont.Style &= ~TFlxFontStyles.Bold;
			else CellFont.Style |= TFlxFontStyles.Bold;
		}

		private static void DoFontStyleFontStyle(TFlxFont CellFont, string FontValue)
		{
			switch (FontValue.ToLowerInvariant())
			{
				case "normal":
					CellFont.Style &= ~TFlxFontStyles.Italic;	
					return;
				case "italic":
				case "oblique":
					CellFont.Style |= TFlxFontStyles.Italic;	
					return;
			}
			// Values such as "oblique 10deg" are also treated as italic.
			if (FontValue.ToLowerInvariant().StartsWith ("oblique")) CellFont.Style |= TFlxFontStyles.Italic;	
			}

		/// <summary>
		/// This reads a CSS length with a two-letter unit and converts it to Size20, using 72
		/// points per inch and 96 pixels per inch. For example, "16px" gives 16*20*72/96 = 240. It
		/// returns false and leaves the font as it was for unknown units or values of two
		/// characters or fewer.
		/// </summary>
		private static bool TryReadFontUnit(string FontValue, TFlxFont CellFont)
		{
			if (FontValue.Length <= 2) return false;
			double d;
			if (!PlatformSpecific.ConvertToNumber(FontValue.Substring(0, FontValue.Length - 2).Trim(), System.Globalization.CultureInfo.InvariantCulture, out d)) return false;
			double dbl;
			switch (FontValue.Substring(FontValue.Length - 2, 2).ToLowerInvariant())
			{
				case "em":
					// With em, the size is relative to the current size. For example, 1.5em on a
					// 200 Size20 font gives 300.
					dbl = CellFont.Size20;
					CellFont.Size20 = (int)Math.Round(dbl * d);
					return true;
				case "pt":
					CellFont.Size20 = (int)Math.Round(d * 20.0);
					return true;
				case "px":
					CellFont.Size20 = (int)Math.Round(d * 20.0*72.0/96);
					return true;
				case "pc":
					CellFont.Size20 = (int)Math.Round(d * 20.0*12.0);
					return true;
				case "en":
					CellFont.Size20 = (int)Math.Round(d * 20.0*12.0/2);
					return true;
				case "in":
					CellFont.Size20 = (int)Math.Round(d * 20.0*72.0);
					return true;
				case "cm":
					CellFont.Size20 = (int)Math.Round(d * 20.0*72.0/2.54);
					return true;
				case "mm":
					CellFont.Size20 = (int)Math.Round(d * 20.0*72.0/2.54/10);
					return true;
				default:
					return false;
			}
		}

		private static TUIColor GetMsHtmlColor(ExcelFile aWorkbook, string FontValue)
		{
			int col;
			// A value that parses as hex is read as a color index. Any other value, such as a
			// named color, goes to the HTML color table.
			if (int.TryParse(FontValue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out col))
			{
                if (col > 0x222222) col -= (0x222222);
                if (col < 0X222222) return TExcelColor.FromIndex(col).ToColor(aWorkbook);
                TDrawingColor tdc = TDrawingColor.SysColorFromBiff8(col);
                // A transparent system color gives an empty color, and DoFontColor then leaves the
                // font color as it was.
                if (tdc == TDrawingColor.Transparent)
                {
                    return TUIColor.Empty;
                }
                return tdc.ToColor(aWorkbook);
			}

			return THtmlColors.GetColor(FontValue);
		}

		/// <summary>
		/// Applies one group of tags that share the same text position to CellFont and returns the
		/// workbook index of the resulting font. CellFont is changed in place, so the effects carry
		/// over to later groups.
		/// </summary>
		private static int GetFontIndex(TFontState FontState, TFlxFont CellFont, ExcelFile aWorkbook, THtmlTag[] Tags, int first, int last, bool MsFormat)
		{
			//here we are processing a font. We map some html simbols to the ones used by excel.
			for (int i = first; i < last; i++)
			{
				// Tag names are compared in lowercase, so tags match whatever their case.
				string s = Tags[i].Text.ToLowerInvariant();
				string TagName = GetTagName(s);

				switch (TagName)
				{
					case "b": 
					case "strong":
						CellFont.Style |= TFlxFontStyles.Bold;
						break;
					case "/b": 
					case "/strong":
						CellFont.Style &= ~TFlxFontStyles.Bold;
						break;
					case "i": 
					case "em":
						CellFont.Style |= TFlxFontStyles.Italic;
						break;
					case "/i": 
					case "/em":
						CellFont.Style &= ~TFlxFontStyles.Italic;
						break;
					case "strike":
					case "s":
						CellFont.Style |= TFlxFontStyles.Strikeout;
						break;
					case "/strike":
					case "/s":
						CellFont.Style &= ~TFlxFontStyles.Strikeout;
						break;
					case "sup":
						CellFont.Style |= TFlxFontStyles.Superscript;
						break;
					case "/sup":
						CellFont.Style &= ~TFlxFontStyles.Superscript;
						break;
					case "sub":
						CellFont.Style |= TFlxFontStyles.Subscript;
						break;
					case "/sub":
						CellFont.Style &= ~TFlxFontStyles.Subscript;
						break;
					case "u":
						CellFont.Underline = TFlxUnderline.Single;
						break;
					case "/u":
						CellFont.Underline = TFlxUnderline.None;
						break;
					case "tt":
						// Tags that can be nested save the font before changing it, and their
						// closing tags pop it back. This restores name and size, unlike simple
						// style tags, which only clear their own flag.
						FontState.Info.Push((TFlxFont)CellFont.Clone());
						CellFont.Name = "Courier";
						break;
					case "/tt":
						FontState.Pop(CellFont);
						break;
					case "font":
						FontState.Info.Push((TFlxFont)CellFont.Clone());
						DoFont(aWorkbook, FontState, CellFont, s, TagName, MsFormat);
						break;
					case "big":
						FontState.Info.Push((TFlxFont)CellFont.Clone());
						// big and small are handled as a font tag with a relative size of one
						// step.
						DoFont(aWorkbook, FontState, CellFont, "font font-size=\"+1\"", "font", false);
						break;
					case "small":
						FontState.Info.Push((TFlxFont)CellFont.Clone());
						DoFont(aWorkbook, FontState, CellFont, "font font-size=\"-1\"", "font", false);
						break;
					case "/font":
					case "/big":
					case "/small":
					case "/h1":
					case "/h2":
					case "/h3":
					case "/h4":
					case "/h5":
					case "/h6":
						FontState.Pop(CellFont);
						break;
					case "h1":
					case "h2":
					case "h3":
					case "h4":
					case "h5":
					case "h6":
						FontState.Info.Push((TFlxFont)CellFont.Clone());
						int[] szs = {24, 18, 14, 12, 10, 8};
						// TagName[1] is the heading digit, so h1 maps to 24pt and h6 to 8pt.
						CellFont.Size20 = szs[TagName[1] - '1'] * 20;
						CellFont.Style |= TFlxFontStyles.Bold;
						break;
				}
			}
			return aWorkbook.AddFont(CellFont);
		}

		/// <summary>
		/// Changes the value and FontFormats of this TRichString using PrecissionConvert settings.
		/// </summary>
		/// <param name="HtmlString">String that contains the value and Html format tags.</param>
		/// <param name="aCellFormat">Initial format for the first portion of the string.</param>
		/// <param name="aWorkbook">Workbook where this TCellString is defined. This method will use this workbook to create
		/// the fonts used in the new TRichString</param>
		/// <example>
		/// <code>
		/// xls.SetCellValue(1, 1, html.Replace("\"", "\\\"")
		/// 	.Replace("\r\n", "\\r\\n")
		///     .Replace("\n", "\\n")
		///     .Replace("\t", "\\t"));
		///  
		/// TRichString RichStr = new TRichString();
		/// RichStr.SetFromHtml(html, xls.GetFormat(xls.ActiveCell), xls);
		/// xls.SetRichText(xls.ActiveCell, RichStr);
		/// </code></example>
        public void SetFromHtml(string HtmlString, TFlxFormat aCellFormat, ExcelFile aWorkbook)
        {
            SetFromHtml(HtmlString, aCellFormat, aWorkbook, true);
        }

        /// <summary>
        /// This method parses HtmlString, and converts it to a RTF.
        /// </summary>
		internal void SetFromHtml(string HtmlString, TFlxFormat aCellFormat, ExcelFile aWorkbook, bool aMsFormat)
		{

            var ps = new THtmlParsedString(HtmlString);

            // Only the text without tags is stored; tag positions are indexes into this text.
            FValue = ps.Text;
			TFontState FontState = new TFontState();

			TFlxFormat cf = aCellFormat;
			TFlxFont CellFont = cf.Font;
			
			// The base cell font is registered first, so runs are only added when the font
			// actually changes from it.
			int LastFontIndex = aWorkbook.AddFont(CellFont);

			THtmlTag[] Tags = ps.Tags;
			// At most one run per tag is needed, and the array is trimmed after the loop.
			TRTFRun[] RTFRuns = new TRTFRun[Tags.Length];
			int FontCount = 0;
			int i = 0;
			while (i < Tags.Length)
			{
				int j = i + 1;
				while (j < Tags.Length && Tags[i].Position == Tags[j].Position) j++;

				int TempFont = GetFontIndex(FontState, CellFont, aWorkbook, Tags, i, j, aMsFormat);

				// A run is skipped when the font is unchanged or the tags come after the last
				// character. For example, closing tags at the end of the text add no run.
				if (TempFont != LastFontIndex && FValue != null && Tags[i].Position < FValue.Length)
				{
					RTFRuns[FontCount].FirstChar = Tags[i].Position;
					RTFRuns[FontCount].FontIndex = TempFont;
					LastFontIndex = TempFont;
					FontCount += 1;
				}
				i = j;
			}

			// The runs are copied into an array of exact size; FontCount is how many runs were
			// actually used.
			FRTFRuns = new TRTFRun[FontCount];
			Array.Copy(RTFRuns, 0, FRTFRuns, 0, FontCount);
			FillFontList(aWorkbook);
		}

		/// <summary>
		/// Generates Html code from this TRichString. 
		/// </summary>
		/// <param name="aWorkbook">ExcelFile where the report and this TRichString was created. This is used to lookup the palette.</param>
		/// <param name="aCellFormat">Current format where this TRichString is inserted. First segment of the TRichString will be checked against this Format to
		/// see if we need to add initial tags to make the format match this value.</param>
		/// <param name="htmlVersion">Use Html4 to return SpanCss or FontTags html. Use Html5 to return Semantic tags such as &lt;b>, &lt;u>, &lt;em> instead</param>
		/// <param name="htmlStyle">True if banned tags are wanted. Use True to include any encoding you need, and False to specify which tags to be shown.</param>
		/// <param name="aEncoding">Encoding of the resulting html. Any characters not included in that encoding will be encoded.
		/// Use UTF8 for maximum compatibility.</param>
		/// <returns>An Html range that contains the equivalent html for the TRichString.</returns>
		public string ToHtml(ExcelFile aWorkbook, TFlxFormat aCellFormat, THtmlVersion htmlVersion, THtmlStyle htmlStyle, Encoding aEncoding)
		{
			return ToHtml(aWorkbook, aCellFormat, htmlVersion, htmlStyle, aEncoding, null);
		}
		
		/// <summary>
		/// Generates Html code from this TRichString. 
		/// </summary>
		/// <param name="aWorkbook">ExcelFile where the report and this TRichString was created. This is used to lookup the palette.</param>
		/// <param name="aCellFormat">Current format where this TRichString is inserted. First segment of the TRichString will be checked against this Format to
		/// see if we need to add initial tags to make the format match this value.</param>
		/// <param name="htmlVersion">Use Html4 to return SpanCss or FontTags html. Use Html5 to return Semantic tags such as &lt;b>, &lt;u>, &lt;em> instead</param>
		/// <param name="htmlStyle">True if banned tags are wanted. Use True to include any encoding you need, and False to specify which tags to be shown.</param>
		/// <param name="aEncoding">Encoding of the resulting html. Any characters not included in that encoding will be encoded.
		/// Use UTF8 for maximum compatibility.</param>
		/// <param name="OnHtmlFont">Event Handler to modify how the tags for destination cell matching are generated.</param>
		public string ToHtml(ExcelFile aWorkbook, TFlxFormat aCellFormat, THtmlVersion htmlVersion, THtmlStyle htmlStyle, Encoding aEncoding, IHtmlFontEvent OnHtmlFont)
		{
			return ToHtml(aWorkbook, aCellFormat.Font, htmlVersion, htmlStyle, aEncoding, OnHtmlFont, true, TEnterStyle.Paragraph, 1, new StringBuilder());
            
		}
        
		/// <summary>
        /// Generates Html code from a RichString. This MUST BE the same as TFlxFormat.ToHtmlNoBorder, when the whole string has the same Format. 
        /// If something is changed here, check the other method.
		/// </summary>
        /// <param name="aWorkbook">ExcelFile where the report and this TRichString was created. This is used to lookup the palette.</param>
        /// <param name="aCellFont">Font of the current format where this TRichString is inserted. First segment of the TRichString will be checked against this Format to
        /// see if we need to add initial tags to make the format match this value.</param>
		/// <param name="htmlVersion">Use Html4 to return SpanCss or FontTags html. Use Html5 to return Semantic tags such as &lt;b>, &lt;u>, &lt;em> instead</param>
		/// <param name="htmlStyle">True if banned tags are wanted. Use True to include any encoding you need, and False to specify which tags to be shown.</param>
		/// <param name="aEncoding">Encoding of the resulting html. Any characters not included in that encoding will be encoded.
		///     Use UTF8 for maximum compatibility.</param>
		/// <param name="OnHtmlFont">Event Handler to modify how the tags for destination cell matching are generated.</param>
		/// <param name="MsFormat">True when we are generating HTML for Word, False for FlexCel..</param>
		/// <param name="EnterStyle">Defines how to write line breaks for this and the next lines.</param>
        /// <param name="FontScale">Font size factor. This is useful when you want to force viewing on chars without autofit.</param>
        /// <param name="OrigTagsToClose">String Builder that will receive the tags that will need to be closed for this format.</param>
        internal string ToHtml(ExcelFile aWorkbook, TFlxFont aCellFont, THtmlVersion htmlVersion, THtmlStyle htmlStyle, Encoding aEncoding, IHtmlFontEvent OnHtmlFont, bool MsFormat,
            TEnterStyle EnterStyle, double FontScale, StringBuilder OrigTagsToClose)
		{
            var sb = new StringBuilder();
            var closeds = OrigTagsToClose;

			if (Value == null) return THtmlTagCreator.CloseDiffFont(closeds);
			// With no runs, the whole text is encoded with no font tags, and only the tags passed
			// in are closed.
			if (FRTFRuns == null || FRTFRuns.Length == 0) return THtmlEntities.EncodeAsHtml(Value, htmlVersion, aEncoding, EnterStyle) + THtmlTagCreator.CloseDiffFont(closeds);

			int CurPos = 0;
			TFlxFont LastFont = aCellFont;
			// If the first run starts after 0, the text before it uses the cell font, so tags are
			// opened for that font's bold, strike and, in full HTML, underline or italic.
			if (FRTFRuns.Length == 0 || FRTFRuns[0].FirstChar > 0)
			{
				if (htmlStyle == THtmlStyle.FullHtml)
				{
					if (aCellFont.Underline != TFlxUnderline.None || (aCellFont.Style & TFlxFontStyles.Italic) != 0)
					{
                        sb.Append("<span style=\"");
                        string und = string.Empty;
						if (aCellFont.Underline != TFlxUnderline.None) und = "underline ";
						bool italic = (aCellFont.Style & TFlxFontStyles.Italic) != 0;
						if (italic) und += "italic";
						sb.Append("text-decoration: ");
						sb.Append(und);
						if ((aCellFont.Underline == TFlxUnderline.Double || aCellFont.Underline == TFlxUnderline.DoubleAccounting) && italic)
						{
							sb.Append("; font-style:\"br>font-style:");
						}
						sb.Append("\">");

						// Every opening tag adds its closing tag to closeds, and CloseDiffFont
						// writes them all out at the end.
						closeds.Append("</span>");
					}
				}
				if ((aCellFont.Style & TFlxFontStyles.Bold) != 0) 
				{
					sb.Append("<b>");
					closeds.Append("</b>");
				}

				if ((aCellFont.Style & TFlxFontStyles.Strikeout) != 0)
				{
					sb.Append("<del>");
					closeds.Append("</del>");
				}

			}

			for (int i = 0; i < FRTFRuns.Length; i++)
			{
				// A run starting before the current position is skipped instead of causing a
				// negative Substring length.
				if (FRTFRuns[i].FirstChar - CurPos < 0) continue;
				int FNext = FRTFRuns[i].FontIndex;
				// A font index outside the list falls back to font 0, so a bad run never throws in
				// GetFont.
				if (FNext < 0 || FNext >= MaxFontIndex) FNext = 0;
				TFlxFont NextFont = GetFont(FNext);
				sb.Append(THtmlEntities.EncodeAsHtml(Value.Substring(CurPos, FRTFRuns[i].FirstChar - CurPos), htmlVersion, aEncoding, EnterStyle));
				// Each font is compared with the cell font, not the previous run, so every run's
				// tags describe the whole difference from the cell format.
				sb.Append(THtmlTagCreator.DiffFont(aWorkbook, aCellFont, NextFont, htmlVersion, htmlStyle, ref closeds, OnHtmlFont, MsFormat, false, FontScale, FontScale));
				CurPos = FRTFRuns[i].FirstChar;
				LastFont = NextFont;			
			}

			// The text after the last run start is written with the font set by the last run.
			sb.Append(THtmlEntities.EncodeAsHtml(Value.Substring(CurPos, Value.Length - CurPos), htmlVersion, aEncoding, EnterStyle));

			sb.Append(THtmlTagCreator.CloseDiffFont(closeds));
			return sb.ToString();
		}
        #region ICloneable Members

		///<summary>
		///Returns a copy of the current TRichString object. Changing values in this copy will not change the original TRichString.
		///</summary>
        public object Clone()
        {
            // Clone uses the copying constructor, so the runs and fonts are copied deeply and not
            // shared.
            return new TRichString(Value, FRTFRuns, FontList);
        }

        #endregion
        #region IConvertible
        [CLSCompliant(false)]
        public UInt64 ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(Value, provider);
        }

        [CLSCompliant(false)]
        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(Value, provider);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(Value, provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(Value, provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(Value, provider);
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            return Convert.ToBoolean(Value, provider);
        }

        public int ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(Value, provider);
        }

        [CLSCompliant(false)]
        public UInt16 ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(Value, provider);
        }

        public Int16 ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(Value, provider);
        }

        public string ToString(IFormatProvider provider)
        {
            return ToString();
        }

        public byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(Value, provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(Value, provider);
        }

        public Int64 ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(Value, provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(Value, provider);
        }

        public TypeCode GetTypeCode()
        {
            // TypeCode.Object is reported because this type is not a built-in string, even though
            // the conversions use Value.
            return TypeCode.Object;
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Other conversions go through the plain string's own IConvertible, so formatting
            // never affects them.
            IConvertible ic = Value;
            return ic.ToType(conversionType, provider);
        }

        [CLSCompliant(false)]
        public UInt32 ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(Value, provider);
        }
        #endregion

        /// <summary>
        /// Returns a TRichString from a string with no formatting.
        /// </summary>
        public static implicit operator TRichString(string s)
        {
            if (s == null) return null;
            return new TRichString(s);
        }

        /// <summary>
        /// Returns the value of a TRichString in a generic string.
        /// </summary>
        public static implicit operator string(TRichString r)
        {
            return r == null ? null : r.Value;
        }

        /// <summary>
        /// Determines if the specified object is a TRichString and if it has the same value.
        /// This version returns false if the RichStrings are different in any way.
        /// </summary>
        public override bool Equals(object obj)
        {
            TRichString ss = obj as TRichString;
            if (ss == null) return false;
            // Equality compares text and runs only; the font lists are not compared, so equal
            // strings can still have fonts that differ.
            if (this.FValue != ss.FValue) return false;
            if (RTFRunCount != ss.RTFRunCount) return false;

            var r = ss.FRTFRuns;
            for (int i = RTFRunCount - 1; i >= 0; i--) if (FRTFRuns[i] != r[i]) return false;
            return true;
        }

        /// <summary>
        /// Compares two TRichString.
        /// </summary>
        public static bool operator ==(TRichString s1, TRichString s2)
        {
            if ((object)s1 == null) return (object)s2 == null;
            return s1.Equals(s2);
        }

        /// <summary>
        /// Compares two TRichString.
        /// </summary>
        public static bool operator !=(TRichString s1, TRichString s2)
        {
            if ((object)s1 == null) return (object)s2 != null;
            return !s1.Equals(s2);
        }

        /// <summary>
        /// Returns the value hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Equal strings always have the same text, so a hash of the text alone is consistent
            // with Equals.
            if (Value != null) return Value.GetHashCode();
            return 0;
        }
    }
}
