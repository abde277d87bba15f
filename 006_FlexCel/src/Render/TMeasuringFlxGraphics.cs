/*
 * Computes the bounding box of what would be drawn, without drawing anything. Rectangle and string
 * calls map their corners through the current 2x3 matrix and grow a running box in x1, y1, x2, y2,
 * which GetBounds returns. Polygons, beziers, lines and images leave the box unchanged. Text
 * measuring is delegated to the wrapped canvas. SaveState and RestoreState push and pop copies of
 * the matrix, so each RestoreState needs an earlier SaveState, and Rotate or Scale only affect
 * drawing calls made after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;
using System.IO;

namespace FlexCel.Render
{
	internal class TMeasuringFlxGraphics: TBaseGraphics
	{
		/// <summary>
		/// Affine matrix kept as six entries, starting as the identity {1,0,0,1,0,0}; the whole
		/// array is replaced on RestoreState.
		/// </summary>
		private double[] Matrix;
		private readonly Stack<double[]> States;
		private readonly IFlxGraphics Canvas;

		private double x1;
		private double y1;
		private double x2;
		private double y2;

		/// <summary>
		/// Stays false until the first rectangle or string; while false, GetBounds returns the zero
		/// rectangle built from the initial coordinates.
		/// </summary>
		private bool HasCoords;

		public TMeasuringFlxGraphics(IFlxGraphics aCanvas):base()
		{
			Matrix = new double[2 * 3]{1, 0, 0, 1, 0, 0};
			States = new Stack<double[]>();
			Canvas = aCanvas;
			x1 = 0.0;
			x2 = 0.0;
			y1 = 0.0;
			y2 = 0.0;
			HasCoords = false;
		}

		#region IGraphics Members

		public override TUIRectangle ClipBounds
		{
			get
			{
				return Canvas.ClipBounds;
			}
		}

		public override bool CanRenderRichText
		{
			get
			{
				return false;
			}
		}

		public override void CreateSFormat()
		{
		}

		public override void DestroySFormat()
		{
		}

		public override void DrawAndFillBeziersWithoutArrows(TUIPen pen, TUIBrush brush, TPointF[][] points, bool[] closePath, TClippingStyle clippingStyle)
		{
		}


		public override void DrawAndFillPolygon(TUIPen pen, TUIBrush brush, TPointF[] points, TClippingStyle clippingStyle)
		{
		}

		public override void DrawAndFillRectangle(TUIPen pen, TUIBrush b, double x, double y, double width, double height)
		{
			UpdateCoords(new TUIRectangle(x, y, width, height));
		}

		public override void DrawImage(TUIImage image, TUIRectangle destRect, TUIRectangle srcRect, long transparentColor, int brightness, int contrast, int gamma, TUIColor shadowColor, Stream imgData, Stream imgDataAlt)
		{
		}

		public override void DrawLineWithoutArrows(TUIPen aPen, double ax1, double ay1, double ax2, double ay2)
		{
		}

		public override void DrawLinesWithoutArrows(TUIPen aPen, TPointF[] points)
		{
		}

		public override void DrawRectangle(TUIPen pen, double x, double y, double width, double height)
		{
			UpdateCoords(new TUIRectangle(x, y, width, height));
		}

		/// <summary>
		/// Builds the text box upward from the baseline y by the measured height: at x=10, y=50
		/// with an extent of 20x12, the corners run from (10,38) to (30,50). Measurement uses the
		/// wrapped canvas untransformed; only the corners go through the matrix, and x advances by
		/// the untransformed width.
		/// </summary>
		public override void DrawString(TTextAndUnicodeInfo Text, TUIFont aFont, TUITextDecoration aTextDecoration, TUIBrush aBrush, ref double x, double y, bool needsToIncX, double xExtent, TUIInfo UIInfo)
		{
			TUISize Extent = Canvas.MeasureString(Text, aFont, UIInfo);
			TPointF TL = new TPointF(x, y - Extent.Height);
			TPointF BL = new TPointF(x, y);
			TPointF TR = new TPointF(x + Extent.Width, y - Extent.Height);
			TPointF BR = new TPointF(x + Extent.Width, y);
			UpdateCoords(TL, BL, TR, BR);

			if (needsToIncX) x += Extent.Width;
		}

		private void UpdateCoords(TUIRectangle Rec)
		{
			TPointF TL = new TPointF(Rec.Left, Rec.Top);
			TPointF BL = new TPointF(Rec.Left, Rec.Bottom);
			TPointF TR = new TPointF(Rec.Right, Rec.Top);
			TPointF BR = new TPointF(Rec.Right, Rec.Bottom);
			UpdateCoords(TL, BL, TR, BR);
		}

		/// <summary>
		/// Takes the axis-aligned box around all four mapped corners, since after a rotation any
		/// corner can be the extreme one. The first call starts the running box; later calls only
		/// widen it.
		/// </summary>
		private void UpdateCoords(TPointF TL, TPointF BL, TPointF TR, TPointF BR)
		{
			TL = Transform(TL);
			BL = Transform(BL);
			TR = Transform(TR);
			BR = Transform(BR);

			double nx1 = Math.Min(Math.Min(Math.Min(TL.X, BL.X), TR.X),BR.X);
			double ny1 = Math.Min(Math.Min(Math.Min(TL.Y, BL.Y), TR.Y),BR.Y);
			double nx2 = Math.Max(Math.Max(Math.Max(TL.X, BL.X), TR.X),BR.X);
			double ny2 = Math.Max(Math.Max(Math.Max(TL.Y, BL.Y), TR.Y),BR.Y);

			if (!HasCoords)
			{
				x1 = nx1;
				y1 = ny1;
				x2 = nx2;
				y2 = ny2;

				HasCoords = true;
			}
			else
			{
				if (nx1 < x1) x1 = nx1;
				if (ny1 < y1) y1 = ny1;
				if (nx2 > x2) x2 = nx2;
				if (ny2 > y2) y2 = ny2;
			}
		}

		/// <summary>
		/// Returns the width unchanged, whatever the reading order.
		/// </summary>
		public override double IncX(double tw, TFlxReadingOrder aReadingOrder)
		{
			return tw;
		}

		/// <summary>
		/// Passes width and height through the current matrix as if they were a point, so the
		/// returned size is in transformed units.
		/// </summary>
		private TUISize TransformSize(TUISize sz)
		{
			TPointF p = Transform(new TPointF(sz.Width, sz.Height));
			return new TUISize(p.X, p.Y);
		}

		public override void DrawString(TTextAndUnicodeInfo Text, TUIFont aFont, TUITextDecoration aTextDecoration, TUIPen aPen, TUIBrush aBrush, ref double x, double y, bool needsToIncX, double xExtent, TUIInfo UIInfo)
		{
			this.DrawString(Text, aFont, aTextDecoration, aBrush, ref x, y, needsToIncX, xExtent, UIInfo);
		}

		public override void FillRectangle(TUIBrush b, TUIRectangle rect)
		{
			UpdateCoords(rect);
		}

		public override void FillRectangle(TUIBrush b, TUIRectangle rect, TClippingStyle clippingStyle)
		{
			UpdateCoords(rect);
		}

		public override void FillRectangle(TUIBrush b, double ax1, double ay1, double width, double height)
		{
			UpdateCoords(new TUIRectangle(ax1, ay1, width, height));
		}

		public override double FontDescent(TUIFont aFont)
		{
			return Canvas.FontDescent(aFont);
		}

		public override double FontLinespacing(TUIFont aFont)
		{
			return aFont.FontLinespacing();
		}

		/// <summary>
		/// Returns the live array rather than a copy, so changing it changes later transforms.
		/// </summary>
		public override double[] GetMatrix()
		{
			return Matrix;
		}

		public override TUISize MeasureString(TTextAndUnicodeInfo Text, TUIFont aFont, TUIInfo UIInfo)
		{
			return MeasureString(Text, aFont, TPointF.Empty, UIInfo);
		}

		public override TUISize MeasureString(TTextAndUnicodeInfo Text, TUIFont aFont, TPointF p, TUIInfo UIInfo)
		{
			return TransformSize(Canvas.MeasureString(Text, aFont, p, UIInfo));
		}

		public override TUISize MeasureStringEmptyHasHeight(TTextAndUnicodeInfo Text, TUIFont aFont, TUIInfo UIInfo)
		{
			return TransformSize(Canvas.MeasureStringEmptyHasHeight(Text, aFont, UIInfo));
		}


		public override void ResetClip()
		{
		}

		/// <summary>
		/// Stack.Pop throws InvalidOperationException when no SaveState is pending.
		/// </summary>
		public override void RestoreState()
		{
			Matrix = States.Pop();
		}

		/// <summary>
		/// Rotates about (x,y) by moving the origin there, rotating, and moving back; the angle is
		/// negated before use.
		/// </summary>
		public override void Rotate(double x, double y, double Alpha)
		{
			TranslateMatrix(ref Matrix, x, y);
			RotateMatrix(-Alpha);
			TranslateMatrix(ref Matrix, -x, -y);
		}

		public override void Scale(double x, double y, double xScale, double yScale)
		{
			TranslateMatrix(ref Matrix, x, y);
			Scale(xScale, yScale);
			TranslateMatrix(ref Matrix, -x, -y);
		}

		public override void Scale(double xScale, double yScale)
		{
			ScaleMatrix(ref Matrix, xScale, yScale);
		}

		/// <summary>
		/// Converts degrees to radians: 90 gives pi/2, so Cos is 0 and Sin is 1.
		/// </summary>
		private void RotateMatrix(double Alpha)
		{
			double AngRad = Alpha*Math.PI/180.0;
			double Cos = Math.Cos(AngRad);
			double Sin = Math.Sin(AngRad);
			RotateMatrix(ref Matrix, Cos, Sin);
		}

		/// <summary>
		/// Pushes a clone so later changes to Matrix do not alter the saved state.
		/// </summary>
		public override void SaveState()
		{
			States.Push((double[])Matrix.Clone());
		}

		public override void SetClipIntersect(TUIRectangle rect)
		{
		}

		public override void SetClipReplace(TUIRectangle rect)
		{
		}

		public override TPointF Transform(TPointF p)
		{
			return Transform(p, Matrix);
		}
		#endregion

		#region Internals
		/// <summary>
		/// Builds the rectangle from the accumulated left, top, right and bottom edges.
		/// </summary>
		internal TUIRectangle GetBounds()
		{
			return TUIRectangle.FromLTRB(x1, y1, x2, y2);
		}
		#endregion
	}
}
