/*
 * Holds one conditional-format rule in the workbook's internal form: its kind, priority, an index
 * into the workbook's differential-format (DXF) list, parsed formulas, and the extra settings or
 * data bar, icon set or color scale definition that only some kinds use. FromPublicRule and
 * ToPublicRule convert between this form and the public rule objects, and they write DXF entries
 * to or read them from the workbook globals. The Arrange, UpdateDeletedRanges and Clone methods
 * keep the token lists in step when cells are inserted, moved or deleted, or when a sheet is
 * copied. For drawing, Recalc must run first with statistics for the rule's range, because it
 * caches thresholds, averages and the duplicate set. The evaluation and ModifyFormat methods then
 * read those cached values for each cell. CompareTo orders rules by Priority.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region Interoperability
	/// <exclude/>
	#endregion Interoperability
	/// <summary>
	/// Represents a record form BIFF. Do not use directly.
	/// </summary>
	internal class TConditionalFormatRuleDXF: IComparable<TConditionalFormatRuleDXF>
	{
		#region Variables
		/// <summary>
		/// Decides which of the fields below carry meaning. For example, Rank, IsBottom and
		/// IsPercent are read only for TopN, and ConditionType only for CellIs.
		/// </summary>
		public TConditionalFormatKind Kind;

		/// <summary>
		/// Index into Globals.DXF. A negative value means the rule has no differential format.
		/// FromPublicRule stores -1 for color scales, data bars and icon sets, and FormatDefault
		/// and ModifyFormatDXF return early when the value is negative.
		/// </summary>
		public int DxfId;
		/// <summary>
		/// The only sort key used by CompareTo.
		/// </summary>
		public int Priority;
		public bool StopIfTrue;
		/// <summary>
		/// At most one of these three definitions is set, depending on which constructor built the
		/// rule; the others stay null.
		/// </summary>
		public TConditionalFormatDefDataBarDXF DataBarFormat;
		public TConditionalFormatDefIconSetDXF IconSetFormat;
		public TConditionalFormatDefColorScaleDXF ColorScaleFormat;
		/// <summary>
		/// Parsed tokens relative to the rule's first cell. GetFormulaTokens leaves this null when
		/// the source text is null or empty.
		/// </summary>
		public TParsedTokenList Formula1;
		public TParsedTokenList Formula2;
		/// <summary>
		/// Set only by the CellIs constructor and read by EvaluateCellIs.
		/// </summary>
		public TConditionType ConditionType;
		public bool IsBottom;
		public bool IsPercent;
		/// <summary>
		/// For TopN this is a count of items, or a percentage of the range when IsPercent is true
		/// (see Recalc).
		/// </summary>
		public int Rank;
		public TTimePeriod TimePeriod;
		public bool IsBelowAverage;
		public bool IncludeAverage;
		/// <summary>
		/// Number of standard deviations added to or subtracted from the average in
		/// EvaluateAboveAverage; 0 means compare against the average itself.
		/// </summary>
		public int StdDev;

		/// <summary>
		/// The constructors can pass this readonly field by ref to GetFormulaTokens because a
		/// readonly field is still writable inside a constructor.
		/// </summary>
		private readonly bool HasExternRefs; //only used at write time, so no need to store or recalc it inside the clone method.

		/// <summary>
		/// FromPublicRule always passes an empty ID, and Clone clears it.
		/// </summary>
		internal string ID;

		/// <summary>
		/// Threshold value written by Recalc for TopN rules and compared against by EvaluateTopN.
		/// </summary>
		private double TopNValueInRange;
		private double AverageValueInRange;
		/// <summary>
		/// False when Recalc saw no numeric values; EvaluateAboveAverage then matches nothing.
		/// </summary>
		private bool AverageValueInRangeValid;
		private double StdDevValueInRange;
		/// <summary>
		/// Recalc assigns the caller's set to this field rather than building its own.
		/// EvaluateUniqueValues dereferences it, so Recalc must run before that method.
		/// </summary>
		[Borrower]
		private HashSet<TCellRowAndCol> Duplicates;

		#endregion


		#region Constructors
		/// <summary>
		/// Sets the fields every rule shares. Every other constructor chains to this one.
		/// </summary>
		public TConditionalFormatRuleDXF(TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue)
		{
			Kind = aKind;
			ID = aID;
			DxfId = aDxfId;
			Priority = aPriority;
			StopIfTrue = aStopIfTrue;

		}

		#region RulesWithFormulas
		/// <summary>
		/// Parses both formulas relative to aFirstRow/aFirstCol. Either formula may end up null,
		/// and HasExternRefs becomes true if either one references another workbook.
		/// </summary>
		public TConditionalFormatRuleDXF(ExcelFile xls, TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, string aFormula1, string aFormula2, int aFirstRow, int aFirstCol, bool ReadingXlsx)
			:this(aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			Formula1 = GetFormulaTokens(xls, aFormula1, aFirstRow, aFirstCol, ReadingXlsx, ref HasExternRefs);
			Formula2 = GetFormulaTokens(xls, aFormula2, aFirstRow, aFirstCol, ReadingXlsx, ref HasExternRefs);
		}

		/// <summary>
		/// CellIs variant. It adds only the comparison operator to the two-formula constructor.
		/// </summary>
		public TConditionalFormatRuleDXF(ExcelFile xls, TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, TConditionType aConditionType, string aFormula1, string aFormula2, int aFirstRow, int aFirstCol, bool ReadingXlsx)
			: this(xls, aKind, aID, aDxfId, aPriority, aStopIfTrue, aFormula1, aFormula2, aFirstRow, aFirstCol, ReadingXlsx)
		{
			ConditionType = aConditionType;
		}

		/// <summary>
		/// Color scale variant. Only Formula1 is parsed, and the definition object is stored as
		/// given.
		/// </summary>
		public TConditionalFormatRuleDXF(ExcelFile xls, TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, string aFormula, TConditionalFormatDefColorScaleDXF aColorScale, int aFirstRow, int aFirstCol, bool ReadingXlsx)
			:this(aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			Formula1 = GetFormulaTokens(xls, aFormula, aFirstRow, aFirstCol, ReadingXlsx, ref HasExternRefs);
			ColorScaleFormat = aColorScale;
		}

		/// <summary>
		/// Data bar variant. Only Formula1 is parsed, and the definition object is stored as given.
		/// </summary>
		public TConditionalFormatRuleDXF(ExcelFile xls, TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, string aFormula, TConditionalFormatDefDataBarDXF aDataBar, int aFirstRow, int aFirstCol, bool ReadingXlsx)
			:this(aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			Formula1 = GetFormulaTokens(xls, aFormula, aFirstRow, aFirstCol, ReadingXlsx, ref HasExternRefs);
			DataBarFormat = aDataBar;		  
		}

		/// <summary>
		/// Icon set variant. Only Formula1 is parsed, and the definition object is stored as given.
		/// </summary>
		public TConditionalFormatRuleDXF(ExcelFile xls, TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, string aFormula, TConditionalFormatDefIconSetDXF aIconSet, int aFirstRow, int aFirstCol, bool ReadingXlsx)
			:this(aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			Formula1 = GetFormulaTokens(xls, aFormula, aFirstRow, aFirstCol, ReadingXlsx, ref HasExternRefs);
			IconSetFormat = aIconSet;		  
		}
		#endregion

		/// <summary>
		/// TopN variant. It needs no formulas; the threshold is computed later by Recalc.
		/// </summary>
		public TConditionalFormatRuleDXF(TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, int aRank, bool aIsBottom, bool aIsPercent)
			: this (aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			Rank = aRank;
			IsBottom = aIsBottom;
			IsPercent = aIsPercent;
		}
		#region RulesWithText
		/// <summary>
		/// Text-rule variant. With IsDirectString the text is kept verbatim as a single string-data
		/// token, which lets Formula1TextOrString return it unchanged later. Otherwise the text is
		/// parsed as a formula.
		/// </summary>
		public TConditionalFormatRuleDXF(ExcelFile xls, TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, string aText, int aFirstRow, int aFirstCol, bool ReadingXlsx, bool IsDirectString)
			:this(aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			if (IsDirectString)
				Formula1 = new TParsedTokenList(new TBaseParsedToken[] {new TStrDataToken(aText, aText)});
			else
				Formula1 = GetFormulaTokens(xls, aText, aFirstRow, aFirstCol, ReadingXlsx, ref HasExternRefs);
		}


		#endregion
		/// <summary>
		/// Time-period variant. It carries only the period and no formulas.
		/// </summary>
		public TConditionalFormatRuleDXF(TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, TTimePeriod aTimePeriod)
			:this(aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			TimePeriod = aTimePeriod;
		}

		/// <summary>
		/// Above/below-average variant. It carries only the three averaging settings.
		/// </summary>
		public TConditionalFormatRuleDXF(TConditionalFormatKind aKind, string aID, int aDxfId, int aPriority, bool aStopIfTrue, bool aIsBelowAverage, bool includeAverage, int aStdDev)
			:this(aKind, aID, aDxfId, aPriority, aStopIfTrue)
		{
			IsBelowAverage = aIsBelowAverage;
			IncludeAverage = includeAverage;
			StdDev = aStdDev;
		}

		#endregion

		#region Conversions
		/// <summary>
		/// Builds the internal rule for one public rule. Each case casts the public rule to the
		/// class that matches its Kind, so a rule whose class does not match its Kind fails at the
		/// cast. Formulas are parsed relative to row 0, column 0, in non-xlsx mode. Rules with a
		/// standard format get a DXF index from GetFormatDXF, which can add an entry to
		/// Globals.DXF. Color scales, data bars and icon sets get -1 instead.
		/// </summary>
		public static TConditionalFormatRuleDXF FromPublicRule(TConditionalFormatRule Rule, ExcelFile xls, TWorkbookGlobals Globals)
		{
			switch (Rule.Kind)
			{
				case TConditionalFormatKind.Expression:
					TConditionalExpressionRule ce = (TConditionalExpressionRule)Rule;
					return new TConditionalFormatRuleDXF(xls, Rule.Kind, "", GetFormatDXF(ce.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue, ce.Formula, "", 0, 0, false);

				case TConditionalFormatKind.CellIs:
					TConditionalCellIsRule cf = (TConditionalCellIsRule)Rule;
					return new TConditionalFormatRuleDXF(xls, Rule.Kind, "", GetFormatDXF(cf.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue, cf.ConditionType, cf.Formula1, cf.Formula2, 0, 0, false);
				
				case TConditionalFormatKind.ColorScale:
					TConditionalColorScaleRule sc = (TConditionalColorScaleRule)Rule;
					// A null FormatDef becomes a null color scale definition rather than a default
					// one.
					TConditionalFormatDefColorScaleDXF csc = (sc.FormatDef == null) ? null : TConditionalFormatDefColorScaleDXF.FromPublicColorScale(xls, sc.FormatDef);
					return new TConditionalFormatRuleDXF(xls, Rule.Kind, "", -1, Rule.Priority, Rule.StopIfTrue, sc.Formula, csc, 0, 0, false);
				
				case TConditionalFormatKind.DataBar:
					TConditionalDataBarRule ds = (TConditionalDataBarRule)Rule;
					TConditionalFormatDefDataBarDXF db = (ds.FormatDef == null) ? null : TConditionalFormatDefDataBarDXF.FromPublicDataBar(xls, ds.FormatDef);
					return new TConditionalFormatRuleDXF(xls, Rule.Kind, "", -1, Rule.Priority, Rule.StopIfTrue, ds.Formula, db, 0, 0, false);
				
				case TConditionalFormatKind.IconSet:
					TConditionalIconSetRule si = (TConditionalIconSetRule)Rule;
					TConditionalFormatDefIconSetDXF isi = (si.FormatDef == null) ? null : TConditionalFormatDefIconSetDXF.FromPublicIconSet(xls, si.FormatDef);
					return new TConditionalFormatRuleDXF(xls, Rule.Kind, "", -1, Rule.Priority, Rule.StopIfTrue, si.Formula, isi, 0, 0, false);
				
				case TConditionalFormatKind.TopN:
					TConditionalTopNRule td = (TConditionalTopNRule)Rule;
					return new TConditionalFormatRuleDXF(Rule.Kind, "", GetFormatDXF(td.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue, td.Rank, td.IsBottom, td.IsPercent);
				
				case TConditionalFormatKind.UniqueValues:
				case TConditionalFormatKind.DuplicateValues:
					TConditionalFormatStandardDefRule td2 = (TConditionalFormatStandardDefRule)Rule;
					return new TConditionalFormatRuleDXF(Rule.Kind, "", GetFormatDXF(td2.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue);
				
				case TConditionalFormatKind.ContainsText:
				case TConditionalFormatKind.NotContainsText:
				case TConditionalFormatKind.BeginsWith:
				case TConditionalFormatKind.EndsWith:
					TConditionalBaseTextRule ct = (TConditionalBaseTextRule)Rule;
					// Text starting with the Fu token string is parsed as a formula. Any other
					// text, including null, is stored as a literal string token.
					bool isFormula = ct.Text == null ? false : ct.Text.StartsWith(TFormulaMessages.TokenString(TFormulaToken.Fu));
					return new TConditionalFormatRuleDXF(xls, Rule.Kind, "", GetFormatDXF(ct.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue, ct.Text, 0, 0, false, !isFormula);
				
				case TConditionalFormatKind.ContainsBlanks:
				case TConditionalFormatKind.NotContainsBlanks:
				case TConditionalFormatKind.ContainsErrors:
				case TConditionalFormatKind.NotContainsErrors:
					TConditionalFormatStandardDefRule cb = (TConditionalFormatStandardDefRule)Rule;
					return new TConditionalFormatRuleDXF(Rule.Kind, "", GetFormatDXF(cb.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue);

				case TConditionalFormatKind.TimePeriod:
					TConditionalTimePeriodRule tp = (TConditionalTimePeriodRule)Rule;
					return new TConditionalFormatRuleDXF(Rule.Kind, "", GetFormatDXF(tp.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue, tp.TimePeriod);

				case TConditionalFormatKind.AboveAverage:
					TConditionalAboveAverageRule abr = (TConditionalAboveAverageRule)Rule;
					return new TConditionalFormatRuleDXF(Rule.Kind, "", GetFormatDXF(abr.FormatDef, Globals), Rule.Priority, Rule.StopIfTrue, abr.IsBelowAverage, abr.IncludeAverage, abr.StdDev);
				
				// Unknown kinds throw. The return statement is only there to complete the method.
				default:
					XlsMessages.ThrowException(XlsErr.ExcInvalidRuleType);
					return null;
			}
		}

		/// <summary>
		/// Inverse of FromPublicRule. Formulas are rendered relative to row 0, column 0, in
		/// non-xlsx mode. Standard rules get their FormatDef filled from the stored DXF through
		/// FormatDefault. The three graphical kinds hand the new rule to their definition object so
		/// it can fill in colors and values.
		/// </summary>
		internal TConditionalFormatRule ToPublicRule(ICellList CellList)
		{
			TWorkbookGlobals Globals = CellList.Globals;
			switch (Kind)
			{
				case TConditionalFormatKind.Expression:
					return FormatDefault(Globals, new TConditionalExpressionRule(Priority, StopIfTrue, Formula1Text(CellList, 0, 0, false)));
				
				case TConditionalFormatKind.CellIs:
					return FormatDefault(Globals, new TConditionalCellIsRule(Priority, StopIfTrue, ConditionType, Formula1Text(CellList, 0, 0, false), Formula2Text(CellList, 0, 0, false)));
				
				case TConditionalFormatKind.ColorScale:
					return ColorScaleFormat.ToPublicColorScale(CellList, new TConditionalColorScaleRule(Priority, Formula1Text(CellList, 0, 0, false)));
				
				case TConditionalFormatKind.DataBar:
					return DataBarFormat.ToPublicDataBar(CellList, new TConditionalDataBarRule(Priority, Formula1Text(CellList, 0, 0, false)));
				
				case TConditionalFormatKind.IconSet:
					return IconSetFormat.ToPublicIconSet(CellList, new TConditionalIconSetRule(Priority, Formula1Text(CellList, 0, 0, false)));

				case TConditionalFormatKind.TopN:
					return FormatDefault(Globals, new TConditionalTopNRule(Priority, StopIfTrue, Rank, IsBottom, IsPercent));
				
				case TConditionalFormatKind.UniqueValues:
					return FormatDefault(Globals, new TConditionalUniqueValuesRule(Priority, StopIfTrue));
				
				case TConditionalFormatKind.DuplicateValues:
					return FormatDefault(Globals, new TConditionalDuplicateValuesRule(Priority, StopIfTrue));
				
				case TConditionalFormatKind.ContainsText:
					// Formula1TextOrString returns literal text unchanged, so the ContainsText,
					// NotContainsText, BeginsWith and EndsWith cases round-trip the text from
					// FromPublicRule.
					return FormatDefault(Globals, new TConditionalContainsTextRule(Priority, StopIfTrue, Formula1TextOrString(CellList, 0, 0, false)));
				
				case TConditionalFormatKind.NotContainsText:
					return FormatDefault(Globals, new TConditionalNotContainsTextRule(Priority, StopIfTrue, Formula1TextOrString(CellList, 0, 0, false)));
				
				case TConditionalFormatKind.BeginsWith:
					return FormatDefault(Globals, new TConditionalBeginsWithTextRule(Priority, StopIfTrue, Formula1TextOrString(CellList,0, 0, false)));
				
				case TConditionalFormatKind.EndsWith:
					return FormatDefault(Globals, new TConditionalEndsWithTextRule(Priority, StopIfTrue, Formula1TextOrString(CellList, 0, 0, false)));
				
				case TConditionalFormatKind.ContainsBlanks:
					return FormatDefault(Globals, new TConditionalContainsBlanksRule(Priority, StopIfTrue));
				
				case TConditionalFormatKind.NotContainsBlanks:
					return FormatDefault(Globals, new TConditionalNotContainsBlanksRule(Priority, StopIfTrue));
				
				case TConditionalFormatKind.ContainsErrors:
					return FormatDefault(Globals, new TConditionalContainsErrorsRule(Priority, StopIfTrue));
				
				case TConditionalFormatKind.NotContainsErrors:
					return FormatDefault(Globals, new TConditionalNotContainsErrorsRule(Priority, StopIfTrue));

				case TConditionalFormatKind.TimePeriod:
					return FormatDefault(Globals, new TConditionalTimePeriodRule(Priority, StopIfTrue, TimePeriod));

				case TConditionalFormatKind.AboveAverage:
					return FormatDefault(Globals, new TConditionalAboveAverageRule(Priority, StopIfTrue, IsBelowAverage, IncludeAverage, StdDev));
				
				default:
					XlsMessages.ThrowException(XlsErr.ExcInvalidRuleType);
					return null;
			}
		}

		/// <summary>
		/// Copies the DXF at DxfId into the rule's own FormatDef in place and returns the same
		/// rule. The font and border blocks are copied only when both their apply flags and their
		/// values exist in the DXF. The numeric format is marked as applied exactly when the DXF
		/// has one.
		/// </summary>
		private TConditionalFormatRule FormatDefault(TWorkbookGlobals Globals, TConditionalFormatStandardDefRule Rule)
		{
			if (DxfId < 0) return Rule;

			TConditionalFormatDefStandard fStandard = Rule.FormatDef;
			TDXFRecord dxf = Globals.DXF[DxfId];
			if (dxf.ApplyFont != null && dxf.Font != null)
			{
				fStandard.ApplyFont.Size20 = dxf.ApplyFont.Size20;
				fStandard.Font.Size20 = dxf.Font.Size20;

				fStandard.ApplyFont.Color = dxf.ApplyFont.Color;
				fStandard.Font.Color = dxf.Font.Color;

				// The DXF keeps a single style mask, so each public flag is derived from it by its
				// own Has... check. This is the inverse of GetApplyFontStyle.
				fStandard.ApplyFont.BoldAndItalic = dxf.ApplyFont.HasStyleBoldAndItalic();			  
				fStandard.ApplyFont.Strikeout = dxf.ApplyFont.HasStyleStrikeout();
				fStandard.ApplyFont.SubSuperscript = dxf.ApplyFont.HasStyleSubSuperscript();

				fStandard.Font.Style = dxf.Font.Style;
			
				fStandard.ApplyFont.Underline = dxf.ApplyFont.Underline;
				fStandard.Font.Underline = dxf.Font.Underline;
			}

			fStandard.ApplyNumericFormat = dxf.Format != null;
			if (dxf.Format != null) fStandard.NumericFormat = dxf.Format.FormatDef;

			fStandard.ApplyFill = dxf.ApplyFill;
			// The fill is cloned so that later edits to the public rule do not change the
			// workbook's DXF entry.
			fStandard.Fill = dxf.Fill.Clone();

			if (dxf.ApplyBorders != null && dxf.Borders != null)
			{
				fStandard.ApplyBorders.Left = dxf.ApplyBorders.Left;
				fStandard.Borders.Left = dxf.Borders.Left;

				fStandard.ApplyBorders.Right = dxf.ApplyBorders.Right;
				fStandard.Borders.Right = dxf.Borders.Right;

				fStandard.ApplyBorders.Top = dxf.ApplyBorders.Top;
				fStandard.Borders.Top = dxf.Borders.Top;

				fStandard.ApplyBorders.Bottom = dxf.ApplyBorders.Bottom;
				fStandard.Borders.Bottom = dxf.Borders.Bottom;
			}
	
			return Rule;
		}
		

		/// <summary>
		/// Converts a public format definition into a DXF record and returns its index in
		/// Globals.DXF. AddIfNotExists is expected to reuse an equal existing entry instead of
		/// adding another. A null FormatDef still casts and produces an empty DXF. Only font,
		/// border and numeric-format blocks whose flags are set are filled in.
		/// </summary>
		private static int GetFormatDXF(TConditionalFormatDef FormatDef, TWorkbookGlobals Globals)
		{ 
			TConditionalFormatDefStandard fStandard = (TConditionalFormatDefStandard)FormatDef;

			TDXFRecord dxf = new TDXFRecord();
			if (fStandard != null)
			{
				if (fStandard.HasFontBlock)
				{
					// The font name is a placeholder, so ApplyFont.Name is left false.
					dxf.Font = new TFlxFont(TMissingNamePlaceHolder.MissingName, fStandard.Font.Size20, fStandard.Font.Color, fStandard.Font.Style, fStandard.Font.Underline, (byte)0, (byte)0, TFontScheme.None);

					dxf.ApplyFont = new TFlxApplyFont();
					dxf.ApplyFont.Name = false;

					dxf.ApplyFont.Size20 = fStandard.ApplyFont.Size20;
					dxf.ApplyFont.Color = fStandard.ApplyFont.Color;

					// The three public style flags are folded into one mask; see
					// GetApplyFontStyle.
					dxf.ApplyFont.StyleEx = GetApplyFontStyle(fStandard.ApplyFont.BoldAndItalic, fStandard.ApplyFont.Strikeout, fStandard.ApplyFont.SubSuperscript);
				
					dxf.ApplyFont.Underline = fStandard.ApplyFont.Underline;
				}

				if (fStandard.ApplyNumericFormat && fStandard.NumericFormat != null)
				{
					// The format string is also registered in the workbook's format list, and the
					// returned id is stored in the DXF's format record.
					dxf.SetFormat(new TFormatRecord(fStandard.NumericFormat, Globals.Formats.AddFormat(fStandard.NumericFormat), true, ""));
				}
	 
				dxf.ApplyFill = fStandard.ApplyFill;
				dxf.Fill = fStandard.Fill.Clone();

				if (fStandard.HasBorderBlock)
				{
					dxf.ApplyBorders = new TFlxApplyBorders();
					dxf.Borders = new TFlxBorders();
				
					dxf.ApplyBorders.Top = fStandard.ApplyBorders.Top;
					dxf.Borders.Top = fStandard.Borders.Top;

					dxf.ApplyBorders.Left = fStandard.ApplyBorders.Left;
					dxf.Borders.Left = fStandard.Borders.Left;

					dxf.ApplyBorders.Bottom = fStandard.ApplyBorders.Bottom;
					dxf.Borders.Bottom = fStandard.Borders.Bottom;

					dxf.ApplyBorders.Right = fStandard.ApplyBorders.Right;
					dxf.Borders.Right = fStandard.Borders.Right;
				}
			}

			bool restart;
			// The restart flag from AddIfNotExists is not used here.
			return Globals.DXF.AddIfNotExists(dxf, out restart);
		}

		/// <summary>
		/// Builds the apply mask for font styles. Bold and italic share one flag, so they are
		/// always applied together. For example, BoldAndItalic = true and Strikeout = true give
		/// Bold | Italic | Strikeout, without SubSuper.
		/// </summary>
		private static TFlxFontStyles GetApplyFontStyle(bool applyFontStyleBoldAndItalic, bool applyFontStyleStrikeout, bool applyFontStyleSubSuperscript)
		{
			TFlxFontStyles t = TFlxFontStyles.None;
			if (applyFontStyleBoldAndItalic)
			{
				t |= TFlxFontStyles.Bold | TFlxFontStyles.Italic;
			}

			if (applyFontStyleStrikeout) t |= TFlxFontStyles.Strikeout;
			if (applyFontStyleSubSuperscript) t |= TFlxFontStyles.SubSuper;

			return t;
		}
		/// <summary>
		/// Parses formula text into tokens. Null or empty text returns null and leaves
		/// HasExternRefs untouched. The flag is only ever set to true here, never reset, so across
		/// the two calls in a constructor it records whether either formula references another
		/// workbook.
		/// </summary>
		public static TParsedTokenList GetFormulaTokens(ExcelFile Xls, string aFormula, int FirstRow, int FirstCol, bool ReadingXlsx, ref bool HasExternRefs)
		{
			if (string.IsNullOrEmpty(aFormula)) return null;

			// When reading xlsx, the text of the Fe token is put before the formula. Otherwise the
			// text is parsed exactly as given.
			string formula = ReadingXlsx ? TFormulaMessages.TokenString(TFormulaToken.Fe) : "";
			
			// Names are resolved against the active sheet, or against sheet 0 when no workbook is
			// given.
			int sheetIndex = Xls == null? 0: Xls.ActiveSheet;
			TFormulaConvertTextToInternal f = new TFormulaConvertTextToInternal(Xls, sheetIndex, true, formula + aFormula, false, false);
			// Relative references are interpreted from the rule's first cell, so A1 in a rule
			// whose first cell is B2 keeps that offset when the tokens are rendered or evaluated
			// for other cells.
			f.SetStartForRelativeRefs(FirstRow, FirstCol);
			if (ReadingXlsx) f.SetReadingXlsx(null);
			f.SetReadingCFsOrDVs();
			f.Parse();
			TParsedTokenList Result = f.GetTokens();
			if (TTokenManipulator.HasExternRefs(Result, false)) HasExternRefs = true;
			return Result;

		}

		/// <summary>
		/// Merges settings from a rule of the same kind into this rule; a null rule or a different
		/// kind is ignored. Data bars receive the border, gradient, direction, negative-bar, axis,
		/// value and length settings, but only when both rules have a data bar definition. Icon
		/// sets receive the icon set and custom icons.
		/// </summary>
		internal void MixWith2010(TConditionalFormatRuleDXF rule2010)
		{
			if (rule2010 == null) return;
			if (rule2010.Kind != this.Kind) return;
			
			switch (Kind)
			{
				case TConditionalFormatKind.DataBar:
					TConditionalFormatDefDataBarDXF dataBarFormat1 = this.DataBarFormat;
					TConditionalFormatDefDataBarDXF dataBarFormat2 = rule2010.DataBarFormat;
					if (dataBarFormat1 == null || dataBarFormat2 == null) return;
					
					//This properties can not be set in 2007.
					dataBarFormat1.HasBorders = dataBarFormat2.HasBorders;
					dataBarFormat1.IsGradient = dataBarFormat2.IsGradient;
					dataBarFormat1.Direction = dataBarFormat2.Direction;
					
					dataBarFormat1.IsNegativeBarColorSameAsPositive = dataBarFormat2.IsNegativeBarColorSameAsPositive;
					dataBarFormat1.IsNegativeBarBorderColorSameAsPositive = dataBarFormat2.IsNegativeBarBorderColorSameAsPositive;
					dataBarFormat1.AxisPosition = dataBarFormat2.AxisPosition;

					dataBarFormat1.Colors.BorderColor = dataBarFormat2.Colors.BorderColor;
					dataBarFormat1.Colors.NegativeFillColor = dataBarFormat2.Colors.NegativeFillColor;
					dataBarFormat1.Colors.NegativeBorderColor = dataBarFormat2.Colors.NegativeBorderColor;
					dataBarFormat1.Colors.AxisColor = dataBarFormat2.Colors.AxisColor;

					// Values are copied into this rule's existing list rather than replacing the
					// list object.
					dataBarFormat1.Values.CopyFrom(dataBarFormat2.Values);
					dataBarFormat1.MinLength = dataBarFormat2.MinLength;
					dataBarFormat1.MaxLength = dataBarFormat2.MaxLength;					
					
					break;

				case TConditionalFormatKind.IconSet:
					TConditionalFormatDefIconSetDXF iconSetFormat1 = this.IconSetFormat;
					TConditionalFormatDefIconSetDXF iconSetFormat2 = rule2010.IconSetFormat;

					iconSetFormat1.IconSet = iconSetFormat2.IconSet;
					iconSetFormat1.CustomIcons = iconSetFormat2.CustomIcons;
					break;
			}
		}
		
		/// <summary>
		/// Returns true when the text starts with the Fu token string. Null or empty text returns
		/// false. FromPublicRule and Formula1TextOrString apply the same test.
		/// </summary>
		private bool StringIsFormula(string v)
		{
			if (string.IsNullOrEmpty(v)) return false;

			return v.StartsWith(TFormulaMessages.TokenString(TFormulaToken.Fu));
		}

		/// <summary>
		/// The sets listed here return false; any other set, including every one not named, returns
		/// true.
		/// </summary>
		private bool IsIconSet2010(TCondFmtIconSet iconSet)
		{
			switch (iconSet)
			{
				case TCondFmtIconSet.None:
				case TCondFmtIconSet.Arrows3:
				case TCondFmtIconSet.Arrows3Gray:
				case TCondFmtIconSet.Flags3:
				case TCondFmtIconSet.TrafficLights2:
				case TCondFmtIconSet.Stars3:
					return false;

				default:
					return true;
			}
		}
		#endregion

		#region Utils
		#region Copy Sheet
		/// <summary>
		/// Every kind returns true, so every rule is copied along with its sheet.
		/// </summary>
		internal bool NeedsToBeCopied()
		{
			switch (Kind)
			{
				case TConditionalFormatKind.Expression:
				case TConditionalFormatKind.CellIs:
					return true; //Has formulas inside.
				case TConditionalFormatKind.ColorScale:
				case TConditionalFormatKind.DataBar:
				case TConditionalFormatKind.IconSet:
					return true; //Has formulas inside.
				case TConditionalFormatKind.TopN:
				case TConditionalFormatKind.UniqueValues:
				case TConditionalFormatKind.DuplicateValues:
					return true; //Might have to recalc.
				case TConditionalFormatKind.ContainsText:
				case TConditionalFormatKind.NotContainsText:
				case TConditionalFormatKind.BeginsWith:
				case TConditionalFormatKind.EndsWith:
				case TConditionalFormatKind.ContainsBlanks:
				case TConditionalFormatKind.NotContainsBlanks:
				case TConditionalFormatKind.ContainsErrors:
				case TConditionalFormatKind.NotContainsErrors:
				case TConditionalFormatKind.TimePeriod:
					return true; //Might have to recalc.
				case TConditionalFormatKind.AboveAverage:
				default:
					return true; //Might have to recalc.
			}
		}
		#endregion

		/// <summary>
		/// Returns the literal text when Formula1 is a single string-data token that does not start
		/// with the Fu token string, which is what the direct-string constructor produces. In every
		/// other case the tokens are rendered as a formula.
		/// </summary>
		internal string Formula1TextOrString(ICellList CellList, int FirstRow, int FirstCol, bool WritingXlsx)
		{
			if (Formula1 != null && Formula1.Count == 1 && Formula1.GetToken(0).GetId == FormulaTokenIds.StrData)
			{
				string str =((TStrDataToken)Formula1.GetToken(0)).GetData();
				if (str != null && !str.StartsWith(TFormulaMessages.TokenString(TFormulaToken.Fu)))
				{
					return str;
				}
			}

			return Formula1Text(CellList, FirstRow, FirstCol, WritingXlsx);
		}
		internal string Formula1Text(ICellList CellList, int FirstRow, int FirstCol, bool WritingXlsx)
		{
			return GenericFormulaText(Formula1, CellList, FirstRow, FirstCol, WritingXlsx);
		}

		internal string Formula2Text(ICellList CellList, int FirstRow, int FirstCol, bool WritingXlsx)
		{
			return GenericFormulaText(Formula2, CellList, FirstRow, FirstCol, WritingXlsx);
		}

		/// <summary>
		/// Renders a token list as text relative to FirstRow/FirstCol. A null list gives an empty
		/// string, and string constants are limited to Max_FormulaStringConstant.
		/// </summary>
		private static string GenericFormulaText(TParsedTokenList Formula, ICellList CellList, int FirstRow, int FirstCol, bool WritingXlsx)
		{
			if (Formula == null) return "";
			return TFormulaConvertInternalToText.AsString(Formula, FirstRow, FirstCol, CellList, CellList.Globals, FlxConsts.Max_FormulaStringConstant, WritingXlsx, false, true, false, TWState.Empty);
		}

		/// <summary>
		/// True both when no formula was given and when the token list has no tokens.
		/// </summary>
		internal bool IsEmptyFormula1()
		{
			return Formula1 == null || Formula1.Count == 0;
		}

		internal bool IsEmptyFormula2()
		{
			return Formula2 == null || Formula2.Count == 0;
		}
		#endregion

		#region Arrange
		/// <summary>
		/// Applies deleted ranges to both formulas and to every value formula of the data bar, icon
		/// set or color scale definition.
		/// </summary>
		internal void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
		{
			if (Formula1 != null) TTokenManipulator.UpdateDeletedRanges(Formula1, DeletedRanges);
			if (Formula2 != null) TTokenManipulator.UpdateDeletedRanges(Formula2, DeletedRanges);
			if (DataBarFormat != null) DataBarFormat.UpdateDeletedRanges(DeletedRanges);
			if (IconSetFormat != null) IconSetFormat.UpdateDeletedRanges(DeletedRanges);
			if (ColorScaleFormat != null) ColorScaleFormat.UpdateDeletedRanges(DeletedRanges);

		}

		/// <summary>
		/// Shifts references for an insert, with no copy offset from the callers here. A token that
		/// no longer fits after the shift raises ErrFormulaIsTooLongAfterRelative, which names that
		/// token, instead of letting the token exception escape.
		/// </summary>
		private static void ArrangeTokensInsertRange(TParsedTokenList Fmla, TXlsCellRange CellRange, int FmlaRow, int FmlaCol, int aRowCount, int aColCount, int CopyRowOffset, int CopyColOffset, TSheetInfo SheetInfo)
		{
			try
			{
				TTokenManipulator.ArrangeInsertAndCopyRange(Fmla, CellRange, FmlaRow, FmlaCol, aRowCount, aColCount,
					CopyRowOffset, CopyColOffset, SheetInfo, true);
			}
			catch (ETokenException e)
			{
				XlsMessages.ThrowException(XlsErr.ErrFormulaIsTooLongAfterRelative, e.Token);
			}

		}

		/// <summary>
		/// Entries whose Value is null have no formula and are skipped.
		/// </summary>
		private static void ArrangeInsertRangeCFVO(TXlsCellRange CellRange, int FmlaRow, int FmlaCol, int aRowCount, int aColCount, TSheetInfo SheetInfo, TConditionalFormatValueListDXF dxf)
		{
			for (int i = 0; i < dxf.Count; i++)
			{
				TParsedTokenList vf = dxf[i].Value;
				if (vf != null) ArrangeTokensInsertRange(vf, CellRange, FmlaRow, FmlaCol, aRowCount, aColCount, 0, 0, SheetInfo);
			}
		}
		/// <summary>
		/// Applies an insert to every formula the rule owns, including the threshold formulas of
		/// the graphical definitions.
		/// </summary>
		internal void ArrangeInsertRange(TXlsCellRange CellRange, int FmlaRow, int FmlaCol, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			if (Formula1 != null) ArrangeTokensInsertRange(Formula1, CellRange, FmlaRow, FmlaCol, aRowCount, aColCount, 0, 0, SheetInfo);
			if (Formula2 != null) ArrangeTokensInsertRange(Formula2, CellRange, FmlaRow, FmlaCol, aRowCount, aColCount, 0, 0, SheetInfo);

			if (DataBarFormat != null) ArrangeInsertRangeCFVO(CellRange, FmlaRow, FmlaCol, aRowCount, aColCount, SheetInfo, DataBarFormat.Values);
			if (IconSetFormat != null) ArrangeInsertRangeCFVO(CellRange, FmlaRow, FmlaCol, aRowCount, aColCount, SheetInfo, IconSetFormat.Values);
			if (ColorScaleFormat != null) ArrangeInsertRangeCFVO(CellRange, FmlaRow, FmlaCol, aRowCount, aColCount, SheetInfo, ColorScaleFormat.ValuesAndColors.Values);
		}

		internal static void ArrangeCopyRange(int RowOffset, int ColOffset)
		{

		}

		/// <summary>
		/// Move counterpart of ArrangeTokensInsertRange, with the same conversion of the token
		/// exception.
		/// </summary>
		private static void ArrangeTokensMoveRange(TParsedTokenList Fmla, TXlsCellRange CellRange, int FmlaRow, int FmlaCol, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			try
			{
				TTokenManipulator.ArrangeMoveRange(Fmla, CellRange, FmlaRow, FmlaCol, NewRow, NewCol, SheetInfo);
			}
			catch (ETokenException e)
			{
				XlsMessages.ThrowException(XlsErr.ErrFormulaIsTooLongAfterRelative, e.Token);
			}
		}

		/// <summary>
		/// Entries without a formula are skipped, as in ArrangeInsertRangeCFVO.
		/// </summary>
		private static void ArrangeMoveRangeCFVO(TXlsCellRange CellRange, int FmlaRow, int FmlaCol, int NewRow, int NewCol, TSheetInfo SheetInfo, TConditionalFormatValueListDXF dxf)
		{
			for (int i = 0; i < dxf.Count; i++)
			{
				TParsedTokenList vf = dxf[i].Value;
				if (vf != null) ArrangeTokensMoveRange(vf, CellRange, FmlaRow, FmlaCol, NewRow, NewCol, SheetInfo);
			}
		}

		/// <summary>
		/// Applies a range move to every formula the rule owns.
		/// </summary>
		internal void ArrangeMoveRange(TXlsCellRange CellRange, int FmlaRow, int FmlaCol, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			if (Formula1 != null) ArrangeTokensMoveRange(Formula1, CellRange, FmlaRow, FmlaCol, NewRow, NewCol, SheetInfo);
			if (Formula2 != null) ArrangeTokensMoveRange(Formula2, CellRange, FmlaRow, FmlaCol, NewRow, NewCol, SheetInfo);

			if (DataBarFormat != null) ArrangeMoveRangeCFVO(CellRange, FmlaRow, FmlaCol, NewRow, NewCol, SheetInfo, DataBarFormat.Values);
			if (IconSetFormat != null) ArrangeMoveRangeCFVO(CellRange, FmlaRow, FmlaCol, NewRow, NewCol, SheetInfo, IconSetFormat.Values);
			if (ColorScaleFormat != null) ArrangeMoveRangeCFVO(CellRange, FmlaRow, FmlaCol, NewRow, NewCol, SheetInfo, ColorScaleFormat.ValuesAndColors.Values);
		}
		#endregion

		#region Sort
		/// <summary>
		/// Lower Priority values sort first. A null argument fails the debug assertion and in
		/// release places this rule after null.
		/// </summary>
		public int CompareTo(TConditionalFormatRuleDXF other)
		{
			if (other == null)
			{
				Debug.Assert(false);
				return 1;
			}
			return Priority.CompareTo(other.Priority);
		}
		#endregion


		#region Clone
		/// <summary>
		/// MemberwiseClone copies every field, including the values cached by Recalc and the
		/// Duplicates reference. The definitions and formulas are then cloned so the copy can be
		/// rearranged on its own. Sheet references in the cloned formulas are adjusted through
		/// ArrangeInsertSheets, and SheetInfo.CopyDXF supplies the DxfId for the destination.
		/// </summary>
		internal TConditionalFormatRuleDXF Clone(TSheetInfo SheetInfo)
		{
			TConditionalFormatRuleDXF result = (TConditionalFormatRuleDXF)MemberwiseClone();

			if (DataBarFormat != null) result.DataBarFormat = DataBarFormat.Clone(SheetInfo);
			if (IconSetFormat != null) result.IconSetFormat = IconSetFormat.Clone(SheetInfo);
			if (ColorScaleFormat != null) result.ColorScaleFormat = ColorScaleFormat.Clone(SheetInfo);

			if (Formula1 != null) 
			{
				result.Formula1 = Formula1.Clone();
				TTokenManipulator.ArrangeInsertSheets(result.Formula1, SheetInfo);
			}
			if (Formula2 != null) 
			{
				result.Formula2 = Formula2.Clone();
				TTokenManipulator.ArrangeInsertSheets(result.Formula2, SheetInfo);
			}


			result.ID = "";
			result.DxfId = SheetInfo.CopyDXF(DxfId);

			return result;
		}
		#endregion

		#region Arrange
		/// <summary>
		/// Shifts relative references in every formula by row/col, clipping with ClipAGHBFormula.
		/// </summary>
		internal void ArrangeRelativeRefs(int row, int col)
		{
			if (Formula1 != null) TTokenManipulator.ArrangeRelativeRefs(Formula1, row, col, TGridSize.ClipAGHBFormula);
			if (Formula2 != null) TTokenManipulator.ArrangeRelativeRefs(Formula2, row, col, TGridSize.ClipAGHBFormula);

			if (DataBarFormat != null) ArrangeRelativeRefsCVO(DataBarFormat.Values, row, col);
			if (IconSetFormat != null) ArrangeRelativeRefsCVO(IconSetFormat.Values, row, col);
			if (ColorScaleFormat != null) ArrangeRelativeRefsCVO(ColorScaleFormat.ValuesAndColors.Values, row, col);
		}

		/// <summary>
		/// A null list is ignored, and entries with no formula are skipped.
		/// </summary>
		private void ArrangeRelativeRefsCVO(TConditionalFormatValueListDXF values, int row, int col)
		{
			if (values == null) return;

			for (int i = 0; i < values.Count; i++)
			{
				if (values[i].Value != null) TTokenManipulator.ArrangeRelativeRefs(values[i].Value, row, col, TGridSize.ClipAGHBFormula);
			}
		}

		#endregion
		#region Evaluate
		/// <summary>
		/// Evaluates Formula1 as seen from the cell at the given 0-based offsets, so relative
		/// references follow the cell. A missing formula yields ErrGettingData, which Compare
		/// treats as no match.
		/// </summary>
		private object Formula1Value(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			if (Formula1 == null) return TFlxFormulaErrorValue.ErrGettingData;

			TWorkbookInfo wi = new TWorkbookInfo(aXls, aSheetIndex, 0, 0, 0, 0, RowOffset, ColOffset, false);

			return TFormulaRecord.EvaluateFormula(Formula1, wi);
		}

		private object Formula2Value(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			if (Formula2 == null) return TFlxFormulaErrorValue.ErrGettingData;

			TWorkbookInfo wi = new TWorkbookInfo(aXls, aSheetIndex, 0, 0, 0, 0, RowOffset, ColOffset, false);

			return TFormulaRecord.EvaluateFormula(Formula2, wi);
		}

		/// <summary>
		/// Reduces a formula result to a boolean. Null gives false. A 1x1 array is unwrapped to its
		/// single element, while larger arrays, error values, values ExtToBool cannot convert and a
		/// FormatException all give false.
		/// </summary>
		private static bool ToBool(object res0)
		{
			object val = res0;
			if (val == null) return false; //missing values are left as 0, and 0 is false.

			object[,] reso = val as object[,];	  //can be an array if string. Should be impossible though because we are expecting a boolean or number
			if (reso != null)
			{
				if (reso.GetLength(0) != 1) return false; //can not be compared to array..
				if (reso.GetLength(1) != 1) return false;
				val = reso[0,0];
			}

			if (val is TFlxFormulaErrorValue) return false;
			bool res = false;
			try
			{
				if (!TBaseParsedToken.ExtToBool(val, out res)) return false;
			}
			catch (FormatException)
			{
				return false;
			}

			return res;
		}

		/// <summary>
		/// ResultValue compares the formula value with the cell value, after both pass through
		/// ConvertToAllowedObject with the workbook's date system. The method returns false when
		/// the formula gave an error, or when CompareValues reports any error other than ErrNA,
		/// which serves as the no-error value here.
		/// </summary>
		private static bool Compare(object res1, object CellValue, out int ResultValue, bool Dates1904)
		{
			ResultValue = 0;
			if (res1 is TFlxFormulaErrorValue) return false;

			TFlxFormulaErrorValue err;
			ResultValue = TBaseParsedToken.CompareValues(TExcelTypes.ConvertToAllowedObject(res1, Dates1904), TExcelTypes.ConvertToAllowedObject(CellValue, Dates1904), out err);

			if (err != TFlxFormulaErrorValue.ErrNA) return false;
			return true;
		}
		
		private bool EvaluateCellIs(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			// The offsets are 0-based and the cell API is 1-based, hence the + 1. A cell holding
			// an error never matches a CellIs rule.
			object CellValue = aXls.GetCellValueAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack());
			if (CellValue is TFlxFormulaErrorValue) return false; //error in this cell 

			int res;
			switch (ConditionType)
			{
				case TConditionType.Equal:
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					return res == 0;
				
				case TConditionType.GreaterOrEqualThan:
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					// res compares the formula value with the cell value, so GreaterOrEqualThan
					// means the formula is at or below the cell and tests res <= 0. For formula 5
					// and cell 7, res is negative and the rule matches.
					return res <= 0;
				
				case TConditionType.NotEqual:
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					return res != 0;
				
				case TConditionType.GreaterThan:
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					return res < 0;
				
				case TConditionType.LessThan:
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					return res > 0;
				
				case TConditionType.LessOrEqualThan:
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					return res >= 0;
				
				case TConditionType.Between:
					
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					int res2;
					if (!Compare(Formula2Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res2, aXls.OptionsDates1904)) return false;
					// The product is zero or negative only when the cell is on one of the bounds
					// or between them, whichever bound is larger. With bounds 1 and 10 and a cell
					// of 5, the signs differ and the rule matches. With a cell of 12 both signs
					// are negative, the product is positive and it fails.
					return res * res2 <= 0;
				
				case TConditionType.NotBetween:
					if (!Compare(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res, aXls.OptionsDates1904)) return false;
					if (!Compare(Formula2Value(aXls, aSheetIndex, RowOffset, ColOffset), CellValue, out res2, aXls.OptionsDates1904)) return false;
					// Strict complement of Between: the cell lies outside both bounds, so both
					// comparisons have the same non-zero sign.
					return res * res2 > 0;

				default:
					Debug.Assert(false);
					return false;
			}
		}
		
		/// <summary>
		/// Only the cell type from the numeric read is used, so a cell counts as blank exactly when
		/// its type is Blank.
		/// </summary>
		private bool EvaluateContainsBlanks(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			TCellType t;
			TFlxFormulaErrorValue err;
			double d = aXls.GetCellValueNumericAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack(), out t, out err);
			return t == TCellType.Blank;
		}

		private bool EvaluateContainsErrors(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			TCellType t;
			TFlxFormulaErrorValue err;
			double d = aXls.GetCellValueNumericAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack(), out t, out err);
			// Any error code other than ErrNA, the same no-error value Compare uses, marks the
			// cell as containing an error.
			return err != TFlxFormulaErrorValue.ErrNA;
		}

		/// <summary>
		/// Error and empty cells never match, and neither does an empty search text. The search
		/// uses TWildcardMatch with a case-insensitive comparison in the current culture.
		/// </summary>
		private bool EvaluateContainsText(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			object CellValue = aXls.GetCellValueAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack());
			if (CellValue is TFlxFormulaErrorValue || CellValue == null) return false; 
			if (Formula1 == null) return false;
			
			string rv = FlxConvert.ToString(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset));
			if (string.IsNullOrEmpty(rv)) return false;
			return TWildcardMatch.IndexOf(rv, FlxConvert.ToString(CellValue), 0, StringComparison.CurrentCultureIgnoreCase) >= 0;
		}

		/// <summary>
		/// Unlike ContainsText, this is a plain case-insensitive prefix test with no wildcard
		/// matching. An empty prefix never matches.
		/// </summary>
		private bool EvaluateBeginsWith(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			if (Formula1 == null) return false;

			string rv = FlxConvert.ToString(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset));
			if (string.IsNullOrEmpty(rv)) return false;

			object CellValue = aXls.GetCellValueAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack());
			if (CellValue is TFlxFormulaErrorValue || CellValue == null) return false; 

			return FlxConvert.ToString(CellValue).StartsWith(rv, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Plain case-insensitive suffix test; an empty suffix or an error or empty cell never
		/// matches.
		/// </summary>
		private bool EvaluateEndsWith(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			if (Formula1 == null) return false;

			string rv = FlxConvert.ToString(Formula1Value(aXls, aSheetIndex, RowOffset, ColOffset));
			if (string.IsNullOrEmpty(rv)) return false;

			object CellValue = aXls.GetCellValueAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack());
			if (CellValue is TFlxFormulaErrorValue || CellValue == null) return false; 
			return FlxConvert.ToString(CellValue).EndsWith(rv, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Compares against the threshold that Recalc cached. Both bounds are inclusive, so every
		/// cell tied with the threshold matches, and more than Rank cells can be highlighted.
		/// </summary>
		private bool EvaluateTopN(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			TCellType t;
			TFlxFormulaErrorValue err;
			double d = aXls.GetCellValueNumericAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack(), out t, out err);
			if (t > TCellType.Formula) return false; //no value in sheet

			if (IsBottom)
				return d <= TopNValueInRange;
			else
				return d >= TopNValueInRange;
		}

		private bool EvaluateUniqueValues(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			// XF is only a ref output required by GetCellValue and is not read afterwards.
			int XF = -1;
			// A non-empty cell is unique unless Recalc listed it among the duplicates of the range.
			if (aXls.GetCellValue(aSheetIndex, RowOffset + 1, ColOffset + 1, ref XF) == null) return false;
			// Duplicates holds 1-based cell coordinates, matching the + 1 applied to the offsets.
			return !Duplicates.Contains(new TCellRowAndCol(RowOffset + 1, ColOffset + 1));
		}

		/// <summary>
		/// With an average of 10, a standard deviation of 2 and StdDev = 1, an above-average rule
		/// matches d &gt;= 12. With StdDev = 0 and IncludeAverage false it matches d &gt; 10, and
		/// with IncludeAverage true it matches d &gt;= 10. Below-average mirrors this with
		/// subtraction.
		/// </summary>
		private bool EvaluateAboveAverage(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset)
		{
			if (!AverageValueInRangeValid) return false;

			TCellType t;
			TFlxFormulaErrorValue err;
			double d = aXls.GetCellValueNumericAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack(), out t, out err);
			if (t > TCellType.Formula) return false; //no value in sheet

			if (IsBelowAverage)
			{
				if (IncludeAverage || StdDev != 0)
					return d <= AverageValueInRange - StdDev * StdDevValueInRange;
				else
					return d < AverageValueInRange;
			}
			else
			{
				if (IncludeAverage || StdDev != 0)
					return d >= AverageValueInRange + StdDev * StdDevValueInRange;
				else
					return d > AverageValueInRange;
			}
		}

		#endregion

		/// <summary>
		/// Applies the stored DXF on top of a cell's existing format in place. Font, borders and
		/// fill change only where the DXF has the matching apply block, and the numeric format is
		/// replaced whenever the DXF has one. With no DXF the format is left untouched.
		/// </summary>
		internal void ModifyFormatDXF(TWorkbookGlobals Globals, TFlxFormat Format)
		{
			if (DxfId < 0) return;

			TDXFRecord dxf = Globals.DXF[DxfId];

			if (dxf.ApplyFont != null) dxf.ModifyFont(Format.Font);
			if (dxf.ApplyBorders != null) dxf.ModifyBorders(Format.Borders);
			if (!dxf.ApplyFill.IsEmpty) dxf.ModifyPattern(ref Format.FillPattern);

			if (dxf.Format != null)
			{
				Format.Format = dxf.Format.FormatDef;
			}
		}

		/// <summary>
		/// True only for Expression and CellIs; every other kind returns false.
		/// </summary>
		internal bool IsRangeFormat()
		{
			switch (Kind)
			{
				case TConditionalFormatKind.Expression:
				case TConditionalFormatKind.CellIs:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Sets a solid fill whose foreground color is interpolated between the two color stops
		/// that bracket the cell's numeric value. Non-numeric cells and missing cached thresholds
		/// leave the format unchanged.
		/// </summary>
		internal void ModifyFormatColorScale(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset, TFlxFormat Format)
		{
			if (ColorScaleFormat == null) return;

			TCellType t;
			TFlxFormulaErrorValue err;
			double d = aXls.GetCellValueNumericAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack(), out t, out err);
			if (t > TCellType.Formula) return;

			int c1; //0 based
			int c2;
			double ratioc1_c2;
			if (!CalcColorScaleRange(d, out ratioc1_c2, out c1, out c2)) return;

			// Guards against a Colors list shorter than the Values list that CalcColorScaleRange
			// indexes.
			if (c1 < 0 || c1 >= ColorScaleFormat.ValuesAndColors.Colors.Count) return;
			if (c2 < 0 || c2 >= ColorScaleFormat.ValuesAndColors.Colors.Count) return;

			TExcelColor ecolor1 = ColorScaleFormat.ValuesAndColors.Colors[c1];
			TExcelColor ecolor2 = ColorScaleFormat.ValuesAndColors.Colors[c2];

			Format.FillPattern.Pattern = TFlxPatternStyle.Solid;
			Format.FillPattern.FgColor = InterpolateColors(ecolor1.ToColor(aXls), ecolor2.ToColor(aXls), ratioc1_c2);
		}

		/// <summary>
		/// Walks the thresholds that Recalc cached, in list order, and finds the first one strictly
		/// above v. With thresholds 0, 50 and 100 and v = 25, it stops at index 1 with c1 = 0, c2 =
		/// 1 and ratio (25 - 0) / (50 - 0) = 0.5. When v equals 50, the next segment is chosen with
		/// ratio 0. A value at or above the last threshold uses the last color, and any uncacheable
		/// threshold returns false.
		/// </summary>
		private bool CalcColorScaleRange(double v, out double ratioc1_c2, out int c1, out int c2)
		{
			ratioc1_c2 = 0.0;
			c1 = 0;
			c2 = 0;
			TConditionalFormatValueAndColorListDXF vc = ColorScaleFormat.ValuesAndColors;

			double cmin;
			// The value cmax starts with is never used: at i = 0 the method either returns or
			// replaces cmin on the next pass.
			double cmax = -1.7e+308;
			for (int i = 0; i < vc.Values.Count; i++)
			{
				cmin = cmax;
				if (!vc.Values[i].GetCachedValue(out cmax)) return false;
				if (v < cmax)
				{
					if (i == 0)
					{
						ratioc1_c2 = 0.0;
						c1 = 0;
						c2 = 0;
						return true;
					}
					c1 = i - 1;
					c2 = i;
					// Equal or descending neighbouring thresholds would give a zero or negative
					// divisor, so the first color is used as-is.
					if (cmin >= cmax) ratioc1_c2 = 0;
					else ratioc1_c2 = (v - cmin) / (cmax - cmin);
					return true;
				}
			}

			c1 = vc.Values.Count - 1;
			c2 = c1;
			ratioc1_c2 = 0.0;
			return true;
		}

		/// <summary>
		/// Linear blend of the RGB channels. Ratios outside (0, 1) return an endpoint color
		/// unchanged. The byte cast truncates, so blending black and white at 0.5 gives 127 in each
		/// channel.
		/// </summary>
		private TExcelColor InterpolateColors(TUIColor c1, TUIColor c2, double ratio)
		{
			if (ratio >= 1.0) return (TExcelColor)c2;
			if (ratio <= 0.0) return (TExcelColor)c1;
			
			double r = c1.R * (1.0 - ratio) + c2.R * ratio;
			double g = c1.G * (1.0 - ratio) + c2.G * ratio;
			double b = c1.B * (1.0 - ratio) + c2.B * ratio;

			return TExcelColor.FromArgb((byte)r, (byte)g, (byte)b);
		}

		/// <summary>
		/// Builds the data bar drawing info for one cell. Only two-value bars are handled;
		/// otherwise, and for non-numeric cells or uncacheable bounds, ExtraInfo is returned
		/// unchanged. If ExtraInfo is null, a new object with an empty icon set is created;
		/// otherwise only its DataBar is replaced.
		/// </summary>
		public TDrawingConditionalFormat ModifyFormatDataBar(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset, TDrawingConditionalFormat ExtraInfo)
		{
			if (DataBarFormat == null) return ExtraInfo;
			if (DataBarFormat.Values.Count != 2) return ExtraInfo; //if it has 3 values, it is not supported.

			TCellType t;
			TFlxFormulaErrorValue err;
			double d = aXls.GetCellValueNumericAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack(), out t, out err);
			if (t > TCellType.Formula) return ExtraInfo;

			bool isRightToLeft = aXls.SheetIsRightToLeft;

			double minx;
			if (!DataBarFormat.Values[0].GetCachedValue(out minx)) return ExtraInfo;
			double maxx;
			if (!DataBarFormat.Values[1].GetCachedValue(out maxx)) return ExtraInfo;
			// Bounds in descending order are swapped so the length formulas below always see MinX
			// <= MaxX.
			if (maxx < minx) //can that happen?
			{
				double tmp = minx;
				minx = maxx;
				maxx = tmp;
			}

			TDrawingConditionalFormatDataBar db = new TDrawingConditionalFormatDataBar(true, !DataBarFormat.ShowValues, CalcDataBarDrawingRect(d, minx, maxx, isRightToLeft),
				CalcDataBarFillColor(aXls, d),CalcDataBarBorderColor(aXls, d), CalcDataBarAxisColor(aXls, minx, maxx),
				DataBarFormat.IsGradient, CalcDataBarDirection(d, isRightToLeft));

			if (ExtraInfo == null) ExtraInfo = new TDrawingConditionalFormat(db, new TDrawingConditionalFormatIconSet()); else ExtraInfo.DataBar = db;

			return ExtraInfo;
		}

		/// <summary>
		/// Negative values draw in the opposite direction whenever the bar has an axis, so they
		/// grow away from the axis.
		/// </summary>
		private bool CalcDataBarDirection(double v, bool SheetIsRightToLeft)
		{
			bool reverse = IsRightToLeft(SheetIsRightToLeft);
			if (v < 0 && DataBarFormat.AxisPosition != TDataBarAxisPosition.None) reverse = !reverse; 
			return reverse;
		}

		/// <summary>
		/// Negative values use their own fill color unless they are set to share the positive
		/// color.
		/// </summary>
		private TUIColor CalcDataBarFillColor(ExcelFile xls, double v)
		{
			TExcelColor color;
			if (v < 0 && !DataBarFormat.IsNegativeBarColorSameAsPositive)
			{
				color = DataBarFormat.Colors.NegativeFillColor;
				return color.ToColor(xls, TUIColor.Empty);
			}
			else
			{
				color = DataBarFormat.Colors.FillColor;
				return color.ToColor(xls, TUIColor.Empty);
			}
		}
		/// <summary>
		/// Returns an empty color when the bar has no borders; otherwise negative values use their
		/// own border color unless they share the positive one.
		/// </summary>
		private TUIColor CalcDataBarBorderColor(ExcelFile xls, double v)
		{
			if (DataBarFormat == null) return TUIColor.Empty;
			if (!DataBarFormat.HasBorders) return TUIColor.Empty;

			TExcelColor color;

			if (v < 0 && !DataBarFormat.IsNegativeBarBorderColorSameAsPositive)
			{
				color = DataBarFormat.Colors.NegativeBorderColor;
				return color.ToColor(xls, TUIColor.Empty);
			}
			else
			{
				color = DataBarFormat.Colors.BorderColor;
				return color.ToColor(xls, TUIColor.Empty);
			}
		}

		/// <summary>
		/// With an Automatic axis, the axis color is returned only when the range strictly crosses
		/// zero; for example, bounds 0 and 100 give no axis.
		/// </summary>
		private TUIColor CalcDataBarAxisColor(ExcelFile xls, double MinX, double MaxX)
		{
			if (DataBarFormat == null) return TUIColor.Empty;

			if (DataBarFormat.AxisPosition == TDataBarAxisPosition.None) return TUIColor.Empty;
			if (DataBarFormat.AxisPosition == TDataBarAxisPosition.Automatic)
			{
				if (MinX >= 0.0 || MaxX <= 0.0) return TUIColor.Empty;
			}

			TExcelColor color = DataBarFormat.Colors.AxisColor;
			return color.ToColor(xls, TUIColor.Empty);
		}

		/// <summary>
		/// The rectangle is in fractions of the cell: it always spans 0.1 to 0.9 vertically, and
		/// the horizontal extent is mirrored for right-to-left bars.
		/// </summary>
		private TUIRectangle CalcDataBarDrawingRect(double v, double MinX, double MaxX, bool SheetIsRightToLeft)
		{
			double x1, x2;
			CalcDataBarDrawingRectRaw(v, MinX, MaxX, out x1, out x2);
			if (IsRightToLeft(SheetIsRightToLeft))
			{
				return TUIRectangle.FromLTRB(1.0 - x2, 0.1, 1.0 - x1, 0.9);
			}

			return TUIRectangle.FromLTRB(x1, 0.1, x2, 0.9);
		}

		/// <summary>
		/// Context follows the sheet's direction; unknown values fail the debug assertion and fall
		/// back to left-to-right.
		/// </summary>
		private bool IsRightToLeft(bool SheetIsRightToLeft)
		{
			switch (DataBarFormat.Direction)
			{
				case TDataBarDirection.Context:
					return SheetIsRightToLeft;
				case TDataBarDirection.RightToLeft:
					return true;
				case TDataBarDirection.LeftToRight:
					return false;
			}

			Debug.Assert(false);
			return false;
		}

		/// <summary>
		/// Computes the bar's horizontal start x1 and end x2 as fractions of the cell. The value is
		/// first clamped to the bounds, and MinLength and MaxLength are read as percentages. With
		/// MinLength 0, MaxLength 100, an Automatic axis, bounds 0 and 100, and v = 50, the result
		/// is minlength 0, maxlength 1, epsilon 0, x1 = 0 and x2 = 0.5.
		/// </summary>
		private void CalcDataBarDrawingRectRaw(double v, double MinX, double MaxX, out double x1, out double x2)
		{
			double vc = v;
			if (vc < MinX) vc = MinX;
			if (vc > MaxX) vc = MaxX;

			double minlength = DataBarFormat.MinLength / 100.0 / (50.0 / 99.0);
			double maxlength = DataBarFormat.MaxLength / 100.0;

		
			// When the range crosses zero and an axis is drawn, the usable band is centred. For
			// MaxLength 90 this gives 0.05 to 0.95.
			if (MaxX > 0 && MinX < 0 && DataBarFormat.AxisPosition != TDataBarAxisPosition.None)
			{
				minlength = (1.0 - maxlength) / 2;
				maxlength = 1.0 - minlength;
			}
			else
			{
				maxlength -= minlength;
			}
		
			//in range 0-1
			double reducedlength = maxlength - minlength;

			x1 = minlength;
			x2 = maxlength;

			switch (DataBarFormat.AxisPosition)
			{
				case TDataBarAxisPosition.Automatic:
					if (MinX == MaxX)
					{
						CalcDataBarWhenMinEqualsMax(v, MinX, out x1, out x2);
					}
					else
					{
						double epsilon;
						if (MinX >= 0)
							epsilon = 0;
						else if (MaxX <= 0)
							epsilon = 1;
						else
							epsilon = (-MinX)/(MaxX - MinX);

						if (vc >= 0)
						{
							x1 = epsilon;
							x2 = minlength + (vc - MinX) / (MaxX - MinX) * reducedlength;
						}
						else
						{
							x2 = epsilon;
							x1 = minlength + (vc - MinX) / (MaxX - MinX) * reducedlength;
						}
					}
					break;
				case TDataBarAxisPosition.Middle:
					// Middle puts the axis at 0.5 and scales against a symmetric range of plus or
					// minus the larger absolute bound, so bounds -10 and 40 are treated as -40 to
					// 40.
					double absMax = Math.Max(Math.Abs(MinX), Math.Abs(MaxX));
					double absMin = -absMax;
					if (vc < 0)
					{
						x2 = 0.5;
						if (MinX == MaxX)
						{
							x1 = minlength;
						}
						else
						{
							x1 = minlength + (vc - absMin) / (absMax - absMin) * reducedlength;
						}
					}
					else
					{
						x1 = 0.5;
						if (MinX == MaxX)
						{
							x2 = maxlength;
						}
						else
						{
							x2 = minlength + (vc - absMin) / (absMax - absMin) * reducedlength;
						}
					}
					break;
				case TDataBarAxisPosition.None:
					if (MinX == MaxX)
					{
						CalcDataBarWhenMinEqualsMax(v, MinX, out x1, out x2);
					}
					else
					{
						x1 = minlength;
						x2 = minlength + (vc - MinX) / (MaxX - MinX) * reducedlength;
					}
					break;

				default:
					Debug.Assert(false);
					return;
			}
		}

		/// <summary>
		/// Fixed bars for a range of a single value. A value equal to it draws a short bar on the
		/// side of 0.5 given by its sign. A value beyond it on the far side of zero draws nothing,
		/// and any other value draws a short bar starting at 0.5.
		/// </summary>
		private static void CalcDataBarWhenMinEqualsMax(double v, double MinX, out double x1, out double x2)
		{
			if (v == MinX)
			{
				if (MinX >= 0)
				{
					x1 = 0.5;
					x2 = 0.6;
				}
				else
				{
					x1 = 0.4;
					x2 = 0.5;
				}
			}
			else if (v < MinX && MinX >= 0) //show no bar...
			{
				x1 = 0.5;
				x2 = 0.5;
			}
			else if (v > MinX && MinX <= 0) //show no bar...
			{
				x1 = 0.5;
				x2 = 0.5;
			}
			else
			{
				x1 = 0.5;
				x2 = 0.55;
			}
		}

		/// <summary>
		/// Picks the icon for one cell and stores it in ExtraInfo. If ExtraInfo is null, a new
		/// object with an empty data bar is created; otherwise only its IconSet is replaced.
		/// Non-numeric cells, or thresholds that cannot be read, return ExtraInfo unchanged.
		/// </summary>
		public TDrawingConditionalFormat ModifyFormatIconSet(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset, TDrawingConditionalFormat ExtraInfo)
		{

			if (IconSetFormat == null) return ExtraInfo;

			TCellType t;
			TFlxFormulaErrorValue err;
			double val = aXls.GetCellValueNumericAndRecalc(aSheetIndex, RowOffset + 1, ColOffset + 1, 1, new TCalcState(), new TCalcStack(), out t, out err);
			if (t > TCellType.Formula) return ExtraInfo;

			TConditionalFormatCustomIconDef ic;
			if (!CalcDrawingIconSet(aXls, aSheetIndex, RowOffset, ColOffset, val, out ic)) return ExtraInfo;

			TDrawingConditionalFormatIconSet isd = new TDrawingConditionalFormatIconSet(true, ic, !IconSetFormat.ShowValues);

			if (ExtraInfo == null) ExtraInfo = new TDrawingConditionalFormat(new TDrawingConditionalFormatDataBar(), isd); else ExtraInfo.IconSet = isd;
			return ExtraInfo;
		}

		/// <summary>
		/// Maps the threshold index to an icon. Custom sets look up the icon for that index, and
		/// when the index is past the end of CustomIcons they use the base set with the unchanged
		/// index. Reverse flips the index: with 3 values, index 0 becomes icon 2.
		/// </summary>
		private bool CalcDrawingIconSet(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset, double v, out TConditionalFormatCustomIconDef Icon)
		{
			TCondFmtIconSet iconSet = IconSetFormat.IconSet;
			int CFVOToDraw;
			if (!CalcDrawingIconNumber(v, out CFVOToDraw))
			{
				Icon = new TConditionalFormatCustomIconDef();
				return false;
			}
			int iconnumber = CFVOToDraw;

			if (IconSetFormat.IsCustom)
			{
				if (CFVOToDraw < IconSetFormat.CustomIcons.Length)
				{
					iconSet = IconSetFormat.CustomIcons[CFVOToDraw].IconSet;
					iconnumber = IconSetFormat.CustomIcons[CFVOToDraw].IconNumber;
				}
			}
			else if (IconSetFormat.Reverse)
			{
				iconnumber = IconSetFormat.Values.Count - 1 - iconnumber;
			}
			
			Icon = new TConditionalFormatCustomIconDef(iconSet, iconnumber);
			return true;
		}


		/// <summary>
		/// Scans the thresholds from the highest index down and returns the first one the value
		/// meets, using &gt;= or &gt; according to GreaterThanOrEqual. With &gt;= thresholds 0, 33
		/// and 67 and v = 50, index 2 fails and index 1 matches. Values below every threshold get
		/// icon 0, and an uncacheable threshold returns false.
		/// </summary>
		private bool CalcDrawingIconNumber(double v, out int IconNumber)
		{
			IconNumber = 0;
			TConditionalFormatValueListDXF values = IconSetFormat.Values;
			for (int i = values.Count - 1; i >= 0; i--)
			{
				double cv;
				if (!values[i].GetCachedValue(out cv)) return false;
				if (values[i].GreaterThanOrEqual)
				{
					if (v >= cv)
					{
						IconNumber = i;
						return true;
					}
				}
				else
				{
					if (v > cv)
					{
						IconNumber = i;
						return true;
					}
				}
			}
			IconNumber = 0;
			return true;
		}

		/// <summary>
		/// Caches the statistics for the rule's range that the per-cell methods need. It treats
		/// values as sorted ascending, since bottom ranks index from the start. Duplicates is
		/// stored for every kind before the switch. Graphical kinds cache their threshold values,
		/// TopN picks its threshold value, and AboveAverage stores the mean and standard deviation.
		/// </summary>
		internal void Recalc(ExcelFile aXls, int aSheetIndex, List<double> values, HashSet<TCellRowAndCol> aDuplicates, double vMin, double vMax, long vCount, double vSum, double vStdDev)
		{
			Duplicates = aDuplicates;

			switch (this.Kind)
			{
				case TConditionalFormatKind.ColorScale:				
					UpdateCFVOs(aXls, aSheetIndex, ColorScaleFormat.ValuesAndColors.Values, vMin, vMax, values);
					break;
				case TConditionalFormatKind.DataBar:
					UpdateCFVOs(aXls, aSheetIndex, DataBarFormat.Values, vMin, vMax, values);
					break;
				case TConditionalFormatKind.IconSet:
					UpdateCFVOs(aXls, aSheetIndex, IconSetFormat.Values, vMin, vMax, values);
					break;
				case TConditionalFormatKind.TopN:
					// With no values the previous TopN threshold is kept.
					if (values.Count == 0) return;
					int index;

					if (IsPercent)
					{
						// Percent ranks truncate. For 10 values and Rank 25, (int)2.5 - 1 gives 1,
						// and a top rule flips that to index 8, the second-highest value.
						index = (int)(values.Count * (Rank / 100.0)) - 1;
					}
					else
					{
						index = Rank - 1;
					}

					// Clamping keeps the index inside the list, so Rank 0, or a rank larger than
					// the list, selects the first or last value.
					if (index < 0) index = 0;
					if (index >= values.Count) index = values.Count - 1;
					if (!IsBottom) index = values.Count - 1 - index;

					TopNValueInRange = values[index];
					break;

				case TConditionalFormatKind.AboveAverage:
					// An empty range marks the average invalid, so EvaluateAboveAverage matches no
					// cell rather than comparing with 0.
					AverageValueInRangeValid = vCount > 0;
					AverageValueInRange = AverageValueInRangeValid ? (vSum / vCount) : 0;
					StdDevValueInRange = vStdDev;
					break;
			}
		}

		/// <summary>
		/// Asks each threshold to compute and cache its value from the range's min, max and sorted
		/// values. CalcColorScaleRange, CalcDrawingIconNumber and ModifyFormatDataBar read these
		/// cached values later.
		/// </summary>
		private void UpdateCFVOs(ExcelFile aXls, int aSheetIndex, TConditionalFormatValueListDXF CFVOs, double vMin, double vMax, List<double> SortedValues)
		{
			for (int i = 0; i < CFVOs.Count; i++)
			{
				CFVOs[i].CacheValue(aXls, aSheetIndex, vMin, vMax, SortedValues);
			}
		}

		/// <summary>
		/// False when the rule has no DXF, when DxfId is out of range for DXFs, or when the DXF
		/// carries no numeric format.
		/// </summary>
		internal bool HasNumericBlock(TDXFRecordList DXFs)
		{
			if (DxfId < 0 || DxfId >= DXFs.Count) return false;
			TDXFRecord drec = DXFs[DxfId];
			return drec.Format != null;
		}
	}
}
