/*
 * Models each kind of chart as a class that owns its series list plus its own layout settings,
 * under an abstract base that exposes series by index without knowing the concrete type. Cloning
 * is layered: each concrete Clone builds a new instance, runs the CopyTo chain from its shared
 * class down to the root (axis ids, data labels, future storage), and then copies its own fields.
 * Every Arrange method fans one sheet edit out to each non-null series and then to the chart-wide
 * data labels, so all parts receive the same change. Series lists are created lazily on the first
 * AddSeries, so an empty chart holds a null list and reports zero series.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Represents the definition of any chart.
	/// </summary>
	internal abstract class TXlsxChartDefinition
	{
		/// <summary>
		/// Set once by each shared base constructor, so several concrete classes report the same
		/// value. For example, TXlsxAreaChart and TXlsxArea3DChart both give TChartType.Area, and
		/// bar and column charts both give TChartType.Bar, so the variant must be read from the
		/// concrete type or its own fields.
		/// </summary>
		internal readonly TChartType ChartType;
		
		/// <summary>
		/// Chart-wide data label settings; null when not set. Cloning and every Arrange method skip
		/// it in that case.
		/// </summary>
		internal TXlsxChartDLbls DLbls;

		#region Future Storage
		public TFutureStorage FutureStorage;

		#endregion

		/// <summary>
		/// Each concrete class returns a copy of its own type through this, so a caller holding
		/// only the base reference still gets the full concrete state.
		/// </summary>
		public abstract TXlsxChartDefinition CloneBase();

		/// <summary>
		/// Series access by index lets the Arrange methods below walk any chart without knowing its
		/// series class. Every override treats a null list as empty and returns 0.
		/// </summary>
		public abstract int SeriesCount();
		public abstract TXlsxChartSerBase Series(int index);
		public abstract void AddSeries();
		public abstract void DeleteSeries(int index);

		protected TXlsxChartDefinition(TChartType aChartType)
		{
			ChartType = aChartType;
		}

		/// <summary>
		/// Clone all values of this object into other
		/// </summary>
		/// <param name="other"></param>
		public void CopyTo(TXlsxChartDefinition other)
		{
			// Meant for a newly built target: DLbls is only assigned when the source has one.
			// ChartType is readonly and already set by the target's own constructor, so it is
			// never copied here.
			if (DLbls != null) other.DLbls = DLbls.Clone();

			// Every CopyTo chain ends at this method, so future storage is handled once per clone
			// for every chart type.
			other.FutureStorage = TFutureStorage.Clone(FutureStorage);
		}

		/// <summary>
		/// Returns a separate array with the same values, so the clone's array can be edited
		/// without touching the source's. Null stays null, and an empty array gives a new empty
		/// array.
		/// </summary>
		public long[] CloneInt64Array(long[] source)
		{
			if (source == null) return null;
			long[] Result = new long[source.Length];
			source.CopyTo(Result, 0);
			return Result;
		}

		#region FutureStorage
		/// <summary>
		/// The field is passed by ref so the helper can replace the field itself, not just change
		/// the object it points to.
		/// </summary>
		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
		#endregion

		/// <summary>
		/// Forwards a cell insertion to every series first and then to the data labels, so each
		/// part can adjust its own references. SeriesCount() is re-read on each pass, and null
		/// slots in the list are skipped.
		/// </summary>
		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			for (int i = 0; i < SeriesCount(); i++)
			{
				if (Series(i) != null) Series(i).ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
			}

			if (DLbls != null) DLbls.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
		}

		/// <summary>
		/// Same traversal as ArrangeInsertRange; the range and the target row and column go to each
		/// part unchanged.
		/// </summary>
		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			for (int i = 0; i < SeriesCount(); i++)
			{
				if (Series(i) != null) Series(i).ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
			}

			if (DLbls != null) DLbls.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}

		/// <summary>
		/// The old and new table names pass down unchanged; each series and the labels decide what
		/// matches.
		/// </summary>
		internal void ArrangeRenameTable(String oldName, String newName)
		{
			for (int i = 0; i < SeriesCount(); i++)
			{
				if (Series(i) != null) Series(i).ArrangeRenameTable(oldName, newName);
			}
			if (DLbls != null) DLbls.ArrangeRenameTable(oldName, newName);
		}

		/// <summary>
		/// Same fan-out: series first, data labels last, with the same sheet info for each.
		/// </summary>
		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			for (int i = 0; i < SeriesCount(); i++)
			{
				if (Series(i) != null) Series(i).ArrangeCopySheet(SheetInfo);
			}
			if (DLbls != null) DLbls.ArrangeCopySheet(SheetInfo);
		}

		/// <summary>
		/// Same traversal as the other Arrange methods. Each series and the labels clear their own
		/// bounds.
		/// </summary>
		internal void ClearBoundsToExternalSheets()
		{
			for (int i = 0; i < SeriesCount(); i++)
			{
				if (Series(i) != null) Series(i).ClearBoundsToExternalSheets();
			}
			if (DLbls != null) DLbls.ClearBoundsToExternalSheets();
		}

		/// <summary>
		/// The offsets are the same for every part, so all series and the labels shift by the same
		/// number of rows and columns.
		/// </summary>
		internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
			for (int i = 0; i < SeriesCount(); i++)
			{
				if (Series(i) != null) Series(i).ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
			}

			if (DLbls != null) DLbls.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
		}
	}

	/// <summary>
	/// Represents the definition of any chart with axis.
	/// </summary>
	internal abstract class TXlsxChartDefinitionWithAxis : TXlsxChartDefinition
	{
		/// <summary>
		/// Cloned into a new array on copy, so changing one chart's ids leaves the other's alone.
		/// </summary>
		internal long[] AxId;

		internal TXlsxChartDefinitionWithAxis(TChartType aChartType)
			: base(aChartType)
		{
		}

		/// <summary>
		/// This overloads the root CopyTo rather than overriding it. A call whose target is typed
		/// as this class or a subclass binds to the most specific overload in scope. This one
		/// chains to the root before copying AxId.
		/// </summary>
		public void CopyTo(TXlsxChartDefinitionWithAxis other)
		{
			base.CopyTo(other);

			other.AxId = CloneInt64Array(AxId);
		}
	}

	/// <summary>
	/// Represents an Area chart or an Area 3D chart.
	/// </summary>
	internal abstract class TXlsxAreaChartShared : TXlsxChartDefinitionWithAxis
	{
		internal TStackedMode Grouping;
		internal bool VaryColors;
		/// <summary>
		/// Stays null until AddSeries runs or a clone copies in a list.
		/// </summary>
		internal TXlsxChartSerList<TXlsxChartAreaSer> Ser;	
		internal TObjectProperties DropLines;

		protected TXlsxAreaChartShared()
			: base(TChartType.Area)
		{
		}

		/// <summary>
		/// The series list and drop lines are cloned only when set, so unset values stay null in
		/// the target.
		/// </summary>
		public void CopyTo(TXlsxAreaChartShared other)
		{
			base.CopyTo(other);
			other.Grouping = Grouping;
			other.VaryColors = VaryColors;
			if (Ser != null) other.Ser = Ser.Clone();
			// The cast is needed because Clone is typed more generally than TObjectProperties.
			if (DropLines != null) other.DropLines = (TObjectProperties)DropLines.Clone();
		}
		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		/// <summary>
		/// Creates the list on first use, then adds one new default series, so SeriesCount() grows
		/// by one.
		/// </summary>
		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartAreaSer>();
			TXlsxChartAreaSer S = Ser.Add(new TXlsxChartAreaSer());
		}
		/// <summary>
		/// An index at or past the end, or a chart with no list yet, is ignored rather than
		/// raising. For example, with 2 series, index 2 does nothing.
		/// </summary>
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		/// <summary>
		/// Has no null check of its own. Callers keep index below SeriesCount(), as the Arrange
		/// loops do; a count above 0 means the list exists.
		/// </summary>
		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}


	/// <summary>
	/// Represents an Area chart.
	/// </summary>
	internal class TXlsxAreaChart : TXlsxAreaChartShared
	{
		public TXlsxAreaChart()
		{
		}

		/// <summary>
		/// base.CopyTo binds to the shared area overload, which fills every field this class has,
		/// since it declares none of its own.
		/// </summary>
		public TXlsxAreaChart Clone()
		{
			TXlsxAreaChart Result = new TXlsxAreaChart();
			base.CopyTo(Result);

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}

	}


	/// <summary>
	/// Represents an Area 3D chart.
	/// </summary>
	internal class TXlsxArea3DChart : TXlsxAreaChartShared
	{
		/// <summary>
		/// Only the 3D variant carries a gap depth. Clone copies it after the shared fields.
		/// </summary>
		internal double GapDepth = 150;

		public TXlsxArea3DChart()
		{
		}

		public TXlsxArea3DChart Clone()
		{
			TXlsxArea3DChart Result = new TXlsxArea3DChart();
			base.CopyTo(Result);
			Result.GapDepth = GapDepth;

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Represents a Line chart or a 3D Line chart.
	/// </summary>
	internal abstract class TXlsxLineChartShared : TXlsxChartDefinitionWithAxis
	{
		internal TStackedMode Grouping;
		internal bool VaryColors;
		internal TXlsxChartSerList<TXlsxChartLineSer> Ser;
		internal TObjectProperties DropLines;

		protected TXlsxLineChartShared()
			: base(TChartType.Line)
		{
		}

		/// <summary>
		/// Mirrors the area version: after the base levels, grouping and colors are copied, and
		/// series and drop lines are cloned only when set.
		/// </summary>
		public void CopyTo(TXlsxLineChartShared other)
		{
			base.CopyTo(other);
			other.Grouping = Grouping;
			other.VaryColors = VaryColors;
			if (Ser != null) other.Ser = Ser.Clone();
			if (DropLines != null) other.DropLines = (TObjectProperties)DropLines.Clone();
		}
		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartLineSer>();
			Ser.Add(new TXlsxChartLineSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}

	/// <summary>
	/// Up and down bar formatting used by both line and stock charts. It keeps its own future
	/// storage, apart from the chart's.
	/// </summary>
	internal class TXlsxChartUpDownBars
	{

		internal TObjectProperties UpBars;
		internal TObjectProperties DownBars;
		internal double GapWidth = 150;

		#region Future Storage
		public TFutureStorage FutureStorage;

		#endregion

		public TXlsxChartUpDownBars()
		{
		}

		/// <summary>
		/// Copies the gap width and clones whichever bar formats are set; unset ones stay null in
		/// the copy.
		/// </summary>
		public TXlsxChartUpDownBars Clone()
		{
			TXlsxChartUpDownBars Result = new TXlsxChartUpDownBars();
			Result.GapWidth = GapWidth;
			if (UpBars != null) Result.UpBars = (TObjectProperties)UpBars.Clone();
			if (DownBars != null) Result.DownBars = (TObjectProperties)DownBars.Clone();
			Result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return Result;
		}

		#region FutureStorage
		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
		#endregion

	}

	/// <summary>
	/// Represents a Line chart.
	/// </summary>
	internal class TXlsxLineChart : TXlsxLineChartShared
	{
		internal TObjectProperties HiLowLines;
		/// <summary>
		/// Null unless the chart has up/down bars. Clone copies it through the class's own Clone.
		/// </summary>
		internal TXlsxChartUpDownBars UpDownBars;
		
		internal bool Marker;
		internal bool Smooth;

		public TXlsxLineChart()
		{
		}

		/// <summary>
		/// CopyTo here binds to the shared line overload, which covers grouping, series and drop
		/// lines. Only the fields declared in this class are copied below.
		/// </summary>
		public TXlsxLineChart Clone()
		{
			TXlsxLineChart Result = new TXlsxLineChart();
			CopyTo(Result);

			if (HiLowLines != null) Result.HiLowLines = (TObjectProperties)HiLowLines.Clone();
			if (UpDownBars != null) Result.UpDownBars = UpDownBars.Clone();

			Result.Marker = Marker;
			Result.Smooth = Smooth;

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Represents a Line 3D chart.
	/// </summary>
	internal class TXlsxLine3DChart : TXlsxLineChartShared
	{
		internal double GapDepth = 150;

		public TXlsxLine3DChart()
		{
		}

		public TXlsxLine3DChart Clone()
		{
			TXlsxLine3DChart Result = new TXlsxLine3DChart();
			// Only GapDepth is added on top of the shared line fields.
			CopyTo(Result);
			Result.GapDepth = GapDepth;

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Represents a Stock chart.
	/// </summary>
	internal class TXlsxStockChart : TXlsxChartDefinitionWithAxis
	{
		/// <summary>
		/// This class derives straight from the axis base, with no shared line class. It therefore
		/// stores its own line-type series list and copies it in Clone.
		/// </summary>
		internal TXlsxChartSerList<TXlsxChartLineSer> Ser;
		internal TObjectProperties DropLines;
		internal TObjectProperties HiLowLines;
		internal TXlsxChartUpDownBars UpDownBars;

		public TXlsxStockChart()
			: base(TChartType.Stock)
		{
		}

		public TXlsxStockChart Clone()
		{
			TXlsxStockChart Result = new TXlsxStockChart();
			// CopyTo only covers axis ids, data labels and future storage, so series, drop lines,
			// high-low lines and up/down bars are cloned below, each only when set.
			CopyTo(Result);

			if (Ser != null) Result.Ser = Ser.Clone();
			if (DropLines != null) Result.DropLines = (TObjectProperties)DropLines.Clone();
			if (HiLowLines != null) Result.HiLowLines = (TObjectProperties)HiLowLines.Clone();
			if (UpDownBars != null) Result.UpDownBars = UpDownBars.Clone();

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartLineSer>();
			Ser.Add(new TXlsxChartLineSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}

	/// <summary>
	/// Represents a Radar chart.
	/// </summary>
	internal class TXlsxRadarChart : TXlsxChartDefinitionWithAxis
	{
		/// <summary>
		/// Copied by value in Clone, after the base fields.
		/// </summary>
		internal TXlsxChartRadarStyle RadarStyle;
		internal bool VaryColors;
		internal TXlsxChartSerList<TXlsxChartRadarSer> Ser;
		
		public TXlsxRadarChart()
			: base(TChartType.Radar)
		{
		}

		/// <summary>
		/// Radar copies its own style, colors and series after the base chain, as it has no shared
		/// middle class.
		/// </summary>
		public TXlsxRadarChart Clone()
		{
			TXlsxRadarChart Result = new TXlsxRadarChart();
			CopyTo(Result);

			Result.RadarStyle = RadarStyle;
			Result.VaryColors = VaryColors;
			if (Ser != null) Result.Ser = Ser.Clone();
			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}

		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartRadarSer>();
			TXlsxChartRadarSer S = Ser.Add(new TXlsxChartRadarSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}
	/// <summary>
	/// Represents a Scatter chart.
	/// </summary>
	internal class TXlsxScatterChart : TXlsxChartDefinitionWithAxis
	{
		internal bool VaryColors;
		internal TXlsxChartSerList<TXlsxChartScatterSer> Ser;
		/// <summary>
		/// Starts as Marker; Clone copies it together with the series.
		/// </summary>
		internal TXlsxChartScatterStyle ScatterStyle = TXlsxChartScatterStyle.Marker;
		
		public TXlsxScatterChart()
			: base(TChartType.Scatter)
		{
		}

		/// <summary>
		/// The order matches the other direct subclasses of the axis base: first the base CopyTo,
		/// then this class's style, colors and cloned series.
		/// </summary>
		public TXlsxScatterChart Clone()
		{
			TXlsxScatterChart Result = new TXlsxScatterChart();
			CopyTo(Result);

			Result.ScatterStyle = ScatterStyle;
			Result.VaryColors = VaryColors;
			if (Ser != null) Result.Ser = Ser.Clone();
			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}

		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartScatterSer>();
			Ser.Add(new TXlsxChartScatterSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}

	/// <summary>
	/// Represents a Pie chart or a Pie 3d chart.
	/// </summary>
	internal abstract class TXlsxPieChartShared : TXlsxChartDefinition
	{
		/// <summary>
		/// The pie family derives from TXlsxChartDefinition directly, so it has no AxId. Its CopyTo
		/// chain is one level shorter than that of the axis charts.
		/// </summary>
		internal bool VaryColors;
		internal TXlsxChartSerList<TXlsxChartPieSer> Ser;
		
		protected TXlsxPieChartShared()
			: base(TChartType.Pie)
		{
		}

		/// <summary>
		/// After the root fields, colors are copied, and the series list is cloned only when set.
		/// </summary>
		public void CopyTo(TXlsxPieChartShared other)
		{
			base.CopyTo(other);

			other.VaryColors = VaryColors;
			if (Ser != null) other.Ser = Ser.Clone();
		}

		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartPieSer>();
			TXlsxChartPieSer S = Ser.Add(new TXlsxChartPieSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}

	/// <summary>
	/// Represents a Pie chart.
	/// </summary>
	internal class TXlsxPieChart : TXlsxPieChartShared
	{
		/// <summary>
		/// Kept as an int, unlike the double settings in other chart classes; Clone copies it by
		/// value.
		/// </summary>
		internal int FirstSliceAng;
		public TXlsxPieChart()
		{
		}

		public TXlsxPieChart Clone()
		{
			TXlsxPieChart Result = new TXlsxPieChart();
			CopyTo(Result);

			Result.FirstSliceAng = FirstSliceAng;

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}


	/// <summary>
	/// Represents a Pie 3d chart.
	/// </summary>
	internal class TXlsxPie3DChart : TXlsxPieChartShared
	{
		public TXlsxPie3DChart()
		{
		}

		/// <summary>
		/// All state lives in the shared pie class, so the clone needs only CopyTo.
		/// </summary>
		public TXlsxPie3DChart Clone()
		{
			TXlsxPie3DChart Result = new TXlsxPie3DChart();
			CopyTo(Result);
			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Represents a Doughnut chart.
	/// </summary>
	internal class TXlsxDoughnutChart : TXlsxPieChartShared
	{
		internal int FirstSliceAng;
		/// <summary>
		/// Starts at 75 when not set. Clone copies it along with the slice angle.
		/// </summary>
		internal double HoleSize = 75;
		public TXlsxDoughnutChart()
		{
		}

		public TXlsxDoughnutChart Clone()
		{
			TXlsxDoughnutChart Result = new TXlsxDoughnutChart();
			CopyTo(Result);

			Result.FirstSliceAng = FirstSliceAng;
			Result.HoleSize = HoleSize;

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Represents an Of Pie chart.
	/// </summary>
	internal class TXlsxOfPieChart : TXlsxPieChartShared
	{
		internal TXlsxChartOfPieType OfPieType = TXlsxChartOfPieType.Bar;
		internal double GapWidth = 150;
		internal TXlsxChartSplitType SplitType = TXlsxChartSplitType.Position;
		internal double SplitPos;
		/// <summary>
		/// Readonly and created by its initializer, so every instance, clones included, starts with
		/// its own empty list.
		/// </summary>
		internal readonly List<TObjectProperties> SerLines = new List<TObjectProperties>();
		/// <summary>
		/// Cloned through CloneInt64Array, so source and copy never share the array.
		/// </summary>
		internal long[] CustSplit;
		internal double SecondPieSize = 75;

		public TXlsxOfPieChart()
		{
		}

		/// <summary>
		/// Copies the split settings and second pie size by value and clones CustSplit into a new
		/// array. Each series-line format is then cloned into the copy's own list.
		/// </summary>
		public TXlsxOfPieChart Clone()
		{
			TXlsxOfPieChart Result = new TXlsxOfPieChart();
			CopyTo(Result);

			Result.OfPieType = OfPieType;
			Result.GapWidth = GapWidth;
			Result.SplitType = SplitType;
			Result.SplitPos = SplitPos;
			Result.CustSplit = CloneInt64Array(CustSplit);
			Result.SecondPieSize = SecondPieSize;

			// The copy's list already exists and cannot be reassigned, so entries are added to it
			// one at a time. Each entry is expected to be non-null, since each is cloned.
			if (SerLines != null)
			{
				for (int i = 0; i < SerLines.Count; i++)
				{
					Result.SerLines.Add((TObjectProperties)SerLines[i].Clone());
				}
			}

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Represents a Bar chart, or a Column chart, or a a 3D Bar chart or a Column 3D chart.
	/// </summary>
	internal abstract class TXlsxBarChartShared : TXlsxChartDefinitionWithAxis
	{
		/// <summary>
		/// Bar and column charts share this class and TChartType.Bar; the direction is kept here
		/// and defaults to Column.
		/// </summary>
		internal TXlsxChartBarDir BarDir = TXlsxChartBarDir.Column;
		internal TStackedMode Grouping;
		internal bool VaryColors;
		internal TXlsxChartSerList<TXlsxChartBarSer> Ser;

		protected TXlsxBarChartShared()
			: base(TChartType.Bar)
		{
		}
		/// <summary>
		/// After the axis and root levels, direction, grouping and colors are copied, and the
		/// series list is cloned only when set.
		/// </summary>
		public void CopyTo(TXlsxBarChartShared other)
		{
			base.CopyTo(other);
			other.BarDir = BarDir;
			other.Grouping = Grouping;
			other.VaryColors = VaryColors;
			if (Ser != null) other.Ser = Ser.Clone();
		}

		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartBarSer>();
			TXlsxChartBarSer S = Ser.Add(new TXlsxChartBarSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}

	/// <summary>
	/// Represents a Bar or a Column chart.
	/// </summary>
	internal class TXlsxBarChart : TXlsxBarChartShared
	{
		internal double GapWidth = 150;
		internal double Overlap;
		/// <summary>
		/// Only the 2D bar class has this list; the 3D variant has none.
		/// </summary>
		internal readonly List<TObjectProperties> SerLines = new List<TObjectProperties>();

		public TXlsxBarChart()
		{
		}

		/// <summary>
		/// The gap and overlap values are copied by value. Series lines are cloned one by one into
		/// the copy's pre-built list, as in the of-pie chart.
		/// </summary>
		public TXlsxBarChart Clone()
		{
			TXlsxBarChart Result = new TXlsxBarChart();
			CopyTo(Result);

			Result.GapWidth = GapWidth;
			Result.Overlap = Overlap;

			if (SerLines != null)
			{
				for (int i = 0; i < SerLines.Count; i++)
				{
					Result.SerLines.Add((TObjectProperties)SerLines[i].Clone());
				}
			}


			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Represents a Bar 3D or a Column 3D chart.
	/// </summary>
    internal class TXlsxBar3DChart : TXlsxBarChartShared
	{
		internal TXlsxChartShape Shape;
		internal double GapWidth = 150;
		internal double GapDepth = 150;
		
		public TXlsxBar3DChart()
		{
		}

		/// <summary>
		/// Copies Shape and both gaps after the shared bar fields. There is no series-line list to
		/// copy.
		/// </summary>
		public TXlsxBar3DChart Clone()
		{
			TXlsxBar3DChart Result = new TXlsxBar3DChart();
			CopyTo(Result);

			Result.GapWidth = GapWidth;
			Result.GapDepth = GapDepth;
			Result.Shape = Shape;
			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Color format for surface charts.
	/// </summary>
	internal class TXlsxChartBandFmt
	{
		internal long Idx;
		internal TObjectProperties SpPr;

		public TXlsxChartBandFmt()
		{
		}

		/// <summary>
		/// Copies Idx by value and clones SpPr only when set.
		/// </summary>
		internal TXlsxChartBandFmt Clone()
		{
			TXlsxChartBandFmt Result = new TXlsxChartBandFmt();
			Result.Idx = Idx;
			if (SpPr != null) Result.SpPr = (TObjectProperties)SpPr.Clone();
			
			return Result;
		}
	}

	/// <summary>
	/// Represents a Surface Chart or a 3D Surface chart.
	/// </summary>
	internal abstract class TXlsxSurfaceChartShared : TXlsxChartDefinitionWithAxis
	{
		internal bool Wireframe;
		internal TXlsxChartSerList<TXlsxChartSurfaceSer> Ser;
		/// <summary>
		/// Null until set. Copying goes through CloneArray, so each entry in the copy is a new band
		/// format.
		/// </summary>
		internal TXlsxChartBandFmt[] BandFmts;

		protected TXlsxSurfaceChartShared()
			: base(TChartType.Surface)
		{
		}

		/// <summary>
		/// Clones each element, so the result holds new band formats rather than the source's
		/// objects. Null stays null, and entries are expected to be non-null.
		/// </summary>
		public TXlsxChartBandFmt[] CloneArray(TXlsxChartBandFmt[] source)
		{
			if (source == null) return null;
			TXlsxChartBandFmt[] Result= new TXlsxChartBandFmt[source.Length];
			for (int i = 0; i < source.Length; i++)
			{
				Result[i] = source[i].Clone();
			}
			return Result;
		}

		/// <summary>
		/// After the axis and root levels, the wireframe flag is copied, the series list is cloned
		/// when set, and the band formats are rebuilt through CloneArray.
		/// </summary>
		public void CopyTo(TXlsxSurfaceChartShared other)
		{
			base.CopyTo(other);

			other.Wireframe = Wireframe;
			if (Ser != null) other.Ser = Ser.Clone();
			other.BandFmts = CloneArray(BandFmts);
		}
		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartSurfaceSer>();
			TXlsxChartSurfaceSer S = Ser.Add(new TXlsxChartSurfaceSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}

	/// <summary>
	/// Represents a Surface Chart.
	/// </summary>
	internal class TXlsxSurfaceChart : TXlsxSurfaceChartShared
	{
		public TXlsxSurfaceChart()
		{
		}

		/// <summary>
		/// The shared surface class holds all the fields, so CopyTo alone is enough.
		/// </summary>
		public TXlsxSurfaceChart Clone()
		{
			TXlsxSurfaceChart Result = new TXlsxSurfaceChart();
			CopyTo(Result);

			return Result;
		}
		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}

	}

	/// <summary>
	/// Represents a 3D Surface Chart.
	/// </summary>
	internal class TXlsxSurface3DChart : TXlsxSurfaceChartShared
	{
		public TXlsxSurface3DChart()
		{
		}

		public TXlsxSurface3DChart Clone()
		{
			TXlsxSurface3DChart Result = new TXlsxSurface3DChart();
			CopyTo(Result);

			return Result;
		}
		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}

	}

	/// <summary>
	/// Represents a Bubble chart.
	/// </summary>
	internal class TXlsxBubbleChart : TXlsxChartDefinitionWithAxis
	{
		internal bool VaryColors;
		internal TXlsxChartSerList<TXlsxChartBubbleSer> Ser;
		internal bool Bubble3D;
		/// <summary>
		/// Starts at 100 when not set. SizeRepresents likewise starts at Area; both are copied in
		/// Clone.
		/// </summary>
		internal double BubbleScale = 100;
		internal bool ShowNegBubbles;
		internal TXlsxChartSizeRepresents SizeRepresents = TXlsxChartSizeRepresents.Area;

		public TXlsxBubbleChart()
			: base(TChartType.Bubble)
		{
		}

		/// <summary>
		/// Bubble charts have no shared middle class. After CopyTo handles the axis and root
		/// levels, every bubble setting is copied here, and the series list is cloned only when
		/// set.
		/// </summary>
		public TXlsxBubbleChart Clone()
		{
			TXlsxBubbleChart Result = new TXlsxBubbleChart();
			CopyTo(Result);

			Result.VaryColors = VaryColors;
			if (Ser != null) Result.Ser = Ser.Clone();
			Result.Bubble3D = Bubble3D;
			Result.BubbleScale = BubbleScale;
			Result.ShowNegBubbles = ShowNegBubbles;
			Result.SizeRepresents = SizeRepresents;

			return Result;
		}

		public override TXlsxChartDefinition CloneBase()
		{
			return Clone();
		}

		public override int SeriesCount()
		{
			if (Ser == null) return 0;
			return Ser.Count;
		}

		public override void AddSeries()
		{
			if (Ser == null) Ser = new TXlsxChartSerList<TXlsxChartBubbleSer>();
			Ser.Add(new TXlsxChartBubbleSer());
		}
		public override void DeleteSeries(int index)
		{
			if (Ser != null && Ser.Count > index)
			{
				Ser.RemoveAt(index);
			}
		}

		public override TXlsxChartSerBase Series(int index)
		{
			return Ser[index];
		}
	}
}
