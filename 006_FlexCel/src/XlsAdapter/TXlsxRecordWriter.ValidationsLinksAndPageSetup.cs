/*
 * Writes parts of a worksheet's XML through DataStream: conditional-format rule formulas and
 * attributes, data validations, hyperlinks, print options, page margins and page setup. The
 * conditional-format helpers find the 1-based top-left cell of a rule's ranges with CalcTopCell
 * and build formula text relative to that cell. The Is2010 flag chooses between plain formula
 * elements and x14-namespaced f elements, and between attribute and element forms of a range. Data
 * validations are filtered by version, counted, then written one by one. The page setup writers
 * return without output when given a null TPageSetup.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;


using FlexCel.Core;
using FlexCel.XlsAdapter.Utils;



using System.Security.Cryptography;
#endregion
namespace FlexCel.XlsAdapter
{
    internal partial class TXlsxRecordWriter
    {
        #region Private Methods


        #region Conditional Formatting

        /// <summary>
        /// Finds the 1-based top-left cell across all the rule's ranges and passes it to the
        /// overload below, so the second formula is written relative to that cell.
        /// </summary>
        private void WriteCFFormula2(TSheet aSheet, TConditionalFormatRuleDXF cf, TXlsCellRange[] ranges, bool is2010)
        {
            TCellAddress address = CalcTopCell(ranges, true);
            WriteCFFormula2(aSheet, cf, address.Row, address.Col, is2010);
        }

        private void WriteCFFormula2(TSheet aSheet, TConditionalFormatRuleDXF cf, int FirstRow, int FirstCol, bool Is2010)
        {
            // Writes nothing when the rule has no second formula.
            if (!cf.IsEmptyFormula2())
            {
                // The last argument to Formula2Text matches Is2010, and the text goes into an x14
                // f element rather than a plain formula element.
                if (Is2010)
                    DataStream.WriteElement(XlConsts.fTag, cf.Formula2Text(aSheet.Cells, FirstRow, FirstCol, true), true, XlConsts.x14NSPrefix, OpenXmlNamespaces.X14NSURI);
                else
                    DataStream.WriteElement(XlConsts.formulaTag, cf.Formula2Text(aSheet.Cells, FirstRow, FirstCol, false));
            }
        }

        /// <summary>
        /// Writes the percent, bottom and rank attributes of a top/bottom-N rule straight from the
        /// rule's properties.
        /// </summary>
        private void WriteCfTopN(TConditionalFormatRuleDXF cf)
        {
            DataStream.WriteAtt(XlConsts.percentAtt, cf.IsPercent);
            DataStream.WriteAtt(XlConsts.bottomAtt, cf.IsBottom);
            DataStream.WriteAtt(XlConsts.rankAtt, cf.Rank);
        }



        /// <summary>
        /// Shared writer for the text rules (contains, not contains, begins with, ends with);
        /// CompatFormulaText is a format string where {0} takes the rule's text formula and {1}
        /// takes a cell reference.
        /// </summary>
        private void WriteCfText(bool Is2010, TConditionalFormatRuleDXF cf, ICellList CellList, string Operator, string CompatFormulaText,  TXlsCellRange[] ranges)
        {
            TCellAddress topCell = CalcTopCell(ranges, true);
            // Offsets the top cell by the size of the first range only. For example, with top cell
            // B2 (row 2, col 2) and ranges[0] = B2:D5, the row is 2+5-2=5 and the column is
            // 2+4-2=4, giving D5.
            TCellAddress BottomRightCell = new TCellAddress(topCell.Row + ranges[0].LastRow - ranges[0].FirstRow, topCell.Col + ranges[0].LastColumn - ranges[0].FirstColumn);
            // Formula1 is built relative to the top cell, with the last argument true.
            string Formula1 = cf.Formula1Text(CellList, topCell.Row, topCell.Col, true);
            // An empty first formula becomes an empty text literal (two quote characters), so the
            // format string still receives an argument.
            if (string.IsNullOrEmpty(Formula1)) Formula1 = "\"\"";
            DataStream.WriteAtt(XlConsts.operatorAtt, Operator);
            if (Is2010)
            {
                // The text attribute takes the literal only when the formula is a single token
                // whose id is 0x17. That token is read as a TStrDataToken, and its data is
                // written. In every other case an empty text attribute is written.
                if (cf.Formula1 == null || cf.Formula1.Count != 1 || cf.Formula1.GetToken(0).GetId != 0x17)
                    DataStream.WriteAtt(XlConsts.textAtt, "", true);
                else
                {
                    string txt = ((TStrDataToken)cf.Formula1.GetToken(0)).GetData();
                    DataStream.WriteAtt(XlConsts.textAtt, txt);
                }
            }
            string tagName = Is2010? XlConsts.fTag : XlConsts.formulaTag;
            string ns = Is2010? XlConsts.x14NSPrefix : null;
            string nsUri = Is2010? OpenXmlNamespaces.X14NSURI : null;
            // First element: the format string filled in. For the contains rule with Formula1
            // "abc" in quotes and the D5 example above, this gives NOT(ISERROR(SEARCH("abc",D5))).
            DataStream.WriteElement(tagName, string.Format(CompatFormulaText, Formula1, BottomRightCell.CellRef), false, ns, nsUri);
            if (Is2010)
            {
                // In the 2010 form, a second f element carries Formula1 alone.
                DataStream.WriteElement(tagName, Formula1, false, ns, nsUri); //Excel stores this one last
            }
        }

        /// <summary>
        /// The four wrappers below differ only in the operator name and the format string they pass
        /// to WriteCfText.
        /// </summary>
        private void WriteCfContainsText(bool Is2010, TConditionalFormatRuleDXF cf, ICellList CellList, TXlsCellRange[] ranges)
        {
            WriteCfText(Is2010, cf, CellList, XlConsts.containsText, "NOT(ISERROR(SEARCH({0},{1})))", ranges);
        }

        private void WriteCfNotContainsText(bool Is2010, TConditionalFormatRuleDXF cf, ICellList CellList, TXlsCellRange[] ranges)
        {
            WriteCfText(Is2010, cf, CellList, XlConsts.notContains, "ISERROR(SEARCH({0},{1}))", ranges);
        }

        private void WriteCfBeginsWithText(bool Is2010, TConditionalFormatRuleDXF cf, ICellList CellList, TXlsCellRange[] ranges)
        {
            WriteCfText(Is2010, cf, CellList, XlConsts.beginsWith, "LEFT({1},LEN({0}))={0}", ranges);
        }

        private void WriteCfEndsWithText(bool Is2010, TConditionalFormatRuleDXF cf, ICellList CellList, TXlsCellRange[] ranges)
        {
            WriteCfText(Is2010, cf, CellList, XlConsts.endsWith, "RIGHT({1},LEN({0}))={0}", ranges);
        }

        /// <summary>
        /// Writes a single formula element built on the top cell of the ranges. The contains flag
        /// decides whether "NOT" is inserted into it.
        /// </summary>
        private void WriteCFBlanks(TConditionalFormatRuleDXF cf, TXlsCellRange[] ranges, bool contains)
        {
            string Where = contains ? "NOT" : "";
            DataStream.WriteElement(XlConsts.formulaTag, "LEN(TRIM(" + CalcTopCell(ranges, true).CellRef + "))" + Where + "=0", false);
        }

        private void WriteCFErrors(TConditionalFormatRuleDXF cf, TXlsCellRange[] ranges, bool contains)
        {
            // When contains is true, the formula is ISERROR(topcell). Otherwise it is wrapped as
            // NOT(ISERROR(topcell)), so the opening and closing parts must stay paired.
            string Not = contains ? "" : "NOT(";
            string CloseParen = contains ? "" : ")";
            DataStream.WriteElement(XlConsts.formulaTag, Not + "ISERROR(" + CalcTopCell(ranges, true).CellRef + ")" + CloseParen, false);
        }
        /// <summary>
        /// Maps the rule's time period to its attribute name and a date formula on the rule's top
        /// cell. The attribute is written before the formula element.
        /// </summary>
        private void WriteCFTimePeriod(TConditionalFormatRuleDXF cf, TXlsCellRange[] ranges)
        {
            string TimePeriod = "";
            string Formula = "";
            string TopCell = CalcTopCell(ranges, true).CellRef;
            switch (cf.TimePeriod)
            {
                case TTimePeriod.Today:
                    TimePeriod = XlConsts.timePeriodToday;
                    // FLOOR(x,1) drops the time-of-day fraction, so a cell holding today at any
                    // hour equals TODAY().
                    Formula = "FLOOR(" + TopCell + ",1)=TODAY()";
                    break;
                case TTimePeriod.Yesterday:
                    TimePeriod = XlConsts.timePeriodYesterday;
                    Formula = "FLOOR(" + TopCell + ",1)=TODAY()-1";
                    break;
                case TTimePeriod.Tomorrow:
                    TimePeriod = XlConsts.timePeriodTomorrow;
                    Formula = "FLOOR(" + TopCell + ",1)=TODAY()+1";
                    break;
                case TTimePeriod.Last7Days:
                    TimePeriod = XlConsts.timePeriodLast7Days;
                    // Last 7 days covers today and the six days before it. The day must be at or
                    // before today, and day+6 must be at or after today.
                    Formula = "FLOOR(" + TopCell + ",1)<=TODAY() AND FLOOR(" + TopCell + ",1)+6>=TODAY()";
                    break;
                case TTimePeriod.ThisMonth:
                    TimePeriod = XlConsts.timePeriodThisMonth;
                    // The month rules compare MONTH and YEAR of the cell with MONTH and YEAR of
                    // TODAY(), with -1 or +1 applied only to the month number.
                    Formula = "MONTH(" + TopCell + ")=MONTH(TODAY()) AND YEAR(" + TopCell + ")=YEAR(TODAY())";
                    break;
                case TTimePeriod.LastMonth:
                    TimePeriod = XlConsts.timePeriodLastMonth;
                    Formula = "MONTH(" + TopCell + ")=MONTH(TODAY())-1 AND YEAR(" + TopCell + ")=YEAR(TODAY())";
                    break;
                case TTimePeriod.NextMonth:
                    TimePeriod = XlConsts.timePeriodNextMonth;
                    Formula = "MONTH(" + TopCell + ")=MONTH(TODAY())+1 AND YEAR(" + TopCell + ")=YEAR(TODAY())";
                    break;
                case TTimePeriod.ThisWeek:
                    TimePeriod = XlConsts.timePeriodThisWeek;
                    Formula = "FLOOR(" + TopCell + "<=TODAY()-ROUND((WEEKDAY(TODAY(),2)-1)/24,0) AND FLOOR(" + TopCell + ",1)-ROUND((WEEKDAY(" + TopCell + ",2)-1)/24,0)<TODAY()+7-ROUND((WEEKDAY(TODAY(),2)-1)/24,0)";
                    break;
                case TTimePeriod.LastWeek:
                    TimePeriod = XlConsts.timePeriodLastWeek;
                    Formula = "FLOOR(" + TopCell + ",1)-ROUND((WEEKDAY(" + TopCell + ",2)-1)/24,0)>=TODAY()-ROUND((WEEKDAY(TODAY(),2)-1)/24,0)-7 AND FLOOR(" + TopCell + ",1)-ROUND((WEEKDAY(" + TopCell + ",2)-1)/24,0)<TODAY()-ROUND((WEEKDAY(TODAY(),2)-1)/24,0)";
                    break;
                case TTimePeriod.NextWeek:
                    TimePeriod = XlConsts.timePeriodNextWeek;
                    Formula = "FLOOR(" + TopCell + ",1)-ROUND((WEEKDAY(" + TopCell + ",2)-1)/24,0)>TODAY()-ROUND((WEEKDAY(TODAY(),2)-1)/24,0)+7 AND FLOOR(" + TopCell + ",1)-ROUND((WEEKDAY(" + TopCell + ",2)-1)/24,0)<=TODAY()-ROUND((WEEKDAY(TODAY(),2)-1)/24,0)+14";
                    break;
                default:
                    // Any other period value raises the unknown-time-period error through
                    // XlsMessages. No attribute or formula is written after that.
                    XlsMessages.ThrowException(XlsErr.ExcUnknownTimePeriod);
                    break;
            };

            DataStream.WriteAtt(XlConsts.timePeriodAtt, TimePeriod);
            DataStream.WriteElement(XlConsts.formulaTag, Formula, false);
        }
        /// <summary>
        /// Thin wrapper over TXlsCellRange.CalcTopCell. Every caller in this file asks for a
        /// 1-based result.
        /// </summary>
        private TCellAddress CalcTopCell(TXlsCellRange[] ranges, bool ResultBase1)
        {
            return TXlsCellRange.CalcTopCell(ranges, ResultBase1);
        }

        private void WriteCFAboveAverage(TConditionalFormatRuleDXF cf)
        {
            // The aboveAverage attribute is the negation of IsBelowAverage. It and equalAverage
            // are passed with a third argument of true.
            DataStream.WriteAtt(XlConsts.aboveAverageAtt, !cf.IsBelowAverage, true);
            DataStream.WriteAtt(XlConsts.equalAverageAtt, cf.IncludeAverage, true);
            // StdDev is passed with -1 as the third argument.
            DataStream.WriteAtt(XlConsts.stdDevAtt, cf.StdDev, -1);
        }
        #endregion

        #region Data Validation
        /// <summary>
        /// CountVersion(Is2010) gives the number of validations belonging to the requested version.
        /// When it is zero, no dataValidations element is written at all.
        /// </summary>
        private void WriteDataValidations(TSheet aSheet, bool Is2010)
        { 
            int c = aSheet.DataValidation.CountVersion(Is2010);
            if (c == 0) return;

            DataStream.WriteStartElement(XlConsts.dataValidations);
            // The window position and DisablePrompts values come from the sheet's validation list,
            // not from any single entry.
            DataStream.WriteAtt(XlConsts.xWindowAtt, aSheet.DataValidation.xWindow, 0);
            DataStream.WriteAtt(XlConsts.yWindowAtt, aSheet.DataValidation.yWindow, 0);
            DataStream.WriteAtt(XlConsts.disablePromptsAtt, aSheet.DataValidation.DisablePrompts);
            // The count attribute holds c, which is computed before the loop. The loop writes only
            // the entries that pass DvIsFromSpecifiedVersion.
            DataStream.WriteAtt(XlConsts.countAtt, c);
            if (Is2010)
            {
                // The 2010 form declares the x14 namespace prefix on the container, so the child f
                // and sqref elements can use it.
                DataStream.WriteAtt(XlConsts.xmlnsAtt, XlConsts.x14NSPrefix, null, OpenXmlNamespaces.X14NSURI);
            }

            for (int i = 0; i < aSheet.DataValidation.Count; i++)
            {
                // Skips entries belonging to the other version, so 2010 and older validations go
                // into separate blocks.
                if (!aSheet.DataValidation.DvIsFromSpecifiedVersion(i, Is2010)) continue;

                // Each entry is fetched with its formulas resolved against the sheet cells, and
                // its ranges are fetched 1-based.
                WriteDataValidation(
                    aSheet.DataValidation.GetDataValidation(i, aSheet.Cells, true, WState),
                    aSheet.DataValidation.GetDataValidationRange(i, true), 
                    Is2010);
            }

            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Writes one dataValidation element. All attributes must be written before any child
        /// element, so the formulas and the 2010 sqref element come last.
        /// </summary>
        private void WriteDataValidation(TDataValidationInfo dv, TXlsCellRange[] ranges, bool Is2010)
        {
            DataStream.WriteStartElement(XlConsts.dataValidation, true);
            DataStream.WriteAtt(XlConsts.typeAtt, GetDataValidationType(dv.ValidationType));
            DataStream.WriteAtt(XlConsts.errorStyleAtt, GetDataValidationIcon(dv.ErrorIcon));
            DataStream.WriteAtt(XlConsts.imeModeAtt, GetDataValidationImeMode(dv.ImeMode));
            DataStream.WriteAtt(XlConsts.operatorAtt, GetDataValidationOperator(dv.Condition));
            DataStream.WriteAtt(XlConsts.allowBlankAtt, dv.IgnoreEmptyCells);
            // showDropDown is written as the opposite of InCellDropDown, so a visible in-cell list
            // is written as false.
            DataStream.WriteAtt(XlConsts.showDropDownAtt, !dv.InCellDropDown);
            DataStream.WriteAtt(XlConsts.showInputMessageAtt, dv.ShowInputBox);
            DataStream.WriteAtt(XlConsts.showErrorMessageAtt, dv.ShowErrorBox);
            // All four message strings are cut to their FlxConsts length limits before being
            // written.
            DataStream.WriteAtt(XlConsts.errorTitleAtt, TruncStr(dv.ErrorBoxCaption, FlxConsts.Max_DvErrorTitleLen));
            DataStream.WriteAtt(XlConsts.errorMessageAtt, TruncStr(dv.ErrorBoxText, FlxConsts.Max_DvErrorTextLen));
            DataStream.WriteAtt(XlConsts.promptTitleAtt, TruncStr(dv.InputBoxCaption, FlxConsts.Max_DvInputTitleLen));
            DataStream.WriteAtt(XlConsts.promptAtt, TruncStr(dv.InputBoxText, FlxConsts.Max_DvInputTextLen));

            // Older-format validations carry their ranges as an sqref attribute. The 2010 form
            // writes them as a trailing element instead.
            if (!Is2010)
            {
                DataStream.WriteAttAsSeriesOfRanges(XlConsts.sqrefAtt, ranges, true);
            }

            if (!string.IsNullOrEmpty(dv.FirstFormula))
            {
                string tag = XlConsts.dataFmla1;
                string ns = DataStream.DefaultNamespacePrefix;
                string nsUri = null;
                // In the 2010 form, formula1 becomes a wrapper element and the text goes into an
                // x14 f element inside it, closed right after.
                if (Is2010) 
                {
                    DataStream.WriteStartElement(tag);
                    tag = XlConsts.fTag;
                    ns = XlConsts.x14NSPrefix;
                    nsUri = OpenXmlNamespaces.X14NSURI;
                }
                // The start-of-formula character is stripped first, then list separators are
                // adjusted by MakeDvExplicit. Only the first formula gets that second step.
                DataStream.WriteElement(tag, MakeDvExplicit(dv.ExplicitList, SuppressStartFmla(dv.FirstFormula)), false, ns, nsUri);
                if (Is2010)
                {
                    DataStream.WriteEndElement();
                }
            }
            // The second formula follows the same wrapper pattern as the first, but without
            // MakeDvExplicit.
            if (!string.IsNullOrEmpty(dv.SecondFormula))
            {
                string tag = XlConsts.dataFmla2; 
                string ns = DataStream.DefaultNamespacePrefix;
                string nsUri = null;

                if (Is2010) 
                {
                    DataStream.WriteStartElement(tag);
                    tag = XlConsts.fTag;
                    ns = XlConsts.x14NSPrefix;
                    nsUri = OpenXmlNamespaces.X14NSURI;
                }
                DataStream.WriteElement(tag, SuppressStartFmla(dv.SecondFormula), false, ns, nsUri);
                if (Is2010)
                {
                    DataStream.WriteEndElement();
                }
            }

            if (Is2010)
            {
                // The 2010 ranges go in an x14 sqref element after both formulas, built from the
                // same 1-based ranges.
                DataStream.WriteElement(XlConsts.sqrefAtt, TOpenXmlWriter.GetSeriesOfRanges(ranges, true), true, XlConsts.x14NSPrefix, OpenXmlNamespaces.X14NSURI);
            }

            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Returns null or short strings unchanged. For example, a 40-character caption with a
        /// limit of 32 keeps its first 32 characters.
        /// </summary>
        private string TruncStr(string s, int MaxLen)
        {
            if (s == null || s.Length <= MaxLen) return s;
            return s.Substring(0, MaxLen);
        }

        /// <summary>
        /// Empty and null pass through. When the list is not explicit, every comma becomes the
        /// character U+0003, so "a,b" becomes "a", U+0003, "b".
        /// </summary>
        private string MakeDvExplicit(bool IsExplicit, string fmla)
        {
            if (string.IsNullOrEmpty(fmla)) return fmla;
            if (IsExplicit) return fmla;
            return fmla.Replace(',', '\u0003');
        }

        /// <summary>
        /// When the formula starts with the token string for fmStartFormula (compared ordinally),
        /// exactly one leading character is removed. Otherwise the text is returned unchanged.
        /// </summary>
        private string SuppressStartFmla(string fmla)
        {
            if (string.IsNullOrEmpty(fmla)) return fmla;
            if (fmla.StartsWith(FlexCel.Core.TFormulaMessages.TokenString(TFormulaToken.fmStartFormula), StringComparison.Ordinal))
            {
                return fmla.Substring(1);
            }
            return fmla;
        }

        /// <summary>
        /// Between maps to null rather than an operator name.
        /// </summary>
        private string GetDataValidationOperator(TDataValidationConditionType dvc)
        {
            // Each named condition maps to its XlConsts operator string. Values outside the enum
            // hit Debug.Assert, which fires only in debug builds, and then return null.
            switch (dvc)
            {
                case TDataValidationConditionType.Between:
                    return null;
                case TDataValidationConditionType.NotBetween:
                    return XlConsts.notBetweenOperator;
                case TDataValidationConditionType.EqualTo:
                    return XlConsts.equalAttOperator;
                case TDataValidationConditionType.NotEqualTo:
                    return XlConsts.notEqualOperator;
                case TDataValidationConditionType.LessThan:
                    return XlConsts.lessThanOperator;
                case TDataValidationConditionType.LessThanOrEqualTo:
                    return XlConsts.lessThanOrEqualOperator;
                case TDataValidationConditionType.GreaterThan:
                    return XlConsts.greaterThanOperator;
                case TDataValidationConditionType.GreaterThanOrEqualTo:
                    return XlConsts.greaterThanOrEqualOperator;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    return null;
            }
        }

        /// <summary>
        /// NoControl maps to an empty string. The other modes map to their XlConsts names, and
        /// unknown values assert in debug builds and return empty.
        /// </summary>
        private string GetDataValidationImeMode(TDataValidationImeMode vim)
        {
            switch (vim)
            {
                case TDataValidationImeMode.NoControl:
                    return string.Empty;
                case TDataValidationImeMode.Off:
                    return XlConsts.imeModeOff;
                case TDataValidationImeMode.On:
                    return XlConsts.imeModeOn;
                case TDataValidationImeMode.Disabled:
                    return XlConsts.imeModeDisabled;
                case TDataValidationImeMode.Hiragana:
                    return XlConsts.imeModeHiragana;
                case TDataValidationImeMode.FullKatakana:
                    return XlConsts.imeModeFullKatakana;
                case TDataValidationImeMode.HalfKatakana:
                    return XlConsts.imeModeHalfKatakana;
                case TDataValidationImeMode.FullAlpha:
                    return XlConsts.imeModeFullAlpha;
                case TDataValidationImeMode.HalfAlpha:
                    return XlConsts.imeModeHalfAlpha;
                case TDataValidationImeMode.FullHangul:
                    return XlConsts.imeModeFullHangul;
                case TDataValidationImeMode.HalfHangul:
                    return XlConsts.imeModeHalfHangul;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Stop maps to an empty string. Only Warning and Information get explicit names.
        /// </summary>
        private string GetDataValidationIcon(TDataValidationIcon dvi)
        {
            switch (dvi)
            {
                case TDataValidationIcon.Stop:
                    return string.Empty;
                case TDataValidationIcon.Warning:
                    return XlConsts.warningValidation;
                case TDataValidationIcon.Information:
                    return XlConsts.informationValidation;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    return string.Empty;
            }
        }

        /// <summary>
        /// AnyValue maps to an empty string. Note that the enum member is spelled TextLenght, and
        /// it maps to the text-length constant.
        /// </summary>
        private string GetDataValidationType(TDataValidationDataType dvt)
        {
            switch (dvt)
            {
                case TDataValidationDataType.AnyValue:
                    return string.Empty;
                case TDataValidationDataType.WholeNumber:
                    return XlConsts.wholeValidation;
                case TDataValidationDataType.Decimal:
                    return XlConsts.decimalValidation;
                case TDataValidationDataType.List:
                    return XlConsts.listValidation;
                case TDataValidationDataType.Date:
                    return XlConsts.dateValidation;
                case TDataValidationDataType.Time:
                    return XlConsts.timeValidation;
                case TDataValidationDataType.TextLenght:
                    return XlConsts.textLengthValidation;
                case TDataValidationDataType.Custom:
                    return XlConsts.customValidation;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    return string.Empty;
            }
        }

        #endregion

        #region Hyperlinks

        /// <summary>
        /// Writes the hyperlinks container and then one hyperlink child per entry in aSheet.HLinks,
        /// in list order.
        /// </summary>
        private void WriteHyperlinks(TSheet aSheet)
        {
            DataStream.WriteStartElement(XlConsts.hyperlinks);
            for (int i = 0; i < aSheet.HLinks.Count; i++)
            {
                WriteHyperlink(aSheet.HLinks[i]);
            }
            DataStream.WriteEndElement();
        }
        private void WriteHyperlink(THLinkRecord HLink)
        {
            DataStream.WriteStartElement(XlConsts.hyperlink);
            // The ref attribute is the link's cell range, written 1-based.
            DataStream.WriteAttAsRange(XlConsts.refAtt, HLink.GetCellRange(), true);

            // Only links with non-empty Text get an external relationship and an id attribute.
            // Links without Text keep just ref, location, display and tooltip.
            if (!string.IsNullOrEmpty(HLink.Text))
            {
                string s = HLink.Text;
                // Document-file links get the XlConsts.FileScheme prefix in front of the stored
                // text before becoming the relationship target.
                if (HLink.LinkType == THyperLinkType.DocumentFile) s = XlConsts.FileScheme + s;
                // The relationship must be created before WriteRelationship, which writes its id
                // attribute for the same target string s.
                DataStream.CreateRelationshipToUri(s, TTargetMode.External, OpenXmlNamespaces.HyperlinkRelationshipType);
                DataStream.WriteRelationship(XlConsts.idAtt, DataStream.CurrentUri, s);

            }
            DataStream.WriteAtt(XlConsts.locationAtt, HLink.TextMark);
            // The display attribute is taken from Hint.Text only when a Hint record exists.
            if (HLink.Hint != null)
            {
                DataStream.WriteAtt(XlConsts.displayAtt, HLink.Hint.Text);
            }
            DataStream.WriteAtt(XlConsts.tooltipAtt, HLink.Description);            
            DataStream.WriteEndElement();
        }
        #endregion

        #region Headers and footers

        /// <summary>
        /// Centering comes from PageSetup, while the headings, grid lines and grid-set flags come
        /// from SheetGlobals.
        /// </summary>
        private void WritePrintOptions(TSheet WorkSheet)
        {
            DataStream.WriteStartElement(XlConsts.printOptions);
            DataStream.WriteAtt(XlConsts.horizCenteredAtt, WorkSheet.PageSetup.HCenter);
            DataStream.WriteAtt(XlConsts.vertCenteredAtt, WorkSheet.PageSetup.VCenter);
            DataStream.WriteAtt(XlConsts.headingsAtt, WorkSheet.SheetGlobals.PrintHeaders);
            DataStream.WriteAtt(XlConsts.gridLinesAtt, WorkSheet.SheetGlobals.PrintGridLines);
            DataStream.WriteAtt(XlConsts.gridLinesSetAtt, WorkSheet.SheetGlobals.GridSet);
            DataStream.WriteEndElement();
        }


        /// <summary>
        /// The attribute names for the four side margins are supplied by the caller. They are
        /// written in the order left, right, top, bottom, which differs from the parameter order.
        /// </summary>
        private void WritePageMargins(TPageSetup PageSetup, string l, string t, string r, string b)
        {
            if (PageSetup == null) return;
            // All six margins, including header and footer, must be zero or more. If any one is
            // negative, the whole pageMargins element is left out.
            if (PageSetup.LeftMargin >= 0 && PageSetup.RightMargin >= 0 && PageSetup.TopMargin >= 0 && PageSetup.BottomMargin >= 0 && PageSetup.Setup.HeaderMargin >= 0 && PageSetup.Setup.FooterMargin >= 0)
            {
                DataStream.WriteStartElement(XlConsts.pageMargins);
                DataStream.WriteAtt(l, PageSetup.LeftMargin);
                DataStream.WriteAtt(r, PageSetup.RightMargin);
                DataStream.WriteAtt(t, PageSetup.TopMargin);
                DataStream.WriteAtt(b, PageSetup.BottomMargin);
                DataStream.WriteAtt(XlConsts.headerAtt, PageSetup.Setup.HeaderMargin);
                DataStream.WriteAtt(XlConsts.footerAtt, PageSetup.Setup.FooterMargin);
                DataStream.WriteEndElement();
            }
        }


        /// <summary>
        /// PrintOptionsNondefault is true once the print options have been initialized. Several
        /// attributes below are skipped only when the options are uninitialized and the value is
        /// zero.
        /// </summary>
        private void WritePageSetup(bool IsChartSheet, TPageSetup PageSetup, int SheetId)
        {
            if (PageSetup == null) return;


            DataStream.WriteStartElement(XlConsts.pageSetup);
            bool PrintOptionsNondefault = !PageSetup.Setup.PrintOptionsNotInit;

            // Paper size is written unless the options are uninitialized and the size is 0. Scale,
            // the two DPI values and copies follow the same rule further down.
            if (!(!PrintOptionsNondefault && PageSetup.Setup.PaperSize == 0)) DataStream.WriteAtt(XlConsts.paperSizeAtt, PageSetup.Setup.PaperSize);
            if (!(!PrintOptionsNondefault && PageSetup.Setup.Scale == 0)) DataStream.WriteAtt(XlConsts.scaleAtt, PageSetup.Setup.Scale);
            // A set PageStart is converted through uint to long, so a negative value is written as
            // an unsigned number; for example, -1 becomes 4294967295.
            if (PageSetup.Setup.PageStart != null) DataStream.WriteAtt(XlConsts.firstPageNumberAtt, (long)(uint)PageSetup.Setup.PageStart.Value);
            // Fit-to-width and fit-to-height are written only when they differ from 1.
            if (PageSetup.Setup.FitWidth != 1) DataStream.WriteAtt(XlConsts.fitToWidthAtt, PageSetup.Setup.FitWidth);
            if (PageSetup.Setup.FitHeight != 1) DataStream.WriteAtt(XlConsts.fitToHeightAtt, PageSetup.Setup.FitHeight);

            // PrintOptions is a bit set. Bit 0x2 writes portrait orientation, 0x4 sets bw, 0x8
            // sets draft, 0x10 sets useFirstPageNumber and 0x20 sets pageOrder.
            int PrintOptions = PageSetup.Setup.GetPrintOptions(IsChartSheet && IsChartSheet);

            if ((PrintOptions & 2) > 0) DataStream.WriteAtt(XlConsts.orientationAtt, XlConsts.portraitOrientation);
            // usePrinterDefaults is true exactly when the print options are uninitialized.
            DataStream.WriteAtt(XlConsts.usePrinterDefaultsAtt, !PrintOptionsNondefault);
            DataStream.WriteAtt(XlConsts.bwAtt, ((PrintOptions & 4) > 0));
            DataStream.WriteAtt(XlConsts.draftAtt, ((PrintOptions & 8) > 0));
            // useFirstPageNumber is written only when the options are uninitialized. Bit 0x10
            // chooses between "true" and the xlsx default.
            if (!PrintOptionsNondefault)
            {
                if ((PrintOptions & 0x10) > 0) DataStream.WriteAtt(XlConsts.useFirstPageNumberAtt, XlConsts.trueString); else DataStream.WriteAtt(XlConsts.useFirstPageNumberAtt, XlConsts.XlsxDefaultUseFirstPageNumber);
            }
            DataStream.WriteAtt(XlConsts.pageOrderAtt, ((PrintOptions & 0x20) > 0));

            // Bit 0x40 decides whether cellComments is written at all. Bit 0x80 then chooses
            // between as-displayed and the default value.
            if ((PrintOptions & 0x40) > 0)
            {
                if ((PrintOptions & 0x80) > 0) DataStream.WriteAtt(XlConsts.cellCommentsAtt, XlConsts.asDisplayedPrintOption); else DataStream.WriteAtt(XlConsts.cellCommentsAtt, XlConsts.XlsxDefaultCellCommentsPrintOption);
            }
            // Bits 9 and 10 pick the print-errors mode; for example, 0x400 shifts to 2. A value
            // matching none of the three XlsPageSetup constants writes no errors attribute.
            switch ((PrintOptions >> 9) & 3)
            {
                case XlsPageSetup.erUsePrinter:
                    DataStream.WriteAtt(XlConsts.errorsAtt, XlConsts.dashErrorsPrintOption);
                    break;
                case XlsPageSetup.erBlank:
                    DataStream.WriteAtt(XlConsts.errorsAtt, XlConsts.blankErrorsPrintOption);
                    break;
                case XlsPageSetup.erNA:
                    DataStream.WriteAtt(XlConsts.errorsAtt, XlConsts.naErrorsPrintOption);
                    break;
            }
            if (!(!PrintOptionsNondefault && PageSetup.Setup.HPrintRes == 0)) DataStream.WriteAtt(XlConsts.horizontalDpiAtt, PageSetup.Setup.HPrintRes);
            if (!(!PrintOptionsNondefault && PageSetup.Setup.VPrintRes == 0)) DataStream.WriteAtt(XlConsts.verticalDpiAtt, PageSetup.Setup.VPrintRes);
            if (!(!PrintOptionsNondefault && PageSetup.Setup.Copies == 0)) DataStream.WriteAtt(XlConsts.copiesAtt, PageSetup.Setup.Copies);

            // A printer-settings relationship id is written only when PageSetup.Pls is present,
            // with a URI derived from SheetId.
            if (PageSetup.Pls != null)
            {
                DataStream.WriteRelationship(XlConsts.idAtt, DataStream.CurrentUri, GetPrinterSettingsURI(SheetId));
            }

            DataStream.WriteEndElement();
        }


        #endregion
        #endregion
    }
}
