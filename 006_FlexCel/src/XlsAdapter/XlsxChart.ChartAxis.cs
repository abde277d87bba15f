/*
 * Translates chart axes between the xlsx axis list in ChartChart.PlotArea.Axis and the generic
 * TChartAxis, TCategoryAxis and TValueAxis objects. Reading walks the axis list and skips the ids
 * returned by CalcCatAxis. Each remaining axis is paired with the axis it crosses, and
 * GetOneSetOfAxis converts both sides through helpers for fonts, captions, line, tick and range
 * options. Writing maps a TChartAxis index back to an id pair with GetAxisId and rebuilds each
 * xlsx axis in place, with SetBaseAxis copying the shared properties and the crossing settings
 * taken from the partner axis. Several flags are written in one direction and read back in the
 * other, such as a log base of 10 meaning not logarithmic.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Xlsx;
using FlexCel.Render;
using FlexCel.Pdf;

namespace FlexCel.XlsAdapter
{
	public partial class XlsxChart : XlsBaseChart
	{
		/// <summary>
		/// Returns all the axis in the chart. Axes can then be set to visible or invisible with <see cref="SetChartAxis"/>.
		/// </summary>
		/// <returns></returns>
		public override TChartAxis[] GetChartAxis()
		{
			IList<TXlsxChartAxis> ax = ChartChart.PlotArea.Axis;
			List<TChartAxis> Result = new List<TChartAxis>();
			// Ids in this set are skipped below, and i counts only the axes that are kept, the
			// same counting GetAxisId uses when it maps an index back to ids.
			HashSet<long> CatAxis = CalcCatAxis();
			int i = 0;
			for (int j = 0; j < ax.Count; j++)
			{
				TXlsxChartAxis axis = ax[j];
				if (CatAxis.Contains(axis.AxId)) continue; //this was already processed.

				// The kept axis goes in as the first (category side) argument and the axis named
				// by its CrossAx as the second, so each returned TChartAxis describes one crossing
				// pair.
				Result.Add(GetOneSetOfAxis(i, axis, ax[FindAxis(axis.CrossAx)]));
				i++;
			}
			return Result.ToArray();
		}

		/// <summary>
		/// Sets whether the axis will be visible or not in the chart.
		/// </summary>
		/// <param name="axis">The axis to make visible or invisible. If two axis are used at the same time for the same chart, they will be
		/// shown at the same time. If only a pie chart is present, setting to visible any of the axes would have no effect.</param>
		public override void SetChartAxis(TChartAxis axis)
		{
			// A null axis leaves the chart unchanged. Indexes outside 0 to 10 are rejected before
			// GetAxisId resolves the index to the pair {axis id, crossing axis id}.
			if (axis == null) return;
			CheckRange(axis.Index, 0, 10, FlxParam.AxisIndex); //Bad axis ID.
			long[] AxId = GetAxisId(axis.Index);

			// Each call rebuilds one axis of the pair and receives the other side as its partner,
			// because crossing position and cross-between are derived from the partner.
			SetOneAxis(AxId[0], AxId[1], axis.CategoryAxis, axis.ValueAxis);
			SetOneAxis(AxId[1], AxId[0], axis.ValueAxis, axis.CategoryAxis);
		}

		/// <summary>
		/// Replaces the xlsx axis with id axId by a new object built from axisSource, so properties
		/// not copied here are reset. Nothing is replaced when axisSource is neither a
		/// TCategoryAxis nor a TValueAxis.
		/// </summary>
		private void SetOneAxis(long axId, long crossAx, TBaseAxis axisSource, TBaseAxis axis2)
		{
			int idx = FindAxis(axId);
			TCategoryAxis CatAx = axisSource as TCategoryAxis;
			if (CatAx != null)
			{
				TXlsxChartCategoryAxis axisI = new TXlsxChartCategoryAxis();
				axisI.LblOffset = CatAx.LabelOffset;
				if (CatAx.RangeOptions != null)
				{
					// A label frequency of 0 is stored as no skip value, and the tick mark skip is
					// kept at least 1, so 0 becomes 1.
					axisI.TickLblSkip = CatAx.RangeOptions.LabelFrequency == 0 ? default(long?) : CatAx.RangeOptions.LabelFrequency;
					axisI.TickMarkSkip = Math.Max(1, CatAx.RangeOptions.TickFrequency);
					// The xlsx flag is negated: MultiLevelLabels false writes NoMultiLvlLbl true.
					axisI.NoMultiLvlLbl = CatAx.RangeOptions.MultiLevelLabels == false;
				}
				else
				{
					// Without range options every label and tick mark is shown and multi-level
					// labels are allowed.
					axisI.TickLblSkip = 1;
					axisI.TickMarkSkip = 1;
					axisI.NoMultiLvlLbl = false;
				}

				SetBaseCategoryAxis(axisI, CatAx, axis2);
				axisI.AxId = axId;
				axisI.CrossAx = crossAx;
				ChartChart.PlotArea.Axis[idx] = axisI;
				return;
			}

			TValueAxis ValAx = axisSource as TValueAxis;
			if (ValAx != null)
			{
				TXlsxChartValueAxis axisI = new TXlsxChartValueAxis();
				// Cross-between is taken from the partner axis, not from this one.
				axisI.CrossBetween = GetOtherAxisCrossBetween(axis2);
				// Major and minor units are written only when flagged as forced; otherwise they
				// are null. GetValueAxisOptions sets the forced flags back only when a value is
				// present.
				if ((ValAx.AxisOptions & TValueAxisOptions.MajorForced) == TValueAxisOptions.MajorForced)
				{
					axisI.MajorUnit = ValAx.Major;
				}
				else
				{
					axisI.MajorUnit = null;
				}

				if ((ValAx.AxisOptions & TValueAxisOptions.MinorForced) == TValueAxisOptions.MinorForced)
				{
					axisI.MinorUnit = ValAx.Minor;
				}
				else
				{
					axisI.MinorUnit = null;
				}

				SetBaseValueAxis(axisI, ValAx, axis2);
				axisI.AxId = axId;
				axisI.CrossAx = crossAx;
				ChartChart.PlotArea.Axis[idx] = axisI;
				return;				
			}
		}

		private void SetBaseValueAxis(TXlsxChartAxis axisDest, TValueAxis axisSource, TBaseAxis otherAxis)
		{
			// A fresh scaling object is built, so an orientation, minimum or maximum not flagged
			// in AxisOptions is cleared.
			axisDest.Scaling = new TXlsxChartScaling();
			// A non-logarithmic axis stores base 10, which GetValueAxisOptions reads back as not
			// logarithmic.
			axisDest.Scaling.LogBase = (axisSource.AxisOptions & TValueAxisOptions.Logarithmic) != 0? axisSource.LogBase : 10;

			if ((axisSource.AxisOptions & (TValueAxisOptions.Reverse)) != 0)
			{
				axisDest.Scaling.Orientation = TXlsxChartOrientation.MaxMin;
			}

			if ((axisSource.AxisOptions & TValueAxisOptions.Max) == TValueAxisOptions.Max)
			{
				axisDest.Scaling.Max = axisSource.Max;
			}

			if ((axisSource.AxisOptions & TValueAxisOptions.Min) == TValueAxisOptions.Min)
			{
				axisDest.Scaling.Min = axisSource.Min;
			}

			// This must run before the crossing adjustment below, because SetBaseAxis sets Crosses
			// from the partner axis.
			SetBaseAxis(axisDest, axisSource, otherAxis);

			// Only an automatic crossing is refined. The Between flag moves it to Min; otherwise a
			// partner reporting OtherAxisAtMaxCat moves it to Max.
			if (axisDest.Crosses == TXlsxChartCrosses.Autozero)
			{
				if ((axisSource.AxisOptions & (TValueAxisOptions.Between)) != 0)
					axisDest.Crosses = TXlsxChartCrosses.Min;
				else
				{
					if (OtherAxisAtMaxCat(otherAxis))
					{
						axisDest.Crosses = TXlsxChartCrosses.Max;
					}
				}
			}
		}

		/// <summary>
		/// Copies properties shared by category and value axes, then sets CrossesAt and Crosses
		/// from the partner otherAxis. Line formats are cloned so the chart holds its own copies.
		/// </summary>
		private void SetBaseAxis(TXlsxChartAxis axisDest, TBaseAxis axisSource, TBaseAxis otherAxis)
		{
			axisDest.Delete = axisSource.Deleted;
			axisDest.AxPos = GetAxisPos(axisSource.AxisPos);

			if (axisSource.AxisLineOptions != null)
			{
				if (axisSource.AxisLineOptions.MainAxis != null && axisSource.AxisLineOptions.MainAxis.Line != null)
				{
					TXlsxChartSerBaseWithAxis.EnsureSpPr(ref axisDest.SpPr);
					axisDest.SpPr.ShapeBorder = axisSource.AxisLineOptions.MainAxis.Line.Clone();
				}

				// A gridline options object without a line still creates the gridline properties,
				// only with no border set.
				if (axisSource.AxisLineOptions.MinorGridLines != null)
				{
					TXlsxChartSerBaseWithAxis.EnsureSpPr(ref axisDest.MinorGridlines);
					if (axisSource.AxisLineOptions.MinorGridLines.Line != null)
					{
						axisDest.MinorGridlines.ShapeBorder = axisSource.AxisLineOptions.MinorGridLines.Line.Clone();
					}
				}

				if (axisSource.AxisLineOptions.MajorGridLines != null)
				{
					TXlsxChartSerBaseWithAxis.EnsureSpPr(ref axisDest.MajorGridlines);
					if (axisSource.AxisLineOptions.MajorGridLines.Line != null)
					{
						axisDest.MajorGridlines.ShapeBorder = axisSource.AxisLineOptions.MajorGridLines.Line.Clone();
					}
				}
			}

			bool? showLabel = null;
			SetLabel(Workbook, CurrentSheet, out axisDest.Title, axisSource.Caption, ref showLabel);

			axisDest.NumFmt = new TXlsxChartNumFmt();
			axisDest.NumFmt.FormatCode = axisSource.NumberFormat;
			axisDest.NumFmt.SourceLinked = axisSource.NumberFormatLinkedToSource;

			int LabelRotation = 0;
			TDrawingColor LabelColor = TDrawingColor.FromRgb(191, 191, 191); // this is the excel default.

			// Tick settings apply only when TickOptions exists; otherwise rotation stays 0 and the
			// tick fields keep the values of the new axis object.
			if (axisSource.TickOptions != null)
			{
				axisDest.MajorTickMark = axisSource.TickOptions.MajorTickType;
				axisDest.MinorTickMark = axisSource.TickOptions.MinorTickType;
				axisDest.TickLblPos = axisSource.TickOptions.LabelPosition;
				// A null rotation becomes 0, which SetTextOptionsAndFont treats as no rotation.
				LabelRotation = axisSource.TickOptions.Rotation.GetValueOrDefault();
				LabelColor = axisSource.TickOptions.LabelColor;

				// The label fill is stored on the axis shape properties, where GetAxisTickOptions
				// reads it back as the tick label fill.
				TXlsxChartSerBaseWithAxis.EnsureSpPr(ref axisDest.SpPr);
				axisDest.SpPr.ShapeFill = axisSource.TickOptions.LabelFill;
			}

			TFlxFont font = axisSource.Font != null? axisSource.Font.Font: null;

			SetTextOptionsAndFont(Workbook, LabelRotation, TVFlxAlignment.Bottom, THFlxAlignment.Center, font, ref axisDest.TxPr);

			// This axis crosses at the partner's CrossValue, and its Crosses mode follows the
			// partner's flags. When the partner is null or of another type, CrossesAt and Crosses
			// are left as they were.
			TValueAxis otherAsValue = otherAxis as TValueAxis;
			if (otherAsValue != null)
			{
				axisDest.CrossesAt = otherAsValue.CrossValue;
				
				TValueAxisOptions opt = otherAsValue.AxisOptions;
				if ((opt & (TValueAxisOptions.ValuesOnMax)) != 0)
				{
					axisDest.Crosses = TXlsxChartCrosses.Max;
				}
				else if ((opt & (TValueAxisOptions.ValuesOnMin)) != 0)
				{
					axisDest.Crosses = TXlsxChartCrosses.Min;
				}
				else
				{
					axisDest.Crosses = TXlsxChartCrosses.Autozero;
				}

			}
			else
			{
				TCategoryAxis CatAxis = otherAxis as TCategoryAxis;
				if (CatAxis != null)
				{
					axisDest.CrossesAt = CatAxis.CrossValue;

					TCategoryAxisOptions opt = CatAxis.AxisOptions;
					// For a category partner, ValuesOnMax alone is not enough and also needs
					// ReverseCategories. Otherwise the partner's ValueAxisAtMaxCategory range
					// option decides between Max and Autozero.
					if ((opt & (TCategoryAxisOptions.ValuesOnMax)) != 0 && (opt & (TCategoryAxisOptions.ReverseCategories)) != 0)
					{
						axisDest.Crosses = TXlsxChartCrosses.Max;
					}
					else
					{
						if (OtherAxisAtMaxCat(CatAxis))
						{
							axisDest.Crosses = TXlsxChartCrosses.Max;
						}
						else
						{
							axisDest.Crosses = TXlsxChartCrosses.Autozero;
						}
					}
				}
			}
		}

		/// <summary>
		/// Both overloads cast directly, so the mapping depends on TChartAxisPos and
		/// TXlsxChartAxisPos sharing numeric values.
		/// </summary>
		private TXlsxChartAxisPos GetAxisPos(TChartAxisPos axisPos)
		{
			return (TXlsxChartAxisPos)axisPos;
		}

		private TChartAxisPos GetAxisPos(TXlsxChartAxisPos axisPos)
		{
			return (TChartAxisPos)axisPos;
		}

		/// <summary>
		/// Returns the partner's ValueAxisAtMaxCategory when it is a category axis with range
		/// options, and its CategoriesInReverseOrder flag when it is a value axis. Any other case,
		/// null included, gives false.
		/// </summary>
		private bool OtherAxisAtMaxCat(TBaseAxis otherAxis)
		{
			TCategoryAxis otherAsCat = otherAxis as TCategoryAxis;
			if (otherAsCat != null && otherAsCat.RangeOptions != null) return otherAsCat.RangeOptions.ValueAxisAtMaxCategory;

			TValueAxis otherAsValue = otherAxis as TValueAxis;
			if (otherAsValue != null) return (otherAsValue.AxisOptions & TValueAxisOptions.CategoriesInReverseOrder) != 0;


			return false;
		}

		private int FindAxis(long AxId)
		{
			return ChartChart.PlotArea.FindAxis(AxId);
		}

		/// <summary>
		/// The first argument fills CategoryAxis and the second ValueAxis, but each side is
		/// converted by its real xlsx type, so two value axes give a TValueAxis on both sides.
		/// Either axis being null throws ErrChartCursed.
		/// </summary>
		private TChartAxis GetOneSetOfAxis(int index, TXlsxChartAxis catax, TXlsxChartAxis valax)
		{
			if (catax == null || valax == null)  FlxMessages.ThrowException(FlxErr.ErrChartCursed);
			
			TBaseAxis ValueTAxis = null;
			TXlsxChartValueAxis valAxis = valax as TXlsxChartValueAxis;
			// Missing minimum, maximum, major or minor values become 0. GetValueAxisOptions
			// records which were present, so a 0 here is a real bound only when its flag is set.
			if (valAxis != null)
			{
				// crossValue is in catAxis.
				ValueTAxis = new TValueAxis(valax.Scaling.Min.GetValueOrDefault(), valax.Scaling.Max.GetValueOrDefault(), 
					valAxis.MajorUnit.GetValueOrDefault(), valAxis.MinorUnit.GetValueOrDefault(), catax.CrossesAt, GetValueAxisOptions(valAxis, catax),
					GetFont(valax.TxPr, DefaultAxisFont), valax.NumFmt.FormatCode, valax.NumFmt.SourceLinked, GetAxisLineOptions(valax),
					GetAxisTickOptions(valax), GetCaption(valax, TLinkOption.LinkToNumText), GetAxisPos(valAxis.AxPos), valax.Scaling.LogBase);
			}
			else
			{
				// A missing tick mark skip counts as a major unit of 1.
				TXlsxChartCategoryAxis catAxisAsCat = valax as TXlsxChartCategoryAxis;
				if (catAxisAsCat != null)
				{
					// crossValue is in valAxis.
					int MajorUnit = catAxisAsCat.TickMarkSkip.HasValue ? (int)catAxisAsCat.TickMarkSkip.Value: 1;
					ValueTAxis = new TCategoryAxis(
						(int)valax.Scaling.Min.GetValueOrDefault(),
						(int)valax.Scaling.Max.GetValueOrDefault(),
						MajorUnit,
						TDateUnits.Days,
						0,
						TDateUnits.Days,
						TDateUnits.Days,
						(int)valax.CrossesAt,
						GetCategoryAxisOptions(catAxisAsCat),
						GetFont(catAxisAsCat.TxPr, DefaultAxisFont),
						catAxisAsCat.NumFmt.FormatCode,
						valax.NumFmt.SourceLinked,
						GetAxisLineOptions(catAxisAsCat),
						GetAxisTickOptions(catAxisAsCat), GetRangeOptions(catAxisAsCat, valax), GetCaption(catAxisAsCat, TLinkOption.LinkToSeriesName), GetAxisPos(catAxisAsCat.AxPos), catAxisAsCat.LblOffset, catAxisAsCat.Scaling.LogBase);
				}
			}

			TBaseAxis CatTBaseAxis = null;
			TXlsxChartCategoryAxis catAxis = catax as TXlsxChartCategoryAxis;

			if (catAxis != null)
			{
				int MajorUnit = catAxis.TickMarkSkip.HasValue ? (int)catAxis.TickMarkSkip.Value : 1;
				CatTBaseAxis = new TCategoryAxis(
					(int)catax.Scaling.Min.GetValueOrDefault(),
					(int)catax.Scaling.Max.GetValueOrDefault(),
					MajorUnit,
					TDateUnits.Days,
					0,
					TDateUnits.Days,
					TDateUnits.Days,
					(int)valax.CrossesAt,
					GetCategoryAxisOptions(catAxis),
					GetFont(catax.TxPr, DefaultAxisFont),
					catax.NumFmt.FormatCode,
					catax.NumFmt.SourceLinked,
					GetAxisLineOptions(catax),
					GetAxisTickOptions(catax), GetRangeOptions(catAxis, valax), GetCaption(catax, TLinkOption.LinkToSeriesName), GetAxisPos(catAxis.AxPos), catAxis.LblOffset, catAxis.Scaling.LogBase);
			}
			else
			{
				TXlsxChartValueAxis valAxisAsValue = catax as TXlsxChartValueAxis;
				if (valAxisAsValue != null)
				{
					CatTBaseAxis = new TValueAxis(valAxisAsValue.Scaling.Min.GetValueOrDefault(), valAxisAsValue.Scaling.Max.GetValueOrDefault(),
						valAxisAsValue.MajorUnit.GetValueOrDefault(), valAxisAsValue.MinorUnit.GetValueOrDefault(), valax.CrossesAt, GetValueAxisOptions(valAxisAsValue, valax),
						GetFont(valAxisAsValue.TxPr, DefaultAxisFont), valAxisAsValue.NumFmt.FormatCode, valAxisAsValue.NumFmt.SourceLinked, GetAxisLineOptions(valAxisAsValue),
						GetAxisTickOptions(valAxisAsValue), GetCaption(valAxisAsValue, TLinkOption.LinkToNumText), GetAxisPos(valAxisAsValue.AxPos), valAxisAsValue.Scaling.LogBase);
				}
				else
				{
					// Date axes keep their own units: a missing major or minor time unit falls
					// back to the base unit, then to Days.
					TXlsxChartDateAxis dateAxis = catax as TXlsxChartDateAxis;
					if (dateAxis != null)
					{
						CatTBaseAxis = new TCategoryAxis(
							(int)catax.Scaling.Min.GetValueOrDefault(),
							(int)catax.Scaling.Max.GetValueOrDefault(),
							(int)dateAxis.MajorUnit,
							GetTimeUnit(dateAxis.MajorTimeUnit, dateAxis.BaseTimeUnit),
							(int)dateAxis.MinorUnit,
							GetTimeUnit(dateAxis.MinorTimeUnit, dateAxis.BaseTimeUnit),
                            dateAxis.BaseTimeUnit.GetValueOrDefault(),
							(int)valax.CrossesAt,
							GetDateCategoryAxisOptions(dateAxis),
							GetFont(dateAxis.TxPr, DefaultAxisFont),
							dateAxis.NumFmt.FormatCode,
							dateAxis.NumFmt.SourceLinked,
							GetAxisLineOptions(dateAxis),
							GetAxisTickOptions(dateAxis), GetRangeOptions(dateAxis, valax), GetCaption(dateAxis, TLinkOption.LinkToSeriesName), GetAxisPos(dateAxis.AxPos), dateAxis.LblOffset, dateAxis.Scaling.LogBase);
					}
					else
					{
						TXlsxChartSeriesAxis serAxis = catax as TXlsxChartSeriesAxis;
						if (serAxis != null)
						{
							// Series axis is not currently supported by FlexCel.
							CatTBaseAxis = new TCategoryAxis(
								(int)catax.Scaling.Min.GetValueOrDefault(),
								(int)catax.Scaling.Max.GetValueOrDefault(),
								1,
								TDateUnits.Days,
								0,
								TDateUnits.Days,
								TDateUnits.Days,
								(int)catax.CrossesAt,
								GetBaseCategoryAxisOptions(serAxis),
								GetFont(catax.TxPr, DefaultAxisFont),
								catax.NumFmt.FormatCode,
								catax.NumFmt.SourceLinked,
								GetAxisLineOptions(catax),
								GetAxisTickOptions(catax), GetRangeOptions(serAxis, valax), GetCaption(catax, TLinkOption.LinkToSeriesName), GetAxisPos(serAxis.AxPos), 100, catax.Scaling.LogBase);
						}
					}
				}
			}

			TChartAxis axis = new TChartAxis(index, CatTBaseAxis, ValueTAxis);
			if (catax.Delete) {axis.CategoryAxis.Deleted = true;} //If no axis is specified, we are going to need the cross options in the other direction, so we hide them.
			if (valax.Delete) {axis.ValueAxis.Deleted = true;}
			return axis;
		}

		/// <summary>
		/// Example: MajorTimeUnit null and BaseTimeUnit Months gives Months; both null gives Days.
		/// </summary>
		private TDateUnits GetTimeUnit(TDateUnits? mUnit, TDateUnits? baseUnit)
		{
			if (mUnit.HasValue) return mUnit.Value;
			if (baseUnit.HasValue) return baseUnit.Value;
			return TDateUnits.Days;
		}


		/// <summary>
		/// Sets Min and Max only when the scaling holds a value, which lets a reader tell a real
		/// bound of 0 from the 0 used for a missing one.
		/// </summary>
		private TCategoryAxisOptions GetBaseCategoryAxisOptions(TXlsxChartAxis catax)
		{
			TCategoryAxisOptions Options = 0;
			if (catax.Scaling.Min.HasValue)
			{
				Options |= TCategoryAxisOptions.Min;
			}
			if (catax.Scaling.Max.HasValue)
			{
				Options |= TCategoryAxisOptions.Max;
			}

			return Options;
		}

		/// <summary>
		/// Plain category axes always add BetweenCategories and ForceTickType to the Min and Max
		/// flags.
		/// </summary>
		private TCategoryAxisOptions GetCategoryAxisOptions(TXlsxChartCategoryAxis catax)
		{
			TCategoryAxisOptions Options = GetBaseCategoryAxisOptions(catax);
			Options |= TCategoryAxisOptions.BetweenCategories; 
			Options |= TCategoryAxisOptions.ForceTickType;
				
			return Options;
		}

		private TCategoryAxisOptions GetDateCategoryAxisOptions(TXlsxChartDateAxis catax)
		{
			TCategoryAxisOptions Options = GetBaseCategoryAxisOptions(catax);
			// MajorForced and MinorForced are set only for a unit of exactly 1, so a major unit of
			// 2 leaves MajorForced clear. TimeScale is always set.
			if (catax.MajorUnit == 1)
			{
				Options |= TCategoryAxisOptions.MajorForced;
			}
			if (catax.MinorUnit == 1)
			{
				Options |= TCategoryAxisOptions.MinorForced;
			}
			Options |= TCategoryAxisOptions.TimeScale;
			
			if (catax.BaseTimeUnit.HasValue)
			{
				Options |= TCategoryAxisOptions.BaseUnitForced;
			}
			if (catax.Crosses == TXlsxChartCrosses.Max)
			{
				Options |= TCategoryAxisOptions.ValuesOnMax;
			}
			if (catax.Auto)
			{
				Options |= TCategoryAxisOptions.AutomaticCategoryType;
			}

			return Options;
		}

		/// <summary>
		/// Returns null when the axis has no title, so the caller keeps the automatic caption. Top
		/// and bottom axes count as horizontal for the rotation rule in GetTextOptions.
		/// </summary>
		private TDataLabel GetCaption(TXlsxChartAxis axis, TLinkOption LinkedTo)
		{
			if (axis.Title == null) return null; //Use automatic formula.
			TDataLabel caption = new TDataLabel();
			caption.TextOptions = GetTextOptions(axis.Title, axis.AxPos == TXlsxChartAxisPos.Top || axis.AxPos == TXlsxChartAxisPos.Bottom);

			if (axis.Title.SpPr != null)
			{
				caption.Frame = new TChartFrameOptions(
					new ChartLineOptions(axis.Title.SpPr.ShapeBorder), 
					new ChartFillOptions(axis.Title.SpPr.ShapeFill),
					false);
			}

			caption.LinkedTo = LinkedTo;
			caption.LabelOptions = new TDataLabelOptions();
			bool AutomaticFormula = true;
			string[] LabelDefinition;

			// If the current sheet cannot be found (index below 1), the caption is returned
			// without label values or position.
			int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
		    if (SheetIndexBase1 < 1)
		    {
		        return caption;
		    }
            caption.LabelValues = GetLabelValues(axis.Title.Tx, SheetIndexBase1, false, out LabelDefinition, ref AutomaticFormula, true, XlsMessages.GetStringIfEnabled(XlsErr.ErrChartTitleAxis));
			CalcLabelPosition(axis.Title.Layout, caption);
			return caption;
		}

		/// <summary>
		/// Rotation comes from the title's TxPr and is replaced by the rich text body when one
		/// exists. If neither body sets a rotation and the axis is horizontal, rotation is forced
		/// to 0. Alignment starts centered and changes only for an explicit first-paragraph
		/// alignment.
		/// </summary>
		private TChartTextOptions GetTextOptions(TXlsxChartTitle axisTitle, Boolean AxisIsHorizontal)
		{
			TChartTextOptions r = new TChartTextOptions();
			r.Font = GetFont(axisTitle.TxPr, DefaultAxisTitleFont);
			if (r.Font != null)
			{
				// The font color is wrapped in a solid fill so it can serve as TextColor.
				r.TextColor = new ChartFillOptions(new TShapeFill(new TSolidFill(TDrawingColor.FromColor(r.Font.Font.Color, Workbook)), true, TFormattingType.PowerPoint4, TDrawingColor.Transparent, false));
			}

			r.BackgroundMode = GetBackgroundMode(axisTitle.SpPr);

			r.HAlign = THFlxAlignment.Center;
			if (axisTitle.TxPr.BodyPr != null)
			{
				r.VAlign = axisTitle.TxPr.BodyPr.VAlign;
			}

			r.Rotation = GetRotation(axisTitle.TxPr);
			if (axisTitle.Tx != null && axisTitle.Tx.Rich.BodyPr != null)
			{
				r.Rotation = GetRotationFromBody(axisTitle.Tx.Rich.BodyPr);
			}

			if (HasRotation(axisTitle.TxPr.BodyPr) == false)
			{
				if (axisTitle.Tx == null || HasRotation(axisTitle.Tx.Rich.BodyPr) == false)
				{
					if (AxisIsHorizontal == true)
					{
						r.Rotation = 0; //Setting an empty rotation to title in excel turns it to horizontal, but we might have vertical text defined at the axis level. Turn it off.
					}
				}
			}

			GetTitleOrAxisTitleHAlign(axisTitle.Tx, r);

			return r;
		}

		private bool HasRotation(TBodyPr bodyPr)
		{
			if (bodyPr == null) return false;
			return bodyPr.Rotation.HasValue;
		}

		private TAxisRangeOptions GetRangeOptions(TXlsxChartCategoryAxis catax, TXlsxChartAxis valax)
		{
			// Missing skips count as 1 and the tick mark skip is kept at least 1, but the label
			// skip is not clamped. Crossing and between-categories come from the partner valax,
			// and a null NoMultiLvlLbl counts as false.
			int LblSkip = catax.TickLblSkip.HasValue ? (int)catax.TickLblSkip.Value: 1;
			int MarkSkip = catax.TickMarkSkip.HasValue ? (int)catax.TickMarkSkip.Value: 1;
			return new TAxisRangeOptions(LblSkip, Math.Max(1, MarkSkip), 
				BetweenCategories(valax), valax.Crosses == TXlsxChartCrosses.Max, catax.Scaling.Orientation == TXlsxChartOrientation.MaxMin, catax.NoMultiLvlLbl == true); 
		}

		private TAxisRangeOptions GetRangeOptions(TXlsxChartDateAxis catax, TXlsxChartAxis valax)
		{
			// Date axes report both skips as 0 and never multi-level labels.
			return new TAxisRangeOptions(0, 0, BetweenCategories(valax), 
				valax.Crosses == TXlsxChartCrosses.Max, catax.Scaling.Orientation == TXlsxChartOrientation.MaxMin, false); 
		}

		private TAxisRangeOptions GetRangeOptions(TXlsxChartSeriesAxis catax, TXlsxChartAxis valax)
		{
			//Not currently supported, so we use the same as in TXlsxChartDateAxis.
			int LblSkip = catax.TickLblSkip.HasValue ? (int)catax.TickLblSkip.Value : 1;
			int MarkSkip = catax.TickMarkSkip.HasValue ? (int)catax.TickMarkSkip.Value : 1;
			// Both skips are clamped to at least 1, so a stored 0 becomes 1.
			return new TAxisRangeOptions(Math.Max(1, LblSkip), Math.Max(1, MarkSkip),
				BetweenCategories(valax), valax.Crosses == TXlsxChartCrosses.Max, catax.Scaling.Orientation == TXlsxChartOrientation.MaxMin, false); 
		}

		/// <summary>
		/// Only a value axis can report between-categories crossing; any other type gives false.
		/// </summary>
		private bool BetweenCategories(TXlsxChartAxis ax)
		{
			TXlsxChartValueAxis valAx = ax as TXlsxChartValueAxis;
			if (valAx != null) return valAx.CrossBetween == TXlsxChartCrossBetween.Between;
			return false;
		}


		/// <summary>
		/// Uses the font of the first text run. With no text, or a negative font index on that run,
		/// a calculated copy of DefFont is returned.
		/// </summary>
		private TFlxChartFont GetFont(TTxPr TxPr, TFlxChartFont DefFont)
		{
			if (TxPr.TextExt == null) return CalcDefaultFont(DefFont);
			int FontIndex = TxPr.TextExt.FirstRun(Workbook, null, DefFont).FontIndex;
			if (FontIndex < 0) return CalcDefaultFont(DefFont);
			return new TFlxChartFont(Workbook.GetFont(FontIndex));
		}

		/// <summary>
		/// Clones so the shared default is not changed, and marks the copy as calculated. A null
		/// default gives null.
		/// </summary>
		private static TFlxChartFont CalcDefaultFont(TFlxChartFont DefFont)
		{
			if (DefFont == null) return null;
			TFlxChartFont Result = (TFlxChartFont)DefFont.Clone();
			Result.IsCalculated = true;
			return Result;
		}

		/// <summary>
		/// Each line option is created only when the matching shape properties exist, and labels of
		/// a deleted axis are flagged not to be drawn.
		/// </summary>
		private TAxisLineOptions GetAxisLineOptions(TXlsxChartAxis axis)
		{
			TAxisLineOptions alo = new TAxisLineOptions();
			if (axis.SpPr != null)
			{
				alo.MainAxis = new ChartLineOptions(axis.SpPr.ShapeBorder);
			}

			if (axis.MinorGridlines != null)
			{
				alo.MinorGridLines = new ChartLineOptions(axis.MinorGridlines.ShapeBorder);
			}

			if (axis.MajorGridlines != null)
			{
				alo.MajorGridLines = new ChartLineOptions(axis.MajorGridlines.ShapeBorder);
			}

			alo.DoNotDrawLabelsIfNotDrawingAxis = axis.Delete;
			return alo;
		}
		
		private TAxisTickOptions GetAxisTickOptions(TXlsxChartAxis axis)
		{
			TShapeFill sfill = axis.SpPr == null? null: axis.SpPr.ShapeFill;
			return new TAxisTickOptions(axis.MajorTickMark, axis.MinorTickMark, axis.TickLblPos, GetBackgroundMode(axis.SpPr),
				sfill, GetLabelFontColor(axis.TxPr), GetRotation(axis.TxPr));
		}

		private int? GetRotation(TTxPr TxPr)
		{
			return GetRotationFromBody(TxPr.BodyPr);
		}

		/// <summary>
		/// Vertical text types take precedence over rotation: MongolianVert gives -90 and Vert270
		/// gives 90. Otherwise the xlsx rotation goes through GetBiffAngle, and no rotation gives
		/// null.
		/// </summary>
		private int? GetRotationFromBody(TBodyPr BodyPr)
		{
			if (BodyPr == null) return null;
			switch (BodyPr.VerticalType)
			{
				case TTextVerticalType.MongolianVert: return -90;
				case TTextVerticalType.Vert270: return 90;

			}

			if (BodyPr.Rotation == null) return null;
			return GetBiffAngle(BodyPr.Rotation.GetValueOrDefault());
		}

		private int? GetBiffAngle(double XlsxRotation)
		{
			double rot = XlsxRotation;
			if (rot == 0) return null; //Horizontal.

			while (rot < 0) rot += 360;
			while (rot > 360) rot -= 360;
			if (rot < 0 || rot > 360) return TInternalConstants.OneDegree; //Use default.

			// After normalizing to 0..360, angles up to 180 become negative, so 45 becomes -45.
			// Larger angles become 360 minus the angle, so 270 becomes 90.
			if (rot <= 180) return (int)(-Math.Round(rot));
			return (int)(360 - Math.Round(rot));
		}

		/// <summary>
		/// Above 180 gives 270 minus the value, so 200 gives 70. From 91 to 180 gives the value
		/// minus 90, so 135 gives 45. Values of 90 or less give 0.
		/// </summary>
		private static double GetAngleFromBiff(byte BiffAngle)
		{
			if (BiffAngle > 180) return 270 - BiffAngle;
			while (BiffAngle > 90) return BiffAngle - 90;
			return 0;
		}

		/// <summary>
		/// Falls back to the theme text color Tx1 when there is no text or the first run has no
		/// font.
		/// </summary>
		private TDrawingColor GetLabelFontColor(TTxPr TxPr)
		{
			if (TxPr.TextExt == null) return Workbook.GetColorTheme( TThemeColor.Tx1);
			int FontIndex = TxPr.TextExt.FirstRun(Workbook, null, DefaultLabelFont).FontIndex;
			if (FontIndex < 0) return Workbook.GetColorTheme(TThemeColor.Tx1);
			return TDrawingColor.FromColor(Workbook.GetFont(FontIndex).Color, Workbook);
		}

		private TBackgroundMode GetBackgroundMode(TObjectProperties SpPr)
		{
			// Any missing piece, or a fill with HasFill false, counts as transparent.
			if (SpPr == null || SpPr.ShapeFill == null || SpPr.ShapeFill.HasFill == false) return TBackgroundMode.Transparent;
			return TBackgroundMode.Opaque;
		}

		/// <summary>
		/// Mirrors what SetOneAxis and SetBaseValueAxis write. Present bounds and units set their
		/// flags, a log base other than 10 sets Logarithmic, and MaxMin sets
		/// CategoriesInReverseOrder. A partner crossing at Min sets both ValuesOnMin and Between.
		/// </summary>
		private TValueAxisOptions GetValueAxisOptions(TXlsxChartValueAxis valax, TXlsxChartAxis catax)
		{
			TValueAxisOptions Options = 0;
			if (valax.Scaling.Min.HasValue)
			{
				Options |= TValueAxisOptions.Min;
			}
			if (valax.Scaling.Max.HasValue)
			{
				Options |= TValueAxisOptions.Max;
			}
			if (valax.MajorUnit.HasValue)
			{
				Options |= TValueAxisOptions.MajorForced;
			}
			if (valax.MinorUnit.HasValue)
			{
				Options |= TValueAxisOptions.MinorForced;
			}
			if (catax.Crosses == TXlsxChartCrosses.Min)
			{
				Options |= TValueAxisOptions.ValuesOnMin;
			}
			if (valax.Scaling.LogBase != 10)
			{
				Options |= TValueAxisOptions.Logarithmic;
			}
			if (valax.Scaling.Orientation == TXlsxChartOrientation.MaxMin)
			{
				Options |= TValueAxisOptions.CategoriesInReverseOrder;
			}
			if (catax.Crosses == TXlsxChartCrosses.Min)
			{
				Options |= TValueAxisOptions.Between;
			}
						
			return Options;
		}
	}
}
