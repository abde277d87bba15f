/*
 * Lists the namespace and relationship-type kinds as implicit values, starting with MainNamespace
 * at 0 and rising by one per member. Inserting a member in the middle shifts every later value.
 */
namespace FlexCel.XlsAdapter
{
	internal enum TOfficeNamespace {
		MainNamespace,
		DocumentRelationshipType,
		SharedStringsRelationshipType,
		StylesRelationshipType,
		SheetMetadataRelationshipType,
		ExternalRelationshipType,
		ImageRelationshipType,
		HDPhotoRelationshipType,
		ThemeRelationshipType,
		RelationshipNamespace,
		DrawingNamespace,
		SpreadsheetDrawingNamespace,
		ChartNamespace,
		ChartDrawingNamespace,
		ChartDrawingRelationshipType,
		ConnectionsRelationshipType,
		XmlMapRelationshipType,
		QueryTableRelationshipType,
		ExtendedFilePropsNamespace,
		ExtendedFilePropsRelationshipType,
		PropertiesVTypeNamespace,
		CustomFilePropsNamespace,
		CustomFilePropsRelationshipType,
		CustomXmlDataRelationshipType,
		CustomXmlDataPropsRelationshipType,
		CustomXmlDataPropsNamespace,
		CustomXmlNamespace,
		PrinterSettingsRelationshipType,
		PivotCacheDefRelationshipType,
		PivotTableRelationshipType,
		TableNamespace,
		TableRelationshipType,
		HyperlinkRelationshipType,
		CommentsRelationshipType,
		DrawingRelationshipType,
		WorksheetRelationshipType,
		DialogsheetRelationshipType,
		ChartsheetRelationshipType,
		ChartRelationshipType,
		ExternalLinkRelationshipType,
		OleRelationshipType,
		ThumbnailRelationshipType,
		TableSingleCellsRelationshipType,

		/// <summary>
		/// LastNamespace follows the 43 real members, so its value is 43, the count of members
		/// before it. It can size an array indexed by them.
		/// </summary>
		LastNamespace
	}
}
