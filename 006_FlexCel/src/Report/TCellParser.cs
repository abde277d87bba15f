/*
 * Static helpers that break report tag text into pieces and turn those pieces into cell values.
 * GetSection is the core scanner: it walks from a start position to the end of one section,
 * honouring quoted strings, parentheses and nested braces. ParseTag splits a tag into a name and
 * its parenthesised arguments, and the ParseParams overloads call GetSection repeatedly to cut
 * those arguments at each delimiter. TryConvert then turns each piece into a value, and
 * GetExpParams and GetUDFormatParams pass the pieces through GetCellValue. The class keeps no
 * state, so calls can come in any order.
 */
using System;
using FlexCel.Core;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.Report
{
    internal static class TCellParser
    {

        /// <summary>
        /// Returns the smaller of two values that are not negative, or -1 if both are negative,
        /// which suits combining IndexOf results: (5,-1) gives 5, (3,2) gives 2, (-1,-1) gives -1.
        /// </summary>
        internal static int MinPositive(int a, int b)
        {

            if (a >= 0)
            {
                if (b >= 0) return Math.Min(a, b);
                return a;
            }
            if (b >= 0) return b;
            return -1;
        }

        /// <summary>
        /// Appends s from p up to z as a constant section, then moves p to z so the next call
        /// carries on from there. When value is a TRichString, its formatting is copied using p as
        /// the offset.
        /// </summary>
        private static void AddString(object value, string s, int z, ref int p, TOneCellValue Result)
        {
            object str = s.Substring(p, z - p);
            TRichString section = value as TRichString;
            if (section != null)
            {
                //convert section into TRichString with proper formatting.
                str = new TRichString((string)str, section, p);
            }
            Result.Add(new TSectionConst(Result, str));
            p = z;
        }

        /// <summary>
        /// Text is a string containing something like: Atext {var: param1, param2 ; text1; text2}
        /// This method returns the position of the closing brace.
        /// </summary>
        /// <param name="TagText">Text to search into.</param>
        /// <param name="i">Position where the bracket starts. If the text starts with a bracket, this should be zero. 
        /// (This parameter needs to be passed to modify the value inside this function).</param>
        /// <param name="BreakOnBrace">Set's if multiple "{" shuld be ignored.</param>
        internal static void GetSection(string TagText, ref int i, bool BreakOnBrace)
        {
            // nestedBracket counts open braces, pparen counts parentheses and instring marks
            // quoted text. On return i points at the delimiter that ended the section, or just
            // past the first outer closing brace when BreakOnBrace is set, or at TagText.Length.
            int nestedBracket = 0;
            int pparen = 0;
            bool instring = false;
            while (i < TagText.Length)
            {
                if (TagText[i] == ReportTag.StrQuote)
                {
                    // Inside a string, any quote closes it. Outside a string, two adjacent quotes
                    // are skipped as a pair and do not start a string.
                    if (instring) instring = false;
                    else if (i + 1 < TagText.Length && TagText[i + 1] == ReportTag.StrQuote)
                    {
                        i++;
                    }
                    else instring = true;
                }
                else if (!instring)
                {
                    // Parentheses are only counted outside strings. Braces and the delimiter only
                    // count at parenthesis depth zero, so a delimiter inside "f(a;b)" does not
                    // split the section.
                    if (TagText[i] == ReportTag.StrOpenParen) pparen++;
                    else if (TagText[i] == ReportTag.StrCloseParen)
                    {
                        pparen--;
                        if (pparen < 0) FlxMessages.ThrowException(FlxErr.ErrUnMatchedOpeningParen, TagText[i], i, TagText);
                    }
                    else if (pparen == 0)
                    {
                        // IndexOf(..., i) == i tests whether the open marker begins exactly at i;
                        // the marker is matched as a string, not a single char.
                        if (TagText.IndexOf(ReportTag.StrOpen, i, StringComparison.Ordinal) == i) nestedBracket++;
                        else if (TagText.IndexOf(ReportTag.StrClose, i, StringComparison.Ordinal) == i && nestedBracket > 0)
                        {
                            nestedBracket--;
                            if (nestedBracket == 0 && BreakOnBrace) { i++; break; }
                            if (nestedBracket < 0)
                                FlxMessages.ThrowException(FlxErr.ErrUnMatchedOpeningCharacter, ReportTag.StrClose, i, TagText);

                        }
                        else if (nestedBracket == 0 && TagText[i] == ReportTag.ParamDelim) break;
                    }
                }
                i++;
            }
            // These checks run once the scan stops, so text that ends inside a string, a
            // parenthesis or a brace is reported here rather than while scanning.
            if (instring) FlxMessages.ThrowException(FlxErr.ErrUnMatchedStringQuote, TagText);
            if (pparen > 0) FlxMessages.ThrowException(FlxErr.ErrNoClosingParen, TagText);
            if (nestedBracket > 0) FlxMessages.ThrowException(FlxErr.ErrNoClosingBrace, TagText);
        }

        /// <summary>
        /// Removes the internal quoted strings contained inside Section.
        /// </summary>
        /// <param name="Section"></param>
        /// <returns></returns>
        internal static TRichString UnQuote(TRichString Section)
        {
            if (Section == null) return Section;
            // Quotes are removed only when the text is longer than one char and both ends are
            // quotes, so "\"abc\"" gives abc. Doubled quotes inside are left as they are.
            if (Section.Length > 1 && Section[0] == ReportTag.StrQuote && Section[Section.Length - 1] == ReportTag.StrQuote)
                return Section.Substring(1, Section.Length - 2);
            return Section;
        }

        internal static object TryConvert(ExcelFile Xls, TRichString Section, ref int XF)
        {
            // Quoted text is returned as a literal without its quotes and XF is left unchanged.
            // Anything else goes to Xls.ConvertString, which receives XF by ref.
            if (Section == null) return null;

            if (Section.Length > 1 && Section[0] == ReportTag.StrQuote && Section[Section.Length - 1] == ReportTag.StrQuote)
                return Section.Substring(1, Section.Length - 2);
            return Xls.ConvertString(Section, ref XF);
        }

        /// <summary>
        /// Separates two things like "RowFull (A1:B1)" into its components. (TagId = "RowFull", Params = "A1:B1"). 
        /// </summary>
        /// <param name="TagText"></param>
        /// <param name="TagId"></param>
        /// <param name="Params"></param>
        internal static void ParseTag(TRichString TagText, out string TagId, out TRichString Params)
        {
            string s = TagText.ToString();
            int p = s.IndexOf(ReportTag.StrOpenParen);
            if (p < 0) p = s.Length;
            // For "RowFull (A1:B1)" p is 8, so TagId is "ROWFULL" and Params becomes "A1:B1" once
            // the outer parentheses are removed. With no '(' or with '(' as the last char, Params
            // stays empty.
            TagId = s.Substring(0, p).Trim().ToUpperInvariant();
            Params = new TRichString();
            if (p + 1 < s.Length)
            {
                Params = TagText.Substring(p).Trim();
                // Params starts at the '(' found above, so in practice this tests the last char.
                // For "a(b)c" TagId becomes the whole original text, neither trimmed nor
                // upper-cased.
                if (Params[0] != ReportTag.StrOpenParen || Params[Params.Length - 1] != ReportTag.StrCloseParen)
                {
                    //This is not a function tag.
                    TagId = s;
                    Params = new TRichString();
                }
                else
                    Params = Params.Substring(1, Params.Length - 2);
            }
        }

        private static bool ParseTag(TRichString TagText, out string TagId, out TRichString Params, ref TValueType TagType)
        {
            ParseTag(TagText, out TagId, out Params);
            // Returns whether TagId is a known tag, setting TagType when it is.
            return ReportTag.TryGetTag(TagId, out TagType);
        }

        internal static void ParseParams(TRichString TagText, TRichString Params, TRichString[] Sections)
        {
            ParseParams(TagText, Params, Sections, false);
        }

        /// <summary>
        /// Parses the parameters in a function call invocation string "R, S, T (123, hi)" => R, S, T and 123, "hi".
        /// </summary>
        /// <param name="Params">Parameters as a string "R, S, T (123, hi)"</param>
        /// <param name="Sections">An array of n+1 sections to receive the results from 0, where n is the number of parameters.</param>
        /// <param name="AllowLessParameters">If the method should throw or accept fewer parameters than the ones expected.</param>
        internal static void ParseParams(TRichString TagText, TRichString Params, TRichString[] Sections, bool AllowLessParameters)
        {
            int i = 0;
            // Each pass takes one section from j to where GetSection stopped, and i++ then steps
            // over the delimiter. For three sections and "a;b", the third pass starts at i=4 >
            // Length 3, so it throws, or returns and leaves Sections[2] unset when
            // AllowLessParameters is true.
            for (int p = 0; p < Sections.Length; p++)
            {
                int j = i;

                GetSection(Params.ToString(), ref i, false);
                if (i > Params.Length)
                {
                    if (AllowLessParameters) return;
                    FlxMessages.ThrowException(FlxErr.ErrOneCellTagNotComplete, TagText.ToString());
                }
                Sections[p] = Params.Substring(j, i - j);

                i++;

            }
            // Text left over after the last expected section means too many parameters: one
            // section over "a;b" stops at i=2 < 3.
            if (i < Params.Length) FlxMessages.ThrowException(FlxErr.ErrTooManyCellTagParams, TagText.ToString());
        }

        internal static void ParseParams(TRichString TagText, TRichString Params, List<TRichString> Sections)
        {
            int i = 0;
            // Sections are collected until the text runs out. Empty Params yields one empty
            // section, and a trailing delimiter yields a trailing empty section: "a;" gives "a"
            // and "".
            do
            {
                int j = i;

                GetSection(Params.ToString(), ref i, false);
                if (i <= Params.Length) Sections.Add(Params.Substring(j, i - j));

                i++;
            }
            while (i <= Params.Length);
        }

        internal static TBandType GetBandType(string bt, string TagText)
        {
            // Names are compared ignoring case. The tag for not inserting ranges maps to both
            // ColBand and RowBand flags at once.
            if (String.Equals(bt, ReportTag.ColFull1, StringComparison.OrdinalIgnoreCase))
            {
                return TBandType.ColBand;
            }
            if (String.Equals(bt, ReportTag.RowFull1, StringComparison.OrdinalIgnoreCase))
            {
                return TBandType.RowBand;
            }
            if (String.Equals(bt, ReportTag.ColRange1, StringComparison.OrdinalIgnoreCase))
            {
                return TBandType.ColRangeBand;
            }
            if (String.Equals(bt, ReportTag.RowRange1, StringComparison.OrdinalIgnoreCase))
            {
                return TBandType.RowRangeBand;
            }
            if (String.Equals(bt, ReportTag.StrDontInsertRanges, StringComparison.OrdinalIgnoreCase))
            {
                return TBandType.ColBand | TBandType.RowBand;
            }

            // Unknown band names are reported here; the return after it only gives the method a
            // value on every path.
            FlxMessages.ThrowException(FlxErr.ErrWrongBandType, bt, TagText);
            return TBandType.ColBand;

        }
        private static TOneCellValueList GetExpParams(TExpression Exp, TRichString TagText, TRichString TagParams, ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr)
        {
            List<TRichString> sections = new List<TRichString>();
            int xf = 0;
            // Because the list split always yields at least one section, an expression with one
            // parameter called with empty params gets a single empty value.
            ParseParams(TagText, TagParams, sections);

            TOneCellValueList Parameters = null;

            if (Exp.Parameters != null && Exp.Parameters.Length > 0)
            {
                Parameters = new TOneCellValueList();
                // The section count must match the expression's declared parameters exactly. Each
                // value is stored under the trimmed parameter name, and the xf set by one
                // conversion is passed into the next.
                if (sections.Count < Exp.Parameters.Length) FlxMessages.ThrowException(FlxErr.ErrOneCellTagNotComplete, TagText.ToString());
                if (sections.Count > Exp.Parameters.Length) FlxMessages.ThrowException(FlxErr.ErrTooManyCellTagParams, TagText.ToString());

                for (int i = 0; i < Exp.Parameters.Length; i++)
                {
                    Parameters.Add(Exp.Parameters[i].Trim(), GetCellValue(TryConvert(Workbook, sections[i], ref xf), Workbook, Stack, xf, CurrentBand, fr));
                }
            }
            else
            {
                // Expressions without parameters accept only blank params, and the method then
                // returns null instead of an empty list.
                if (TagParams.Trim().Length > 0) FlxMessages.ThrowException(FlxErr.ErrFunctionHasNoParams, TagText);
            }
            return Parameters;
        }


        [UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code", Justification = "This will propagate to all classes in FlexCelReport, which isn't AOT compatible anyway.")]
        [UnconditionalSuppressMessage("AOT", "IL3050:Calling members annotated with 'RequiresDynamicCodeAttribute' may break functionality when AOT compiling.", Justification = "This will propagate to all classes in FlexCelReport, which isn't AOT compatible anyway.")]
        internal static TOneCellValue GetCellValue(object value, ExcelFile Workbook, TStackData Stack, int XF, TBand CurrentBand, FlexCelReport fr)
        {
            // Forwards to the longer overload with false, -1 and -1 for the extra arguments.
            return GetCellValue(value, Workbook, Stack, XF, CurrentBand, fr, false, -1, -1);
        }

        private static TOneCellValue[] GetUDFormatParams(ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr, List<TRichString> Sections, int extra)
        {
            // The first extra sections are skipped, so extra must not exceed Sections.Count; with
            // extra=1 and three sections, the parameters come from Sections[1] and Sections[2].
            TOneCellValue[] Parameters = new TOneCellValue[Sections.Count - extra];
            int xf = 0;
            for (int i = 0; i < Parameters.Length; i++)
            {
                Parameters[i] = GetCellValue(TryConvert(Workbook, Sections[i + extra], ref xf), Workbook, Stack, xf, CurrentBand, fr);
            }
            return Parameters;
        }
    }
}
