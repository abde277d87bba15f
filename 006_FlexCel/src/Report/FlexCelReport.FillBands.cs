/*
 * Writes report bands into the active worksheet. For each template row and column of a band it
 * evaluates the cell template, writes the value and format, and spreads dataset-wide values across
 * extra columns. It also applies row, column and accumulated range formats, then comments and
 * hyperlinks. Lower header/footer detail bands and waiting ranges are merged into one list sorted
 * by position and processed from last to first. Other helpers rewrite hyperlink tag syntax,
 * evaluate page headers and footers, and dispose data source lists and bands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.LiveTable;

#pragma warning disable 1591


namespace FlexCel.Report
{
	public partial class FlexCelReport: System.ComponentModel.Component, IDataTableFinder
	{
		#region Private Functions

		/// <summary>
		/// Runs two passes: the first turns StrOpenHLink2...StrCloseHLink pairs into
		/// StrOpen...StrClose, and the second turns StrOpenHLink...StrClose into
		/// StrOpen...StrClose. Null or empty input gives an empty string.
		/// </summary>
		private static string GetHLinkTag(string s)
		{
			if (string.IsNullOrEmpty(s)) return "";
			string s1 = GetHLinkTag(s, ReportTag.StrOpenHLink2, ReportTag.StrOpen, ReportTag.StrCloseHLink, ReportTag.StrClose);
			return GetHLinkTag(s1, ReportTag.StrOpenHLink, ReportTag.StrOpen, ReportTag.StrClose, ReportTag.StrClose);
		}

		/// <summary>
		/// InTag chooses whether DoChar looks for the old open tag or the old close tag. For
		/// example, with s = "xAyBz", old tags "A"/"B" and new tags "["/"]", the result is "x[y]z".
		/// An open tag with no close leaves the rest of the text copied unchanged.
		/// </summary>
		private static string GetHLinkTag(string s, string OldOpenTag, string NewOpenTag, string OldCloseTag, string NewCloseTag)
		{
			StringBuilder Res = new StringBuilder();
			bool InTag = false;
			for (int i = 0; i < s.Length;)
				if (InTag) DoChar(s, Res, ref InTag, ref i, OldCloseTag, NewCloseTag);
				else DoChar(s, Res, ref InTag, ref i, OldOpenTag, NewOpenTag);
			return Res.ToString();
		}

		/// <summary>
		/// A full match of OldTag at position i appends NewTag, skips the whole tag and flips
		/// InTag. Any mismatch, including a tag cut off by the end of s, copies one character and
		/// advances by one.
		/// </summary>
		private static void DoChar(string s, StringBuilder Res, ref bool InTag, ref int i, string OldTag, string NewTag)
		{
			bool NotTag = false;
			for (int j = 0; j < OldTag.Length; j++)
				if (i + j >= s.Length) {NotTag = true; break;}
				else if (s[i + j] != OldTag[j]) {NotTag = true; break;}
			if (NotTag)
			{
				Res.Append(s[i]);
				i++;
			}
			else
			{
				InTag = !InTag;
				Res.Append(NewTag);
				i += OldTag.Length;
			}
		}

		/// <summary>
		/// Each hyperlink template is cloned and its cell range shifted by the offsets. Its text,
		/// hint and text mark expressions are then evaluated. When EmptyTurnedOne is set, no link
		/// is added at all.
		/// </summary>
		private void ReplaceHyperLinks(TBand ParentBand, int RowOfs, int ColOfs, bool EmptyTurnedOne)
		{
			if (ParentBand.Hyperlinks == null) return;
			for (int i = 0; i < ParentBand.Hyperlinks.Count; i++)
			{
				TReportParsedHyperlink hl = ParentBand.Hyperlinks[i];
				THyperLink HLink = hl.CloneLink();
				TXlsCellRange cr = hl.GetRange(RowOfs, ColOfs);

				if (!EmptyTurnedOne)
				{
					ReplaceHLinkTextFromValue(RowOfs, ColOfs, HLink, hl.Text);
					ReplaceHLinkHintFromValue(RowOfs, ColOfs, HLink, hl.Hint);
					ReplaceHLinkTextMarkFromValue(RowOfs, ColOfs, HLink, hl.TextMark);

					if (!EmptyHLink(HLink))
						Workbook.AddHyperLink(cr, HLink);
				}
			}
		}

		/// <summary>
		/// A link is kept if it has both text and a non-empty URL, or if it has a text mark.
		/// </summary>
		private static bool EmptyHLink(THyperLink HLink)
		{
			if (!string.IsNullOrEmpty(HLink.Text) && !IsUrlEmpty(HLink.FullUrl)) return false;
			if (!string.IsNullOrEmpty(HLink.TextMark)) return false;
			return true;
		}
		private void ReplaceHLinkHint(TBand ParentBand, int RowOfs, int ColOfs, THyperLink HLink, string HHint, int Row, int Col)
		{
			// The parsed value is disposed by the using block once it has been written into the
			// link.
			using (TOneCellValue cm = ResolveString(HHint, "Hint", ParentBand, Row, Col))
				ReplaceHLinkHintFromValue(RowOfs, ColOfs, HLink, cm);
		}

		private static void ReplaceHLinkHintFromValue(int RowOfs, int ColOfs, THyperLink HLink, TOneCellValue cm)
		{
			TValueAndXF VXf = new TValueAndXF();
			// Only a single non-static token is evaluated. A null template or a plain static
			// string leaves the cloned hint as it was.
			if (cm != null && cm.Count == 1 && cm[0].ValueType > TCellValueType.StaticString)
			{
				cm.Evaluate("Hint", TSheetRange.Empty, RowOfs, ColOfs, VXf);
				HLink.Hint = Convert.ToString(VXf.Value, CultureInfo.CurrentCulture);
			}
		}

		private static void ReplaceHLinkTextMarkFromValue(int RowOfs, int ColOfs, THyperLink HLink, TOneCellValue cm)
		{
			TValueAndXF VXf = new TValueAndXF();
			// Follows the same rule as the hint: only a single non-static token replaces the
			// cloned text mark.
			if (cm != null && cm.Count == 1 && cm[0].ValueType > TCellValueType.StaticString)
			{
				cm.Evaluate("TextMark", TSheetRange.Empty, RowOfs, ColOfs, VXf);
				HLink.TextMark = Convert.ToString(VXf.Value, CultureInfo.CurrentCulture);
			}
		}

		private void ReplaceHLinkText(TBand ParentBand, int RowOfs, int ColOfs, THyperLink HLink, string HText, int Row, int Col)
		{
			using (TOneCellValue cm = ResolveString(HText, "Text", ParentBand, Row, Col))
				ReplaceHLinkTextFromValue(RowOfs, ColOfs, HLink, cm);
		}

		/// <summary>
		/// Returns the workbook format index for a date cell, choosing by which part of dt carries
		/// data. A zero time of day takes internal format 14, which is checked first, so midnight
		/// on DateTime.MinValue also lands here. A date part equal to DateTime.MinValue takes 21,
		/// and anything else takes 22.
		/// </summary>
		private int CalcDateFormat(DateTime dt, TFlxFormat XfDef)
		{
			XfDef.Format = TFormatRecordList.GetInternalFormat(14);
			if (dt.TimeOfDay == TimeSpan.Zero)
			{
				XfDef.Format = TFormatRecordList.GetInternalFormat(14);
				return Workbook.AddFormat(XfDef);
			}
			else if (dt.Date == DateTime.MinValue)
			{
				XfDef.Format = TFormatRecordList.GetInternalFormat(21);
				return Workbook.AddFormat(XfDef);
			}
			else
			{
				XfDef.Format = TFormatRecordList.GetInternalFormat(22);
				return Workbook.AddFormat(XfDef);
			}
		}

		private void DoErrorInFile(int r, int c, Exception ex)
		{
			// With IntErrorsInResultFile set, the message is written into the failing cell using
			// its visible format plus a solid yellow fill and red font. Otherwise a
			// FlexCelCoreException naming the cell is thrown, with the original exception as
			// inner, which stops the report.
			if (IntErrorsInResultFile)
			{
				TFlxFormat f = Workbook.GetCellVisibleFormatDef(r, c);
				f.FillPattern.Pattern = TFlxPatternStyle.Solid;
				f.FillPattern.FgColor = Colors.Yellow;
				f.Font.Color = Colors.Red;
				Workbook.SetCellValue(r, c, FlxMessages.GetString(FlxErr.ErrReportWrittingInWorksheet, ex.Message), Workbook.AddFormat(f));
			}
			else 
			{
				TCellAddress Cell = new TCellAddress(Workbook.SheetName, r, c, false, false);
				string s = FlxMessages.GetString(FlxErr.ErrWrittingCellValue, Cell.CellRef, ex.Message);
				throw new FlexCelCoreException(s, FlxErr.ErrWrittingCellValue, ex);
			}
		}

		private void FillOneBandData(TBand Band, int RowOfs0, int ColOfs0,
			TWaitingRangeList WaitingRanges, ref TCopiedImageData CopiedImageData, TReportSheetState SheetState, bool EmptyTurnedOne)
		{

			// A band without rows produces nothing, not even its autoshapes or hyperlinks.
			if (Band.Rows == null) return;
			int MiddleRows = Band.Rows.Length;

			TValueAndXF VXf;
			TFormatRangeList FormatRangeList;
			TFormatRangeList FormatCellList;
			// Both format lists collect format ranges during evaluation. They are applied after
			// the cells are written.
			CreateValueAndXF(WaitingRanges, SheetState, out VXf, out FormatRangeList, out FormatCellList);


			ReplaceAutoShapes(Band, RowOfs0, ColOfs0, ref CopiedImageData, EmptyTurnedOne);

			int FromMiddleRow = 0;
			int ToMiddleRow = MiddleRows;

			// Under a cross-ref parent, only a slice of template rows is written. The first loop
			// climbs the master chain while masters sit on their first record; the second climbs
			// while they sit on their last. For example, with Band.Top 5, 4 rows, b.Top 6 and lb
			// bottom 7, rows 1 and 2 are written.
			if (Band.ParentIsCrossRef)
			{
				TBand b = Band.MasterBand;
				while (!b.FirstInInclude && (b.DataSource == null || b.DataSource.Position == 0) && b.MasterBand != null) b = b.MasterBand;

				TBand lb = Band.MasterBand;
				while (!lb.FirstInInclude && (lb.DataSource == null || lb.DataSource.Position == lb.DataSource.RecordCount - 1) && lb.MasterBand != null) lb = lb.MasterBand;

				FromMiddleRow = Math.Min(b.Top - Band.Top, MiddleRows);
				if (FromMiddleRow < 0) FromMiddleRow = 0;
				ToMiddleRow = lb.CellRange.Bottom - Band.CellRange.Top + 1;
				if (ToMiddleRow > MiddleRows) ToMiddleRow = MiddleRows;
			}

			// This value is the base column offset: ColOfs0 plus the cross-ref X offset at the
			// band's left edge. Later cells, formats and hyperlinks all use it.
			int RowOfs = ColOfs0 + Band.CalcCrossRefXOffset(Band.Left);

			for (int r = FromMiddleRow; r < ToMiddleRow; r++)
			{
				int ColCount = Band.Rows[r].ColCount;
				bool NewRow = false;

				VXf.Clear();
				VXf.DebugStack = null;

				TConfigFormat xfRow = null;

				int XREFRowOffs = GetXREFRowOffs(Band, RowOfs0, r);
				// GetXREFRowOffs returns int.MinValue as a sentinel, meaning this template row
				// produces no output row.
				if (XREFRowOffs == int.MinValue) continue; //no rows to be created.

				for (int c = 0; c < ColCount; c++)
				{
					VXf.Clear();
					if (IntDebugExpressions) VXf.DebugStack = new TDebugStack();

					TOneCellValue Cell = Band.Rows[r].Cols[c];

					int ColOfs = GetXREFColOffs(Band, RowOfs, Cell.Col);

					try
					{
						// With EmptyTurnedOne set, nothing is evaluated. The cell gets a null
						// value and the format chosen by ClearVXF. Evaluate takes zero-based
						// coordinates, hence the -1 on row and column.
						if (EmptyTurnedOne)
						{
							ClearVXF(Band, VXf, Cell.XF, Band.CellRange.Top + r + XREFRowOffs, Cell.Col + ColOfs);
						}
						else
							Cell.Evaluate(Band.CellRange.Top + r - 1, Cell.Col - 1, XREFRowOffs, ColOfs, VXf);


						// A percentage below 1 requests automatic page breaks. It is stored on the
						// sheet state, so the last such cell wins.
						if (VXf.AutoPageBreaksPercent < 1f)
						{
							SheetState.AutoPageBreaksPercent = VXf.AutoPageBreaksPercent;
							SheetState.AutoPageBreaksPageScale = VXf.AutoPageBreaksPageScale;

						}

						FormatCellList.SetCurrentCell(Band.CellRange.Top + r, Cell.Col);
						SetCellValueWithDebug(Band, XREFRowOffs, ColOfs, VXf, r, Cell);


					}
					catch (Exception ex)
					{
						DoErrorInFile(Band.CellRange.Top + r + XREFRowOffs, Cell.Col + ColOfs, ex);
					}

					// The last non-null row format seen in this row is kept and applied after the
					// column loop. Column formats apply at once: a whole XF when ApplyFmt is null,
					// otherwise only the parts that ApplyFmt selects.
					if (VXf.XFRow != null) xfRow = VXf.XFRow;
					if (VXf.XFCol != null)
					{
						int colIndex = Cell.Col + ColOfs;
						if (VXf.XFCol.ApplyFmt == null)
						{
							if (VXf.XFCol.HasValue()) Workbook.SetColFormat(colIndex, VXf.XFCol.CalcXF(Workbook));
						} else
						{
							if (VXf.XFCol.HasValue()) Workbook.SetColFormat(colIndex, VXf.XFCol.CalcFmt(Workbook), VXf.XFCol.ApplyFmt, false);
						}

					}

					// A value spanning a whole dataset is evaluated once per column with
					// FullDataSetColumnIndex c2 and written at Col + c2. DateTime results get a
					// date format from CalcDateFormat. For example, ColCount2 = 3 at column 2
					// fills columns 2, 3 and 4. The rest of the template row is then skipped.
					if (VXf.FullDataSetColumnCount > 1 && !EmptyTurnedOne)
					{
						int ColCount2 = VXf.FullDataSetColumnCount;

						TValueAndXF VXf2;
						CreateValueAndXF(WaitingRanges, SheetState, out VXf2);
						VXf2.FormatCellList = FormatCellList;
						VXf2.FormatRangeList = FormatRangeList;


						for (int c2 = 0; c2 < ColCount2; c2++)
						{
							try
							{
								VXf2.Clear();
								if (IntDebugExpressions) VXf2.DebugStack = new TDebugStack();
								VXf2.FullDataSetColumnIndex = c2;
								Cell.Evaluate(Band.CellRange.Top + r - 1, Cell.Col - 1 + c2, XREFRowOffs, ColOfs, VXf2);


								FormatCellList.SetCurrentCell(Band.CellRange.Top + r, Cell.Col + c2);

								var o = VXf2.Value;
								if (o is DateTime)
								{
									TFlxFormat f = Workbook.GetFormat(VXf2.XF);
									VXf2.XF = CalcDateFormat(Convert.ToDateTime(o, CultureInfo.CurrentCulture), f);
								}

								SetCellValueWithDebug(Band, XREFRowOffs, ColOfs + c2, VXf2, r, Cell);
							}
							catch (Exception ex)
							{
								DoErrorInFile(Band.CellRange.Top + r + XREFRowOffs, Cell.Col + ColOfs + c2, ex);
							}

						}

						// Applies the formats gathered so far, using this row's vertical offset
						// and the cell's column offset.
						ApplyFormats(XREFRowOffs, ColOfs, FormatRangeList, FormatCellList);


						TXlsCellRange af = Workbook.GetAutoFilterRange();

						// When the autofilter header sits on this row and covers the template
						// column, it is widened to the generated columns. For example, a filter on
						// columns 2..2 with Cell.Col 2 and ColCount2 3 becomes 2..4.
						if (af != null && ColCount2 > 1 && af.Top == Band.CellRange.Top + r && af.Left <= Cell.Col
							&& af.Right >= Cell.Col)
						{
							Workbook.SetAutoFilter(af.Top, Math.Min(af.Left, Cell.Col), Math.Max(af.Right, Cell.Col + ColCount2 - 1));
						}

						NewRow = true;

					}

					if (NewRow) break;
				}

				if (xfRow != null)
				{
					int rowIndex = Band.CellRange.Top + r + XREFRowOffs;
					if (xfRow.ApplyFmt == null)
					{
						if (xfRow.HasValue()) Workbook.SetRowFormat(rowIndex, xfRow.CalcXF(Workbook));
					}
					else
					{
						if (xfRow.HasValue()) Workbook.SetRowFormat(rowIndex, xfRow.CalcFmt(Workbook), xfRow.ApplyFmt, false);
					}
				}


				// Comments are written only for a single formula. A rich string result keeps its
				// formatting; anything else becomes plain text. With EmptyTurnedOne the value is
				// null, so the text is empty.
				for (int c = 1; c <= Band.Rows[r].Comments.Length; c++)
				{
					TValueAndXF VXfComment = new TValueAndXF();
					TOneCellValue comment = Band.Rows[r].Comments[c - 1];
					if (comment == null || comment.Count != 1 || comment[0].ValueType != TCellValueType.Formula) continue; // comments can only be a single formula.

					int ColOfs = GetXREFColOffs(Band, RowOfs, comment.Col);

					if (EmptyTurnedOne)
					{
						ClearVXF(Band, VXfComment, 0, 0, 0);
					}
					else
						comment.Evaluate(0, 0, XREFRowOffs, ColOfs, VXfComment);

					TRichString RString = VXfComment.Value as TRichString;
					if (RString != null)
						Workbook.SetComment(Band.CellRange.Top + r + XREFRowOffs, comment.Col + ColOfs, RString);
					else Workbook.SetComment(Band.CellRange.Top + r + XREFRowOffs, comment.Col + ColOfs, Convert.ToString(VXfComment.Value, CultureInfo.CurrentCulture));
				}
			}
			// After all rows, the collected formats and the hyperlinks are applied using the
			// band's row offset and the base column offset from above.
			ApplyFormats(RowOfs0, RowOfs, FormatRangeList, FormatCellList);
			ReplaceHyperLinks(Band, RowOfs0, RowOfs, EmptyTurnedOne);

		}

		/// <summary>
		/// KeepAll keeps the template cell's XF. Otherwise the first defined (non-negative) format
		/// wins: row format, then column format, then the workbook default. Callers passing 0 for
		/// row and column, as comments do, fall straight to the default.
		/// </summary>
		private void ClearVXF(TBand Band, TValueAndXF VXf, int CellXF, int Row, int Col)
		{
			VXf.Value = null;
			if (GetDeleteEmptyBands(Band) == TDeleteEmptyBands.KeepAll) VXf.XF = CellXF;
			else
			{
				if (Row > 0)
				{
					int rXf = Workbook.GetRowFormat(Row);
					if (rXf >= 0)
					{
						VXf.XF = rXf;
						return;
					}
				}
				if (Col > 0)
				{
					int cXf = Workbook.GetColFormat(Col);
					if (cXf >= 0)
					{
						VXf.XF = cXf;
						return;
					}
				}
				VXf.XF = Workbook.DefaultFormatId;
			}
		}

		private TDeleteEmptyBands GetDeleteEmptyBands(TBand Band)
		{
			// Sheet and workbook-variable bands, and a null band, use DeleteEmptyBandsFixed
			// instead of the configurable DeleteEmptyBands setting.
			if (Band == null || Band.BandType == TBandType.Sheet || Band.BandType == TBandType.WorkbookVars) return DeleteEmptyBandsFixed;
			return DeleteEmptyBands;
		}

		private static int GetXREFColOffs(TBand Band, int ColOfs1, int Col)
		{
			int ColOfs = ColOfs1;
			// Only bands with cross-ref children add an extra per-column shift.
			if (Band.ChildrenCrossRef != null)
			{
				ColOfs += Band.ChildrenCrossRef.CalcChildrenCrossRefXOffset(Col);
			}

			return ColOfs;
		}

		private void SetCellValueWithDebug(TBand Band, int RowOfs, int ColOfs, TValueAndXF VXf, int r, TOneCellValue Cell)
		{
			// In debug mode, the evaluation stack is written as rich text in place of the computed
			// value, with the same XF.
			if (IntDebugExpressions) Workbook.SetCellValue(Band.CellRange.Top + r + RowOfs, Cell.Col + ColOfs, VXf.DebugStack.ToRichString(Workbook, VXf.XF), VXf.XF);
			else
				SetCellValue(Band.CellRange.Top + r + RowOfs, Cell.Col + ColOfs, VXf.Value, VXf.XF, VXf.IsFormula, VXf.IncludeHtml);
		}

		private void CreateValueAndXF(TWaitingRangeList WaitingRanges, TReportSheetState SheetState, out TValueAndXF VXf, out TFormatRangeList FormatRangeList, out TFormatRangeList FormatCellList)
		{
			FormatRangeList = new TFormatRangeList();
			FormatCellList = new TFormatRangeList();
			CreateValueAndXF(WaitingRanges, SheetState, out VXf);
			VXf.FormatRangeList = FormatRangeList;
			VXf.FormatCellList = FormatCellList;
		}

		/// <summary>
		/// Each new value holder shares the waiting ranges, workbook and autofit info of the sheet
		/// being filled.
		/// </summary>
		private void CreateValueAndXF(TWaitingRangeList WaitingRanges, TReportSheetState SheetState, out TValueAndXF VXf)
		{
			VXf = new TValueAndXF();
			VXf.WaitingRanges = WaitingRanges;
			VXf.Workbook = Workbook;
			VXf.AutofitInfo = SheetState.AutofitInfo;
		}

		private void ApplyFormats(int RowOfs, int ColOfs, TFormatRangeList FormatRangeList, TFormatRangeList FormatCellList)
		{
			// Range formats are applied before single-cell formats, so where they overlap the cell
			// formats are applied last.
			foreach (TFormatRange fr in FormatRangeList)
			{
				fr.ApplyFormat(Workbook, RowOfs, ColOfs);
			}


			foreach (TFormatRange fr in FormatCellList)
			{
				fr.ApplyFormat(Workbook, RowOfs, ColOfs);
			}
		}


		internal static bool IsRowRange(TBandType BandType)
		{
			return BandType == TBandType.LeftRange || BandType == TBandType.RightRange || BandType == TBandType.HeaderRow;
		}

		internal static bool IsColRange(TBandType BandType)
		{
			return BandType == TBandType.TopRange || BandType == TBandType.BottomRange || BandType == TBandType.FooterCol;
		}

		/// <summary>
		/// A band spans the cross-ref area when its parent is cross-ref or when it has more records
		/// than the cross-ref count.
		/// </summary>
		private static bool MiddleRecordCrossRef(TBand band)
		{
			if (band.ParentIsCrossRef) return true;
			return band.RecordCount > band.CrossRefCount;
		}

		internal static bool IsRowRangeCRef(TBand band)
		{
			if (IsRowRange(band.BandType)) return true;
			return MiddleRecordCrossRef(band);
		}

		internal static bool IsColRangeCRef(TBand band)
		{
			if (IsColRange(band.BandType)) return true;
			return MiddleRecordCrossRef(band);
		}

		/// <summary>
		/// Only lower header/footer detail bands and all waiting ranges are added here. They are
		/// then sorted with TBandList.RowColComparerMethod.
		/// </summary>
		internal static void FillAllBandList(List<ITopLeft> AllRanges, TBandList DetailBands, TWaitingRangeList WaitingRanges)
		{
			for (int i = DetailBands.Count - 1; i >= 0; i--)
				if (DetailBands[i].BandType == TBandType.LowerHeaderFooter)//if it is a lower header/footer, add it.
					AllRanges.Add(DetailBands[i]);

			for (int i = WaitingRanges.Count - 1; i >= 0; i--)
			{
				AllRanges.Add(WaitingRanges[i]);
			}

			AllRanges.Sort(TBandList.RowColComparerMethod);
		}

		private void DoRanges(List<ITopLeft> AllRanges, int RowOfs, int ColOfs, TBand MainBand, TReportSheetState SheetState)
		{
			for (int i = AllRanges.Count - 1; i >= 0; i--)
			{
				if (AllRanges[i] is TBand band)
				{
					FillBand(band, RowOfs, ColOfs, SheetState);
				}
				else if (AllRanges[i] is TWaitingRange rng)
				{
					// The coordinates carry the offsets and the rows and columns added so far.
					// Those counts are the main band's own expansion plus the largest child
					// expansion at its shifted right column or bottom row, followed by its shifted
					// bottom and right edges.
					TWaitingCoords wc = new TWaitingCoords(RowOfs, ColOfs, MainBand.TmpExpandedRows + MainBand.ChildTmpExpandedRows.Max(MainBand.CellRange.Right + ColOfs),
						MainBand.TmpExpandedCols + MainBand.ChildTmpExpandedCols.Max(MainBand.CellRange.Bottom + RowOfs),
						MainBand.CellRange.Bottom + RowOfs, MainBand.CellRange.Right + ColOfs);
					rng.Execute(Workbook, wc, MainBand);
				}
			}
		}

		internal void FillBandDetails(TBand MainBand, int RowOfs, int ColOfs, TWaitingRangeList WaitingRanges, TReportSheetState SheetState)
		{
			TBandList ranges = MainBand.DetailBands;
			// The list capacity is the sum of both counts, an upper bound since only some detail
			// bands are added.
			List<ITopLeft> AllRanges = new List<ITopLeft>(ranges.Count+WaitingRanges.Count);
			FillAllBandList(AllRanges, ranges, WaitingRanges);

			DoRanges(AllRanges, RowOfs, ColOfs, MainBand, SheetState);
		}

		private string ReplaceOneHeaderOrFooter(string s, TBand SheetBand)
		{
			using (TOneCellValue cm = ResolveStringNoCell(s, "HeaderFooter", SheetBand))
			{
				// Only a single non-static token is evaluated, with no cell context. Otherwise the
				// original header or footer text is returned unchanged.
				if (cm != null && cm.Count == 1 && cm[0].ValueType > TCellValueType.StaticString)
				{
					TValueAndXF VXf = new TValueAndXF();
					cm.Evaluate("HeaderFooter", TSheetRange.Empty, 0, 0, VXf);

					return Convert.ToString(VXf.Value, CultureInfo.CurrentCulture);
				}
			}

			return s;
		}

		private void ReplaceHeadersAndFooters(TBand SheetBand)
		{
			// All six header and footer strings are processed, then written back to the workbook
			// in one call.
			THeaderAndFooter p = Workbook.GetPageHeaderAndFooter();
			p.DefaultHeader = ReplaceOneHeaderOrFooter(p.DefaultHeader, SheetBand);
			p.DefaultFooter = ReplaceOneHeaderOrFooter(p.DefaultFooter, SheetBand);
			p.EvenHeader = ReplaceOneHeaderOrFooter(p.EvenHeader, SheetBand);
			p.EvenFooter = ReplaceOneHeaderOrFooter(p.EvenFooter, SheetBand);
			p.FirstHeader = ReplaceOneHeaderOrFooter(p.FirstHeader, SheetBand);
			p.FirstFooter = ReplaceOneHeaderOrFooter(p.FirstFooter, SheetBand);
			Workbook.SetPageHeaderAndFooter(p);
		}

		#endregion

		#region internal


		internal void Unload()
		{
			// Releases only the configuration data sources; DataSourceList stays in place.
			if (ConfigDataSourceList != null)
			{
				ConfigDataSourceList.Dispose();
				ConfigDataSourceList = null;
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Both data source lists are disposed only when disposing is true. The finally block
			// runs base.Dispose even if one of those calls throws.
			try
			{
				if (disposing)
				{

					if (DataSourceList != null)
					{
						DataSourceList.Dispose();
						DataSourceList = null;
					}

					if (ConfigDataSourceList != null)
					{
						ConfigDataSourceList.Dispose();
						ConfigDataSourceList = null;
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private void DestroyBandManager()
		{
			// Every band is disposed before the manager reference is cleared. A null manager is
			// simply left null.
			if (BandManager != null)
			{
				foreach (TBand b in BandManager)
				{
					b.DisposeMe();
				}
			}
			BandManager = null;
		}
	}

	}
	#pragma warning restore 1591
