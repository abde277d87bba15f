/*
 * Draws arrowheads at the ends of a line on an IFlxGraphics canvas, sized from the pen's head and
 * tail arrow settings, and pulls the line's end points back so the line stops where each arrow
 * begins. The DoArrows overloads all funnel into the ten-coordinate version, which scales the size
 * tables by zoom or pen width and calls DrawArrow once per end. DrawArrow builds a triangle,
 * diamond, open triangle or oval around the end point. ShrinkArrows uses the same size tables to
 * move the first and last points inward along their segment. Both the drawing path and the
 * shrinking path rely on GetPoints to pick the segment at each end of a point array.
 */
using System;
using System.Drawing;

#region Uses

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Draws the arrows at the ends of lines, and shortens the lines so they end where the arrows begin.
	/// </summary>
	internal static partial class ArrowUtil
	{
		#region Private
		/// <summary>
		/// Base arrow length before scaling: Small gives 3.85, Large gives 7.7, and any other value
		/// gives 5.775.
		/// </summary>
		private static double ArrowDimh(TArrowLen h1)
		{
			switch (h1)
			{
				case TArrowLen.Small:
					return 3.5 + 0.2 +0.15;
				case TArrowLen.Large:
					return (3.5 + 0.2 + 0.15) * 2;
				default:
					return (3.5 + 0.2 + 0.15) * 1.5;
			}
		}

		/// <summary>
		/// Base half-width before scaling, measured from the line axis to each side: Small gives
		/// 2.65, Large gives 5.3, and any other value gives 3.975.
		/// </summary>
		private static double ArrowDimw(TArrowWidth h1)
		{
			switch (h1)
			{
				case TArrowWidth.Small:
					return 3 - 0.2 -0.15;
				case TArrowWidth.Large:
					return (3 - 0.2 - 0.15) * 2;
				default:
					return (3 - 0.2 - 0.15)  * 1.5;
			}
		}

		internal static void DoArrows(IFlxGraphics Canvas, TUIPen pe, double Left, double Top, double Right, double Bottom, TClippingStyle Clipping)
		{
			// The head segment is passed reversed, so the head arrow lands on (Left,Top) and the
			// tail arrow on (Right,Bottom).
			DoArrows(Canvas, pe, Left, Top, Right, Bottom, Right, Bottom, Left, Top, Clipping);
		}

		internal static void DoArrows(IFlxGraphics Canvas, TUIPen pe, TPointF[] Points, TClippingStyle Clipping)
		{
			int h1;
			int hp;
			int tp;
			// When GetPoints fails, nothing is drawn; otherwise the tail runs from Points[tp] to
			// the last point and the head from Points[hp] back to Points[0], so each tip sits on
			// an end point.
			if (!GetPoints(Points, out h1, out hp, out tp)) return;
			DoArrows(Canvas, pe, Points[tp].X, Points[tp].Y, Points[h1-1].X, Points[h1 - 1].Y, Points[hp].X, Points[hp].Y, Points[0].X, Points[0].Y, Clipping);
		}

		internal static void DoArrows(IFlxGraphics Canvas, TUIPen pe, double Left1, double Top1, double Right1, double Bottom1, double Left2, double Top2, double Right2, double Bottom2, TClippingStyle Clipping)
		{
			if (pe == null) return;
			// Arrows grow with pen width once Width/2 exceeds Zoom100; for example, with Zoom100 1
			// and Width 4 the scale is 2, so a medium head arrow is 11.55 long.
			double  aZoom = Math.Max(pe.Zoom100, pe.Width / 2);
			TArrowStyle Style = pe.HeadArrow.Style;
			// Any style ordered after None gets drawn.
			if (Style > TArrowStyle.None) 
			{
				double h = ArrowDimh(pe.HeadArrow.Len) * aZoom;
				double w = ArrowDimw(pe.HeadArrow.Width) * aZoom;
				DrawArrow(Canvas, pe, Left2, Top2, Right2, Bottom2, Style, h, w, Clipping);
			}

			Style = pe.TailArrow.Style;
			if (Style > TArrowStyle.None) 
			{
				double h = ArrowDimh(pe.TailArrow.Len) * aZoom;
				double w = ArrowDimw(pe.TailArrow.Width) * aZoom;
				DrawArrow(Canvas, pe, Left1, Top1, Right1, Bottom1, Style, h, w, Clipping);
			}
		}

		#region Triangle

		private static void DrawArrow(IFlxGraphics Canvas, TUIPen aPen, double x1, double y1, double x2, double y2, TArrowStyle Style, double h, double w, TClippingStyle Clipping)
		{
			if (Style == TArrowStyle.None || aPen == null) return;
			double SinAlpha;
			double CosAlpha;
			// Finds the unit direction from (x1,y1) to (x2,y2); every shape is placed around
			// (x2,y2).
			CalcRadialCoords(x1, y1, x2, y2, out CosAlpha, out SinAlpha);

			if (Style == TArrowStyle.Oval) 
			{
				DrawOvalArrow(Canvas, aPen, x2, y2, h, w);
				return;
			}

			//Calc Coordinates of the arrow's points

			int NPoints = 3;
			if (Style == TArrowStyle.OpenTriangle || Style == TArrowStyle.SquareArrow) NPoints = 4;

			TPointF[] Points = new TPointF[NPoints];
			if (Style == TArrowStyle.SquareArrow) 
			{
				// The square style is a diamond centred on the end point, reaching h along the
				// line and w across it on each side.
				Points[0] = new TPointF(x2 + w * SinAlpha, y2 - w * CosAlpha);
				Points[1] = new TPointF(x2 + h * CosAlpha, y2 + h * SinAlpha);
				Points[2] = new TPointF(x2 - w * SinAlpha, y2 + w * CosAlpha);
				Points[3] = new TPointF(x2 - h * CosAlpha, y2 - h * SinAlpha);
			}
			else 
			{
				// The triangle tip is the end point, with its two base corners 0.55h back along
				// the line and w to each side.
				Points[0] = new TPointF(x2 - 0.55 * h * CosAlpha + w * SinAlpha, y2 - 0.55 * h * SinAlpha - w * CosAlpha);
				Points[1] = new TPointF(x2, y2);
				Points[2] = new TPointF(x2 - 0.55 * h * CosAlpha - w * SinAlpha, y2 - 0.55 * h * SinAlpha + w * CosAlpha);
			}

			if (Style == TArrowStyle.OpenTriangle) 
			{
				// The open triangle adds a fourth point on the axis 0.6h back (0.8 times 3/4).
				Points[3] = new TPointF(x2 - h * 0.8 * 3F/4 * CosAlpha, y2 - h * 0.8 * 3F/4 * SinAlpha);
			}

			if (Style == TArrowStyle.OpenTriangle) 
			{
				if (Clipping == TClippingStyle.Clipped) 
				{
					using (TUIPen pe = TUIPen.Create(aPen.Color, aPen.Width))
					{
						if (pe != null)
						{
							// The open triangle is stroked with a new pen of the same colour and
							// width, not filled, and the flat cap keeps the stroke ends at the
							// corners.
							pe.LineCap = TLineCap.Flat;
							Canvas.DrawLinesWithoutArrows(pe, Points);
						}
					}
				}
				return;
			}

			using (TUIBrush b = TUISolidBrush.Create(aPen.Color))
			{
				// Filled shapes get no outline pen, only a brush in the pen's colour.
				Canvas.DrawAndFillPolygon((TUIPen)null, b, Points);
			}
		}



		/// <summary>
		/// Returns the segment length; if both points coincide, cos and sin stay 0 instead of being
		/// divided by zero.
		/// </summary>
		private static double CalcRadialCoords(double x1, double y1, double x2, double y2, out double CosAlpha, out double SinAlpha) 
		{
			double h1 = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
			CosAlpha = 0;
			if (x2 != x1) CosAlpha = (x2 - x1)/h1;
			

			SinAlpha = 0;
			if (y2 != y1) SinAlpha = (y2 - y1)/h1;
			return h1;
		}
		#endregion

		#region Oval
		private static void DrawOvalArrow(IFlxGraphics Canvas, TUIPen aPen, double x2, double y2, double h, double w)
		{
			TPointF[] Oval = BezierUtil.GetOval(x2 - h, y2 - w, h, w);

			if (aPen != null) 
			{
				using (TUIBrush b = TUISolidBrush.Create(aPen.Color))
				{
					// The oval is filled in the pen's colour with no outline.
					Canvas.DrawAndFillBeziersWithoutArrows(null, b, new TPointF[][] {Oval}, new bool[] {false}, TClippingStyle.Clipped);
				}
			}
		}
		#endregion

		#region Shrink Arrows
		internal static TPointF[] ShrinkArrows(TUIPen pe, TPointF[] Points)
		{
			int h1;
			int hp;
			int tp;
			// Returns the same array unchanged when there is no pen, neither end has an arrow, or
			// GetPoints fails.
			if (pe == null || pe.HeadArrow.Style == TArrowStyle.None && pe.TailArrow.Style == TArrowStyle.None || !GetPoints(Points, out h1, out hp, out tp)) return Points;
			TPointF P1;
			TPointF P2;
			ShrinkArrows(pe, Points[0].X, Points[0].Y, Points[hp].X, Points[hp].Y, Points[tp].X, Points[tp].Y, Points[h1 - 1].X, Points[h1- 1].Y, out P1, out P2);

			// The result keeps the input's length: points before hp collapse onto P1, points after
			// tp collapse onto P2, and the rest are copied.
			TPointF[] ret = new TPointF[Points.Length];
			for (int i = 0; i < hp; i++) 
			{
				ret[i] = P1;
			}
			for (int i = hp; i <= tp; i++)
			{
				ret[i] = Points[i];
			}
			for (int i = tp + 1; i < ret.Length; i++) 
			{
				ret[i] = P2;
			}
			return ret;
		}

		public static void ShrinkArrows(TUIPen aPen, double hx1, double hy1, double hx2, double hy2, double tx1, double ty1, double tx2, double ty2, out TPointF p1, out TPointF p2)
		{
			if (aPen == null || aPen.HeadArrow.Style == TArrowStyle.None && aPen.TailArrow.Style == TArrowStyle.None) 
			{
				// With no arrows, the head start and tail end are returned as given.
				p1 = new TPointF(hx1, hy1); p2 = new TPointF(tx2, ty2);
				return;
			}

			double p;
			double h;
			double w;
			double SinAlpha;
			double CosAlpha;

			p = aPen.Width;
			h = ArrowDimw(aPen.HeadArrow.Width);
			w = ArrowDimh(aPen.HeadArrow.Len);
			double x1 = hx1, y1 = hy1;
			CalcRadialCoords(hx1, hy1, hx2, hy2, out CosAlpha, out SinAlpha);
			ShrinkArrow(aPen.HeadArrow.Style, ref x1, ref y1, w, p, h, CosAlpha, SinAlpha);

			h = ArrowDimw(aPen.TailArrow.Width);
			w = ArrowDimh(aPen.TailArrow.Len);
			double x2 = tx2, y2 = ty2;
			CalcRadialCoords(tx1, ty1, tx2, ty2, out CosAlpha, out SinAlpha);
			// The negated direction moves the tail point back toward (tx1,ty1) rather than past
			// the line's end.
			ShrinkArrow(aPen.TailArrow.Style, ref x2, ref y2, w, p, h, -CosAlpha, -SinAlpha);

			p1 = new TPointF(x1, y1);
			p2 = new TPointF(x2, y2);
		}

		/// <summary>
		/// Moves the point along the given direction by a distance proportional to pen width;
		/// styles other than open and closed triangle leave it unchanged.
		/// </summary>
		private static void ShrinkArrow(TArrowStyle Style, ref double x1, ref double y1, double w, double p, double h, double CosAlpha, double SinAlpha)
		{
			switch (Style)
			{
				case TArrowStyle.OpenTriangle:
					// For example, with w 3.85, h 2.65 and p 1, d is 3.85 times 4.65 divided by
					// 5.3, about 3.38.
					double d = w * p * (2 + h) / (2 * h);
					x1 = x1 + d * CosAlpha;
					y1 = y1 + d * SinAlpha;
					break;

				case TArrowStyle.ClosedTriangle:
					// With the same inputs, d1 is 3.85 times 3.32 divided by 5.3, about 2.41.
					double d1 = w * p * (0.8 * h + 2 - 0.8) / (2 * h);
					x1 = x1 + d1 * CosAlpha;
					y1 = y1 + d1 * SinAlpha;
					break;
			}
		}

		#endregion
		#endregion
	}
}
