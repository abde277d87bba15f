using System;
using System.Collections.Generic;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using System.Globalization;
#if (WPF)
using System.Windows.Media;
#else
using FlexCel.Drawing;
#endif

namespace FlexCel.XlsAdapter
{
internal partial class TXlsxRecordWriter
{
	#region Workbook

	private void WriteHeaderFooter(TPageSetup PageSetup)
	{
		if (PageSetup == null) return;

		DataStream.WriteStartElement(OpenXmlNamespaces.oddHeaderOddFooter);
		THeaderAndFooter HF = PageSetup.HeaderAndFooter;
		DataStream.WriteAtt(OpenXmlNamespaces.differentOddEven, HF.DiffEvenPages, true);
		DataStream.WriteAtt(OpenXmlNamespaces.differentFirst, HF.DiffFirstPage, true);
		DataStream.WriteAtt(OpenXmlNamespaces.scaleWithDoc, HF.ScaleWithDoc, true);
		DataStream.WriteAtt(OpenXmlNamespaces.alignWithMargins, HF.AlignMargins, true);
		if (HF.DefaultHeader != null && HF.DefaultHeader.Length > 0) DataStream.WriteElement(OpenXmlNamespaces.oddHeader, HF.DefaultHeader);
		if (HF.DefaultFooter != null && HF.DefaultFooter.Length > 0) DataStream.WriteElement(OpenXmlNamespaces.oddFooter, HF.DefaultFooter);

		if (HF.DiffEvenPages)
		{
			DataStream.WriteElement(OpenXmlNamespaces.evenHeader, HF.EvenHeader);
			DataStream.WriteElement(OpenXmlNamespaces.evenFooter, HF.EvenFooter);
		}
		if (HF.DiffFirstPage)
		{
			DataStream.WriteElement(OpenXmlNamespaces.firstHeader, HF.FirstHeader);
			DataStream.WriteElement(OpenXmlNamespaces.firstFooter, HF.FirstFooter);
		}

		DataStream.WriteEndElement();
	}

	#endregion

	#region Sheet

	private void WriteRowBreaks(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.rowBreaks);
		WriteBreaks(aSheet.SheetGlobals.HPageBreaks);
		DataStream.WriteEndElement();
	}

	private void WriteColBreaks(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.colBreaks);
		WriteBreaks(aSheet.SheetGlobals.VPageBreaks);
		DataStream.WriteEndElement();
	}

	private void WriteBreaks(IPageBreakList PageBreakList)
	{
		if (PageBreakList.TooManyPageBreaks())
		{
			if ((xls.ErrorActions & TExcelFileErrorActions.ErrorOnTooManyPageBreaks) != 0) XlsMessages.ThrowException(XlsErr.ErrTooManyPageBreaks);
			if (FlexCelTrace.Enabled) FlexCelTrace.Write(new TXlsTooManyPageBreaksError(XlsMessages.GetString(XlsErr.ErrTooManyPageBreaks), xls.ActiveFileName));
		}

		int VirtualCount = PageBreakList.VirtualCount();
		if (VirtualCount == 0) return;
		DataStream.WriteAtt("count", VirtualCount);
		DataStream.WriteAtt("manualBreakCount", VirtualCount);

		for (int i = 0; i < VirtualCount; i++)
		{
			TPageBreak PageBreak = PageBreakList.GetItem(i);
			DataStream.WriteStartElement(OpenXmlNamespaces.BreakRecord);

			DataStream.WriteAtt("man", true, true);
			DataStream.WriteAtt("id", PageBreak.Id);

			if (PageBreak.Min > 0) DataStream.WriteAtt("min", PageBreak.Min);
			if (PageBreak.Max > 0) DataStream.WriteAtt("max", PageBreak.Max);
			DataStream.WriteEndElement();
		}
	}

	private void WriteCustomProperties(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.CustomProperties);

		DataStream.WriteEndElement();
	}

	private void WriteCellWatches(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.cellWatches);
		DataStream.WriteEndElement();
	}

	private void WriteIgnoredErrors(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.ignoredErrors);

		DataStream.WriteEndElement();
	}

	private void WriteSmartTags(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.smartTags);

		DataStream.WriteEndElement();
	}

	private void WriteDrawing(TSheet aSheet, bool HasComments, int SheetId)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.drawing);

		if (HasDrawings(aSheet.SheetType, aSheet.Drawing, HasComments))
		{
			DataStream.WriteRelationship(OpenXmlNamespaces.Id, DataStream.CurrentUri, TXlsxDrawingWriter.GetDrawingUri(SheetId));
		}

		DataStream.WriteEndElement();
	}

	private void WriteDrawingHF(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.drawingHF);
		DataStream.WriteEndElement();
	}

	private void WriteLegacyDrawing(ref int LegDrawingIdInRel)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.legacyDrawing);
		string s = GetLegDrawURI(LegDrawingIdInRel);
		LegDrawingIdInRel++;
		DataStream.WriteRelationship(OpenXmlNamespaces.Id, DataStream.CurrentUri, s);
		DataStream.WriteEndElement();
	}

	private void WriteLegacyDrawingHF(ref int LegDrawingIdInRel)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.legacyDrawingHF);
		string s = GetLegDrawURI(LegDrawingIdInRel);
		LegDrawingIdInRel++;
		DataStream.WriteRelationship(OpenXmlNamespaces.Id, DataStream.CurrentUri, s);
		DataStream.WriteEndElement();
	}

	private void WritePicture(TSheet aSheet)
	{
		TXlsImgType imgType;
		byte[] img = aSheet.BgPic.GetXlsxData(out imgType);
		if (imgType == TXlsImgType.Emf) return; //Not supported.

		if (img == null) return;

		DataStream.WriteStartElement(OpenXmlNamespaces.Picture);
		DrawingWriter.WriteBlipDataId(DataStream, TXlsxDrawingWriter.GetContentType(imgType), 0, img, false);
		DataStream.WriteEndElement();
	}

	private void WriteOleObjects(TSheet aSheet, List<TControlSaveInfo> ControlParts, ref int PendingControlCount)
	{
		if (aSheet.Drawing == null) return;
		bool hasAx, hasForms, hasOle;
		CheckActiveXAndForms(aSheet, out hasAx, out hasForms, out hasOle );
		if (!hasOle) return;

		DataStream.WriteStartElement(OpenXmlNamespaces.oleObjects);
		for (int i = 0; i < aSheet.Drawing.ObjectCount; i++)
		{
			TEscherOPTRecord opt = aSheet.Drawing.GetOPT(i);
			WriteOneControlOrOle(aSheet, ControlParts, opt, true, ref PendingControlCount);
		}

		DataStream.WriteEndElement();
	}

	private void WriteControls(TSheet aSheet, List<TControlSaveInfo> ControlParts, ref int PendingControlCount)
	{
		if (aSheet.Drawing == null) return;
		bool hasAx, hasForms, hasOle;
		CheckActiveXAndForms(aSheet, out hasAx, out hasForms, out hasOle);
		if (!hasAx && !hasForms) return;

		bool Choice = !hasAx;
		if (Choice)
		{
			DataStream.WriteStartAlternateContent();
			DataStream.WriteChoice(TExcelFileFormat.v2010, true);
		}

		DataStream.WriteStartElement(OpenXmlNamespaces.Controls);
		for (int i = 0; i < aSheet.Drawing.ObjectCount; i++)
		{
			TEscherOPTRecord opt = aSheet.Drawing.GetOPT(i);
			WriteOneControlOrOle(aSheet, ControlParts, opt, false, ref PendingControlCount);
		}
		DataStream.WriteEndElement();

		if (Choice && hasForms)
		{
			DataStream.WriteEndElement();
			DataStream.WriteEndElement();
		}
	}

	private void WriteOneControlOrOle(TSheet aSheet, List<TControlSaveInfo> ControlParts, TEscherOPTRecord opt, bool Ole, ref int PendingControlCount)
	{
		if (opt.ShapeId() > 0)
		{
			if (opt.IsActiveXOrFormControl && !Ole)
			{
				WriteControl(opt, aSheet, ControlParts, Ole, ref PendingControlCount);
			}
			else if (opt.IsOleObject && Ole)
			{
				WriteControl(opt, aSheet, ControlParts, Ole, ref PendingControlCount);
			}
		}

		if (opt.GetObj().ObjType == TObjType.Group)
		{
			TEscherContainerRecord Spgrp = opt.Parent.Parent;
			for (int i = 1; i < Spgrp.FContainedRecords.Count; i++)
			{
				TEscherContainerRecord SpCont = Spgrp.ContainedRecords[i] as TEscherContainerRecord;
				if (SpCont is TEscherSpgrContainerRecord) SpCont = SpCont.ContainedRecords[0] as TEscherContainerRecord;

				TEscherOPTRecord opt2 = SpCont.FindRec<TEscherOPTRecord>();
				WriteOneControlOrOle(aSheet, ControlParts, opt2, Ole, ref PendingControlCount);
			}
		}
	}

	private void CheckActiveXAndForms(TSheet aSheet, out bool HasAx, out bool HasForm, out bool HasOle)
	{
		HasAx = false;
		HasForm = false;
		HasOle = false;
		for (int i = 0; i < aSheet.Drawing.ObjectCount; i++)
		{
			TEscherOPTRecord opt = aSheet.Drawing.GetOPT(i);
			CheckOneActiveXAndForm(ref HasAx, ref HasForm, ref HasOle, opt);

			if (HasForm && HasAx && HasOle) return;
		}
	}

	private static void CheckOneActiveXAndForm(ref bool HasAx, ref bool HasForm, ref bool HasOle, TEscherOPTRecord opt)
	{
		if (opt == null) return;
		TMsObj Obj = opt.GetObj();
		if (Obj == null) return;
		if (Obj.ObjType == TObjType.Group)
		{
			TEscherContainerRecord spgrp = opt.Parent.Parent;
			for (int j = 1; j < spgrp.FContainedRecords.Count; j++)
			{
				TEscherContainerRecord SpCont = spgrp.ContainedRecords[j] as TEscherContainerRecord;
				if (SpCont is TEscherSpgrContainerRecord) SpCont = SpCont.ContainedRecords[0] as TEscherContainerRecord;

				TEscherOPTRecord opt2 = SpCont.FindRec<TEscherOPTRecord>();
				CheckOneActiveXAndForm(ref HasAx, ref HasForm, ref HasOle, opt2);
				if (HasForm && HasAx) return;
			}
		}

		if (opt.ShapeId() <= 0) return;

		if (Obj.IsActiveXWithData)
		{
			HasAx = true;
		}

		if (Obj.IsOleObject)
		{
			HasOle = true;
		}
		else if (Obj.IsFormControl)
		{
			HasForm = true;
		}
	}

	private void WriteControlPr(TEscherOPTRecord opt, TSheet aSheet, bool Ole)
	{
		TMsObj Obj = opt.GetObj();
		if (Obj == null) return;
		if (Ole)
		{
			DataStream.WriteStartElement(OpenXmlNamespaces.Ole);
		}
		else
		{
			DataStream.WriteStartElement(OpenXmlNamespaces.Ctrlprop);
		}

		DataStream.WriteAtt(OpenXmlNamespaces.Locked, Obj.IsLocked, true);
		DataStream.WriteAtt(OpenXmlNamespaces.defaultSize, Obj.IsDefaultSize, true);
		DataStream.WriteAtt(OpenXmlNamespaces.Printable, Obj.IsPrintable, true);
		DataStream.WriteAtt(OpenXmlNamespaces.Disabled, Obj.IsDisabled, true);
		DataStream.WriteAtt(OpenXmlNamespaces.AutoFill, Obj.IsAutoFill, true);
		DataStream.WriteAtt(OpenXmlNamespaces.AutoLine, Obj.IsAutoLine, true);
		DataStream.WriteAtt(OpenXmlNamespaces.AutoPict, Obj.IsAutoPic, true);
		DataStream.WriteAtt(OpenXmlNamespaces.macro, Obj.GetFmlaMacroXlsx(aSheet.Cells));

		DataStream.WriteAtt(OpenXmlNamespaces.altText, opt.AltText);

		if (Ole)
		{
			DataStream.WriteAtt(OpenXmlNamespaces.dde, opt.IsOleDDE, true);
		}

		if (Obj.IsActiveXWithData)
		{
			DataStream.WriteAtt(OpenXmlNamespaces.linkedCell, Obj.GetFmlaLinkXlsx(aSheet.Cells));
			DataStream.WriteAtt("listFillRange", Obj.GetFmlaRangeXlsx(aSheet.Cells));
		}

		if (opt.HasBlip() && opt.BStorePos(TShapeOption.pib) >= 0)
		{
			string ThisImageFileName = TXlsxDrawingWriter.GetMediaFileName(TXlsxDrawingWriter.GetContentType(opt.ImageType(TShapeOption.pib)), opt.BStorePos(TShapeOption.pib));
			string ThisImageUri = TXlsxDrawingWriter.GetMediaUri(TOpenXmlNamespaces.WorkbookURI.ToString(), ThisImageFileName, "");
			DataStream.WriteRelationship(OpenXmlNamespaces.Id, DataStream.CurrentUri, ThisImageUri);
			DataStream.CreateRelationshipToUri(ThisImageUri, TTargetMode.Internal, OpenXmlNamespaces.imageRelationshipType);    
		}

		TClientAnchor Anchor = TDrawing.GetObjectAnchorAbsolute(opt, xls);

		if (Anchor != null)
		{
			WriteObjectAnchor(aSheet, Anchor.Inc());
		}

		DataStream.WriteEndElement();
	}

	private void WriteObjectAnchor(TSheet aSheet, TClientAnchor Anchor)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.Anchor);
		switch (Anchor.AnchorType)
		{
			case TFlxAnchorType.MoveAndResize:
				DataStream.WriteAtt(OpenXmlNamespaces.moveWithCells, true);
				DataStream.WriteAtt(OpenXmlNamespaces.sizeWithCells, true);
				break;

			case TFlxAnchorType.MoveAndDontResize:
				DataStream.WriteAtt(OpenXmlNamespaces.moveWithCells, true);
				break;

			case TFlxAnchorType.DontMoveAndDontResize: //This is default, no need to save.
				break;
		}

		DataStream.WriteAtt(OpenXmlNamespaces.uri, OpenXmlNamespaces.SpreadsheetDrawingPrefix, null, OpenXmlNamespaces.SpreadsheetDrawingNamespace);
		string Default = DataStream.DefaultNamespacePrefix;
		DataStream.DefaultNamespacePrefix = OpenXmlNamespaces.SpreadsheetDrawingPrefix;
		try
		{
			IRowColSize RowColSize = new RowColSize(xls.HeightCorrection, xls.WidthCorrection, xls.ScreenScaling, aSheet);
			DrawingWriter.WriteMarker(OpenXmlNamespaces.spPr2Relative_from, "", Anchor.Row1, Anchor.Col1, TDrawingCoordinate.FromPixels(Anchor.Dy1Pix(RowColSize)), TDrawingCoordinate.FromPixels(Anchor.Dx1Pix(RowColSize)));
			DrawingWriter.WriteMarker(OpenXmlNamespaces.spPr2Relative_to, "", Anchor.Row2, Anchor.Col2, TDrawingCoordinate.FromPixels(Anchor.Dy2Pix(RowColSize)), TDrawingCoordinate.FromPixels(Anchor.Dx2Pix(RowColSize)));

		}
		finally
		{
			DataStream.DefaultNamespacePrefix = Default;
		}
		DataStream.WriteEndElement();
	}
	private void WriteWebPublishItems(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.webPublishItems);
		DataStream.WriteEndElement();
	}

	private void WriteTableParts(TSheet aSheet, int StartTableCount)
	{
		if (aSheet.XlsxTables.Count == 0) return;

		DataStream.WriteStartElement(OpenXmlNamespaces.tableParts);
		DataStream.WriteAtt("count", aSheet.XlsxTables.Count);

		for (int i = 0; i < aSheet.XlsxTables.Count; i++)
		{
			string s = GetTableUri(i + StartTableCount + 1);

			DataStream.WriteStartElement(OpenXmlNamespaces.tablePart);
			DataStream.WriteRelationship(OpenXmlNamespaces.Id, DataStream.CurrentUri, s);
			DataStream.WriteEndElement();
		}

		DataStream.WriteEndElement();
	}

	private void WriteSheet_ExtLst(TSheet aSheet, TPartNameCount PartNameCount)
	{
		bool Is2010cf = aSheet.XlsxConditionalFormats.Has2010Entries();
		bool Is2010dv = aSheet.DataValidation.Has2010Entries();
		bool HasSlicers = aSheet.PivotSlicers.Count > 0 || aSheet.TableSlicers.Count > 0;
		bool HasTimelines = aSheet.Timelines.Count > 0;
		bool NeedsExtLst = (aSheet.UnknownExtLst != null && aSheet.UnknownExtLst.Count > 0) || Is2010cf || Is2010dv|| HasSlicers || HasTimelines;

		if (NeedsExtLst)
		{
			DataStream.WriteStartElement(OpenXmlNamespaces.extensionList);
			if (Is2010cf) WriteConditionalFormats2010(aSheet);
			if (Is2010dv) WriteDataValidations2010(aSheet);

			DataStream.WriteFutureStorage(aSheet.UnknownExtLst, OpenXmlNamespaces.ExcelXmlRelease, null);

			int SlicerPartCount = PartNameCount.Slicer;
			WriteSlicers(aSheet.PivotSlicers, ref SlicerPartCount, OpenXmlNamespaces.SlicerListUri, true);
			WriteSlicers(aSheet.TableSlicers, ref SlicerPartCount, OpenXmlNamespaces.x14SlicerList, false);

			DataStream.WriteFutureStorage(aSheet.UnknownExtLst, null, new string[] { OpenXmlNamespaces.ExcelXmlRelease });
			WriteTimelines(aSheet, PartNameCount.Timeline);
			DataStream.WriteEndElement(); //extensionList
		}
		DataStream.WriteFutureStorage(aSheet.FutureStorage);
	}

	private void WriteDataValidations2010(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.extension, true);
		DataStream.WriteAtt(OpenXmlNamespaces.uri, OpenXmlNamespaces.x14dataValidation, null, OpenXmlNamespaces.SpreadsheetMain2010Namespace);
		DataStream.WriteAtt(OpenXmlNamespaces.Qualified, OpenXmlNamespaces.DataValidationUri);
		string Default = DataStream.DefaultNamespacePrefix;
		try
		{
			DataStream.DefaultNamespacePrefix = OpenXmlNamespaces.x14dataValidation;
			WriteDataValidations(aSheet, true);
		}
		finally
		{
			DataStream.DefaultNamespacePrefix = Default;
		}
		DataStream.WriteEndElement();
	}

	private void WriteConditionalFormats2010(TSheet aSheet)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.extension, true);
		DataStream.WriteAtt(OpenXmlNamespaces.uri, OpenXmlNamespaces.x14dataValidation, null, OpenXmlNamespaces.SpreadsheetMain2010Namespace);
		DataStream.WriteAtt(OpenXmlNamespaces.Qualified, OpenXmlNamespaces.ConditionalFormattingsUri);
		string Default = DataStream.DefaultNamespacePrefix;
		try
		{
			DataStream.DefaultNamespacePrefix = OpenXmlNamespaces.x14dataValidation;
			DataStream.WriteStartElement(OpenXmlNamespaces.conditionalFormatting14);
			WriteConditionalFormatting(aSheet, aSheet.XlsxConditionalFormats, true );
			DataStream.WriteEndElement();
		}
		finally
		{
			DataStream.DefaultNamespacePrefix = Default;
		}
		DataStream.WriteEndElement();
	} 

	#endregion

	#region Slicers

	private void WriteSlicers(List<string> Slicers, ref int SlicerPartCount, string SlicerUri, bool Is15)
	{
		if (Slicers.Count == 0) return;

		DataStream.WriteStartElement(OpenXmlNamespaces.extension, true);
		if (Is15) DataStream.WriteAtt(OpenXmlNamespaces.uri, OpenXmlNamespaces.slicerListUri, null, OpenXmlNamespaces.SlicerNamespace15);
		else DataStream.WriteAtt(OpenXmlNamespaces.uri, OpenXmlNamespaces.x14dataValidation, null, OpenXmlNamespaces.SpreadsheetMain2010Namespace);
		DataStream.WriteAtt(OpenXmlNamespaces.Qualified, SlicerUri);
		string Default = DataStream.DefaultNamespacePrefix;

		try
		{
			if (!Is15) DataStream.DefaultNamespacePrefix = OpenXmlNamespaces.x14dataValidation;
			DataStream.WriteStartElement(OpenXmlNamespaces.SlicerList, OpenXmlNamespaces.x14dataValidation, true, OpenXmlNamespaces.SpreadsheetMain2010Namespace);
			if (Is15) DataStream.DefaultNamespacePrefix = OpenXmlNamespaces.x14dataValidation;
			for (int i = 0; i < Slicers.Count; i++)
			{
				WriteOneSlicerRef(Slicers, i, ref SlicerPartCount);
			}

			DataStream.WriteEndElement();
		}
		finally
		{
			DataStream.DefaultNamespacePrefix = Default;
		}
		DataStream.WriteEndElement();
	}

	private void WriteOneSlicerRef(List<string> Slicers, int i, ref int SlicerPartCount)
	{
		SlicerPartCount++;
		string uri = GetSlicerUri(SlicerPartCount);

		DataStream.WriteStartElement(OpenXmlNamespaces.SlicerKeeper);
		DataStream.WriteRelationship(OpenXmlNamespaces.Id, DataStream.CurrentUri, uri);
		DataStream.WriteEndElement();
	}

	private void WriteSlicerParts(List<string> Slicers, TSheetRelationship SheetRel, ref int SlicerPartCount)
	{
		for (int i = 0; i < Slicers.Count; i++)
		{
			SlicerPartCount++;
			string uri = GetSlicerUri(SlicerPartCount);

			DataStream.CreatePart(uri, OpenXmlNamespaces.SlicerContentType2);
			DataStream.CreateRelationshipFromUri(SheetRel.Uri, OpenXmlNamespaces.SlicerRelationshipType);

			DataStream.WriteRaw(Slicers[i]);
		}
	}

	private static string GetSlicerUri(int SlicerPartCount)
	{
		return "/xl/slicers/slicer" + SlicerPartCount.ToString(CultureInfo.InvariantCulture) + ".xml";
	}

	#endregion // Slicers

	#region Timelines

	private void WriteTimelines(TSheet aSheet, int StartTimeLinePartCount)
	{
		if (aSheet.Timelines.Count == 0) return;

		DataStream.WriteStartElement(OpenXmlNamespaces.extension, true);
		DataStream.WriteAtt(OpenXmlNamespaces.uri, OpenXmlNamespaces.slicerListUri, null, OpenXmlNamespaces.SlicerNamespace15);
		DataStream.WriteAtt(OpenXmlNamespaces.Qualified, OpenXmlNamespaces.TimelineUri);
		string Default = DataStream.DefaultNamespacePrefix;
		try
		{
			DataStream.DefaultNamespacePrefix = OpenXmlNamespaces.slicerListUri;
			DataStream.WriteStartElement(OpenXmlNamespaces.TimelineRefs);
			for (int i = 0; i < aSheet.Timelines.Count; i++)
			{
				WriteOneTimelineRef(i + StartTimeLinePartCount + 1);
			}
			DataStream.WriteEndElement();
		}
		finally
		{
			DataStream.DefaultNamespacePrefix = Default;
		}
		DataStream.WriteEndElement();
	}

	private void WriteOneTimelineRef(int TimeLinePartCount)
	{
		DataStream.WriteStartElement(OpenXmlNamespaces.TimelineRef);
		string uri = GetTimelineUri(TimeLinePartCount);
		DataStream.WriteRelationship(OpenXmlNamespaces.Id, DataStream.CurrentUri, uri);
		DataStream.WriteEndElement();
	}

	private void WriteTimelineParts(TSheet aSheet, TSheetRelationship SheetRel, ref int TimelinePartCount)
	{
		for (int i = 0; i < aSheet.Timelines.Count; i++)
		{
			TimelinePartCount++;
			string uri = GetTimelineUri(TimelinePartCount);

			DataStream.CreatePart(uri, OpenXmlNamespaces.TimelineContentType);
			DataStream.CreateRelationshipFromUri(SheetRel.Uri, OpenXmlNamespaces.TimelineRelationshipType);

			DataStream.WriteRaw(aSheet.Timelines[i].xml);
		}
	}

	private static string GetTimelineUri(int TimelinePartCount)
	{
		return "/xl/timelines/timeline" + TimelinePartCount.ToString(CultureInfo.InvariantCulture) + ".xml";
	}
	#endregion //Timelines

	#region Media
	private void WriteMedia()
	{
		int i = WriteMediaGroup(0, Globals.DrawingGroup.BStore);
		int j = WriteMediaGroup(i, Globals.HeaderImages.BStore);
	}

	private int WriteMediaGroup(int StartPos, TEscherBStoreRecord BStore)
	{
		if (BStore == null) return 0;

		for (int i = 0; i < BStore.Count; i++)
		{
			TEscherBSERecord bse = (TEscherBSERecord)BStore.ContainedRecords[i];
			if (bse.References > 0) WriteOneMedia(StartPos + bse.BStorePos, bse);
		}
		return BStore.Count;
	}

	private void WriteOneMedia(int Position, TEscherBSERecord bse)
	{
		string ContentType;
		bool HasData = false;
		TXlsImgType imgtype = 0;

		if (xls.ProcessCameraObject(ref imgtype, null, bse.TmpImageLink))
		{
			HasData = true;
			ContentType = TXlsxDrawingWriter.GetContentType(imgtype);
		}
		else
		{
			ContentType = TXlsxDrawingWriter.GetContentType(bse.ImageType());
		}

		string FileName = TXlsxDrawingWriter.GetMediaFileName(ContentType, Position);
		string Uri = TXlsxDrawingWriter.GetMediaUri(TOpenXmlNamespaces.WorkbookURI.ToString(), FileName, "");

		Stream S = DataStream.CreateBinPart(Uri, ContentType);

		imgtype = 0;

		if (HasData)
		{
			bool Dummy = xls.ProcessCameraObject(ref imgtype, S, bse.TmpImageLink);
		}
		else
		{
			bse.SaveGraphicToStream(S, out imgtype);
		}
	}

	#endregion

	#region Charts
	private void WriteCharts()
	{
		DrawingWriter.WritePendingCharts(this);
	}
	#endregion

	#region WebExtensions
	private void WriteWebExtensions()
	{
		DrawingWriter.WritePendingWebExtensions();
	}
	#endregion

	#region ExternalLinks
	private void WriteExternalLinks()
	{
		for (int i = 0; i < Globals.References.Supbooks.Count; i++)
		{
			WriteExternalLink(i, Globals.References.Supbooks[i]);
		}
	}

	private void WriteExternalLink(int i, TSupBookRecord SupBookRecord)
	{
		if (!SupBookNeedsSaving(SupBookRecord)) return;

		string uri = TOpenXmlWriter.GetFileUri(TOpenXmlNamespaces.ContentTypeaxExternalLink, i + 1);
		DataStream.CreatePart(uri, OpenXmlNamespaces.ExternalLinkPartTemplate);
		DataStream.CreateRelationshipFromUri(TOpenXmlNamespaces.WorkbookURI.ToString(), OpenXmlNamespaces.ExternalLinkRelationshipType);
		DataStream.WriteStartDocument(OpenXmlNamespaces.externalLink, false);
		
		WriteActualExternalLink(SupBookRecord);
		DataStream.WriteFutureStorage(SupBookRecord.FutureStorage);
		DataStream.WriteEndDocument();
	}

	private static bool SupBookNeedsSaving(TSupBookRecord SupBookRecord)
	{
		return SupBookRecord.NeedsSavingXlsx();
	}

	private void WriteActualExternalLink(TSupBookRecord SupBookRecord)
	{
		string OleOrDdeLink = SupBookRecord.OleOrDdeLink;

		if (OleOrDdeLink != null)
		{
			WriteOleOrDDELink(OleOrDdeLink, SupBookRecord);
		}
		else WriteExternalBooks(SupBookRecord);
	}

	#endregion
}
}
