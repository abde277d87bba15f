namespace FlexCel.Core
{
    /// <summary>
    /// This holds the formula behind a range of data labels, plus an optional cached array of
    /// rich-string values.
    /// </summary>
    public struct TDataLabelsRange
    {
        private readonly string FFormula;
        private readonly TRichString[] FValue;

        public TDataLabelsRange(string aFormula)
        {
            FFormula = aFormula;
            // Value is null when only a formula is known.
            FValue = null;
        }

        public TDataLabelsRange(string aFormula, TRichString[] aValue)
        {
            FFormula = aFormula;
            FValue = aValue;
        }

        public string Formula { get { return FFormula; } }
        public TRichString[] Value { get { return FValue;} }
    }

    /// <summary>
    /// How a trendline should be drawn.
    /// </summary>
    /// <include file='CodeDoc/XmlNotes.xml' path='Notes/CloneIsOverriden/*'/>
    public class TChartTrendline
    {
        private string FName;
        private ChartLineOptions FLineOptions;
        private TChartTrendlineType FTrendlineType;
        /// <summary>
        /// Order is used by polynomial trendlines and Period by moving averages. Neither value is
        /// checked here.
        /// </summary>
        private int FOrder;
        private long FPeriod;
        private double FForward;
        private double FBackward;
        /// <summary>
        /// A null Intercept means no intercept has been set, which is distinct from an intercept of
        /// 0.
        /// </summary>
        private double? FIntercept;
        private bool FDisplayRSquared;
        private bool FDisplayEquation;
        private TChartTrendlineLabel FLineLabel;

        /// <summary>
        /// Public Constructor. 
        /// </summary>
        public TChartTrendline()
        {
        }

        /// <summary>
        /// Trendline name.
        /// </summary>
        public string Name
        {
            get { return FName; }
            set { FName = value; }
        }

        /// <summary>
        /// Line options for the trendline.
        /// </summary>
        public ChartLineOptions LineOptions
        {
            // Both get and set clone the line options, so a caller can never change the stored
            // options through a reference. To edit them, read the options, change the copy and
            // assign it back.
            get { return FLineOptions == null? null : (ChartLineOptions)FLineOptions.Clone(); }
            set { if (value == null) FLineOptions = null; else FLineOptions = (ChartLineOptions)value.Clone(); }
        }

        /// <summary>
        /// Trendline type.
        /// </summary>
        public TChartTrendlineType TrendlineType
        {
            get { return FTrendlineType; }
            set { FTrendlineType = value; }
        }

        /// <summary>
        /// Polynomial order for trendline.
        /// </summary>
        public int Order
        {
            get { return FOrder; }
            set { FOrder = value; }
        }

        /// <summary>
        /// Average period of the moving average in number of points.
        /// </summary>
        public long Period
        {
            get { return FPeriod; }
            set { FPeriod = value; }
        }

        /// <summary>
        /// Forward distance that the trendline should be extended.
        /// </summary>
        public double Forward
        {
            get { return FForward; }
            set { FForward = value; }
        }

        /// <summary>
        /// Backward distance that the trendline should be extended. 
        /// </summary>
        public double Backward
        {
            get { return FBackward; }
            set { FBackward = value; }
        }

        /// <summary>
        /// Intercept for trendline.
        /// </summary>
        public double? Intercept
        {
            get { return FIntercept; }
            set { FIntercept = value; }
        }

        /// <summary>
        /// Controls if the equation for the trendline is displayed.  
        /// </summary>
        public bool DisplayEquation
        {
            get { return FDisplayEquation; }
            set { FDisplayEquation = value; }
        }

        /// <summary>
        /// Displays the R squared value for the trendline.
        /// </summary>
        public bool DisplayRSquared
        {
            get { return FDisplayRSquared; }
            set { FDisplayRSquared = value; }
        }

        /// <summary>
        /// Line label shown next to the trendline. It can contain a lineFormat that stores the position and
        /// formatting for the trendline's equation and R-squared values.
        /// </summary>
        public TChartTrendlineLabel LineLabel
        {
            // As with LineOptions, both directions clone the label. Changing the object returned
            // by the getter has no effect until it is assigned back.
            get { return FLineLabel == null? null : FLineLabel.Clone(); }
            set { if (value == null) FLineLabel = null; else FLineLabel = value.Clone(); }
        }
    }

    /// <summary>
    /// How the trendline label should be formatted. It can contain a layout that stores the position and
    /// formatting for the trendline's equation and R-squared values.
    /// </summary>
    /// <include file='CodeDoc/XmlNotes.xml' path='Notes/CloneIsOverriden/*'/>
    public class TChartTrendlineLabel
    {
        private TChartRelativeRectangle FLayout;
        private string FFormatCode;
        private bool FSourceLinked;

        /// <summary>
        /// Public Constructor. 
        /// </summary>
        public TChartTrendlineLabel()
        {

        }

        /// <summary>
        /// This copies every field. Layout is copied by value assignment and FormatCode is an
        /// immutable string, so the copy shares no mutable state with the original.
        /// </summary>
        public TChartTrendlineLabel Clone()
        {
            TChartTrendlineLabel result = new TChartTrendlineLabel();
            result.FLayout = FLayout;
            result.FFormatCode = FFormatCode;
            result.FSourceLinked = FSourceLinked;
            return result;
        }

        public TChartRelativeRectangle Layout
        {
            get { return FLayout; }
            set { FLayout = value; }
        }

        public string FormatCode
        {
            get { return FFormatCode; }
            set { FFormatCode = value; }
        }

        public bool SourceLinked
        {
            get { return FSourceLinked; }
            set { FSourceLinked = value; }
        }
    }
    
}
