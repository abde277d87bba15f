/*
 * Holds the data that chart rendering passes between steps. TAxisInfo keeps one axis's range, step
 * sizes, flags, label data and computed layout. Its logarithmic properties convert between linear
 * values and log space. TChartElement is a base that stores the drawer, workbook, canvas, chart,
 * coordinate boxes, fonts, zoom and options that chart parts share. TItemCaption pairs a label
 * with a series and point position, and TItemCaptionList collects them.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Render
{
	#region TChartConsts

	#region TAxisInfo
	internal class TAxisInfo
	{
		internal double Min;
		internal double Max;
		internal double MinorScale;
		internal double MajorScale;
		internal bool NeedsPercent;
		internal bool OneNotPercent;
		internal bool Horizontal;
		internal double CrossPoint;
		internal double StartOffset;
		internal bool MaxCross;
		internal TFlxChartFont Font;

		internal string NumberFormat;
		internal string CellNumberFormat;
		[Borrower]internal TAxisLineOptions LineOptions;
		[Borrower]internal TAxisTickOptions TickOptions;
		[Borrower]internal TAxisRangeOptions RangeOptions;
		public bool AutoMin;
		public bool AutoMax;
		public bool AutoMinor;
		public bool AutoMajor;

		internal bool IsCategory;
		public bool Deleted;

		internal bool ReverseValues;
		internal bool IsLogarithmic;
		internal double LogBase;
		public bool HasActualValues;

		internal bool IsDate;
		internal TDateUnits DateUnits;
		internal TDateUnits DateUnitsMajor;
		internal TDateUnits DateUnitsMinor;
		internal bool DateAxisForced;
		public int DefaultRotation = 0;
		public bool IsRadar;
		public int BubbleSize;

		internal bool Used;

		/// <summary>
		/// Sets only the range, steps and a few flags; log, date, radar and format fields keep
		/// their defaults (false, 0 or null) until the caller assigns them.
		/// </summary>
		internal TAxisInfo(double aMin, double aMax, double aMinorScale, double aMajorScale, bool aNeedsPercent, bool aHorizontal, bool aOneNotPercent, bool aUsed)
		{
			Min = aMin;
			Max = aMax;
			MinorScale = aMinorScale;
			MajorScale = aMajorScale;
			NeedsPercent = aNeedsPercent;
			Horizontal = aHorizontal;
			OneNotPercent = aOneNotPercent;
			Used = aUsed;
		}

		#region Logarithmic
		/// <summary>
		/// Returns x unchanged on a linear axis, and uses Log10 for base 10. For example, with
		/// LogBase 2 and x 8 the result is 3.
		/// </summary>
		internal double MLog(double x)
		{
			if (!IsLogarithmic) return x;
			if (LogBase == 10) return Math.Log10(x);
			return Math.Log(x, LogBase);
		}

		/// <summary>
		/// Undoes MLog: with LogBase 10 and x 3 the result is 1000, so MExp(MLog(x)) gives back x.
		/// </summary>
		internal double MExp(double x)
		{
			if (!IsLogarithmic) return x;
			return Math.Pow(LogBase, x);
		}

		/// <summary>
		/// CrossPoint, Min and Max stay in linear units, and these properties read or write them in
		/// log space. Setting MinLog to 2 on a base-10 axis stores Min as 100.
		/// </summary>
		internal double CrossPointLog
		{
			get {return MLog(CrossPoint);}
			set {CrossPoint = MExp(value);}
		}

		internal double MinLog
		{
			get {return MLog(Min);}
			set {Min = MExp(value);}
		}

		internal double MaxLog
		{
			get {return MLog(Max);}
			set {Max = MExp(value);}
		}

		/// <summary>
		/// On a log axis the scale fields hold steps in log space, and the Exp getter turns them
		/// into multipliers: MajorScale 1 with base 10 reads as 10. The setter raises values below
		/// LogBase to LogBase, so the stored step is at least 1; setting 5 on a base-10 axis stores
		/// 1.
		/// </summary>
		internal double MajorScaleExp
		{
			get {return MExp(MajorScale);}
			set {if (IsLogarithmic && value < LogBase) MajorScale = MLog(LogBase); else MajorScale = MLog(value);}
		}

		internal double MinorScaleExp
		{
			get {return MExp(MinorScale);}
			set {if (IsLogarithmic && value < LogBase) MinorScale = MLog(LogBase); else MinorScale = MLog(value);}
		}
		#endregion

		#region Labels
		internal object[,] Labels;
		internal string[,] LabelFormats;
		internal bool LinkedToSource;
		#endregion

		#region Calculated Items
		internal TUIRectangle CalculatedAxisBox;
		internal TDataLabel Caption;
		#endregion

		internal TLabelCoords LabelCoords;
		internal TLabelCoords LabelCoordsBeforeMirror;
	}
	
	#endregion

	#region TChartElement
	/// <summary>
	/// Base class for an internal element in the chart.
	/// </summary>
	internal class TChartElement
	{
		[Borrower]protected ExcelFile Workbook;
		[Borrower]protected IFlxGraphics Canvas;
		[Borrower]internal ExcelChart Chart;
		internal TUIRectangle ChartCoords;
		internal TUIRectangle ChartCoords4000;
		internal TUIRectangle ClipChartCoords;
		[Borrower]protected CoreDrawChart ChartDrawer;
		internal TChartOptions[] ChartOptions;
		[Borrower] protected TFontCache FontCache;
		protected double Zoom100;
		protected TChartBoxConsts ChartBox;
		protected readonly bool ReverseRightToLeftStrings;

        /// <summary>
        /// Represents an internal element in the chart.
        /// </summary>
		internal TChartElement(CoreDrawChart aChartDrawer, ExcelFile aWorkbook, IFlxGraphics aCanvas, ExcelChart aChart, TUIRectangle aChartCoords, TUIRectangle aChartCoords4000, TUIRectangle aClipChartCoords, TFontCache aFontCache, double aZoom100, TChartOptions[] aChartOptions, bool aLayoutAsExcel2003, bool aReverseRightToLeftStrings)
		{
			ChartDrawer = aChartDrawer;
			Canvas = aCanvas;
			Chart = aChart;
			ChartCoords = aChartCoords;
			ChartCoords4000 = aChartCoords4000;
			ClipChartCoords = aClipChartCoords;
			Workbook = aWorkbook;
			FontCache = aFontCache;
			Zoom100 = aZoom100;
			ChartOptions = aChartOptions;
			// Only the box constants derived from zoom and the Excel 2003 layout flag are kept;
			// the flag itself is not stored.
			ChartBox = new TChartBoxConsts(aZoom100, aLayoutAsExcel2003);
			ReverseRightToLeftStrings = aReverseRightToLeftStrings;
		}
	}
	#endregion

	#region TItemCaption
	internal class TItemCaption
	{
		internal string FLabel;
		internal TPointAndSeries Pos;
		internal TUISize Size;

		/// <summary>
		/// Size is left at its default here and must be assigned before the caption's extent is
		/// used.
		/// </summary>
		internal TItemCaption(string aLabel, int aSeries, int aPoint)
		{
			FLabel = aLabel;
			Pos = new TPointAndSeries(aSeries, aPoint);
		}
	}

	internal class TItemCaptionList:System.Collections.Generic.List<TItemCaption>
	{
		public TItemCaptionList():base(){}
	}
	#endregion
	#endregion
}
