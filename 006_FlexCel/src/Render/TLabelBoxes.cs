/*
 * Remembers the rectangle of the most recently placed label and tests new label rectangles or line
 * segments against it. Callers can then detect overlaps and ask for an offset that moves a label
 * clear of it. AddLastBox drops the older box after adding, so the list never holds more than one
 * box and every test runs against the latest one. Edges that only touch count as overlapping.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Render
{
    internal class TLabelBoxes
    {
        readonly List<TUIRectangle> Boxes;
        internal TLabelBoxes()
        {
            Boxes = new List<TUIRectangle>();
        }

        internal void AddLastBox(TUIRectangle aBox)
        {
            Boxes.Add(aBox);
            if (Boxes.Count > 1) Boxes.RemoveAt(0);
        }

        internal bool HasBoxes()
        {
            return Boxes.Count > 0;
        }

        internal bool Intersects(TUIRectangle aRect)
        {
            for (int i = 0; i < Boxes.Count; i++)
            {
                if (RectIntersects(Boxes[i], aRect)) return true;
            }
            return false;
        }

        private static bool RectIntersects(TUIRectangle r1, TUIRectangle r2)
        {
            if (r1.Left > r2.Right) return false;
            if (r2.Left > r1.Right) return false;
            if (r1.Top > r2.Bottom) return false;
            if (r2.Top > r1.Bottom) return false;
            return true;
        }

        /// <summary>
        /// Needs at least one stored box, since it reads the last one. It compares the box centre
        /// with (x0, y0) and sets only one of XOfs or YOfs, pushing the label 5 units past a side
        /// of the box. Example, clockwise, with a box at X 10, Y 0, width 20, height 10 and
        /// reference (0, 50): the centre is (20, 5). The horizontal gap of 20 is less than the
        /// vertical gap of 45, so XOfs = r.Right − LabelRect.Left + 5, which puts the label's left
        /// edge 5 past the box's right edge.
        /// </summary>
        internal void MoveBox(double x0, double y0, TUIRectangle LabelRect, out double XOfs, out double YOfs, bool ClockWise)
        {
            XOfs = 0;
            YOfs = 0;

            TUIRectangle r = Boxes[Boxes.Count - 1];

            double cx = r.X + r.Width / 2;
            double cy = r.Y + r.Height / 2;

            bool isSelected = ClockWise && cx >= x0;

            if (isSelected)
            {
                //above or below.
                if (cy < y0)
                {
                    if (cx - x0 < y0 - cy)
                        XOfs = r.Right - LabelRect.Left + 5;
                    else
                    YOfs = r.Bottom - LabelRect.Top + 5;
                }
                else 
                {
                    if (cx - x0 < cy - y0)
                        XOfs = r.Left - LabelRect.Width - 5 - LabelRect.Left;
                    else
                        YOfs = r.Bottom - LabelRect.Top + 5;
                }
            }
            else
            {
                //above or below.
                if (cy < y0)
                {
                    if (cx - x0 < y0 - cy)
                        XOfs = r.Left - LabelRect.Width - 5 - LabelRect.Left;
                    else
                        YOfs = r.Top - LabelRect.Height - 5 - LabelRect.Top;
                }
                else 
                {
                    if (cx - x0 < cy - y0)
                        XOfs = r.Left - LabelRect.Width - 5 - LabelRect.Left;
                    else
                        YOfs = r.Top - LabelRect.Height - 5 - LabelRect.Top;
                }
            }
        }

        /// <summary>
        /// Returns 0 when the segment crosses the latest box, and -1 when it does not or no box is
        /// stored.
        /// </summary>
        internal int IntersectsLine(TPointF p1, TPointF p2)
        {
            if (Boxes.Count < 1) return -1;
            if (RectIntersectsLine(Boxes[Boxes.Count - 1], p1, p2)) return 0;
            return -1;
        }

        /// <summary>
        /// First rejects by the segment's bounding box, and a vertical segment that passes that
        /// test counts as crossing. Otherwise it works out the line's height at the box's left and
        /// right edges and reports no crossing only when both heights lie beyond the same
        /// horizontal edge.
        /// </summary>
        static bool RectIntersectsLine(TUIRectangle r, TPointF p1, TPointF p2)
        {
            double x1 = Math.Max(p1.X, p2.X);
            double x2 = Math.Min(p1.X, p2.X);
            double y1 = Math.Max(p1.Y, p2.Y);
            double y2 = Math.Min(p1.Y, p2.Y);

            if (r.Left > x1) return false;
            if (r.Right < x2) return false;
            if (r.Top > y1) return false;
            if (r.Bottom < y2) return false;

            if (p1.X == p2.X)
            {
                return true;
            }

            double s = (p2.Y - p1.Y) / (p2.X - p1.X);

            double y1r = s * (r.Left - p1.X) + p1.Y;
            double y2r = s * (r.Right - p1.X) + p1.Y;

            if ((y1r < r.Top && y2r < r.Top) || //Below Rect
                (y1r > r.Bottom && y2r > r.Bottom)) //Above rect
                return false;

            return true;
        }
        
        /// <summary>
        /// Removes all boxes but the first one.
        /// </summary>
        internal void ClearButFirst()
        {
            if (HasBoxes())
            {
                TUIRectangle r = Boxes[0];
                Boxes.Clear();
                Boxes.Add(r);
            }
        }
    }
}
