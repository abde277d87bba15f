/*
 * Writes a worksheet's cell data, sheet protection, protected ranges, autofilter, merged cells and
 * conditional formatting as XLSX XML through DataStream, with several parts written only as empty
 * elements. Conditional formatting runs in one of two modes chosen by Is2010. In main mode a
 * format carries its sqref as an attribute and each rule refers to its DXF by dxfId. In extension
 * mode attributes go into the extMain namespace, sqref becomes a child element after the rules,
 * and the DXF is written inline. WriteConditionalFormatting filters formats,
 * WriteOneConditionalFormatting filters rules, and WriteCfRule writes the shared attributes and
 * then dispatches on the rule kind.
 */
using System;
using System.Globalization;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal partial class TXlsxRecordWriter
	{
        #region Write Info
        private void WriteSheetData(TSheet aSheet, bool[] FormatHasDate)
        {
            // The sheetData element is opened even for a sheet with no rows, and each row index
            // from 0 to Cells.Count - 1 is handed to the row writer in order.
            DataStream.WriteStartElement(TSheetWriter.sheetData, aSheet.Cells.Count > 0);

			// The workbook's 1904 date setting is read once and passed to every row, so all cells
			// in the sheet use the same date base.
			bool dates1904 = Workbook.Globals.Dates1904;
			for (int row = 0; row < aSheet.Cells.Count; row++)
			{
				TXlsxCellWriter.WriteRow(DataStream, aSheet, aSheet.Cells, row, dates1904, FormatHasDate,
					ConvertIndexedColorsToRGB);
			}
            
            DataStream.WriteEndElement(); /*sheetData*/
		}

		private void WriteSheetCalcPr(TSheet aSheet)
		{
            // Only an empty sheetCalcPr element is written; nothing from the sheet goes into it.
            DataStream.WriteStartElement(TSheetWriter.sheetCalcPr);
            DataStream.WriteEndElement(); /*sheetCalcPr*/
		}

		private void WriteSheetProtection(TSheet aSheet)
		{
			// When contents protection is off, nothing is written, so every other protection flag
			// is dropped as well.
			TSheetProtectionOptions options = aSheet.GetSheetProtectionOptions();
			if (options.Contents == false) 
                return;

			DataStream.WriteStartElement(TSheetWriter.sheetProtection);

            // A null password writes no password attributes. When both an XLS hash and XLSX values
            // exist, only the XLS hash is written, because that branch is tested first.
            if (aSheet.SheetProtection.Password != null) 
            {
                if (aSheet.SheetProtection.Password.HasXlsValue)
			    {
				    DataStream.WriteAttHex(TSheetWriter.passwordAtt, aSheet.SheetProtection.Password.GetHash(), 0);
			    }
                else if (aSheet.SheetProtection.Password.HasXlsxValue)
                {
                    DataStream.WriteAtt(TSheetWriter.algorithmName, aSheet.SheetProtection.Password.XlsxAlgorithmName);
                    DataStream.WriteAtt(TSheetWriter.hashValue, aSheet.SheetProtection.Password.XlsxHashValue);
                    DataStream.WriteAtt(TSheetWriter.saltValue, aSheet.SheetProtection.Password.XlsxSaltValue);
                    DataStream.WriteAtt(TSheetWriter.spinCount, aSheet.SheetProtection.Password.XlsxSpinCount);
                }
            }
			// The third argument of WriteAtt is the default, and an attribute equal to it is not
			// written. Here sheet, objects and scenarios default to false.
			DataStream.WriteAtt(TSheetProtectionAtts.sheet, options.Contents, false);
			DataStream.WriteAtt(TSheetProtectionAtts.objects, options.Objects, false);
			DataStream.WriteAtt(TSheetProtectionAtts.scenarios, options.Scenarios, false);
			// From here on the file attributes mean "this action is locked", while the options
			// mean "this action is allowed". That is why each value is negated and most defaults
			// are true: an allowed action writes false, and a forbidden one is omitted.
			DataStream.WriteAtt(TSheetProtectionAtts.formatCells, options.CellFormatting == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.formatColumns, options.ColumnFormatting == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.formatRows, options.RowFormatting == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.insertColumns, options.InsertColumns == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.insertRows, options.InsertRows == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.insertHyperlinks, options.InsertHyperlinks == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.deleteColumns, options.DeleteColumns == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.deleteRows, options.DeleteRows == false, true);
			// selectLockedCells has a default of false, the opposite of the attributes around it.
			// A forbidden selection (SelectLockedCells false) gives true, which differs from the
			// default and is written, and an allowed one gives false and is omitted.
			DataStream.WriteAtt(TSheetProtectionAtts.selectLockedCells, options.SelectLockedCells == false, false);
			DataStream.WriteAtt(TSheetProtectionAtts.sort, options.SortCellRange == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.autoFilter, options.EditAutoFilters == false, true);
			DataStream.WriteAtt(TSheetProtectionAtts.pivotTables, options.EditPivotTables == false, true);
			// selectUnlockedCells follows the same reversed default as selectLockedCells: it is
			// written as true only when selecting unlocked cells is forbidden.
			DataStream.WriteAtt(TSheetProtectionAtts.selectUnlockedCells, options.SelectUnlockedCells == false, false);
			DataStream.WriteEndElement(); /*sheetProtection*/
		}

		private void WriteProtectedRanges(TSheet aSheet)
		{
			// An empty list writes no protectedRanges element at all, not even an empty one.
			if (aSheet.SheetProtection.ProtectedRanges.Count == 0)
				return;

			DataStream.WriteStartElement(TSheetWriter.protectedRanges);

			for (int i = 0; i < aSheet.SheetProtection.ProtectedRanges.Count; i++)
				WriteProtectedRange(aSheet.SheetProtection.ProtectedRanges[i]);

			DataStream.WriteEndElement(); /*protectedRanges*/
		}

		private void WriteProtectedRange(TProtectedRange Range)
		{
			DataStream.WriteStartElement(TSheetWriter.protectedRange);

			// Each range becomes one protectedRange element with its sqref, name, password hash
			// and security descriptor attributes.
			DataStream.WriteAttAsSeriesOfRanges(TSheetWriter.sqref, Range.Ranges, true);
			DataStream.WriteAtt(TSheetWriter.name, Range.Name);
			DataStream.WriteAtt(TSheetWriter.passwordAtt, Range.PasswordHash, true);
			DataStream.WriteAtt(TSheetWriter.securityDescriptor, Range.SecurityDescriptorXLSX, true);

			DataStream.WriteEndElement(); /*protectedRange*/
		}

		private void WriteScenarios(TSheet aSheet)
		{
			DataStream.WriteStartElement(TSheetWriter.scenarios);
            DataStream.WriteEndElement(); /*scenarios*/
		}

		private void WriteAutoFilter(TSheet aSheet, int SheetId)
		{
            // The range lookup receives SheetId minus one, not SheetId itself.
            TXlsCellRange aRange = aSheet.GetAutoFilterRange(xls, SheetId- 1);
            // A null, inverted or out-of-bounds range writes nothing. For example, Top = 5 and
            // Bottom = 3 returns here, and so does a Right beyond Max_Columns.
            if (aRange == null || aRange.Top < 0 || aRange.Bottom > FlxConsts.Max_Rows || aRange.Left < 0 || aRange.Right > FlxConsts.Max_Columns || aRange.Top > aRange.Bottom || aRange.Left > aRange.Right) return;

            DataStream.WriteStartElement(TSheetWriter.autoFilter);

            DataStream.WriteAttAsRange(TSheetWriter.ref_, aRange, true);


            // filterColumn and sortState are written as empty elements, followed by any extension
            // data stored with the sheet's autofilter.
            WriteFilterColumn();
            WriteSortState();
            WriteAutoFilter_ExtLst(aSheet.SortAndFilter.AutoFilter);

            DataStream.WriteEndElement(); /*autoFilter*/
		}

        private void WriteFilterColumn()
        {
            DataStream.WriteStartElement(TSheetWriter.filterColumn);
            DataStream.WriteEndElement(); /*filterColumn*/
        }

        private void WriteSortState()
        {
            DataStream.WriteStartElement(TSheetWriter.sortState);
            DataStream.WriteEndElement();/*sortState*/
        }


		private void WriteAutoFilter_ExtLst(TAutoFilter AutoFilter)
		{
			// A null autofilter writes no extension data.
			if (AutoFilter != null) DataStream.WriteFutureStorage(AutoFilter.FutureStorage);
		}

		/// <summary>
		/// This overload writes the same empty sortState element as the parameterless one and does
		/// not read the sheet.
		/// </summary>
		private void WriteSortState(TSheet aSheet)
		{
            DataStream.WriteStartElement(TSheetWriter.sortState);
            DataStream.WriteEndElement();/*sortState*/
		}
        private void WriteDataConsolidate(TSheet aSheet)
        {
            DataStream.WriteStartElement(TSheetWriter.dataConsolidate);
            DataStream.WriteEndElement(); /*dataConsolidate*/
        }

        private void WriteCustomSheetViews(TSheet aSheet)
        {
            DataStream.WriteStartElement(TSheetWriter.customSheetViews);
            DataStream.WriteEndElement(); /*customSheetViews*/
        }
        #endregion

		private void WriteMergeCells(TSheet aSheet)
		{
			// A sheet with no merged cells gets no mergeCells element.
			if (aSheet.MergedCells.IsEmpty()) return;

			DataStream.WriteStartElement(TSheetWriter.mergeCells, aSheet.MergedCells.CellMergedListCount() > 0);

			int count = aSheet.MergedCells.CellMergedListCount();
			for (int i = 0; i < count; i++)
			{
				TXlsCellRange range = aSheet.MergedCells.CellMergedList(i);
				// Null entries are skipped, so there can be fewer mergeCell children than
				// CellMergedListCount reports.
				if (range == null) continue;

				DataStream.WriteStartElement(TSheetWriter.mergeCell);

				DataStream.WriteAttAsRange(TSheetWriter.ref_, range, true);
				DataStream.WriteEndElement(); /*mergeCell*/
			}
			DataStream.WriteEndElement(); /*mergeCells*/
		}
        private void WritePhoneticPr(TSheet aSheet)
        {
            DataStream.WriteStartElement(TSheetWriter.phoneticPr);
            DataStream.WriteEndElement(); /*phoneticPr*/
        }

        private void WriteConditionalFormatting(TSheet aSheet, TConditionalFormatDXFList CondFmts, bool Is2010)
		{
			// Is2010 decides which formats qualify through NeedsToBeSaved, so a format may be
			// written in one mode and skipped in the other.
			for (int i = 0; i < CondFmts.Count; i++)
			{
                if (CondFmts.NeedsToBeSaved(i, Is2010)) 
                    WriteOneConditionalFormatting(aSheet, CondFmts[i], Is2010);
            }
		}

        private void WriteOneConditionalFormatting(TSheet aSheet, TConditionalFormatDXF CondFmt, bool Is2010)
        {
            bool pivot = CondFmt.IsPivot;
            // The ranges are computed once and used both for sqref and as the anchor that rule
            // formulas are written against.
            TXlsCellRange[] FRanges = CondFmt.Ranges.GetXlsCellRanges(true);

            DataStream.WriteStartElement(TSheetWriter.condFmt);

            // In extension mode the condFmt element declares the extMain namespace before any of
            // its attributes.
            if (Is2010)
            {
                DataStream.WriteAtt(TSheetWriter.xmln, TSheetWriter.extMain, null, TSheetWriter.x_xmlns);

            }
            DataStream.WriteAtt(TSheetWriter.pivot, pivot, false);
            // In main mode sqref is an attribute; in extension mode it is written as a child
            // element after the rules.
            if (!Is2010)
            {
                DataStream.WriteAttAsSeriesOfRanges(TSheetWriter.sqref, FRanges, false);
            }
            if (CondFmt.Rules != null)
            {
                for (int j = 0; j < CondFmt.Rules.Length; j++)
                {
                    WriteCfRule(aSheet, FRanges, CondFmt.Rules[j], Is2010);
                }
            }

            if (Is2010)
            {
                // The extension sqref element holds the same space-separated range text that main
                // mode writes as an attribute.
                DataStream.WriteElement(TSheetWriter.sqref, TOpenXmlWriter.GetSeriesOfRanges(FRanges, false), false,
                  TSheetWriter.extMain, TSheetWriter.x_xmlns);
            }

            DataStream.WriteEndElement();
        }

        private void WriteCfRule(TSheet aSheet, TXlsCellRange[] Ranges, TConditionalFormatRuleDXF cf, bool Is2010)
        {
            // Rules are filtered separately from their format, so a written format may contain
            // only some of its rules.
            if (!cf.NeedsToBeSaved(Is2010))
            {
                return;
            }

            DataStream.WriteStartElement(TSheetWriter.cfRule);
            DataStream.WriteAtt(TSheetWriter.type, GetCFType(cf.Kind));

            // Main mode refers to the DXF by index here; extension mode writes the DXF inline at
            // the end of the rule.
            if (!Is2010)
            {
                if (cf.DxfId >= 0)
                    DataStream.WriteAtt(TSheetWriter.dxfId, cf.DxfId);
            }

            // Extension mode writes priority only for a rule that is also saved in main mode.
            if (!Is2010 || cf.NeedsToBeSaved(false))
            {
                DataStream.WriteAtt(TSheetWriter.priority, cf.Priority);
            }
            // stopIfTrue is written only for range formats, and a false value is omitted because
            // false is the default.
            if (cf.IsRangeFormat()) DataStream.WriteAtt(TSheetWriter.stopIfTrue, cf.StopIfTrue, false);
            

            // Extended rules other than expressions and data bars get a fresh GUID id on each save,
            // so ids are not stable between saves.
            if (Is2010 && cf.Kind != TConditionalFormatKind.Expression && cf.Kind != TConditionalFormatKind.DataBar)
                DataStream.WriteAtt(TSheetWriter.id, GetRuleID());

            // UniqueValues and DuplicateValues have a type in GetCFType but no case here, so those
            // rules get only the attributes written above.
            switch (cf.Kind)
            {
                case TConditionalFormatKind.Expression:
                    WriteCfExpression(aSheet, cf, Ranges, Is2010);
                    break;

                case TConditionalFormatKind.CellIs:
                    WriteCfCellIs(aSheet, cf, Ranges, Is2010);
                    break;

                case TConditionalFormatKind.ColorScale:
                    WriteCfColorScale(aSheet, cf, Ranges, Is2010);
                    break;

                case TConditionalFormatKind.DataBar:
                    WriteCfRuleDataBar(aSheet, cf, Ranges, Is2010);
                    break;

                case TConditionalFormatKind.IconSet:
                    WriteCfRuleIconSet(aSheet, cf, Ranges, Is2010);
                    break;

                case TConditionalFormatKind.TopN:
                    WriteCfTopN(cf);
                    break;

                case TConditionalFormatKind.ContainsText:
                    WriteCfContainsText(Is2010, cf, aSheet.Cells, Ranges);
                    break;

                case TConditionalFormatKind.NotContainsText:
                    WriteCfNotContainsText(Is2010, cf, aSheet.Cells, Ranges);
                    break;

                case TConditionalFormatKind.BeginsWith:
                    WriteCfBeginsWithText(Is2010, cf, aSheet.Cells, Ranges);
                    break;

                case TConditionalFormatKind.EndsWith:
                    WriteCfEndsWithText(Is2010, cf, aSheet.Cells, Ranges);
                    break;

                case TConditionalFormatKind.ContainsBlanks:
                    WriteCFBlanks(cf, Ranges, true);
                    break;

                case TConditionalFormatKind.NotContainsBlanks:
                    WriteCFBlanks(cf, Ranges, false);
                    break;

                case TConditionalFormatKind.ContainsErrors:
                    WriteCFErrors(cf, Ranges, true);
                    break;

                case TConditionalFormatKind.NotContainsErrors:
                    WriteCFErrors(cf, Ranges, false);
                    break;

                case TConditionalFormatKind.TimePeriod:
                    WriteCFTimePeriod(cf, Ranges);
                    break;

                case TConditionalFormatKind.AboveAverage:
                    WriteCFAboveAverage(cf);
                    break;
            }
            // The inline DXF is taken from the workbook's DXF list at index DxfId; a negative
            // DxfId writes no formatting.
            if (Is2010 && cf.DxfId >= 0) WriteDXF(aSheet.FWorkbookGlobals.DXF[cf.DxfId]);

            DataStream.WriteEndElement(); /*cfRule*/
        }


        private void WriteCfExpression(TSheet aSheet, TConditionalFormatRuleDXF cf, TXlsCellRange[] Ranges, bool Is2010)
		{
            // An expression rule writes only its first formula.
            WriteCFFormula1(aSheet, cf, Ranges, Is2010); //formula
		}

        private void WriteCfCellIs(TSheet aSheet, TConditionalFormatRuleDXF cf, TXlsCellRange[] Ranges, bool Is2010)
		{
			// An unmapped condition type writes an empty operator value.
			DataStream.WriteAtt(TSheetWriter.operator_, GetCFConditionTypeForCellIs(cf.ConditionType));
            WriteCFFormula1(aSheet, cf, Ranges, Is2010); //formula
            WriteCFFormula2(aSheet, cf, Ranges, Is2010);
        }

		/// <summary>
		/// Maps each cell comparison to its operator name; any other value maps to an empty string.
		/// </summary>
		private string GetCFConditionTypeForCellIs(TConditionType CFOperator)
		{
			switch (CFOperator)
			{
				case TConditionType.NotBetween: return TSheetWriter.notBetween;
				case TConditionType.LessThan: return TSheetWriter.lessThan;
				case TConditionType.LessThanOrEqual: return TSheetWriter.lessThanOrEqual;
				case TConditionType.GreaterThanOrEqual: return TSheetWriter.greaterThanOrEqual;
				case TConditionType.NotEqual: return TSheetWriter.notEqual;
				case TConditionType.GreaterThan: return TSheetWriter.greaterThan;
				case TConditionType.Equal: return TSheetWriter.equal;
				case TConditionType.Between: return TSheetWriter.between;
				default: return "";
			}
		}

        private void WriteCfColorScale(TSheet aSheet, TConditionalFormatRuleDXF cf, TXlsCellRange[] Ranges, bool Is2010)

		{
			TConditionalFormatDefColorScaleDXF cFormat = cf.ColorScaleFormat;
			// Without a color scale definition the rule keeps only the attributes already written.
			if (cFormat == null) return;
            
			WriteCFFormula1(aSheet, cf, Ranges, Is2010); 
            DataStream.WriteStartElement(TSheetWriter.colorScale);
            // The cfvo thresholds are written before the colors, inside one colorScale element.
            WriteCfvo(cFormat.ValuesAndColors.Values, Is2010, aSheet.Cells);

			WriteColorScaleColors(cFormat.ValuesAndColors.Colors);
			DataStream.WriteEndElement(); /*colorScale*/
		}

		/// <summary>
		/// Writes one color element for each entry, in list order.
		/// </summary>
		private void WriteColorScaleColors(TConditionalFormatColorList Colors)
		{
			for (int i = 0; i < Colors.Count; i++)
			{
				DataStream.WriteStartElement(TSheetWriter.color);
				TXlsxColorReaderWriter.WriteColor(xls, DataStream, Colors[i], ConvertIndexedColorsToRGB);
                DataStream.WriteEndElement(); /*color*/
			}
		}

        private void WriteCfRuleDataBar(TSheet aSheet, TConditionalFormatRuleDXF cf, TXlsCellRange[] Ranges, bool Is2010)
		{
            // A data bar that exists only in extension mode gets a fresh brace-formatted GUID. A
            // rule also saved in main mode keeps its ID, because the main entry refers to the
            // extension entry by that ID.
            if (Is2010 && !cf.NeedsToBeSaved(false))
            {
                cf.ID = Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture);
            }
            TConditionalFormatDefDataBarDXF dbr = cf.DataBarFormat;

            if (Is2010)
            {
                // Data bars write their own id here because WriteCfRule leaves them out of the
                // fresh-GUID id.
                DataStream.WriteAtt(TSheetWriter.id, cf.ID);
                WriteActivePresent(cf);
            }
            WriteCFFormula1(aSheet, cf, Ranges, Is2010);
            // The first argument is true when the rule has no main-mode entry, and it is passed on
            // to the extension color writer.
            WriteDataBar(!cf.NeedsToBeSaved(false), dbr, Is2010, aSheet.Cells);

            // A main-mode data bar that also has an extension entry gets an extLst whose ext
            // element, with the data bar id uri, holds cf.ID so the two entries can be matched.
            if (!Is2010 && cf.NeedsToBeSaved(true))
            {
                DataStream.WriteStartElement(TSheetWriter.extLst);
                DataStream.WriteStartElement(TSheetWriter.ext, false);
                DataStream.WriteAtt(TSheetWriter.xmln, TSheetWriter.extExcel, null, TSheetWriter.x_xmlns);
                DataStream.WriteAtt(TSheetWriter.uri, TSheetWriter.tagDataBarId);

                DataStream.WriteElement(TSheetWriter.id, cf.ID, false, TSheetWriter.extExcel, TSheetWriter.x_xmlns);
                
                DataStream.WriteEndElement();
                DataStream.WriteEndElement();
            }

        }

        private void WriteDataBar(bool Only2010, TConditionalFormatDefDataBarDXF dbr, bool Is2010, ICellList CellList)
		{
			DataStream.WriteStartElement(TSheetWriter.dataBar);
			// The lengths are written only when MaxLength is non-zero and, in extension mode,
			// MinLength is also non-zero. Defaults of 10 and 90 are omitted, so in main mode
			// MinLength 0 and MaxLength 100 writes both attributes.
			if ((dbr.MinLength != 0 || !Is2010) && dbr.MaxLength != 0)
			{
                DataStream.WriteAtt(TSheetWriter.minLength, dbr.MinLength, 10);
				DataStream.WriteAtt(TSheetWriter.maxLength, dbr.MaxLength, 90);
			}
			DataStream.WriteAtt(TSheetWriter.showValue, dbr.ShowValues, true);

			if (Is2010)
			{
                DataStream.WriteAtt(TSheetWriter.hasBorder, dbr.HasBorders, false);

                DataStream.WriteAtt(TSheetWriter.gradient, dbr.IsGradient, true);

				// Direction is omitted for Context and axisPosition for Automatic, so only the
				// other values are written.
				if (dbr.Direction != TDataBarDirection.Context) DataStream.WriteAtt(TSheetWriter.direction, GetDataBarDirection(dbr.Direction));
                
				DataStream.WriteAtt(TSheetWriter.negBarColorSameAsPos, dbr.IsNegativeBarColorSameAsPositive, false);
                DataStream.WriteAtt(TSheetWriter.negBarBorderColorSameAsPos, dbr.IsNegativeBarBorderColorSameAsPositive, false);
                if (dbr.AxisPosition != TDataBarAxisPosition.Automatic) DataStream.WriteAtt(TSheetWriter.axisPosition, GetDataBarAxisPosition(dbr.AxisPosition));
			}

            WriteCfvo(dbr.Values, Is2010, CellList);

            // Extension mode writes the extended color set; main mode writes only the fill color.
            if (Is2010) WriteDataBarColors2010(Only2010, dbr);
            else WriteDataBarColors(dbr);

			DataStream.WriteEndElement(); /*dataBar*/
		}

		/// <summary>
		/// True for the threshold types that carry a value (number, percent, percentile, formula)
		/// and false for min, max, automin and automax.
		/// </summary>
		private bool HasVal(TCfvoType voType)
		{
			switch (voType)
			{
				case TCfvoType.Num: return true;
				case TCfvoType.Percent: return true;
				case TCfvoType.Percentile: return true;
				case TCfvoType.Formula: return true;
			}
			return false;
		}

		/// <summary>
		/// AutoMin and AutoMax have their own names only in extension mode; main mode writes them
		/// as min and max. Any other value raises an internal error.
		/// </summary>
		private string GetCfvo(TCfvoType v, bool Is2010)
		{
			switch (v)
			{
				case TCfvoType.Num: return TSheetWriter.num;
				case TCfvoType.Percent: return TSheetWriter.percent;
				case TCfvoType.Max: return TSheetWriter.max;
				case TCfvoType.Min: return TSheetWriter.min;
				case TCfvoType.Formula: return TSheetWriter.formula;
				case TCfvoType.Percentile: return TSheetWriter.percentile;
				case TCfvoType.AutoMin: 
					if (Is2010) return TSheetWriter.autoMin;
					return TSheetWriter.min;
				case TCfvoType.AutoMax:
					if (Is2010) return TSheetWriter.autoMax;
					return TSheetWriter.max;
			}
			XlsMessages.ThrowException(XlsErr.ErrInternal);
			return "";
		}

		/// <summary>
		/// Main mode writes a single color element containing only the bar's fill color.
		/// </summary>
		private void WriteDataBarColors(TConditionalFormatDefDataBarDXF dbr)
		{
			DataStream.WriteStartElement(TSheetWriter.color);
			TXlsxColorReaderWriter.WriteColor(xls, DataStream, dbr.Colors.FillColor, ConvertIndexedColorsToRGB);
            DataStream.WriteEndElement(); /*color*/
		}

		private string GetDataBarDirection(TDataBarDirection Direction)
		{
			switch (Direction)
			{
				case TDataBarDirection.Context: return TSheetWriter.context;
				case TDataBarDirection.LeftToRight: return TSheetWriter.leftToRight;
				case TDataBarDirection.RightToLeft: return TSheetWriter.rightToLeft;
				// Unrecognized directions fall back to context.
				default: return TSheetWriter.context;
			}
		}

		private string GetDataBarAxisPosition(TDataBarAxisPosition AxisPosition)
		{
			switch (AxisPosition)
			{
				case TDataBarAxisPosition.Automatic: return TSheetWriter.automatic;
				case TDataBarAxisPosition.Middle: return TSheetWriter.middle;
				case TDataBarAxisPosition.None: return TSheetWriter.none;
                // Unrecognized axis positions fall back to automatic.
                default: return TSheetWriter.automatic;
			}
		}


		/// <summary>
		/// Maps every rule kind to its XML type name; a kind not listed raises an internal error.
		/// </summary>
		private string GetCFType(TConditionalFormatKind Kind)
		{
			switch (Kind)
			{
				case TConditionalFormatKind.Expression: return TSheetWriter.expression;
				case TConditionalFormatKind.CellIs: return TSheetWriter.cellIs;
				case TConditionalFormatKind.ColorScale: return TSheetWriter.colorScale;
				case TConditionalFormatKind.DataBar: return TSheetWriter.dataBar;
				case TConditionalFormatKind.IconSet: return TSheetWriter.iconSet;
				case TConditionalFormatKind.TopN: return TSheetWriter.top10;
				case TConditionalFormatKind.UniqueValues: return TSheetWriter.uniqueValues;
				case TConditionalFormatKind.DuplicateValues: return TSheetWriter.duplicateValues;
				case TConditionalFormatKind.ContainsText: return TSheetWriter.containsText;
				case TConditionalFormatKind.NotContainsText: return TSheetWriter.notContainsText;
				case TConditionalFormatKind.BeginsWith: return TSheetWriter.beginsWith;
				case TConditionalFormatKind.EndsWith: return TSheetWriter.endsWith;
				case TConditionalFormatKind.ContainsBlanks: return TSheetWriter.containsBlanks;
				case TConditionalFormatKind.NotContainsBlanks: return TSheetWriter.notContainsBlanks;
				case TConditionalFormatKind.ContainsErrors: return TSheetWriter.containsErrors;
				case TConditionalFormatKind.NotContainsErrors: return TSheetWriter.notContainsErrors;
				case TConditionalFormatKind.TimePeriod: return TSheetWriter.timePeriod;
				case TConditionalFormatKind.AboveAverage: return TSheetWriter.aboveAverage;
			}
			XlsMessages.ThrowException(XlsErr.ErrInternal);
			return "";
		}

        private void WriteCfRuleIconSet(TSheet aSheet, TConditionalFormatRuleDXF cf, TXlsCellRange[] Ranges, bool Is2010)
		{
            TConditionalFormatDefIconSetDXF def = cf.IconSetFormat;
            // In extension mode an icon set rule may carry formulaPresent, through
            // WriteActivePresent.
            if (Is2010)
            {
                WriteActivePresent(cf);
            }

            WriteCFFormula1(aSheet, cf, Ranges, Is2010);
            // The rule's priority is passed on to the icon set writer together with the
            // definition.
            WriteIconSet(cf.Priority, def, Is2010, aSheet.Cells);
        }

        private string GetRuleID()
        {
            // The "B" format gives the 32 hex digits with hyphens, enclosed in braces, formatted
            // with the invariant culture.
            return Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture);
        }

		private void WriteIconSetCustomValues(TConditionalFormatCustomIconDef[] CustomIcons)
		{
			// A null array writes nothing; otherwise each custom icon becomes one cfIcon element
			// naming its icon set and icon number.
			if (CustomIcons == null) return;

			for (int i = 0; i < CustomIcons.Length; i++)
			{
				DataStream.WriteStartElement(TSheetWriter.cfIcon);

				DataStream.WriteAtt(TSheetWriter.iconSet, GetIconSet(CustomIcons[i].IconSet));
				DataStream.WriteAtt(TSheetWriter.iconId, CustomIcons[i].IconNumber);

				DataStream.WriteEndElement(); /*cfIcon*/
			}
		}

       

		private string GetIconSet(TCondFmtIconSet iconSet)
		{
			switch (iconSet)
			{
                case TCondFmtIconSet.None: return TSheetWriter.iconNone;
				case TCondFmtIconSet.Set3Arrows: return TSheetWriter.set3Arrows;
				case TCondFmtIconSet.Set3ArrowsGray: return TSheetWriter.set3ArrowsGray;
				case TCondFmtIconSet.Set3Flags: return TSheetWriter.set3Flags;
				case TCondFmtIconSet.Set3TrafficLights1: return TSheetWriter.set3TrafficLights1;
				case TCondFmtIconSet.Set3TrafficLights2: return TSheetWriter.set3TrafficLights2;
				case TCondFmtIconSet.Set3Signs: return TSheetWriter.set3Signs;
				case TCondFmtIconSet.Set3Symbols: return TSheetWriter.set3Symbols;
				case TCondFmtIconSet.Set3Symbols2: return TSheetWriter.set3Symbols2;
				case TCondFmtIconSet.Set4Arrows: return TSheetWriter.set4Arrows;
				case TCondFmtIconSet.Set4ArrowsGray: return TSheetWriter.set4ArrowsGray;
				case TCondFmtIconSet.Set4RedToBlack: return TSheetWriter.set4RedToBlack;
				case TCondFmtIconSet.Set4Rating: return TSheetWriter.set4Rating;
				case TCondFmtIconSet.Set4TrafficLights: return TSheetWriter.set4TrafficLights;
				case TCondFmtIconSet.Set5Arrows: return TSheetWriter.set5Arrows;
				case TCondFmtIconSet.Set5ArrowsGray: return TSheetWriter.set5ArrowsGray;
				case TCondFmtIconSet.Set5Rating: return TSheetWriter.set5Rating;
                case TCondFmtIconSet.Set5Quarters: return TSheetWriter.set5Quarters;
                case TCondFmtIconSet.Set3Triangles: return TSheetWriter.set3Triangles;
                case TCondFmtIconSet.Set3Stars: return TSheetWriter.set3Stars;
                case TCondFmtIconSet.Set5Boxes: return TSheetWriter.set5Boxes;
				// Unrecognized icon sets are written as set3TrafficLights1.
				default: return TSheetWriter.set3TrafficLights1;
			}
		}

        private void WriteActivePresent(TConditionalFormatRuleDXF cf)
        {
            // formulaPresent is written only when the rule has no first formula, and since its
            // default is false an inactive rule omits it.
            if (cf.IsEmptyFormula1())
            {
                DataStream.WriteAtt(TSheetWriter.formulaPresent, cf.Active, false);
            }
        }

        private void WriteCFFormula1(TSheet aSheet, TConditionalFormatRuleDXF cf, TXlsCellRange[] ranges, bool is2010)
        {
            // The formula is written relative to the top cell of the rule's ranges, so every
            // caller that uses the ranges shares the same anchor.
            TCellAddress firstCell = CalcTopCell(ranges, true);
            WriteCFFormula1(aSheet, cf, firstCell.Row, firstCell.Col, is2010);
        }

		private void WriteCFFormula1(TSheet aSheet, TConditionalFormatRuleDXF cf, int FirstRow, int FirstCol, bool Is2010)
		{
			// An empty first formula writes no formula element. Otherwise extension mode puts the
			// element in the extMain namespace and main mode writes it with no namespace.
			if (!cf.IsEmptyFormula1())
            {
                if (Is2010)
				    DataStream.WriteElement(TSheetWriter.formula, cf.Formula1Text(aSheet.Cells, FirstRow, FirstCol, true), false, 
                        TSheetWriter.extMain, TSheetWriter.x_xmlns);
                else
				    DataStream.WriteElement(TSheetWriter.formula, cf.Formula1Text(aSheet.Cells, FirstRow, FirstCol, true), false, 
                        null, null);
            }
		}
	}
}
