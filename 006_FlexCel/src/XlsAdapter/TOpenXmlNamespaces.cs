/*
 * Holds the fixed strings for reading and writing Office Open XML spreadsheet packages: part URIs,
 * content types, relationship types and XML namespaces. Strings that differ between strict and
 * transitional are split into a root per variant and a shared suffix, and an instance field
 * receives the joined result from GetStrictOrTransitionalNamespace. The two filled instances are
 * created once in the static fields at the end. Everything else is a constant or static Uri that
 * is the same for both variants and stays out of the conversion maps, so TransitionalToStrict and
 * StrictToTransitional return the empty string for it.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	// ReSharper disable RedundantCommaInArrayInit
	internal partial class TOpenXmlNamespaces
	{
		/// <summary>
		/// Set once by the constructor. It tells which root set the instance's fields were built
		/// from.
		/// </summary>
		internal readonly bool IsStrict;
		#region Main

		/// <summary>
		/// Shared by both variants and appended to the spreadsheet root, so the strict and
		/// transitional MainNamespace values differ only in the root part.
		/// </summary>
		private const string MainNamespaceDelta = "main";
		/// <summary>
		/// Null until the factory runs. In the shared instances it holds the full main spreadsheet
		/// namespace, which TableNamespace also receives.
		/// </summary>
		public string MainNamespace;

		//Strict names ...
		// ReSharper disable UnusedMember.Local
		private const string RootSpreadStrict = "http://purl.oclc.org/ooxml/spreadsheetml/";
		/// <summary>
		/// The strict office and package roots have identical text, so anything built on
		/// RootPackageStrict ends up under the office root.
		/// </summary>
		private const string RootOfficeStrict = "http://purl.oclc.org/ooxml/officeDocument/";
		private const string RootDrawingStrict = "http://purl.oclc.org/ooxml/drawingml/";
		private const string RootPackageStrict = "http://purl.oclc.org/ooxml/officeDocument/";

		//...and transitional names
		private const string RootSpreadTransitional = "http://schemas.openxmlformats.org/spreadsheetml/2006/";
		/// <summary>
		/// Unlike the strict pair, the transitional office and package roots are different strings.
		/// </summary>
		private const string RootOfficeTransitional = "http://schemas.openxmlformats.org/officeDocument/2006/";
		private const string RootDrawingTransitional = "http://schemas.openxmlformats.org/drawingml/2006/";
		private const string RootPackageTransitional = "http://schemas.openxmlformats.org/package/2006/";
		// ReSharper restore UnusedMember.Local

		#endregion

		#region Relationship

		private const string documentRelationshipTypeDelta = "relationships/officeDocument";
		/// <summary>
		/// Literal copies of what the factory builds from each office root plus
		/// documentRelationshipTypeDelta, usable without an instance. They only stay equal if they
		/// are edited together with the roots or the delta.
		/// </summary>
		public const string documentRelationshipTypeStrict = "http://purl.oclc.org/ooxml/officeDocument/relationships/officeDocument";
		public const string documentRelationshipTypeTransitional = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
		public string documentRelationshipType;

		/// <summary>
		/// Like the other private suffix constants, it is appended to the chosen variant's office
		/// root. Code uses the resulting field, never the suffix alone.
		/// </summary>
		private const string sharedStringsRelationshipTypeDelta = "relationships/sharedStrings";
		public string sharedStringsRelationshipType;

		private const string stylesRelationshipTypeDelta = "relationships/styles";
		public string stylesRelationshipType;

		private const string sheetMetadataRelationshipTypeDelta = "relationships/sheetMetadata";
		public string sheetMetadataRelationshipType;

		/// <summary>
		/// The externalLinkPath suffix differs from ExternalLinkRelationshipTypeDelta further down.
		/// Both are registered, under different enum values.
		/// </summary>
		private const string externalRelationshipTypeDelta = "relationships/externalLinkPath";
		public string externalRelationshipType;

		private const string imageRelationshipTypeDelta = "relationships/image";
		public string imageRelationshipType;

		/// <summary>
		/// Same text for both variants and absent from both maps, so converting it yields the empty
		/// string.
		/// </summary>
		public const string hdphotoRelationshipType = "http://schemas.microsoft.com/office/2007/relationships/hdphoto";

		private const string themeRelationshipTypeDelta = "relationships/theme";
		public string themeRelationshipType;

		/// <summary>
		/// Fixed for both variants and outside the maps.
		/// </summary>
		public const string xlPathMissing = "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing";

		/// <summary>
		/// Has no trailing slash, so the field is the office root followed by relationships. That
		/// string is a prefix of the relationship types, but the maps match whole strings, so it is
		/// its own entry.
		/// </summary>
		private const string RelationshipNamespaceDelta = "relationships";
		public string RelationshipNamespace;
		#endregion

		#region Macro

		//Macro
		public const string MacroNamespace = "http://schemas.microsoft.com/office/excel/2006/main";

		#endregion

		#region Drawing

		/// <summary>
		/// Same suffix text as MainNamespaceDelta; only the drawing root keeps the two joined
		/// results apart.
		/// </summary>
		private const string DrawingNamespaceDelta = "main";
		public string DrawingNamespace;

		/// <summary>
		/// Equal to what the factory builds for DrawingNamespace in each variant, for code that
		/// holds no instance.
		/// </summary>
		internal const string DrawingNamespaceStrict = "http://purl.oclc.org/ooxml/drawingml/main";
		internal const string DrawingNamespaceTransitional = "http://schemas.openxmlformats.org/drawingml/2006/main";

		/// <summary>
		/// Appended to the drawing root.
		/// </summary>
		private const string SpreadsheetDrawingNamespaceDelta = "spreadsheetDrawing";
		public string SpreadsheetDrawingNamespace;
		#endregion

		#region Encryption

		//Encryption
		public const string MarkupCompatNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";
		public const string KeyEncryptorPasswordNamespace = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";
		public const string EncryptionNamespace = "http://schemas.microsoft.com/office/2006/encryption";
		#endregion

		#region Charts

		/// <summary>
		/// The ChartNamespaceStrict and ChartNamespaceTransitional constants below join the roots
		/// with a literal "chart". They do not use this suffix constant, so changing it would not
		/// update them.
		/// </summary>
		private const string ChartNamespaceDelta = "chart";
		public string ChartNamespace;

		public const string ChartNamespaceStrict = RootDrawingStrict + "chart";
		public const string ChartNamespaceTransitional = RootDrawingTransitional + "chart";

		private const string ChartDrawingNamespaceDelta = "chartDrawing";
		public string ChartDrawingNamespace;

		/// <summary>
		/// The content type is fixed, and only the relationship type below changes with the
		/// variant.
		/// </summary>
		public const string ChartDrawingContentType = "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";
		private const string ChartDrawingRelationshipTypeDelta = "relationships/chartUserShapes";
		public string ChartDrawingRelationshipType;
		#endregion

		#region General

		//general
		internal static readonly Uri WorkbookURI = new Uri("/xl/workbook.xml", UriKind.Relative);
		/// <summary>
		/// Four content types for the workbook part: plain, macro-enabled, template and
		/// macro-enabled template. The choice among them is made elsewhere.
		/// </summary>
		internal const string WorkbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
		internal const string WorkbookMacroEnabledContentType = "application/vnd.ms-excel.sheet.macroEnabled.main+xml";
		internal const string WorkbookTemplateContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";
		internal const string WorkbookMacroEnabledTemplateContentType = "application/vnd.ms-excel.template.macroEnabled.main+xml";

		/// <summary>
		/// Shared strings part and its content type, identical for both variants.
		/// </summary>
		internal static readonly Uri SSTURI = new Uri("/xl/sharedStrings.xml", UriKind.Relative);
		internal const string SSTContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";


		/// <summary>
		/// The part URI and content type are fixed, while ConnectionsRelationshipType is filled per
		/// variant by the factory.
		/// </summary>
		internal static readonly Uri ConnectionsURI = new Uri("/xl/connections.xml", UriKind.Relative);
		internal const string ConnectionsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml";
		private const string ConnectionsRelationshipTypeDelta = "relationships/connections";
		internal string ConnectionsRelationshipType;

		internal static readonly Uri XmlMapURI = new Uri("/xl/xmlMaps.xml", UriKind.Relative);
		/// <summary>
		/// Plain application/xml, the same text as CustomXmlDataContentType and the
		/// user-customization and custom UI content types.
		/// </summary>
		internal const string XmlMapContentType = "application/xml";
		private const string XmlMapRelationshipTypeDelta = "relationships/xmlMaps";
		internal string XmlMapRelationshipType;

		/// <summary>
		/// Has no leading slash and no extension, so it is a prefix rather than a complete part
		/// name.
		/// </summary>
		internal static readonly Uri QueryTableBaseURI = new Uri("xl/queryTables/queryTable", UriKind.Relative);
		internal const string QueryTableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.queryTable+xml";
		private const string QueryTableRelationshipTypeDelta = "relationships/queryTable";
		public string QueryTableRelationshipType;


		/// <summary>
		/// Always built from the transitional office root, even when writing strict. Its text
		/// differs from documentRelationshipTypeTransitional.
		/// </summary>
		internal static readonly string DataModelRelationshipType = RootOfficeTransitional + "relationships/model";

		/// <summary>
		/// Styles part and content type, identical for both variants.
		/// </summary>
		internal static readonly Uri StylesURI = new Uri("/xl/styles.xml", UriKind.Relative);
		internal const string StylesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
		/// <summary>
		/// ThemeURI and ThemeXlsURI hold the same path, one with and one without the leading slash.
		/// </summary>
		internal static readonly Uri ThemeURI = new Uri("/xl/theme/theme1.xml", UriKind.Relative);

		internal static readonly Uri ThemeXlsURI = new Uri("xl/theme/theme1.xml", UriKind.Relative);

		internal const string ThemeContentType = "application/vnd.openxmlformats-officedocument.theme+xml";

		/// <summary>
		/// The macro project's URI, relationship type and content type are the same text in both
		/// variants.
		/// </summary>
		internal static readonly Uri VBAURI = new Uri("/xl/vbaProject.bin", UriKind.Relative);
		internal const string VBARelationshipType = "http://schemas.microsoft.com/office/2006/relationships/vbaProject";
		internal const string VBAContentType = "application/vnd.ms-office.vbaProject";

		//Docprops
		internal static readonly Uri CoreFilePropsURI = new Uri("/docProps/core.xml", UriKind.Relative);
		/// <summary>
		/// Built on the transitional package root even when strict is chosen, and not registered in
		/// the maps.
		/// </summary>
		internal const string CoreFilePropsRelationshipType = RootPackageTransitional + @"relationships/metadata/core-properties";
		internal const string CoreFilePropsContentType = "application/vnd.openxmlformats-package.core-properties+xml";
		internal const string CoreFilePropsNamespace = RootPackageTransitional + "metadata/core-properties";

		internal const string CtrlPropsRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp";
		/// <summary>
		/// Held as a plain string prefix, not a Uri.
		/// </summary>
		internal const string CtrlPropsBaseURI = "/xl/ctrlProps/ctrlProp";
		internal const string CtrlPropsContentType = "application/vnd.ms-excel.controlproperties+xml";
		/// <summary>
		/// Fixed namespaces, the same for both variants.
		/// </summary>
		internal const string PurlElementsNamespace = "http://purl.org/dc/elements/1.1/";
		internal const string DcTermsNamespace = "http://purl.org/dc/terms/";

		/// <summary>
		/// The standard XML Schema instance namespace.
		/// </summary>
		internal const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

		internal static readonly Uri ExtendedFilePropsURI = new Uri("/docProps/app.xml", UriKind.Relative);

		/// <summary>
		/// The two variants spell this suffix differently, camel case against hyphenated, so it
		/// cannot be one shared suffix. The factory receives the matching spelling as a parameter.
		/// </summary>
		private const string ExtendedFilePropsStrict = "extendedProperties";
		private const string ExtendedFilePropsTransitional = "extended-properties";

		/// <summary>
		/// Office root, then relationships/, then the variant's suffix.
		/// </summary>
		internal string ExtendedFilePropsRelationshipType;
		/// <summary>
		/// Uses the hyphenated spelling whichever variant is written.
		/// </summary>
		internal const string ExtendedFilePropsContentType = "application/vnd.openxmlformats-officedocument.extended-properties+xml";

		/// <summary>
		/// Office root plus the variant's suffix, with no relationships/ segment.
		/// </summary>
		internal string ExtendedFilePropsNamespace;

		private const string PropertiesVTypeNamespaceDelta = "docPropsVTypes";
		internal string PropertiesVTypeNamespace;

		/// <summary>
		/// Compile-time joins equal to what the factory builds for PropertiesVTypeNamespace.
		/// </summary>
		public const string PropertiesVTypeNamespaceStrict = RootOfficeStrict + "docPropsVTypes";
		public const string PropertiesVTypeNamespaceTransitional = RootOfficeTransitional + "docPropsVTypes";

		/// <summary>
		/// Same split as the extended-properties suffixes: different spelling per variant, passed
		/// to the factory.
		/// </summary>
		private const string CustomFilePropsStrict = "customProperties";
		private const string CustomFilePropsTransitional = "custom-properties";

		internal static readonly Uri CustomFilePropsURI = new Uri("/docProps/custom.xml", UriKind.Relative);
		internal string CustomFilePropsRelationshipType;
		/// <summary>
		/// Hyphenated, whichever variant is written.
		/// </summary>
		internal const string CustomFilePropsContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";

		internal string CustomFilePropsNamespace;

		//CustomUI
		internal const string WebExtensionTaskPanesRelationshipType = "http://schemas.microsoft.com/office/2011/relationships/webextensiontaskpanes";
		/// <summary>
		/// Web extension strings are fixed for both variants.
		/// </summary>
		internal const string WebExtensionTaskPanesContentType = "application/vnd.ms-office.webextensiontaskpanes+xml";
		internal const string WebExtensionRelationshipType = "http://schemas.microsoft.com/office/2011/relationships/webextension";
		internal const string WebExtensionContentType = "application/vnd.ms-office.webextension+xml";

		//Custom XML Data
		private const string CustomXmlDataRelationshipTypeDelta = "relationships/customXml";
		/// <summary>
		/// The factory joins the office root with relationships/customXml.
		/// </summary>
		internal string CustomXmlDataRelationshipType;
		internal const string CustomXmlDataContentType = "application/xml";

		private const string CustomXmlDataPropsRelationshipTypeDelta = "relationships/customXmlProps";
		internal string CustomXmlDataPropsRelationshipType;
		internal const string CustomXmlDataPropsContentType = "application/vnd.openxmlformats-officedocument.customXmlProperties+xml";

		private const string CustomXmlDataPropsNamespaceDelta = "customXmlDataProps";
		internal string CustomXmlDataPropsNamespace;

		/// <summary>
		/// Composes step by step: CustomXmlPropsBaseFilename is itemProps, CustomXmlBaseURI is
		/// /customXml/item and CustomXmlPropsBaseURI is /customXml/itemProps. Changing
		/// CustomXmlBaseFilename changes all three.
		/// </summary>
		internal const string CustomXmlBaseFilename = "item";
		internal const string CustomXmlPropsBaseFilename = CustomXmlBaseFilename + "Props";

		internal const string CustomXmlBaseURI = "/customXml/" + CustomXmlBaseFilename;
		internal const string CustomXmlPropsBaseURI = "/customXml/" + CustomXmlPropsBaseFilename;

		private const string CustomXmlNamespaceDelta = "customXml";
		internal string CustomXmlNamespace;
		/// <summary>
		/// Compile-time joins matching the factory's CustomXmlNamespace for each variant.
		/// </summary>
		public const string CustomXmlNamespaceStrict = RootOfficeStrict + "customXml";
		public const string CustomXmlNamespaceTransitional = RootOfficeTransitional + "customXml";

		/// <summary>
		/// Fixed strings, not part of the strict and transitional split.
		/// </summary>
		internal const string CustomDataRelationshipType = "http://schemas.microsoft.com/office/2007/relationships/customData";
		internal const string CustomDataPropsRelationshipType = "http://schemas.microsoft.com/office/2007/relationships/customDataProps";
		internal const string CustomDataPropsContentType = "application/vnd.ms-excel.customDataProperties+xml";

		internal const string BinaryContentType = "application/binary";

		//Printer Settings
		internal const string PrinterSettingsBaseURI = "/xl/printerSettings/printerSettings";
		private const string PrinterSettingsRelationshipTypeDelta = "relationships/printerSettings";
		internal string PrinterSettingsRelationshipType;
		/// <summary>
		/// Unlike most content types here, it has no +xml ending.
		/// </summary>
		internal const string PrinterSettingsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";


		//pivot
		internal const string PivotCacheDefBaseURI = "/xl/pivotCache/pivotCacheDefinition";
		private const string PivotCacheDefRelationshipTypeDelta = "relationships/pivotCacheDefinition";
		internal string PivotCacheDefRelationshipType;
		internal const string PivotCacheDefContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml";

		internal const string PivotTableBaseURI = "/xl/pivotTables/pivotTable";
		private const string PivotTableRelationshipTypeDelta = "relationships/pivotTable";
		internal string PivotTableRelationshipType;
		internal const string PivotTableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml";

		//slicerCache (Cache is outside table is shared among different tables)
		internal const string SlicerBaseURI = "/xl/slicers/slicer";
		/// <summary>
		/// Slicer and slicer cache strings are fixed for both variants.
		/// </summary>
		internal const string SlicerRelationshipType = "http://schemas.microsoft.com/office/2007/relationships/slicer";
		internal const string SlicerContentType = "application/vnd.ms-excel.slicer+xml";
		internal const string SlicerID = "http://schemas.microsoft.com/office/drawing/2010/slicer"; //Different IDS for the ext tag
		internal const string TableSlicerID = "http://schemas.microsoft.com/office/drawing/2012/slicer";
		internal const string SlicerCacheBaseURI = "/xl/slicerCaches/slicerCache";
		internal const string SlicerCacheRelationshipType = "http://schemas.microsoft.com/office/2007/relationships/slicerCache";
		internal const string SlicerCacheContentType = "application/vnd.ms-excel.slicerCache+xml";

		internal const string TimelineBaseURI = "/xl/timelines/timeline";
		/// <summary>
		/// Timeline and timeline cache strings are fixed for both variants.
		/// </summary>
		internal const string TimelineRelationshipType = "http://schemas.microsoft.com/office/2011/relationships/timeline";
		internal const string TimelineContentType = "application/vnd.ms-excel.timeline+xml";
		internal const string TimelineCacheBaseURI = "/xl/timelineCaches/timelineCache";
		internal const string TimelineCacheRelationshipType = "http://schemas.microsoft.com/office/2011/relationships/timelineCache";
		internal const string TimelineCacheContentType = "application/vnd.ms-excel.timelineCache+xml";

		//tables
		internal string TableNamespace;
		/// <summary>
		/// Base path without extension, for table parts.
		/// </summary>
		internal const string TableBaseURI = "/xl/tables/table";
		private const string TableRelationshipTypeDelta = "relationships/table";
		internal string TableRelationshipType;
		internal const string TableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml";

		//Hyperlinks
		private const string HyperlinkRelationshipTypeDelta = "relationships/hyperlink";
		/// <summary>
		/// Only a relationship type is defined for hyperlinks, with no base URI or content type.
		/// </summary>
		internal string HyperlinkRelationshipType;

		//Comments
		internal const string CommentsBaseURI = "/xl/comments";
		private const string CommentsRelationshipTypeDelta = "relationships/comments";
		internal string CommentsRelationshipType;
		internal const string CommentsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";

		//Drawings
		internal const string DrawingBaseURI = "/xl/drawings/";
		private const string DrawingRelationshipTypeDelta = "relationships/drawing";
		internal string DrawingRelationshipType;
		internal const string DrawingContentType = "application/vnd.openxmlformats-officedocument.drawing+xml";

		/// <summary>
		/// Relative Uri without a leading slash, like ThemeXlsURI.
		/// </summary>
		internal static readonly Uri ThemeManagerXlsURI = new Uri("xl/theme/themeManager.xml", UriKind.Relative);
		internal const string ThemeManagerContentType = "application/vnd.openxmlformats-officedocument.themeManager+xml";

		//Worksheets
		internal const string WorksheetBaseURI = "/xl/worksheets/";
		private const string WorksheetRelationshipTypeDelta = "relationships/worksheet";
		internal string WorksheetRelationshipType;
		internal const string WorksheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";

		//Macrosheets
		internal const string MacrosheetBaseURI = "/xl/macrosheets/";
		internal const string MacrosheetRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/xlMacrosheet";
		internal const string MacrosheetContentType = "application/vnd.ms-excel.macrosheet+xml";

		//Intl. Macrosheets
		internal const string IntMacrosheetBaseURI = "/xl/macrosheets/";
		internal const string IntMacrosheetRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/xlIntlMacrosheet";
		internal const string IntMacrosheetContentType = "application/vnd.ms-excel.intlmacrosheet+xml";

		//Dialogsheets
		internal const string DialogsheetBaseURI = "/xl/dialogsheets/";
		private const string DialogsheetRelationshipTypeDelta = "relationships/dialogsheet";
		internal string DialogsheetRelationshipType;

		internal const string DialogsheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.dialogsheet+xml";

		//Chartsheets
		internal const string ChartsheetBaseURI = "/xl/chartsheets/";
		private const string ChartsheetRelationshipTypeDelta = "relationships/chartsheet";
		internal string ChartsheetRelationshipType;
		internal const string ChartsheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";

		//Charts
		private const string ChartRelationshipTypeDelta = "relationships/chart";
		internal string ChartRelationshipType;
		internal const string ChartContentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";

		//Links
		internal const string ExternalLinkBaseURI = "/xl/externalLinks/";
		private const string ExternalLinkRelationshipTypeDelta = "relationships/externalLink";
		internal string ExternalLinkRelationshipType;
		internal const string ExternalLinkContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml";

		//OleObjects
		private const string OleRelationshipTypeDelta = "relationships/oleObject";
		internal string OleRelationshipType;
		/// <summary>
		/// Fixed relationship types shared by both variants.
		/// </summary>
		internal const string ShapeXmlRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/shapeXml";
		internal const string PictureXmlRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/pictureXml";

		//User customizations
		internal const string UserCustomizationsURI = "/userCustomization/customUI.xml";
		/// <summary>
		/// Differs from CustomUIRelationshipType.
		/// </summary>
		internal const string UserCustomizationsRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/ui/userCustomization";
		internal const string UserCustomizationsContentType = "application/xml";

		/// <summary>
		/// Has no leading slash, unlike UserCustomizationsURI.
		/// </summary>
		internal const string CustomUIURI = "customUI/customUI.xml";
		internal const string CustomUIRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/ui/extensibility";
		internal const string CustomUIContentType = "application/xml";

		//thumbnail
		private const string ThumbnailRelationshipTypeDelta = "relationships/metadata/thumbnail";
		public string ThumbnailRelationshipType;

		/// <summary>
		/// VML strings are fixed. LegDrawRelationshipType is a literal on the transitional office
		/// root even for strict, and it is not in the maps.
		/// </summary>
		internal const string LegDrawMainNamespace = "urn:schemas-microsoft-com:vml";
		internal const string LegDrawOfficeNamespace = "urn:schemas-microsoft-com:office:office";
		internal const string LegDrawExcelNamespace = "urn:schemas-microsoft-com:office:excel";
		internal const string LegDrawBaseURI = "/xl/drawings/vmlDrawing"; 
		internal const string LegDrawRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
		internal const string LegDrawContentType = "application/vnd.openxmlformats-officedocument.vmlDrawing";

		/// <summary>
		/// Three fixed brace-wrapped identifier strings, the same for both variants.
		/// </summary>
		internal const string LegacyObjectWrapperGuid = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
		internal const string ImgPropsId = "{BEBA8EAE-BF5A-486C-A8C5-ECC9F3942E4B}";
		internal const string SVGBlipId = "{96DAC541-7B7A-43D3-8B79-37D633B846F1}";

		//Backwards compatibility nodes
		internal const string Excel2010MainNamespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
		internal const string Excel2010DrawingNamespace = "http://schemas.microsoft.com/office/drawing/2010/main";
		internal const string Excel2013MainNamespace = "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main";
		internal const string Excel2013TimelineNamespace = "http://schemas.microsoft.com/office/drawing/2012/timeslicer";
		internal const string Excel2013WebExtensionNamespace = "http://schemas.microsoft.com/office/webextensions/webextension/2010/11";
		internal const string Excel2010ChartStyleNamespace = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";
		internal const string Excel2012ChartStyleNamespace = "http://schemas.microsoft.com/office/drawing/2012/chart";

		internal const string DrawingSVGNamespace = "http://schemas.microsoft.com/office/drawing/2016/SVG/main";

		//SingleCells
		internal const string TableSingleCellsBaseURI = "/xl/tables/tableSingleCells";
		/// <summary>
		/// Internal rather than private, unlike the other suffix constants, so code outside this
		/// class can read it.
		/// </summary>
		internal const string TableSingleCellsRelationshipTypeDelta = "relationships/tableSingleCells";
		internal string TableSingleCellsRelationshipType;
		internal const string TableSingleCellsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.tableSingleCells+xml";
		#endregion

		/// <summary>
		/// Built once during type initialization. The factory reads only constants, so it does not
		/// depend on the static Uri and string fields above being initialized first.
		/// </summary>
		private static readonly TOpenXmlNamespaces StrictNamespaces = GetStrictOrTransitionalNamespace(
			true,
			RootSpreadStrict, RootOfficeStrict, RootDrawingStrict, RootPackageStrict,
			CustomFilePropsStrict, ExtendedFilePropsStrict
		);

		/// <summary>
		/// The transitional counterpart. Conversions look strings up in one of these two instances
		/// and read the result from the other.
		/// </summary>
		private static readonly TOpenXmlNamespaces TransitionalNamespaces = GetStrictOrTransitionalNamespace(
			false,
			RootSpreadTransitional, RootOfficeTransitional, RootDrawingTransitional, RootPackageTransitional,
			CustomFilePropsTransitional, ExtendedFilePropsTransitional
		);

		// ReSharper restore RedundantCommaInArrayInit
	}
}
