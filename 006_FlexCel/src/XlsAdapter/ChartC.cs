using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{

//Pivot Chart Support;
#region TXlsxChartPivotFmts
internal class TXlsxChartPivotFmts
{
	public List<TXlsxChartPivotFmt> PivotFmts = new List<TXlsxChartPivotFmt>();

	public TXlsxChartPivotFmts()
	{}

	internal TXlsxChartPivotFmts Clone()
	{
		var result = new TXlsxChartPivotFmts();

		result.PivotFmts.Capacity = PivotFmts.Capacity;
		for (int i = 0; i < PivotFmts.Count; i++)
		{
			result.PivotFmts.Add(PivotFmts[i].Clone());
		}

		return result;
	}
}

internal class TXlsxChartPivotFmt
{
	internal long Idx;
	internal TObjectProperties SpPr;
	internal TTxPr TxPr;
	internal TXlsxChartMarker Marker;
	internal TXlsxChartDLbl DLbl;
	public TFutureStorage FutureStorage;

	public TXlsxChartPivotFmt()
	{}

	internal TXlsxChartPivotFmt Clone()
	{
		var result = new TXlsxChartPivotFmt();
		result.Idx = Idx;

		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		result.TxPr = TxPr.Clone();
		if (Marker != null) result.Marker = Marker.Clone();
		if (DLbl != null) result.DLbl = DLbl.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R);}
}
#endregion

#region TXlsxChartMarker
internal class TXlsxChartMarker
{
	internal bool IsAutomaticShape;
	internal TChartMarkerType Symbol;
	internal int Size;
	internal TObjectProperties SpPr;
	public TFutureStorage FutureStorage;

	public TXlsxChartMarker()
	{
		IsAutomaticShape = true;
	}
	internal TXlsxChartMarker Clone()
	{
		var result = new TXlsxChartMarker();
		result.IsAutomaticShape = IsAutomaticShape;
		result.Symbol = Symbol;
		result.Size = Size;

		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }
}
#endregion

#region TXlsxChartDLbl
internal struct TXlsxChartDLblShared
{
	internal TXlsxChartNumFmt NumFmt;
	internal TObjectProperties SpPr;
	internal TTxPr TxPr;
	internal TXlsxChartDLblPos DLblPos;
	internal bool? ShowLegendKey;
	internal bool? ShowVal;
	internal bool? ShowCatName;
	internal bool? ShowSerName;
	internal bool? ShowPercent;
	internal bool? ShowBubbleSize;
	internal bool? ShowDataLabelsRange;
	internal string Separator;


	internal TXlsxChartDLblShared Clone()
	{
		var result = this;
		result.NumFmt = NumFmt;
		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		result.TxPr = TxPr.Clone();
		result.DLblPos = DLblPos;
		result.ShowLegendKey = ShowLegendKey;
		result.ShowVal = ShowVal;
		result.ShowCatName = ShowCatName;
		result.ShowSerName = ShowSerName;
		result.ShowPercent = ShowPercent;
		result.ShowBubbleSize = ShowBubbleSize;
		result.ShowDataLabelsRange = ShowDataLabelsRange;
		result.Separator = Separator;
		return result;
	}
}

internal struct TXlsxChartDLblGroup
{
	internal TXlsxChartDLblShared Shared;
	internal TXlsxChartLayout Layout;
	internal TXlsxChartTx Tx;
	internal bool? XForSave;
	

	internal TXlsxChartDLblGroup Clone()
	{
		var result = new TXlsxChartDLblGroup();

		result.Shared = Shared.Clone();

		if (Layout != null)  result.Layout = Layout.Clone();
		if (Tx != null) result.Tx = Tx.Clone();

		return result;
	}
}

internal struct TXlsxChartDLblsGroup
{
	internal TXlsxChartDLblShared Shared;
	internal bool? ShowLeaderLines;	
	internal TObjectProperties LeaderLines;
	

	internal TXlsxChartDLblsGroup Clone()
	{
		var result = new TXlsxChartDLblsGroup();

		result.Shared = Shared.Clone();

		result.ShowLeaderLines = ShowLeaderLines;
		if (LeaderLines != null) result.LeaderLines = (TObjectProperties)LeaderLines.Clone();

		return result;
	}
}


internal class TXlsxChartDLbl
{
	internal long Idx;
	internal bool Delete;
	internal TXlsxChartDLblGroup Group;
	public TFutureStorage FutureStorage;

	public TXlsxChartDLbl()
	{}

	internal TXlsxChartDLbl Clone()
	{
		var result = new TXlsxChartDLbl();
		result.Idx = Idx;
		result.Delete = Delete;
		result.Group = Group.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
	{
		if (Group.Tx != null) Group.Tx.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
	}

	internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
	{
		if (Group.Tx != null) Group.Tx.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
	}

	internal void ArrangeRenameTable(string oldName, string newName)
	{
		if (Group.Tx != null) Group.Tx.ArrangeRenameTable(oldName, newName);
	}

	internal void ArrangeCopySheet(TSheetInfo SheetInfo)
	{
		if (Group.Tx != null) Group.Tx.ArrangeCopySheet (SheetInfo);
	}

	internal void ClearBoundsToExternalSheets()
	{
		if (Group.Tx != null) Group.Tx.ClearBoundsToExternalSheets();
	}

	internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
	{
		if (Group.Tx != null) Group.Tx.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R);}
}

internal class TXlsxChartDLbls
{
	internal readonly List<TXlsxChartDLbl> Labels = new List<TXlsxChartDLbl>();
	internal bool Delete;
	internal TXlsxChartDLblsGroup Group;
	public TFutureStorage FutureStorage;

    public TXlsxChartDLbls()
    {}

	internal TXlsxChartDLbls Clone()
	{
		var result = new TXlsxChartDLbls();
		result.Labels.Capacity = Labels.Capacity;
		for (int i = 0; i < Labels.Count; i++)
		{
			result.Labels.Add(Labels[i].Clone());
		}

		result.Delete = Delete;
		result.Group = Group.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R);}

	internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
	{
		for (int i = 0; i < Labels.Count; i++)
		{
			if (Labels[i] != null) Labels[i].ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
		}
	}

	internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
	{
		for (int i = 0; i < Labels.Count; i++)
		{
			if (Labels[i] != null) Labels[i].ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}
	}

	internal void ArrangeRenameTable(string oldName, string newName)
	{
		for (int i = 0; i < Labels.Count; i++)
		{
			if (Labels[i] != null) Labels[i].ArrangeRenameTable(oldName, newName);
		}

	}

	internal void ArrangeCopySheet(TSheetInfo SheetInfo)
	{
		for (int i = 0; i < Labels.Count; i++)
		{
			if (Labels[i] != null) Labels[i].ArrangeCopySheet(SheetInfo);
		}
	}

	internal void ClearBoundsToExternalSheets()
	{
		for (int i = 0; i < Labels.Count; i++)
		{
			if (Labels[i] != null) Labels[i].ClearBoundsToExternalSheets();
		}
	}

	internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
	{
		for (int i = 0; i < Labels.Count; i++)
		{
			if (Labels[i] != null) Labels[i].ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
		}
	}
}
#endregion

#region TXlsxChartView3D
internal class TXlsxChartView3D
{
	internal int RotX;
	internal double HPercent = 100;
	internal int RotY;
	internal double DepthPercent = 100;
	internal bool RAngAx;
	internal int Perspective = 30;
	public TFutureStorage FutureStorage;

	public TXlsxChartView3D()
	{}

	internal TXlsxChartView3D Clone()
	{
		var result = new TXlsxChartView3D();
		result.RotX = RotX;
		result.HPercent = HPercent;
		result.RotY = RotY;
		result.DepthPercent = DepthPercent;
		result.RAngAx = RAngAx;
		result.Perspective = Perspective;
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }
}
#endregion

#region TXlsxChartSurface
internal class TXlsxChartSurface
{
	internal double Thickness; //In percentage.
	internal TObjectProperties SpPr;
	internal TXlsxChartPictureOptions PictureOptions;
	public TFutureStorage FutureStorage;
	public TXlsxChartSurface()
	{}

	internal TXlsxChartSurface Clone()
	{
		var result = new TXlsxChartSurface();
		result.Thickness = Thickness;
		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		if (PictureOptions != null) result.PictureOptions = PictureOptions.Clone();
		
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }
}

internal class TXlsxChartPictureOptions
{
	internal bool ApplyToFront;
	internal bool ApplyToSides;
	internal bool ApplyToEnd;
	internal TXlsxChartPictureFormat PictureFormat;
	internal double PictureStackUnit;
	public TXlsxChartPictureOptions()
	{}

	internal TXlsxChartPictureOptions Clone()
	{
		var result = new TXlsxChartPictureOptions();
		result.ApplyToFront = ApplyToFront;
		result.ApplyToSides = ApplyToSides;
		result.ApplyToEnd = ApplyToEnd;
		result.PictureFormat = PictureFormat;
		result.PictureStackUnit = PictureStackUnit;

		return result;
	}

}
#endregion

#region TXlsxChartPlotArea
internal class TXlsxChartPlotArea
{
	internal TXlsxChartLayout Layout;
	internal List<TXlsxChartDefinition> Charts = new List<TXlsxChartDefinition>();
	internal List<TXlsxChartAxis> Axis = new List<TXlsxChartAxis>();
	private readonly Random Rnd = GetRandom();

	internal TXlsxChartDTable DTable;
	internal TObjectProperties SpPr;
	public TFutureStorage FutureStorage;

	public TXlsxChartPlotArea()
	{}

	internal TXlsxChartPlotArea Clone()
	{
		var result = new TXlsxChartPlotArea();

		if (Layout != null)
		{
			result.Layout = Layout.Clone();
		}

		result.Charts.Capacity = Charts.Capacity;
		for (int i = 0; i < Charts.Count; i++)
		{
			result.Charts.Add(Charts[i].CloneBase());
		}


		result.Axis.Capacity = Axis.Capacity;
		for (int i = 0; i < Axis.Count; i++)
		{
			result.Axis.Add(Axis[i].CloneBase());
		}

		if (DTable != null) result.DTable = DTable.Clone();
		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}


	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }

    public TXlsxChartSerBase Series(int index, out int ChartNumber)
    {
        if (Charts == null) FlxMessages.ThrowException(FlxErr.ErrInvalidChartSeriesIndex);
        int ser = index;
        for (int i = 0; i < Charts.Count; i++)
        {
            int cnt = Charts[i].SeriesCount();
            if (ser >= cnt)
            {
                ser -= cnt;
                continue;
            }
            ChartNumber = i;
            return Charts[i].Series(ser);
        }

        FlxMessages.ThrowException(FlxErr.ErrInvalidChartSeriesIndex);
        ChartNumber = 0;
        return null;
    }

	public void AddEmptyChart(TChartType chartType, int AxisIndex)
	{
		switch (chartType)
		{
			case TChartType.Unknown:
				break;

			case TChartType.Area:
				Charts.Add(new TXlsxAreaChart());
				AddAxis(false, AxisIndex);
				return;

			case TChartType.Bar:
				Charts.Add(new TXlsxBarChart());
				AddAxis(false, AxisIndex);
				return;

			case TChartType.Line:
				Charts.Add(new TXlsxLineChart());
				AddAxis(false, AxisIndex);
				return;

			case TChartType.Pie:
				Charts.Add(new TXlsxPieChart());
				return;

			case TChartType.Radar:
				Charts.Add(new TXlsxRadarChart());
				AddAxis(false, AxisIndex);
				return;

			case TChartType.Scatter:
				Charts.Add(new TXlsxScatterChart());
				AddAxis(true, AxisIndex);
				return;

			case TChartType.Surface:
				throw new System.Exception(TFormulaMessages.TableKey("ErrFileFormatNotSupported"));


			case TChartType.Stock:
				Charts.Add(new TXlsxStockChart());
				AddAxis(false, AxisIndex);
				return;

			case TChartType.Bubble:
				Charts.Add(new TXlsxBubbleChart());
				AddAxis(true, AxisIndex);
				return;
		}

        XlsMessages.ThrowException(XlsErr.ErrInvalidChartType);
	}

	public int FindAxis(long AxId)
	{
		for (int i = 0; i < Axis.Count; i++)
		{
			if (AxId == Axis[i].AxId)
			{
				return i;
			}
		}

		return -1;
	}

	private void AddAxis(bool BothValueAxis, int AxisIndex)
	{
		HashSet<long>  ExistingXAxis = CalcCatAxis();
		long xAxId, yAxId;

		if (AxisIndex >= ExistingXAxis.Count)
		{
			TXlsxChartAxis xAxis = null;
			TXlsxChartValueAxis yAxis;

			if (BothValueAxis)
			{
				var vAxis = new TXlsxChartValueAxis();
                vAxis.AxId = GetNextAxisId();
                vAxis.Scaling = new TXlsxChartScaling();
                vAxis.Scaling.Orientation = TXlsxChartOrientation.MinMax;
				Axis.Add(vAxis);
				xAxId = vAxis.AxId;
				xAxis = vAxis;
			}
			else
			{
                var cAxis = new TXlsxChartCategoryAxis();
                cAxis.AxId = GetNextAxisId();
                cAxis.Scaling = new TXlsxChartScaling();
                cAxis.Scaling.Orientation = TXlsxChartOrientation.MinMax;
                Axis.Add(cAxis);
				xAxId = cAxis.AxId;
				xAxis = cAxis;
			}


			yAxis = new TXlsxChartValueAxis();
			yAxis.AxId = GetNextAxisId();
			yAxis.Scaling = new TXlsxChartScaling();
			yAxis.Scaling.Orientation = TXlsxChartOrientation.MinMax;
			Axis.Add(yAxis);

			xAxis.CrossAx = yAxis.AxId;
			yAxis.CrossAx = xAxId;
			
			yAxId = yAxis.AxId;
		}
		else
		{
			int AxPos = FindAxisByPos(ExistingXAxis, AxisIndex);
			xAxId = Axis[AxPos].AxId;
			yAxId = Axis[AxPos].CrossAx;
		}

		if (Charts[Charts.Count - 1] is TXlsxChartDefinitionWithAxis chartWithAxes)
		{
            chartWithAxes.AxId = new[] { xAxId, yAxId };
		}
	}

	private int FindAxisByPos(HashSet<long> ExistingXAxis, int AxisIndex)
	{
		int Pos = 0;
		for (int i = 0; i < Axis.Count; i++)		
		{
			if (!ExistingXAxis.Contains(Axis[i].AxId)) continue;
			if (Pos == AxisIndex) return i;
			Pos++;
		}

		FlxMessages.ThrowException(FlxErr.ErrCannotFindXAxis);
		return -1;
	}

	public HashSet<long> CalcCatAxis()
	{
		HashSet<long> result = new HashSet<long> ();
		for (int i = 0; i < Charts.Count; i++)
		{
			if (!(Charts[i] is TXlsxChartDefinitionWithAxis aWithAxis) || aWithAxis.AxId == null || aWithAxis.AxId.Length != 2) continue;
			result.Add(aWithAxis.AxId[0]);
		}
		return result;
	}


	private long GetNextAxisId()
	{
		long Result = Rnd.Next(int.MaxValue);
		if (Result == 0) Result = 17;

		long Max = 0;
		bool Exists = false;

        for (int i = 0; i < Axis.Count; i++)
        {
            if (Axis[i].AxId > Max) Max = Axis[i].AxId;
            if (Axis[i].AxId == Result) Exists = true;
        }

		if (Exists) Result = Max + 1;

		return Result;
	}

	private static Random GetRandom()
	{
#if (MONOTOUCH || COMPACTFRAMEWORK || NETSTANDARD2_1)
		return new Random(1284177915);
#else
		return new Random();
#endif
	}
}
#endregion

#region TXlsxChartDTable
internal class TXlsxChartDTable
{
	internal bool ShowHorzBorder;
	internal bool ShowVertBorder;
	internal bool ShowOutline;
	internal bool ShowKeys;
	internal TObjectProperties SpPr;
	internal TTxPr TxPr;
	public TFutureStorage FutureStorage;
    public TXlsxChartDTable()
    {}

	internal TXlsxChartDTable Clone()
	{
		var result = new TXlsxChartDTable();
		result.ShowHorzBorder = ShowHorzBorder;
		result.ShowVertBorder = ShowVertBorder;
		result.ShowOutline = ShowOutline;
		result.ShowKeys = ShowKeys;

		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		result.TxPr = TxPr.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }
}
#endregion

#region TXlsxChartLegend
internal class TXlsxChartLegend
{
	internal FlexCel.Core.TChartLegendPlacement LegendPlacement = TChartLegendPlacement.Right;
	internal TXlsxChartLegendEntry[] LegendEntries;
	internal TXlsxChartLayout Layout;
	internal bool? Overlay;
	internal TObjectProperties SpPr;
	internal TTxPr TxPr;
	public TFutureStorage FutureStorage;
	public TXlsxChartLegend()
	{}

	internal TXlsxChartLegend Clone()
	{
		var result = new TXlsxChartLegend();
		result.LegendPlacement = LegendPlacement;

		if (LegendEntries != null)
		{
			result.LegendEntries = new TXlsxChartLegendEntry[LegendEntries.Length];
			for (int i = 0; i < LegendEntries.Length; i++)
			{
				result.LegendEntries[i] = LegendEntries[i].Clone();
			}
		}
		if (Layout != null) result.Layout = Layout.Clone();
		result.Overlay = Overlay;

		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		result.TxPr = TxPr.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }
}

internal struct TXlsxChartLegendEntryData
{
	internal TTxPr TxPr;

	internal TXlsxChartLegendEntryData Clone()
	{
		var result = new TXlsxChartLegendEntryData();
		result.TxPr = TxPr.Clone();

		return result;
	}

}

internal class TXlsxChartLegendEntry
{
	internal long Idx;
	internal bool Delete;
	internal TXlsxChartLegendEntryData Data;
	public TFutureStorage FutureStorage;

	public TXlsxChartLegendEntry()
	{}

	internal TXlsxChartLegendEntry Clone()
	{
		var result = new TXlsxChartLegendEntry();
		result.Idx = Idx;
		result.Delete = Delete;
		result.Data = Data.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }

}
#endregion

#region TXlsxChartAxis
internal abstract class TXlsxChartAxis
{
	internal readonly TChartAxisType AxisType;
	internal long AxId;
	internal TXlsxChartScaling Scaling;
	internal bool Delete;
	internal TXlsxChartAxisPos AxPos;
	internal TObjectProperties MajorGridlines;
	internal TObjectProperties MinorGridlines;
	internal TXlsxChartTitle Title;
	internal TXlsxChartNumFmt NumFmt;
	internal TTickType MajorTickMark = TTickType.Cross;
	internal TTickType MinorTickMark = TTickType.None;
	internal TAxisLabelPosition TickLblPos = TAxisLabelPosition.NextTo;
	internal TObjectProperties SpPr;
	internal TTxPr TxPr;
	internal long CrossAx;
	internal TXlsxChartCrosses Crosses;
	internal double CrossesAt;
	public TFutureStorage FutureStorage;

	protected TXlsxChartAxis(TChartAxisType aAxisType) { AxisType = aAxisType; }

	internal abstract TXlsxChartAxis CloneBase();

	internal void CopyTo(TXlsxChartAxis other)
	{
		other.AxId = AxId;
		if (Scaling != null) other.Scaling = Scaling.Clone();
		other.Delete = Delete;
		other.AxPos = AxPos;
		if (MajorGridlines != null) other.MajorGridlines = (TObjectProperties)MajorGridlines.Clone();
		if (MinorGridlines != null) other.MinorGridlines = (TObjectProperties)MinorGridlines.Clone();
		if (Title != null) other.Title = Title.Clone();
		other.NumFmt = NumFmt;
		other.MajorTickMark = MajorTickMark;
		other.MinorTickMark = MinorTickMark;
		other.TickLblPos = TickLblPos;
		if (SpPr != null) other.SpPr = (TObjectProperties)SpPr.Clone();
		other.TxPr = TxPr.Clone();
		other.CrossAx = CrossAx;
		other.Crosses = Crosses;
		other.CrossesAt = CrossesAt;
		other.FutureStorage = TFutureStorage.Clone(FutureStorage);
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }

	internal virtual TXlsxChartTx GetExtraTx()
	{
		return null;
	}
}

internal class TXlsxChartScaling
{
	internal TXlsxChartOrientation Orientation = TXlsxChartOrientation.MinMax;
	internal double LogBase;

	internal double? Max;
	internal double? Min;
	public TFutureStorage FutureStorage;
	public TXlsxChartScaling()
	{}

	internal TXlsxChartScaling Clone()
	{
		var result = new TXlsxChartScaling();
		result.LogBase = LogBase;
		result.Orientation = Orientation;
		result.Min = Min;
		result.Max = Max;
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }
}

internal class TXlsxChartValueAxis : TXlsxChartAxis
{
	internal TXlsxChartCrossBetween CrossBetween;
	internal double? MajorUnit;
	internal double? MinorUnit;
	internal TXlsxChartDispUnits DispUnits;
	internal TXlsxChartValueAxis()
		: base(TChartAxisType.Value)
	{}

	internal TXlsxChartValueAxis Clone()
	{
		var result = new TXlsxChartValueAxis();
		CopyTo(result);

		result.CrossBetween = CrossBetween;
		result.MajorUnit = MajorUnit;
		result.MinorUnit = MinorUnit;

		if (DispUnits != null) result.DispUnits = DispUnits.Clone();

		return result;
	}

	internal override TXlsxChartAxis CloneBase()
	{
		return Clone();
	}

	internal override TXlsxChartTx GetExtraTx()
    {
        if (DispUnits == null) return null;
        if (DispUnits.DispUnitsLbl == null) return null;
		return DispUnits.DispUnitsLbl.Tx;
    }
}


internal class TXlsxChartDispUnits
{
	internal TXlsxChartBuiltInUnit BuiltInUnit;
	internal double CustUnit;
	internal TXlsxChartDispUnitsLbl DispUnitsLbl;
	public TFutureStorage FutureStorage;
	public TXlsxChartDispUnits()
	{}

	internal TXlsxChartDispUnits Clone()
	{
		var result = new TXlsxChartDispUnits();
		result.BuiltInUnit = BuiltInUnit;
		result.CustUnit = CustUnit;
		if (DispUnitsLbl != null) result.DispUnitsLbl = DispUnitsLbl.Clone();
		result.FutureStorage = TFutureStorage.Clone(FutureStorage);

		return result;
	}

	internal void AddFutureStorage(TFutureStorageRecord R) { TFutureStorage.Add(ref FutureStorage, R); }
}

internal class TXlsxChartDispUnitsLbl
{
	internal TXlsxChartLayout Layout;
	internal TXlsxChartTx Tx;
	internal TObjectProperties SpPr;
	internal TTxPr TxPr;
	public TXlsxChartDispUnitsLbl()
	{}

	internal TXlsxChartDispUnitsLbl Clone()
	{
		var result = new TXlsxChartDispUnitsLbl();
		if (Layout != null) result.Layout = Layout.Clone();
		if (Tx != null) result.Tx = Tx.Clone();

		if (SpPr != null) result.SpPr = (TObjectProperties)SpPr.Clone();
		result.TxPr = TxPr.Clone();

		return result;
	}
}

internal class TXlsxChartCategoryAxis : TXlsxChartAxis
{
	internal bool Auto;
	internal TXlsxChartLabelAlign LblAlgn;
	internal double LblOffset;
	internal long? TickLblSkip;
	internal long? TickMarkSkip;
	internal bool NoMultiLvlLbl;
	
	public TXlsxChartCategoryAxis()
		: base(TChartAxisType.Category)
	{}

	internal TXlsxChartCategoryAxis Clone()
	{
		var result = new TXlsxChartCategoryAxis();
		CopyTo(result);

		result.Auto = Auto;
		result.LblAlgn = LblAlgn;
		result.LblOffset = LblOffset;
		result.TickLblSkip = TickLblSkip;
		result.TickMarkSkip = TickMarkSkip;
		result.NoMultiLvlLbl = NoMultiLvlLbl;

		return result;

	}

	internal override TXlsxChartAxis CloneBase()
	{
		return Clone();
	}
}

#endregion
}
