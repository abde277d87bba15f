/*
 * Describes a shape's border as an explicit line style plus an optional theme reference by
 * formatting type and color. GetLineFill resolves only the line's fill: it prefers the explicit
 * style's fill and otherwise looks in the theme's line style list. GetLineStyleWithDefault builds
 * a full TLineStyle from an optional explicit style and theme default info. Unset properties come
 * either from the theme line style or from fixed fallbacks. GetIdx turns HasLine and ThemeStyle
 * into a small integer.
 */
#region Using directives

using System;
using System.Diagnostics;
using FlexCel.Core;
using FlexCel.Render;

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// A Shape line, will be used to paint the border of a shape.
	/// </summary>
	public class TShapeLine
	{
		private bool FHasLine;
		private TLineStyle FLineStyle;

        private TDrawingColor? FThemeColor;
        private TFormattingType FThemeStyle;

		/// <summary>
		/// With no arguments, the line is shown and painted solid black.
		/// </summary>
		public TShapeLine()
		{
			FLineStyle = new TLineStyle(new TSolidFill(Colors.Black));
			FHasLine = true;
		}

		/// <summary>
		/// No theme color, so GetLineFill returns null when the line style has no fill of its own.
		/// </summary>
		public TShapeLine(bool aHasLine, TLineStyle aLineStyle) : this(aHasLine, aLineStyle, null, TFormattingType.SubtleRef)
		{
		}

		public TShapeLine(bool aHasLine, TLineStyle aLineStyle, TDrawingColor? aThemeColor, TFormattingType aThemeStyle)
		{
			FHasLine = aHasLine;
			FLineStyle = aLineStyle;
            FThemeColor = aThemeColor;
            FThemeStyle = aThemeStyle;
		}

		public TShapeLine Clone()
		{
		    // The line style is copied through its own Clone rather than shared; the theme color
		    // and style are plain values.
		    TLineStyle ls = FLineStyle == null ? null : FLineStyle.Clone();
		    return new TShapeLine(FHasLine, ls, FThemeColor, FThemeStyle);
		}

		/// <summary>
		/// True if the shape has its own line. Unneeded.
		/// </summary>
		public bool HasLine 
		{
			get 
			{
				return FHasLine;
			}
			set 
			{
				FHasLine = value;
			}
		}

		public TLineStyle LineStyle
		{
			get
			{
				return FLineStyle;
			}
			set
			{
				FLineStyle = value;
			}
		}

        public TFormattingType ThemeStyle
        {
            get { return FThemeStyle; }
            set { FThemeStyle = value; }
        }

        public TDrawingColor? ThemeColor
        {
            get { return FThemeColor; }
            set { FThemeColor = value; }
        }

        public TFillStyle GetLineFill(IFlexCelPalette aPalette)
        {
            // An explicit fill wins. Otherwise aPalette must be non-null, since its theme is read.
            if (LineStyle != null && LineStyle.Fill != null) return LineStyle.Fill;
			
            TThemeFormatScheme fs = aPalette.GetThemeNoClone().Elements.FormatScheme;
            TLineStyleList lsl = fs.LineStyleList;
            return GetFill(aPalette, lsl);			
        }

        private TFillStyle GetFill(IFlexCelPalette aPalette, TLineStyleList lsl)
        {
            // Returns null when there is no theme color. Out-of-range styles, negative ones
            // included through the uint cast, use the fill of the built-in default line style
            // after ReplacePhClr.
            if (ThemeColor == null) return null;

            if ((uint)ThemeStyle >= (uint)lsl.Count) return ReplacePhClr(TLineStyleList.GetDefaultLineStyle((int)ThemeStyle).Fill, ThemeColor.Value);

            return lsl.GetRealFillStyle(ThemeStyle, ThemeColor.Value);
        }

        internal static TLineStyle GetLineStyleWithDefault(IFlexCelPalette aPalette, TThemeDefaultInfo themeDefault, TLineStyle aLineStyle, bool UseThemeDefaults, out bool UsedThemeDefaults)
		{
			UsedThemeDefaults = false;

			TDrawingColor defaultColor = TDrawingColor.FromTheme(themeDefault.ThemeColor);
			// The theme line style is skipped when WidthMultiplier is 0, which leads to the fixed
			// fallbacks below.
			TLineStyle ts = themeDefault.WidthMultiplier == 0 ? null : GetThemeLineStyle(aPalette, themeDefault.FormattingType);
			// GetFillWithDefault sets UsedThemeDefaults. The branch for a null aLineStyle then
			// forces it to true.
			TFillStyle fill = GetFillWithDefault(aPalette, aLineStyle, themeDefault.ThemeColor, themeDefault.Tint, defaultColor, out UsedThemeDefaults);
			if (aLineStyle == null)
			{
				UsedThemeDefaults = true;
				// Without a theme style, only the fill is resolved; the width is fixed at 6350
				// with Center, Flat, Single, Solid and Round settings and no miter limit or
				// arrows.
				if (ts == null) return new TLineStyle(fill, 6350, TPenAlignment.Center, TLineCap.Flat, TCompoundLineType.Single, TLineDashing.Solid, TLineJoin.Round, null, null, null);
				else return new TLineStyle(
					ReplacePhClr(ts.Fill, defaultColor), 
					GetMultipliedWidth(ts.Width, themeDefault.WidthMultiplier),
					ts.PenAlign,
					ts.LineCap,
					ts.CompoundLineType,
					ts.Dashing,
					ts.Join,
					ts.MiterLim,
					ts.HeadArrow,
					ts.TailArrow
					);
			}

			// Each property left unset in aLineStyle is taken from the theme style, and the width
			// is scaled. Example: no explicit width, theme width 100 and multiplier 3 give 300.
			if (UseThemeDefaults && ts != null)
			{
				int? width = aLineStyle.Width.HasValue? aLineStyle.Width : GetMultipliedWidth(ts.Width, themeDefault.WidthMultiplier);
				TPenAlignment? penAlign = aLineStyle.PenAlign.HasValue? aLineStyle.PenAlign : ts.PenAlign;
				TLineCap? lineCap = aLineStyle.LineCap.HasValue? aLineStyle.LineCap : ts.LineCap;
				TCompoundLineType? compoundLineType = aLineStyle.CompoundLineType.HasValue? aLineStyle.CompoundLineType : ts.CompoundLineType;
				TLineDashing? dashing = aLineStyle.Dashing.HasValue? aLineStyle.Dashing : ts.Dashing;
				TLineJoin? join = aLineStyle.Join.HasValue? aLineStyle.Join : ts.Join;
				double? miterlim = aLineStyle.MiterLim.HasValue? aLineStyle.MiterLim : ts.MiterLim;
				TLineArrow? headArrow = aLineStyle.HeadArrow.HasValue? aLineStyle.HeadArrow : ts.HeadArrow;
				TLineArrow? tailArrow = aLineStyle.TailArrow.HasValue? aLineStyle.TailArrow : ts.TailArrow;
				
				return new TLineStyle(fill, width, penAlign, lineCap, compoundLineType, dashing, join, miterlim, headArrow, tailArrow);
			}
			else
			{
				// Here only width, pen alignment, compound type and dashing get fixed fallbacks
				// (9525, Center, Single, Solid). Cap, join, miter limit and arrows stay null when
				// unset.
				int? width = aLineStyle.Width.HasValue? aLineStyle.Width : 9525;
				TPenAlignment? penAlign = aLineStyle.PenAlign.HasValue? aLineStyle.PenAlign : TPenAlignment.Center;
				TLineCap? lineCap = aLineStyle.LineCap;
				TCompoundLineType? compoundLineType = aLineStyle.CompoundLineType.HasValue? aLineStyle.CompoundLineType : TCompoundLineType.Single;
				TLineDashing? dashing = aLineStyle.Dashing.HasValue? aLineStyle.Dashing : TLineDashing.Solid;
				TLineJoin? join = aLineStyle.Join;
				double? miterlim = aLineStyle.MiterLim;
				TLineArrow? headArrow = aLineStyle.HeadArrow;
				TLineArrow? tailArrow = aLineStyle.TailArrow;
				
				return new TLineStyle(fill, width, penAlign, lineCap, compoundLineType, dashing, join, miterlim, headArrow, tailArrow);
			}

		}

        /// <summary>
        /// A null fill fails the assert in debug builds and returns null in release builds.
        /// </summary>
        [Owner]
        private static TFillStyle ReplacePhClr(TFillStyle fill, TDrawingColor defaultColor)
        {
            if (fill == null)
            {
                Debug.Assert(false);
                return null;
            } 

            return fill.ReplacePhClr(defaultColor);
        }

		private static int? GetMultipliedWidth(int? Width, int WidthMultiplier)
		{
			// A null width stays null; otherwise it is multiplied, so 100 with multiplier 3 gives
			// 300.
			if (Width.HasValue) return Width.Value * WidthMultiplier;
			return Width;
		}

        /// <summary>
        /// An explicit fill wins. Otherwise, unless the theme color is None, a solid fill is made
        /// from the palette's theme color, tinted when Tint is below 1, and UsedThemeDefauts is set
        /// to true.
        /// </summary>
        private static TFillStyle GetFillWithDefault(IFlexCelPalette aPalette, TLineStyle aLineStyle, TThemeColor aThemeColor, double Tint, TDrawingColor defaultColor, out bool UsedThemeDefauts)
        {
            UsedThemeDefauts = false;
			
            if (aLineStyle != null && aLineStyle.Fill != null)
                return ReplacePhClr(aLineStyle.Fill, defaultColor);

            if (aThemeColor == TThemeColor.None) return null;

            TDrawingColor c = aPalette.GetColorTheme(aThemeColor);
            if (Tint < 1)
            {
                c = TDrawingColor.AddTransform(c, new TColorTransform(TColorTransformType.Tint, Tint));
            }

            UsedThemeDefauts = true;
            return new TSolidFill(c).ReplacePhClr(defaultColor);
        }
        
        private static TLineStyle GetThemeLineStyle(IFlexCelPalette aPalette, TFormattingType aThemeStyle)
		{
			// Types below SubtleRef have no theme line, and the uint cast sends negative values to
			// the default-style branch.
			if ((uint)aThemeStyle < (uint)TFormattingType.SubtleRef) return null;

			TThemeFormatScheme fs = aPalette.GetThemeNoClone().Elements.FormatScheme;
			TLineStyleList lsl = fs.LineStyleList;
			TLineStyle ts;
			if ((uint)aThemeStyle >= (uint)lsl.Count)
			{
				ts = TLineStyleList.GetDefaultLineStyle((int)aThemeStyle);
			}
			else
			{
				ts = lsl[aThemeStyle];
			}
			return ts;
		}

		
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(HasLine, FLineStyle, FThemeColor, FThemeStyle);
		}

        internal int GetIdx()
        {
            int incr = 0;
            // Example: HasLine with ThemeStyle value 2 gives 3, and no line gives 0. checked makes
            // an overflow throw OverflowException.
            if (HasLine) incr = checked((int)ThemeStyle + 1);
            return incr;
        }


    }
}
