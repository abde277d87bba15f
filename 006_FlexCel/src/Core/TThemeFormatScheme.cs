using System;
using FlexCel.Core;

namespace FlexCel.Core
{
    /// <summary>
    /// Groups a formatting type, a theme color, a tint and a width multiplier to describe one
    /// default entry of a theme.
    /// </summary>
    internal struct TThemeDefaultInfo
    {
        public TFormattingType FormattingType;
        public TThemeColor ThemeColor;
        public double Tint;
        public int WidthMultiplier;

        public TThemeDefaultInfo(TFormattingType aFormattingType, TThemeColor aThemeColor, double aTint, int aWidthMultiplier)
        {
            FormattingType = aFormattingType;
            ThemeColor = aThemeColor;
            Tint = aTint;
            WidthMultiplier = aWidthMultiplier;
        }
    }
    /// <summary>
    /// Describes a Theme Formatting Scheme.
    /// </summary>
    public class TThemeFormatScheme
    {
        private string FName;
        private TFillStyleList FFillStyleList;
        private TLineStyleList FLineStyleList;
        private TEffectStyleList FEffectStyleList;
        private TFillStyleList FBkFillStyleList;

        /// <summary>
        /// Creates a new instance of Format scheme.
        /// </summary>
        public TThemeFormatScheme()
        {
            FFillStyleList = new TFillStyleList();
            FLineStyleList = new TLineStyleList();
            FEffectStyleList = new TEffectStyleList();
            FBkFillStyleList = new TFillStyleList();
            // All four lists start empty. The documented minimum of 3 entries for the fill, line
            // and background lists is not enforced by this class.
            FName = String.Empty;
        }

        /// <summary>
        /// Name of the Format scheme.
        /// </summary>
        public string Name
        {
            get
            {
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        /// <summary>
        /// Fill list. There must be 3 or more.
        /// </summary>
        public TFillStyleList FillStyleList
        {
            get
            {
                return FFillStyleList;
            }
        }

        /// <summary>
        /// Line list. There must be 3 or more.
        /// </summary>
        public TLineStyleList LineStyleList
        {
            get
            {
                return FLineStyleList;
            }
        }

        /// <summary>
        /// Effect list. It can be empty.
        /// </summary>
        public TEffectStyleList EffectStyleList
        {
            get
            {
                return FEffectStyleList;
            }
        }

        /// <summary>
        /// Background Fill List. There must be 3 or more.
        /// </summary>
        public TFillStyleList BkFillStyleList
        {
            get
            {
                return FBkFillStyleList;
            }
        }

        /// <summary>
        /// Returns a clone of this instance.
        /// </summary>
        internal TThemeFormatScheme Clone()
        {
            TThemeFormatScheme ret = new TThemeFormatScheme();
            ret.Name = Name;
            // Each list is cloned so that the copy and the original do not share list instances.
            ret.FFillStyleList = FFillStyleList.Clone();
            ret.FLineStyleList = FLineStyleList.Clone();
            ret.FEffectStyleList = FEffectStyleList.Clone();
            ret.FBkFillStyleList = FBkFillStyleList.Clone();
            return ret;
        }

 
        /// <summary>
        /// Clears the lists.
        /// </summary>
        internal void Clear()
        {
            // Clear empties the lists but keeps the same list objects, so references taken earlier
            // from the getters stay valid.
            FFillStyleList.Clear();
            FLineStyleList.Clear();
            FEffectStyleList.Clear();
            FBkFillStyleList.Clear();
        }

    }
}
