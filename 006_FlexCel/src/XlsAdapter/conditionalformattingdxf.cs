using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    #region CFVO

    /// <summary>
    /// One threshold of a conditional format (a cfvo) as stored: the kind of threshold plus an
    /// optional parsed formula. Value may be null, and then formula kinds evaluate to 0.
    /// </summary>
    internal class TConditionalFormatValueObjectDXF
	{
        public bool GreaterThanOrEqual;
        public TCfvoType VoType;
        public TParsedTokenList Value = null;
        public bool HasExternRefs;

        public TConditionalFormatValueObjectDXF()
        {

        }

        public TConditionalFormatValueObjectDXF(bool aGreaterThanOrEqual, TCfvoType aVoType, TParsedTokenList aValue, bool aHasExternRefs)
        {
            GreaterThanOrEqual = aGreaterThanOrEqual;
            VoType = aVoType;
            Value = aValue;
            HasExternRefs = aHasExternRefs;
        }

        /// <summary>
        /// Parses the text into tokens at once, so a bad formula fails here and not at evaluation
        /// time.
        /// </summary>
        public TConditionalFormatValueObjectDXF(ExcelFile xls, bool aGreaterThanOrEqual, TCfvoType aVoType, string aValue, int FirstRow, int FirstCol, bool ReadingXlsx)
        {
            GreaterThanOrEqual = aGreaterThanOrEqual;
            VoType = aVoType;
            SetValue(xls, aValue, FirstRow, FirstCol, ReadingXlsx);
        }

        /// <summary>
        /// Copies the token list, so edits to the clone's formula never reach this object.
        /// </summary>
        public TConditionalFormatValueObjectDXF Clone()
        {
            TParsedTokenList newTokens = Value == null ? null : Value.Clone();
            return new TConditionalFormatValueObjectDXF(GreaterThanOrEqual, VoType, newTokens, HasExternRefs);  
        }

        /// <summary>
        /// Two thresholds are equal when both have no formula or both have the same tokens, and the
        /// flag and kind match. HasExternRefs is left out because SetValue derives it from the
        /// tokens.
        /// </summary>
        public override bool Equals(object obj)
        {
            TConditionalFormatValueObjectDXF cm = obj as TConditionalFormatValueObjectDXF;
            if (cm == null) return false;

            if (Value == null)
            {
                if (cm.Value != null) return false;
            }
            else
            {
                if (cm.Value == null) return false;
                if (Value.SameTokens(cm.Value) == false) return false;
            }

            return cm.GreaterThanOrEqual == GreaterThanOrEqual && cm.VoType == VoType;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHashObj(Value, VoType, GreaterThanOrEqual);
        }
        
        /// <summary>
        /// Null or empty text leaves Value and HasExternRefs as they were and does not clear them.
        /// </summary>
        internal void SetValue(ExcelFile Xls, string aFormula, int FirstRow, int FirstCol, bool ReadingXlsx)
        {
            if (string.IsNullOrEmpty(aFormula)) { return; }
            // When reading xlsx, the formula text gets an opening parenthesis token in front of it
            // before parsing.
            string pref = ReadingXlsx ? TFormulaMessages.TokenString(TFormulaToken.fParen) : "";

            TFormulaConvertTextToInternal parser = new TFormulaConvertTextToInternal(Xls, Xls.ActiveSheet, true, pref + aFormula, false, true);
            if (ReadingXlsx) parser.SetReadingXlsx(null);
            parser.SetReadingCFsOrDVs();

            // Relative references are taken from the top-left cell of the range, so the same token
            // list can be used for every cell.
            parser.SetStartForRelativeRefs(FirstRow, FirstCol);
            parser.Parse();
            Value = parser.GetTokens();
            // Recomputed on every parse so the flag always matches the current tokens.
            HasExternRefs = TTokenManipulator.HasExternRefs(Value, true);
        }

        /// <summary>
        /// A null formula gives an empty string. The formula is written relative to row 0 and
        /// column 0.
        /// </summary>
        internal string ValueText(ICellList CellList, bool WritingXlsx)
        {
          if (Value == null) return string.Empty;  
          return TFormulaConvertInternalToText.AsString(Value, 0, 0, CellList, CellList.Globals, FlxConsts.Max_FormulaStringConstant, WritingXlsx, false, true, true, TWState.Empty);
        }

        internal TConditionalFormatValueObject ToPublicCFVO(ICellList CellList)
        {
            return new TConditionalFormatValueObject(GreaterThanOrEqual, VoType, ValueText(CellList, false));
        }

        internal static TConditionalFormatValueObjectDXF FromPublicCFVO(ExcelFile xls, TConditionalFormatValueObject cfvo)
        {
            // Public values have no range origin, so relative references are parsed from row 0 and
            // column 0 in non-xlsx syntax.
            return new TConditionalFormatValueObjectDXF(xls, cfvo.GreaterThanOrEqual, cfvo.VoType, cfvo.Value, 0, 0, false);
        }

        private bool CachedOk;
        private double CachedValue;

        /// <summary>
        /// Must run before GetCachedValue. The outcome is kept so the threshold is evaluated once
        /// per range and not once per cell.
        /// </summary>
        internal void CacheValue(ExcelFile aXls, int aSheetIndex, double minValueInRange, double maxValueInRange, List<double> SortedValues)
        {
            CachedOk = CalcValue(aXls, aSheetIndex, minValueInRange, maxValueInRange, SortedValues, out CachedValue);
        }

        /// <summary>
        /// Turns the threshold into a number for one range. Returns false when it cannot, such as a
        /// percent outside 0..100, a non-numeric result or an empty list.
        /// </summary>
        private bool CalcValue(ExcelFile aXls, int aSheetIndex, double minValueInRange, double maxValueInRange, List<double> SortedValues, out double ResultValue)
        {
            ResultValue = 0;
            double min;
            switch (VoType)
            {
                case TCfvoType.Num:
                    return CalcFormula(aXls, aSheetIndex, 0, 0, out ResultValue);
                case TCfvoType.Percent:
                    if (CalcFormula(aXls, aSheetIndex, 0, 0, out min) == false) return false;
                    if (min < 0 || min > 100) return false;
                    // This is linear between the range limits. For example, with min 10, max 30
                    // and 25%, the result is 10 + 20*25/100 = 15.
                    ResultValue = minValueInRange + (maxValueInRange - minValueInRange) * min / 100;
                    return true;
                case TCfvoType.Max:
                    ResultValue = maxValueInRange;
                    return true;
                case TCfvoType.Min:
                    ResultValue = minValueInRange;
                    return true;
                case TCfvoType.Formula:
                    return CalcFormula(aXls, aSheetIndex, 0, 0, out ResultValue);
                // SortedValues must be sorted in ascending order. The code interpolates linearly
                // between the neighbouring ranks.
                case TCfvoType.Percentile:
                    if (CalcFormula(aXls, aSheetIndex, 0, 0, out min) == false) return false;
                    if (min < 0 || min > 100) return false;
                    checked
                    {
                        if (SortedValues.Count < 1) return false;
                        // For example, with 5 values and the 30th percentile, i = 4*30/100 = 1.2.
                        // The result is 0.8*v[1] + 0.2*v[2].
                        double i = (SortedValues.Count - 1) * min / 100;
                        int j = (int)i;
                        if (j == i)
                        {
                            ResultValue = SortedValues[j];
                            return true;
                        }

                        int j1 = j + 1;
                        // This can only happen at 100%, where i is the last index. The check is
                        // kept so j+1 never reads past the end.
                        if (j1 >= SortedValues.Count)
                        {
                            ResultValue = SortedValues[j];
                            return true;
                        }

                        ResultValue = SortedValues[j] * (j1 - i) + SortedValues[j1] * (i - j);
                        return true;
                    }
                // The automatic limits always include zero, so bars start from the axis. For
                // example, a range of 5..9 gives AutoMin 0.
                case TCfvoType.AutoMin:
                    ResultValue = Math.Min(0, minValueInRange);
                    return true;
                case TCfvoType.AutoMax:
                    ResultValue = Math.Max(0, maxValueInRange);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null formula counts as a success with 0. A null or non-double result counts as a
        /// failure with 0.
        /// </summary>
        private bool CalcFormula(ExcelFile aXls, int aSheetIndex, int RowOffset, int ColOffset, out double ResultValue)
        {
            if (Value == null)
            {
                ResultValue = 0;
                return true;
            }

            double val;
            TWorkbookInfo wki = new TWorkbookInfo(aXls, aSheetIndex, 0, 0, 0, 0, RowOffset, ColOffset, false);
            object result = TFormulaRecord.EvaluateFormula(Value, wki);
            if (result == null)
            {
                ResultValue = 0;
                return false;
            }

            if (!FlxUtils.IsValType<double>(result, out val))
            {
                ResultValue = 0;
                return false;
            }

            ResultValue = val;
            return true;
        }

        /// <summary>
        /// If CacheValue has not run, this returns false and 0.
        /// </summary>
        internal bool GetCachedValue(out double val)
        {
            val = CachedValue;
            return CachedOk;
        }
    }

    #endregion

    #region CFVOList

    /// <summary>
    /// An ordered list of thresholds. Add ignores nulls, so indexes always point to real entries.
    /// </summary>
    internal class TConditionalFormatValueListDXF
	{
        readonly private List<TConditionalFormatValueObjectDXF> FList = new List<TConditionalFormatValueObjectDXF>();

        public TConditionalFormatValueListDXF()
        {

        }

        public int Count { get { return FList.Count; } }

        /// <summary>
        /// Each clone's formula is adjusted with ArrangeInsertSheets through SheetInfo, so
        /// references stay right in the target sheet.
        /// </summary>
        public TConditionalFormatValueListDXF Clone(TSheetInfo SheetInfo)
        {
            TConditionalFormatValueListDXF res = new TConditionalFormatValueListDXF();

            for (int i = 0; i < FList.Count; i++)
            {
                res.Add(FList[i].Clone());
                if (res[i].Value != null) TTokenManipulator.ArrangeInsertSheets(res[i].Value, SheetInfo);
            }
            return res;
        }

        public override bool Equals(object obj)
        {
            TConditionalFormatValueListDXF cm = obj as TConditionalFormatValueListDXF;
            if (cm == null) return false;
            if (cm.Count != Count) return false;
            for (int i = 0; i < cm.Count; i++)
            {
                if (!Equals(FList[i], cm.FList[i])) return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int r = FList.Count;
            for (int i = 0; i < FList.Count; i++) r = HashCoder.GetHash(r, (int)FList[i].VoType, FList[i].GreaterThanOrEqual ? 1 : 0);
            return r;
        }

        public void Add(TConditionalFormatValueObjectDXF cfvo)
        {
            if (cfvo != null) FList.Add(cfvo);
        }

        public TConditionalFormatValueObjectDXF this[int index] { get { return FList[index]; } }


        /// <summary>
        /// Shares the same objects as the other list and does not clone them. A null source leaves
        /// this list unchanged.
        /// </summary>
        public void CopyFrom(TConditionalFormatValueListDXF other)
        {
            if (other == null || other.FList == null) return;
            FList.Clear();
            for (int i = 0; i < other.Count; i++)
            {
                FList.Add(other.FList[i]);
            }
        }


        /// <summary>
        /// Entries before offset are skipped. The public list is cleared first, even when nothing
        /// follows.
        /// </summary>
        internal void CopyTo(ICellList CellList, TConditionalFormatValueList values, int offset)
        {
            values.Clear();
            for (int i = offset; i < Count; i++)
            {
                values.Add(FList[i].ToPublicCFVO(CellList));
            }
        }

        /// <summary>
        /// With ClearList false, the new entries are appended after the ones already present.
        /// </summary>
        internal void CopyFrom(ExcelFile xls, TConditionalFormatValueList values, bool ClearList)
        {
            if (values == null) return;
            if (ClearList) FList.Clear();

            for (int i = 0; i < values.Count; i++)
            {
                FList.Add(TConditionalFormatValueObjectDXF.FromPublicCFVO(xls, values[i]));
            }
        }
    }
    #endregion

    #region DataBar

    /// <summary>
    /// Stored data-bar settings. Values[0] is the minimum-length threshold and Values[1] is the
    /// maximum.
    /// </summary>
    internal class TConditionalFormatDefDataBarDXF
    {
        public TConditionalFormatValueListDXF Values = null;
        public TDataBarColors Colors = null;
        public int MaxLength;
        public int MinLength;
        public bool ShowValues;
        public bool HasBorders;
        public bool IsGradient;
        public TDataBarDirection Direction;
        public bool IsNegativeBarColorSameAsPositive;
        public bool IsNegativeBarBorderColorSameAsPositive;
        public TDataBarAxisPosition AxisPosition;

        public TConditionalFormatDefDataBarDXF()
        {
            Values = new TConditionalFormatValueListDXF();
            Colors = new TDataBarColors();
        }

        /// <summary>
        /// MemberwiseClone copies the plain fields. Values and Colors are replaced so the clone
        /// shares no mutable lists.
        /// </summary>
        public TConditionalFormatDefDataBarDXF Clone(TSheetInfo SheetInfo)
        {
            var res = (TConditionalFormatDefDataBarDXF)MemberwiseClone();
            res.Values = Values.Clone(SheetInfo);
            res.Colors = Colors.Clone();
            return res;
        }

        internal TConditionalDataBarRule ToPublicDataBar(ICellList CellList, TConditionalDataBarRule Rule)
        {
            var fd = Rule.FormatDef;

            if (Values != null)
            {
                if (Values.Count >= 1) fd.MinLengthValue = Values[0].ToPublicCFVO(CellList);
                if (Values.Count >= 2) fd.MaxLengthValue = Values[1].ToPublicCFVO(CellList);
            }
                fd.Colors.CopyFrom(Colors);
                fd.MaxBarWidth = MaxLength;
                fd.MinBarWidth = MinLength;
                fd.ShowValues = ShowValues;
                fd.HasBorders = HasBorders;
                fd.IsGradient = IsGradient;
                fd.Direction = Direction;
                fd.IsNegativeBarColorSameAsPositive = IsNegativeBarColorSameAsPositive;
                fd.IsNegativeBarBorderColorSameAsPositive = IsNegativeBarBorderColorSameAsPositive;
                fd.AxisPosition = AxisPosition;

            return Rule;
        }

        internal static TConditionalFormatDefDataBarDXF FromPublicDataBar(ExcelFile xls, TConditionalFormatDef formatDef)
        {
            var res = new TConditionalFormatDefDataBarDXF();
            TConditionalFormatDefDataBar db = formatDef as TConditionalFormatDefDataBar;
            if (db == null) return res;

            // Always adds both thresholds in min-then-max order. A missing public value becomes an
            // automatic limit with an empty formula.
            res.Values.Add(ToPublicCFVO(xls, db.MinLengthValue, TCfvoType.AutoMin));
            res.Values.Add(ToPublicCFVO(xls, db.MaxLengthValue, TCfvoType.AutoMax));

            res.Colors.CopyFrom(db.Colors);
            res.MaxLength = db.MaxBarWidth;
            res.MinLength = db.MinBarWidth;
            res.ShowValues = db.ShowValues;
            res.HasBorders = db.HasBorders;
            res.IsGradient = db.IsGradient;
            res.Direction = db.Direction;
            res.IsNegativeBarColorSameAsPositive = db.IsNegativeBarColorSameAsPositive;
            res.IsNegativeBarBorderColorSameAsPositive = db.IsNegativeBarBorderColorSameAsPositive;
            res.AxisPosition = db.AxisPosition;

            return res;
        }

        private static TConditionalFormatValueObjectDXF ToPublicCFVO(ExcelFile xls, TConditionalFormatValueObject v, TCfvoType cfvoType)
        {
            if (v == null)
                return new TConditionalFormatValueObjectDXF(false, cfvoType, new TParsedTokenList(ArrayHelper.Empty<TBaseParsedToken>()), false);
            return TConditionalFormatValueObjectDXF.FromPublicCFVO(xls, v);
        }


        /// <summary>
        /// Only the thresholds, the bar lengths and ShowValues are compared. Colors, direction and
        /// the other flags are not part of equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            TConditionalFormatDefDataBarDXF cm = obj as TConditionalFormatDefDataBarDXF;
            if (cm == null) return false;
            if (!cm.Values.Equals(Values)) return false;
            if (cm.MinLength != MinLength) return false;
            if (cm.MaxLength != MaxLength) return false;
            if (cm.ShowValues != ShowValues) return false;
            return true;
        }

        public override int GetHashCode()
        {
            int r = ShowValues ? 1 : 0;
            return HashCoder.GetHash(Values.GetHashCode(), MinLength, MaxLength, r);
        }
        

        internal bool HasExternRefs()
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].HasExternRefs) return true;
            }
            return false;
        }

        internal void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
        {
            if (Values == null) return;
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].Value != null)
                    TTokenManipulator.UpdateDeletedRanges(Values[i].Value, DeletedRanges);
            }
        }
    }

    #endregion
}
