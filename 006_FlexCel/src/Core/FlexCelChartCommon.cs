using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Core
{
    #region Options

    /// <summary>
    /// Options that define a chart with bubbles
    /// </summary>
    public class ChartBubbleSeries
    {
        /// <summary>
        /// Holds the loaded values of the series. It is null when the values were not loaded.
        /// </summary>
        [Alias("TCellValue")] private object[] FDataValues;

        private string FDataDefinition;

        #region Constructors
        /// <summary>
        /// Creates a new instance of ChartBubbleSeries.
        /// </summary>
        public ChartBubbleSeries()
        {
        }

        /// <summary>
        /// Creates a new instance of ChartBubbleSeries.
        /// </summary>
        public ChartBubbleSeries(string aDataDefinition)
        {
            FDataDefinition = aDataDefinition;
        }

		/// <summary>
		/// Creates a new instance of ChartBubbleSeries.
		/// </summary>
		public ChartBubbleSeries(string aDataDefinition, Object[] aDataValues)
		{
            FDataDefinition = aDataDefinition;
            FDataValues = aDataValues;
		}
        #endregion

        #region Properties
        /// <summary>
        /// An array containing all the values (1-dimensional) for this series.
        /// This can be null if the values are not loaded.
        /// </summary>
        public Object[] DataValues { get { return FDataValues; } set { FDataValues = value; } }


        /// <summary>
        /// The formula used to get the values for all the points in the series in the chart.
        /// This can be null if the formula is not loaded.
        /// </summary>
        public string DataDefinition { get { return FDataDefinition; } set { FDataDefinition = value; } } 
        #endregion
    }


    /// <summary>
    /// Used to define the fill and color of a chart element.
    /// </summary>
    public class ChartFillOptions : ICloneable
    {

        /// <summary>
        /// Readonly, so the fill object is set once in a constructor. Callers change the chart by
        /// changing the TShapeFill itself or by building a new ChartFillOptions.
        /// </summary>
        private readonly TShapeFill FFill;

        #region Constructors
        ///<summary>
        /// Creates a new instance of ChartFillOptions.
        ///</summary>
        ///<param name="aFill">Fill to use.</param> 
        public ChartFillOptions(TShapeFill aFill)
        {
            FFill = aFill;
        }

        ///<summary>
        /// Creates a new instance of ChartFillOptions using the given color.
        ///</summary>
        ///<param name="aColor">Color to use.</param> 
        public ChartFillOptions(TDrawingColor aColor)
        {
            // The flag passed to TShapeFill comes from a table constant. The color is always
            // wrapped in a solid fill.
            FFill = new TShapeFill(A.BPB.T(289568) != 0, new TSolidFill(aColor));
        }

        /// <summary>
        /// Creates a new instance of ChartFillOptions. 
        /// </summary>
        /// <param name="FgColor">Foreground color to apply.</param> 
        /// <param name="Pattern">Pattern Id for the background.</param> 
        internal ChartFillOptions(TUIColor FgColor, int Pattern)
        {
            // The pattern id is compared as unsigned, so a negative pattern becomes a very large
            // value and always passes the greater-than test. The foreground color is always used
            // as a solid fill, whatever the pattern.
            FFill = new TShapeFill((uint)Pattern > (uint)A.BPB.T(289572), new TSolidFill(FgColor));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fill used to paint the chart element
        /// </summary>
        public TShapeFill Fill
        {
            get { return FFill; }
        }

        /// <summary>
        /// Creates a copy of ChartFillOptions. 
        /// </summary>
        public virtual object Clone()
        {
            // Goes through CloneFill, so the copy never shares its TShapeFill with this instance.
            // A null fill stays null.
            ChartFillOptions Result = new ChartFillOptions(CloneFill());

            return Result;
        }

        /// <summary>
        /// Clones a Fill.
        /// </summary>
        protected TShapeFill CloneFill()
        {
            // Null is allowed here because the public constructor does not reject a null fill.
            return Fill == null ? null : Fill.Clone();
        }

        #endregion
    }

    /// <summary>
    /// Defines the formatting of the back and side wall of the plot area of a chart.
    /// </summary>
    public class ChartWallOptions
    {
        private ChartFillOptions FFillOptions;
        private ChartLineOptions FLineOptions;

        #region Constructors
        /// <summary>
        /// Create a new instance of ChartWallOptions. 
        /// </summary>
        /// <param name="aFillOptions">Fill options to use.</param> 
        /// <param name="aLineOptions">Line options to use.</param> 
        public ChartWallOptions(ChartFillOptions aFillOptions, ChartLineOptions aLineOptions)
        {
            FFillOptions = aFillOptions;
            FLineOptions = aLineOptions;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Create a clone of the wall options. 
        /// </summary>
        public ChartWallOptions Clone()
        {
            // Both parts are cloned separately. Either may be null, and null carries over as null
            // instead of throwing.
            ChartFillOptions newFillOptions = FFillOptions == null ? null: (ChartFillOptions)FFillOptions.Clone();
            ChartLineOptions newLineOptions = FLineOptions == null ? null: (ChartLineOptions)FLineOptions.Clone();

            // The new wall owns its own fill and line copies, so editing the clone leaves this
            // wall unchanged.
            return new ChartWallOptions(newFillOptions, newLineOptions);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Defines the colors used to fill the wall.
        /// </summary>
        public ChartFillOptions FillOptions
        {
            get {return FFillOptions;}
            set { FFillOptions = value; }
        }

        /// <summary>
        /// Formatting of the line that paints the sides of the wall.
        /// </summary>
        public ChartLineOptions LineOptions
        {
            get { return FLineOptions; }
            set { FLineOptions = value; }
        }
        #endregion
    }

    /// <summary>
    /// Used to define the fill and color of a chart series.
    /// </summary>
    public class ChartSeriesFillOptions : ChartFillOptions
    {
        private bool FAutomaticColors;
        private bool FInvertNegativeValues;
        /// <summary>
        /// Readonly. It stays null when the color and pattern constructor is used, because that
        /// constructor never assigns it.
        /// </summary>
        private readonly TShapeFill FInvertedFill;

        #region Constructors
        /// <summary>
        /// Creates a new instance of ChartSeriesFillOptions. 
        /// </summary>
        /// <param name="aFill">Fill to use.</param> 
        /// <param name="aInvertedFill">When the value is negative, what fill should be used.</param> 
        /// <param name="aAutomaticColors">If the element is Automatic, i.e. the colors will vary by series.</param> 
        /// <param name="aInvertNegativeValues">True if negative values for this element are invert, i.e. paint a different shape
        /// when the value is negative.</param> 
        public ChartSeriesFillOptions(TShapeFill aFill, 
                                     TShapeFill aInvertedFill, 
                                     bool aAutomaticColors, 
                                     bool aInvertNegativeValues)
            : base(aFill)
        {
            // The inverted fill is stored by reference, so later changes to the caller's
            // TShapeFill show up here.
            FInvertedFill = aInvertedFill;
            FAutomaticColors = aAutomaticColors;
            FInvertNegativeValues = aInvertNegativeValues;
        }


        /// <summary>
        /// Creates a new instance of ChartSeriesFillOptions. 
        /// </summary>
        /// <param name="aFgColor">Foreground color to use.</param> 
        /// <param name="aPattern">Pattern id to use.</param>
        /// <param name="aAutomaticColors">If the element is Automatic, i.e. the colors will vary by series.</param> 
        /// <param name="aInvertNegativeValues">True if negative values for this element are invert, i.e. paint a different shape
        /// when the value is negative.</param> 
        internal ChartSeriesFillOptions(TUIColor aFgColor, 
                                     int aPattern, 
                                     bool aAutomaticColors, 
                                     bool aInvertNegativeValues)
            : base(aFgColor, aPattern)
        {
            // No inverted fill is given here, so InvertedFill is null for series built from a
            // color and a pattern.
            FAutomaticColors = aAutomaticColors;
            FInvertNegativeValues = aInvertNegativeValues;
        }
        #endregion

        #region Properties
        /// <summary>
        /// When true, this element is considered automatic, and the colors will follow the ColorTable assigned to the chart.
        /// </summary>
        public bool AutomaticColors { get { return FAutomaticColors; } set { FAutomaticColors = value; } }

        /// <summary>
        /// When true, negative values on this element are painted differently. 
        /// </summary>
        public bool InvertNegativeValues { get { return FInvertNegativeValues; } set { FInvertNegativeValues = value; } }

        /// <summary>
        /// Fill to be used when the value of the data point is negative.
        /// </summary>
        public TShapeFill InvertedFill
        {
            get { return FInvertedFill; }
        }

        /// <summary>
        /// Clones a ChartSeriesFillOptions element.
        /// </summary>
        public override object Clone()
        {
            // Builds through the public constructor so that both fills are deep copied and the two
            // flags are copied by value. A null inverted fill stays null in the copy.
            return new ChartSeriesFillOptions(
                CloneFill(),
                CloneInvertedFill(),
                AutomaticColors,
                InvertNegativeValues);
        }

        /// <summary>
        /// Clones the inverted fill.
        /// </summary>
        protected TShapeFill CloneInvertedFill()
        {
            // Needed because InvertedFill may be null, as with the color and pattern constructor.
            return InvertedFill == null ? null : InvertedFill.Clone();
        }

        #endregion
    }

    /// <summary>
    /// Defines a line used to draw a chart series.
    /// </summary>
    public class ChartLineOptions: ICloneable
    {
        /// <summary>
        /// Readonly, so a line is changed through the TShapeLine itself or by making new options.
        /// </summary>
        private readonly TShapeLine FShapeLine;

        #region Constructors
        ///<summary>
        /// Creates a new instance of ChartLineOptions
        ///</summary>
        ///<param name="aShapeLine">A ShapeLine defining the format of the chart line.</param> 
        public ChartLineOptions(TShapeLine aShapeLine)
        {
            FShapeLine = aShapeLine;
        }

        /// <summary>
        /// Creates a new instance of ChartLineOptions
        /// </summary>
        /// <param name="aColor">Color to use.</param> 
        /// <param name="aWidth">Width of the line defined with this options. Can be null to use a default value.</param> 
        public ChartLineOptions(TDrawingColor aColor, int? aWidth)
        {
            // The flag comes from a table constant. A null width is passed on to TLineStyle
            // unchanged.
            FShapeLine = new TShapeLine(A.BPB.T(289576) != 0, new TLineStyle(aColor, aWidth));
        }
        #endregion

        #region Properties
        ///<summary>
        /// A ShapeLine defining the format of the chart line.
        ///</summary> 
        public TShapeLine Line
        {
            get { return FShapeLine; }
        }

        /// <summary>
        /// Creates a copy of ChartLineOptions. 
        /// </summary>
        public virtual object Clone()
        {
            // The cast picks the TShapeLine constructor. Without it, a bare null would be
            // ambiguous between the two constructor overloads.
            if (FShapeLine == null)
                return new ChartLineOptions((TShapeLine)null);

            // The clone gets its own TShapeLine, so changes to it do not reach the original.
            return new ChartLineOptions(FShapeLine.Clone());
        }
        #endregion

    }

    /// <summary>
    /// Contains the style used for creating a chart field.
    /// </summary>
    public struct ChartStyle
    {
        ///<summary>
        /// Id of the style of the chart.
        ///</summary>
        public int Id
        {
            get
            {
                // Styles in the first range are returned as they are. Styles in the second,
                // extended range are shifted down by a fixed offset into the basic numbering.
                // Anything else falls back to the default.
                if (FStyle >= A.BPB.T(289580) && FStyle <= A.BPB.T(289584))
                    return FStyle;

                else if (FStyle >= A.BPB.T(289596) && FStyle <= A.BPB.T(289600))
                    return FStyle - A.BPB.T(289612);

                // This is reached for any stored value outside both ranges. That includes 0, which
                // is what FStyle holds in a default(ChartStyle), since a struct's default never
                // runs the constructor's checks.
                return A.BPB.T(289616); //default.
            }
        }

        /// <summary>
        /// Id of the chart style, including the extended styles.
        /// </summary>
        public int IdExtended
        {
            // Returns the raw stored value, with no range mapping.
            get { return FStyle; }
        }

        /// <summary>
        /// True if this is an extended style.
        /// </summary>
        public bool IsExtended
        {
            // Only a lower bound is checked here. This relies on the constructor never storing a
            // value above the extended range, although default(ChartStyle) still holds 0.
            get { return FStyle >= A.BPB.T(289620); }
        }


        /// <summary>
        /// Readonly, so the struct is immutable once built. Range rules are enforced only in the
        /// constructor.
        /// </summary>
        private readonly int FStyle;

        #region Constructors
        ///<summary>
        /// Creates a new instance of ChartStyle
        ///</summary> 
        public ChartStyle(int aStyle)
        {
            // Only values inside one of the two accepted ranges are kept. The && operators bind
            // tighter than ||, so each pair of bounds is tested on its own.
            if (aStyle >= A.BPB.T(289628) && aStyle <= A.BPB.T(289632) || aStyle >= A.BPB.T(289636) && aStyle <= A.BPB.T(289640))
            {
                FStyle = aStyle;
                return;
            }
            // Out-of-range styles are replaced silently by a default, with no exception.
            FStyle = A.BPB.T(289656);
        }
        #endregion
    }

    /// <summary>
    /// Contains the options of the markers of a chart series. 
    /// </summary>
    public class ChartSeriesMarkerOptions: ICloneable
    {
        /// <summary>
        /// MemberwiseClone copies this reference, so a clone shares the same ChartLineOptions
        /// instance with the original.
        /// </summary>
        private ChartLineOptions FLineFormat;
        private TFillStyle FFill;
        private TChartMarkerType FMarkerType;
        private bool FAutomaticFillColors;
        private bool FAutomaticLineColors;
        private int FMarkerSize;
        private TUISize FMarkerImageSize;
        private bool FAutomaticShape;

        #region Constructors
        /// <summary>
        /// Creates a new instance of ChartSeriesMarkerOptions.
        /// </summary> 
        public ChartSeriesMarkerOptions(ChartLineOptions aLineFormat, TFillStyle aFill, TChartMarkerType aMarkerType,
                                          bool aAutomaticFillColors, bool aAutomaticLineColors, int aMarkerSize, TUISize aMarkerImageSize,
                                          bool aAutomaticShape)
        {
            FLineFormat = aLineFormat;
            FFill = aFill;
            FMarkerType = aMarkerType;
            FAutomaticFillColors = aAutomaticFillColors;
            FAutomaticLineColors = aAutomaticLineColors;
            FMarkerSize = aMarkerSize;
            FMarkerImageSize = aMarkerImageSize;
            FAutomaticShape = aAutomaticShape;
        }
        #endregion


        #region Properties
        /// <summary>
        /// Format of the line used to draw the series.
        /// </summary> 
        public ChartLineOptions LineFormat
        {
            get { return FLineFormat; }
            set { FLineFormat = value; }
        }

        /// <summary>
        /// Fill used to paint the marker.
        /// </summary> 
        public TFillStyle Fill
        {
            get { return FFill; }
            set { FFill = value; }
        }

        /// <summary>
        /// Type of marker used in the chart.
        /// </summary>
        public TChartMarkerType MarkerType
        {
            get { return FMarkerType; }
            set { FMarkerType = value; }
        }

        /// <summary>
        /// Automatic fill color of the marker.
        /// </summary>
        public bool AutomaticFillColors
        {
            get { return FAutomaticFillColors; }
            set { FAutomaticFillColors = value; }
        }

        /// <summary>
        /// Automatic line color of the marker.
        /// </summary>
        public bool AutomaticLineColors
        {
            get { return FAutomaticLineColors; }
            set { FAutomaticLineColors = value; }
        }

        /// <summary>
        /// Size of the marker, in points.
        /// </summary>
        public int MarkerSize
        {
            get { return FMarkerSize; }
            set { FMarkerSize = value; }
        }

        /// <summary>
        /// When the marker is an image, this specifies the size of the image, in points.
        /// </summary>
        public TUISize MarkerImageSize
        {
            get { return FMarkerImageSize; }
            set { FMarkerImageSize = value; }
        }
        /// <summary>
        /// True if the shape of the markers is changed after the chart is computed.
        /// </summary> 
        public bool AutomaticShape
        {
            get { return FAutomaticShape; }
            set { FAutomaticShape = value; }
        }
        #endregion


        /// <summary>
        /// Creates a shallow copy of the ChartSeriesMarkerOptions. 
        /// </summary>
        public object Clone()
        {
            // Shallow copy. Value fields are duplicated, but LineFormat and Fill (if it is a
            // reference type) are shared. Callers who need independent copies must clone those
            // themselves.
            return MemberwiseClone();
        }
    }

    ///<summary>
    /// A dictionary of ChartSeriesOptions where the key is the point number of the label in the chart.
    ///</summary>
    public class TSeriesOptionsList: IEnumerable, IEnumerable<int>
    {
        /// <summary>
        /// Keyed by point number, so each point has at most one options entry.
        /// </summary>
        private readonly Dictionary<int, ChartSeriesOptions> FList = new Dictionary<int, ChartSeriesOptions>();
        #region Constructors
        ///<summary>
        /// Creates a new instance of TSeriesOptionsList
        ///</summary> 
        public TSeriesOptionsList()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the options of the series in one data point.
        /// </summary>
        /// <param name="key">Number of the point in the chart.</param>
        public ChartSeriesOptions this[int key]
        {
            get
            {
                ChartSeriesOptions Result;
                // A missing point returns null instead of throwing KeyNotFoundException.
                if (FList.TryGetValue(key, out Result)) return Result; else return null;
            }
            set
            {
                // The setter adds or replaces an entry and accepts null values, unlike Add.
                FList[key] = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the options of a data series in one data point.
        /// </summary>
        public void Add(ChartSeriesOptions Options)
        {
            // Null options are ignored. Without this check, reading PointNumber would throw.
            if (Options == null) return;
            // The key comes from the options themselves. Adding a second entry for the same point
            // replaces the first, with no duplicate error.
            FList[Options.PointNumber] = Options;
        }

        /// <summary>
        /// Returns an array of the values in the dictionary.
        /// </summary>
        public ChartSeriesOptions[] GetValues()
        {
            // The array is sized to the current count so CopyTo fills it exactly. The order
            // follows the dictionary's enumeration, which is not guaranteed to be by point number.
            ChartSeriesOptions[] Result = new ChartSeriesOptions[FList.Count];
            // The start index comes from a table constant. It must leave room for Count items, or
            // CopyTo throws.
            FList.Values.CopyTo(Result, A.BPB.T(289660));
            return Result;
        }

        ///<summary>
        /// Number of elements in the dictionary.
        ///</summary>
        public int Count
        {
            get { return FList.Count; }
        }

        /// <summary>
        /// Returns an enumerator over the entries of the dictionary.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // The non-generic enumerator yields KeyValuePair<int, ChartSeriesOptions> entries, not
            // bare options.
            return FList.GetEnumerator();
        }


        /// <summary>
        /// The explicit generic enumerator yields only the point numbers. A foreach over an int
        /// variable walks the keys through this method.
        /// </summary>
        IEnumerator<int> IEnumerable<int>.GetEnumerator()
        {
            // Keys.GetEnumerator keeps the same order as the pair enumerator above.
            return FList.Keys.GetEnumerator();
        }
        #endregion
    }

    ///<summary>
    /// A dictionary of TLegend elements where the key is the point number of the label in the chart.
    ///</summary>
    public class TLegendOptionsList : IEnumerable, IEnumerable<int>
    {
        /// <summary>
        /// Keyed by point number, so a point has at most one legend entry.
        /// </summary>
        private readonly Dictionary<int, TLegendEntryOptions> FList = new Dictionary<int, TLegendEntryOptions>();

        #region Constructors
        ///<summary>
        /// Creates a new instance of TLegendOptionsList
        ///</summary> 
        public TLegendOptionsList()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Return the options of a point given its Id. If there is no point with point Number Key, null will be returned
        /// </summary>
        /// <param name="key">Point Id.</param>
        public TLegendEntryOptions this[int key]
        {
            get
            {
                TLegendEntryOptions Result;
                // A missing point returns null instead of throwing.
                if (FList.TryGetValue(key, out Result)) return Result; else return null;
            }
            set
            {
                // Adds or replaces an entry and accepts null, unlike Add.
                FList[key] = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds an option to the list. The Key for the dictionary is PointNumber.
        /// </summary>
        public void Add(int PointNumber, TLegendEntryOptions Options)
        {
            // Null options are ignored, so Add never stores a null entry.
            if (Options == null) return;
            // The key is passed in separately, unlike TSeriesOptionsList. A repeated point number
            // replaces the earlier entry.
            FList[PointNumber] = Options;
        }


        /// <summary>
        /// Returns an array of the values in the dictionary.
        /// </summary>
        public TLegendEntryOptions[] GetValues()
        {
            // Sized to Count so CopyTo fills the array exactly. The order is the dictionary's
            // order.
            TLegendEntryOptions[] Result = new TLegendEntryOptions[FList.Count];
            // The start index comes from a table constant. It must leave room for Count items.
            FList.Values.CopyTo(Result, A.BPB.T(289664));
            return Result;
        }

        /// <summary>
        /// Returns an enumerator over the entries of the dictionary.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Yields KeyValuePair<int, TLegendEntryOptions> entries.
            return FList.GetEnumerator();
        }

        /// <summary>
        /// The generic enumeration yields only the point numbers.
        /// </summary>
        IEnumerator<int> IEnumerable<int>.GetEnumerator()
        {
            return FList.Keys.GetEnumerator();
        }

        #endregion

    }
    #endregion

    #region Excel Chart
    /// <summary>
    /// Reads information about a 2D or 3D chart for an Excel sheet (xls or xlsx).
    /// </summary>
    public abstract class ExcelChart : IEmbeddedObjects
    {
        /// <summary>
        /// Returns true if this is a chart with xlsx format.
        /// </summary>
        public abstract bool IsXlsxChart { get; }

        /// <summary>
        /// Gets or sets the background of the chart.
        /// </summary>
        public abstract TChartFrameOptions Background { get; set; }

        /// <summary>
        /// Default font of the chart.
        /// </summary>
        public abstract TFlxChartFont DefaultFont { get; set; }

        /// <summary>
        /// Font used in labels.
        /// </summary>
        public abstract TFlxChartFont DefaultLabelFont { get; }

        /// <summary>
        /// Font used in axis.
        /// </summary>
        public abstract TFlxChartFont DefaultAxisFont { get; }

        /// <summary>
        /// Font used in axis titles.
        /// </summary>
        public abstract TFlxChartFont DefaultAxisTitleFont { get; }

        /// <summary>
        /// Font used in chart titles.
        /// </summary>
        public abstract TFlxChartFont DefaultTitleFont { get; }

        /// <summary>
        /// Chart style, as defined in excel.
        /// </summary>
        public abstract ChartStyle Style { get; set; }


        /// <summary>
        /// Number of subcharts in chart. Returns at least one, this chart, but can be more if there are AreaSeries that overlap lines,
        /// or any other combination that Excel 97 and higher don't support.
        /// </summary>
        public abstract int SubchartCount { get; }

        /// <summary>
        /// Returns the number of series in the given subchart. Series are ordered starting from the back of the graph in subchart 0.
        /// </summary>
        public abstract int SeriesInSubchart(int subchartPos);

        /// <summary>
        /// Adds a new subchart to this chart. This is used for the cases where there are different chart groups in the same chart, that
        /// don't share axis. A chart with lines and bars is an example of this.
        /// </summary>
        /// <param name="chartType">What type of chart will the new group have.</param>
        /// <param name="axisIndex">Index in the array returned by GetChartAxis.</param>
        public abstract void AddSubchart(TChartType chartType, int axisIndex);

        /// <summary>
        /// Returns the options for all the subcharts.
        /// </summary>
        /// <remarks>In 2D line and area charts it is posible to have series on the primary and secondary axes on the same group. In
        /// this case there will be 2 different chart options for this group. In other cases, there will be only one element in the
        /// array.</remarks>
        public abstract TChartOptions[] ChartOptions { get; }

        /// <summary>
        /// Sets the chart options for one subchart.
        /// </summary>
        /// <param name="subchartPos">Subchart to set (0..SubchartCount).</param>
        /// <param name="options">Options to apply.</param>
        public abstract void SetChartOptions(int subchartPos, TChartOptions options);

        /// <summary>
        /// Options and look of the plot area of the chart.
        /// </summary>
        public abstract TChartPlotArea PlotArea { get; set; }

        /// <summary>
        /// Governs how #N/A and null values are handled in the chart.
        /// </summary>
        public abstract TPlotEmptyCells PlotEmptyCells { get; set; }

        /// <summary>
        /// For excel 2007, plot cells where the values are empty or hidden
        /// </summary>
        public abstract bool ShowDataInHiddenRowsAndCols { get; set; }

        /// <summary>
        /// Retrieves the ChartSeries of a given series in the chart. This is the 3D or 2D nomenclature. 
        /// </summary>
        /// <param name="index">position of the series (0..SeriesCount).</param>
        /// <param name="getDefinitions">True to load the series definitions, false otherwise.</param>
        /// <param name="getValues">True to load the series values, false otherwise.</param>
        /// <param name="getOptions">True to get the plot options for the series, false if you don't need it.</param>
        public abstract ChartSeries GetSeries(int index, bool getDefinitions, bool getValues, bool getOptions);

        /// <summary>
        /// Retrieves the ChartSeries of a given series in the chart, given a subchart and index within that subchart. 
        /// </summary>
        /// <param name="subchart">Subchart index.</param>
        /// <param name="indexInSubchart">position of the series (0..SeriesInSubchart(subchart)).</param>
        /// <param name="getDefinitions">True to load the series definitions, false otherwise.</param>
        /// <param name="getValues">True to load the series values, false otherwise.</param>
        /// <param name="getOptions">True to get the plot options for the series, false if you don't need it.</param>
        public abstract ChartSeries GetSeriesInSubchart(int subchart, int indexInSubchart, bool getDefinitions, bool getValues, bool getOptions);


        /// <summary>
        /// Sets the options for one data series. This is the 3D or 2D nomenclature.
        /// </summary>
        /// <param name="index">position of the series (0..SeriesCount).</param>
        /// <param name="value">ChartSeries that will be applied to the chart series.</param>
        public abstract void SetSeries(int index, ChartSeries value);

        /// <summary>
        /// Sets the options for one data series for a subchart. This is the 3D or 2D nomenclature.
        /// </summary>
        /// <param name="subchart">Subchart index.</param>
        /// <param name="indexInSubchart">position of the series (0..SeriesInSubchart(subchart)).</param>
        /// <param name="value">ChartSeries that will be applied to the chart series.</param>
        public abstract void SetSeriesInSubchart(int subchart, int indexInSubchart, ChartSeries value);


        /// <summary>
        /// Adds a new series at the end of the current series in the last subchart.
        /// </summary>
        /// <param name="value">series definition for the series to create.</param>
        /// <returns>Position of the new series in the subchart</returns>
        public abstract int AddSeries(ChartSeries value);


        /// <summary>
        /// Deletes a serie from the chart, given its index.
        /// </summary>
        /// <param name="index">Index of the serie to delete. This is the 3D or 2D nomenclature.</param>
        public abstract void DeleteSeries(int index);

        /// <summary>
        /// Number of series in the chart.  This is the 3D or 2D nomenclature.
        /// </summary>
        public abstract int SeriesCount { get; }

        /// <summary>
        /// Retrieves the bubble definitions and values for a given series of a bubble chart.
        /// </summary>
        /// <param name="index">Index of the serie. This is the 3D or 2D nomenclature.</param>
        /// <param name="getDefinitions">True to load the series definitions, false to return null.</param>
        /// <param name="getValues">True to load the series values, false to return null.</param>
        public abstract ChartBubbleSeries GetBubbleSeries(int index, bool getDefinitions, bool getValues);

        /// <summary>
        /// Sets the definition and values that make up a bubble for a given series in a chart.
        /// </summary>
        /// <param name="index">Serie Index. This is the 3D or 2D nomenclature.</param>
        /// <param name="bubbleSeries">ChartBubbleSeries definition.</param>
        public abstract void SetBubbleSeries(int index, ChartBubbleSeries bubbleSeries);

        /// <summary>
        /// Retrieves the Format and Options of the axis of the chart.
        /// </summary>
        public abstract TChartAxis[] GetChartAxis();

        /// <summary>
        /// Sets the Format and Options of one axis in the chart.
        /// </summary>
        /// <param name="axis">axis object that will be applied.</param>
        public abstract void SetChartAxis(TChartAxis axis);

        /// <summary>
        /// Retrieves the TChartLegend of this chart, or null if it doesn't have one.
        /// </summary>
        /// <returns>The legend of this chart or null.</returns>
        public abstract TChartLegend GetChartLegend();

        /// <summary>
        /// Sets the TChartLegend of this chart.
        /// </summary>
        /// <param name="value">Legend to set or null to erase the current legend if any.</param>
        public abstract void SetChartLegend(TChartLegend value);

        /// <summary>
        /// Remove the legend of this chart if any.
        /// </summary>
        public abstract void RemoveChartLegend();

        /// <summary>
        /// Retrieves the actual title of a chart. THis can be a string or a formula that return a string.
        /// </summary>
        public abstract TDataLabel GetTitle();

        /// <summary>
        /// Sets the title of a chart. This could be a string or a formula referring to a cell that returns a string.
        /// </summary>
        public abstract void SetTitle(TDataLabel value);

        /// <summary>
        /// Retrieves the overall data labels for all the series in the chart.
        /// </summary>
        public abstract TDataLabel[] GetDataLabels();

        /// <summary>
        /// Sets the new value of the chart labels. Any existing data labels in the serie will be discarded. This is only
        /// for charts with overall data labels options, (DisplayOverallSeriesOptions==true).
        /// </summary>
        public abstract void SetDataLabels(TDataLabel[] labels);


        /// <summary>
        /// Returns the data labels of a series, or null if the chart doesn't have one.
        /// </summary>
        /// <param name="chartIndex">Subchart index.</param>
        /// <param name="seriesIndex">Series index, (relative to the subchart)</param>
        public abstract TDataLabelsRange GetDataLabelsRange(int chartIndex, int seriesIndex);

        /// <summary>
        /// Sets the formatting of the data lables for a given series.
        /// </summary>
        /// <param name="chartIndex">Subchart index.</param>
        /// <param name="seriesIndex">Series index, (relative to the subchart)</param>
        /// <param name="value">DataLabelsRange to set. If the series had no labels, it would be created. If a null value is passed the
        /// label will be erased.</param>
        public abstract void SetDataLabelsRange(int chartIndex, int seriesIndex, TDataLabelsRange value);

        /// <summary>
        /// Returns the options of the linear regression line for a series. Returns null if the chart doesn't have
        /// a trendline.
        /// </summary>
        public abstract TChartTrendline GetTrendline(int chartIndex, int seriesIndex);

        /// <summary>
        /// Sets the options for a linear regression line.
        /// </summary>
        public abstract void SetTrendline(int chartIndex, int seriesIndex, TChartTrendline trendline);

        /// <summary>
        /// Returns the number of objects that where in chart, and can be erased, (not everything in Excel is composed of objects). 
        /// For each index in this list, you can get the object's properties, change the object's text, or delete the object.
        /// </summary>
        public abstract int ObjectCount { get; }

        /// <summary>
        /// Gets the properties of a given object. ObjectIndex goes from 0 to less than ObjectCount. Where applicable, the Shape Option attribute
        /// (see below) will be in the returned ShapeProperties.
        /// </summary>
        /// <param name="objectIndex">Object Index.</param>
        /// <param name="GetShapeOptions">If true, will load the ShapeOption attribute for odrawContainers.</param>
        ///<remarks>
        ///TShapeProperties.ClientData will be null.
        ///</remarks>        
        public abstract TShapeProperties GetObjectProperties(int objectIndex, bool GetShapeOptions);

        /// <summary>
        /// Sets the new text of one object. Note that some objects can have an associated path.
        /// </summary>
        /// <param name="objectIndex">Index of the object to modify (0..ObjectCount).</param>
        /// <param name="objectPath">Path of the object to modify.</param>
        /// <param name="text">The string to show in the object.</param>
        public abstract void SetObjectText(int objectIndex, string objectPath, string text);

        /// <summary>
        /// Sets the new text of one object.
        /// </summary>
        /// <param name="objectIndex">Index of the object to modify (0..ObjectCount).</param>
        /// <param name="objectPath">Path of the object to modify.</param>
        /// <param name="text">The string to show in the object. FlexCel style is assumed.</param>
        public abstract void SetObjectText(int objectIndex, string objectPath, TRichString text);

        /// <summary>
        /// Sets the new text of one object.
        /// </summary>
        /// <param name="objectIndex">Index of the object to modify (0..ObjectCount).</param>
        /// <param name="objectPath">Path of the object to modify.</param>
        /// <param name="text">The string to show in the object. Office 2007 style is assumed.</param>
        public abstract void SetObjectText(int objectIndex, string objectPath, TDrawingRichString text);

        /// <summary>
        /// Deletes an object in excel given its Index. After this operation, is objectIndex is less than ObjectCount, it will
        /// point to the next textbox. Any ParentPath of this textbox will be deleted too.
        /// </summary>
        /// <param name="objectIndex">Object index (0..ObjectCount).</param> 
        public abstract void DeleteObject(int objectIndex);

        /// <summary>
        /// Deletes an object in excel given its Index. After this operation, is objectIndex is less than ObjectCount, it will
        /// point to the next textbox. Any ParentPath of this textbox will be deleted too.
        /// </summary>
        /// <param name="objectIndex">Object index (0..ObjectCount).</param> 
        /// <param name="objectPath">ObjectPath of the textbox to delete, if any.</param> 
        public abstract void DeleteObject(int objectIndex, string objectPath);

        /// <summary>
        /// Number of images in chart.
        /// </summary>
        public abstract int ImageCount { get;}

        /// <summary>
        /// Gets the actual image for a given index.
        /// </summary>
        ///<param name="imageIndex">Position of the image (0..ImageCount) -1.</param>
        ///<param name="objectPath">Path of the object that holds the image.</param>
        ///<param name="imageType">If the image is passed ok, the function will return the type of image, otherwise TXlsImgType.UnknownImg.</param>
        ///<param name="outStream">Stream where the image will be written to.</param>
        ///<param name="usesObjectIndex">True if imageIndex is an absolute index and should be used as an object Index. False if imageIndex is a relative index and should be used to get an image but not an object</param>
        public abstract void GetImage(int imageIndex, string objectPath, ref TXlsImgType imageType, Stream outStream, bool usesObjectIndex);

        /// <summary>
        /// Gets the actual image for a given index.
        /// </summary>
        /// <param name="imageIndex">Position of the image (0..ImageCount) -1.</param>
        /// <param name="objectPath">Path of the object that holds the image.</param>
        /// <param name="imageType">If the image is passed ok, the function will return the type of image, otherwise TXlsImgType.UnknownImg.</param>
        /// <param name="outStream">Stream where the image will be written to.</param>
        /// <param name="usesObjectIndex">True if imageIndex is an absolute index and should be used as an object Index. False if imageIndex is a relative index and should be used to get an image but not an object</param>
        public abstract void GetImageAlternate(int imageIndex, string objectPath, out TXlsImgType imageType, Stream outStream, bool usesObjectIndex);

        /// <summary>
        /// Returns true if this object has an alternate for it's main image. The alternate may not be of the same type (PNG,BMP) and may not be using vector graphics. If you are
        /// looking for a vector image use GetExportVector.
        /// </summary>
        /// <param name="imageIndex">Index of the image to export.</param>
        /// <param name="objectPath">Path of the object that holds the image.</param>
        /// <param name="usesObjectIndex">True if imageIndex is an absolute index and should be used as an object Index. False if imageIndex is a relative index and should be used to get an image but not an object</param>
        public abstract bool HasImageAlternate(int imageIndex, string objectPath, bool usesObjectIndex);

        /// <summary>
        /// Retrieves the image properties of an image inside a book. Note that unless you changed the image, the ShapeOption struct will not be loaded for OdrawContainers.
        /// </summary>
        /// <param name="imageIndex">Position of the image (0..ImageCount) -1</param>
        /// <param name="usesObjectIndex">True if imageIndex is an absolute index and should be used as an object Index. False if imageIndex is a relative index and should be used to get an image but not an object</param>
        /// <param name="objectPath">Path of the object that holds the image.</param>
        ///<remarks>The following properties of TShapeProperties will not be loaded:
        ///ClientData will be null.
        ///If usesObjectIndex is false, the BottomRightCell, TopLeftCell, LeftDx, RightDx, TopDy, BottomDy, ParentPath and ChildCount will be 0.
        ///</remarks>
        public abstract TImageProperties GetImageProperties(int imageIndex, bool usesObjectIndex, string objectPath);

        /// <summary>
        /// Adds an image to the current chart. Relevant information for the image is in imageProperties, like the
        /// position, if the image is anchored. Trying to add an image with the same type as one that already exists
        /// will result in an exception. To make the image visible you will need to set the FlexCel_image blip as source of the image.
        /// </summary>
        /// <param name="data">Array containing the image.</param>
        /// <param name="imageProperties">All the properties of the image.</param>
        /// <param name="imageType">Type of image in <paramref name="data"/>. If specified this should be the same as the type of the image in the shape options,
        /// if not an exception will be thrown in the future. (currently the method will work ok). Ignored for xlsx.</param>
        public abstract void AddImage(Byte[] data, TXlsImgType imageType, TImageProperties imageProperties);

        /// <summary>
        /// Adds an alternate image for the current workbook.
        /// </summary>
        /// <param name="PNGData">The PNGData to write to the xlsx file. Like the normal image, this needs to be
        /// manually set as the FlexCel_Image blip to show the image.</param>
        /// <param name="imageProperties">All the properties of the image.</param>
        /// <param name="aSVGBlip">Defines the SVG image for the current chart.</param>
        public abstract void AddImageAlternate(Byte[] PNGData, TImageProperties imageProperties, TSVGBlip aSVGBlip);

        /// <summary>
        /// Deletes an image in excel given its Index. After this operation, if imageIndex is less than ImageCount, it will
        /// point to the next object. Any ParentPath of this image will be deleted too.
        /// </summary>
        /// <param name="imageIndex">Object index (0..ObjectCount).</param>
        /// <param name="usesObjectIndex">True if imageIndex is an absolute index and should be used as an object Index. False if imageIndex is a relative index and should be used to get an image but not an object</param>
        /// <param name="objectPath">Path of the object that holds the image.</param>
        public abstract void DeleteImage(int imageIndex, bool usesObjectIndex, string objectPath);

        /// <summary>
        /// Clears an image given its Index, without deleting the image (but setting it as a empty list of bytes).
        /// </summary>
        /// <param name="imageIndex">Object index (0..ObjectCount).</param>
        /// <param name="usesObjectIndex">True if imageIndex is an absolute index and should be used as an object Index. False if imageIndex is a relative index and should be used to get an image but not an object</param>
        /// <param name="objectPath">Path of the object that holds the image.</param>
        public abstract void ClearImage(int imageIndex, bool usesObjectIndex, string objectPath);

        /// <summary>
        /// Adds an AutoShape to a chart sheet.
        /// </summary>
        /// <param name="shapeOptions">Options of the shape we are adding. This says how the shape will look and where it will be placed.</param>
        /// <returns>The index of the new object added to the sheet.</returns>
        public abstract int AddAutoShape(TShapeProperties shapeOptions);

        /// <summary>
        /// If ObjectIndex has a DataRange attribute, this attribute will be returned. Otherwise Null is returned.
        /// DataRange is used for shapes linked to a cell.
        /// </summary>
        /// <param name="objectIndex">Object Index</param>
        /// <param name="objectPath">Path of the object to modify.</param>
        public abstract string GetShapeLinkedCell(int objectIndex, string objectPath);

        /// <summary>
        /// If ObjectIndex has a DataRange attribure, it will be set to LinkedCell. Otherwise DataRange will be created.
        /// DataRange is used for shapes linked to a cell.
        /// </summary>
        /// <param name="objectIndex">Object Index</param>
        /// <param name="objectPath">Path of the object to modify.</param>
        /// <param name="linkedCell">If LinkedCell is null, and the shape has a DataRange, the DataRange will be erased. If the shape didn't have a DataRange,
        /// nothing will be done.</param>
        public abstract void SetShapeLinkedCell(int objectIndex, string objectPath, string linkedCell);

        /// <summary>
        /// Called by the ExcelFile to to map a path that was used for getting images to the object path needed by this interface.
        /// </summary>
        /// <param name="imageIndex">Image position in array</param>
        public abstract string ImageIndexToObjectPath(int imageIndex);

        /// <summary>
        /// Returns the options of a 3D chart. If the chart is 2D, it will return null.
        /// </summary>
        public abstract TChart3DOptions Chart3DOptions { get; }

        /// <summary>
        /// Returns the options of the side wall of a chart, or null if it doesn't have one.
        /// </summary>
        public abstract ChartWallOptions SideWall { get; }

        /// <summary>
        /// Returns the options of the back wall of a chart, or null if it doesn't have one.
        /// </summary>
        public abstract ChartWallOptions BackWall { get; }

        /// <summary>
        /// Returns the options of the Floor of a 3D chart, or null if it doesn't have one.
        /// </summary>
        public abstract ChartWallOptions Floor { get; }

        #region Convinience methods without path
        /// <summary>
        /// Gets the properties of a given image. Where applicable, the Shape Option attribute
        /// (see below) and the object linked properties will be in the returned ShapeProperties.
        /// </summary>
        ///<param name="imageIndex">Image Index goes from 0 to less than ImageCount.</param>
        ///<remarks>
        ///The following properties of TShapeProperties will not be loaded by default:
        ///ClientData will be null,
        ///BottomRightCell will be 0,
        ///RightDx will be 0,
        ///BottomDy will be 0,
        ///TopLeftCell will be 0,
        ///LeftDx will be 0,
        ///TopDy will be 0,
        ///ParentPath will be null,
        ///ChildCount will be 0.
        ///</remarks>        
        public TImageProperties GetImageProperties(int imageIndex)
        {
            // The usesObjectIndex flag comes from a table constant, and a null object path selects
            // the top-level image. Per the remarks above, anchor fields are left unloaded.
            return GetImageProperties(imageIndex, A.BPB.T(289668) != 0, null);
        }

        
        /// <summary>
        /// Adds an image to the current chart. Relevant information for the image is in imageProperties, like the
        /// position, if the image is anchored. To make the image visible you will need to set the FlexCel_image blip as source of the image.
        /// </summary>
        /// <param name="aStream">Image to add.</param>
        /// <param name="imageType">Type of image in <paramref name="aStream"/>. This should be the same as the type of the image in the shape options,
        /// as well as the type used to draw the image or FlexCel will throw an exception. Ignored for xlsx.</param>
        /// <param name="imageProperties">All the properties of the image.</param>
        public void AddImage(Stream aStream, TXlsImgType imageType, TImageProperties imageProperties)
        {
            // A MemoryStream is copied out with ToArray, which returns its whole contents no
            // matter where Position is.
            MemoryStream ms = aStream as MemoryStream;
            if (ms != null)
            {
                AddImage(ms.ToArray(), imageType, imageProperties);
                return;
            }

            // For other streams, only the bytes from the current position to the end are read.
            // Reading Length requires a seekable stream, or a NotSupportedException is thrown. A
            // stream already at its end gives an empty array.
            Byte[] data = new Byte[aStream.Length - aStream.Position];
            // Sh.Read is asked for exactly data.Length bytes from a start offset given by a table
            // constant.
            Sh.Read(aStream, data, A.BPB.T(289672), data.Length);

            AddImage(data, imageType, imageProperties);
        }

        /// <summary>
        /// Adds an image to the current chart. Relevant information for the image is in imageProperties, like the
        /// position, if the image is anchored. To make the image visible you will need to set the FlexCel_image blip as source of the image.
        /// </summary>
        /// <param name="img">Image to add.</param>
        /// <param name="imageProperties">All the properties of the image.</param>
        public void AddImage(TUIImage img, TImageProperties imageProperties)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Set before the branch so the variable is definitely assigned. Each branch sets
                // it again to match the format actually saved.
                TXlsImgType imgType = TXlsImgType.Emf;

                // Only WMF and EMF images keep their format. Every other raw format, bitmaps
                // included, is saved as PNG, so the type passed on always matches the bytes written.
                if (img.RawFormat == TXlsImgType.Wmf)
                {
                    img.Save(ms, TXlsImgType.Wmf);
                    imgType = TXlsImgType.Wmf;
                }
                else if (img.RawFormat == TXlsImgType.Emf)
                {
                    img.Save(ms, TXlsImgType.Emf);
                    imgType = TXlsImgType.Emf;
                }
                else
                {
                    img.Save(ms, TXlsImgType.Png);
                    imgType = TXlsImgType.Png;
                }         

                // Called inside the using block, because ms is disposed once the block ends.
                AddImage(ms.ToArray(), imgType, imageProperties);
            }

        }

        
        /// <summary>
        /// Adds an image to the current chart. Relevant information for the image is in imageProperties, like the
        /// position, if the image is anchored.  Trying to add an image with the same type as one that already exists
        /// will result in an exception. To make the image visible you will need to set the FlexCel_image blip as source of the image.
        /// </summary>
        /// <param name="data">Byte array containing the image.</param>
        /// <param name="imageProperties">All the properties of the image.</param>
        public void AddImage(Byte[] data, TImageProperties imageProperties)
        {
            // A null array skips detection, which would otherwise dereference it. It is passed on
            // with a fixed type, so the overload that takes a type decides how to handle null.
            if (data == null)
            {
                AddImage(data, TXlsImgType.CompressedMf5, imageProperties);
                return;
            }

            // The OLE header is stripped first so that GetImageType sees the image's own signature
            // bytes, not the wrapper.
            data = ImageUtils.StripOLEHeader(data);
            TXlsImgType imgType = ImageUtils.GetImageType(data);

            // Both data and imgType are passed by ref and may be replaced. The values sent on are
            // what this call leaves, not what detection found.
            ImageUtils.CheckImgValid(ref data, ref imgType, A.BPB.T(289704) != 0);
            AddImage(data, imgType, imageProperties);
        }


        /// <summary>
        /// Adds an image to the current chart. Relevant information for the image is in imageProperties, like the
        /// position, if the image is anchored. To make the image visible you will need to set the FlexCel_image blip as source of the image.
        /// Trying to add an image inside a cell with the same type as one that already exists will result in an exception.
        /// </summary>
        /// <param name="aStream">Stream that contains the image.</param>
        /// <param name="imageProperties">All the properties of the image.</param>
        public void AddImage(Stream aStream, TImageProperties imageProperties)
        {
            // A MemoryStream is copied whole with ToArray, ignoring Position.
            MemoryStream ms = aStream as MemoryStream;
            if (ms != null)
            {
                AddImage(ms.ToArray(), imageProperties);
                return;
            }

            // Other streams are read from the current position to the end. Reading Length requires
            // seeking support.
            Byte[] data = new Byte[aStream.Length - aStream.Position];
            Sh.Read(aStream, data, A.BPB.T(289708), data.Length);

            // Goes through the byte overload so the image type is detected from the content, with
            // no type taken from the caller.
            AddImage(data, imageProperties);
        }

        /// <summary>
        /// Adds an image to the current chart. Relevant information for the image is in imageProperties, like the
        /// position, if the image is anchored.
        /// Trying to add an image with the same type as one that already exists in chart will result in an exception.
        /// To make the image visible you will need to set the FlexCel_image blip as source of the image.
        /// </summary>
        /// <param name="fileName">Name of the file that contains the image.</param>
        /// <param name="imageProperties">All the properties of the image.</param>
        public void AddImage(string fileName, TImageProperties imageProperties)
        {
            // The mode, access and share values come from table constants. The using block closes
            // the file even when AddImage throws.
            using (FileStream fs = new FileStream(fileName, (FileMode)A.BPB.T(289712), (FileAccess)A.BPB.T(289716), (FileShare)A.BPB.T(289720)))
                AddImage(fs, imageProperties);
        }


        /// <summary>
        /// Deletes an image in the chart given its Index. After this operation, if imageIndex is less than ImageCount, it will
        /// point to the next image. Any ParentPath of this image will be deleted too.
        /// </summary>
        /// <param name="imageIndex">Object index (0..ImageCount)-1</param> 
        public void DeleteImage(int imageIndex)
        {
            // Forwards with a usesObjectIndex flag from a table constant and a null path, so the
            // index is read as a top-level image index.
            DeleteImage(imageIndex, A.BPB.T(289724) != 0, null);
        }

        
        /// <summary>
        /// Clears an image given its Index, without deleting the image (but setting it as a empty list of bytes).
        /// </summary>
        /// <param name="imageIndex">Object index (0..ObjectCount)-1</param>
        public void ClearImage(int imageIndex)
        {
            // Same forwarding as DeleteImage. The image slot stays and only its bytes are emptied,
            // so later image indexes do not shift.
            ClearImage(imageIndex, A.BPB.T(289728) != 0, null);
        }


		#endregion
    }
    #endregion
    /// <summary>
    /// Defines the options for a 3D chart.
    /// </summary>
    public class TChart3DOptions
    {
        private double FXRotation;
        private double FYRotation;
        private double FHeightPercent;
        private double FDepthPercent;
        private double FPerspective;

        #region Constructors
        /// <summary>
        /// Creates a new instance of TChart3DOptions
        /// </summary>
        /// <param name="aXRotation">X Rotation.</param>
        /// <param name="aYRotation">Y Rotation.</param>
        /// <param name="aHeightPercent">Height relative to the width expressed as a percentage.</param>
        /// <param name="aDepthPercent">Depth relative to the width expressed as a percentage.</param>
        /// <param name="aPerspective">Field of view.</param>
        public TChart3DOptions(double aXRotation, double aYRotation, double aHeightPercent, double aDepthPercent, double aPerspective)
        {
            // The values are stored as given, with no range checks on the rotations, the
            // percentages or the perspective.
            FXRotation = aXRotation;
            FYRotation = aYRotation;
            FHeightPercent = aHeightPercent;
            FDepthPercent = aDepthPercent;
            FPerspective = aPerspective;
        }
        #endregion

        #region Properties
        /// <summary>
        /// X rotation of the chart.
        /// </summary>
        public double XRotation
        {
            get { return FXRotation; }
            set { FXRotation = value; }
        }

        /// <summary>
        /// Y rotation of the chart.
        /// </summary>
        public double YRotation
        {
            get { return FYRotation; }
            set { FYRotation = value; }
        }

        /// <summary>
        /// Height of the chart relative to the width.
        /// </summary>
        public double HeightPercent
        {
            get { return FHeightPercent; }
            set { FHeightPercent = value; }
        }

        /// <summary>
        /// Depth of the chart relative to the width.
        /// </summary>
        public double DepthPercent
        {
            get { return FDepthPercent; }
            set { FDepthPercent = value; }
        }

        /// <summary>
        /// Field of view for the 3D chart.
        /// </summary>
        public double Perspective
        {
            get { return FPerspective; }
            set { FPerspective = value; }
        }

        #endregion
    }
}
