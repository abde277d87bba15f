/*
 * Holds the in-memory model of a chart space, and the title, text and layout parts of its chart:
 * document settings, an optional colour map override, pivot source, protection, the chart record,
 * print settings and user shapes. Cloning walks this tree and copies nested objects only where
 * they are present, so a null part stays null in the copy. Every reference update (copy range,
 * copy sheet, insert, move, table rename, clearing external bounds) and the external-reference
 * check starts at TXlsxChartSpace. It is forwarded unchanged to the chart record, and UpdateRefs
 * there fans it out to the title text, each chart definition and each axis text. Chart is used
 * without a null check, so it must be assigned before Clone or any of these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Data.Common;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
 /// <summary>
 /// Top-level chart container. Almost all of its behaviour beyond storing settings is delegated to
 /// Chart.
 /// </summary>
 internal class TXlsxChartSpace: TXlsxObjectExtension
 {
		internal bool Date1904;
		internal string? Lang;
		internal bool RoundedCorners;
		internal int Style;
		internal TColorMapOvr? ClrMapOvr;
		internal TPivotSource? PivotSource;
		internal TChartProtection? Protection;
		internal TXlsxChartChartRecord Chart;
		internal TObjectProperties? SpPr;
		internal TTxPr TxPr;
		internal TPageSetup? PrintSettings;
		internal TChartShapePropsList? UserShapes;
		/// <summary>
		/// Borrowed from elsewhere and not copied by Clone, so a cloned chart space starts with
		/// this field null.
		/// </summary>
		[Borrower] internal TFlxChart? FlxChart;

		public TFutureStorage? FutureStorage;



		public TXlsxChartSpace()
		{
		}

		/// <summary>
		/// Value fields are copied directly, and each optional part is cloned only when present.
		/// SheetInfo goes to the chart record and print settings, and newDwgCache goes to the user
		/// shapes so they attach to the drawing of the copy.
		/// </summary>
		internal TXlsxChartSpace Clone(TSheetInfo SheetInfo, TEscherDwgCache newDwgCache)
		{
			TXlsxChartSpace Result = new TXlsxChartSpace();
			Result.Date1904 = Date1904;
			Result.Lang = Lang;
			Result.RoundedCorners = RoundedCorners;
			Result.Style = Style;

			if (ClrMapOvr != null)	Result.ClrMapOvr = ClrMapOvr.Clone();
			if (PivotSource != null)	Result.PivotSource = PivotSource.Clone();
			if (Protection != null)	Result.Protection = Protection.Clone();
			
			Result.Chart = Chart.Clone(SheetInfo);

			if (SpPr != null) Result.SpPr = (TObjectProperties)SpPr.Clone();
			Result.TxPr = TxPr.Clone();

			if (PrintSettings != null)	Result.PrintSettings = PrintSettings.Clone(SheetInfo);
			if (UserShapes != null) Result.UserShapes = UserShapes.Clone(newDwgCache);

			// Goes through the static helper because FutureStorage may be null.
			Result.FutureStorage = TFutureStorage.Clone(FutureStorage);

			return Result;
		}

		/// <summary>
		/// This method and the five below add no logic of their own. Each passes its arguments
		/// straight to Chart, so Chart must be non-null whenever they are called.
		/// </summary>
		internal void ClearBoundsToExternalSheets()
		{
			Chart.ClearBoundsToExternalSheets();
		}

		internal void ArrangeCopyRange(int RowOfs, int ColOfs, TSheetInfo SheetInfo)
		{
			Chart.ArrangeCopyRange(RowOfs, ColOfs, SheetInfo);
		}

		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			Chart.ArrangeCopySheet(SheetInfo);
		}

		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			Chart.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
		}

		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			Chart.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			Chart.ArrangeRenameTable(oldName, newName);
		}

		internal bool HasExternRefs()
		{
			return Chart.HasExternRefs();
		}
	}

	/// <summary>
	/// Position data for one user shape drawn over the chart, plus a borrowed link to the drawing
	/// that holds the shape records.
	/// </summary>
	internal class TChartShapeProps
	{
		internal double px1;
		internal double py1;
		internal double px2;
		internal double py2;
		internal double cx;
		internal double cy;

		public bool Absolute;

		/// <summary>
		/// Not owned here. Clone does not copy it but points the copy at the patriarch of the new
		/// drawing cache.
		/// </summary>
		[Borrower] internal TEscherContainerRecord? Patriarch;


		internal TChartShapeProps()
		{
		}

		/// <summary>
		/// Coordinates and the Absolute flag are copied as values. The patriarch is taken from
		/// newDwgCache, so every clone made with one cache shares that cache's patriarch.
		/// </summary>
		internal TChartShapeProps Clone(TEscherDwgCache newDwgCache)
		{
			TChartShapeProps Result = new TChartShapeProps();
			Result.px1 = px1;
			Result.py1 = py1;
			Result.px2 = px2;
			Result.py2 = py2;
			Result.cx = cx;
			Result.cy = cy;
			Result.Absolute = Absolute;
			Result.Patriarch = newDwgCache.Patriarch;
			return Result;
		}

		/// <summary>
		/// Finds the option record of the shape at position index among the patriarch's children.
		/// For example, with index 1 and a patriarch that is a group holding three children, child
		/// 1 is examined. A plain shape container returns its Opt directly. A nested group returns
		/// the Opt of its third child, if that child is a shape container. A null patriarch, a
		/// patriarch that is not a group, an index past the end, or a group with fewer than three
		/// children all give null.
		/// </summary>
		internal TEscherOPTRecord? OptRec(int index)
		{
			if (Patriarch == null) return null;
			TEscherRecord? startSp = null;

			TEscherSpgrContainerRecord? spgrContainer = Patriarch as TEscherSpgrContainerRecord;
			if (spgrContainer != null && spgrContainer.ContainedRecords.Count > index)
			{
				startSp = spgrContainer.ContainedRecords[index];
			}
			TEscherSpContainerRecord? spContainer = startSp as TEscherSpContainerRecord;
			if (spContainer != null) return spContainer.Opt;

			TEscherSpgrContainerRecord? sp = startSp as TEscherSpgrContainerRecord;
			if (sp == null || sp.ContainedRecords.Count < 3) return null;

			spContainer = sp.ContainedRecords[2] as TEscherSpContainerRecord;
			if (spContainer == null) return null;
			return spContainer.Opt;
		}
		
	}

	

	/// <summary>
	/// Clone hands the same newDwgCache to every element, so all cloned shapes refer to one
	/// patriarch.
	/// </summary>
	internal class TChartShapePropsList : List<TChartShapeProps>
	{
		public TChartShapePropsList()
		{
		}

		internal TChartShapePropsList Clone(TEscherDwgCache newDwgCache)
		{
			TChartShapePropsList Result = new TChartShapePropsList();
			for (int i = 0; i < Count; i++)
			{
				Result.Add(this[i].Clone(newDwgCache));
			}
			return Result;
		}
	}

	/// <summary>
	/// Per-chart replacement for the twelve theme colour slots.
	/// </summary>
	internal class TColorMapOvr
	{
		public TPrimaryThemeColor Bg1;
		public TPrimaryThemeColor Tx1;
		public TPrimaryThemeColor Bg2;
		public TPrimaryThemeColor Tx2;
		public TPrimaryThemeColor Accent1;
		public TPrimaryThemeColor Accent2;
		public TPrimaryThemeColor Accent3;
		public TPrimaryThemeColor Accent4;
		public TPrimaryThemeColor Accent5;
		public TPrimaryThemeColor Accent6;
		public TPrimaryThemeColor Hlink;
		public TPrimaryThemeColor FolHlink;

		public TFutureStorage? FutureStorage;


		public TColorMapOvr()
		{
		}

		internal TColorMapOvr Clone()
		{
			// MemberwiseClone copies FutureStorage as a reference, so the original and the copy
			// share that object.
			return (TColorMapOvr)MemberwiseClone();
		}
	}

	internal class TPivotSource
	{
		internal string? Name;
		internal int FmtId;
		internal TFutureStorage? FutureStorage;


		public TPivotSource()
		{
		}

		internal TPivotSource Clone()
		{
			// MemberwiseClone copies Name and FmtId, and FutureStorage is shared by reference
			// between original and copy.
			return (TPivotSource)MemberwiseClone();
		}
	}

	internal class TChartProtection
	{
		internal bool ChartObject;
		internal bool Data;
		internal bool Formatting;
		internal bool Selection;
		internal bool UserInterface;

		public TChartProtection()
		{
		}

		internal TChartProtection Clone()
		{
			// All fields are bools, so MemberwiseClone yields a fully independent copy.
			return (TChartProtection)MemberwiseClone();
		}
	}

	/// <summary>
	/// Chart body: title, 3D view, walls, plot area and legend. It also routes reference updates to
	/// the parts that hold cell references.
	/// </summary>
	internal class TXlsxChartChartRecord
	{
		internal TXlsxChartTitle? Title;
		internal bool? AutoTitleDeleted;
		internal TXlsxChartPivotFmts? PivotFmts;
		internal TXlsxChartView3D? View3D;
		internal TXlsxChartSurface? Floor;
		internal TXlsxChartSurface? SideWall;
		internal TXlsxChartSurface? BackWall;
		internal TXlsxChartPlotArea? PlotArea;
		internal TXlsxChartLegend? Legend;
		internal bool PlotVisOnly;
		internal TPlotEmptyCells DispBlanksAs;
		internal bool? ShowDLblsOverMax;

		public TFutureStorage? FutureStorage;

		public TXlsxChartChartRecord()
		{
		}

		internal TXlsxChartChartRecord Clone(TSheetInfo SheetInfo)
		{
			TXlsxChartChartRecord Result = new TXlsxChartChartRecord();
			if (Title != null) Result.Title = Title.Clone(); 
			Result.AutoTitleDeleted = AutoTitleDeleted;
			if (PivotFmts != null) Result.PivotFmts = PivotFmts.Clone();
			if (View3D != null) Result.View3D = View3D.Clone();
			if (Floor != null) Result.Floor = Floor.Clone();
			if (SideWall != null) Result.SideWall = SideWall.Clone();
			if (BackWall != null) Result.BackWall = BackWall.Clone();
			if (PlotArea != null) Result.PlotArea = PlotArea.Clone();
			if (Legend != null) Result.Legend = Legend.Clone();
			Result.PlotVisOnly = PlotVisOnly;
			Result.DispBlanksAs = DispBlanksAs;
			Result.ShowDLblsOverMax = ShowDLblsOverMax;
			Result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return Result;
		}

		/// <summary>
		/// FutureStorage is passed by reference, so the helper may assign the field itself.
		/// </summary>
		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		/// <summary>
		/// Visits, in this order, the chart title's text, every chart definition in the plot area,
		/// and then for each axis its title text followed by its extra text. Legend, walls, floor
		/// and pivot formats are never visited. If PlotArea is null, only the chart title is
		/// reached.
		/// </summary>
		internal void UpdateRefs(Action<TXlsxChartTx> UpdateTx, Action<TXlsxChartDefinition> UpdateChart)
		{
			if (Title != null && Title.Tx != null) UpdateTx(Title.Tx);
			if (PlotArea != null)
			{
				for (int i = 0; i < PlotArea.Charts.Count; i++)
				{
					UpdateChart(PlotArea.Charts[i]);
				}

				for (int i = 0; i < PlotArea.Axis.Count; i++)
				{
					// The null-forgiving operators are backed by the checks on Title and Tx
					// earlier in this same condition.
					if (PlotArea.Axis[i].Title != null && PlotArea.Axis[i].Title!.Tx != null) UpdateTx(PlotArea.Axis[i].Title!.Tx!);
					TXlsxChartTx? extraTx = PlotArea.Axis[i].GetExtraTx();
					if (extraTx != null) UpdateTx(extraTx);
				}
			}
		}

		internal void ClearBoundsToExternalSheets()
		{
			UpdateRefs(
				delegate(TXlsxChartTx Tx) {Tx.ClearBoundsToExternalSheets();}, 
				delegate(TXlsxChartDefinition Chart) {Chart.ClearBoundsToExternalSheets();}
				);
		}

		internal void ArrangeCopyRange(int RowOfs, int ColOfs, TSheetInfo SheetInfo)
		{
			UpdateRefs(
				delegate(TXlsxChartTx Tx) {Tx.ArrangeCopyRange(RowOfs, ColOfs, SheetInfo);}, 
				delegate(TXlsxChartDefinition Chart) {Chart.ArrangeCopyRange(RowOfs, ColOfs, SheetInfo);}
				);
		}

		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			UpdateRefs(
				delegate(TXlsxChartTx Tx) {Tx.ArrangeCopySheet(SheetInfo);}, 
				delegate(TXlsxChartDefinition Chart) {Chart.ArrangeCopySheet(SheetInfo);}
				);
		}

		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			UpdateRefs(
				delegate(TXlsxChartTx Tx) {Tx.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);}, 
				delegate(TXlsxChartDefinition Chart) {Chart.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);}
				);
		}

		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			UpdateRefs(
				delegate(TXlsxChartTx Tx) {Tx.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);}, 
				delegate(TXlsxChartDefinition Chart) {Chart.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);}
				);
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			UpdateRefs(
				delegate(TXlsxChartTx Tx) {Tx.ArrangeRenameTable(oldName, newName);}, 
				delegate(TXlsxChartDefinition Chart) {Chart.ArrangeRenameTable(oldName, newName);}
				);
		}

		/// <summary>
		/// Result starts false, and any visited text or chart that reports external references sets
		/// it true. The walk does not stop early, so every item is still checked after a match.
		/// </summary>
		internal bool HasExternRefs()
		{
			TResult<bool> Result = new TResult<bool>(false);
			UpdateRefs(
				delegate(TXlsxChartTx Tx) {if (Tx.HasExternRefs()) Result.Val = true;}, 
				delegate(TXlsxChartDefinition Chart) {if (Chart.HasExternRefs()) Result.Val = true;}
				);
			return Result.Val;
		}
	}

	/// <summary>
	/// Title block, used by the chart record for the chart title and also read from axis titles in
	/// UpdateRefs.
	/// </summary>
	internal class TXlsxChartTitle
	{
		internal TXlsxChartTx? Tx;
		internal TXlsxChartLayout? Layout;
		internal bool? Overlay;
		internal TObjectProperties? SpPr;
		internal TTxPr TxPr;
		public TFutureStorage? FutureStorage;


		public TXlsxChartTitle()
		{
		}

		/// <summary>
		/// Tx and Layout are cloned only when set. TxPr is cloned without a null check.
		/// </summary>
		internal TXlsxChartTitle Clone()
		{
			TXlsxChartTitle Result = new TXlsxChartTitle();
			if (Tx != null) Result.Tx = Tx.Clone();
			if (Layout != null) Result.Layout = Layout.Clone();
			Result.Overlay = Overlay;
			if (SpPr != null) Result.SpPr = (TObjectProperties)SpPr.Clone();
			Result.TxPr = TxPr.Clone();
			Result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return Result;
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
	}

	/// <summary>
	/// Title text held as rich text and/or a string reference. Only StrRef takes part in reference
	/// updates.
	/// </summary>
	internal class TXlsxChartTx
	{
		internal TTxPr Rich;
		internal TXlsxChartStrRef? StrRef;

		public TXlsxChartTx()
		{
		}

		/// <summary>
		/// Rich is cloned without a null check, while StrRef is cloned only when present.
		/// </summary>
		internal TXlsxChartTx Clone()
		{
			TXlsxChartTx Result = new TXlsxChartTx();
			Result.Rich = Rich.Clone();
			if (StrRef != null) Result.StrRef = StrRef.Clone();
			return Result;
		}

		/// <summary>
		/// This and the following reference methods do nothing when StrRef is null. In that case
		/// the text is plain rich text with no cell link to adjust.
		/// </summary>
		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			if (StrRef != null) StrRef.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
		}

		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			if (StrRef != null) StrRef.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			if (StrRef != null) StrRef.ArrangeRenameTable(oldName, newName);
		}

		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			if (StrRef != null) StrRef.ArrangeCopySheet(SheetInfo);
		}

		internal void ClearBoundsToExternalSheets()
		{
			if (StrRef != null) StrRef.ClearBoundsToExternalSheets();
		}

		internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
			if (StrRef != null) StrRef.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
		}
	}

	/// <summary>
	/// Wrapper around an optional manual layout.
	/// </summary>
	internal class TXlsxChartLayout
	{
		internal TXlsxChartManualLayout? ManualLayout;

		public TFutureStorage? FutureStorage;


		public TXlsxChartLayout()
		{
		}

		internal TXlsxChartLayout Clone()
		{
			TXlsxChartLayout Result = new TXlsxChartLayout();
			if (ManualLayout != null) Result.ManualLayout = ManualLayout.Clone();
			Result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return Result;
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
	}

	/// <summary>
	/// Explicit target, modes and position or size values for a chart element.
	/// </summary>
	internal class TXlsxChartManualLayout
	{
		internal TXlsxChartLayoutTarget? LayoutTarget;
		internal TXlsxChartLayoutMode? XMode;
		internal TXlsxChartLayoutMode? YMode;
		internal TXlsxChartLayoutMode? WMode;
		internal TXlsxChartLayoutMode? HMode;
		internal double? X;
		internal double? Y;
		internal double? W;
		internal double? H;
		public TFutureStorage? FutureStorage;


		internal TXlsxChartManualLayout()
		{
		}

		/// <summary>
		/// Every layout field is copied as is, and only FutureStorage goes through its clone
		/// helper.
		/// </summary>
		internal TXlsxChartManualLayout Clone()
		{
			TXlsxChartManualLayout Result = new TXlsxChartManualLayout();
			Result.LayoutTarget = LayoutTarget;
			Result.XMode = XMode;
			Result.YMode = YMode;
			Result.WMode = WMode;
			Result.HMode = HMode;
			Result.X = X;
			Result.Y = Y;
			Result.W = W;
			Result.H = H;
			Result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return Result;
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
	}
}
