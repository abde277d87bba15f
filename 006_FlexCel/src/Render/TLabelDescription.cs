using FlexCel.Core;

namespace FlexCel.Render
{
    internal class TLabelDescription
    {
        /// <summary>
        /// The position where the label should be placed.
        /// For no leader labels, this is the rectangle where the text is placced. 
        /// For leader lines, this is the center of the text bar.
        /// </summary>
        internal TLabelPosition Position;
        internal TDataLabel FLabel;
        internal double Percent;
        internal bool LeaderLines;
        /// <summary>
        /// Borrower marks the leader line style as referenced from elsewhere, not owned here; Clone
        /// still gives the copy its own instance.
        /// </summary>
        [Borrower]
        internal ChartLineOptions LeaderLineStyle;
        internal THLabelPosition HLabelPosition;
        internal TVLabelPosition VLabelPosition;
        internal double XOfs;
        internal double YOfs;
        internal TPointF LeaderPoint;
        internal TUIRectangle LeaderBar;
        internal bool BarsStacked;
		//the index of the series+category, used to catgorize the label color, since it matches xls behavior.
		internal int xIndex;
        [Borrower]
        internal TAxisInfo Ax1;
        [Borrower]
        internal TAxisInfo Ax2;

        internal TPieXtra PieXtra;

        /// <summary>
        /// Both alignments start at BestFit and the edge flags start false; PieXtra and the axes
        /// stay null until assigned.
        /// </summary>
        internal TLabelDescription(TUIRectangle aPosition, TDataLabel aLabel, 
            double aPercent, bool aLeaderLines, ChartLineOptions aLeaderLineStyle)
        {
            Position = new TLabelPosition(aPosition);
            FLabel = aLabel;
            Percent = aPercent;
            HLabelPosition = THLabelPosition.BestFit;
            VLabelPosition = TVLabelPosition.BestFit;
            LeaderLines = aLeaderLines;
            LeaderLineStyle = aLeaderLineStyle;
        }

        /// <summary>
        /// MemberwiseClone alone would share the label, leader style and pie data with the source,
        /// so each is cloned again. The axes stay shared.
        /// </summary>
        public TLabelDescription Clone()
        {
            TLabelDescription r = (TLabelDescription)MemberwiseClone();
            if (FLabel != null) r.FLabel = (TDataLabel)FLabel.Clone();
            if (LeaderLineStyle != null) r.LeaderLineStyle = (ChartLineOptions)LeaderLineStyle.Clone();
            if (PieXtra != null) r.PieXtra = PieXtra.Clone();
            return r;
        }
    }
}
