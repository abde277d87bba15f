/*
 * DrawBase holds the context for drawing one shape: canvas, workbook, shape properties, shadow
 * info, coordinates and zoom. It turns the shape's stored fill and line options into brushes and
 * pens. Packed 32-bit colors are resolved by ColorFromLong, InternalColorFromLong and
 * GetSysIndexColor. These can call back into ColorFromLong for the shape's fill, line or shadow
 * color, under a depth limit. GetBrush picks a fill-style, gradient, texture or solid brush from
 * ShapeFill and the shadow style; gradients are built by GetBlending, then refocused by
 * ChangeFocus and smoothed by SpreadGradient. Instance overloads read the fields set by the
 * constructor, while the static helpers, including the flip routines, take everything as
 * arguments.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using FlexCel.Core;
using System.Diagnostics;
using System.IO;

namespace FlexCel.Render
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal partial class DrawBase
	{
		/// <summary>
		/// Creates a new instance to be used by the viewer
		/// </summary>
		/// <param name="aCanvas">Graphics to draw to, may be null.</param>
		/// <param name="aWorkbook">Workbook where the shape is located.</param>
		/// <param name="aShProp">Properties of the shape</param>
		/// <param name="aShadowInfo">Info about shadow on this shape.</param>
		/// <param name="aShapeCoords">Shape coordinates</param>
		/// <param name="aPrintingRect">Rectangle of the screen or page used for printing.</param>
		/// <param name="aClipping">Clipping region to use when rendering.</param>
		/// <param name="aZoom100">Zoom that will be used to scale the graphics.( 1 = 100%)</param>
		/// <param name="aReverseRightToLeftStrings">If true, Right to left strings will be shown as complex ones. This can be used to preserve arabic numbers during printing.</param>
		/// <param name="aRasterizeSVGImages">If true, scalable images will be rasterized.</param>
		/// <param name="aBlackAndWhite">True if we should treat colors as black and white on screen only (not when printing)</param>
		public DrawBase([Borrower] IFlxGraphics aCanvas, [Borrower] ExcelFile aWorkbook, [Borrower] TShapeProperties aShProp, [Borrower] TShadowInfo aShadowInfo,
			TUIRectangle aShapeCoords, TUIRectangle aPrintingRect, double aZoom100, TClippingStyle aClipping, bool aReverseRightToLeftStrings,
			bool aRasterizeSVGImages, bool aBlackAndWhite)
		{
			// The constructor only stores its arguments. Canvas may be null here, but
			// GetTextureBrush calls Canvas.GetMatrix, so texture fills need a real canvas.
			Canvas = aCanvas;
			Workbook = aWorkbook;
			ShProp = aShProp;
			ShadowInfo = aShadowInfo;
			ShapeCoords = aShapeCoords;
			PrintingRect = aPrintingRect;
			Zoom100 = aZoom100;
			Clipping = aClipping;
			ReverseRightToLeftStrings = aReverseRightToLeftStrings;
			RasterizeSVGImages = aRasterizeSVGImages;
			FBlackAndWhite = aBlackAndWhite;
		}
		[Borrower]
		public IFlxGraphics Canvas;
		[Borrower]
		public ExcelFile Workbook;
		[Borrower]
		public TShapeProperties ShProp;
		[Borrower]
		public TShadowInfo ShadowInfo;
		public TUIRectangle ShapeCoords;
		/// <summary>
		/// PrintingRect is readonly and can only be set by the constructor, unlike the other
		/// fields, which callers may reassign between draws.
		/// </summary>
		public readonly TUIRectangle PrintingRect;
		public TClippingStyle Clipping;
		public double Zoom100;
		public bool ReverseRightToLeftStrings;
		public bool RasterizeSVGImages;
		/// <summary>
		/// In the code shown here, only GetSimplePen reads this field.
		/// </summary>
		public bool FBlackAndWhite;

		/// <summary>
		/// Resolves a packed color, then overrides its alpha when Opacity is below 1. For example,
		/// Opacity 0.5 gives alpha Math.Round(127.5) = 128, keeping the resolved R, G and B.
		/// </summary>
		private static TUIColor ColorFromLong(ExcelFile Workbook, TShapeProperties ShProp, uint cl, double Opacity, bool bkg, out bool IsTransparent, int RecursionLevel)
		{
			TUIColor Clr = InternalColorFromLong(Workbook, ShProp, cl, bkg, out IsTransparent, RecursionLevel);
			// The threshold keeps an opacity of exactly 1, or one a hair under it from fixed-point
			// rounding, from replacing the color's own alpha.
			if (Opacity < 0.99999)
			{
				int NewAlpha = (int)Math.Round(Opacity * 255.0);
				return TUIColor.FromArgb(NewAlpha, Clr.R, Clr.G, Clr.B);
			}
			return Clr;
		}

		/// <summary>
		/// Decodes a packed color by testing bits 4 to 7 of the lowest byte, checked from the
		/// highest flag down. IsTransparent is set to false before any branch runs.
		/// </summary>
		private static TUIColor InternalColorFromLong(ExcelFile Workbook, TShapeProperties ShProp, uint cl, bool bkg, out bool IsTransparent, int RecursionLevel)
		{
			IsTransparent = false;
			int Red = (int)((cl & 0xf0) >> 0x4);
			// With flag 8 set, the low three bytes are read as R, G and B. For example, 0x00336699
			// gives R 0x99, G 0x66, B 0x33.
			if ((Red & 0x8) > 0) return TUIColor.FromArgb((int)(cl & 0xff), (int)((cl & 0xff00) >> 8), (int)((cl & 0xff0000) >> 0x10));
			// With flag 4, the low byte selects a named color or a palette entry. A low byte of
			// 0x45 falls to the default branch and becomes palette index 0x35 = 53.
			if ((Red & 0x4) > 0)
			{
				int ls = (int)(cl & 0xff);
				switch (ls)
				{
					case 0x00: return Colors.Black;
					case 0x01: return Colors.White;
					case 0x02: return Colors.Red;
					case 0x03: return Colors.Lime;
					case 0x04: return Colors.Blue;
					case 0x05: return Colors.Yellow;
					case 0x06: return Colors.Magenta;
					case 0x07: return Colors.Cyan;
					case 0x08: return TUISystemColors.WindowText;
					case 0x09: return Colors.Silver;

					case 0xF1: return TUISystemColors.WindowText;
					case 0xF4: return TUISystemColors.WindowText;
					case 0xF5: return TUISystemColors.Window;
					case 0xF6: return Colors.Black;
					case 0xF7: return TUISystemColors.Info;
					case 0xF8: return TUISystemColors.InfoText;
					default:
						ls -= 0x10; //Palette color;
						// Indices outside 1..ColorPaletteCount fall back to white for backgrounds
						// and black otherwise, so a bad index never throws.
						return (ls > 0 && ls <= Workbook.ColorPaletteCount) ? Workbook.GetColorPalette(ls) : (bkg ? Colors.White : Colors.Black);
				}
			}

			// With flag 2, the value goes to GetSysIndexColor, which can refer to other colors of
			// the same shape.
			if ((Red & 0x2) > 0)
			{
				return GetSysIndexColor(Workbook, ShProp, cl, RecursionLevel);
			}

			// When no flag is set, the value is decoded as plain R, G, B, exactly like the flag-8
			// branch.
			return TUIColor.FromArgb((int)(cl & 0xff), (int)((cl & 0xff00) >> 8), (int)((cl & 0xff0000) >> 0x10));
		}


		/// <summary>
		/// Maps an index from 0x00 to 0x13 onto a TUISystemColors entry. Index 0x14 and every other
		/// value give TUIColor.Empty.
		/// </summary>
		private static TUIColor GetSystemColor(long cl)
		{
			switch(cl)
			{
				case 0x00: return TUISystemColors.Control;
				case 0x01: return TUISystemColors.WindowText;
				case 0x02: return TUISystemColors.Menu;
				case 0x03: return TUISystemColors.Highlight;
				case 0x04: return TUISystemColors.HighlightText;
				case 0x05: return TUISystemColors.ActiveCaptionText;
				case 0x06: return TUISystemColors.ActiveCaption;
				case 0x07: return TUISystemColors.ControlLight;
				case 0x08: return TUISystemColors.ControlDark;
				case 0x09: return TUISystemColors.ControlText;
				case 0x0A: return TUISystemColors.GrayText;
				case 0x0B: return TUISystemColors.InactiveCaption;
				case 0x0C: return TUISystemColors.InactiveCaptionText;
				case 0x0D: return TUISystemColors.Info;
				case 0x0E: return TUISystemColors.InfoText;
				case 0x0F: return TUISystemColors.MenuText;
				case 0x10: return TUISystemColors.ScrollBar;
				case 0x11: return TUISystemColors.Window;
				case 0x12: return TUISystemColors.WindowFrame;
				case 0x13: return TUISystemColors.ControlLightLight;
				case 0x14: return TUIColor.Empty;
			}
			return TUIColor.Empty;

		}

		/// <summary>
		/// Adds p to one channel and clamps the sum to 0..255. For example, 200 + 100 gives 255,
		/// and 30 - 50 gives 0.
		/// </summary>
		private static int ChangeComponent(int R, int p)
		{
			int res = R + p;
			if (res < 0) res = 0;
			if (res > 255) res = 255;
			return res;
		}
		
		private static TUIColor ChangeColor(TUIColor Clr, int p)
		{
			return TUIColor.FromArgb(Clr.A, ChangeComponent(Clr.R, p), ChangeComponent(Clr.G, p), ChangeComponent(Clr.B, p));
		}
		private static TUIColor ChangeColor(TUIColor Clr, int p1, int p2, int p3)
		{
			return TUIColor.FromArgb(Clr.A, ChangeComponent(Clr.R, p1), ChangeComponent(Clr.G, p2), ChangeComponent(Clr.B, p3));
		}

		/// <summary>
		/// Scales one channel by p, truncates and clamps it. DarkColor applies this to each
		/// channel; LightColor applies it to the distance from 255.
		/// </summary>
		private static int Light(int C, double p)
		{
			int res = (int)(C * p);
			if (res < 0) return 0; else if (res > 255) return 255; else return res;
		}
		private static TUIColor DarkColor(TUIColor Clr, double p)
		{
			return TUIColor.FromArgb(Clr.A, Light(Clr.R, p), Light(Clr.G, p), Light(Clr.B, p));
		}
		/// <summary>
		/// Moves each channel toward white. With p 0.502 and R 100, the result is 255 - (int)(155 *
		/// 0.502) = 255 - 77 = 178; alpha is kept.
		/// </summary>
		private static TUIColor LightColor(TUIColor Clr, double p)
		{
			return TUIColor.FromArgb(Clr.A, 255 - Light(255 - Clr.R, p), 255 - Light(255 - Clr.G, p), 255 - Light(255 - Clr.B, p));
		}
		
		/// <summary>
		/// The lowest byte chooses a base color, the third byte chooses how to modify it, and the
		/// top byte (tint) is the amount. Base choices 0 to 5 re-enter ColorFromLong with the
		/// shape's fill, line or shadow option.
		/// </summary>
		private static TUIColor GetSysIndexColor(ExcelFile Workbook, TShapeProperties ShProp, long cl, int RecursionLevel)
		{
			// Each nested lookup passes RecursionLevel + 1. A fill color that leads back to itself
			// therefore stops here with Empty instead of overflowing the stack.
			if (RecursionLevel > 10) return TUIColor.Empty;
			// If the top nibble is all ones, the whole value is a system color index, and no base
			// or modification step is applied.
			if ((cl & 0xf0000000) == 0xf0000000)
				return GetSystemColor(cl); 
			
			TUIColor Clr = TUIColor.Empty;
			if ((cl & 0x0f000000) == 0x0f000000) Clr = GetSystemColor(cl & 0x00ffffff);

			// This sets Clr from the low bytes as R, G, B; a matching case in the switch below
			// replaces it.
			if ((cl & 0x00ffffff) <= 0x00fffffe) //rgb, scheme or system
				Clr = TUIColor.FromArgb((int)(cl & 0xff), (int)((cl & 0xff00) >> 8), (int)((cl & 0xff0000) >> 0x10));

			// The top byte is reused as the amount for every modification below. It ranges from 0
			// to 255.
			int tint = (int)((cl & 0xff000000) >> 24);
			bool dummy;
			switch (cl & 0xff)
			{
				case 0: //Fill color
					Clr = ColorFromLong(Workbook, ShProp, (uint)ShProp.ShapeOptions.AsLong(TShapeOption.fillColor, 0), ShProp.ShapeOptions.As1616(TShapeOption.fillOpacity, 1), false, out dummy, RecursionLevel +1);
					break;
				case 1: //Line or fill color
					if(ShProp.ShapeOptions.AsBool(TShapeOption.fUseShapeAnchor, false, 0x030000))
						Clr = ColorFromLong(Workbook, ShProp, (uint)ShProp.ShapeOptions.AsLong(TShapeOption.fillColor, 0), ShProp.ShapeOptions.As1616(TShapeOption.fillOpacity, 1), false, out dummy, RecursionLevel +1);
					else
						Clr = ColorFromLong(Workbook, ShProp, (uint)ShProp.ShapeOptions.AsLong(TShapeOption.lineColor, 0), ShProp.ShapeOptions.As1616(TShapeOption.lineOpacity, 1), false, out dummy, RecursionLevel +1);
					break;
				case 2://Line color
					Clr = ColorFromLong(Workbook, ShProp, (uint)ShProp.ShapeOptions.AsLong(TShapeOption.lineColor, 0), ShProp.ShapeOptions.As1616(TShapeOption.lineOpacity, 1), false, out dummy, RecursionLevel +1);
					break;
				case 3: //Shadow color
					Clr = ColorFromLong(Workbook, ShProp, (uint)ShProp.ShapeOptions.AsLong(TShapeOption.shadowColor, 0), ShProp.ShapeOptions.As1616(TShapeOption.shadowOpacity, 1), false, out dummy, RecursionLevel +1);
					break;
				case 4://White
					Clr = Colors.White;
					break;
				case 5://Black
					Clr = ColorFromLong(Workbook, ShProp, (uint)ShProp.ShapeOptions.AsLong(TShapeOption.shadowColor, 0), 0, false, out dummy, RecursionLevel +1);
					break;
				case 0x7f:  //uses hslClr, Not supported on spreadsheets.
					break;

				case 0x0d://Document background
					Clr = Colors.White;
					break;
				case 0x0f: //Text color.
					Clr = Colors.White;
					break;
			}

			// The whole third byte must equal one of these values; any other value leaves Clr as
			// chosen above. Darker with tint 128 turns R 200 into (int)(200 * 128 / 255) = 100.
			switch (cl & 0x00ff0000)
			{
				case 0x00010000: //Darker
					Clr = DarkColor(Clr, tint/255.0);
					break;
				case 0x00020000://lighter
					Clr = LightColor(Clr, tint/255.0);
					break;
				case 0x00030000://Add
					Clr = ChangeColor(Clr, tint);
					break;
				case 0x00040000://Complement
					Clr = ChangeColor(Clr, 255-tint);
					break;
				case 0x00050000://Gray
					// Starts from a gray of level tint and adds the base channels, clamped. With
					// tint 100 and R 200, the red channel becomes 255.
					Clr = ChangeColor(TUIColor.FromArgb(tint, tint, tint), (int)Clr.R, (int)Clr.G, (int)Clr.B);
					break;
				case 0x00060000:
					// Each channel becomes 255 if it is below tint and 0 otherwise, giving a
					// black-and-white threshold of the color.
					int r = (Clr.R < tint)? 255 : 0;
					int g = (Clr.G < tint)? 255 : 0;
					int b = (Clr.B < tint)? 255 : 0;
					Clr = TUIColor.FromArgb(Clr.A, r, g, b); //inverse gray
					break;
			}

			// Flag 0x40 inverts each channel by XOR with 0xFF, and flag 0x80 inverts it by
			// subtracting from 0xFF. Both rebuild the color from R, G and B only.
			if ((cl & 0x00400000) == 0x00400000)
				Clr = TUIColor.FromArgb(Clr.R ^ 0xFF, Clr.G ^ 0xFF, Clr.B ^ 0xFF);


			if ((cl & 0x00800000) == 0x00800000)
				Clr = TUIColor.FromArgb(0xFF - Clr.R, 0xFF - Clr.G, 0xFF - Clr.B);

			return Clr;
		}

		/// <summary>
		/// Lines are drawn for every viewer shadow pass. For a bitmap pass they are drawn only when
		/// the shape also has a brush.
		/// </summary>
		protected bool DrawLines(bool HasBrush)
		{
			return ShadowInfo.Style == TShadowStyle.InViewer || (HasBrush && ShadowInfo.Style == TShadowStyle.InBitmap);
		}

		/// <summary>
		/// Mirrors a blend around FillFocus, giving 2n-1 stops. Stops [0:A, 1:B] with focus 0.5
		/// become [0:B, 0.5:A, 1:B]; the middle index is written twice with the same value.
		/// </summary>
		private static TUIColorBlend ChangeFocus(TUIColorBlend Orig, double FillFocus)
		{
			int nm1 = Orig.Count;
			TUIColorBlend Blend = new TUIColorBlend(nm1 * 2 - 1);
			for (int i = 0; i < nm1; i++)
			{
				Blend[i] = new TUIGradientStop((1 - Orig[nm1 - i - 1].Position) * FillFocus, Orig[nm1 - 1 - i].Color);
				Blend[nm1 * 2 - 2 - i] = new TUIGradientStop(FillFocus + Orig[nm1 - i - 1].Position * (1 - FillFocus), Orig[nm1 - 1 - i].Color);
			}
			return Blend;
		}

		/// <summary>
		/// Builds the color stops for a legacy gradient. Without extra values it makes two stops
		/// from the two colors. With them, each stop is 6 bytes: a packed color, then a 16-bit
		/// position.
		/// </summary>
		private static TUIColorBlend GetBlending(ExcelFile Workbook, TShapeProperties ShProp, byte[] Values, double OpacityOrg, double OpacityDest, byte[] OpacityMid, double FillFocus, bool InvertColorsAndPos, bool MirrorFocus, TUIColor Color1, TUIColor Color2, bool IsRadial) 
		{
			int nm1 = 2;
			
			if (Values != null && Values.Length > 1)
			{
				// For a Values array of length 14, this gives (14 - 2) / 6 = 2 stops.
				nm1 = (Values.Length - 2) / 6;
			}

			TUIColorBlend Blend = new TUIColorBlend(nm1);
			bool NoValues = Values == null || Values.Length <= 1;
			TUIColor FirstColor = InvertColorsAndPos ? Color2 : Color1;
			TUIColor LastColor = InvertColorsAndPos ? Color1 : Color2;

			int p = 0;

			for (int i = 0; i < nm1; i++)
			{
				bool IsTransparent;
				double Opacity;
				// Opacity comes from the per-stop alpha array only when it has exactly one entry
				// per stop. Otherwise it is interpolated, so Org 1 and Dest 0 over 3 stops give 1,
				// 0.5 and 0.
				if (OpacityMid == null || OpacityMid.Length != nm1)
					Opacity = OpacityOrg + (OpacityDest - OpacityOrg) * i / (nm1 - 1.0);
				else
					Opacity = OpacityMid[i] / 255.0;

				TUIColor C = NoValues ? (i == 0 ? FirstColor : LastColor) : ColorFromLong(Workbook, ShProp, BitConverter.ToUInt32(Values, p), Opacity, false, out IsTransparent, 1 + 0);
				// A stored position of 0x8000 becomes 32768 / 65536 = 0.5.
				double fPos = NoValues ? i / (nm1 - 1.0) : BitConverter.ToUInt16(Values,p + 4) / 65536.0;

				// Radial blends are filled back to front with 1 - position, so their positions
				// still rise from 0 to 1, measured from the other end.
				if (IsRadial)
				{
					Blend[nm1 - 1 - i] = new TUIGradientStop(1.0 - fPos, C);}
				else
				{
					Blend[i] = new TUIGradientStop(fPos, C);
				}
				p += 6;
			}

			Blend.EnsureMinimumAndMaximum(FirstColor, LastColor);


			if (InvertColorsAndPos)
			{
				Blend.InvertColorBlend();
			}
            // Focus is applied only strictly inside 0..1. A focus of 0 or 1 leaves the blend as it
            // is.
            if (double.IsNaN(FillFocus) == false && FillFocus >= 0.00001 && FillFocus <= 0.99999)
			{
				bool mirrorFocus = MirrorFocus;
				if (InvertColorsAndPos)
				{
					mirrorFocus = !mirrorFocus;
				}
				double aFocus = mirrorFocus ? FillFocus : 1 - FillFocus; ;
				Blend = ChangeFocus(Blend, aFocus);
			}
			return Blend;
		}

		/// <summary>
		/// Reads the legacy gradient options and returns a radial path brush for zoom and title
		/// fills, or a linear brush otherwise. It returns null when the bounds have no area.
		/// </summary>
		internal static TUIBrush GetGradientBrush([Borrower] ExcelFile Workbook, [Borrower] TShapeProperties ShProp, TUIRectangle Coords, TFillType FillType)
		{
			TUIRectangle Bnds = Coords;
			// When the shape anchor flag is set, the gradient spans the stored geometry bounds
			// instead of the drawn coordinates.
			if (ShProp.ShapeOptions.AsBool(TShapeOption.fUseShapeAnchor, false, 0x030000))
			{
				Bnds = TUIRectangle.FromLTRB(ShProp.ShapeOptions.AsInt32(TShapeOption.geoLeft, 0),
				ShProp.ShapeOptions.AsInt32(TShapeOption.geoTop, 0),
				ShProp.ShapeOptions.AsInt32(TShapeOption.geoRight, 0),
				ShProp.ShapeOptions.AsInt32(TShapeOption.geoBottom, 0));
			}
			if (Bnds.Width <= 0 || Bnds.Height <= 0) return null;

			double FillOpacity = ShProp.ShapeOptions.As1616(TShapeOption.fillOpacity, 1);

			bool IsTransparent;
			// Printing in black and white replaces both gradient colors with white.
			TUIColor Color1 = Workbook.PrintBlackAndWhite ? Colors.White : ColorFromLong(Workbook, ShProp, ShProp.ShapeOptions.AsUInt32(TShapeOption.fillColor, 0), FillOpacity, false, out IsTransparent, 1 + 0);

			double FillBackOpacity = ShProp.ShapeOptions.As1616(TShapeOption.fillBackOpacity, 1);
			TUIColor Color2 = Workbook.PrintBlackAndWhite ? Colors.White : ColorFromLong(Workbook, ShProp, ShProp.ShapeOptions.AsUInt32(TShapeOption.fillBackColor, 0), FillBackOpacity, false, out IsTransparent, 1 + 0);

			bool IsRadial =  FillType == TFillType.zoom || FillType == TFillType.shapeTitleDefault;
            // Radial fills use a fixed angle of 180. Other fills bring the stored angle into the
            // open range -360..360 before the angle checks below.
            double FillAngle = IsRadial ? 180 : ShProp.ShapeOptions.As1616(TShapeOption.fillAngle, 0);
			while (FillAngle <= -360) FillAngle = FillAngle + 360.0;
			while (FillAngle >= 360) FillAngle = FillAngle - 360.0;

			// fillFocus is an integer percent. A negative value, or one above 100, flips the
			// inversion and mirror flags and is then taken as its magnitude or as 100.
			double FillFocus = ShProp.ShapeOptions.AsInt32(TShapeOption.fillFocus, 0);
			bool InvertColorsAndPos = IsRadial;
			bool MirrorFocus = FillType == TFillType.shade;
			if (FillFocus < 0)
			{
				FillFocus = -FillFocus;
				InvertColorsAndPos = !InvertColorsAndPos;
				MirrorFocus = !MirrorFocus;
			}

			if (FillFocus > 100)
			{
				FillFocus = 100;
				InvertColorsAndPos = !InvertColorsAndPos;
				MirrorFocus = !MirrorFocus;
			}

			// This converts the percent to the fraction GetBlending expects. 50 gives 0.5, -30
			// gives 0.7 with the flags flipped, and 0 gives 1, which leaves the focus step out.
			FillFocus = 100 - FillFocus;
			FillFocus = FillFocus / 100;

			// Angles above 180 are drawn by inverting the colors instead of turning the gradient
			// further.
			if (FillAngle > 180.0)
			{
				InvertColorsAndPos = !InvertColorsAndPos;
			}
			


			// Opacities are swapped together with the colors, so each color keeps its own opacity.
			if (InvertColorsAndPos)
			{
				SwapColors(ref FillOpacity, ref Color1, ref FillBackOpacity, ref Color2);
			}

			byte[] GrValues = ShProp.ShapeOptions.AsByteArray(TShapeOption.fillColorExt);

			byte[] FillOpacityMid = ShProp.ShapeOptions.GetGradientStopAlpha();

			bool rotateWithShape = true;

			switch (FillType)
			{
				case TFillType.zoom:
				{
					double fLeft = ShProp.ShapeOptions.As1616(TShapeOption.fillToLeft, 0);
					double fTop = ShProp.ShapeOptions.As1616(TShapeOption.fillToTop, 0);

					TPointF aCenter = new TPointF(Coords.Left + fLeft * Coords.Width, Coords.Top + fTop * Coords.Height);
					
					TUIPathGradientBrush gbrush = TUIPathGradientBrush.Create(false, Bnds, aCenter);
					gbrush.CenterColor = Color1;
					gbrush.SurroundColor = Color2;
					// A smooth blend is built only for black-and-white printing, stored stops or a
					// focus other than 0. Otherwise a two-color 400-stop spread from surround to
					// center is used.
					if (Workbook.PrintBlackAndWhite || (GrValues != null && GrValues.Length > 0) || FillFocus != 0)
					{
						gbrush.InterpolationColors = SpreadGradient(GetBlending(Workbook, ShProp, GrValues, FillOpacity, FillBackOpacity, FillOpacityMid, FillFocus, InvertColorsAndPos, MirrorFocus, Color1, Color2, IsRadial));
					}
					else
					{
						gbrush.InterpolationColors = SpreadGradient(Color2, Color1, 0, 1);
					}
					return gbrush;}
				case TFillType.shapeTitleDefault:
				{

					// For title fills, the focus options are read as 16.16 fractions and used as
					// the center, relative to Coords.
					double fLeft = ShProp.ShapeOptions.As1616(TShapeOption.fillFocus, 1);
					double fTop = ShProp.ShapeOptions.As1616(TShapeOption.fillFocusY, 1);
					TPointF aCenter = new TPointF(Coords.Left + fLeft * Coords.Width, Coords.Top + fTop * Coords.Height);
					TUIPathGradientBrush gbrush = TUIPathGradientBrush.Create(false, Bnds, aCenter);
					gbrush.CenterColor = Color1;
					gbrush.SurroundColor = Color2;
					if (GrValues != null && GrValues.Length > 0)
					{
						gbrush.InterpolationColors = SpreadGradient(GetBlending(Workbook, ShProp, GrValues, FillOpacity, FillBackOpacity, FillOpacityMid, FillFocus, InvertColorsAndPos, MirrorFocus, Color1, Color2, IsRadial));
					}
					else
					{
						gbrush.InterpolationColors = SpreadGradient(Color2, Color1, 0, 1); 
					}
					return gbrush;
				}
			}

			{
				// The linear angle is turned by -90 and mirrored, then corrected for shape
				// rotation. FillAngle 90 with no rotation gives -180.
				double fAngle = GetFillAngleWithRotation(ShProp, rotateWithShape, -FillAngle - 90);
                TUILinearGradientBrush brush = TUILinearGradientBrush.Create(Bnds, Color1, Color2, fAngle, FillType == TFillType.gradient);
                if (GrValues != null && GrValues.Length > 0)
                {
                    brush.InterpolationColors = SpreadGradient(GetBlending(Workbook, ShProp, GrValues, FillOpacity, FillBackOpacity, FillOpacityMid, FillFocus, InvertColorsAndPos, MirrorFocus, Color1, Color2, IsRadial));
                }
                else
                {
                    brush.InterpolationColors = SpreadGradient(Color1, Color2, 0, 1);
                }

                return brush;
			}
		}


		/// <summary>
		/// Subtracts the shape's rotation from the gradient angle. With exactly one flip the
		/// rotation is negated, so rotation 30 with FlipH alone adds 30.
		/// </summary>
		private static double GetFillAngleWithRotation(TShapeProperties ShProp, bool RotateWithShape, double FinalAngle)
		{
			if (ShProp != null && RotateWithShape)
			{
				double rot = ShProp.ShapeOptions.As1616(TShapeOption.Rotation, 0);
				if (ShProp.FlipH ^ ShProp.FlipV) rot = -rot;
				return FinalAngle - rot;
			}
			else
				return FinalAngle;
		}
		private static void SwapColors(ref double FillOpacity, ref TUIColor Color1, ref double FillBackOpacity, ref TUIColor Color2)
		{
			TUIColor tc = Color1;
			Color1 = Color2;
			Color2 = tc;
			double dp = FillBackOpacity;
			FillBackOpacity = FillOpacity;
			FillOpacity = dp;
		}

		/// <summary>
		/// Loads the texture picture from the shape. It scales its size by Zoom100 and fills Attr
		/// with coloring or transparency.
		/// </summary>
		internal static TUIImage GetTextureImage([Borrower] ExcelFile Workbook, [Borrower] TShapeProperties ShProp, TFillType FillType, out TUIImageAttributes Attr, out double w, out double h, double Zoom100)
		{
			using (Stream str = ShProp.GetTextureImageStream(Workbook, FillType, true, out Attr, out w, out h))
			{
				if (str == null) return null;
				TUIImage img = TUIImage.FromStream(str);
				// When the stored size is zero after zooming, the picture's own size in points is
				// used instead, without zoom.
				h *= Zoom100;
				w *= Zoom100;
				if (w == 0 || h == 0)
				{
					w = img.WidthInPoints;
					h = img.HeightInPoints;
				}

				
				double FillOpacity = ShProp.ShapeOptions.As1616(TShapeOption.fillOpacity, 1);
				// Pattern fills recolor the image with the fore and back fill colors, both at the
				// fill opacity. Other textures only get transparency when opacity is below 1.
				if (FillType == TFillType.pattern)	
				{
					bool IsTransparent;
					TUIColor ForeColor = ColorFromLong(Workbook, ShProp, ShProp.ShapeOptions.AsUInt32(TShapeOption.fillColor, 0), FillOpacity, false, out IsTransparent, 1 + 0);
					TUIColor BackColor = ColorFromLong(Workbook, ShProp, ShProp.ShapeOptions.AsUInt32(TShapeOption.fillBackColor, 0), FillOpacity, false, out IsTransparent, 1 + 0);

					TUIImageAttributes.ColorImage(ref Attr, ForeColor, BackColor);
				}
				else if (FillOpacity < 1.0)
				{
					TUIImageAttributes.MakeTransparent(ref Attr, FillOpacity);
				}

				return img;

			}
		}

		/// <summary>
		/// Builds a texture brush from the shape's fill image. It returns null when the shape has
		/// no texture stream.
		/// </summary>
		internal static TUIBrush GetTextureBrush([Borrower] IFlxGraphics Canvas, [Borrower] ExcelFile Workbook, [Borrower] TShapeProperties ShProp, TFillType FillType, TUIRectangle Coords, double Zoom100)
		{
			TUIImage img1 = null;
			TUIImageAttributes Attr = null;
			try
			{
				double coordw;
				double coordh;
				img1 = GetTextureImage(Workbook, ShProp, FillType, out Attr, out coordw, out coordh, Zoom100);
				if (img1 == null) return null;


				using (TUIImage img = img1.GetTextureBitmap(Attr))
				{

					double[] atm = GetAtm(FillType, ref Coords, Zoom100, img);

					return TUITextureBrush.Create(img, atm, Canvas.GetMatrix());
				}
			}
			finally
			{
				// Runs on every exit, including the early null return and exceptions, so the
				// loaded image and attributes are always released.
				if (img1 != null) img1.Dispose();
				if (Attr != null) Attr.Dispose();
			}
		}

		/// <summary>
		/// Gets the atm matrix to be used when filling an image thru a brush.
		/// </summary>
		public static double[] GetAtm(TFillType FillType, ref TUIRectangle Coords, double Zoom100, TUIImage img1)
		{
			// Entries 0 and 3 are the x and y scales and entries 4 and 5 the offset. Entries 1 and
			// 2 stay 0, so there is no rotation or skew.
			double[] atm = new double[6];
			atm[4] = Coords.Left;
			atm[5] = Coords.Top;
			// Stretch scales the image to the box, so a 50x25 image in a 200x100 box gets 4 and 4.
			// A stretch with any zero size falls through to the fixed 2 and 3 scales.
			if (FillType == TFillType.stretch && img1.Width > 0 && img1.Height > 0 && Coords.Height > 0 && Coords.Width > 0)
			{
				atm[0] = Coords.Width / img1.Width;
				atm[3] = Coords.Height / img1.Height;
			}
			else if (FillType == TFillType.picture)
			{
				atm[0] = Zoom100;
				atm[3] = Zoom100;
			}
			else //pattern
			{
				atm[0] = 2.0;  //Dunno why 2,3...
                atm[3] = 3.0;
			}
			return atm;
		}

		/// <summary>
		/// The solid fill color turns white for black-and-white printing. Shadow passes beyond
		/// InBitmap use the shadow color instead of the fill.
		/// </summary>
		internal static TUIBrush GetSolidBrush(ExcelFile Workbook, TShapeProperties ShProp, TShadowInfo ShadowInfo, TPathFillMode PathFillMode)
		{
			double fillOpacity = ShProp.ShapeOptions.As1616(TShapeOption.fillOpacity, 1);
			bool IsTransparent = false;
			TUIColor c = Workbook.PrintBlackAndWhite ? Colors.White : ColorFromLong(Workbook, ShProp, ShProp.ShapeOptions.AsUInt32(TShapeOption.fillColor, 0), fillOpacity, false, out IsTransparent, 1 + 0);
			// An invisible fill on the viewer pass returns no brush instead of painting.
			if (ShadowInfo.Style == TShadowStyle.InViewer && IsTransparent) return null;
			if ((int)ShadowInfo.Style > (int)TShadowStyle.InBitmap)
			{
				c = GetShadowColor(Workbook, ShProp, ShadowInfo, out IsTransparent);
				if (IsTransparent) return null;

			}
			// A None fill mode means the path must not be filled at all, so no brush is returned.
			if (ChangePathFillMode(ref c, PathFillMode))
				return null;

			return TUISolidBrush.Create(c);
		}

		/// <summary>
		/// Returns true only for None. Darken scales channels by 0.75, so 200 becomes 150; Lighten
		/// moves them 60% of the way toward white.
		/// </summary>
		private static bool ChangePathFillMode(ref TUIColor aColor, TPathFillMode PathFillMode)
		{
			switch (PathFillMode)
			{
				case TPathFillMode.Norm:
					break;
				case TPathFillMode.None:
					return true;
				case TPathFillMode.Lighten:
					aColor = LightColor(aColor, 0.6);
					break;
				case TPathFillMode.LightenLess:
					aColor = LightColor(aColor, 0.4);
					break;
				case TPathFillMode.Darken:
					aColor = DarkColor(aColor, 0.75);
					break;
				case TPathFillMode.DarkenLess:
					aColor = DarkColor(aColor, 0.95);
					break;
				default:
					Debug.Assert(false);
					break;
			}
			return false;
		}

		internal TUIBrush GetBrush()
		{
			return GetBrush(false);
		}

		internal TUIBrush GetBrush(bool IsImage)
		{
			return GetBrush(IsImage, TPathFillMode.Norm);
		}

		internal TUIBrush GetBrush(bool IsImage, TPathFillMode PathFillMode)
		{
			return GetBrush(Canvas, Workbook, ShapeCoords, ShProp, ShadowInfo, Zoom100, IsImage, PathFillMode);
		}

		/// <summary>
		/// Chooses the brush for a shape. A ShapeFill, when present, takes priority; otherwise the
		/// legacy options decide. Shadow passes beyond InBitmap always end in a solid shadow brush.
		/// </summary>
		protected static TUIBrush GetBrush(IFlxGraphics Canvas, [Borrower] ExcelFile Workbook, TUIRectangle Coords, [Borrower] TShapeProperties ShProp, [Borrower] TShadowInfo ShadowInfo, double Zoom100, bool IsImage, TPathFillMode PathFillMode)
		{
			if (ShProp.ShapeOptions == null) return null;
			if (ShProp.ShapeFill != null)
			{
				if (!ShProp.ShapeFill.HasFill) return null;
                // Shadow passes use a flat color even when the fill is a gradient or picture.
                if (ShadowInfo.Style > TShadowStyle.InBitmap) return GetSolidBrush(Workbook, ShProp, ShadowInfo, PathFillMode);
				TFillStyle fill = ShProp.ShapeFill.GetFill(Workbook);

				// Fill styles are handled by the overload that takes a TFillStyle.
				return GetBrush(Coords, Canvas, Workbook, fill, Zoom100, PathFillMode, ShProp);
			}

			// This returns no brush on bitmap passes, and on viewer passes for non-images, when
			// the fNoFillHitTest option reads false. Its default is IsImage.
			if ((ShadowInfo.Style == TShadowStyle.InBitmap || (ShadowInfo.Style == TShadowStyle.InViewer && !IsImage)) && 
				!(ShProp.ShapeOptions.AsBool(TShapeOption.fNoFillHitTest, IsImage, 0x140000)))
					return null;

            // Only the bitmap pass builds gradient or texture brushes. Other fill types and passes
            // fall through to a solid brush.
            if (ShadowInfo.Style == TShadowStyle.InBitmap)
			{
				int Type = ShProp.ShapeOptions.AsInt32(TShapeOption.fillType, 0);
				switch ((TFillType)Type)
				{
					case TFillType.gradient:
					case TFillType.gradientRadial:
					case TFillType.gradientCenter:
					case TFillType.gradientUnscaled:
						return GetGradientBrush(Workbook, ShProp, Coords, (TFillType)Type);
					case TFillType.pattern:
                    case TFillType.picture:
                    case TFillType.stretch:
						return GetTextureBrush(Canvas, Workbook, ShProp, (TFillType)Type, Coords, Zoom100);

				}

			}

            return GetSolidBrush(Workbook, ShProp, ShadowInfo, PathFillMode);

		}

		public static TUIBrush GetBrush(TUIRectangle Coords, IFlxGraphics Canvas, [Borrower] ExcelFile Workbook, [Borrower] TFillStyle Fill, double Zoom100, TShapeProperties ShProp)
		{
			return GetBrush(Coords, Canvas, Workbook, Fill, Zoom100, TPathFillMode.Norm, ShProp);
		}

		/// <summary>
		/// Multiplies the alpha of every AlphaModFix transform. Two transforms of 0.5 give 0.25 and
		/// semi-transparent attributes; a product of 1 returns null.
		/// </summary>
		private static TUIImageAttributes GetImageAttributes(TBlipTransformList blipTransforms)
		{
			TUIImageAttributes Attr = null;

			if (blipTransforms == null) return Attr;
			double fade = 1;

			for (int i = 0; i < blipTransforms.Length; i++)
			{
				switch (blipTransforms[i].TransformType)
				{
					case TBlipTransformType.Unknown:
					case TBlipTransformType.ColorChange:
						//nothing
						break;
					case TBlipTransformType.AlphaModFix:
						fade *= ((TAlphaModFixBlipTransform)blipTransforms[i]).Alpha;
						break;
					default:
						Debug.Assert(false);
						break;
				}

			}

			// Products outside 0 up to but not including 1 leave the attributes null, so the image
			// draws unchanged.
			if (fade < 1 && fade >= 0) TUIImageAttributes.MakeTransparent(ref Attr, fade);
			return Attr;

		}

		/// <summary>
		/// Returns null for null bytes. The memory stream is disposed once the image has been read
		/// from it.
		/// </summary>
		private static TUIImage GetUIImage(byte[] p)
		{
			if (p == null) return null;
			using (MemoryStream ms = new MemoryStream(p))
			{
				return TUIImage.FromStream(ms);
			}
		}

		/// <summary>
		/// Maps drawing patterns to hatch styles. Patterns not listed fall back to Vertical.
		/// </summary>
		private static TUIHatchStyle GetUIPattern(TDrawingPattern Pattern)
		{
			switch (Pattern)
			{
				case TDrawingPattern.pct5: return TUIHatchStyle.Percent05;
				case TDrawingPattern.pct10: return TUIHatchStyle.Percent10;
				case TDrawingPattern.pct20: return TUIHatchStyle.Percent20;
				case TDrawingPattern.pct25: return TUIHatchStyle.Percent25;
				case TDrawingPattern.pct30: return TUIHatchStyle.Percent30;
				case TDrawingPattern.pct40: return TUIHatchStyle.Percent40;
				case TDrawingPattern.pct50: return TUIHatchStyle.Percent50;
				case TDrawingPattern.pct60: return TUIHatchStyle.Percent60;
				case TDrawingPattern.pct70: return TUIHatchStyle.Percent70;
				case TDrawingPattern.pct75: return TUIHatchStyle.Percent75;
				case TDrawingPattern.pct80: return TUIHatchStyle.Percent80;
				case TDrawingPattern.pct90: return TUIHatchStyle.Percent90;
				case TDrawingPattern.horz: return TUIHatchStyle.Horizontal;
				case TDrawingPattern.vert: return TUIHatchStyle.Vertical;
				case TDrawingPattern.ltHorz: return TUIHatchStyle.LightHorizontal;
				case TDrawingPattern.ltVert: return TUIHatchStyle.LightVertical;
				case TDrawingPattern.dkHorz: return TUIHatchStyle.DarkHorizontal;
				case TDrawingPattern.dkVert: return TUIHatchStyle.DarkVertical;
				case TDrawingPattern.narHorz: return TUIHatchStyle.NarrowHorizontal;
				case TDrawingPattern.narVert: return TUIHatchStyle.NarrowVertical;
				case TDrawingPattern.dashHorz: return TUIHatchStyle.DashedHorizontal;
				case TDrawingPattern.dashVert: return TUIHatchStyle.DashedVertical;
				case TDrawingPattern.cross: return TUIHatchStyle.Cross;

				case TDrawingPattern.dnDiag: return TUIHatchStyle.BackwardDiagonal;
				case TDrawingPattern.upDiag: return TUIHatchStyle.ForwardDiagonal;
				case TDrawingPattern.ltDnDiag: return TUIHatchStyle.LightDownwardDiagonal;
				case TDrawingPattern.ltUpDiag: return TUIHatchStyle.LightUpwardDiagonal;
				case TDrawingPattern.dkDnDiag: return TUIHatchStyle.DarkDownwardDiagonal;
				case TDrawingPattern.dkUpDiag: return TUIHatchStyle.DarkUpwardDiagonal;
				case TDrawingPattern.wdDnDiag: return TUIHatchStyle.WideDownwardDiagonal;
				case TDrawingPattern.wdUpDiag: return TUIHatchStyle.WideUpwardDiagonal;

				case TDrawingPattern.dashDnDiag: return TUIHatchStyle.DashedDownwardDiagonal;
				case TDrawingPattern.dashUpDiag: return TUIHatchStyle.DashedUpwardDiagonal;
				case TDrawingPattern.diagCross: return TUIHatchStyle.DiagonalCross;

				case TDrawingPattern.smCheck: return TUIHatchStyle.SmallCheckerBoard;
				case TDrawingPattern.lgCheck: return TUIHatchStyle.LargeCheckerBoard;
				case TDrawingPattern.smGrid: return TUIHatchStyle.SmallGrid;
				case TDrawingPattern.lgGrid: return TUIHatchStyle.LargeGrid;
				case TDrawingPattern.dotGrid: return TUIHatchStyle.DottedGrid;
				case TDrawingPattern.smConfetti: return TUIHatchStyle.SmallConfetti;
				case TDrawingPattern.lgConfetti: return TUIHatchStyle.LargeConfetti;
				case TDrawingPattern.horzBrick: return TUIHatchStyle.HorizontalBrick;
				case TDrawingPattern.diagBrick: return TUIHatchStyle.DiagonalBrick;
                case TDrawingPattern.solidDmnd: return TUIHatchStyle.HighContrastDarkUpwardDiagonal;
                case TDrawingPattern.openDmnd: return TUIHatchStyle.DiagonalBrick;
				case TDrawingPattern.dotDmnd: return TUIHatchStyle.DottedDiamond;
				case TDrawingPattern.plaid: return TUIHatchStyle.Plaid;
				case TDrawingPattern.sphere: return TUIHatchStyle.Sphere;
				case TDrawingPattern.weave: return TUIHatchStyle.Weave;
				case TDrawingPattern.divot: return TUIHatchStyle.HighContrastDarkHorizontal;
				case TDrawingPattern.shingle: return TUIHatchStyle.Shingle;
				case TDrawingPattern.wave: return TUIHatchStyle.Wave;
				case TDrawingPattern.trellis: return TUIHatchStyle.Trellis;
				case TDrawingPattern.zigZag: return TUIHatchStyle.ZigZag;
				default: return TUIHatchStyle.Vertical;

			}
		}

		/// <summary>
		/// Converts fill-style stops into a blend. Reverse mirrors each position and writes it at
		/// the opposite index, so positions stay ascending; 0.2 and 0.7 become 0.3 at index 0 and
		/// 0.8 at index 1.
		/// </summary>
		private static TUIColorBlend GetBlending(TDrawingGradientStop[] Stops, ExcelFile xls, bool Reverse, TUIColor C1, TUIColor C2)
		{
			TUIColorBlend Blend = new TUIColorBlend(Stops.Length);
			for (int i = 0; i < Stops.Length; i++)
			{
				double pos = Reverse ? 1 - Stops[i].Position : Stops[i].Position;
				int j = Reverse ? Stops.Length - i - 1 : i;
				Blend[j] = new TUIGradientStop(pos, Stops[i].Color.ToColor(xls));
			}
			Blend.EnsureMinimumAndMaximum(C1, C2);
			return Blend;
		}


        /// <summary>
        /// Replaces each pair of neighbor stops with a dense segment from the color-pair overload.
        /// Blends with fewer than 3 stops, or that NeedsSpread rejects, pass through unchanged.
        /// </summary>
        private static TUIColorBlend SpreadGradient(TUIColorBlend RGBBlend)
        {
            if (RGBBlend.Count < 3 || !NeedsSpread(RGBBlend))
            {
                return RGBBlend;
            }

            // Three stops at 0, 0.5 and 1 give two segments of (int)(400 * 0.5) = 200 stops each,
            // for 400 in total.
            int Count = 0;
            TUIColorBlend[] partialResults = new TUIColorBlend[RGBBlend.Count - 1];
            for(int i = 0; i < partialResults.Length; i++)
            {
                partialResults[i] = SpreadGradient(RGBBlend[i].Color, RGBBlend[i+1].Color, RGBBlend[i].Position, RGBBlend[i+1].Position);
                Count += partialResults[i].Count;
            }

            TUIColorBlend Result = new TUIColorBlend(Count);
            int pos = 0;
            for (int i = 0; i < partialResults.Length; i++)
            {
                // Every entry of each segment is copied in order, so all stops of the result are
                // filled in here.
                for(int j = 0; j < partialResults[i].Count; j++) //boundary stops repeat with the same position and color.
                {
                    Result[pos] = partialResults[i][j];
                    pos++;
                }
            }
			
			return Result;		
        }

        /// <summary>
        /// True for three stops, or for two stops of equal color. Any other count returns false.
        /// </summary>
        private static bool NeedsSpread(TUIColorBlend RGBBlend)
        {
            if (RGBBlend.Count == 3) return true;
            if (RGBBlend.Count != 2) return false;
            
			return RGBBlend[0].Color == RGBBlend[1].Color;
        }


		///<summary>
		///Gets a blending that will have bell shaped alphas from C1 and C2.
		///</summary>
		private static TUIColorBlend SpreadGradient(TUIColor C1, TUIColor C2, double Pos1, double Pos2)
		{
			// The number of stops grows with the span: a full 0..1 segment gets 400. Spans under
			// 1/400 get none.
			TUIColorBlend Blend = new TUIColorBlend((int)(400 * (Pos2 - Pos1)));

			//I know these are not exactly sqrt almost a sqrt,
			//but it can be rewritten to be float, and its easier to do this way.
			double Alpha1 = 1.0 - Math.Sqrt(1.0 - C1.A / 255.0);
			// Each channel is mapped to 1 - sqrt(1 - v / 255), interpolated linearly, and mapped
			// back with 2M - M^2. Because that inverts the mapping, the end stops keep the
			// original channel values.
			double R1 = 1.0 - Math.Sqrt(1.0 - C1.R / 255.0);
			double G1 = 1.0 - Math.Sqrt(1.0 - C1.G / 255.0);
			double B1 = 1.0 - Math.Sqrt(1.0 - C1.B / 255.0);
			double Alpha2 = 1.0 - Math.Sqrt(1.0 - C2.A / 255.0);
			double R2 = 1.0 - Math.Sqrt(1.0 - C2.R / 255.0);
			double G2 = 1.0 - Math.Sqrt(1.0 - C2.G / 255.0);
			double B2 = 1.0 - Math.Sqrt(1.0 - C2.B / 255.0);

			for (int i = 0; i < Blend.Count; i++)
			{
				// Going from R 0 to R 255, the midpoint d = 0.5 gives M = 0.5 and (1 - 0.25) * 255
				// = 191, instead of the linear 127.
				double d = i / (Blend.Count - 1.0);
				double Ma = Alpha1 + d * (Alpha2 - Alpha1);
				double Mr = R1 + d * (R2 - R1);
				double Mg = G1 + d * (G2 - G1);
				double Mb = B1 + d * (B2 - B1);

                // Each stop's position is spread evenly between Pos1 and Pos2, following d.
                Blend[i] = new TUIGradientStop(Pos1 + d * (Pos2 - Pos1), checked(TUIColor.FromArgb(checked((int)((-Ma * Ma + 2 * Ma) * 255)),
					checked((int)((-Mr * Mr + 2 * Mr) * 255)),
					(int)((-Mg * Mg + 2 * Mg) * 255), (int)((-Mb * Mb + 2 * Mb) * 255))));
			}
			return Blend;
		}


		internal TUIPen GetPen()
		{
			return GetPen(true);
		}

		/// <summary>
		/// Pens come from the static overload, which reads the shape's line options.
		/// </summary>
		internal TUIPen GetPen(bool DefaultDrawLine)
		{
			return GetPen(Workbook, ShProp, ShadowInfo, DefaultDrawLine, Zoom100);
		}

		internal TUIPen GetSimplePen(TUIColor aColor, double aWidth)
		{
			if (this.FBlackAndWhite) return TUIPen.Create(aColor, aWidth);
			else return TUIPen.Create(aColor, aWidth);
		}

		/// <summary>
		/// Builds the start arrow only when its style is above None. Length and width codes 0, 1
		/// and 2 map to small, medium and large.
		/// </summary>
		private static TLineArrow GetHeadArrow(TShapeProperties ShProp)
		{
			TArrowStyle lstart = (TArrowStyle)(int)ShProp.ShapeOptions.AsLong(TShapeOption.lineStartArrowhead, 0);
			if (lstart > TArrowStyle.None)
			{
				long lstartLength = ShProp.ShapeOptions.AsLong(TShapeOption.lineStartArrowLength, 0);
				long lstartWidth = ShProp.ShapeOptions.AsLong(TShapeOption.lineStartArrowWidth, 0);

				return new TLineArrow(
				lstart,
				GetArrowLen(lstartLength),
				GetArrowWidth(lstartWidth));
			}

			return TLineArrow.None;
		}

		private static TLineArrow GetTailArrow(TShapeProperties ShProp)
		{
			TArrowStyle lend = (TArrowStyle)(int)ShProp.ShapeOptions.AsLong(TShapeOption.lineEndArrowhead, 0);
			if (lend > TArrowStyle.None)
			{
				long lendLength = ShProp.ShapeOptions.AsLong(TShapeOption.lineEndArrowLength, 0);
				long lendWidth = ShProp.ShapeOptions.AsLong(TShapeOption.lineEndArrowWidth, 0);

				return new TLineArrow(
				lend,
				GetArrowLen(lendLength),
				GetArrowWidth(lendWidth));
			}

			return TLineArrow.None;
		}

		/// <summary>
		/// Codes other than 0, 1 and 2 default to medium, so out-of-range values still give a
		/// drawable arrow.
		/// </summary>
		private static TArrowLen GetArrowLen(long h1)
		{
			switch (h1)
			{
				case 00: return TArrowLen.LenSmall;
				case 01: return TArrowLen.LenMedium;
				case 02: return TArrowLen.LenLarge;
			}
			return TArrowLen.LenMedium;
		}
 
		private static TArrowWidth GetArrowWidth(long w1)
		{
			switch (w1)
			{
				case 00: return TArrowWidth.WidthNarrow;
				case 01: return TArrowWidth.WidthMedium;
				case 02: return TArrowWidth.WidthWide;
			}
			return TArrowWidth.WidthMedium;
		}

		/// <summary>
		/// Every long-dash variant maps to Custom, and unknown values map to Solid.
		/// </summary>
		public static TUIDashStyle GetUIDashing(TLineDashing Dashing)
		{
			switch (Dashing)
			{
				case TLineDashing.Solid: return TUIDashStyle.Solid;
				case TLineDashing.Dot: return TUIDashStyle.Dot;
				case TLineDashing.DashGEL: return TUIDashStyle.Dash;
				case TLineDashing.DashDotGEL: return TUIDashStyle.DashDot;
				case TLineDashing.DashDotDotGEL: return TUIDashStyle.DashDotDot;
				case TLineDashing.LongDashGEL: return TUIDashStyle.Custom;
				case TLineDashing.LongDashDotGEL: return TUIDashStyle.Custom;
				case TLineDashing.LongDashDotDotGEL: return TUIDashStyle.Custom;
				case TLineDashing.LongDashGELolid: return TUIDashStyle.Custom;
				default: return TUIDashStyle.Solid;
			}
		}


		/// <summary>
		/// Mirrors a rectangle inside Coords for each flip flag that is set. Horizontal is applied
		/// before vertical.
		/// </summary>
		internal static void Flip(ref TUIRectangle Source, TUIRectangle Coords, TShapeProperties ShProp)
		{
			if (ShProp.FlipH) FlipH(ref Source, ref Coords);
			if (ShProp.FlipV) FlipV(ref Source, ref Coords);
		}

		/// <summary>
		/// The rectangle's width is subtracted, so its left edge lands where its right edge is
		/// mirrored. In Coords 0..100, X 10 with width 20 becomes 70.
		/// </summary>
		private static void FlipH(ref TUIRectangle Source, ref TUIRectangle Coords)
		{
			Source.X = Coords.Right - (Source.X - Coords.Left) - Source.Width;
		}

		private static void FlipV(ref TUIRectangle Source, ref TUIRectangle Coords)
		{
			Source.Y = Coords.Bottom - (Source.Y - Coords.Top) - Source.Height;
		}

		internal static void Flip(ref TPointF[] Source, TUIRectangle Coords, TShapeProperties ShProp)
		{
			if (ShProp.FlipH)
			{
				FlipH(ref Source, Coords);
			}
			if (ShProp.FlipV)
			{
				FlipV(ref Source, Coords);
			}
		}

		/// <summary>
		/// Mirrors each point's Y inside Coords in place. In Coords 0..100, Y 10 becomes 90.
		/// </summary>
		protected static void FlipV(ref TPointF[] Source, TUIRectangle Coords)
		{
			for (int i = 0; i < Source.Length; i++)
			{
				Source[i].Y = Coords.Bottom - (Source[i].Y - Coords.Top);
			}
		}

		private static void FlipH(ref TPointF[] Source, TUIRectangle Coords)
		{
			for (int i = 0; i < Source.Length; i++)
			{
				Source[i].X = Coords.Right - (Source[i].X - Coords.Left);
			}
		}

		/// <summary>
		/// Read straight from the shape properties, so it changes if ShProp is reassigned.
		/// </summary>
		public TShapeType ShapeType {
			get {return ShProp.ShapeType; }
		}


	}
}
