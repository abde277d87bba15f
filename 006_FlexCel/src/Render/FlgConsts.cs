/*
 * Turns an Excel cell fill description into a brush for rendering. CreatePattern maps each pattern
 * style to a solid brush, a hatch brush or a gradient brush. For gradients, GetGradient picks a
 * linear or a path (rectangular) brush and uses GetInterpolationColors to turn the gradient's
 * stops into a color blend, resolving each stop color through the palette.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
	internal static class FlgConsts
	{
		internal static TUIBrush CreatePattern(TFlxPatternStyle Pattern, TUIColor ColorFg, TUIColor ColorBg, TExcelGradient GradientFill, TUIRectangle CellRect, IFlexCelPalette Palette, bool BlackAndWhite)
		{
			switch(Pattern)
			{
				// No fill gives a null brush, so callers must be ready to paint nothing.
				case TFlxPatternStyle.None: return null;
				case TFlxPatternStyle.Solid: return TUISolidBrush.Create(ColorFg);
				case TFlxPatternStyle.DarkHorizontal: return TUIHatchBrush.Create(TUIHatchStyle.LightHorizontal, ColorFg, ColorBg);
				case TFlxPatternStyle.DarkVertical: return TUIHatchBrush.Create(TUIHatchStyle.LightVertical, ColorFg, ColorBg);
				case TFlxPatternStyle.DarkDown: return TUIHatchBrush.Create(TUIHatchStyle.DarkDownwardDiagonal, ColorFg, ColorBg);
				case TFlxPatternStyle.DarkUp: return TUIHatchBrush.Create(TUIHatchStyle.DarkUpwardDiagonal, ColorFg, ColorBg);
				case TFlxPatternStyle.DarkGrid: return TUIHatchBrush.Create(TUIHatchStyle.LargeGrid, ColorFg, ColorBg);
				case TFlxPatternStyle.DarkTrellis: return TUIHatchBrush.Create(TUIHatchStyle.DiagonalCross, ColorFg, ColorBg);
				case TFlxPatternStyle.LightHorizontal: return TUIHatchBrush.Create(TUIHatchStyle.Horizontal, ColorFg, ColorBg);
				case TFlxPatternStyle.LightVertical: return TUIHatchBrush.Create(TUIHatchStyle.Vertical, ColorFg, ColorBg);
				case TFlxPatternStyle.LightDown: return TUIHatchBrush.Create(TUIHatchStyle.WideDownwardDiagonal, ColorFg, ColorBg);
				case TFlxPatternStyle.LightUp: return TUIHatchBrush.Create(TUIHatchStyle.WideUpwardDiagonal, ColorFg, ColorBg);
				case TFlxPatternStyle.LightGrid: return TUIHatchBrush.Create(TUIHatchStyle.Grid, ColorFg, ColorBg);
				case TFlxPatternStyle.LightTrellis: return TUIHatchBrush.Create(TUIHatchStyle.NarrowHorizontal, ColorFg, ColorBg); 
				// Gray125 and Gray0625 both produce the same SmallConfetti hatch, so they render
				// identically.
				case TFlxPatternStyle.Gray125: return TUIHatchBrush.Create(TUIHatchStyle.SmallConfetti, ColorFg, ColorBg); 
				case TFlxPatternStyle.Gray0625: return TUIHatchBrush.Create(TUIHatchStyle.SmallConfetti, ColorFg, ColorBg);
				case TFlxPatternStyle.Gray75: return TUIHatchBrush.Create(TUIHatchStyle.DarkVertical, ColorFg, ColorBg);
				case TFlxPatternStyle.Gray50: return TUIHatchBrush.Create(TUIHatchStyle.DottedDiamond, ColorFg, ColorBg); 
				case TFlxPatternStyle.Gray25: return TUIHatchBrush.Create(TUIHatchStyle.Wave, ColorFg, ColorBg);
				case TFlxPatternStyle.Gradient: return GetGradient(ColorFg, ColorBg, GradientFill, CellRect, Palette, BlackAndWhite);
					
				// Any pattern value not listed above is painted as a plain fill in the background
				// color, not the foreground one.
				default:
					return TUISolidBrush.Create(ColorBg);
			}
		}


		private static TUIBrush GetGradient(TUIColor ColorFg, TUIColor ColorBg, TExcelGradient GradientFill, TUIRectangle CellRect, IFlexCelPalette Palette, bool BlackAndWhite)
		{
			// Black-and-white output replaces every gradient with plain white, before the gradient
			// object is even looked at.
			if (BlackAndWhite) return TUISolidBrush.Create(Colors.White);
			// A gradient pattern without gradient data falls back to a solid foreground fill.
			if (GradientFill == null) return TUISolidBrush.Create(ColorFg);

			TUIColor firstColor = ColorFg;
			TUIColor lastColor = ColorBg;

			// With a single stop the end colors stay foreground and background, though
			// GetInterpolationColors still builds a one-entry blend from that stop.
			if (GradientFill.Stops != null && GradientFill.Stops.Length > 1) //change the first and last color from fore/background to those on stop
			{
				firstColor = GradientFill.Stops[0].Color.ToColor(Palette);
				lastColor = GradientFill.Stops[GradientFill.Stops.Length - 1].Color.ToColor(Palette);
			}

			switch(GradientFill.GradientType)
			{
				case TGradientType.Linear:
                    {
                        // The cast relies on GradientType matching the concrete gradient class; a
                        // mismatch throws InvalidCastException.
                        TExcelLinearGradient gr = (TExcelLinearGradient)GradientFill;
                        TUILinearGradientBrush br = TUILinearGradientBrush.Create(CellRect, firstColor, lastColor, gr.RotationAngle, false);
						
						TUIColorBlend blend = GetInterpolationColors(firstColor, lastColor, Palette, gr, false);
                        if (blend != null) br.InterpolationColors = blend;
                        return br;
                    }

				case TGradientType.Rectangular:
                    {
						TExcelRectangularGradient gr = (TExcelRectangularGradient)GradientFill;
						// Left and Top are fractions of the cell size, so with a cell at Left 10,
						// Width 100 and gr.Left 0.5 the center X is 10 + 0.5 * 100 = 60.
						TPointF center = new TPointF(CellRect.Left + gr.Left * CellRect.Width, CellRect.Top + gr.Top * CellRect.Height);
						TUIPathGradientBrush br = TUIPathGradientBrush.Create(false, CellRect, center);
						
						// The path brush paints the first color at the center point and the last
						// color at the rectangle's edge.
						br.CenterColor = firstColor;
						br.SurroundColor = lastColor;

						// The blend is inverted here because a path brush runs from the edge to
						// the center, while the stops run from the center to the edge.
						TUIColorBlend blend = GetInterpolationColors(firstColor, lastColor, Palette, gr, true);
                        if (blend != null) br.InterpolationColors = blend;
                        return br;
                    }
                default:
					return TUISolidBrush.Create(ColorFg);

			}
		}

		/// <summary>
		/// Returns null when there are no stops, otherwise one entry per stop, in the same order
		/// unless InvertColors is set.
		/// The linear caller passes false for InvertColors and the rectangular caller passes true.
		/// </summary>
		private static TUIColorBlend GetInterpolationColors(TUIColor Color1, TUIColor Color2, IFlexCelPalette Palette, TExcelGradient gr, bool InvertColors)
		{
			TUIColorBlend res = null;
			if (gr.Stops != null && gr.Stops.Length > 0)
			{
				res = new TUIColorBlend(gr.Stops.Length);
				for (int i = 0; i < gr.Stops.Length; i++)
				{
					res[i] = new TUIGradientStop(gr.Stops[i].Position, gr.Stops[i].Color.ToColor(Palette));
				}
				// The first and last colors are passed in so the blend can be completed at its two
				// ends when the stops do not already cover them.
				res.EnsureMinimumAndMaximum(Color1, Color2);

                if (InvertColors) res.InvertColorBlend();
			}
			return res;
		}
	}
}
