using System;

namespace FlexCel.Core
{
        #region TBaseAxis
    
    /// <summary>
	/// A base axis used on charts.
	/// </summary>
    /// <remarks>TBaseAxis is a base class for all axis in FlexCel. Do not use it
    /// directly; instead, you should use <see cref="TCategoryAxis"/> or <see cref="TValueAxis"/>, depending
    /// on the type of axis you're using.
	/// </remarks>
    /// <include file='CodeDoc/XmlNotes.xml' path='Notes/UseClonetToCopy/*'/>
    public abstract class TBaseAxis
	{
        /// <summary>
        /// This field is readonly and Font has no setter, so the font object can't be replaced
        /// after construction. Callers change it through its own members, such as Font.Scale.
        /// </summary>
        private readonly TFlxChartFont FFont;
        private TAxisTickOptions FTickOptions;
        private string FNumberFormat;
        private bool FNumberFormatLinkedToSource;
        private TAxisLineOptions FAxisLineOptions;
        private TDataLabel FCaption;
        private bool FDeleted;
        private TChartAxisPos FAxisPos;
        /// <summary>
        /// A value of 0 means this axis is not a log axis; any other value is the log base.
        /// </summary>
        private double FLogBase;

        /// <summary>
        /// Called by descendants of TBaseAxis
        /// </summary>
        /// <param name="aFont">Axis font.</param>
        /// <param name="aNumberFormat">Number Format.</param>
        /// <param name="aNumberFormatLinkedToSource">Linked to Source</param>
        /// <param name="aAxisLineOptions">Axis Line Options</param>
        /// <param name="aTickOptions">Tick options</param>
        /// <param name="aCaption">Axis caption</param>
        /// <param name="aAxisPos">Axis position</param>
        /// <param name="aLogBase">Log base</param>
        protected TBaseAxis(TFlxChartFont aFont, string aNumberFormat, bool aNumberFormatLinkedToSource, 
            TAxisLineOptions aAxisLineOptions, TAxisTickOptions aTickOptions,
            TDataLabel aCaption, TChartAxisPos aAxisPos, double aLogBase)
		{
            // The font is cloned, so later edits to the caller's font object never reach this
            // axis. A null font stays null.
            if (aFont == null) FFont = null; else FFont = (TFlxChartFont)aFont.Clone();
            FNumberFormat = aNumberFormat;
            FNumberFormatLinkedToSource = aNumberFormatLinkedToSource;
            // Line options, tick options and caption are cloned on the way in so the axis owns its
            // own copies. When the argument is null the field keeps its default of null.
            if (aAxisLineOptions != null) FAxisLineOptions = (TAxisLineOptions)aAxisLineOptions.Clone();
            if (aTickOptions != null) FTickOptions = (TAxisTickOptions)aTickOptions.Clone();
            if (aCaption != null) FCaption = (TDataLabel)aCaption.Clone();
            // These go through the property setters rather than the fields. Any logic later added
            // to the setters therefore also runs at construction.
            AxisPos = aAxisPos;
            LogBase = aLogBase;


		}
		/// <summary>
		/// Whether the axis is deleted or not.
		/// </summary>
        public bool Deleted
        {
            // This only flags the axis as deleted. TChartAxis uses it to stand in for an axis that
            // was not supplied.
            get { return FDeleted; }
            set { FDeleted = value; }
        }

        /// <summary>
        /// Axis Position (top[xls2007 only], bottom, left, right)
        /// </summary>
        public TChartAxisPos AxisPos
        {
            get { return FAxisPos; }
            set { FAxisPos = value; }
        }

        /// <summary>
        /// Indicates if the axis is a log axis.
        /// </summary>
        /// <remarks>Only 2007 files or later can contain log axis. Contrary to
        /// 2007 logBase, <b>LogBase==0</b> means that this axis is not a
        /// log axis.</remarks>
        public double LogBase
        {
            get { return FLogBase; }
            set { FLogBase = value; }
        }


        /// <summary>
        /// Axis Font.
        /// </summary>
        public TFlxChartFont Font { get { return FFont; } }


    	/// <summary>
		/// Number format to display the axis labels.
		/// </summary>
        public string NumberFormat
        {
            get { return FNumberFormat; }
            set { FNumberFormat = value; }
        }

        /// <summary>
        /// Controls if the number format of the axis is in sync with the source data.
        /// </summary>
        public bool NumberFormatLinkedToSource
        {
            get { return FNumberFormatLinkedToSource; }
            set { FNumberFormatLinkedToSource = value; }
        }

        /// <summary>
        /// Axis lines options.
        /// </summary>
        public TAxisLineOptions AxisLineOptions
        {
            // Unlike the constructor, this setter stores the reference without cloning it. Later
            // changes to the passed object are therefore seen by this axis.
            get { return FAxisLineOptions; }
            set { FAxisLineOptions = value; }
        }







        /// <summary>
        /// Options for the axis tick and tick label.
        /// </summary>
        public TAxisTickOptions TickOptions
        {
            // This setter stores the reference without cloning it, so the axis and the caller
            // share the object.
            get { return FTickOptions; }
            set { FTickOptions = value; }
        }



        /// <summary>
        /// The axis caption.
        /// </summary>
        public TDataLabel Caption
        {
            // This setter stores the reference without cloning it, so the axis and the caller
            // share the caption.
            get { return FCaption; }
            set { FCaption = value; }
        }

    





    }
    #endregion

    #region TCategoryAxis
    /// <summary>
	/// A date or text category axis.
	/// </summary>
    public class TCategoryAxis : TBaseAxis
    {
		/// <summary>
		/// Min uses Int32.MinValue and Max uses Int32.MaxValue to mean the value is calculated
		/// automatically.
		/// </summary>
		private  int FMin;
		private  int FMax;
		/// <summary>
		/// MajorValue and MinorValue are calculated automatically when they are 0 and their unit is
		/// TDateUnits.Automatic.
		/// </summary>
		private  int FMajorValue;
		private  TDateUnits  FMajorUnit;
		private  int FMinorValue;
		private  TDateUnits FMinorUnit;
		private  TDateUnits FBaseUnit;
		private  int FCrossValue;
        private TCategoryAxisOptions FAxisOptions;
        private TAxisRangeOptions FRangeOptions;
        private double FLabelOffset;

       
		/// <summary>
		/// Initializes a new instance of the <see cref="TCategoryAxis"/> class.
		/// </summary>
		public TCategoryAxis(): base(null, String.Empty, false, null, null, null,
            TChartAxisPos.Left, 0.0)
		{
            // With no arguments the axis gets no font, an empty number format, Left position and
            // LogBase 0, which means not a log axis. Labels sit at 100 percent offset and the axis
            // options are Unknown.
            FLabelOffset = 100;
            FAxisOptions = TCategoryAxisOptions.Unknown;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TCategoryAxis"/> class.
        /// </summary>
        /// <param name="aMin">Minimum value for the axis. If <see cref="Int32.MinValue"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMax">Maximum value for the axis. If <see cref="Int32.MaxValue"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMajorValue">Distance between major tick marks.
        /// If 0 and <paramref name="aMajorUnit"/> is <see cref="TDateUnits.Automatic"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMajorUnit">
        /// Unit for <paramref name="aMajorValue"/>.</param>
        /// <param name="aMinorValue">Distance between minor tick marks.
        /// If 0 and <paramref name="aMinorUnit"/> is <see cref="TDateUnits.Automatic"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMinorUnit">
        /// Unit for <paramref name="aMinorValue"/>.</param>
        /// <param name="aBaseUnit">
        /// Specifies the time unit that is represented on the value (category) axis. This value is 
        /// automatically calculated by default.</param>
        /// <param name="aCrossValue">Value to cross the axis.</param>
        /// <param name="aAxisOptions">Options for axis.</param>
        /// <param name="aFont">Axis Font</param>
        /// <param name="aNumberFormat">Number Format to display the axis labels.</param>
        /// <param name="aNumberFormatLinkedToSource">Controls if the format of this axis is synced with the spreadsheet.</param>
        /// <param name="aAxisLineOptions">Options for axis lines.</param>
        /// <param name="aTickOptions">Options for the ticks and tick labels.</param>
        ///<param name="aRangeOptions">Options that give an angular range for the axis.</param>
        /// <param name="aCaption">The axis caption.</param>
        /// <param name="aAxisPos">Axis position.</param>
        /// <param name="aLabelOffset">How far should labels be placed from the axis, as a percentage (0-100).</param>
        public TCategoryAxis(int aMin, int aMax, int aMajorValue, TDateUnits aMajorUnit,
                int aMinorValue, TDateUnits aMinorUnit, TDateUnits aBaseUnit,
                int aCrossValue, TCategoryAxisOptions aAxisOptions,
                TFlxChartFont aFont, string aNumberFormat, bool aNumberFormatLinkedToSource, 
                TAxisLineOptions aAxisLineOptions,
			    TAxisTickOptions aTickOptions,TAxisRangeOptions aRangeOptions,
                TDataLabel aCaption, TChartAxisPos aAxisPos,
                double aLabelOffset) :this(aMin, aMax, aMajorValue, aMajorUnit, aMinorValue, aMinorUnit, aBaseUnit, aCrossValue,
                aAxisOptions, aFont, aNumberFormat, aNumberFormatLinkedToSource, aAxisLineOptions, aTickOptions, aRangeOptions, 
                aCaption, aAxisPos, aLabelOffset, 0.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TCategoryAxis"/> class.
        /// </summary>
        /// <param name="aMin">Minimum value for the axis. If <see cref="Int32.MinValue"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMax">Maximum value for the axis. If <see cref="Int32.MaxValue"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMajorValue">Distance between major tick marks.
        /// If 0 and <paramref name="aMajorUnit"/> is <see cref="TDateUnits.Automatic"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMajorUnit">
        /// Unit for <paramref name="aMajorValue"/>.</param>
        /// <param name="aMinorValue">Distance between minor tick marks.
        /// If 0 and <paramref name="aMinorUnit"/> is <see cref="TDateUnits.Automatic"/>,
        /// the value is automatically calculated.</param>
        /// <param name="aMinorUnit">
        /// Unit for <paramref name="aMinorValue"/>.</param>
        /// <param name="aBaseUnit">
        /// Specifies the time unit that is represented on the value (category) axis. This value is 
        /// automatically calculated by default.</param>
        /// <param name="aCrossValue">Value to cross the axis.</param>
        /// <param name="aAxisOptions">Options for axis.</param>
        /// <param name="aFont">Axis Font</param>
        /// <param name="aNumberFormat">Number Format to display the axis labels.</param>
        /// <param name="aNumberFormatLinkedToSource">Controls if the format of this axis is synced with the spreadsheet.</param>
        /// <param name="aAxisLineOptions">Options for axis lines.</param>
        /// <param name="aTickOptions">Options for the ticks and tick labels.</param>
        ///<param name="aRangeOptions">Options that give an angular range for the axis.</param>
        /// <param name="aCaption">The axis caption.</param>
        /// <param name="aAxisPos">Axis position.</param>
        /// <param name="aLabelOffset">How far should labels be placed from the axis, as a percentage (0-100).</param>
        /// <param name="aLogBase">Log base for this axis. 0 means that the axis is not a log axis.</param>
        public TCategoryAxis(int aMin, int aMax, int aMajorValue, TDateUnits  aMajorUnit, 
                int aMinorValue, TDateUnits aMinorUnit, TDateUnits aBaseUnit, 
                int aCrossValue, TCategoryAxisOptions aAxisOptions,
                TFlxChartFont aFont, string aNumberFormat, bool aNumberFormatLinkedToSource, TAxisLineOptions aAxisLineOptions,
			    TAxisTickOptions aTickOptions, TAxisRangeOptions aRangeOptions, TDataLabel aCaption,
                TChartAxisPos aAxisPos, double aLabelOffset, double aLogBase)
            : base(aFont, aNumberFormat, aNumberFormatLinkedToSource, aAxisLineOptions, aTickOptions, aCaption, aAxisPos, aLogBase)
		{
			// Scale and unit values are stored exactly as given; no range is checked. For example,
			// Min greater than Max is kept unchanged.
			FMin = aMin;
			FMax = aMax;
			FMajorValue = aMajorValue;
			FMajorUnit  = aMajorUnit;
			FMinorValue = aMinorValue;
			FMinorUnit = aMinorUnit;
			FBaseUnit = aBaseUnit;
			FCrossValue = aCrossValue;
            // This is a percentage from 0 to 100, but values outside that range are not rejected.
            FLabelOffset = aLabelOffset;

            FAxisOptions = aAxisOptions;
            // The range options are cloned so the axis owns its copy. When they are null, the
            // whole circle is displayed.
            if (aRangeOptions != null) FRangeOptions = (TAxisRangeOptions)aRangeOptions.Clone();
		}




		/// <summary>
		/// Inner use only.
		/// </summary>
		public int Min
		{
			get {return FMin;}
            // This setter does not check the value, so Int32.MinValue still means automatic.
            set { FMin = value; }

		}

		/// <summary>
		/// Inner use only.
		/// </summary>
		public  int Max
		{
			get {return FMax;}
            set { FMax = value; }
		}

		/// <summary>
		/// Inner use only.
		/// </summary>
		public  int MajorValue
		{
			get {return FMajorValue;}
            set { FMajorValue = value; }
		}

		/// <summary>
		/// Inner use only.
		/// </summary>
		public  TDateUnits MajorUnit
		{
			get {return FMajorUnit;}
            set { FMajorUnit = value; }
		}

		/// <summary>
		/// Inner use only.
		/// </summary>
		public  int MinorValue
		{
			get {return FMinorValue;}
            set { FMinorValue = value; }
        }

		/// <summary>
		/// Inner use only.
		/// </summary>
		public  TDateUnits MinorUnit
		{
			get {return FMinorUnit;}
            set { FMinorUnit = value; }
		}

		/// <summary>
		/// Inner use only.
		/// </summary>
		public  TDateUnits BaseUnit
		{
			get {return FBaseUnit;}
            set { FBaseUnit = value; }
		}

		/// <summary>
		/// Inner use only.
		/// </summary>
		public  int CrossValue
		{
			get {return FCrossValue;}
            set { FCrossValue = value; }
		}
		
		/// <summary>
		/// How far should labels be placed from the axis, as a percentage (0-100).
		/// </summary>
        public double LabelOffset
        {
            get { return FLabelOffset; }
            set { FLabelOffset = value; }
        }



        /// <summary>
        /// Controls if there is no gap between categories.
        /// </summary>
        public TCategoryAxisOptions AxisOptions
        {
            get { return FAxisOptions; }
            set { FAxisOptions = value; }
        }

        /// <summary>
        /// Indicates the extents of the angular range of a radar or pie chart.
        /// </summary>
        /// <remarks>This property controls what part of radar or pie chart is displayed.
        /// For example, if the start angle is -135 and the end angle is 135, only 3/4 of the 
        /// circle will be displayed.<br/><br/>
        /// If <b>null</b>, the whole circle is displayed.
        /// </remarks>
        public TAxisRangeOptions RangeOptions
        {
            get { return FRangeOptions; }
            // Unlike the constructor, this setter stores the reference without cloning it.
            set { FRangeOptions = value; }
        }
    }
    #endregion 

}
