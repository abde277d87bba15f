using System;
using System.Collections.Generic;
#if WPF
using System.Windows;
using ImageConverter=FlexCel.Wpf.ImageConverter;
#else
using System.Drawing;
#endif
using System.Globalization;
using System.Linq;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	///Writes an Xlsx file <see cref="ExcelFile"/> object.
	///</summary>
	internal partial class TXlsxRecordWriter
	{
		private void WriteLegacyComments(TSheet aSheet)
		{

			for (int i = 0; i < aSheet.Notes.Count; i++)
			{
				TNoteRecordList notes = aSheet.Notes.Notes(i);
				for (int j = 0; j < notes.Count; j++)
				{
					TCell nr = notes[j];
					WriteOneLegacyDrawingComment(i, nr, aSheet);
				}
			}
		}


		private void WriteOneLegacyDrawingComment(int r, TCell nr, TSheet aSheet)
		{
			TNoteRecord rec = nr.AsNote;
			TEscherOPTRecord opt = rec.GetOpt();
			if (opt == null) return;
			TShapeOptionList shapeOpts = opt.ShapeOptions();

			WriteLegacyObject(r, nr.Col, TObjectType.Comment, aSheet, opt, rec.GetAnchor(r, nr.Col, aSheet), rec.GetDwg(), rec.GetClientTextBox(), shapeOpts, false);
		}

		private void WriteLegacyObjects(TSheet aSheet)
		{

			for (int i = 0; i < aSheet.Drawing.ObjectCount; i++)
			{

				TEscherClientDataRecord ClientDataRecord = aSheet.Drawing.GetDwg(i);
				if (ClientDataRecord == null) continue;
				WriteLegacyGroup(aSheet, ClientDataRecord);

			}

		}

		private void WriteLegacyGroup(TSheet aSheet, TEscherClientDataRecord ClientDataRecord)
		{
			TMsObj msobj = ClientDataRecord.ClientData as TMsObj;
			if (msobj == null) return;

			if (msobj.ObjType == TObjectType.Group)
			{
				TEscherContainerRecord grouped = ClientDataRecord.Parent.Parent;
				for (int i = 1; i < grouped.FContainedRecords.Count; i++)
				{

					TEscherContainerRecord child = grouped.ContainedRecords[i] as TEscherContainerRecord;
					if (child is TEscherSpgrContainerRecord) child = child.ContainedRecords[0] as TEscherContainerRecord;
					TEscherClientDataRecord cdata = child.FindRec<TEscherClientDataRecord>();
					WriteLegacyGroup(aSheet, cdata);
				}
			}

			if (aSheet.Drawing.LegacyMustBeSaved(msobj) == false) return;

			TEscherOPTRecord opt = ClientDataRecord.Parent.FindRec<TEscherOPTRecord>();
			// Excel does not return the offsets in DClientAnchor for cells that don't belong to the current sheet.
			// To do this we need the complete path of references, which we don't export for legacy drawings, so we return the absolute value instead.
			TClientAnchor clientAnchor;
			if (opt == null)
			{
				TEscherImageAnchorRecord img = ClientDataRecord.Parent.FindRec<TEscherImageAnchorRecord>();
				if (img != null) 
				{
					clientAnchor = img.GetAnchor();
				}
				else
                {
					clientAnchor = new TClientAnchor();
				}
            }
            else
            {
				clientAnchor = TDrawing.GetObjectAnchorAbsolute(opt, xls);
            }


			TShapeOptionList shapeOpts = (opt == null)? new TShapeOptionList(): opt.ShapeOptions();
			WriteLegacyObject(0, 0, msobj.ObjType, aSheet, opt, clientAnchor, ClientDataRecord, ClientDataRecord.Parent.FindRec<TEscherClientTextBoxRecord>(), shapeOpts, false);
		}

		private void WriteLegacyDrawingHFPreamble(TSheet aSheet)
		{
			DataStream.WriteStartElement("shapetype", false);
			DataStream.WriteAtt("id", "_x0000");
			DataStream.WriteAtt("coordsize", "21600,21600");
			DataStream.WriteAtt("o", "spt", null, "75");
			DataStream.WriteAtt("o", "preferrelative", null, "t");
			DataStream.WriteAtt("path", "m@4@5l@4@11@9@11@9@5xe");
			DataStream.WriteAtt("filled", "f");
			DataStream.WriteAtt("stroked", "f");

			DataStream.WriteStartElement("stroke", false);
			DataStream.WriteAtt("joinstyle", JoinStyle.Miter);
			DataStream.WriteEndElement();

			DataStream.WriteStartElement("formulas", false);

			WriteEqn("if lineDrawn pixelLineWidth 0");
			WriteEqn("sum @0 1 0");
			WriteEqn("sum 0 0 @1");
			WriteEqn("prod @2 1 2");
			WriteEqn("prod @3 21600 pixelWidth");
			WriteEqn("prod @3 21600 pixelHeight");
			WriteEqn("sum @0 0 1");
			WriteEqn("prod @6 1 2");
			WriteEqn("prod @7 21600 pixelWidth");
			WriteEqn("sum @8 21600 0");
			WriteEqn("prod @7 21600 pixelHeight");
			WriteEqn("sum @10 21600 0");

			DataStream.WriteEndElement();
			DataStream.WriteStartElement("path", false);
			DataStream.WriteAtt("o", "extrusionok", null, "f");
			DataStream.WriteAtt("gradientshapeok", "t");
			DataStream.WriteAtt("o", "connecttype", null, "rect");
			DataStream.WriteEndElement();

			DataStream.WriteStartElement("lock", "o", false);
			DataStream.WriteAtt("v", "ext", null, "edit");
			DataStream.WriteAtt("aspectratio", "t");
			DataStream.WriteEndElement();
			DataStream.WriteEndElement();
		}

		private void WriteEqn(string eqn)
		{
			DataStream.WriteStartElement("f", false);
			DataStream.WriteAtt("eqn", eqn); 
			DataStream.WriteEndElement();
		}

		private void WriteLegacyHFObjects(TSheet aSheet)
		{
			for (int i = 0; i < aSheet.HeaderImages.DrawingCount; i++)
			{
				TEscherOPTRecord blip = aSheet.HeaderImages.GetBlip(i);
				if (blip == null) continue;

				TXlsImgType ImageType = blip.ImageType(TShapeOption.pib);
				int BStorePos = blip.BStorePos(TShapeOption.pib);
				if (Workbook.Globals.DrawingGroup.BStore != null) BStorePos += Workbook.Globals.DrawingGroup.BStore.Count;

				string ContentType = TXlsxDrawingWriter.GetContentType(ImageType);
				DrawingWriter.WriteBlipData(DataStream, ContentType, BStorePos, null, false);
				WriteLegacyHFImage(blip, i, BStorePos, ContentType);
			}
		}

		private void WriteLegacyHFImage(TEscherOPTRecord opt, int BlipPos, int ImgFileId, string ContentType)
		{
			DataStream.WriteStartElement("shape");
			DataStream.WriteAtt("id", opt.ShapeName);
			DataStream.WriteAtt("o", "spid", null, "_x0000_s" + opt.ShapeId().ToString(CultureInfo.InvariantCulture));
			DataStream.WriteAtt("type", "#_x0000");

			THeaderOrFooterAnchor anchor = opt.GetHeaderAnchor();
			DataStream.WriteAtt("style", "position:absolute;margin-left:0;margin-top:0;width:" + Convert.ToString(anchor.Width * 1f / 96, CultureInfo.InvariantCulture)+ "pt;height:" + Convert.ToString(anchor.Height * 1f / 96, CultureInfo.InvariantCulture) + "pt;z-index:" + Convert.ToString(BlipPos + 1, CultureInfo.InvariantCulture));
			if (!opt.PreferRelativeSize) DataStream.WriteAtt("o", "preferrelative", null, "f");

			WriteImageData(opt, ImgFileId, ContentType);
			DataStream.WriteStartElement("lock", "o", false);
			DataStream.WriteAtt("v", "ext", null, "edit");
			DataStream.WriteAtt("rotation", "t");
			if (!opt.LockAspectRatio) DataStream.WriteAtt("aspectratio", "f");
			DataStream.WriteEndElement();

			DataStream.WriteEndElement();
		}

		private void WriteImageData(TEscherOPTRecord blip, int ImgFileId, string ContentType)
		{
			DataStream.WriteStartElement("imagedata");
			WriteLegacyImageAtts(blip, ImgFileId, ContentType);
			DataStream.WriteEndElement();
		}

		private void WriteLegacyImageAtts(TEscherOPTRecord blip, int ImgFileId, string ContentType)
		{
			if (ImgFileId > XlsConsts.MaxSheetsInXls) FlxMessages.ThrowException(FlxErr.ErrRequiredMoreSheets);
			var uid = TXlsxDrawingWriter.GetBlipFileName(DataStream	, ContentType, ImgFileId);
			DataStream.WriteAtt("o", "relid", null, DataStream.GetRId(DataStream.CurrentUri, uid, false));
			DataStream.WriteAtt("o", "href", null, blip.FileName);

			TCropArea crop = blip.CropArea;
			
			WriteAttFF("cropTop", crop.CropFromTop, 0);
			WriteAttFF("cropBottom", crop.CropFromBottom, 0);
			WriteAttFF("cropLeft", crop.CropFromLeft, 0);
			WriteAttFF("cropRight", crop.CropFromRight, 0);
			WriteAttFF("blacklevel", blip.Brightness, 0);
			WriteAttFF("gain", blip.Contrast, 0);
			WriteAttFF("gamma", blip.Gamma, -1);
			if (blip.TransparentColor != 0xFFFFFF)
			{
                string color = THtmlColors.GetColor(TUIColor.FromArgb((int)blip.TransparentColor));
				DataStream.WriteAtt("transparency", color);
			}

			if (blip.Grayscale) DataStream.WriteAtt("grayscale", "t");
			if (blip.BiLevel) DataStream.WriteAtt("bilevel", "t");
		}

		private void WriteAttFF(string AttName, int value, int DefaultValue)
		{
			if (value == DefaultValue) return;
			DataStream.WriteAtt(AttName, value.ToString(CultureInfo.InvariantCulture) + "f");
		}

		private void WriteInset(TEscherOPTRecord opt)
		{
			if (opt == null || opt.GetObj() == null || !HasInset(opt)) return;
			StringBuilder Inset = new StringBuilder();

			int InsetValue = opt.GetInt(TShapeOption.dxTextLeft, 91440);
			Inset.Append(InsetValue).Append(',');

			InsetValue = opt.GetInt(TShapeOption.dyTextTop, 45720);
			Inset.Append(InsetValue).Append(',');

			InsetValue = opt.GetInt(TShapeOption.dxTextRight, 91440);
			Inset.Append(InsetValue).Append(',');

			InsetValue = opt.GetInt(TShapeOption.dyTextBottom, 45720);
			Inset.Append(InsetValue);

			DataStream.WriteAtt("inset", Inset.ToString());
		}

		private static bool HasInset(TEscherOPTRecord opt)
		{
			return (opt.GetObj().ObjType == TObjectType.TextBox);
		}

		private void WriteLegacyFill(TEscherOPTRecord Opt, TFillStyle fillStyle)
		{
			switch (fillStyle.FillStyleType)
			{
				case TFillStyleType.NoFill:
					break;

				case TFillStyleType.Solid:
					break;

				case TFillStyleType.Gradient:
					TGradientFill gFill = fillStyle as TGradientFill;
					if (gFill != null)
					{
						DataStream.WriteAtt("rotate", GetLegacyBool(gFill.RotateWithShape));
						WriteLegacyGradientStops(gFill.GradientStops);
						
						TDrawingLinearGradient gLin = gFill.GradientDef as TDrawingLinearGradient;
						if (gLin != null && gLin.Angle != unchecked((int)0xFFFF8AFF))
						{
							DataStream.WriteAtt("angle", gLin.Angle);
						}
						if (gLin != null)
						{
							DataStream.WriteAtt("type", GradType.Gradient);
						}
						else
						{
							DataStream.WriteAtt("type", GradType.GradientRadial);
						}
					}
					break;

				case TFillStyleType.Blip:
					TBlipFill bFill = fillStyle as TBlipFill;
					if (bFill != null)
					{
						int blipPos = Opt.BStorePos(TShapeOption.pib);
						if (blipPos > 0)
						{
							string ContentType = TXlsxDrawingWriter.GetContentType(Opt.ImageType(TShapeOption.pib));
							DrawingWriter.WriteBlipData(DataStream, ContentType, blipPos, null, false);
							
							WriteLegacyImageAtts(Opt, blipPos, ContentType);
							DataStream.WriteAtt("rotate", GetLegacyBool(bFill.RotateWithShape));
							if (bFill.FillMode is TBlipFillStretch)
							{
								DataStream.WriteAtt("type", FillType.Frame);
							}
							else
							{
								DataStream.WriteAtt("type", FillType.Tile);
							}
						}
					}

					break;

				case TFillStyleType.Pattern:
					break;

				case TFillStyleType.Group:
					break;
			}
		}

		private void WriteLegacyGradientStops(TDrawingGradientStop[] stops)
		{
			DataStream.WriteAtt("color", GetColorFill(stops[0].Color));
			DataStream.WriteAtt("color2", GetColorFill(stops[stops.Length - 1].Color));
			if (stops.Length > 2) //Must check because of invalid files produced by Excel.
			{
				DataStream.WriteAtt("colors", GetLegacyStops(stops));
			}
		}

		private string GetLegacyStops(TDrawingGradientStop[] stops)
		{
			StringBuilder ret = new StringBuilder();
			foreach (var stop in stops)
			{
				if (ret.Length > 0) ret.Append(";");
				ret.Append(Convert.ToString(stop.Position, CultureInfo.InvariantCulture));
				ret.Append(",");
				ret.Append(GetColorFill(stop.Color));
			}
			return ret.ToString();
		}

		private string GetLegacyJoinStyle(TShapeLine ln)
		{
			if (ln == null || ln.LineStyle == null) return JoinStyle.Miter;
			TLineJoin? join = ln.LineStyle.Join;
			if (join == null) return JoinStyle.Miter;

			return GetLegacyJoinStyle(join.Value);
		}

		private string GetLegacyJoinStyle(TLineJoin lineJoin)
		{
			switch (lineJoin)
			{
				case TLineJoin.Bevel:
					return JoinStyle.Bevel;
				case TLineJoin.Miter:
					return JoinStyle.Miter;
				case TLineJoin.Round:
					return JoinStyle.Round;
				default:
					return JoinStyle.Miter;
			}
		}
		
		private string GetLegacyDashStyle(TLineDashing value)
		{
			switch (value)
			{
				case TLineDashing.Solid:
					return LineType.Solid;
				case TLineDashing.DashSys:
					return LineType.Dash;
				case TLineDashing.DotSys:
					return LineType.ShortDash;
				case TLineDashing.DashDotSys:
					return LineType.DotDash;
				case TLineDashing.DashDotDotSys:
					return LineType.DashDotDot;
				case TLineDashing.DotGEL:
					return LineType.Dot;
				case TLineDashing.DashGEL:
					return LineType.Dash;
				case TLineDashing.LongDashGEL:
					return LineType.LongDash;
				case TLineDashing.DashDotGEL:
					return LineType.DotDash;
				case TLineDashing.LongDashDotGEL:
					return LineType.LongDashDot;
				case TLineDashing.LongDashDotDotGEL:
					return LineType.LongDashDotDot;
				default:
					return "";
			}
		}

		private string GetLegacyCompoundLineStyle(TCompoundLineType value)
		{
			switch (value)
			{
				case TCompoundLineType.Single:
					return "";
				case TCompoundLineType.Double:
					return LineType.ThinThin;
				case TCompoundLineType.ThickThin:
					return LineType.ThickThin;
				case TCompoundLineType.ThinThick:
					return LineType.ThinThick;
				case TCompoundLineType.Triple:
					return LineType.ThickBetweenThin;
				default:
					return "";
			}
		}

		private string GetLegacyEndCapStyle(TLineCap value)
		{
			switch (value)
			{
				case TLineCap.Round:
					return LineCap.Round;
				case TLineCap.Square:
					return LineCap.Square;
				case TLineCap.Flat:
					return "";
				default:
					return "";
			}
		}

		private static string GetNameId(long ShapeId)
		{
			return "_x0000_s" + ShapeId.ToString(CultureInfo.InvariantCulture);
		}

		private static string GetLegacyBool(bool p)
		{
			return p ? "t" : "f";
		}

		private string GetColorString(TFillStyle FillStyle)
		{
			string ret = null;
			TSolidFill sFill = FillStyle as TSolidFill;
			if (sFill != null)
			{
				ret = GetColorFill(sFill.Color);
			}
			return ret;
		}

	    private string GetColorFill(TDrawingColor aColor)
	    {
			switch (aColor.ColorType)
			{
				case TDrawingColorType.System:
					string sys = TDrawingColor.GetSystemColorName(aColor.System);
					if (sys != null) return sys + GetSysIndex(TDrawingColor.SysColorToBiff8(aColor.System));
					return null;

				default:
					return THtmlColors.GetColor(aColor.ToColor(xls));
			}
	    }


		private double GetColorOpacity(TFillStyle FillStyle)
		{
			TSolidFill sFill = FillStyle as TSolidFill;
			if (sFill != null)
			{
			    TUIColor col = sFill.Color.ToColor(xls);
				return col.A/255.0;
			}
			else //no show 50% opacity as per Specs.
			{
				return 0.5;
			}
		}

		private static string GetSysIndex(int x)
		{
			if (x > 64) return ""; //If not a system color, just ignore.
			return " [" + x.ToString(CultureInfo.InvariantCulture) + "]";
		}

		private void WriteLegacyLockAspectRatio()
		{
			string oldPrefix = DataStream.DefaultNamespacePrefix;
			DataStream.DefaultNamespacePrefix = "o";
			try
			{
				DataStream.WriteStartElement("lock");
				DataStream.WriteAtt("aspectratio", "t");
				DataStream.WriteAtt("ext", "urn:schemas-microsoft-com:vml", "edit");
				DataStream.WriteEndElement();
			}
			finally
			{
				DataStream.DefaultNamespacePrefix = oldPrefix;
			}
		}


		//This does not survive shape rotation, so only use it when text is normal.
		//We want it to maintain the text when resaving.
		private void WriteTextboxDiv(TRichString Text, TObjectType ObjType)
		{
			string oldPrefix = DataStream.DefaultNamespacePrefix;
			DataStream.DefaultNamespacePrefix = null;
			try
			{
				DataStream.WriteStartElement("div");
				DataStream.WriteAtt("style", "text-align:left");
				if (Text != null && ObjType != TObjectType.Comment)
				{
					TFlxFormat fmt = xls.GetDefaultFormat;
					fmt.Font.Name = "Arial";
					fmt.Font.Size20 = 200;
					DataStream.WriteRaw(Text.ToHtml(xls, fmt.Font, THtmlVersion.Current, THtmlStyle.OnlyFormatting, new UTF8Encoding(false), null, false, TEnterStyle.Default, 1.4F, new StringBuilder()));
				}
				DataStream.WriteEndElement();
			}
			finally
			{
				DataStream.DefaultNamespacePrefix = oldPrefix;
			}
		}


        private string GetSelTypeLegacy(TListBoxSelectionType st)
		{
			switch (st)
			{
				case TListBoxSelectionType.None:
					return ObjectType.T_0_SelectionTypeNone;
				case TListBoxSelectionType.Multi:
					return ObjectType.T_1_SelectionTypeMulti;
				default:
					return ObjectType.T_2_SelectionTypeExtended;
			}
		}

		private string GetSelTypeOXml(TListBoxSelectionType st)
		{
			switch (st)
			{
				case TListBoxSelectionType.None:
					return ObjectType.SelectionTypeNone;
				case TListBoxSelectionType.Multi:
					return ObjectType.SelectionTypeMulti;
				default:
					return ObjectType.SelectionTypeExtended;
			}
		}


		private void WriteVAlign(TVFlxAlignment align)
		{
			switch (align)
			{
				case TVFlxAlignment.center:
					DataStream.WriteElement(C.TextAlign, S.Center); 
					break;
				case TVFlxAlignment.bottom:
					DataStream.WriteElement(C.TextAlign, S.Bottom); 
					break;
				case TVFlxAlignment.justify:
					DataStream.WriteElement(C.TextAlign, S.Justify); 
					break;
				case TVFlxAlignment.distributed:
					DataStream.WriteElement(C.TextAlign, S.Distributed); 
					break;
			}
		}

		private void WriteHAlign(THFlxAlignment align)
		{
			switch (align)
			{
				case THFlxAlignment.center:
					DataStream.WriteElement(C.XAlign, S.Center); 
					break;
				case THFlxAlignment.right:
					DataStream.WriteElement(C.XAlign, S.Right); 
					break;
				case THFlxAlignment.justify:
					DataStream.WriteElement(C.XAlign, S.Justify); 
					break;
				case THFlxAlignment.distributed:
					DataStream.WriteElement(C.XAlign, S.Distributed); 
					break;
			}
		}

		private void WritePivotTableParts(TSheet aSheet, TSheetRelationship SheetRel, ref int TotalPivotCount)
		{
			for (int pivotIndex = 0; pivotIndex < aSheet.XlsxPivotTables.List.Count; pivotIndex++)
			{
				var pivotTable = aSheet.XlsxPivotTables.List[pivotIndex];
				if (pivotTable.Cache == null) continue;

				TotalPivotCount++;
				string uri = Xl.XlPivotTable + TotalPivotCount.ToString(CultureInfo.InvariantCulture) + C.XmlExtension;
				uri = DataStream.CreateUniqueUri(uri);
				DataStream.CreatePart(uri, CT.Main.PivotTable);
				DataStream.CreateRelationshipFromUri(SheetRel.Uri, OpenXmlNamespaces.PivotTableRelationshipType);
				DataStream.CreateRelationshipToUri(pivotTable.Cache.LastSavedUri, TTargetMode.Internal, OpenXmlNamespaces.PivotCacheDefRelationshipType);
				pivotTable.SaveToXlsx(DataStream, CT.Main.PivotTable, false);
			}
		}

		private void WriteTableSingleCellsParts(TSheet aSheet, TSheetRelationship SheetRel, ref int TableSingleCellCount)
		{
			TableSingleCellCount++;
			string uri = Xl.XlTableSingleCell + TableSingleCellCount.ToString(CultureInfo.InvariantCulture) + C.XmlExtension;
			DataStream.CreatePart(uri, CT.Main.TableSingleCell);
			DataStream.CreateRelationshipFromUri(SheetRel.Uri, OpenXmlNamespaces.TableSingleCellsRelationshipType);

			WriteActualTableSingleCellsData(aSheet.TableSingleCells);
		}

		private void WriteActualTableSingleCellsData(TTableSingleCellList tableSingleCells)
		{
			DataStream.WriteStartDocument(E.tableSingleCells, true);
			if (tableSingleCells.Attributes != null)
			{
				foreach (var att in tableSingleCells.Attributes)
				{
					DataStream.WriteAtt(att.Prefix, att.Name, att.Namespace, att.Value);
				}
			}

			foreach (var cell in tableSingleCells.FList)
			{
				DataStream.WriteStartElement(cell.Name);
				foreach (var att in cell.Attributes)
				{
					switch (att.Name)
					{
						case a.@ref:
							DataStream.WriteAtt(att.Prefix, att.Name, att.Namespace, cell.Address.CellRef);
							break;
						case "id": 
							DataStream.WriteAtt(att.Name, cell.Id);
							break;
						default:
							DataStream.WriteAtt(att.Prefix, att.Name, att.Namespace, att.Value);
							break;
					}
				}

				foreach (var tag in cell.Tags)
				{
					DataStream.WriteRaw(tag);
				}

				DataStream.WriteEndElement();
			}
			DataStream.WriteEndDocument();
		}
	}
}
