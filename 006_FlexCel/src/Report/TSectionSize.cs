/*
 * Parses the parameters of a row or column size tag and reports, for each evaluated cell, which
 * action applies and with which size, limits and adjustments. The constructor resolves literal
 * text once into the F fields. Any parameter that is not a literal becomes an expression in
 * ParamDyn. The protected getters evaluate the matching ParamDyn slot for the current cell when it
 * is set, and otherwise return the literal field. Dispose releases those expressions.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using System.Globalization;

namespace FlexCel.Report
{
    /// <summary>
    /// Base class for TSectionRowHeight and TSectionColWidth. Handles the params for size and autofit grow limits.
    /// </summary>
	internal abstract class TSectionSize: TOneSectionValue
	{
		private readonly double FRowColSize;
		private readonly double FAdjustment;
		private readonly int FAdjustmentFixed;
		private readonly double FMinSize;
		private readonly double FMaxSize;
		/// <summary>
		/// These slots hold expressions for non-literal parameters. The getters read slot 0 for the
		/// action or size, 1 for the minimum, 3 for the maximum, 4 for the percent adjustment and 5
		/// for the fixed adjustment.
		/// </summary>
		private readonly TOneCellValue[] ParamDyn = new TOneCellValue[6];

		private readonly TRowColReportAction FRowColReportAction;
		protected TXlsCellRange MergedRange = null;


		/// <summary>
		/// Params needs at least six entries, because the autofit branch and the dynamic size
		/// branch both index up to Params[5]. Params[0] picks the action, and text that is not
		/// show, hide or autofit is taken as a size.
		/// </summary>
		internal TSectionSize(string aTagText, TOneCellValue aParent, TValueType ValueType, TRichString[] Params, ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr): 
			base(aTagText, ValueType, TagLen)
		{
			string s = FlxConvert.ToString(Params[0]).Trim();
			FRowColReportAction = GetReportAction(s);

			switch (FRowColReportAction)
			{
				case TRowColReportAction.Autofit:
					string s1 = FlxConvert.ToString(Params[1]).Trim();
					double adjperc;
					if (s1 != null && s1.Length > 0)
					{
                        adjperc = FlxConvert.NANDouble;
						if (FlexCel.Core.PlatformSpecific.ConvertToNumber(s1, CultureInfo.InvariantCulture, out adjperc))
						{
							// A literal adjustment is a percentage, so 10 is stored as 0.1. Text
							// that is not a number is kept as an expression in slot 4, and the
							// field becomes NaN.
							FAdjustment = adjperc / 100.0;
						}
						else
						{
							FAdjustment = double.NaN;
							int StartPos = 1;
							ParamDyn[4] = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, s1, ref StartPos), Workbook, Stack, StartPos, CurrentBand, fr);
						}
					}
					else FAdjustment = 0;

                    string s2 = FlxConvert.ToString(Params[2]).Trim();
					double adjfixed;
					if (s2 != null && s2.Length > 0)
					{
                        adjfixed = FlxConvert.NANDouble;
						if (FlexCel.Core.PlatformSpecific.ConvertToNumber(s2, CultureInfo.InvariantCulture, out adjfixed))
						{
                            // Convert.ToInt32 rounds to the nearest integer, sending halves to the
                            // even one. For example, 2.5 gives 2 and 3.5 gives 4.
                            FAdjustmentFixed = Convert.ToInt32(adjfixed);
						}
						else
						{
							int StartPos = 1;
							FAdjustmentFixed = 0;
							ParamDyn[5] = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, s2, ref StartPos), Workbook, Stack, StartPos, CurrentBand, fr);
						}
					}
					else FAdjustmentFixed = 0;

					GetAutoFitGrow(Params, out FMinSize, out FMaxSize, ParamDyn, Workbook, Stack, CurrentBand, fr);

					break;

				case TRowColReportAction.Delete:	//Set size
					double size;
					if (FlexCel.Core.PlatformSpecific.ConvertToNumber(s, CultureInfo.InvariantCulture, out size))
					{
						FRowColSize = size;
					}
					else
					{
						// A size that is not a number is accepted only as an expression. When
						// Params[0] is missing, the error lists the show, hide and autofit
						// keywords. Otherwise each non-null parameter is compiled into the
						// ParamDyn slot with the same index.
						if (Params[0] == null) FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, "", ReportTag.StrShow, ReportTag.StrHide, ReportTag.StrAutofit);
						for (int i = 0; i < ParamDyn.Length; i++)
						{
							int StartPos = 1;
							if (Params[i] != null)
							{
								ParamDyn[i] = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, Params[i].ToString().Trim(), ref StartPos), Workbook, Stack, StartPos, CurrentBand, fr);
							}
						}
					}
					break;
			}

		}

		/// <summary>
		/// Loop indexes 0 and 2 read the minimum from Params[3] and the maximum from Params[5], and
		/// use ParamDyn slots 1 and 3 for expressions. For example, "12" and "40" give a minimum of
		/// 12 and a maximum of 40.
		/// </summary>
		private static void GetAutoFitGrow(TRichString[] Params, out double MinHeight, out double MaxHeight, TOneCellValue[] ParamDyn, ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr)
		{
			MinHeight = 0;
			// The default max is 0, which the autofit takes as no max.
			MaxHeight = 0;
			for (int i = 0; i < 4; i += 2)
			{
				double mh;
				TAutofitGrow grow;
				if ( GetAutoFitGrow(FlxConvert.ToString(Params[i + 3]).Trim(), out mh, out grow))
				{
					int StartPos = 1;
					ParamDyn[i + 1] = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, Params[i + 3], ref StartPos), Workbook, Stack, StartPos, CurrentBand, fr);
				}
				else
				{
					GetAutofitGrowMaxMin(ref MinHeight, ref MaxHeight, i, mh, grow);
				}
			}
		}

		/// <summary>
		/// Returns true only for non-empty text that is neither a keyword nor a number, which means
		/// it must be evaluated as an expression. Keywords yield Height 0 with Grow or Shrink, a
		/// number yields its value with None, and null or empty text yields 0 with None.
		/// </summary>
		private static bool GetAutoFitGrow(string Param, out double Height, out TAutofitGrow Grow)
		{
			Height = 0;						
			Grow = TAutofitGrow.None;
			if (String.Equals(Param, ReportTag.StrDontShrink, StringComparison.InvariantCultureIgnoreCase)) Grow = TAutofitGrow.Grow;
			else if (String.Equals(Param, ReportTag.StrDontGrow, StringComparison.InvariantCultureIgnoreCase)) Grow = TAutofitGrow.Shrink;
			else if (Param != null && Param.Length > 0)
			{
				double size;
				if (FlexCel.Core.PlatformSpecific.ConvertToNumber(Param, CultureInfo.InvariantCulture, out size))
				{
					Height = size;
				}
				else 
				{
					return true;
				}
			}
			return false;
		}

		//This changes the behavior to delete row/cols if RowColReportAction evaluates to something different from autofit.
		protected TRowColReportAction RowColReportAction(int RowAbs, int ColAbs, int RowOfs, int ColOfs)
		{
			// The evaluated value is not trimmed before matching. Anything other than the three
			// keywords counts as the set-size action.
			if (ParamDyn[0] != null)
			{
				TValueAndXF val = new TValueAndXF();
				ParamDyn[0].Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val);
				return GetReportAction(FlxConvert.ToString(val.Value));
			}
			else return FRowColReportAction;
		}
		private static TRowColReportAction GetReportAction(string Param0)
		{
			if (String.Equals(Param0, ReportTag.StrShow, StringComparison.InvariantCultureIgnoreCase)) return TRowColReportAction.Show;
			else if (String.Equals(Param0, ReportTag.StrHide, StringComparison.InvariantCultureIgnoreCase)) return TRowColReportAction.Hide;
			else if (String.Equals(Param0, ReportTag.StrAutofit, StringComparison.InvariantCultureIgnoreCase)) return TRowColReportAction.Autofit;

			else return TRowColReportAction.Delete;
		}

		/// <summary>
		/// Starts from the literal limits, then overrides each bound whose ParamDyn slot is set. A
		/// null result resets that bound to 0, and a result that is neither a keyword nor a number
		/// raises an error.
		/// </summary>
		protected void MaxMinSize(int RowAbs, int ColAbs, int RowOfs, int ColOfs, out double minval, out double maxval)
		{
			minval = FMinSize;
			maxval = FMaxSize;

			for (int i = 0; i < 4; i += 2)
			{
				if (ParamDyn[i + 1] != null)
				{
					TValueAndXF val = new TValueAndXF();
					ParamDyn[i + 1].Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val);
					if (val.Value == null)
					{
						SetMaxMin(0, i, ref minval, ref maxval);
					}
					else
					{
                        double mh;
						TAutofitGrow grow;

						if (GetAutoFitGrow(val.Value.ToString().Trim(), out mh, out grow))
						{
							FlxMessages.ThrowException(FlxErr.ErrInvalidReportDynamicSizeParameter, val.Value, ReportTag.StrDontShrink, ReportTag.StrDontGrow);
						}
						GetAutofitGrowMaxMin(ref minval, ref maxval, i, mh, grow);
					}
				}
			}
		}

		/// <summary>
		/// DontShrink sets the minimum to Height and DontGrow sets the maximum to Height, which is
		/// 0 for keywords. Otherwise a non-zero Height goes to the minimum when mm is 0 or to the
		/// maximum when mm is 2, and zero leaves both bounds unchanged.
		/// </summary>
		private static void GetAutofitGrowMaxMin(ref double minval, ref double maxval, int mm, double Height, TAutofitGrow Grow)
		{
			switch (Grow)
			{
				case TAutofitGrow.Grow:
					minval = Height;
					return;

				case TAutofitGrow.Shrink:
					maxval = Height;
					return;
			}
			if (Height != 0) SetMaxMin(Height, mm, ref minval, ref maxval);
		}

		/// <summary>
		/// Only positions 0 and 2 are valid; any other position reports an internal error.
		/// </summary>
		private static void SetMaxMin(double height, int pos, ref double minval, ref double maxval)
		{
			switch (pos)
			{
				case 0: minval = height; return;
				case 2: maxval = height; return;
			}
			FlxMessages.ThrowException(FlxErr.ErrInternal);
		}


		protected double RowColSize(int RowAbs, int ColAbs, int RowOfs, int ColOfs)
		{
			// A dynamic size is evaluated per cell. A null result gives 0, a number parsed with
			// the invariant culture is returned, and any other text raises an error naming the
			// keywords.
			if (ParamDyn[0] != null)
			{
				TValueAndXF val = new TValueAndXF();
				ParamDyn[0].Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val);
				if (val.Value == null) return 0;
				double size;
				if (FlexCel.Core.PlatformSpecific.ConvertToNumber(val.Value.ToString(), CultureInfo.InvariantCulture, out size))
				{
					return size;
				}
				
				FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, val.Value.ToString(), ReportTag.StrShow, ReportTag.StrHide, ReportTag.StrAutofit);
			}
			return FRowColSize;
		}

		protected double Adjustment(int RowAbs, int ColAbs, int RowOfs, int ColOfs)
		{
			// A dynamic percentage is divided by 100 like a literal one, so 15 gives 0.15. A null
			// or blank result gives 0.
			if (ParamDyn[4] != null)
			{
				TValueAndXF val = new TValueAndXF();
				ParamDyn[4].Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val);
				if (val.Value == null) return 0;
				string param = val.Value.ToString().Trim();
				if (param != null && param.Length > 0)
				{
					double size;
					if (FlexCel.Core.PlatformSpecific.ConvertToNumber(param, CultureInfo.InvariantCulture, out size))
					{
						return size / 100;
					}

					FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, param);
				}
				else return 0;

			}
			return FAdjustment;
		}

		protected int AdjustmentFixed(int RowAbs, int ColAbs, int RowOfs, int ColOfs)
		{
			// Follows the same rules as Adjustment but without the division; the number is rounded
			// to an int by Convert.ToInt32.
			if (ParamDyn[5] != null)
			{
				TValueAndXF val = new TValueAndXF();
				ParamDyn[5].Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val);
				if (val.Value == null) return 0;
				string param = val.Value.ToString().Trim();
				if (param != null && param.Length > 0)
				{
					double size;
					if (FlexCel.Core.PlatformSpecific.ConvertToNumber(param, CultureInfo.InvariantCulture, out size))
					{
                        return Convert.ToInt32(size);
					}

					FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, param);
				}
				else return 0;

			}
			return FAdjustmentFixed;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
			// The base class is disposed first. The expressions in ParamDyn are released only when
			// disposing is true.
			if (disposing)
			{
				foreach (TOneCellValue c in ParamDyn)
				{
					if (c != null) c.Dispose();
				}
			}
		}
	}
}
