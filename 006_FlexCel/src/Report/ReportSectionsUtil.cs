/*
 * Defines report tag values that, when evaluated for a template cell, either act on the workbook
 * or fill the TValueAndXF passed in. The workbook actions cover column show/hide/autofit/width,
 * sheet visibility, merged ranges and page breaks. Other classes copy settings into val for
 * autofit and automatic page breaks, or produce cell values from a dataset field, a full-dataset
 * caption, a fixed property or a keyed table lookup. Every class overrides EvaluateInternal, which
 * receives the template cell's absolute row and column plus the offsets where the output lands.
 * Constructors and static Create methods parse tag parameters once and report bad input through
 * FlxMessages.ThrowException.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using FlexCel.Core;



namespace FlexCel.Report
{

	#region TSectionColWidth
	/// <summary>
	/// Column form of a size tag: on each evaluation it asks RowColReportAction whether to show,
	/// hide, autofit or size the column at ColAbs + 1 + ColOfs, then runs the base evaluation.
	/// </summary>
	internal class TSectionColWidth: TSectionSize
	{
        #region Create
        internal TSectionColWidth(string aTagText, TOneCellValue aParent, TRichString[] Params, ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr)
			: base(aTagText, aParent, TValueType.ColWidth, Params, Workbook, Stack, CurrentBand, fr)
		{
		}
		
			#endregion

        #region Public methods

        /// <summary>
        /// The workbook calls are skipped when val.Workbook is null, but base.EvaluateInternal
        /// still runs. Sizes are passed in 1/256 units, rounded, inside checked so a huge size
        /// throws instead of wrapping.
        /// </summary>
        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            if (val.Workbook != null)
            {
                switch (RowColReportAction(RowAbs, ColAbs, RowOfs, ColOfs))
                {
                    case TRowColReportAction.Show:
                        val.Workbook.SetColHidden(ColAbs + 1 + ColOfs, false);
                        break;
                    case TRowColReportAction.Hide:
                        val.Workbook.SetColHidden(ColAbs + 1 + ColOfs, true);
                        break;
                    case TRowColReportAction.Autofit:
                        // The merged bounds are looked up once, at the template cell without
                        // offsets, and cached in MergedRange for every later evaluation of this
                        // tag.
                        if (MergedRange == null) MergedRange = val.Workbook.CellMergedBounds(RowAbs + 1, ColAbs + 1);
                        // Only a merge wider than one column counts here; a merge spanning several
                        // rows in one column gives ColCount 1 and is treated as unmerged.
                        bool Merged = MergedRange.ColCount > 1;
                        double MaxSize;
                        double MinSize;
                        MaxMinSize(RowAbs, ColAbs, RowOfs, ColOfs, out MaxSize, out MinSize);
                        // Max and min sizes use the same 1/256 scaling as widths, for example
                        // MaxSize 20 becomes 5120.
                        val.Workbook.MarkColForAutofit(ColAbs + 1 + ColOfs, true, Adjustment(RowAbs, ColAbs, RowOfs, ColOfs), AdjustmentFixed(RowAbs, ColAbs, RowOfs, ColOfs), checked((int)Math.Round(MaxSize * 256)), checked((int)Math.Round(MinSize * 256)),  Merged);
                        if (val.AutofitInfo != null)
                        {
#pragma warning disable 618
                            if (val.AutofitInfo.AutofitType == TAutofitType.Normal) val.AutofitInfo.AutofitType = TAutofitType.Off;
#pragma warning restore 618
                        }
                        break;
                    default:
                        // Example: RowColSize 8.43 gives Math.Round(2158.08) = 2158 as the width.
                        val.Workbook.SetColWidth(ColAbs + 1 + ColOfs, checked((int)Math.Round(RowColSize(RowAbs, ColAbs, RowOfs, ColOfs) * 256)));
                        break;
                }
            }
            base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
        }
		#endregion

    }
	#endregion

	#region TSectionSheetVisible
	/// <summary>
	/// Sets the visibility of the workbook's current sheet to a value parsed once from the tag's
	/// first parameter.
	/// </summary>
	internal class TSectionSheetVisible: TOneSectionValue
	{
        #region TVars
        private TXlsSheetVisible FVisibility;
        #endregion

        #region Create
        internal TSectionSheetVisible(string aTagText, TOneCellValue aParent, TRichString[] Params, ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr)
			: base(aTagText, TValueType.SheetVisible, -1)
		{
			// The first parameter is required and is trimmed before matching, so surrounding
			// spaces are accepted.
			string s = FlxConvert.ToString(Params[0]).Trim();

			FVisibility = GetReportSheetVisibility(s);

		}
		#endregion

        #region Privates
		/// <summary>
		/// Matches the text case-insensitively against the show, hide and very-hide keywords; any
		/// other text raises ErrReportInvalidSheetVisibility listing the three allowed words.
		/// </summary>
		private static TXlsSheetVisible GetReportSheetVisibility(string Param0)
		{
			if (string.Equals(Param0, ReportTag.StrShow, StringComparison.InvariantCultureIgnoreCase)) return TXlsSheetVisible.Visible;
			if (string.Equals(Param0, ReportTag.StrHide, StringComparison.InvariantCultureIgnoreCase)) return TXlsSheetVisible.Hidden;
			if (string.Equals(Param0, ReportTag.StrVeryHide, StringComparison.InvariantCultureIgnoreCase)) return TXlsSheetVisible.VeryHidden;
			FlxMessages.ThrowException(FlxErr.ErrReportInvalidSheetVisibility, Param0, ReportTag.StrShow, ReportTag.StrHide, ReportTag.StrVeryHide);
			return TXlsSheetVisible.Visible;
		}
        #endregion

        #region Public Methods
        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            if (val.Workbook != null)
            {
                // The setting applies to whichever sheet is active in val.Workbook at evaluation
                // time, not to a sheet named by the tag.
                val.Workbook.SheetVisible = FVisibility;
            }
            base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
        }
        #endregion
    }
	#endregion

    #region TSectionAutofitSettings
	/// <summary>
	/// Carries autofit settings for the report and copies them onto val.AutofitInfo each time it is
	/// evaluated.
	/// </summary>
	internal class TSectionAutofitSettings : TOneSectionValue
	{
		private readonly TAutofitType FAutofitType;
		private readonly bool FKeepAutofit;
		private readonly double FAdjustment;
		private readonly int FAdjustmentFixed;

		/// <summary>
		/// Written by GetMergedMode while parsing, so it is the only mutable setting.
		/// </summary>
		private TAutofitMerged FMergedMode;

        #region Privates



        /// <summary>
        /// Returns false when the text does not start with Tag. Bare Tag selects Modes[0].
        /// Otherwise the rest must start with plus, and the number after that one character indexes
        /// Modes. Example with two modes: Tag followed by plus and 1 selects Modes[1], while plus
        /// and 2 throws. Convert.ToInt32 rounds half to even, so 0.5 gives 0 and 1.5 gives 2.
        /// </summary>
        private bool GetMergedMode(string MergedCellsMode, string Tag, string plus, params TAutofitMerged[] Modes)
		{
			if (!MergedCellsMode.StartsWith(Tag, StringComparison.InvariantCultureIgnoreCase)) return false;
			string mode = MergedCellsMode.Substring(Tag.Length).Trim();
			if (mode.Length == 0)
			{
				FMergedMode = Modes[0];
				return true;
			}

			if (!mode.StartsWith(plus, StringComparison.InvariantCultureIgnoreCase))
				FlxMessages.ThrowException(FlxErr.ErrReportInvalidAutofitMergedMode, MergedCellsMode, ReportTag.StrAutofitModeFirst, ReportTag.StrAutofitModeLast, ReportTag.StrAutofitModeNone, ReportTag.StrAutofitModeBalanced);

			mode = mode.Substring(1);
			double d = 0;
			if (PlatformSpecific.ConvertToNumber(mode, CultureInfo.InvariantCulture, out d))
			{
				int m = Convert.ToInt32(d);
				if (m < 0 || m >= Modes.Length)
					FlxMessages.ThrowException(FlxErr.ErrReportInvalidAutofitMergedMode, MergedCellsMode, ReportTag.StrAutofitModeFirst, ReportTag.StrAutofitModeLast, ReportTag.StrAutofitModeNone, ReportTag.StrAutofitModeBalanced);
				FMergedMode = Modes[m];
				return true;
			}

			FlxMessages.ThrowException(FlxErr.ErrReportInvalidAutofitMergedMode, MergedCellsMode, ReportTag.StrAutofitModeFirst, ReportTag.StrAutofitModeLast, ReportTag.StrAutofitModeNone, ReportTag.StrAutofitModeBalanced);

			return false;
		}
        #endregion

        #region Public Methods
        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            // Base runs first, then all five settings overwrite whatever AutofitInfo held; with a
            // null AutofitInfo nothing is stored.
            base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
            if (val.AutofitInfo != null)
            {
                val.AutofitInfo.AutofitType = FAutofitType;
                val.AutofitInfo.GlobalAdjustment = FAdjustment;
                val.AutofitInfo.GlobalAdjustmentFixed = FAdjustmentFixed;
                val.AutofitInfo.KeepAutofit = FKeepAutofit;
                val.AutofitInfo.MergedMode = FMergedMode;
            }
        }

		#endregion
	}


	#endregion

    #region TSectionMergeRange

	/// <summary>
	/// Merges a cell range, given either as a named range fixed when the tag is built or as an
	/// expression whose text is resolved on every evaluation.
	/// </summary>
	internal class TSectionMergeRange : TOneSectionValue
	{
		/// <summary>
		/// Range bounds; fixed when a named range is found, otherwise rewritten from RangeValue on
		/// each evaluation.
		/// </summary>
		private int Top;
		private int Left;
		private int Bottom;
		private int Right;

		//if this is not null, it must be evaluated and we get the range we need from (val.Value as TXlsCellRange)

		private readonly TOneCellValue RangeValue;
		#region Create
		internal TSectionMergeRange(ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr, string aTagText, TOneCellValue aParent, string RangeStr)
			: base(aTagText, TValueType.MergeRange, -1)
		{
			// A matching named range sets the bounds now and leaves RangeValue null, so evaluation
			// never re-parses the text.
			if (FixedNamedRange(Workbook, RangeStr)) return;
			int CellFontIndex = -1;
			RangeValue = TCellParser.GetCellValue((object)RangeStr, Workbook, Stack, CellFontIndex, CurrentBand, fr);
		}
		#endregion

		/// <summary>
		/// Asks for the name first with the active sheet, then with 0, and copies the first match's
		/// bounds; returns false if neither call finds it.
		/// </summary>
		private bool FixedNamedRange(ExcelFile Workbook, string RangeStr)
		{
			TXlsNamedRange range = Workbook.GetNamedRange(RangeStr, -1, Workbook.ActiveSheet);
			if (range == null) range = Workbook.GetNamedRange(RangeStr, -1, 0);
			if (range != null)
			{
				Top = range.Top;
				Left = range.Left;
				Bottom = range.Bottom;
				Right = range.Right;
				return true;
			}
			return false;
		}


		protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
		{
			if (RangeValue != null)
			{
				TValueAndXF xf = new TValueAndXF();
				// The expression is evaluated with zero offsets because the offsets are added to
				// the parsed bounds when merging.
				RangeValue.Evaluate(RowAbs, ColAbs, 0, 0, xf);
				string range = FlxConvert.ToString(xf.Value);
				if (!FixedNamedRange(val.Workbook, range)) //We assume it is always a range and not a named range
				{
					// The text is split on the colon token: one part is a single cell, two parts
					// are corners, and three or more throw ErrReportInvalidMergeRange.
					string[] ar = range.Split(TFormulaMessages.TokenChar(TFormulaToken.fmInfix_Colon));
					if (ar == null || ar.Length == 0 || ar.Length > 2)
						FlxMessages.ThrowException(FlxErr.ErrReportInvalidMergeRange, range);
					TCellAddress topLeft = new TCellAddress(ar[0]);
					Top = topLeft.Row;
					Left = topLeft.Col;
					// The same variable is reused for the second corner; with a single cell,
					// Bottom and Right equal Top and Left, giving a one-cell merge.
					if (ar.Length > 1) topLeft = new TCellAddress(ar[1]);
					Bottom = topLeft.Row;
					Right = topLeft.Col;
				}

			}

			if (val.Workbook != null)
			{
				checked
				{
					// Bounds are shifted by the offsets only, not by RowAbs or ColAbs: Top 2 with
					// RowOfs 5 merges from row 7. checked turns overflow into an exception.
					val.Workbook.MergeCells(Top + RowOfs, Left + ColOfs, Bottom + RowOfs, Right + ColOfs);
				}
			}

			base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
		}
	}
    #endregion

    #region TSectionHPageBreak
    /// <summary>
    /// Inserts a horizontal page break at row RowAbs + 1 + RowOfs when a workbook is present, then
    /// runs the base evaluation.
    /// </summary>
    internal class TSectionHPageBreak : TOneSectionValue
	{
		#region Create
		internal TSectionHPageBreak(string aTagText, TOneCellValue aParent)
			: base(aTagText, TValueType.HPageBreak, -1)
		{
		}
		#endregion

        #region Public methods
        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            if (val.Workbook != null) val.Workbook.InsertHPageBreak(RowAbs + 1 + RowOfs, false);
            base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
        }
		#endregion

    }
    #endregion

    #region TSectionVPageBreak
    /// <summary>
    /// Vertical counterpart: inserts a page break at column ColAbs + 1 + ColOfs when a workbook is
    /// present.
    /// </summary>
    internal class TSectionVPageBreak : TOneSectionValue
	{
		#region Create
		internal TSectionVPageBreak(string aTagText, TOneCellValue aParent)
			: base(aTagText, TValueType.VPageBreak, -1)
		{
		}
		#endregion

        #region Public methods
        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            if (val.Workbook != null) val.Workbook.InsertVPageBreak(ColAbs + 1 + ColOfs, false);
            base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
        }
		#endregion

    }
    #endregion

    #region TSectionAutoPageBreaks
    /// <summary>
    /// Holds the two automatic page break percentages, validated when the tag is built and copied
    /// into val on every evaluation.
    /// </summary>
    internal class TSectionAutoPageBreaks : TOneSectionValue
    {

        private readonly int PageScale;
        private readonly int PercentOfUsedPage;
        #region Create
        internal TSectionAutoPageBreaks(string aTagText, TOneCellValue aParent, string aPercentOfUsedPage, string aPageScale)
            : base(aTagText, TValueType.AutoPageBreaks, -1)
        {
            PercentOfUsedPage = GetValue(aPercentOfUsedPage, 20, FlxErr.ErrReportInvalidAutoPageBreaksPercent);
            PageScale = GetValue(aPageScale, 95, FlxErr.ErrReportInvalidAutoPageBreaksPageScale);
        }
        #endregion

        #region Privates
        /// <summary>
        /// Null or empty text yields DefaultPercent; text that is not a number throws ErrorCode.
        /// The cast truncates toward zero, so "33.9" gives 33 and "-0.5" gives 0, which passes the
        /// range check. Anything outside 0..100, such as "150", throws.
        /// </summary>
        private static int GetValue(string StrValue, int DefaultPercent, FlxErr ErrorCode)
        {
            int Result = 0;
            if (StrValue == null || StrValue.Length == 0)
            {
                Result = DefaultPercent;
            }
            else
            {
                double pc = 0;
                if (PlatformSpecific.ConvertToNumber(StrValue, CultureInfo.InvariantCulture, out pc))
                    Result = checked((int)pc);
                else FlxMessages.ThrowException(ErrorCode, StrValue);
            }

            if (Result < 0 || Result > 100)
                FlxMessages.ThrowException(ErrorCode, StrValue);

            return Result;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Accepts up to two parameters and throws if more are given; each missing one is passed as
        /// "" so GetValue substitutes its default (20 for percent of used page, 95 for page scale).
        /// </summary>
        internal static TSectionAutoPageBreaks Create(TRichString aTagText, TOneCellValue aParent, TRichString TagParams)
        {

            List<TRichString> Params = new List<TRichString>(); //No need to localize tags or params.
            TCellParser.ParseParams(aTagText, TagParams, Params);
            if (Params.Count > 2)
                FlxMessages.ThrowException(FlxErr.ErrReportTooManyParams, aTagText);

            string pc;
            if (Params.Count < 1) pc = ""; else pc = FlxConvert.ToString(Params[0]);
            string pageScale;
            if (Params.Count < 2) pageScale = ""; else pageScale = FlxConvert.ToString(Params[1]);

            return new TSectionAutoPageBreaks(aTagText.ToString(), aParent,
                pc, pageScale);
        }


        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            // Base runs first and the two percentages are then written into val, overwriting any
            // earlier values.
            base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
            val.AutoPageBreaksPercent = PercentOfUsedPage;
            val.AutoPageBreaksPageScale = PageScale;
        }
        #endregion
    }
    #endregion

    #region TSectionDataSet
    /// <summary>
    /// Produces the value of one column in the current record of a band's data source.
    /// </summary>
    internal class TSectionDataSet : TOneSectionValue
    {
        #region Tvars
        /// <summary>
        /// The band is borrowed, so this class holds it without disposing it.
        /// </summary>
        [Borrower]
        private readonly TBand FBand;
        private readonly int DataSetColumn;
        private readonly int ColumnMapIndex;
        #endregion

        #region Create
        private TSectionDataSet(string aTagText, TOneCellValue aParent, TBand aBand, int aDataSetColumn, int aStartFont, TValueType aValueType, int aColumnMapIndex)
            : base(aTagText, aValueType, aStartFont)
        {
            FBand = aBand;
            DataSetColumn = aDataSetColumn;
            ColumnMapIndex = aColumnMapIndex;
        }
        #endregion

        #region Internal
        /// <summary>
        /// Returns the first direct detail band that has a data source and whose source name
        /// matches DataSetName case-insensitively; returns null when CurrentBand or its detail list
        /// is null, or when nothing matches.
        /// </summary>
        internal static TBand FindDetailBand(TBand CurrentBand, string DataSetName)
        {
            if (CurrentBand == null || CurrentBand.DetailBands == null) return null;

            for (int i = 0; i < CurrentBand.DetailBands.Count; i++)
            {
                TBand detBand = CurrentBand.DetailBands[i];
                if (detBand == null || detBand.DataSource == null) continue;
                if (string.Equals(detBand.DataSourceName, DataSetName, StringComparison.InvariantCultureIgnoreCase)) return detBand;
            }
            return null;
        }

        /// <summary>
        /// Splits the tag text at the first DbSeparator into dataset name and column, and the
        /// column part at the first ParamDelim into column and default value. The default is cut
        /// from the original rich text so its formatting survives. DataSetValueOffset counts
        /// bracket characters removed by SkipSquareBrackets so positions found in the stripped
        /// strings still index the original. Without a separator the whole text is the dataset name
        /// and column and default are null; this throws unless CanHaveEmptyCol.
        /// </summary>
        internal static void ParseDbName(TRichString aDataSetValue, out string DataSetName, out string Column, out TRichString DefaultValue, bool CanHaveEmptyCol)
        {
            string a = aDataSetValue.ToString();
            int DataSetValueOffset = 0;
            int sepPos = a.IndexOf(ReportTag.DbSeparator, StringComparison.Ordinal);
            SkipSquareBrackets(ReportTag.DbSeparator, ref a, ref sepPos, ref DataSetValueOffset);

            if (sepPos < 0)
            {
                if (!CanHaveEmptyCol)
                    FlxMessages.ThrowException(FlxErr.ErrReportMissingDbSeparator, a);
                DataSetName = a;
                Column = null;
                DefaultValue = null;
                return;
            }

            DataSetName = a.Substring(0, sepPos);

            string a2 = a.Substring(sepPos + 1);

            int paramSepPos = a2.IndexOf(ReportTag.ParamDelim);
            SkipSquareBrackets(ReportTag.ParamDelim.ToString(), ref a2, ref paramSepPos, ref DataSetValueOffset);

            Column = paramSepPos < 0 ? a2 : a2.Substring(0, paramSepPos);
            // Position in the original = removed bracket characters + dataset part + separator +
            // column part + delimiter; for example, with an offset of 2, sepPos 3 and paramSepPos
            // 4, the default starts at index 11.
            DefaultValue = paramSepPos < 0 ? null : aDataSetValue.Substring(DataSetValueOffset + sepPos + 1 + paramSepPos + 1);
        }

        /// <summary>
        /// When the text starts with the start marker and the end marker appears directly before
        /// Separator, both markers are removed and sepPos is recomputed from that position for the
        /// stripped text, so a separator inside the brackets is not taken as the split point. When
        /// the text ends with the end marker instead, both markers are stripped and sepPos becomes
        /// -1 because no separator lies outside them. In both cases the offset grows by the removed
        /// marker lengths; other text is left unchanged.
        /// </summary>
        private static void SkipSquareBrackets(string Separator, ref string aDataSetMember, ref int sepPos, ref int DataSetValueOffset)
        {
            if (aDataSetMember.StartsWith(ReportTag.StrDbStart))
            {
                int closing = aDataSetMember.IndexOf(ReportTag.StrDbEnd + Separator, StringComparison.Ordinal);
                if (closing > 0)
                {
                    aDataSetMember = aDataSetMember.Remove(closing, ReportTag.StrDbEnd.Length);
                    aDataSetMember = aDataSetMember.Substring(ReportTag.StrDbStart.Length);
                    sepPos = closing - ReportTag.StrDbEnd.Length - ReportTag.StrDbStart.Length + 1;
                    DataSetValueOffset = DataSetValueOffset + ReportTag.StrDbEnd.Length + ReportTag.StrDbStart.Length;
                }
                else
                {
                    if (aDataSetMember.EndsWith(ReportTag.StrDbEnd))
                    {
                        aDataSetMember = aDataSetMember.Substring(ReportTag.StrDbStart.Length, aDataSetMember.Length - ReportTag.StrDbStart.Length - ReportTag.StrDbEnd.Length);
                        sepPos = -1;
                        DataSetValueOffset = DataSetValueOffset + ReportTag.StrDbEnd.Length + ReportTag.StrDbStart.Length;
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the SearchBand chain from aCurrentBand until a band's source name matches
        /// case-insensitively; returns null when the chain ends without a match.
        /// </summary>
        private static TBand FindBand(TBand aCurrentBand, string DataSetName)
        {
            TBand b = aCurrentBand;
            while (b != null && !string.Equals(b.DataSourceName, DataSetName, StringComparison.InvariantCultureIgnoreCase)) //dont know columm at this stage, could be a masterdetail id, no key,etc. Critical exceptions will be kicked when evaluating.
            {
                b = b.SearchBand;
            }
            return b;
        }
        #endregion

        #region Public methods
        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
	        // The base evaluation is not called here; this method only sets Value, Action and, for
	        // full captions, the column count.
	        int col = DataSetColumn;
            // Both the full-caption and full-raw-value tags pick a column relative to
            // val.FullDataSetColumnIndex, so the stored DataSetColumn acts as an offset and is
            // remapped through ColumnMapIndex. The col >= 0 test applies to both
            // cases.
            if ((col >= 0) && (ValueType == TValueType.DbFieldFullCaption || ValueType == TValueType.DbFieldFullRawValue))
                col = FBand.DataSource.GetFullDataSetColumn(DataSetColumn + val.FullDataSetColumnIndex, ColumnMapIndex);
            
			// Reads the column from the data source's current record, so the result depends on
			// where the band is positioned when the tag is evaluated.
			object value = FBand.DataSource.GetValue(col);

			// A right single quotation mark in string values is replaced by an ASCII apostrophe,
			// for example "It’s" becomes "It's"; values that are not strings pass through
			// unchanged.
			string strValue = value as string;
			if ((strValue != null) && strValue.IndexOf('\u2019') >= 0) 
				value = strValue.Replace('\u2019', '\'');

            if (ValueType == TValueType.DbFieldFullCaption)
            {
                val.FullDataSetColumnCount = FBand.DataSource.FullDataSetColumnCount(ColumnMapIndex);
            }

			val.Value=value;
			val.Action=ValueType;

        }

        /// <summary>
        /// Exposes the borrowed band this field reads from.
        /// </summary>
        internal override TBand DataBand()
        {
            return FBand;
        }
        #endregion
    }
    #endregion

    #region TSectionDataSetFullCaptions
    /// <summary>
    /// Returns column captions for a full-dataset tag, using its own data source built over the
    /// named table instead of the band's.
    /// </summary>
    internal class TSectionDataSetFullCaptions : TOneSectionValue
    {
        #region Tvars
        private readonly TFlexCelDataSource FDataSource;
        private readonly int ColumnMapIndex;
        #endregion

        #region Create
        internal TSectionDataSetFullCaptions(string aTagText, TOneCellValue aParent, string aTableName, int aStartFont, FlexCelReport fr, string aColumnName)
            : base(aTagText, TValueType.DbFieldFullCaption, aStartFont)
        {
            // Both an unknown table name and a table entry without a table object raise
            // ErrReportInvalidDataBand.
            TDataSourceInfo dsInfo = fr.TryGetDataTable(aTableName);
            if (dsInfo == null)
                FlxMessages.ThrowException(FlxErr.ErrReportInvalidDataBand, aTableName, string.Empty);

            VirtualDataTable dt = dsInfo.Table;
            if (dt == null)
                FlxMessages.ThrowException(FlxErr.ErrReportInvalidDataBand, aTableName, string.Empty);

            // This data source is created and owned here and is released in Dispose.
            FDataSource = new
                    TFlexCelDataSource(aTableName, dt, fr.ExtraRelations, fr.StaticRelations, null, string.Empty, fr);

            // The map id chosen from aColumnName picks which full-dataset column list is used for
            // counts and captions.
            ColumnMapIndex = FDataSource.GetFullDataSetMapId(aColumnName);
        }
        #endregion

        #region Public methods
        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);
            val.FullDataSetColumnCount = FDataSource.FullDataSetColumnCount(ColumnMapIndex);
            // With a count of zero, no column is looked up and the value is null; otherwise
            // FullDataSetColumnIndex is mapped to a real column whose caption becomes the value.
            if (val.FullDataSetColumnCount > 0) 
                val.Value = FDataSource.ColumnCaption(FDataSource.GetFullDataSetColumn(val.FullDataSetColumnIndex, ColumnMapIndex));
            else 
                val.Value = null;
        }

        /// <summary>
        /// Disposes the owned data source and then always calls the base Dispose through finally,
        /// even if the source's Dispose throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (FDataSource != null) FDataSource.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

    }
    #endregion

    #region TSectionProperty
    /// <summary>
    /// Returns a fixed value captured when the tag is built.
    /// </summary>
    internal class TSectionProperty: TOneSectionValue
    {
        internal object Value;

        internal TSectionProperty(string aTagText, TOneCellValue aParent, object aValue, int aStartFont)
            : base(aTagText, TValueType.Property, aStartFont)
        {
            // The apostrophe normalisation is done once here rather than on each evaluation.
            object val = aValue;
            string strValue = val as string;
            if ((strValue != null) && strValue.IndexOf('\u2019') >= 0) 
                val = strValue.Replace('\u2019', '\'');

            Value = val;
        }

		/// <summary>
		/// Ignores the position arguments and does not call the base evaluation; each evaluation
		/// returns the same stored Value.
		/// </summary>
		protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
		{
	        val.Value=Value;
	        val.Action = ValueType;
        }



    }
    #endregion

    #region TSectionLookup

    /// <summary>
    /// Evaluates a key expression per cell and looks up the result field for the matching row of a
    /// named table.
    /// </summary>
    internal class TSectionLookup : TOneSectionValue
    {
        /// <summary>
        /// Owned key expression, disposed in Dispose.
        /// </summary>
        private readonly TOneCellValue FValues;

        /// <summary>
        /// Borrowed table information from the report; it is never disposed here.
        /// </summary>
        [Borrower]
        private readonly TDataSourceInfo FDInfo;
       
        private readonly TLookupFieldDefinition LookupFields;
        #region Create
        private TSectionLookup(string aTagText, TOneCellValue aParent, string aTableName, string aKeys, TOneCellValue aValues, string aResultField, int aStartFont, FlexCelReport fr, string TagText)
            : base(aTagText, TValueType.Lookup, aStartFont)
        {
            FValues = aValues;

            FDInfo = fr.TryGetDataTable(aTableName);
            if (FDInfo == null)
                FlxMessages.ThrowException(FlxErr.ErrReportInvalidDataBand, aTableName, TagText);

            // An unknown result field name throws ErrReportInvalidColumnName naming the field and
            // table.
            int resultCol = FDInfo.Table.GetColumn(aResultField);
			if (resultCol < 0)
				FlxMessages.ThrowException(FlxErr.ErrReportInvalidColumnName, aResultField, aTableName);

            LookupFields = new TLookupFieldDefinition(GetKeys(FDInfo.Table, aKeys, aTableName), resultCol, aKeys);

        }

		/// <summary>
		/// Splits the key list on commas, trims each name and resolves it to a column index. For
		/// example "Id, Year" gives two indices in that order. A null key list throws
		/// ErrReportLookupInvalidArguments, and an unknown name throws ErrReportInvalidColumnName.
		/// </summary>
		private int[] GetKeys(VirtualDataTable dt, string aKeys, string aTableName)
		{
			if (aKeys == null) FlxMessages.ThrowException(FlxErr.ErrReportLookupInvalidArguments);
			string[] stKeys = aKeys.Split(',');
			if (stKeys.Length < 1) FlxMessages.ThrowException(FlxErr.ErrReportLookupInvalidArguments);
			int[] Keys = new int[stKeys.Length];
			for (int i = 0; i < Keys.Length; i++)
			{
				string curKey = stKeys[i].Trim();
				int keyCol = dt.GetColumn(curKey);
				if (keyCol < 0) 
					FlxMessages.ThrowException(FlxErr.ErrReportInvalidColumnName, curKey, aTableName);
				Keys[i] = keyCol;
			}
			return Keys;
		}


        #endregion

        #region Public methods

        /// <summary>
        /// Disposes only the owned key expression; FDInfo is left alone because it is borrowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (FValues != null) FValues.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The four parameters are, in order: table name, comma-separated key columns, key value
        /// expression and result field. The key expression is trimmed, passed through TryConvert
        /// (which can set Flags), then built into a cell value.
        /// </summary>
        internal static TSectionLookup Create(ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr, TOneCellValue aParent, TRichString TagText, TRichString TagParams)
        {
            TRichString[] Params = new TRichString[4]; //No need to localize tags or params.
            int Flags = 0;
            TCellParser.ParseParams(TagText, TagParams, Params);

            int CellFontIndex = -1;
            // The cell font comes from the first rich-text run only when that run starts at
            // character 0; otherwise it stays -1.
            if (TagText.RTFRunCount > 0 && TagText.RTFRun(0).FirstChar == 0)
                {
                TRTFRun r = TagText.RTFRun(0);
                CellFontIndex = r.FontIndex;
            }

            return new TSectionLookup(TagText.ToString(), aParent,
                Params[0].ToString(), Params[1].ToString(), TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, Params[2].Trim(), ref Flags), Workbook, Stack, Flags, CurrentBand, fr),
                Params[3].ToString(), CellFontIndex, fr, TagText.ToString());

        }


        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            // Action is set first so it is in place even when the lookup finds nothing.
            val.Action = ValueType;
            // A separate TValueAndXF, sharing the debug stack, holds the key so evaluating it does
            // not overwrite val.
            TValueAndXF key = new TValueAndXF(val.DebugStack);
            FValues.Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, key);
            object result = null;

            // An object[] result is used as a multi-column key; any other value, including null,
            // is wrapped in a one-element array.
            object[] multiKey = key.Value as object[];
            if (multiKey != null)
                result = FDInfo.Table.Lookup(LookupFields, multiKey, FDInfo.Sort);
            else
                result = FDInfo.Table.Lookup(LookupFields, new object[] { key.Value }, FDInfo.Sort);

            // A null lookup result leaves the cell value null. A found value gets the same
            // apostrophe normalisation as dataset fields.
            if (result == null) val.Value = null;
            else
            {
                object value = result;
                string strValue = value as string;
                if ((strValue != null) && strValue.IndexOf('\u2019') >= 0) value = strValue.Replace('\u2019', '\'');

                val.Value = value;

            }
        }
        #endregion
    }
    #endregion

}
