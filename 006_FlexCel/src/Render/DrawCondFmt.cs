/*
 * Paints conditional-format decorations onto an IFlxGraphics canvas: data bars through DrawDataBar
 * and icon-set glyphs through DrawIcon. DrawIcon sends an icon set and a zero-based level to one
 * DrawSetXxx method. That method builds the pen and brush for the level, passes them to a shape
 * routine, and disposes them in using blocks. Shapes come from integer point tables scaled into
 * the target rectangle, or from the rectangle's proportions, and reach the canvas as filled
 * polygons, rectangles or Bezier outlines. The canvas and zoom are fixed at construction, and
 * Zoom100 scales most pen widths and the data bar margin.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Render 
{
	internal class DrawCondFmt  
	{
		/// <summary>
		/// GetPen multiplies this base width by Zoom100, so a zoom of 2 gives a 1.0 wide outline.
		/// </summary>
		private const double DefaultPenWidth = 0.5;

		/// <summary>
		/// aZoom100 is stored as Zoom100 and used as a plain multiplier, so 1.0 means no scaling.
		/// </summary>
		public DrawCondFmt(IFlxGraphics aCanvas, double aZoom100)
		{
			Canvas = aCanvas;
			Zoom100 = aZoom100;
		}

		#region DataBars

		///<summary>
		/// Draws a data bar, with his borders.
		///</summary>
		 public void DrawDataBar(double CellMarginFactor, bool IsBlackAndWhite, TUIRectangle CellRect, TDrawingConditionalFormatDataBar DataBar) 
		{
			// The margin is only scaled down when zooming out. With CellMarginFactor 2 and Zoom100
			// 0.5 the margin is 1. At Zoom100 3 it stays 2.
			double actualMargin = Zoom100 > 1.0 ? CellMarginFactor : CellMarginFactor*Zoom100;
			// rel holds the bar's position and size as fractions of the cell area inside the
			// margins.
			TUIRectangle rel = DataBar.Rectangle;

			// Example: a 100 wide cell with margin 1 leaves 98 usable units, and rel.Width 0.5
			// gives a 49 wide bar.
			double width = (CellRect.Width - actualMargin*2)*rel.Width;
			if (width < 0.1) return;
			if (DataBar.AxisColor.IsEmpty && width == 0) return;

			double height = (CellRect.Height - actualMargin*2)*rel.Height;
			if (height <= 0.1) return;

			// Left and Top are measured inside the margins too. With the numbers above, rel.Left
			// 0.25 puts the bar at CellRect.Left + 1 + 24.5.
			TUIRectangle BarRect = new TUIRectangle(
				(CellRect.Left + actualMargin + (CellRect.Width - actualMargin*2)*rel.Left),
				(CellRect.Top + actualMargin + (CellRect.Height - actualMargin*2)*rel.Top),
				width, height);
            // The clip is set to the whole cell, so the bar and the full-height axis line drawn
            // below cannot paint past the cell edges.
            Canvas.SetClipReplace(CellRect);
			if (width > 0)
			{
				// The pen or the brush may be null, for no border or no fill, and is passed to the
				// canvas as it is.
				using (TUIPen pen = GetCondFmtDataBarPen(DataBar.BorderColor, IsBlackAndWhite))
				using (TUIBrush brush = GetCondFmtDataBarBrush(BarRect, DataBar.FillColor, DataBar.IsGradient, DataBar.IsRightToLeft))
				{
					Canvas.DrawAndFillRectangle(pen, brush, BarRect.Left, BarRect.Top, BarRect.Width, BarRect.Height);
				}
			}


			if (!DataBar.AxisColor.IsEmpty)
			{
				using (TUIPen pen = TUIPen.Create(DataBar.AxisColor, 1))
				{
					pen.DashStyle = TUIDashStyle.Solid;						
					// The axis line marks where the bar starts: rel.Left for left-to-right bars
					// and rel.Right for right-to-left ones. It is mapped into the cell the same
					// way as the bar.
					double position = DataBar.IsRightToLeft? DataBar.Rectangle.Right : DataBar.Rectangle.Left;
					double x = CellRect.Left + actualMargin + (CellRect.Width - 2*actualMargin)*position;
					Canvas.DrawLine(pen, x, CellRect.Top, x, CellRect.Bottom);
				}
			}
		}

		/// <summary>
		/// Returns null when there is no border colour or when printing in black and white, so
		/// those bars get no outline.
		/// </summary>
		TUIPen GetCondFmtDataBarPen(TUIColor BorderColor, bool IsBlackAndWhite)
		{
			if (BorderColor.IsEmpty || IsBlackAndWhite) return null;

			return TUIPen.Create(BorderColor, 1);
		}

		/// <summary>
		/// Returns null for an empty fill colour. A gradient runs horizontally (angle 0) from the
		/// full colour at the bar's start to white at its far end. The two colours swap for
		/// right-to-left bars so the strong end still sits at the axis side.
		/// </summary>
		TUIBrush GetCondFmtDataBarBrush(TUIRectangle BarRect, TUIColor FillColor, bool IsGradient, bool IsRightToLeft)
		{
			if (FillColor.IsEmpty) return null;

			if (IsGradient)
			{
				if (IsRightToLeft)
				{
					return TUILinearGradientBrush.Create(BarRect, TUIColor.FromArgb(255, 255, 255), FillColor, 0.0, true);
				}
				else
					return TUILinearGradientBrush.Create(BarRect, FillColor, TUIColor.FromArgb(255, 255, 255), 0.0, true);

			}
			else return TUISolidBrush.Create(FillColor);
		} 
		#endregion

		/// <summary>
		/// level is the zero-based bucket the cell value falls in. Icon sets not listed here, and
		/// StdIconSetNoIcons, draw nothing.
		/// </summary>
		public void DrawIcon(TUIRectangle r, TCondFmtIconSet icon, int level)
		{
			switch (icon)
			{
				case TCondFmtIconSet.StdIconSetNoIcons:
					break;

				case TCondFmtIconSet.StdIconSet3Arrows:
					DrawSet3Arrows(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3ArrowsGray:
					DrawSet3ArrowsGray(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3Flags:
					DrawSet3Flags(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3TrafficLights1:
					DrawSet3TrafficLights1(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3TrafficLights2:
					DrawSet3TrafficLights2(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3Signs:
					DrawSet3Signs(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3Symbols:
					DrawSet3Symbols(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3Symbols2:
					DrawSet3Symbols2(r, level);
					break;

				case TCondFmtIconSet.StdIconSet4Arrows:
					DrawSet4Arrows(r, level);
					break;

				case TCondFmtIconSet.StdIconSet4ArrowsGray:
					DrawSet4ArrowsGray(r, level);
					break;

				case TCondFmtIconSet.StdIconSet4RedToBlack:
					DrawSet4RedToBlack(r, level);
					break;

				case TCondFmtIconSet.StdIconSet4Rating:
					DrawSet4Rating(r, level);
					break;

				case TCondFmtIconSet.StdIconSet4TrafficLights:
					DrawSet4TrafficLights(r, level);
					break;

				case TCondFmtIconSet.StdIconSet5Arrows:
					DrawSet5Arrows(r, level);
					break;

				case TCondFmtIconSet.StdIconSet5ArrowsGray:
					DrawSet5ArrowsGray(r, level);
					break;

				case TCondFmtIconSet.StdIconSet5Rating:
					DrawSet5Rating(r, level);
					break;

				case TCondFmtIconSet.StdIconSet5Quarters:
					DrawSet5Quarters(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3Triangles:
					DrawSet3Triangles(r, level);
					break;

				case TCondFmtIconSet.StdIconSet3Stars:
					DrawSet3Stars(r, level);
					break;

				case TCondFmtIconSet.StdIconSet5Boxes:
					DrawSet5Boxes(r, level);
					break;
			}
		}
		/// <summary>
		/// Multiplier for pen widths, the flag's top offset and the data bar margin.
		/// </summary>
		readonly double Zoom100;
		/// <summary>
		/// Target of every drawing call in this class.
		/// </summary>
		readonly IFlxGraphics Canvas;

		/// <summary>
		/// Colours come from the 3-level helpers: level 0 red, 1 yellow, anything else green.
		/// </summary>
		private void DrawSet3Arrows(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				Draw3LevelArrow(level, p, b, r);
			}
		}

		/// <summary>
		/// Every level uses the same gray pen and brush, so only the arrow direction tells the
		/// levels apart.
		/// </summary>
		private void DrawSet3ArrowsGray(TUIRectangle r, int level)
		{
			using (TUIBrush b = GetGrayBrush(r))
			using (TUIPen p = GetGrayPen())
			{
				Draw3LevelArrow(level, p, b, r);
			}
		}

		private void DrawSet3Flags(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				DrawFlag(p, b, r);
			}
		}

		private void DrawSet3TrafficLights1(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				DrawCircle(p, b, r);
			}
		}

		/// <summary>
		/// Draws a black rounded frame first. The coloured light goes on top, shrunk by a third on
		/// each side: an 18 wide rect gives a 6 wide circle in its centre.
		/// </summary>
		private void DrawSet3TrafficLights2(TUIRectangle r, int level)
		{
			// This frame pen width is Zoom100 itself, not DefaultPenWidth scaled.
			using (TUIPen p = TUIPen.Create(Colors.Black, Zoom100))
			{
				DrawRoundRect(p, Canvas.BrushesBlack, r);
			}

			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				DrawCircle(p, b, TUIRectangle.Inflate(r, -r.Width/3.0, -r.Height/3.0));
			}
		}
		
		private void DrawSet3Signs(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				Draw3LevelSign(level, p, b, r);
			}
		}

		private void DrawSet3Symbols(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				Draw3LevelSymbol(level, p, b, r);
			}
		}

		private void DrawSet3Symbols2(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				Draw3LevelSymbol2(level, p, b, r);
			}
		}

		private void DrawSet4Arrows(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get4LevelBrush(r, level))
			using (TUIPen p = Get4LevelPen(level))
			{
				Draw4LevelArrow(level, p, b, r);
			}
		}

		private void DrawSet4ArrowsGray(TUIRectangle r, int level)
		{
			using (TUIBrush b = GetGrayBrush(r))
			using (TUIPen p = GetGrayPen())
			{
				Draw4LevelArrow(level, p, b, r);
			}
		}

		private void DrawSet4RedToBlack(TUIRectangle r, int level)
		{
			using (TUIBrush b = GetRedToBlackBrush(level))
			using (TUIPen p = GetRedToBlackPen(level))
			{
				DrawCircle(p, b, r);
			}
		}

		/// <summary>
		/// The level is shifted by one, so even level 0 fills one bar. Level 3 becomes 4 and fills
		/// bars 0 to 3, leaving only the tallest empty.
		/// </summary>
		private void DrawSet4Rating(TUIRectangle r, int level)
		{
			using (TUIPen fpen = GetBluePen())
			using (TUIPen epen = GetSilverPen())
			using (TUIBrush full = GetBlueBrush(r))
			using (TUIBrush empty = GetSilverBrush())
			{
				DrawRating(r, level + 1, fpen, epen, full, empty);
			}
		}

		private void DrawSet4TrafficLights(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get4TFBrush(r, level))
			using (TUIPen p = Get4TFPen(level))
			{
				DrawCircle(p, b, r);
			}
		}

		private void DrawSet5Arrows(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get5LevelBrush(r, level))
			using (TUIPen p = Get5LevelPen(level))
			{
				Draw5LevelArrow(level, p, b, r);
			}
		}

		private void DrawSet5ArrowsGray(TUIRectangle r, int level)
		{
			using (TUIBrush b = GetGrayBrush(r))
			using (TUIPen p = GetGrayPen())
			{
				Draw5LevelArrow(level, p, b, r);
			}
		}

		/// <summary>
		/// Unlike the 4-level rating, the level is passed unshifted, so level 0 fills no bars and
		/// level 4 fills four of five.
		/// </summary>
		private void DrawSet5Rating(TUIRectangle r, int level)
		{
			using (TUIPen fpen = GetBluePen())
			using (TUIPen epen = GetSilverPen())
			using (TUIBrush full = GetBlueBrush(r))
			using (TUIBrush empty = GetSilverBrush())
			{
				DrawRating(r, level, fpen, epen, full, empty);
			}
		}

		/// <summary>
		/// Levels 1 to 3 draw a white circle and then a filled pie from 0 to 90, 180 or 270
		/// degrees. Level 4 fills the whole circle. Levels outside 0 to 4 draw nothing.
		/// </summary>
		private void DrawSet5Quarters(TUIRectangle r, int level)
		{
			TUIColor clr = TUIColor.FromArgb(198, 167, 67); 
			using (TUISolidBrush brush = TUISolidBrush.Create(clr))
			using (TUIPen p = GetPen(clr))
			{
				switch (level)
				{
					case 0:
						DrawCircle(p, Canvas.BrushesWhite, r);
						break;

					case 1:
						DrawCircle(p, Canvas.BrushesWhite, r);
						// The pie gets a null pen, so it has no outline of its own and only the
						// circle's outline shows.
						DrawQuarter(null, brush, r, 0, 90);
						break;
					case 2:
						DrawCircle(p, Canvas.BrushesWhite, r);
						DrawQuarter(null, brush, r, 0, 180);
						break;
					case 3:
						DrawCircle(p, Canvas.BrushesWhite, r);
						DrawQuarter(null, brush, r, 0, 270);
						break;
					case 4:
						DrawCircle(p, brush, r);
						break;

				}
			}
		}

		private void DrawSet3Triangles(TUIRectangle r, int level)
		{
			using (TUIBrush b = Get3LevelBrush(r, level))
			using (TUIPen p = Get3LevelPen(level))
			{
				Draw3LevelTriangle(level, p, b, r);
			}
		}

		/// <summary>
		/// The silver pen outlines the empty star. The yellow pen and brush draw the filled part.
		/// </summary>
		private void DrawSet3Stars(TUIRectangle r, int level)
		{
			using (TUIBrush b = GetYellowBrush(r))
			using (TUIPen p = GetYellowPen())
			using (TUIPen p2 = GetSilverPen())
			{
				DrawStar(level, p2, p, b, r);
			}
		}

		/// <summary>
		/// DrawBoxes receives the level unshifted, so level n fills boxes 0 to n-1.
		/// </summary>
		private void DrawSet5Boxes(TUIRectangle r, int level)
		{
			using (TUIPen fpen = GetBluePen())
			using (TUIPen epen = GetSilverPen())
			using (TUIBrush full = GetBlueBrush(r))
			using (TUIBrush empty = GetSilverBrush())
			{
				DrawBoxes(r, level, fpen, epen, full, empty);
			}
		}

		private TUIBrush GetBlackBrush(TUIRectangle r)
		{
			return TUILinearGradientBrush.Create(r,
				TUIColor.FromArgb(64, 64, 64),
				TUIColor.FromArgb(0, 0, 0), 0, true);
		}

		private TUIPen GetBlackPen()
		{
			return GetPen(TUIColor.FromArgb(63, 63, 63));
		}

		private TUIBrush GetBlueBrush(TUIRectangle r)
		{
			return TUILinearGradientBrush.Create(r,
				TUIColor.FromArgb(210, 233, 247),
				TUIColor.FromArgb(160, 200, 230), 0, true);
		}

		private TUIPen GetBluePen()
		{
			return GetPen(TUIColor.FromArgb(136, 178, 212));
		}

		private TUIPen GetGrayPen()
		{
			return GetPen(TUIColor.FromArgb(122, 122, 122));
		}

		private TUIBrush GetGrayBrush(TUIRectangle r)
		{
			return TUILinearGradientBrush.Create(r,
				TUIColor.FromArgb(234, 234, 234),
				TUIColor.FromArgb(213, 213, 213), 0, true);
		}

		private TUIPen GetSilverPen()
		{
			return GetPen(TUIColor.FromArgb(167, 168, 171));
		}

		private TUIBrush GetSilverBrush()
		{
			return TUISolidBrush.Create(TUIColor.FromArgb(230, 230, 230));
		}


		private TUIPen GetRedPen()
		{
			return GetPen(TUIColor.FromArgb(151, 106, 101));
		}

		private TUIPen GetPen(TUIColor aColor)
		{
			return TUIPen.Create(aColor, DefaultPenWidth*Zoom100);
		}
		
		private TUIPen GetPen(TUIColor aColor, double width)
		{
			return TUIPen.Create(aColor, width);
		}


		private TUIBrush GetRedBrush(TUIRectangle r)
		{
			return TUILinearGradientBrush.Create(r,
				TUIColor.FromArgb(255, 185, 179),
				TUIColor.FromArgb(234, 132, 127), 0, true);
		}

		private TUIPen GetGreenPen()
		{
			return GetPen(TUIColor.FromArgb(85, 129, 97));
		}

		private TUIBrush GetGreenBrush(TUIRectangle r)
		{
			return TUILinearGradientBrush.Create(r,
				TUIColor.FromArgb(215, 255, 211),
				TUIColor.FromArgb(195, 214, 180), 0, true);
		}

		private TUIPen GetYellowPen()
		{
			return GetPen(TUIColor.FromArgb(199, 172, 83));
		}

		private TUIBrush GetYellowBrush(TUIRectangle r)
		{
			return TUILinearGradientBrush.Create(r,
				TUIColor.FromArgb(250, 255, 199),
				TUIColor.FromArgb(223, 196, 76), 0, true);
		}

		#region 3 Levels
		/// <summary>
		/// Any level other than 0 or 1 gets the green pen, including values above 2 and negative
		/// ones.
		/// </summary>
		private TUIPen Get3LevelPen(int level)
		{
			switch (level)
			{
				case 0:
					return GetRedPen();
				case 1:
					return GetYellowPen();
				default:
					return GetGreenPen();
			}
		}

		private TUIBrush Get3LevelBrush(TUIRectangle r, int level)
		{
			switch (level)
			{
				case 0:
					return GetRedBrush(r);
				case 1:
					return GetYellowBrush(r);
				default:
					return GetGreenBrush(r);
			}
		}
		#endregion

		#region 4 Levels
		/// <summary>
		/// Levels 1 and 2 share yellow, so the 4-level sets tell those two apart by shape only.
		/// </summary>
		private TUIPen Get4LevelPen(int level)
		{
			switch (level)
			{
				case 0:
					return GetRedPen();
				case 1:
				case 2:
					return GetYellowPen();
				default:
					return GetGreenPen();
			}
		}

		private TUIBrush Get4LevelBrush(TUIRectangle r, int level)
		{
			switch (level)
			{
				case 0:
					return GetRedBrush(r);
				case 1:
				case 2:
					return GetYellowBrush(r);
				default:
					return GetGreenBrush(r);
			}
		}
		#endregion

		#region 4 Traffic lights
		/// <summary>
		/// Maps levels 0 to 3 to black, red, yellow and green. Larger values stay green.
		/// </summary>
		private TUIPen Get4TFPen(int level)
		{
			switch (level)
			{
				case 0:
					return GetBlackPen();
				case 1:
					return GetRedPen();
				case 2:
					return GetYellowPen();
				default:
					return GetGreenPen();
			}
		}

		private TUIBrush Get4TFBrush(TUIRectangle r, int level)
		{
			switch (level)
			{
				case 0:
					return GetBlackBrush(r);
				case 1:
					return GetRedBrush(r);
				case 2:
					return GetYellowBrush(r);
				default:
					return GetGreenBrush(r);
			}
		}
		#endregion 

		#region 5 Levels
		private TUIPen Get5LevelPen(int level)
		{
			switch (level)
			{
				case 0:
					return GetRedPen();
				case 1:
				case 2:
				case 3:
					return GetYellowPen();
				default:
					return GetGreenPen();
			}
		}

		private TUIBrush Get5LevelBrush(TUIRectangle r, int level)
		{
			switch (level)
			{
				case 0:
					return GetRedBrush(r);
				case 1:
				case 2:
				case 3:
					return GetYellowBrush(r);
				default:
					return GetGreenBrush(r);
			}
		}
		#endregion

		#region Red to Black
		/// <summary>
		/// The fill gets redder as the level rises. Levels 3 and above share the darkest shade.
		/// </summary>
		private TUIBrush GetRedToBlackBrush(int level)
		{
			switch (level)
			{
				case 0:
					return TUISolidBrush.Create(TUIColor.FromArgb(242, 222, 222));
				case 1:
					return TUISolidBrush.Create(TUIColor.FromArgb(242, 203, 202));
				case 2:
					return TUISolidBrush.Create(TUIColor.FromArgb(242, 183, 182));
				default:
					return TUISolidBrush.Create(TUIColor.FromArgb(242, 164, 163));
			}
		}

		private TUIPen GetRedToBlackPen(int level)
		{
			// Every pen component is darkened by 40 so the outline stands out from the lighter
			// fill; results below 0 are kept at 0 so they stay valid colour values.
			int correction = 40;
			switch (level)
			{
				case 0:
					return GetPen(TUIColor.FromArgb(203-correction, 181-correction, 180-correction));
				case 1:
					return GetPen(TUIColor.FromArgb(176-correction, 126-correction, 122-correction));
				case 2:
					return GetPen(TUIColor.FromArgb(146-correction, 71-correction, 69-correction));
				default:
					return GetPen(TUIColor.FromArgb(125-correction, 40-correction, Math.Max(0, 37-correction)));
			}
		}
		#endregion
		
		/// <summary>
		/// Dots holds x,y pairs in a grid of size m, scaled into r. Values below 0 or above m place
		/// points outside r: with m 20 the down arrow's tip at y 25 sits a quarter of the height
		/// below r.Bottom. An odd trailing value is ignored.
		/// </summary>
		static TPointF[] GetDots(TUIRectangle r, int[] Dots, double m)
		{
			 TPointF[] res = new TPointF[Dots.Length/2];
			for (int i = 0; i < res.Length; i++)
			{
				double x = r.Left + Dots[i*2] * r.Width/m;
				res[i] = new TPointF(x, r.Top + Dots[i*2 + 1] * r.Height/m);
			}
			return res;
		}
		
		/// <summary>
		/// The point array has one slot more than there are pairs. The loop fills all pairs but the
		/// last. The next slot repeats the first point, and the final slot drops straight down from
		/// it to the vertical middle of r. With fliph, x is measured from the right edge, which
		/// mirrors the shape.
		/// </summary>
		static TPointF[] GetDotsAndClose(TUIRectangle r, int[] Dots, double m, bool fliph)
		{
			TPointF[] res = new TPointF[Dots.Length/2 + 1];
			for (int i = 0; i < res.Length - 2; i++)
			{
				double x = fliph? r.Right - Dots[i*2] * r.Width/m : r.Left + Dots[i*2] * r.Width/m;
				res[i] = new TPointF(x, r.Top + Dots[i*2 + 1] * r.Height/m);
			}
			res[res.Length - 2] = res[0];
			res[res.Length - 1] = new TPointF(res[0].X, r.Top + r.Height/2);
			return res;
		}
		
		/// <summary>
		/// For the 7 pairs of HalfStarDots this builds 12 points. Points 0 to 6 are copied as
		/// given. Slots 11 down to 7 hold pairs 1 to 5, with x measured from r.Right, so the
		/// outline runs back through a reflected copy in reverse order.
		/// </summary>
		static TPointF[] GetDoubleDots(TUIRectangle r, int[] Dots, double m)
		{
			TPointF[] res = new TPointF[Dots.Length - 2];
			for (int i = 0; i < Dots.Length/2; i++)
			{
				double x = r.Left + Dots[i*2] * r.Width/m;
				res[i] = new TPointF(x, r.Top + Dots[i*2 + 1] * r.Height/m);
			}

			for (int i = 1; i < Dots.Length/2 - 1; i++)
			{
				double x = r.Right - Dots[i*2] * r.Width/m;
				res[res.Length - i] = new TPointF(x, r.Top + Dots[i*2 + 1] * r.Height/m);
			}
			
			return res;
		}

		#region Arrows

		private void DrawDownArrow(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			Canvas.DrawAndFillPolygon(pen, brush, DownArrowPoints(r));
		}

		/// <summary>
		/// The arrow's tip points down. The other directions are made by rotating this same
		/// outline.
		/// </summary>
		private static TPointF[] DownArrowPoints(TUIRectangle r)
		{
			TUIRectangle r2 = r; 
			return GetDots(r2, new int[]
				{ 9, 25, 20, 13, 16, 13, 16, 0, 2, 0, 2, 13, -2, 13 }, 20);
		}
		
		private void DrawUpArrow(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			DrawArrowRotated(pen, brush, r, 180);
		}

		private void DrawRightArrow(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			DrawArrowRotated(pen, brush, r, -90);
		}

		/// <summary>
		/// Rotates the down-arrow outline about the centre of r; 180 degrees gives an up arrow, -90
		/// a right arrow, and -45 and -135 the diagonal arrows used by the 4 and 5 level sets.
		/// </summary>
		private void DrawArrowRotated(TUIPen pen, TUIBrush brush, TUIRectangle r, double angleDegrees)
		{
			TPointF[] points = DownArrowPoints(r);
			// With y growing downward, -90 moves the tip from below the centre to its right. -45
			// points it down-right, and -135 points it up-right.
			double cos = Math.Cos(angleDegrees * Math.PI/180.0);
			double sin = Math.Sin(angleDegrees * Math.PI/180.0);

			// The pivot is the centre of r, not of the arrow outline, whose points reach past r.
			double x0 = r.Left + r.Width / 2.0; 
			double y0 = r.Top + r.Height / 2.0; 
			TPointF[] rotPoints = new TPointF[points.Length]; 
			for (int i = 0; i < points.Length; i++)
			{
				double x = points[i].X;
				double y = points[i].Y;
				double dx = x - x0;
				double dy = y - y0;
				rotPoints[i] = new TPointF(x0 + dx * cos - dy * sin, y0 + dx * sin + dy * cos); 
			}
				
			Canvas.DrawAndFillPolygon(pen, brush, rotPoints); 
		}

		private void Draw3LevelArrow(int level, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			switch (level)
			{
				case 0:
					DrawDownArrow(pen, brush, r);
					break;
				case 1:
					DrawRightArrow(pen, brush, r);
					break;
				case 2:
					DrawUpArrow(pen, brush, r);
					break;
			}
		}

		/// <summary>
		/// Level order is down, down-right, up-right, up. The 5-level set inserts a right arrow in
		/// the middle. Levels outside the listed cases draw nothing.
		/// </summary>
		private void Draw4LevelArrow(int level, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			switch (level)
			{
				case 0:
					DrawDownArrow(pen, brush, r);
					break;
				case 1:
					DrawArrowRotated(pen, brush, r, -45);
					break;
				case 2:
					DrawArrowRotated(pen, brush, r, -135);
					break;
				case 3:
					DrawUpArrow(pen, brush, r);
					break;
			}
		}

		private void Draw5LevelArrow(int level, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			switch (level)
			{
				case 0:
					DrawDownArrow(pen, brush, r);
					break;
				case 1:
					DrawArrowRotated(pen, brush, r, -45);
					break;
				case 2:
					DrawRightArrow(pen, brush, r);
					break;
				case 3:
					DrawArrowRotated(pen, brush, r, -135);
					break;
				case 4:
					DrawUpArrow(pen, brush, r);
					break;
			}
		}
		#endregion
		
		#region Flags
		private void DrawFlag(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			// The pole stands one sixth of the width from the left. Its pen is one eighth of that
			// offset wide: a 24 wide rect gives a pole at x 4 with width 0.5.
			double left = r.Width/6.0;
			double top = r.Height/24.0;
			double d = left/8.0; //There is a little offset because of the pole.

			using (TUIPen pen2 = GetPen(TUIColor.FromArgb(50, 50, 50), d))
			{
				Canvas.DrawLine(pen2, r.Left + left, r.Top, r.Left + left, r.Bottom);
			}

			// The pennant starts one unit plus the pole width to the right of the pole. Its tip is
			// at 12/24 of the height, the vertical middle of r.
			d += 1.0;
			Canvas.DrawAndFillPolygon(pen, brush, new TPointF[]
				{
					new TPointF(r.Left + left + d, r.Top + 5.0 * Zoom100),
					new TPointF(r.Right - (left + d), r.Top + 12.0 * top),
					new TPointF(r.Left + left + d, r.Top + 19.0 * top)
				});
		}
		#endregion

		#region Whole Shapes
		private void DrawCircle(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			// a and b are the horizontal and vertical radii, so a non-square r gives an ellipse.
			double a = r.Width/2.0;
			double b = r.Height/2.0;
			TPointF[] all = TEllipticalArc.GetPoints(r.Left + a, r.Top + b, a, b, 0, 0, TUIGraphicsCommon.DegByRad(TEllipticalArc.FastHalfAngle));
			Canvas.DrawAndFillBeziers(pen, brush, all, false);
		}

		private void DrawQuarter(TUIPen pen, TUIBrush brush, TUIRectangle r, double startAngle, double endAngle)
		{
			double a = r.Width/2.0;
			double b = r.Height/2.0;
			// The angles are in degrees. DrawSet5Quarters always starts at 0 and grows the slice
			// to 90, 180 or 270.
			TPointF[] all = TEllipticalArc.GetPoints(r.Left + a, r.Top + b, a, b, 0, startAngle, endAngle);
			// Three slots are added to the Bezier point list: the last arc point is repeated as a
			// control point and the centre is added twice, so the final segment runs straight from
			// the arc end to the centre and the shape fills as a pie slice.
			Array.Resize(ref all, all.Length + 3);

			all[all.Length -3] = all[all.Length - 4];
			all[all.Length -2] = new TPointF(r.Left + a, r.Top + b);
			all[all.Length -1] = new TPointF(r.Left + a, r.Top + b);
			Canvas.DrawAndFillBeziers(pen, brush, all, false);
		}

		/// <summary>
		/// Fills r as a rounded rectangle with the given brush and pen, using a corner value of 10.
		/// </summary>
		private void DrawRoundRect(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			TUIRectangle r2 = DrawShape.DrawRoundRectangle(Canvas, r, TClippingStyle.White, 10.0, brush, pen);			
		}
		
		private void DrawTriangle(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{ //Equilateral
			// The height of an equilateral triangle is width times sqrt(3)/2. With w = h = 20 it
			// is 17.32, centred by shifting 1.34 from the top and bottom.
			double l = r.Width * Math.Sqrt(3) / 2.0;
			double move = (r.Height - l)/2.0;
			Canvas.DrawAndFillPolygon(pen, brush, new TPointF[]
				{
					new TPointF(r.Left + r.Width/2.0, r.Top + move),
					new TPointF(r.Left, r.Bottom - move),
					new TPointF(r.Right, r.Bottom - move)
				});
		}
		
		private void DrawTriangleUp(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			// This triangle is half as tall as it is wide. In a 20 by 20 rect it spans y 5 to 15.
			double l = r.Width / 2.0;
			double move = (r.Height - l)/2.0;
			Canvas.DrawAndFillPolygon(pen, brush, new TPointF[]
				{
					new TPointF(r.Left + r.Width/2.0, r.Top + move),
					new TPointF(r.Left, r.Bottom - move),
					new TPointF(r.Right, r.Bottom - move)
				});
		}
		
		private void DrawTriangleDown(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			double l = r.Width/2.0;
			double move = (r.Height - l)/2.0;
			Canvas.DrawAndFillPolygon(pen, brush, new TPointF[]
				{
					new TPointF(r.Left + r.Width/2.0, r.Bottom - move),
					new TPointF(r.Left, r.Top + move),
					new TPointF(r.Right, r.Top + move)
				});
		}
		
		/// <summary>
		/// A diamond whose corners touch the midpoints of r's four sides.
		/// </summary>
		private void DrawRotatedRect(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			Canvas.DrawAndFillPolygon(pen, brush, new TPointF[]
				{
					new TPointF(r.Left + r.Width/2.0, r.Top),
					new TPointF(r.Left, r.Top + r.Height/2.0),
					new TPointF(r.Left + r.Width/2.0, r.Bottom),
					new TPointF(r.Right, r.Top + r.Height/2.0)
				});

		}
		
		#endregion

		#region Symbols
		/// <summary>
		/// Pairs in a 28-unit grid, as for GetDots. Negative values reach left of or above r.
		/// </summary>
		static readonly int[] CheckMarkDots = {-1, 17, -4, 22, 6, 25, 22, -2, 26, 5, 11, 34, 3, 32};
		
		private void DrawCheckMark(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			Canvas.DrawAndFillPolygon(pen, brush, GetDots(r, CheckMarkDots, 28.0));
		}
		static readonly int[] ExclamationDots = {-1, 9, -1, 21, 1, 22, 3, 22, 3, 9, 1, 8};
		private void DrawExclamation(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			Canvas.DrawAndFillPolygon(pen, brush, GetDots(r, ExclamationDots, 28.0));
			// The dot under the exclamation bar is an ellipse one fifth of the width wide and one
			// seventh of the height tall, centred horizontally and resting on r.Bottom.
			DrawCircle(pen, brush, new TUIRectangle(
				r.Left + r.Width / 2.0 - r.Width/10.0,
				r.Bottom - r.Height/7.0,
				r.Width/5.0,
				r.Height/7.0));
		}
		static readonly int[] CrossDots = {-2, 9, -2, 12, 1, 15, -2, 19, -2, 22, 1, 23, 3, 20, 6, 23,   9, 22, 9, 19, 6, 15, 9, 12, 9, 9, 6, 8, 3, 11, 1, 8 };
		private void DrawCross(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			Canvas.DrawAndFillPolygon(pen, brush, GetDots(r, CrossDots, 28.0));
		}

		#endregion

		#region Special 3 levels
		private void Draw3LevelSign(int level, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			switch (level)
			{
				case 0:
					DrawRotatedRect(pen, brush, r);
					break;

				case 1:
					DrawTriangle(pen, brush, r);
					break;

				case 2:
					DrawCircle(pen, brush, r);
					break;
			}
		}

		/// <summary>
		/// Draws the coloured disc first, then the white symbol inside its middle third, inset by a
		/// third on each side.
		/// </summary>
		private void Draw3LevelSymbol(int level, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			DrawCircle(pen, brush, r);

			using (TUIBrush WhiteBrush = TUISolidBrush.Create(Colors.White))
			using (TUIPen p2 = TUIPen.Create(pen.Color, pen.Width / 0.75 * Zoom100))
			{
				switch (level)
				{
					case 0:
						DrawCross(p2, WhiteBrush, TUIRectangle.Inflate(r, -r.Width/3.0, -r.Height/3.0));
						break;

					case 1:
						DrawExclamation(p2, WhiteBrush, TUIRectangle.Inflate(r, -r.Width/3.0, -r.Height/3.0));
						break;

					case 2:
						DrawCheckMark(p2, WhiteBrush, TUIRectangle.Inflate(r, -r.Width/3.0, -r.Height/3.0));
						break;
				}
			}
		}

		/// <summary>
		/// Without a disc behind it, the coloured symbol fills the middle half of r, inset by a
		/// quarter on each side.
		/// </summary>
		private void Draw3LevelSymbol2(int level, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			switch (level)
			{
				case 0:
					DrawCross(pen, brush, TUIRectangle.Inflate(r, -r.Width/4.0, -r.Height/4.0));
					break;

				case 1:
					DrawExclamation(pen, brush, TUIRectangle.Inflate(r, -r.Width/4.0, -r.Height/4.0));
					break;

				case 2:
					DrawCheckMark(pen, brush, TUIRectangle.Inflate(r, -r.Width/4.0, -r.Height/4.0));
					break;
			}
		}
		#endregion

		#region Rating
		private void DrawRating(TUIRectangle r, int level, TUIPen fpen, TUIPen epen, TUIBrush full, TUIBrush empty)
		{
			// Five bars, each a fifth of the width, with a one unit gap on each side.
			double width = r.Width/5.0;
			int space = 1;
			
			double height = r.Height/4.9;
	
			for (int i = 4; i >= 0; i--)
			{
				TUIBrush b = (i < level? full : empty);
				TUIPen p =  (i < level? fpen : epen);

				// Bar i is (i+1)/4.9 of the height tall, and its top is (4-i)/4.9 down. Every bar
				// ends at 5/4.9 of the height, so the bars rise as steps from left to right.
				Canvas.DrawAndFillRectangle(p, b, r.Left + width * i + space, r.Top + (4 - i) * height, width - 2*space, (i + 1) * height);
			}
		}
		#endregion

		#region Boxes
		private void DrawBoxes(TUIRectangle r, int level, TUIPen fpen, TUIPen epen, TUIBrush full, TUIBrush empty)
		{
			double width = r.Width/5.0;
			int space = 1;
			
			double height = r.Height/4.9;
			// The vertical inset is 1 unit, like the horizontal one, so a box keeps a positive
			// height whenever r is more than 9.8 units high.
			int spacey = 1;
	
			for (int i = 4; i >= 0; i--)
			{
				TUIBrush b = (i < level? full : empty);
				TUIPen p =  (i < level? fpen : epen);

				// For i from 0 to 4, i % 5 is i and i / 5 is 0. All five boxes therefore sit in
				// one row whose top is 4/4.9 of the height plus one unit down. With a 20 high rect
				// each box is about 2.08 tall, starting at about 17.33.
				Canvas.DrawAndFillRectangle(p, b, r.Left + width * (i % 5) + space, r.Top + (4 - i / 5) * height + spacey, width - 2*space, height - 2*spacey);
			}
		}
		#endregion

		#region Triangles
		
		private void Draw3LevelTriangle(int level, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			switch (level)
			{
				case 0:
					DrawTriangleDown(pen, brush, r);
					break;
				case 1:
					// The middle level is a flat bar filling the middle third of the height across
					// the full width.
					Canvas.DrawAndFillRectangle(pen, brush, r.Left, r.Top + r.Height * 1.0 / 3.0, r.Width, r.Height * 1.0 / 3.0);
					break;

				case 2:
					DrawTriangleUp(pen, brush, r);
					break;
			}
		}
		#endregion

		#region Star
		/// <summary>
		/// Pairs in a 38-unit grid tracing the left half of a star. The first and last pairs are
		/// both (15, 0).
		/// </summary>
		static readonly int[] HalfStarDots = {15, 0, 18,11, 30,11, 19,19, 25,30, 15,23, 15,0};
		
		/// <summary>
		/// Level 0 draws an empty silver-outlined star on white. Level 1 adds the unflipped half
		/// outline filled in yellow on top. Any other level draws the whole star in yellow.
		/// </summary>
		private void DrawStar(int level, TUIPen disabledPen, TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			switch (level)
			{
				case 0:
					DrawFullStar(disabledPen, Canvas.BrushesWhite, r);
					break;

				case 1:
					DrawFullStar(disabledPen, Canvas.BrushesWhite, r);
					DrawHalfStar(pen, brush, r, false);
					break;

				default:
					DrawFullStar(pen, brush, r);
					break;
			}
		}

		private void DrawHalfStar(TUIPen pen, TUIBrush brush, TUIRectangle r, bool fliph)
		{
			// GetDotsAndClose leaves out the table's last pair and closes the shape with a drop
			// from the first point to the vertical middle of r.
			Canvas.DrawAndFillPolygon(pen, brush, GetDotsAndClose(r, HalfStarDots, 38.0, fliph));
		}
		
		private void DrawFullStar(TUIPen pen, TUIBrush brush, TUIRectangle r)
		{
			// GetDoubleDots appends a copy of the outline measured from the right edge to make the
			// full shape.
			Canvas.DrawAndFillPolygon(pen, brush, GetDoubleDots(r, HalfStarDots, 38.0));
		}
		#endregion 
	}
}
