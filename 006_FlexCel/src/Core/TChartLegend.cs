using System;
#if NET35
#endif

namespace FlexCel.Core
{
    #region TChartLegend
    /// <summary>
    /// Base legend options.
    /// </summary>
    /// <include file='CodeDoc/XmlNotes.xml' path='Notes/UseClonetToCopy/*'/>
    public class TChartLegend: ICloneable
    {
        private TChartFrameOptions FFrame;
        private readonly TChartRelativeRectangle FPosition;
        [ShouldBeReadOnly]
        private TChartRelativeRectangle? FPositionZeroBased;
        private TChartLegendPlacement FPlacement;
        private bool FCanOverlapWithChart;
        private TChartTextOptions FTextOptions;

        /// <summary>
        /// Called by descendants of TChartLegend() 
        /// </summary>
        /// <param name="aPlacement">Legend placement</param>
        /// <param name="aCanOverlapWithChart">Controls if the legend can overlap with the chart.</param>
        /// <param name="aFrame">Border of the legend.</param>
        /// <param name="aTextOptions">Text options for the legend.</param>
        /// <param name="aPosition">Defines the legend position (excel 2007 only).
        /// If <see cref="TChartRelativeRectangle.Automatic"/>, placement is used, otherwise, placement is not used.</param>
        /// <param name="aPositionZeroBased">Position zero based for this legend. If null, it defaults to the same
        /// as <paramref name="aPosition" />.</param>
        public TChartLegend(TChartLegendPlacement aPlacement, bool aCanOverlapWithChart, 
            TChartFrameOptions aFrame, TChartTextOptions aTextOptions, TChartRelativeRectangle aPosition, TChartRelativeRectangle? aPositionZeroBased)
        {
            FPosition = aPosition;
            FCanOverlapWithChart = aCanOverlapWithChart;
            FPlacement = aPlacement;
            FFrame = aFrame;
            FTextOptions = aTextOptions;
            FPositionZeroBased = aPositionZeroBased;
        }

        /// <summary>
        /// Called by descendants of TChartLegend() 
        /// </summary>
        /// <param name="aPlacement">Legend placement</param>
        /// <param name="aCanOverlapWithChart">Controls if the legend can overlap with the chart.</param>
        /// <param name="aFrame">Border of the legend.</param>
        /// <param name="aTextOptions">Text options for the legend.</param>
        /// <param name="aPositionZeroBased">Position zero based for this legend.</param>
        public TChartLegend(TChartLegendPlacement aPlacement, bool aCanOverlapWithChart,
            TChartFrameOptions aFrame, TChartTextOptions aTextOptions, TChartRelativeRectangle? aPositionZeroBased)
        {
            FPosition = TChartRelativeRectangle.Automatic;
            FCanOverlapWithChart = aCanOverlapWithChart;
            FPlacement = aPlacement;
            FFrame = aFrame;
            FTextOptions = aTextOptions;
            FPositionZeroBased = aPositionZeroBased;
        }

        /// <summary>
        /// Legend placement.
        /// </summary>
        public TChartLegendPlacement Placement
        {
            get { return FPlacement; }
            set { FPlacement = value; }
        }

        /// <summary>
        /// Controls if the legend can overlap with the chart.
        /// </summary>
        public bool CanOverlapWithChart
        {
            get { return FCanOverlapWithChart; }
            set { FCanOverlapWithChart = value; }
        }

        /// <summary>
        /// Border of the legend.
        /// </summary>
         public TChartFrameOptions Frame
        {
            get { return FFrame; }
            set { FFrame = value; }
        }

        /// <summary>
        /// Text options for the legend.
        /// </summary>
        public TChartTextOptions TextOptions
        {
            get { return FTextOptions; }
            set { FTextOptions = value; }
        }

        /// <summary>
        /// Defines the legend position (excel 2007 only).
        /// </summary>
        /// <remarks>If <see cref="TChartRelativeRectangle.Automatic"/>, placement is used.</remarks>
        public TChartRelativeRectangle Position
        {
            get { return FPosition; }
        }

        /// <summary>
        /// Position zero based for this legend.
        /// </summary>
        public TChartRelativeRectangle? PositionZeroBased
        {
            get { return FPositionZeroBased; }
        }

        #region ICloneable Members
        /// <summary>
        /// Returns a cloned instance of a  <see cref="TChartLegend"/> object.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            TChartLegend Result = (TChartLegend)MemberwiseClone();
            if (Frame != null) Result.Frame = (TChartFrameOptions)FFrame.Clone();
            return Result;
        }

        #endregion
    }
    #endregion



}
