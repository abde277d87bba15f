using System;

namespace FlexCel.Core
{
    /// <summary>
    /// Represents a color plus a position along the color blend. 
    /// </summary>
    /// <seealso cref="TUIColorBlend"/>
    /// <since>6.1.1</since>
    public struct TUIGradientStop
    {
        /// <summary>
        /// Relative position along the blend; EnsureMinimumAndMaximum treats exactly 0 and exactly
        /// 1 as the two ends.
        /// </summary>
        private double FPosition;
        private TUIColor FColor;

        /// <summary>
        /// Creates a new gradient stop with a given position and color.
        /// </summary>
        /// <param name="aPosition">Relative position of this color in the blend.</param>
        /// <param name="aColor">Color in this gradient stop.</param>
        public TUIGradientStop(double aPosition, TUIColor aColor)
        {
            FPosition = aPosition;
            FColor = aColor;
        }

        /// <summary>
        /// Relative position of gradient stop in the gradient blend.
        /// </summary>
        /// <seealso cref="TUIColorBlend"/>
        public double Position
        {
            get { return FPosition; }
            set { FPosition = value; }
        }

        /// <summary>
        /// Color assigned to this gradient stop.
        /// </summary>
        public TUIColor Color
        {
            get { return FColor; }
            set { FColor = value; }
        }
    }

    /// <summary>
    /// Defines how a multi color gradient changes from one color to another over a distance.
    /// </summary>
    /// <remarks>
    /// Used with <see cref="TUILinearGradientBrush.InterpolationColors"/>.<br/>
    /// Follows the algorithm used with <see cref="System.Drawing.Drawing2D.ColorBlend" id="1"/>.
    /// </remarks>
    /// <since>6.1.1</since>
    public class TUIColorBlend
    {
        /// <summary>
        /// Count always equals this array's length, so a slot that was never assigned still counts
        /// as a stop, with position 0 and a default colour.
        /// </summary>
        private TUIGradientStop[] Stops;

        /// <summary>
        /// Creates a new UIColorBlend with the passed number of colors.
        /// </summary>
        /// <param name="aCount">Number of colors initially available in this gradient.
        /// If more colors are needed, the length of the blend will be automatically increased.</param>
        public TUIColorBlend(int aCount)
        {
            // Every slot starts as a default stop at position 0 and is meant to be filled through
            // the indexer.
            Stops = new TUIGradientStop[aCount];
        }

        /// <summary>
        /// Number of colors stops in the gradient.
        /// </summary>
        public int Count
        {
            get { return Stops.Length; }
        }

        /// <summary>
        /// Returns a gradient stop.
        /// </summary>
        /// <param name="index">Index in the collection of the gradient stop.</param>
        /// <returns>The gradient stop at the passed index.</returns>
        public TUIGradientStop this[int index]
        {
            get { return Stops[index]; }
            set { Stops[index] = value; }
        }

        /// <summary>
        /// Ensures that there is at least one stop at position 0 and position 1.
        /// If not, it adds an interpolation color using color1 and color2 at position 0 and 1.
        /// </summary>
        public void EnsureMinimumAndMaximum(TUIColor Color1, TUIColor Color2)
        {
            int Len = this.Count;
            // An empty blend needs both ends. Otherwise the first stop must sit exactly at 0, and
            // any other value gets a new stop in front.
            bool FNeedsBeginInterpolationColor = (Len <= 0 || Stops[0].Position != 0F);
            // The end check looks only at the last stop, so stops that are not sorted can still
            // get an extra end stop.
            bool FNeedsEndInterpolationColor = (Len <= 0 || Stops[Len - 1].Position != 1F);

            if (FNeedsBeginInterpolationColor || FNeedsEndInterpolationColor)
            {
                // Each missing end adds one slot. For example, 3 stops at 0.2, 0.5 and 0.8 become
                // 5 stops: 0, the three originals, then 1.
                if (FNeedsBeginInterpolationColor) Len++;
                if (FNeedsEndInterpolationColor) Len++;

                TUIGradientStop[] FNewStops = new TUIGradientStop[Len];

                int idx = 0;
                if (FNeedsBeginInterpolationColor)
                {
                    FNewStops[0] = new TUIGradientStop(0.0F, Color1);
                    idx++;
                }

                // This.Count still reads the old array here, because Stops is replaced only after
                // the copy.
                for (int i = 0; i < this.Count; i++)
                {
                    // The originals move right by one slot only when a start stop was put in
                    // front.
                    FNewStops[i + idx] = Stops[i];
                }

                if (FNeedsEndInterpolationColor)
                {
                    // The end stop goes in the last slot, after the copied originals.
                    FNewStops[Len - 1] = new TUIGradientStop(1.0F, Color2);
                }
                Stops = FNewStops;
            }
        }

        /// <summary>
        /// Invert the positions of each gradient tap in the collection. Used when a rectangle is flipped.
        /// </summary>
        public void InvertColorBlend()
        {
            // Half the length rounded up, so an odd middle stop is also mirrored. For example,
            // position 0.3 becomes 0.7.
            for (int i = 0; i < (Stops.Length + 1) / 2; i++)
            {
                // When i equals j, gs1 is read before Stops[j] is written, so the middle stop is
                // mirrored once, not twice.
                int j = Count - 1 - i;
                TUIGradientStop gs1 = Stops[j];
                // Each stop moves to the mirrored slot so that the ascending order is kept after
                // the positions flip.
                Stops[j] = new TUIGradientStop(1 - Stops[i].Position, Stops[i].Color);
                Stops[i] = new TUIGradientStop(1 - gs1.Position, gs1.Color);
            }
        }
        /// <summary>
        /// Sorts the stops by position. MergeSort is used because it keeps equal positions in their
        /// original order, which List.Sort would not guarantee.
        /// </summary>
        public void SortAscending()
        {
            MergeSort.Sort<TUIGradientStop>(Stops, TUIColorBlendPositionComparer.Instance);
        }

        /// <summary>
        /// True only when some stop lies strictly between the two ends. A null array, an empty
        /// array, or stops only at 0 and 1 all give false.
        /// </summary>
        public static bool HasInterpolationColors(TDrawingGradientStop[] stops)
        {
            if (stops == null) return false;
            for (int i = 0; i < stops.Length; i++)
            {
                if (StopIsAtEdge(stops[i])) continue;
                return true;
            }

            return false;
        }

        private static bool StopIsAtEdge(TDrawingGradientStop stop)
        {
            return (stop.Position == 0 || stop.Position == 1);
        }
    }

    /// <summary>
    /// Orders gradient stops by ascending position; the colour is ignored.
    /// </summary>
    internal class TUIColorBlendPositionComparer : System.Collections.Generic.IComparer<TUIGradientStop>
    {
        /// <summary>
        /// The comparer holds no state, so one shared instance is enough.
        /// </summary>
        public static readonly TUIColorBlendPositionComparer Instance = new TUIColorBlendPositionComparer();

        #region IComparer<UIGradientStop> Members

        public int Compare(TUIGradientStop x, TUIGradientStop y)
        {
            double position = x.Position;
            return position.CompareTo(y.Position);
        }

        #endregion

    }
}
