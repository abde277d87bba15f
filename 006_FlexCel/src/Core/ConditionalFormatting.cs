using System;
using System.Drawing;
using FlexCel.Core;

 namespace FlexCel.Core
{
    /// <summary>
    /// A conditional format rule that applies to cells whose values are above or below the average of the range.
    /// </summary>
    public class TConditionalAboveAverageRule: TConditionalFormatStandardDefRule
    {
        private bool FIsBelowAverage;
        private bool FIncludeAverage;
        private int FStdDev;

        /// <summary>
        /// Creates a new instance of the TConditionalAboveAverageRule class.
        /// </summary>
        /// <param name="aPriority">Priority in the order of evaluation of the rules. Usually the first rule should have priority 1 and each new rule have an increment of 1, but this is not required.
        /// The order is important because when the first time a condition is true, no other rule will be evaluted for that cell.</param>
        /// <param name="aStopIfTrue">If true, stop evaluation if this rule is evaluted to true. No other rules will be evaluted for that cell.</param>
        ///<param name="aIsBelowAverage">Set this parameter to true to create a below average conditional format rule. Set to false to create an above average rule.</param>
        ///<param name="aIncludeAverage">Set this parameter to true to create an above or equal, below or equal rule. </param> 
        ///<param name="aStdDev">If 0, then standard average rules are used, if bigger than 0, this set the Nº of standard deviations in the rule. See Excel documentation for more details.</param>
        public TConditionalAboveAverageRule(int aPriority, bool aStopIfTrue, bool aIsBelowAverage, bool aIncludeAverage, int aStdDev)
            : base(TConditionalFormatKind.AboveAverage , aPriority, aStopIfTrue)
        {
            IsBelowAverage = aIsBelowAverage;
            IncludeAverage = aIncludeAverage;
            // StdDev is stored as given, with no range check. 0 means a plain average rule, and a
            // value such as 2 means two standard deviations.
            StdDev = aStdDev;
        }

        /// <summary>
        /// If true, rule is below average, if false above average.
        /// </summary>
        public bool IsBelowAverage
        {
            get
            {
                return FIsBelowAverage; 
            }

            set
            {
                FIsBelowAverage = value;
            }
        }
        /// <summary>
        /// True if rule is above, or equal average, false if it is only above.
        /// </summary>
        public bool IncludeAverage
        {
            get
            {
                return FIncludeAverage;
            }

            set
            {
                FIncludeAverage = value;
            }
        }
        /// <summary>
        /// If 0, rule use no standard deviation, if greater than 0, nº of standard deviation of the rule.
        /// </summary>
        public int StdDev
        {
            get
            {
                return FStdDev;
            }

            set
            {
                FStdDev = value;
            }
        }

        public override bool Equals(object obj)
        {
            // The base comparison runs first; it is expected to rule out objects of other kinds
            // before the cast below.
            if (!base.Equals(obj)) return false;
            TConditionalAboveAverageRule rule = obj as TConditionalAboveAverageRule;
            if (rule == null) return false;
            if (rule.IsBelowAverage != IsBelowAverage) return false;
            if (rule.IncludeAverage != IncludeAverage) return false;
            if (rule.StdDev != StdDev) return false;
            return true;
        }

        /// <summary>
        /// Only the base fields are hashed. Rules that differ only in IsBelowAverage,
        /// IncludeAverage or StdDev get the same hash, which is allowed because equal rules still
        /// hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Class representing a conditional format applied over some cells.
    /// Conditional formats are used to change the appearance of a cell, depending on the values of the cell or another cells in the workbook.
    /// See <see cref="TConditionalFormatRule"/> for a list of available conditional formats.
    /// </summary>
    public class TConditionalFormat
    {
        #region Variables
        private TConditionalFormatRule[] FRules;
        private TXlsCellRange[] FRanges;
        private bool FIsPivot;
        #endregion
 
        /// <summary>
        /// Creates a new instance of the TConditionalFormat class.
        /// </summary>
        /// <param name="aRanges">Ranges of cells where this conditional format is applied.</param>
        /// <param name="aRules">Rules used to evaluate the format.</param>
        /// <param name="aIsPivot">A conditional format can be a standard conditional format or a pivot table format. Only set to true if you are using this conditional format as part of a pivot table.</param>
        public TConditionalFormat(
          TXlsCellRange[] aRanges,
          TConditionalFormatRule[] aRules,
          bool aIsPivot)
        {
            FRanges = aRanges;
            FRules = aRules;
            FIsPivot = aIsPivot;
        }

        #region Properties
        /// <summary>
        /// Rules used to evaluate this conditional format.
        /// </summary>
        public TConditionalFormatRule[] Rules
        {
            get
            {
                return FRules;
            }
            set
            {
                FRules = value;
            }
        }

        /// <summary>
        /// Ranges of cells where this conditional format is applied.
        /// No overlapping should exits between different ranges of the same conditional format.
        /// </summary>
        public TXlsCellRange[] Ranges
        {
            get
            {
                return FRanges;
            }
            set
            {
                FRanges = value;
            }
        }

        /// <summary>
        /// True if this conditional format is part of a pivot table.
        /// </summary>
        public bool IsPivot
        {
            get
            {
                return FIsPivot;
            }
            set
            {
                FIsPivot = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns an error code that specifies whether this Conditional Format is valid or not.
        /// </summary>
        public CondFmtError CheckIsValid()
        {
            // Ranges are checked before rules, so a format with neither reports RangesNotDefined.
            if (FRanges == null || FRanges.Length == 0) return CondFmtError.RangesNotDefined;
            if (FRules == null || FRules.Length == 0) return CondFmtError.RulesNotDefined;

            for (int i = 0; i < FRanges.Length; i++)
            {
                TXlsCellRange r = FRanges[i];
                // Rows and columns are treated as 1-based: a Top or Left of 0 is rejected just
                // like a negative one. Ranges are checked in order and the first failing check is
                // returned, so one call reports at most one problem.
                if (r.Top <= 0) return CondFmtError.NegativeHeight;
                // The upper limits come from FlxConsts, so a range ending exactly on MaxRowCount
                // or MaxColCount is accepted; only going past it fails.
                if (r.Bottom > FlxConsts.MaxRowCount) return CondFmtError.TooManyRows;
                if (r.Bottom < r.Top) return CondFmtError.BottomLessThanTop;
                if (r.Left <= 0) return CondFmtError.NegativeWidth;
                if (r.Right > FlxConsts.MaxColCount) return CondFmtError.TooManyColumns;
                if (r.Right < r.Left) return CondFmtError.RightLessThanLeft;
            }

            for (int i = 0; i < FRules.Length; i++)
            {
                CondFmtError cfe = FRules[i].CheckIsValid();
                // Only errors ranked above FontBoldNotSupported in the enum reject the format;
                // codes at or below it are passed over here, so rules that report only those still
                // count as valid. Reordering CondFmtError changes which rule errors are fatal.
                if (cfe > CondFmtError.FontBoldNotSupported) return cfe;
            }

            return CondFmtError.None;
        }
        #endregion

        #region Equals & GetHash
        public override bool Equals(object obj)
        {
            TConditionalFormat cond = obj as TConditionalFormat;
            if (cond == null) return false;

            // A null array and an empty one compare as equal. When the other format has no ranges,
            // the result is decided here and the rules and IsPivot are never compared, so two
            // formats without ranges are equal whatever their rules.
            if (cond.Ranges == null || cond.Ranges.Length == 0) return Ranges == null || Ranges.Length == 0;
            // Ranges and rules must match position by position; the same ranges listed in another
            // order make the formats unequal.
            if (Ranges == null || cond.Ranges.Length != Ranges.Length) return false;
            for (int i = 0; i < Ranges.Length; i++)
            {
                if (!object.Equals(Ranges[i], cond.Ranges[i])) return false;
            }

            // Same shortcut as for the ranges: when the other format has no rules, this return
            // decides equality and IsPivot is not checked.
            if (cond.Rules == null || cond.Rules.Length == 0) return Rules == null || Rules.Length == 0;
            if (Rules == null || cond.Rules.Length != Rules.Length) return false;
            for (int i = 0; i < Rules.Length; i++)
            {
                if (!object.Equals(Rules[i], cond.Rules[i])) return false;
            }

            if (IsPivot != cond.IsPivot) return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Null entries are skipped, while Equals compares them through object.Equals. Ranges
            // and rules are folded in order with HashCoder, so the hash also depends on their
            // order, matching Equals.
            int hash = 0;
            if (Ranges != null)
                for (int i = 0; i < Ranges.Length; i++)
                {
                    if (Ranges[i] != null) hash = HashCoder.GetHash(hash, Ranges[i].GetHashCode());
                }
            if (Rules != null)
                for (int i = 0; i < Rules.Length; i++)
                {
                    if (Rules[i] != null) hash = HashCoder.GetHash(hash, Rules[i].GetHashCode());
                }

            hash = HashCoder.GetHash(hash, IsPivot.GetHashCode());
            return hash;
        }

        #endregion
    }

    /// <summary>
    /// Results of a DataBar evaluation.
    /// </summary>
    public struct TDrawingConditionalFormatDataBar
    {
        /// <summary>
        /// Every field is readonly and only set in the constructor, so a result cannot change after
        /// it is built.
        /// </summary>
        private readonly bool FHasDataBar;
        private readonly bool FHideValues;
        private readonly TUIRectangle FRectangle;
        private readonly TUIColor FFillColor;
        private readonly TUIColor FBorderColor;
        private readonly TUIColor FAxisColor;
        private readonly bool FIsGradient;
        private readonly bool FIsRightToLeft;

        public TDrawingConditionalFormatDataBar(bool aHasDataBar, bool aHideValues, TUIRectangle aRectangle, TUIColor aFillColor, TUIColor aBorderColor, TUIColor aAxisColor, bool aIsGradient, bool aIsRightToLeft )
        {
            FHasDataBar = aHasDataBar;
            FHideValues = aHideValues;
            FRectangle = aRectangle;
            FFillColor = aFillColor;
            FBorderColor = aBorderColor;
            FAxisColor = aAxisColor;
            FIsGradient = aIsGradient;
            FIsRightToLeft = aIsRightToLeft;
        }

        /// <summary>
        /// True if the cell should display a DataBar.
        /// </summary>
        public bool HasDataBar
        {
            get { return FHasDataBar; }
        }
        /// <summary>
        /// True if the value of the cell should be hidden and only the databar displayed.
        /// </summary>
        public bool HideValues
        {
            get { return FHideValues; }
        }
        /// <summary>
        /// Rectangle, in the coordinates of the cell, where the DataBar should be drawn.
        /// </summary>
        public TUIRectangle Rectangle
        {
            get { return FRectangle; }
        }
        /// <summary>
        /// Color to use for the fill of the DataBar.
        /// </summary>
        public TUIColor FillColor
        {
            get { return FFillColor; }
        }
        /// <summary>
        /// Color to use for the border of the DataBar.
        /// </summary>
        public TUIColor BorderColor
        {
            get { return FBorderColor; }
        }
        /// <summary>
        /// Color to use for the axis of the DataBar.
        /// </summary>
        public TUIColor AxisColor
        {
            get { return FAxisColor; }
        }
        /// <summary>
        /// Indicates whether the DataBar has a gradient fill or not. If false, <see cref="FillColor"/> will be used as a solid fill for the bar.
        /// </summary>
        public bool IsGradient
        {
            get { return FIsGradient; }
        }
        /// <summary>
        /// If false, the DataBar goes from left to right. Otherwise the direction should be from right to left.
        /// </summary>
        public bool IsRightToLeft
        {
            get { return FIsRightToLeft; }
        }
    }

    /// <summary>
    /// Results of an IconSet evaluation.
    /// </summary>
    public struct TDrawingConditionalFormatIconSet
    {
        private readonly bool FHasIcon;
        private readonly bool FHideValues;
        private readonly TConditionalFormatCustomIconDef FIcon;

        public TDrawingConditionalFormatIconSet(bool aHasIcon, TConditionalFormatCustomIconDef aIcon, bool aHideValues)
        {
            FHasIcon = aHasIcon;
            if (aHasIcon == false)
            {
                // With no icon, a fixed placeholder icon (ThreeArrows, index 0) is stored in place
                // of aIcon, so Icon is never left as aIcon when HasIcon is false. Callers should
                // test HasIcon before using Icon.
                FIcon = new TConditionalFormatCustomIconDef(TCondFmtIconSet.ThreeArrows, 0);
            }
            else
            {
                FIcon = aIcon;
            }
            FHideValues = aHideValues;
        }
        /// <summary>
        /// True if the cell should display an icon.
        /// </summary>
        public bool HasIcon
        {
            get { return FHasIcon; }
        }
        /// <summary>
        /// True if the value of the cell should be hidden and only the icon displayed.
        /// </summary>
        public bool HideValues
        {
            get { return FHideValues; }
        }
        /// <summary>
        /// Data of the icon that the cell should display.
        /// </summary>
        public TConditionalFormatCustomIconDef Icon
        {
            get { return FIcon; }
        }
    }

    /// <summary>
    /// Results of evaluating the conditional formats of a cell, used to draw it.
    /// </summary>
    public class TDrawingConditionalFormat
    {
        /// <summary>
        /// Contains the result of a DataBar evaluation
        /// </summary>
        public TDrawingConditionalFormatDataBar DataBar;
        /// <summary>
        /// Contains the result of an Icon evaluation
        /// </summary>
        public TDrawingConditionalFormatIconSet IconSet;
        
        /// <summary>
        /// Both parts are structs, so they are copied into the fields; changing a copy afterwards
        /// does not affect this object.
        /// </summary>
        public TDrawingConditionalFormat(TDrawingConditionalFormatDataBar aDataBar, TDrawingConditionalFormatIconSet aIconSet)
        {
            DataBar = aDataBar;
            IconSet = aIconSet;
        }
    }
}
