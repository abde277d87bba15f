using System;
using System.Collections.Generic;
#if (MONOTOUCH)
using System.Windows.Controls;
using System.Windows;
#else
using System.Drawing.Design;
using System.Windows.Forms;
#endif
using FlexCel.Axis;
using System.Diagnostics.CodeAnalysis;
using FlexCel.Core;
using System.Linq;

namespace FlexCel.Report
{
	partial class FlexCelReport
	{
		private void ReadTemplate(ref TBand MainBand, bool IsFromInclude, List<TKeepTogether> KeepRows, List<TKeepTogether> KeepCols)
		{
            FProgress.SetPhase(FlexCelReportProgressPhase.FindingBands);

			FindBands(MainBand, KeepRows, KeepCols);
			ReadTemplateValues(ref MainBand, IsFromInclude, KeepRows, KeepCols);
			ReadBandImages(MainBand);
		}
		private void ReadTemplateValues(ref TBand MainBand, bool IsFromInclude, List<TKeepTogether> KeepRows, List<TKeepTogether> KeepCols)
		{
			bool NeedsPreprocess = false;
			TWaitingRangeList WaitingRanges = new TWaitingRangeList();
			ReadBandValues(MainBand, true, ref NeedsPreprocess, WaitingRanges);

			if (NeedsPreprocess)
			{
				Preprocess(MainBand, WaitingRanges);
				TBand MasterBand = MainBand.MasterBand;
				string MainName = MainBand.Name;
				TXlsCellRange CellRange = null;
				if (IsFromInclude) //from include        
				{
					CellRange = Workbook.GetNamedRange(MainName, -1);
					if (CellRange == null)
						FlxMessages.ThrowException(FlxErr.ErrReportRangeNotFound, MainName);
				}

				MainBand.TryFree(this.BandManager);
				MainBand = NewMainBand(CellRange, MasterBand, MainName); 
				FindBands(MainBand, KeepRows, KeepCols);
				NeedsPreprocess = false;
				ReadBandValues(MainBand, true, ref NeedsPreprocess, null);
				if (NeedsPreprocess)
				{
					FlxMessages.ThrowException(FlxErr.PreprocessNeeded);
				}
				MainBand.Preprocessed = true;
			}
		}
		
		
		private void Preprocess(TBand MainBand, TWaitingRangeList WaitingRanges)
		{
			WaitingRanges.Sort(); 
			MainBand.ChildTmpExpandedRows = new TAddedRowColList(MainBand.CellRange.Left);
			MainBand.ChildTmpExpandedCols = new TAddedRowColList(MainBand.CellRange.Top);
			for (int i = WaitingRanges.Count - 1; i >= 0; i--)
			{
				TWaitingCoords WaitingCoords = new TWaitingCoords(
					0,
					0,
					MainBand.TmpExpandedRows + MainBand.ChildTmpExpandedRows.Max(MainBand.CellRange.Right),
					MainBand.TmpExpandedCols + MainBand.ChildTmpExpandedCols.Max(MainBand.CellRange.Bottom), 
					MainBand.CellRange.Bottom,MainBand.CellRange.Right); 
				TWaitingRange WaitingRange = WaitingRanges[i];

				if (WaitingRange != null) WaitingRange.Execute(Workbook, WaitingCoords, MainBand);
			}
			MainBand.ChildTmpExpandedRows = null;
			MainBand.ChildTmpExpandedCols = null;

		}
		/// <summary>
		/// Something like DetailRange. Warning, validate syntax before calling this function.
		/// </summary>
		private static bool IsDBName(String Name, ref String BandName, ref TBandType BandType, out int FixedRange, out bool DeleteLastRow, out bool IsFullRange)
		{
			FixedRange = 0;
			IsFullRange = false;

			if (Name.IndexOf(ReportTag.StrEndBand, StringComparison.OrdinalIgnoreCase) >= 0) Name = Name.Remove(0, Name.IndexOf(ReportTag.StrEndBand, StringComparison.OrdinalIgnoreCase));
			
			if (IsTag(Name, ReportTag.ColFull1, ReportTag.ColFull2, ref BandName, out DeleteLastRow, out FixedRange))
			{
				if (FixedRange < 0) BandType = TBandType.FixedColFull; else BandType = TBandType.ColFull;
				IsFullRange = true;
				return true;
			}
			if (IsTag(Name, ReportTag.RowFull1, ReportTag.RowFull2, ref BandName, out DeleteLastRow, out FixedRange))
			{
				if (FixedRange < 0) BandType = TBandType.FixedRowFull; else BandType = TBandType.RowFull;
				IsFullRange = true;
				return true;
			}
			if (IsTag(Name, ReportTag.ColRange1, ReportTag.ColRange2, ref BandName, out DeleteLastRow, out FixedRange))
			{
				if (FixedRange < 0) BandType = TBandType.FixedColRange; else BandType = TBandType.ColRange;
				return true;
			}
			if (IsTag(Name, ReportTag.RowRange1, ReportTag.RowRange2, ref BandName, out DeleteLastRow, out FixedRange))
			{
				if (FixedRange < 0) BandType = TBandType.FixedRowRange; else BandType = TBandType.RowRange;
				return true;
			}
			DeleteLastRow = false;
			return false;
		}

		private static bool IsKeepTogetherName(string Name, string Tag, out int Level)
		{
			Level = 0;
			if (Name.IndexOf(ReportTag.StrEndBand, StringComparison.OrdinalIgnoreCase) >= 0) Name = Name.Remove(0, Name.IndexOf('>'));
			if (Name.StartsWith(Tag, StringComparison.OrdinalIgnoreCase) == false) return false;

			int StartLevel = Tag.Length;
			int EndLevel = Name.IndexOf(ReportTag.StrEndKeepTogether, StartLevel, StringComparison.OrdinalIgnoreCase);
			if (EndLevel <= StartLevel) return false;
			string slevel = Name.Substring(StartLevel, EndLevel - StartLevel);
			if (slevel.Length < 1 || slevel.Length > 4) return false;

			foreach(var c in slevel)
			{
				if (Char.IsDigit(c) == false) return false;
				Level = Level * 10 + (c - '0');
			}
			return true;
		}


		private bool AddBand(TBand ParentBand, List<TKeepTogether> KeepRows, List<TKeepTogether> KeepCols, TXlsCellRange n, string nName, int nSheetIndex, bool IsFromTable, out string BandName)
		{
			BandName = String.Empty;
			bool IsFullRange = false;
			TBandType BandType = TBandType.Default;
			if (nSheetIndex > 0 && nSheetIndex != Workbook.ActiveSheet) return true;
			int FixedRange;
			bool DeleteLastRow;
			
			if (IsDBName(nName, ref BandName, ref BandType, out FixedRange, out DeleteLastRow, out IsFullRange))
			{
				TBand DynBand = new TBand(this.BandManager, null, ParentBand, n, nName, BandType, DeleteLastRow || IsFromTable, BandName, IsFullRange);
				DynBand.FixedOfs = FixedRange < 0 ? 0 : FixedRange;
				ParentBand.DetailBands.Add(DynBand);
			}
			else
			{
				if (IsFromTable) return true;
				int MinLevel;
				if (IsKeepTogetherName(nName, ReportTag.KeepRowsTogether, out MinLevel))
				{
					KeepRows.Add(new TKeepTogether(n.Top, n.Bottom, MinLevel));
				}
				else if (IsKeepTogetherName(nName, ReportTag.KeepColsTogether, out MinLevel))
				{
					KeepCols.Add(new TKeepTogether(n.Left, n.Right, MinLevel));
				}
			}
			return true;
		}

		private static bool IsCrossRef(TBand currentBand, TBand biggerBand)
		{
			return IsHorizCrossRef(biggerBand, currentBand) || IsHorizCrossRef(currentBand, biggerBand);
		}

		private static bool IsHorizCrossRef(TBand bh, TBand bv)
		{
			if (IsRowRange(bh.BandType)) return false;
			if (IsColRange(bv.BandType)) return false;
			if (bh.Left > bv.Left) return false;
			if (bh.Right < bv.Right) return false;
			if (bv.Top > bh.Top) return false;
			if (bv.Bottom < bh.Bottom) return false;
			return true;
		}

		private static string Expand(TBand CurrentBand, TBand BiggerBand)
		{
			if (IsColRange(CurrentBand.BandType))
			{
				if (CurrentBand.OriginalCellRange.Bottom < FlxConsts.Max_Rows + 1)
				return CurrentBand.Name + "<#Expand " + new TCellAddress(CurrentBand.OriginalCellRange.Top, CurrentBand.OriginalCellRange.Left, true, true).CellRef + " - " + new TCellAddress(CurrentBand.OriginalCellRange.Bottom + 1, CurrentBand.OriginalCellRange.Right, true, true).CellRef;
				return BiggerBand.Name + "<#Expand " + new TCellAddress(CurrentBand.OriginalCellRange.Top, CurrentBand.OriginalCellRange.Left, true, true).CellRef + " - " + new TCellAddress(CurrentBand.OriginalCellRange.Bottom - 1, CurrentBand.OriginalCellRange.Right, true, true).CellRef;
			}
			if (CurrentBand.OriginalCellRange.Right < FlxConsts.Max_Columns + 1)
				return CurrentBand.Name + "<#Expand " + new TCellAddress(CurrentBand.OriginalCellRange.Top, CurrentBand.OriginalCellRange.Left, true, true).CellRef + " - " + new TCellAddress(CurrentBand.OriginalCellRange.Bottom, CurrentBand.OriginalCellRange.Right + 1, true, true).CellRef;
			return BiggerBand.Name + "<#Expand " + new TCellAddress(CurrentBand.OriginalCellRange.Top, CurrentBand.OriginalCellRange.Left, true, true).CellRef + " - " + new TCellAddress(CurrentBand.OriginalCellRange.Bottom, CurrentBand.OriginalCellRange.Right - 1, true, true).CellRef;
		}

		private static void AddInsideBand(TBand ParentBand, int i, TBand CurrentBand, out int k, TBand BiggerBand)
		{
			CurrentBand.MasterBand = BiggerBand;
			CurrentBand.SearchBand = CurrentBand.MasterBand;
			BiggerBand.DetailBands.Add(CurrentBand);
			ParentBand.DetailBands.Delete(i);
			k = -1;
		}

		private TDataSourceInfo AddChildDataSource(TBand Band)
		{
			if (Band.MasterBand != null)
			{
				VirtualDataTable vt = TDataSourceInfo.FindLinkedTable(Band.MasterBand, Band.DataSourceName, null);
				if (vt != null)
				{
					ConfigDataSourceList.Add(vt.TableName, new TDataSourceInfo(vt.TableName, vt, "", "", "", SynchOnLocate: false, false, this));
				}
			}
			return FindDataSource(Band.DataSourceName, DontThrowException: true, Band.Name); 
		}

		internal TBand GetBand(TBand aCurrentBand, string DataSetName, string aTagText)
		{
			TDataSourceInfo dsInfo = this.TryGetDataTable(DataSetName);

			if (dsInfo == null)
			{
				VirtualDataTable linkedTable = TDataSourceInfo.FindLinkedTable(aCurrentBand, DataSetName, null);

				if (linkedTable == null)
					FlxMessages.ThrowException(FlxErr.ErrReportDataSetNotFound, DataSetName, aTagText);

				dsInfo = new TDataSourceInfo(DataSetName, linkedTable, null, null, null, false, false, this);
				ConfigDataSourceList.Add(DataSetName, dsInfo);
			}

			TBand NewBd = new TBand(this.BandManager, dsInfo.CreateDataSource(aCurrentBand, this.ExtraRelations, this.StaticRelations), aCurrentBand, new TXlsCellRange(0, 0, 0, 0), DataSetName, TBandType.Default, true, DataSetName, false);
			if (aCurrentBand != null)
			{
				aCurrentBand.DetailBands.Add(NewBd);
			}
			return NewBd;
		}
		
		#region FindBands
        
		/// <param name="NeedsPreprocess">If there is at least one range that needs to change</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal void ReadBandValues(TBand ParentBand, bool IsMain, ref bool NeedsPreprocess, TWaitingRangeList WaitingRanges)
		{
			if (ParentBand.BandType == TBandType.Default)
			{
				ParentBand.Rows = ArrayHelper.Empty<TOneRowValue>();
			}
			else
			{
				int Count = ParentBand.DetailBands.Count;
				for (int i = 0; i < Count; i++)
				{
					ReadBandValues(ParentBand.DetailBands[i], false, ref NeedsPreprocess, WaitingRanges);
				}
				TReportSheetState SheetState = new TReportSheetState();
				int rowCount = ParentBand.CellRange.RowCount;
				if (rowCount < 0 || ParentBand.CellRange.ColCount < 0)
				{
						FlxMessages.ThrowException(FlxErr.ErrTemplateRangeNotFound, ParentBand.Name);
				}
				rowCount = Math.Min(rowCount, Workbook.RowCount);
				ParentBand.Rows = new TOneRowValue[rowCount];
				
				for (int i = 0; i < rowCount; i++)
				{
					int rowIndex = ParentBand.CellRange.Top + i;
					int cnt = Workbook.ColCountInRow(rowIndex);
					ParentBand.Rows[i] = new TOneRowValue();
					TOneRowValue row = ParentBand.Rows[i];
					row.Cols = new TOneCellValue[cnt];
					
					int Offs = 0; //Accumulated count change when replacing by <DBString>
					for (int j = 1; j <= cnt; j++)
					{
						int colIndex = Workbook.ColFromIndex(rowIndex, j - Offs);
						if (colIndex < ParentBand.Left) continue; //Can contain cells on the left of the band.
						if (colIndex > ParentBand.CellRange.Right) break;

						if (IsInRange(ParentBand.DetailBands, rowIndex, colIndex)) continue; //is inside a Detail range.

						int XF = 0;
						try
						{
							object CellValue = Workbook.GetCellValueIndexed(rowIndex, j - Offs, ref XF);
							TOneCellValue CurrVal = ResolveString(CellValue, XF, ParentBand, rowIndex, colIndex);
					
							if (CurrVal.IsPreprocess)
							{
								NeedsPreprocess = true;
								TValueAndXF ValueAndXF;
								TFormatRangeList columnIndexSetter, checkRange;
								CreateValueAndXF(WaitingRanges, SheetState, out ValueAndXF, out columnIndexSetter, out checkRange);

								CurrVal.Evaluate(rowIndex - 1, colIndex - 1, 1, 1, ValueAndXF);
								Workbook.SetCellValue(rowIndex, colIndex, ValueAndXF.Value);
								Offs = cnt - Workbook.ColCountInRow(rowIndex); 
								ApplyFormats(0, 0, columnIndexSetter, checkRange);

								CurrVal.Dispose();
							}
							else
							{
								if (NeedsPreprocess || CurrVal.Count != 1 || CurrVal[0].ValueType != TSectionValueType.Const || ((TSectionConst)CurrVal[0]).Value is TFormula == false)
								{
									CurrVal.Col = colIndex;
									row.Cols[row.ColCount] = CurrVal;
									++row.ColCount;
								}
								else
								{
									CurrVal.Dispose();
								}
							}
						}
						catch(Exception ex)
						{
							DoErrorInFile(rowIndex, colIndex, ex);
						}
					}
					if (!NeedsPreprocess) //read comments
					{
						row.Comments = new TOneCellValue[Workbook.CommentCountRow(rowIndex)];
						for (int k = 1; k <= row.Comments.Length; ++k)
						{
							int cmt = Workbook.GetCommentRowCol(rowIndex, k);
							if (cmt < ParentBand.Left || cmt > ParentBand.CellRange.Right) continue;
							if (IsInRange(ParentBand.DetailBands, rowIndex, cmt)) continue; //is inside a Detail range

							TOneCellValue toCmt = ResolveString(Workbook.GetCommentRow(rowIndex, k), 0, ParentBand, rowIndex, cmt);
							
							toCmt.Col = cmt;
							row.Comments[k - 1] = toCmt;
						}
					}
				}
				if (!NeedsPreprocess) ReadHyperlinks(ParentBand);
			}
		}

		#endregion
		#region ReadBandImages
		internal void ReadBandImages(TBand ParentBand)
		{
            ParentBand.SetAllHasObjects(true);
			
			if (ParentBand.BandType == TBandType.Default)
			{
				ParentBand.SetAllHasObjects(false);
			}

			int count = Workbook.ObjectCount;
			for (int j = 1; j <= count; j++)
			{
				TShapeProperties shProp = Workbook.GetObjectProperties(j, true);
				FindBandImage(ParentBand, j, shProp);
			}
        }

		private static int GetImageRow1(TShapeProperties ShProp)
		{
			if (ShProp.Anchor != null) return ShProp.Anchor.Row1;
			if (ShProp.ChildrenCount > 0 && ShProp.Children(1).ShapeType == ShapeType.Group)
			{
				TClientAnchor ca = ShProp.Children(1).Anchor;
				if (ca != null) return ca.Row1;
			}
			return 1;
		}
		
		private static int GetImageCol1(TShapeProperties ShProp)
		{
			if (ShProp.Anchor != null) return ShProp.Anchor.Col1;
			if (ShProp.ChildrenCount > 0 && ShProp.Children(1).ShapeType == ShapeType.Group)
			{
				TClientAnchor ca = ShProp.Children(1).Anchor;
				if (ca != null) return ca.Col1;
			}
			return 1;
		}
		
		private static int GetImageRow2(TShapeProperties ShProp)
		{
			if (ShProp.Anchor != null) return ShProp.Anchor.Row2;
			if (ShProp.ChildrenCount > 0 && ShProp.Children(1).ShapeType == ShapeType.Group)
			{
				TClientAnchor ca = ShProp.Children(1).Anchor;
				if (ca != null) return ca.Row2;
			}
			return 1;
		}
		
		private static int GetImageCol2(TShapeProperties ShProp)
		{
			if (ShProp.Anchor != null) return ShProp.Anchor.Col2;
			if (ShProp.ChildrenCount > 0 && ShProp.Children(1).ShapeType == ShapeType.Group)
			{
				TClientAnchor ca = ShProp.Children(1).Anchor;
				if (ca != null) return ca.Col2;
			}
			return 1;
		}
		
		private void AddBandImage(TBand ParentBand, int ShPos, TShapeProperties ShProp, int level)
		{
			if (level > FlxConsts.Max_GroupSubShapeLevel) FlxMessages.ThrowException(FlxErr.ErrShapeInvalid);

			AddSubBandImage(ParentBand, ShProp);

			for (int i = 1; i <= ShProp.ChildrenCount; i++)
			{
				AddBandImage(ParentBand, ShPos, ShProp.Children(i), level + 1);
			}

			if (ShProp.ShapeType == ShapeType.Sheet && ShProp.ObjectType == ObjectType.Chart)
			{
				ExcelChart ec = Workbook.GetChart(ShPos, ShProp.ObjectPath);
				if (ec != null)
				{
					for (int i = 1; i <= ec.ObjectCount; i++)
					{
						AddBandImage(ParentBand, ShPos, ec.GetObjectProperties(i, false), level + 1);
					}
				}
			}
		}

		private void AddSubBandImage(TBand ParentBand, TShapeProperties ShProp)
		{
			AddBandImageText(ParentBand, ShProp.TextAsRichString(Workbook));
			if (ShProp.ShapeOptions != null)
			{
				string s = ShProp.ShapeOptions.AsUnicodeString(TShapeOption.RotationText, null);
				AddBandImageText(ParentBand, s);
				s = ShProp.ShapeOptions.AsUnicodeString(TShapeOption.Name, null);
				AddBandImageText(ParentBand, s);
				s = ShProp.ShapeOptions.AsUnicodeString(TShapeOption.AlternateText, null);
				AddBandImageText(ParentBand, s);
			}

			string name = ShProp.ShapeName;
			if (name != null && name.IndexOf(ReportTag.StrOpen, StringComparison.Ordinal) == 0)
			{
				TOneCellValue rs = ResolveStringNoCell(name, 0, ParentBand);

				if (rs != null)
				{
					if (ParentBand.Images == null) ParentBand.Images = new TBandImages();
					ParentBand.Images[name] = rs;
				}
			}
		}

		private void AddBandImageText(TBand ParentBand, TRichString Text)
		{
			if (Text != null && Text.ToString().IndexOf(ReportTag.StrOpen, StringComparison.Ordinal) >= 0)
			{
				if (ParentBand.Images == null) ParentBand.Images = new TBandImages();
				ParentBand.Images[Text] = ResolveStringNoCell(Text, 0, ParentBand);
			}
		}
		#endregion
		#region BandOutput
		private void ExportData(TBand Band, TReportSheetState SheetState)
		{
			FProgress.SetPhase(FlexCelReportProgressPhase.ExportingData);

			DeleteHyperlinks(Band);
			FillBand(Band, 1, 1, SheetState);
		}

		private void FillBand(TBand Band, int RowOfs, int ColOfs, TReportSheetState SheetState)
		{
			TCopiedImageData Data = new TCopiedImageData(0);
			InsertAndCopyBand(Band, RowOfs, ColOfs, Data.OrigObjects);
			FillBandData(Band, RowOfs, ColOfs, ref Data, SheetState);
			ProcessXDataSets(Band, RowOfs, ColOfs);
		}
		#endregion
		
	}
}
