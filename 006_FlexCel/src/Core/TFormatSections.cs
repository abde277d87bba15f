/*
 * Splits a number format into up to five semicolon-separated sections and picks the one to use for
 * a given value. The constructor parses the format once, storing each section's text and where a
 * bracketed comparison starts. GetSection later tests those comparisons against the value through
 * GetTargetedSection and EvalCondition, falling back to a section without a condition when none
 * holds. Parsing and evaluation both read Format and Sections, so the stored sections reflect
 * Format only as it was at construction.
 */
namespace FlexCel.Core
{
	internal partial class TFormatSections
	{
		internal string Format;
		internal TFormatSection[] Sections;
		internal int SectionCount;
		internal bool[] SectionExists;
		internal readonly System.Globalization.CultureInfo BaseCulture;

		internal TFormatSections(System.Globalization.CultureInfo aBaseCulture, string aFormat)
		{
			Format = aFormat;
			// Five slots; parsing stops at the fifth semicolon, so any text after it is ignored.
			Sections = new TFormatSection[5];
			SectionExists = new bool[4];
			BaseCulture = aBaseCulture;
			// A null format skips parsing and leaves SectionCount at zero.
			if (Format != null) ParseSections(BaseCulture);
		}

		private void ParseSections(System.Globalization.CultureInfo BaseCulture)
		{
			// Characters between double quotes are literal, so a ';' or '[' inside quotes neither
			// ends a section nor starts a condition.
			bool IsQuote = false;
			int SectionNum = 0;
			int SectionStart = 0;
			int i = 0;
			while (i < Format.Length)
			{
				if (Format[i] == '"') IsQuote = !IsQuote;

				if (IsQuote) 
				{
					i++; //Next char
				}
				else if (Format[i] == '*') //Fill character, ignore
				{
					// Skipping the marker and the character after it keeps a fill character such
					// as ';' from being read as format syntax.
					i += 2;		//ignore the fill char.
				}
				else if (Format[i] == '\\') //Escape char, ignore
				{
					i += 2; //ignore escape char.
				}
				else if (Format[i] == '_')  //space the width of the following character
				{
					i += 2; //ignore the space char.
				}
				else if (Format[i] == '[') //this could be a condition.
				{
					bool cond;
					bool dummy1, dummy2;

					// V=1 only tests whether the bracket holds a comparison that parses; the
					// result is discarded. StartCondition stores the index after '[', e.g. 1 for
					// "[<=10]0", and stays 0 when there is none, which is why later checks use >
					// 0.
					if (EvalCondition(BaseCulture, i + 1, 1, out cond, out dummy1, out dummy2)) Sections[SectionNum].StartCondition = i + 1;

					//Skip it until the closing "]"
					while (i < Format.Length && Format[i] != ']') i++;
					// Steps past ']'; with no closing bracket, i ends at Format.Length + 1.
					i += 1;
				}
				else if (Format[i] == ';')  //end of this section.
				{
					// An empty section such as the middle of "0;;0" leaves Value null, which
					// GetSection turns into an empty string.
					if (i > SectionStart) Sections[SectionNum].Value = FormatSubstring(Format, SectionStart, i-SectionStart);
					SectionNum ++;
					SectionCount = SectionNum;

					if (SectionNum >= Sections.Length) 
					{
						MakeAtSectionLast();
						return;
					}
					
					SectionStart = i + 1;
					i++;
				}
				else
				{
					i++;
				}
			}
			// i can pass Format.Length after a two-character skip at the end, e.g. "0\" ends with
			// i = 3, so FormatSubstring clamps the length.
			if (i > SectionStart) Sections[SectionNum].Value = FormatSubstring(Format, SectionStart, i-SectionStart);			
			SectionNum ++;
			SectionCount = SectionNum;
			MakeAtSectionLast();
		}

		private string FormatSubstring(string format, int startSection, int length)
		{
			// Example: start 0 and length 3 on a two-character string returns the whole string
			// instead of throwing.
			if (startSection + length > format.Length) return format.Substring(startSection);
			return format.Substring(startSection, length);
		}
		
		
		internal string GetSection(double V, out bool SectionMatches, out bool SuppressNegativeSign, out bool IsGeneral)
		{
			SectionMatches = false;
			int TargetedSection = GetTargetedSection(BaseCulture, V, out SuppressNegativeSign);
			// SectionExists is indexed before the range check below; indices past its end are
			// not general.
			IsGeneral = TargetedSection < SectionExists.Length && SectionExists[TargetedSection];

			// Also reached with SectionCount + 1 from GetTargetedSection when the fallback section
			// has an unmet condition.
			if (TargetedSection >= SectionCount) 
			{
				SectionMatches = true;
				return string.Empty; //There is no format for this.
			}
			if (Sections[TargetedSection].Value == null) return string.Empty;

			return Sections[TargetedSection].Value;
		}

		private int GetTargetedSection(System.Globalization.CultureInfo BaseCulture, double V, out bool SuppressNegativeSign)
		{
			//record which conditions have not been met. If no condition is met we will use the next 
			//format without condition. That doesn't take into account multiple conditions in the same section.
			TResultCondition[] Conditions = new TResultCondition[SectionCount];  

			//check which has the matching condition
			for (int i = 0; i < SectionCount; i++)
			{
				if (Sections[i].StartCondition > 0)
				{
					bool Cond;
					bool SuppressNeg;
					bool SuppressNegComp;

					if (EvalCondition(BaseCulture, Sections[i].StartCondition, V, out Cond, out SuppressNeg, out SuppressNegComp))
					{
						// Complement = !Cond, so conditions that failed are recorded with
						// Complement true; brackets that don't parse get no entry.
						Conditions[i] = new TResultCondition(SuppressNeg, SuppressNegComp, !Cond);
						if (Cond)
						{
							SuppressNegativeSign = GetNegativeSignFound(Conditions, SectionCount, i, V);
							return i;
						}
					}
				}
			}
			
			//No condition applies, choose section without condition

			int TargetedSection = 0;
			SuppressNegativeSign = GetNegativeSignNotFound(Conditions, SectionExists, SectionCount, ref TargetedSection, V);

			// The fallback section still carries a condition that failed, so an index past
			// SectionCount is returned and GetSection yields an empty string.
			if (Sections[TargetedSection].StartCondition > 0) return SectionCount + 1;
			return TargetedSection;
		}

		private static bool GetNegativeSignFound(TResultCondition[] Conditions, int SectionCount, int TargetedSection, double V)
		{
			// A matched section with a recorded condition uses its own flag; otherwise the flag
			// comes from counting recorded and unrecorded sections.
			if (Conditions[TargetedSection] != null) 
			{
				System.Diagnostics.Debug.Assert(!Conditions[TargetedSection].Complement, RCS.ExceptionMessages.AssertAnyNonComplement);
				return Conditions[TargetedSection].SuppressNeg;
			}

			int NoConditionsFound = 0;
			int GeneralConditionsFound = 0;
			TResultCondition LastCondition = null;

			for (int i = 0; i < SectionCount; i++)
			{
				if (Conditions[i] != null) 
				{
					System.Diagnostics.Debug.Assert(Conditions[i].Complement);
					GeneralConditionsFound++;
					if (GeneralConditionsFound > 2) return false; //This works for negative numbers as in first section or negative number is fit to last section.
					LastCondition = Conditions[i];
				} 
				else
				{
					NoConditionsFound++;
					if (NoConditionsFound > 2) return true; //This works for zero as not in first or last section, but in the middle.
				}
			}

			if (LastCondition != null) return LastCondition.SuppressNegComp;
			return false;
		}

		private static int FindFrom(string c, string s, int pos)
		{
			// Returns the offset relative to pos; when c is missing the result is -1 - pos, which
			// is always negative.
			return s.IndexOf(c, pos, System.StringComparison.Ordinal) - pos;
		}

		private static double GetconditionNumber(System.Globalization.CultureInfo BaseCulture, string Format, int p, out bool HasErrors)
		{
			HasErrors = false;
			int pos = FindFrom("]", Format, p);
			// A missing ']' yields 1 with HasErrors left false.
			if (pos < 0) return 1;

			// Example: "[<=10]0" with p = 3 finds ']' at 5, so pos = 2 and s = "10".
			string s = Format.Substring(p, pos);
			double V = 1;
			HasErrors = !PlatformSpecific.ConvertToNumber(s, BaseCulture, out V);
			return V;
		}

		private bool EvalCondition(System.Globalization.CultureInfo BaseCulture, int position, double V, out bool ResultValue, out bool SuppressNegativeSign, out bool SuppressNegativeSignComp)
		{
			SuppressNegativeSign = false; SuppressNegativeSignComp = false;
			ResultValue = false;
			// A comparison needs at least two characters from position, because the operator may
			// be two characters long.
			if (position + 1 >= Format.Length) return false; //Strange format, we don't want to print anything in this case.

			char c = Format[position];
			// Bracket content starting with anything other than '=', '<' or '>' is not a condition
			// and returns false.
			switch (c)
			{
				case '=':
					bool wrongNum;
					double cond1 = GetconditionNumber(BaseCulture, Format, position + 1, out wrongNum);
					if (wrongNum) return false;
					ResultValue = V == cond1;
					SuppressNegativeSign = false;
					SuppressNegativeSignComp = false;
					return true;
				case '<':
					if (Format[position + 1] == '=')
					{
						bool wrongNum2;
						double cond2 = GetconditionNumber(BaseCulture, Format,  position + 2, out wrongNum2);
						if (wrongNum2) return false;
						ResultValue = V <= cond2;
						// A threshold at or below zero means every value that matches is at most
						// zero, and only then SuppressNegativeSign is set.
						if (cond2 <= 0) SuppressNegativeSign = true; else SuppressNegativeSign = false;
						SuppressNegativeSignComp = false;
						return true;
					}
					else if (Format[position + 1] == '>')
					{
						bool wrongNum3;
						double cond3 = GetconditionNumber(BaseCulture, Format, position + 2, out wrongNum3);
						if (wrongNum3) return false;
						ResultValue = V != cond3;
						SuppressNegativeSign = false;
						SuppressNegativeSignComp = false;
						return true;
					} 
					else
					{
						bool wrongNum4;
						double cond4 = GetconditionNumber(BaseCulture, Format, position + 1, out wrongNum4);
						if (wrongNum4) return false;
						ResultValue = V < cond4;
						if (cond4 <= 0) SuppressNegativeSign = true; else SuppressNegativeSign = false;
						SuppressNegativeSignComp = false;
						return true;
					}
				case '>':
					if (Format[position + 1] == '=')
					{
						bool wrongNum5;
						double cond5 = GetconditionNumber(BaseCulture, Format, position + 2, out wrongNum5);
						if (wrongNum5) return false;
						ResultValue = V >= cond5;
						// For '>' and '>=' the flag goes to SuppressNegativeSignComp, which
						// describes the values that fail the test; with a threshold at or below
						// zero those values lie below it.
						if (cond5 <= 0) SuppressNegativeSignComp = true; else SuppressNegativeSignComp = false;
						SuppressNegativeSign = false;
						return true;
					} 
					else
					{
						bool wrongNum6;
						double cond6 = GetconditionNumber(BaseCulture, Format, position + 1, out wrongNum6);
						if (wrongNum6) return false;
						ResultValue = V > cond6;
						if (cond6 <= 0) SuppressNegativeSignComp = true; else SuppressNegativeSignComp = false;
						SuppressNegativeSign = false;
						return true;
					}
			}
			return false;
		}
	}
}
