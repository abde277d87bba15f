/*
 * Reads DrawingML elements of an xlsx drawing into TObjectProperties. It covers graphic frames
 * holding charts, chart extensions or web extensions, and pictures with their non-visual
 * properties, locks, hyperlinks, shape properties and transforms. Each reader starts with
 * DataStream on its start tag. A self-closing tag is stepped over; otherwise the reader keeps the
 * raw end name and dispatches children by name until that end element, consuming unknown children
 * whole with GetXml. Calls nest by the element tree, such as ReadGraphicFrame to ReadGraphic to
 * ReadGraphicData to ReadChart, and ReadPic to ReadNvPicPr to ReadCNvPr to ReadHlink.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TXlsxDrawingLoader
	internal partial class TXlsxDrawingLoader
	{
		private void ReadGraphicFrame(TObjectProperties ObjProps, TWorkbookGlobals Globals, TFlxChart Chart)
		{
			//  <xsd:attribute name="macro" type="ST_Macro" use="optional"/>
			//  <xsd:attribute name="fPublished" type="s:ST_TrueFalse" use="optional" default="false"/>
			ObjProps.Macro = DataStream.GetAttribute("macro");
			ObjProps.Published = DataStream.GetAttributeAsBool("fPublished", false);

			// A self-closing element has no children, so NextTag just moves past it and the
			// caller's loop sees the next sibling.
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			// The raw name, prefix included, is kept so the loop below stops at this element's own
			// end tag.
			string graphicFrameEnd = DataStream.RecordRawName();
			// When nothing follows the start tag there are no children to read.
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(graphicFrameEnd) == false)
			{
				// Every case must consume its whole element, or AtEndElement would keep seeing the
				// same record and the loop would not advance.
				switch (DataStream.RecordName())
				{
					case "nvGraphicFramePr":
						ReadNvGraphicFramePr(ObjProps);
						break;
					case "xfrm":
						ReadXfrm(ObjProps);
						break;
					case "graphic":
					// Both the bare and the a:-prefixed spelling of the element are accepted.
					case "a:graphic":
						ObjProps.XlsxExtension = ReadGraphic(Globals, Chart);
						// A frame with no recognised graphic, or one holding a classic chart, gets
						// a rectangle shape type; chartex, color style and web extensions keep the
						// shape type already set.
						if (ObjProps.XlsxExtension == null || ( ObjProps.XlsxExtension.ExtensionType ==  TExtensionType.Chart))
							ObjProps.ShapeOptions.ShapeType = TShapeType.Rect;
						break;

					default:
						// Unknown children are consumed with all their descendants and the text is
						// discarded.
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		/// <summary>
		/// Non-visual frame properties: name, id and hyperlinks go through ReadCNvPr, frame locks
		/// through ReadCNvGraphicFramePr.
		/// </summary>
		private void ReadNvGraphicFramePr(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "cNvPr":
						ReadCNvPr(ObjProps);
						break;
					case "cNvGraphicFramePr":
						ReadCNvGraphicFramePr(ObjProps);
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		private void ReadCNvGraphicFramePr(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "graphicFrameLocks":
					case "a:graphicFrameLocks":
						ReadGraphicFrameLocks(ObjProps);
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		/// <summary>
		/// Only the aspect-ratio lock is kept; FinishTag then moves past the element.
		/// </summary>
		private void ReadGraphicFrameLocks(TObjectProperties ObjProps)
		{
			//<xsd:attribute name="noChangeAspect" type="xsd:boolean" use="optional" default="false"/>
			ObjProps.LockAspectRatio = DataStream.GetAttributeAsBool("noChangeAspect", false);
			DataStream.FinishTag();
		}

		/// <summary>
		/// Returns null for an empty graphic or one without graphicData; if several graphicData
		/// children appear, the last one read is returned.
		/// </summary>
		TXlsxObjectExtension ReadGraphic(TWorkbookGlobals Globals, TFlxChart Chart)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return null;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return null;

			TXlsxObjectExtension Result = null;
			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "graphicData":
					case "a:graphicData":
						Result = ReadGraphicData(Globals, Chart);
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
			return Result; 
		}

		/// <summary>
		/// The uri attribute decides how the payload is read. Classic charts are parsed into a
		/// chart model, chartex and chart color style content is kept as inner XML, web extensions
		/// are loaded through their relationship, and any other uri is skipped and yields null.
		/// </summary>
		TXlsxObjectExtension ReadGraphicData(TWorkbookGlobals Globals, TFlxChart Chart)
		{
			//<xsd:attribute name="uri" type="s:ST_RelationshipId" use="required"/>
			string uri = DataStream.GetAttribute("uri");
			TXlsxObjectExtension Result = null;

			switch (uri)
			{
				case "http://schemas.openxmlformats.org/drawingml/2006/chart":
					Result = ReadChart(Chart, Globals);
					// ReadChart returns null when there is no chart child, and then no extension
					// type is set.
					if (Result != null) Result.ExtensionType = TExtensionType.Chart;
					break;
				case "http://schemas.microsoft.com/office/drawing/2014/chartex":
					Result = new TXlsxObjectExtension();
					Result.ExtensionXML = DataStream.GetInnerXml();
					// One graphicData uri carries two kinds of content; the namespace of the
					// enclosing alternate content picks ChartEx, anything else gives ChartStyle.
					Result.ExtensionType = DataStream.AlternateContentNamespace == "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex" ? TExtensionType.ChartEx : TExtensionType.ChartStyle;
					break;
				case "http://schemas.microsoft.com/office/drawing/2014/relationshipschartColorStyle":
					Result = new TXlsxObjectExtension();
					Result.ExtensionXML = DataStream.GetInnerXml();
					Result.ExtensionType = TExtensionType.ChartColorStyle;
					break;
				case "http://schemas.microsoft.com/office/drawing/2014/webExtension":
					// The web extension is found by relationship id; with no id Result stays null
					// and the frame ends up with a rectangle shape type.
					string r = ReadWebExtensionRef();
					if (!string.IsNullOrEmpty(r))
					{
						// The id is passed to DataStream.ReadAllParts and the result is wrapped in
						// a TXlsxWebExtension.
						Result = new TXlsxWebExtension(DataStream.ReadAllParts(r));
						Result.ExtensionType = TExtensionType.WebExtension;
					}
					break;

				default:
					DataStream.FinishTagAndIgnoreChildren();
					break;
			}
			return Result;
		}

		/// <summary>
		/// Returns the relationship id of the webextension child, or null when the element is empty
		/// or has no such child; with several, the last wins.
		/// </summary>
		string ReadWebExtensionRef()
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return null;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return null;

			string rel = null;
			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "webextension":
						rel = DataStream.GetRelationship("id");
						DataStream.FinishTagAndIgnoreChildren();
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
			return rel;
		}

		/// <summary>
		/// Builds a TXlsxChartSpace from the c:chart child. A chart given by the caller is filled
		/// in place; otherwise a new TFlxChart is made with its own TChartDef tied to res and a
		/// fresh Guid.
		/// </summary>
		TXlsxChartSpace ReadChart(TFlxChart Chart, TWorkbookGlobals Globals)
		{
			TXlsxChartSpace res = null;
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return res;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return res;

			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "chart":
					case "c:chart":
						res = new TXlsxChartSpace();
						res.FlxChart = Chart != null ? Chart : new TFlxChart(Globals, false, new TChartDef(Globals, res, null), Guid.NewGuid());
						// The chart reader is given this loader's DataStream, workbook and record
						// loader, so it reads the chart through the same stream.
						TXlsxChartReader cr = new TXlsxChartReader(DataStream, xls, RecordLoader, this, res.FlxChart, ChartNamespace);
						// The id is read while the stream is still on the c:chart start tag; after
						// FinishTag the attribute would be gone.
						string relid = DataStream.GetRelationship("id");
						cr.ReadChart(relid, res);
						DataStream.FinishTag();
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
			return res;
		}
		/// <summary>
		/// Reads a picture element: non-visual properties, the image fill, shape properties and
		/// style.
		/// </summary>
		private void ReadPic(TObjectProperties ObjProps)
		{
			//  <xsd:attribute name="macro" type="ST_Macro" use="optional"/>
			//  <xsd:attribute name="fPublished" type="s:ST_TrueFalse" use="optional" default="false"/>
			ObjProps.Macro = DataStream.GetAttribute("macro");
			ObjProps.Published = DataStream.GetAttributeAsBool("fPublished", false);

			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string picEnd = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(picEnd) == false)
			{
				switch (DataStream.RecordName())
				{
					case "nvPicPr":
						ReadNvPicPr(ObjProps);
						break;
					case "blipFill":
						ObjProps.BlipFill = ReadBlipFill();
						break;
					case "spPr":
						// Generic mode keeps the bwMode attribute but consumes every child of spPr
						// without storing it.
						ReadSpPr(ObjProps, TSpPrType.Generic);
						break;
					case "style":
						ReadStyle(ObjProps);
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		private void ReadNvPicPr(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string nvPicPrEnd = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(nvPicPrEnd) == false)
			{
				switch (DataStream.RecordName())
				{
					case "cNvPr":
						ReadCNvPr(ObjProps);
						break;
					case "cNvPicPr":
						ReadCNvPicPr(ObjProps);
						break;
					case "nvPr":
						ReadNvPr(ObjProps);
						break;

					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		void ReadCNvPr(TObjectProperties ObjProps)
		{
			// The default namespace is switched to the drawing namespace for these reads and
			// restored in finally, so the caller gets its namespace back even when an invalid id
			// throws.
			String OldDefaultNs = DataStream.DefaultNamespace;
			DataStream.DefaultNamespace = OpenXmlNamespaces.DrawingNamespace;
			try
			{
				// <xsd:attribute name="id" type="ST_DrawingElementId" use="required"/>
				int id = DataStream.GetAttributeAsInt("id", 1025);
				if (id < 3) XlsMessages.ThrowException(XlsErr.ErrInvalidValue);
				ObjProps.XlsxId = id;

				//<xsd:attribute name="name" type="s:ST_Xstring" use="required"/>
				ObjProps.ShapeName = DataStream.GetAttribute("name");

				//<xsd:attribute name="descr" type="s:ST_Xstring" use="optional" default=""/>
				ObjProps.AltText = DataStream.GetAttribute("descr");

				//<xsd:attribute name="hidden" type="xsd:boolean" use="optional" default="false"/>
				ObjProps.FHidden = DataStream.GetAttributeAsBool("hidden", false);

				//<xsd:attribute name="title" type="s:ST_Xstring" use="optional" default=""/>
				ObjProps.Title = DataStream.GetAttribute("title");


				if (DataStream.IsSimpleTag)
				{
					DataStream.NextTag();
					return;
				}
				string end = DataStream.RecordRawName();
				if (DataStream.NextTag() == false) return;

				while (DataStream.AtEndElement(end) == false)
				{
					switch (DataStream.RecordName())
					{
						case "hlinkClick":
							// A click and a hover link may both be present; each is kept in its
							// own property.
							ObjProps.HLinkClick = ReadHlink();
							break;
						case "hlinkHover":
							ObjProps.HLinkHover = ReadHlink();
							break;
						case "extLst":
							ReadcNvPr_ExtLst(ObjProps);
							break;
						default:
							string s = DataStream.GetXml();
							break;
					}
				}
			}
			finally
			{
				DataStream.DefaultNamespace = OldDefaultNs;
			}
		}

		/// <summary>
		/// Extension list inside cNvPr; each ext child is handled by ReadcNvPr_Ext.
		/// </summary>
		void ReadcNvPr_ExtLst(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string extLstEnd = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(extLstEnd) == false)
			{
				switch (DataStream.RecordName())
				{
					case "ext":
						ReadcNvPr_Ext(ObjProps);
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		void ReadcNvPr_Ext(TObjectProperties ObjProps)
		{
			string uri = DataStream.GetAttribute("uri");
			// Any extension other than the legacy one is appended as raw XML to _XlsxNvPrExt, so
			// several unknown ext elements accumulate in document order.
			if (uri != Ooxml.UriAhLegacyShaExt)
			{
				ObjProps._XlsxNvPrExt += DataStream.GetXml();
				return;
			}

			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string lErtEnd = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(lErtEnd) == false)
			{
				switch (DataStream.RecordName())
				{
					case "legacyDrawing":
						// The legacy drawing reference is stored as the raw r:id value, not
						// resolved to a target.
						ObjProps.LegacyId = DataStream.GetAttribute("r:id");
						DataStream.FinishTagAndIgnoreChildren();
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		/// <summary>
		/// Builds a TDrawingHyperlink from an hlinkClick or hlinkHover element and finishes the
		/// tag.
		/// </summary>
		TDrawingHyperlink ReadHlink()
		{
			TDrawingHyperlink link = new TDrawingHyperlink();
			link.Url = null;
			//<attribute ref="r:id" use="optional"/> 
			string id = DataStream.GetRelationship("id");
			// Without a relationship id the link keeps a null Url; it throws only when not in
			// recovery mode and the MissingData error action is set.
			if (string.IsNullOrEmpty(id))
			{
				if (!xls.RecoveryMode && (xls.ErrorActions & TXlsxErrors.MissingData) != 0) XlsMessages.ThrowException(XlsErr.ErrEmptyHlinkID);
			}
			else
			{
				string url;
				// The relationship id is resolved to its external target url.
				url = DataStream.GetExternalLink(id);
				link.Url = url;
			}
			// The base url comes from the workbook's Hlink_Base document property; a value that is
			// not a string becomes null through the as cast.
			if (xls != null) link.BaseUrl = xls.DocumentProperties.GetStandardProperty(TPropertyId.Hlink_Base) as string;

			//<attribute name="invalidUrl" use="optional" type="ST_Xstring" default=""/>
			//<attribute name="tgtFrame" use="optional" type="ST_Xstring" default=""/>
			link.Action = DataStream.GetAttribute("action");
			link.Hint = DataStream.GetAttribute("tooltip");
			link.TargetFrame = DataStream.GetAttribute("tgtFrame");

			//<attribute name="highlightClick" use="optional" type="xsd:boolean" default="0"/>
			//<attribute name="history" use="optional" type="xsd:boolean" default="1"/>
			//<attribute name="endSnd" use="optional" type="xsd:boolean" default="0"/>
			link.HighlightClick = DataStream.GetAttributeAsBool("highlightClick", false);
			// Defaults follow the schema above: history is true when absent, the other two flags
			// false.
			link.AddToHistory = DataStream.GetAttributeAsBool("history", true);
			link.EndsSounds = DataStream.GetAttributeAsBool("endSnd", false);

			DataStream.FinishTag();
			return link;
		}

		/// <summary>
		/// preferRelativeResize is true when the attribute is absent.
		/// </summary>
		private void ReadCNvPicPr(TObjectProperties ObjProps)
		{
			//<xsd:attribute name="preferRelativeResize" type="xsd:boolean" use="optional" default="true"/>
			ObjProps.PreferRelativeSize = DataStream.GetAttributeAsBool("preferRelativeResize", true);

			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "picLocks":
						ReadPicLocks(ObjProps);
						break;
					// Any child other than picLocks, not only extLst, is handed to
					// ReadCNvPicPr_ExtLst, which steps over it when empty and otherwise reads
					// until that child's end tag.
					case "extLst":
					default:
						ReadCNvPicPr_ExtLst(ObjProps);
						break;
				}
			}
		}
		
		void ReadCNvPicPr_ExtLst(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(end) == false)
			{
				// Matching on the local name finds ext whatever prefix it carries.
				switch (DataStream.RecordLocalName())
				{
					case "ext":
						ReadCNvPicPr_Ext(ObjProps);
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		void ReadCNvPicPr_Ext(TObjectProperties ObjProps)
		{
			string uri = DataStream.GetAttribute("uri");
			// Only the creation-id extension is parsed; any other ext is consumed and dropped.
			if (uri != Ooxml.UriCreationId)
			{
				string s = DataStream.GetXml();
				return;
			}

			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "imgProps":
						// imgProps marks the picture as a camera object; its xlFileName goes to
						// FLinkedFmla and its raw r:id to LegacyId.
						ObjProps.IsCameraObject = true;
						ObjProps.FLinkedFmla = DataStream.GetAttribute("xlFileName");
						ObjProps.LegacyId = DataStream.GetAttribute("r:id");
						DataStream.FinishTagAndIgnoreChildren();
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		/// <summary>
		/// Lock attributes go through ReadAGLocking; child elements such as extLst are then
		/// consumed and dropped.
		/// </summary>
		void ReadPicLocks(TObjectProperties ObjProps)
		{
			//<xsd:attribute name="noChangeAspect" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noChangeArrowheads" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noChangeShapeType" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noCrop" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noEditPoints" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noGrp" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noMove" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noResize" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noRot" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noSelect" type="xsd:boolean" use="optional" default="false"/>
			ReadAGLocking(ObjProps);

			//<xsd:choice minOccurs="0" maxOccurs="1">	<xsd:element name="extLst" type="CT_OfficeArtExtensionList"/></xsd:choice>
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string tagEnd = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(tagEnd) == false)
			{
				switch (DataStream.RecordName())
				{
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}

		/// <summary>
		/// Of all lock attributes read here, only noChangeAspect is stored, in LockAspectRatio.
		/// </summary>
		void ReadAGLocking(TObjectProperties ObjProps)
		{
			//<xsd:attribute name="noSelect" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noGrp" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noUngrp" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noRot" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noChangeAspect" type="xsd:boolean" use="optional" default="false"/>
			bool noSelect = DataStream.GetAttributeAsBool("noSelect", false);
			bool noGrp = DataStream.GetAttributeAsBool("noGrp", false);
			bool noUngrp = DataStream.GetAttributeAsBool("noUngrp", false);
			ObjProps.LockAspectRatio = DataStream.GetAttributeAsBool("noChangeAspect", false);
			
			//<xsd:attribute name="noMove" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noResize" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noEditPoints" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noAdjustHandles" type="xsd:boolean" use="optional" default="false"/>
			//<xsd:attribute name="noChangeArrowheads" type="xsd:boolean" use="optional" default="false"/>
			bool noMove = DataStream.GetAttributeAsBool("noMove", false);
			bool noResize = DataStream.GetAttributeAsBool("noResize", false);
			bool noEditPoints = DataStream.GetAttributeAsBool("noEditPoints", false);
			DataStream.GetAttributeAsBool("noAdjustHandles", false);
			bool NoChangeArrowheads = DataStream.GetAttributeAsBool("noChangeArrowheads", false);
			DataStream.GetAttributeAsBool("noChangeShapeType", false);
		}

		/// <summary>
		/// Consumes the nvPr element and its children without keeping any data.
		/// </summary>
		void ReadNvPr(TImageProperties ImgProps)
		{
			string s = DataStream.GetXml();
		}

		/// <summary>
		/// Reads spPr. In Shape mode fills, effects, transform, geometry, line and extensions are
		/// stored; in any other mode only bwMode is stored and each child is consumed.
		/// </summary>
		public void ReadSpPr(TObjectProperties ObjProps, TSpPrType SpPrType)
		{
			//<xsd:attribute name="bwMode" type="s:ST_BlackWhiteMode" use="optional"/>
			String OldDefaultNs = DataStream.DefaultNamespace;
			DataStream.DefaultNamespace = OpenXmlNamespaces.DrawingNamespace;
			try
			{
				// bwMode is converted by GetBwMode and stored as a long shape option, with 0
				// passed as the default value.
				ObjProps.ShapeOptions.ShapeOptions.SetLong(TShapeOption.bWMode, (int)GetBwMode(DataStream.GetAttribute("bwMode")), 0);

				if (DataStream.IsSimpleTag)
				{
					DataStream.NextTag();
					return;
				}
				string spPrEnd = DataStream.RecordRawName();
				if (DataStream.NextTag() == false) return;

				while (DataStream.AtEndElement(spPrEnd) == false)
				{
					//<xsd:sequence>
					//	<xsd:group minOccurs="0" maxOccurs="1" ref="EG_Geometry"/>
					//	<xsd:group minOccurs="0" maxOccurs="1" ref="EG_FillProperties"/>
					//	<xsd:element minOccurs="0" maxOccurs="1" name="ln" type="CT_LineProperties"/>
					//	<xsd:group minOccurs="0" maxOccurs="1" ref="EG_EffectProperties"/>
					//	<xsd:element name="scene3d" type="CT_Scene3D" minOccurs="0" maxOccurs="1"/>
					//	<xsd:element name="sp3d" type="CT_Shape3D" minOccurs="0" maxOccurs="1"/>
					//	<xsd:element name="extLst" type="CT_OfficeArtExtensionList" minOccurs="0" maxOccurs="1"/>
					//</xsd:sequence>			

					//Geometry comes before fill and line, and is mutually exclusive, so we can reuse the same place.
					TFillStyle sFill;
					if (SpPrType == TSpPrType.Shape)
					{
						// Fill and effect groups are tried before the named switch; a true return
						// means the element was read, so continue moves on to the next child.
						if (ReadEG_Fill(out sFill))
						{
							// A no-fill style still creates a shape fill, with its first flag cleared
							// to mark it as empty.
							if (sFill != null) ObjProps.ShapeFill = new TShapeFill(!(sFill is TNoFill), sFill);
							continue;
						}
						// The effect style is parsed straight into ObjProps.FEffectStyle through
						// the ref parameter.
						if (ParseEffectStyle(ref ObjProps.FEffectStyle))
						{
							continue;
						}
					}

					switch (DataStream.RecordName())
					{
						case "xfrm":
							if (SpPrType == TSpPrType.Shape) ReadXfrm(ObjProps);
							else 
								DataStream.GetXml();
							break;
						case "custGeom":
							if (SpPrType == TSpPrType.Shape) ReadCustGeom(ObjProps);
							else 
								DataStream.GetXml();
							break;
						case "prstGeom":
							if (SpPrType == TSpPrType.Shape) ReadPrstGeom(ObjProps);
							else 
								DataStream.GetXml();
							break;
						case "ln":
							// The line is read into FShapeLine by reference; false marks it as a
							// visible line, unlike the hidden line read in ReadHiddenLine.
							if (SpPrType == TSpPrType.Shape) ReadLn(ref ObjProps.FShapeLine, false);
							else 
								DataStream.GetXml();
							break;
						case "extLst":
							if (SpPrType == TSpPrType.Shape) ReadSpPr_ExtLst(ObjProps);
							else 
								DataStream.GetXml();
							break;
						default:
							DataStream.GetXml();
							break;
					}
				}
			}
			finally
			{
				DataStream.DefaultNamespace = OldDefaultNs;
			}
		}
		
		void ReadSpPr_ExtLst(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string spPrEnd = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(spPrEnd) == false)
			{
				switch (DataStream.RecordName())
				{
					case "ext":
						ReadSpPr_Ext(ObjProps);
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}


		/// <summary>
		/// The uri selects one of three extensions, read by ReadShadowObscured, ReadHiddenFill or
		/// ReadHiddenLine; any other ext is consumed and dropped.
		/// </summary>
		void ReadSpPr_Ext(TObjectProperties ObjProps)
		{
			string uri = DataStream.GetAttribute("uri");
			switch (uri)
			{
				case "{91240B29-F687-4F45-9708-019B960494DF}":
					ReadShadowObscured(ObjProps);
					return;
				case "{AF507438-7753-43E0-B8FC-AC1667EBCBE1}":
					ReadHiddenFill(ObjProps);
					return;
				case "{C807C97D-BFC1-408E-A445-0C87EB9F89A2}":
					ReadHiddenLine(ObjProps);
					return;
			}
			string s = DataStream.GetXml();
		}

		void ReadShadowObscured(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "useShapeAndTextEffects":
						// HasObscuredLine takes the val attribute, false when absent.
						ObjProps.ShapeOptions.ShapeOptions.SetBool(TShapeOption.HasObscuredLine, DataStream.GetAttributeAsBool("val", false), false);
						DataStream.FinishTagAndIgnoreChildren();
						break;
					default:
						string s = DataStream.GetXml();
						break;
				}
			}
		}
		void ReadHiddenLine(TObjectProperties ObjProps)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string end = DataStream.RecordRawName();
			if (DataStream.NextTag() == false) return;

			while (DataStream.AtEndElement(end) == false)
			{
				switch (DataStream.RecordName())
				{
					case "ln":
						// The hidden line is used only when no visible line was read; an existing
						// visible line keeps priority and the hidden one is skipped.
						if (IsEmptyLine(ObjProps.FShapeLine))
						{
							// FForceNoLine must be computed before ReadLn overwrites FShapeLine;
							// it is true when there was no line or style, or the line had an
							// explicit TNoFill, and false when only HasLine was off.
							ObjProps.FForceNoLine = ObjProps.FShapeLine == null || ObjProps.FShapeLine.LineStyle == null || ObjProps.FShapeLine.LineStyle.Fill is TNoFill;
							ObjProps.FIsHiddenLine = true;
							ReadLn(ref ObjProps.FShapeLine, true);
						}
						else
						{
							string s = DataStream.GetXml();
						}
						break;
					default:
						string s2 = DataStream.GetXml();
						break;
				}
			}
		}

		/// <summary>
		/// A line is empty when it, its style or its fill is null, when the fill is TNoFill, or
		/// when HasLine is false.
		/// </summary>
		private static bool IsEmptyLine(TShapeLine shapeLine)
		{
			if (shapeLine == null || shapeLine.LineStyle == null) return true;
			if (shapeLine.LineStyle.Fill == null || shapeLine.LineStyle.Fill is TNoFill) return true;
			return !shapeLine.HasLine;
		}
		
		/// <summary>
		/// A fill is empty when it or its style is null, when the style is TNoFill, or when HasFill
		/// is false.
		/// </summary>
		private bool IsEmptyFill(TShapeFill shapeFill)
		{
			if (shapeFill == null || shapeFill.FillStyle == null) return true;
			if (shapeFill.FillStyle is TNoFill) return true;
			return !shapeFill.HasFill;
		}

		/// <summary>
		/// Reads a transform: flips and rotation from attributes, then offset and extent of the
		/// shape and of its children.
		/// </summary>
		void ReadXfrm(TObjectProperties ObjProps)
		{
			//<xsd:attribute name="rot" type="ST_Angle" default="0"/>
			//<xsd:attribute name="flipH" type="xsd:boolean" default="0"/>
			//<xsd:attribute name="flipV" type="xsd:boolean" default="0"/>
			String OldDefaultNs = DataStream.DefaultNamespace;
			DataStream.DefaultNamespace = OpenXmlNamespaces.DrawingNamespace;
			try
			{
				TShapeProperties shProps = ObjProps.ShapeOptions;
				shProps.FlipH = DataStream.GetAttributeAsBool("flipH", false);
				shProps.FlipV = DataStream.GetAttributeAsBool("flipV", false);
				double rot = DataStream.GetAttributeAsAngle("rot", 0);
				// Rotation changes sign when exactly one axis is flipped: flipH with rot of 30
				// degrees stores -30, while flipping both, or neither, keeps 30.
				if (shProps.FlipH ^ shProps.FlipV)
				{
					//I have checked this empirically.
					rot = -rot;
				}
				// The angle is stored as a 16.16 fixed point rotation option.
				shProps.ShapeOptions.Set1616(TShapeOption.Rotation, rot, ShRotation1616.Fixed_1616);

				if (DataStream.IsSimpleTag)
				{
					DataStream.NextTag();
					return;
				}
				string picEnd = DataStream.RecordRawName();
				if (DataStream.NextTag() == false) return;

				while (DataStream.AtEndElement(picEnd) == false)
				{
					switch (DataStream.RecordName())
					{
						case "off":
							// Each point or size is built from the attributes, then FinishTag
							// moves past the element.
							ObjProps.Offs = ReadPoint();
							DataStream.FinishTag();
							break;
						case "ext":
							ObjProps.Ext = ReadSize();
							DataStream.FinishTag();
							break;
						case "chOff":
							ObjProps.ChOffs = ReadPoint();
							DataStream.FinishTag();
							break;
						case "chExt":
							ObjProps.ChExt = ReadSize();
							DataStream.FinishTag();
							break;
						default:
							string s = DataStream.GetXml();
							break;
					}
				}
			}
			finally
			{
				DataStream.DefaultNamespace = OldDefaultNs;
			}
		}

		TDrawingPoint ReadPoint()
		{
			// A missing x or y attribute becomes coordinate 0.
			return new TDrawingPoint(DataStream.GetAttributeAsDrawingCoord("x", new TDrawingCoordinate(0)),
									 DataStream.GetAttributeAsDrawingCoord("y", new TDrawingCoordinate(0)));
		}

	}
	#endregion
}
