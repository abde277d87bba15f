/*
 * Describes a shape fill either as an explicit fill style or as a reference into the theme's fill
 * lists by formatting type and color. GetFill resolves it against a palette: an explicit style is
 * returned as it is. Otherwise the theme's normal or background fill list is chosen and
 * GetThemeFill picks the entry, using a built-in default when the style index is out of range.
 * GetFillStyleWithDefault serves callers that hold theme default info. GetIdx folds the fill flags
 * into a small integer.
 */
#region Using directives

using System;
using FlexCel.Render;
using FlexCel.Core;

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Shape level fill.
	/// </summary>
	public class TShapeFill
	{
		private bool FHasFill;
	    private TFillStyle FFillStyle;
		private TDrawingColor? FThemeColor;
		private TFormattingType FThemeStyle;
		private bool FUseThemeBk;

		/// <summary>
		/// Leaves ThemeColor null, so with no FillStyle, GetFill ends in a TNoFill.
		/// </summary>
		public TShapeFill(bool aHasFill, TFillStyle aFillStyle)
		{
            FFillStyle = aFillStyle;
			FHasFill = aHasFill;
		}

		public TShapeFill(TFillStyle aFillStyle, bool aHasFill, TFormattingType aThemeStyle, TDrawingColor? aThemeColor, bool aUseThemeBk) : this(aHasFill, aFillStyle)
		{
			FThemeStyle = aThemeStyle;
			FThemeColor = aThemeColor;
			FUseThemeBk = aUseThemeBk;
		}

		/// <summary>
		/// Shallow copy: the clone and the original share the same FillStyle object.
		/// </summary>
		public TShapeFill Clone()
		{
			return (TShapeFill)MemberwiseClone();
		}

		/// <summary>
		/// True if the shape has its own fill. Unneeded.
		/// </summary>
		public bool HasFill 
		{
			get 
			{
				return FHasFill;
			}
			set 
			{
				FHasFill = value;
			}
		}


		/// <summary>
		/// aPalette is read only when no explicit fill style is set. UseThemeBk switches the lookup
		/// from FillStyleList to BkFillStyleList.
		/// </summary>
		public TFillStyle GetFill(IFlexCelPalette aPalette)
		{
			if (FFillStyle != null) return FFillStyle;
			
			TThemeFormatScheme fs = aPalette.GetThemeNoClone().Elements.FormatScheme;
			TFillStyleList fsl = fs.FillStyleList;
			if (FUseThemeBk)
			{
				fsl = fs.BkFillStyleList;
			}
			return GetThemeFill(aPalette, fsl);			
		}
			
		internal TFillStyle GetThemeFill(IFlexCelPalette aPalette, TFillStyleList fsl)
		{
			// Without a theme color, an empty TNoFill is returned rather than null.
			if (FThemeColor == null) return new TNoFill();

			// The uint cast sends negative styles to the default path too. For example, -1 becomes
			// 4294967295, which is never below Count.
			if ((uint)FThemeStyle >= (uint)fsl.Count) return TFillStyleList.GetDefaultFillStyle((int)FThemeStyle).ReplacePhClr(FThemeColor.Value);

			return fsl.GetRealFillStyle(FThemeStyle, FThemeColor.Value); 
		}

		/// <summary>
		/// The default color is the theme color, with a tint transform added when Tint is below 1.
		/// UsedThemeDefaults is true only when aFillStyle was null and the theme supplied a fill.
		/// </summary>
		internal static TFillStyle GetFillStyleWithDefault(IFlexCelPalette aPalette, TThemeDefaultInfo themeDefault, TFillStyle aFillStyle, out bool UsedThemeDefaults)
		{
			UsedThemeDefaults = false;
			TDrawingColor defaultColor = TDrawingColor.FromTheme(themeDefault.ThemeColor);
			if (themeDefault.Tint < 1)
			{
				defaultColor = TDrawingColor.AddTransform(defaultColor, new TColorTransform(TColorTransformType.Tint, themeDefault.Tint));
			}

			if (aFillStyle == null)
			{
				TFillStyle fillStyle = GetThemeFillStyle(aPalette, themeDefault.FormattingType);
				if (fillStyle == null) return null;

				UsedThemeDefaults = true;
				return fillStyle.ReplacePhClr(defaultColor);
			}

			return aFillStyle.ReplacePhClr(defaultColor);
		}

		private static TFillStyle GetThemeFillStyle(IFlexCelPalette aPalette, TFormattingType aThemeStyle)
		{
			// Formatting types below SubtleRef have no theme fill, so the caller gets null and
			// returns null itself.
			if ((uint)aThemeStyle < (uint)TFormattingType.SubtleRef) return null;

			TThemeFormatScheme fs = aPalette.GetThemeNoClone().Elements.FormatScheme;
			TFillStyleList fsl = fs.FillStyleList;
			TFillStyle ts;
			if ((uint)aThemeStyle >= (uint)fsl.Count)
			{
				ts = TFillStyleList.GetDefaultFillStyle((int)aThemeStyle);
			}
			else
			{
				ts = fsl[aThemeStyle];
			}
			return ts;
		}
        

        public TFillStyle FillStyle
        {
            get { return FFillStyle; }
            set { FFillStyle = value; }
        }

        public TDrawingColor? ThemeColor
        {
            get { return FThemeColor; }
            set { FThemeColor = value; }
        }

        public TFormattingType ThemeStyle
        {
            get { return FThemeStyle; }
            set { FThemeStyle = value; }
        }

        public bool UseThemeBk
        {
            get { return FUseThemeBk; }
            set { FUseThemeBk = value; }
        }
        
        public override bool Equals(object obj)
        {
            TShapeFill s2 = obj as TShapeFill;
            if (s2 == null) return false;

            bool comp = 
                HasFill == s2.HasFill &&
                object.Equals(FFillStyle, s2.FFillStyle) &&
                object.Equals(FThemeColor, s2.FThemeColor) &&
                object.Equals(FThemeStyle, s2.FThemeStyle) &&
                FUseThemeBk == s2.UseThemeBk;
            return comp;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHashObj(HasFill, FFillStyle, FThemeColor, FThemeStyle, FUseThemeBk);
        }
        
        internal int GetIdx()
        {
            int incr = 0;
            // Example: HasFill with ThemeStyle value 2 and UseThemeBk gives 2 + 1 + 10 = 13. No
            // fill but UseThemeBk gives 10, and neither gives 0. checked makes an overflow throw
            // OverflowException.
            if (HasFill) incr = checked((int)ThemeStyle + 1);
            if (FUseThemeBk) incr = checked(incr + 10);
            return incr;
        }
    }
}
