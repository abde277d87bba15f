/*
 * Builds two shared namespace tables, one for strict and one for transitional Office Open XML, and
 * converts namespace and relationship-type strings between them. The factory joins each variant's
 * roots with the same suffix constants, and SetNamespace stores every joined string in three
 * places: an instance field, a string-to-enum dictionary and an enum-indexed array. Both tables
 * are keyed by the same TOfficeNamespace values. A conversion therefore finds the enum in one
 * table's dictionary and reads the other table's array at that enum. GetNamespaces hands out one
 * of the two prebuilt tables.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	// ReSharper disable RedundantCommaInArrayInit
	internal partial class TOpenXmlNamespaces
	{
		/// <summary>
		/// Reverse lookup from a full namespace string to its TOfficeNamespace, using exact,
		/// case-sensitive string keys. Only strings registered through SetNamespace are present, so
		/// the class's fixed constants are misses here.
		/// </summary>
		private readonly Dictionary<string, TOfficeNamespace> MapStringToEnum = new Dictionary<string, TOfficeNamespace>();
		/// <summary>
		/// One slot per enum value up to LastNamespace. Slots never passed to SetNamespace stay null.
		/// </summary>
		private readonly string[] MapEnumToString = new string[(int)TOfficeNamespace.LastNamespace + 1];

		/// <summary>
		/// Records only the variant. The namespace fields stay null and both maps stay empty until
		/// GetStrictOrTransitionalNamespace fills them.
		/// </summary>
		public TOpenXmlNamespaces(bool aIsStrict)
		{
			IsStrict = aIsStrict;
		}

		/// <summary>
		/// Pairs each root with a suffix constant shared by both variants, so the strict and
		/// transitional instances get the same enum set and differ only in the text. The two
		/// property suffixes come in as parameters because their spelling changes with the variant,
		/// not just their root. A later call overwrites an earlier map entry with equal text, so
		/// the order of the calls matters.
		/// </summary>
		private static TOpenXmlNamespaces GetStrictOrTransitionalNamespace(
			bool aIsStrict,
			string rootSpread, string rootOffice, string rootDrawing, string rootPackage,
			string customProperties, string extendedProperties)
		{
			TOpenXmlNamespaces o = new TOpenXmlNamespaces(aIsStrict);
			SetNamespace(rootSpread + MainNamespaceDelta, ref o.MainNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.MainNamespace);
			SetNamespace(rootOffice + documentRelationshipTypeDelta, ref o.documentRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.DocumentRelationshipType);
			SetNamespace(rootOffice + sharedStringsRelationshipTypeDelta, ref o.sharedStringsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.SharedStringsRelationshipType);
			SetNamespace(rootOffice + stylesRelationshipTypeDelta, ref o.stylesRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.StylesRelationshipType);
			SetNamespace(rootOffice + sheetMetadataRelationshipTypeDelta, ref o.sheetMetadataRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.SheetMetadataRelationshipType);
			SetNamespace(rootOffice + externalRelationshipTypeDelta, ref o.externalRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ExternalRelationshipType);
			SetNamespace(rootOffice + imageRelationshipTypeDelta, ref o.imageRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ImageRelationshipType);
			SetNamespace(rootOffice + themeRelationshipTypeDelta, ref o.themeRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ThemeRelationshipType);
			SetNamespace(rootOffice + RelationshipNamespaceDelta, ref o.RelationshipNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.RelationshipNamespace);
			// The suffix is also "main", but the drawing root makes the result differ from
			// MainNamespace, so the two do not collide in the dictionary.
			SetNamespace(rootDrawing + DrawingNamespaceDelta, ref o.DrawingNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.DrawingNamespace);
			SetNamespace(rootDrawing + SpreadsheetDrawingNamespaceDelta, ref o.SpreadsheetDrawingNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.SpreadsheetDrawingNamespace);
			SetNamespace(rootDrawing + ChartNamespaceDelta, ref o.ChartNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ChartNamespace);
			SetNamespace(rootDrawing + ChartDrawingNamespaceDelta, ref o.ChartDrawingNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ChartDrawingNamespace);
			SetNamespace(rootOffice + ChartDrawingRelationshipTypeDelta, ref o.ChartDrawingRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ChartDrawingRelationshipType);
			SetNamespace(rootOffice + ConnectionsRelationshipTypeDelta, ref o.ConnectionsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ConnectionsRelationshipType);
			SetNamespace(rootOffice + XmlMapRelationshipTypeDelta, ref o.XmlMapRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.XmlMapRelationshipType);
			SetNamespace(rootOffice + QueryTableRelationshipTypeDelta, ref o.QueryTableRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.QueryTableRelationshipType);

			// The namespace is the office root plus the variant's suffix, and the relationship
			// type inserts relationships/ between them, so the two strings never coincide.
			SetNamespace(rootOffice + extendedProperties, ref o.ExtendedFilePropsNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ExtendedFilePropsNamespace);
			SetNamespace(rootOffice + @"relationships/" + extendedProperties, ref o.ExtendedFilePropsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ExtendedFilePropsRelationshipType);
			SetNamespace(rootOffice + PropertiesVTypeNamespaceDelta, ref o.PropertiesVTypeNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.PropertiesVTypeNamespace);

			SetNamespace(rootOffice + customProperties, ref o.CustomFilePropsNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.CustomFilePropsNamespace);
			SetNamespace(rootOffice + @"relationships/" + customProperties, ref o.CustomFilePropsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.CustomFilePropsRelationshipType);

			SetNamespace(rootOffice + CustomXmlDataRelationshipTypeDelta, ref o.CustomXmlDataRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.CustomXmlDataRelationshipType);
			SetNamespace(rootOffice + CustomXmlDataPropsRelationshipTypeDelta, ref o.CustomXmlDataPropsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.CustomXmlDataPropsRelationshipType);
			SetNamespace(rootOffice + CustomXmlDataPropsNamespaceDelta, ref o.CustomXmlDataPropsNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.CustomXmlDataPropsNamespace);
			SetNamespace(rootOffice + CustomXmlNamespaceDelta, ref o.CustomXmlNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.CustomXmlNamespace);
			SetNamespace(rootOffice + PrinterSettingsRelationshipTypeDelta, ref o.PrinterSettingsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.PrinterSettingsRelationshipType);

			SetNamespace(rootOffice + PivotCacheDefRelationshipTypeDelta, ref o.PivotCacheDefRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.PivotCacheDefRelationshipType);
			SetNamespace(rootOffice + PivotTableRelationshipTypeDelta, ref o.PivotTableRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.PivotTableRelationshipType);
			// Reuses MainNamespace, so it must follow the call that sets MainNamespace. This
			// overwrites the map entry for that string: looking up the main namespace text returns
			// TableNamespace, not MainNamespace. A conversion still yields the other
			// variant's main namespace text, since both values are equal there too.
			SetNamespace(o.MainNamespace, ref o.TableNamespace, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.TableNamespace);

			SetNamespace(rootOffice + TableRelationshipTypeDelta, ref o.TableRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.TableRelationshipType);
			SetNamespace(rootOffice + HyperlinkRelationshipTypeDelta, ref o.HyperlinkRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.HyperlinkRelationshipType);
			SetNamespace(rootOffice + CommentsRelationshipTypeDelta, ref o.CommentsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.CommentsRelationshipType);
			SetNamespace(rootOffice + DrawingRelationshipTypeDelta, ref o.DrawingRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.DrawingRelationshipType);
			SetNamespace(rootOffice + WorksheetRelationshipTypeDelta, ref o.WorksheetRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.WorksheetRelationshipType);
			SetNamespace(rootOffice + DialogsheetRelationshipTypeDelta, ref o.DialogsheetRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.DialogsheetRelationshipType);
			SetNamespace(rootOffice + ChartsheetRelationshipTypeDelta, ref o.ChartsheetRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ChartsheetRelationshipType);
			SetNamespace(rootOffice + ChartRelationshipTypeDelta, ref o.ChartRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ChartRelationshipType);

			SetNamespace(rootOffice + ExternalLinkRelationshipTypeDelta, ref o.ExternalLinkRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ExternalLinkRelationshipType);
			SetNamespace(rootOffice + OleRelationshipTypeDelta, ref o.OleRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.OleRelationshipType);
			// Uses the package root instead of the office root. In the strict instance both roots
			// have the same text, so the thumbnail type lands under the office root. In the
			// transitional instance it lands under the separate package root.
			SetNamespace(rootPackage + ThumbnailRelationshipTypeDelta, ref o.ThumbnailRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.ThumbnailRelationshipType);
			SetNamespace(rootOffice + TableSingleCellsRelationshipTypeDelta, ref o.TableSingleCellsRelationshipType, o.MapStringToEnum, o.MapEnumToString, TOfficeNamespace.TableSingleCellsRelationshipType);
			return o;
		}

		/// <summary>
		/// The first parameter is the finished string, not a root. The dictionary indexer replaces
		/// an existing key instead of throwing, so a repeated string maps to the enum set last. The
		/// array write needs the enum to be at most LastNamespace, or the index falls outside the
		/// array.
		/// </summary>
		private static void SetNamespace(string rootSpread, ref string nm,
			Dictionary<string, TOfficeNamespace> MapStringToEnum, string[] MapEnumToString, TOfficeNamespace NamespaceDef)
		{
			nm = rootSpread;
			MapStringToEnum[nm] = NamespaceDef;
			MapEnumToString[(int)NamespaceDef] = nm;
		}

		/// <summary>
		/// Returns one of the two instances built during type initialization, so every caller
		/// asking for the same variant shares one object. Changing one of its public string fields
		/// would not update its maps.
		/// </summary>
		internal static TOpenXmlNamespaces GetNamespaces(bool strictOpenXml)
		{
			if (strictOpenXml) return StrictNamespaces;
			return TransitionalNamespaces;
		}

		/// <summary>
		/// Gets the enum from the transitional dictionary, then reads the strict array at that
		/// enum. For example, the transitional office root followed by relationships/styles
		/// resolves to StylesRelationshipType. The result is then the strict office root followed
		/// by the same suffix. Text the transitional table lacks, strict text included, returns the
		/// empty string, and a null nm makes TryGetValue throw ArgumentNullException.
		/// </summary>
		internal static string TransitionalToStrict(string nm)
		{
			TOfficeNamespace o;
			if (!TransitionalNamespaces.MapStringToEnum.TryGetValue(nm, out o)) return "";

			return StrictNamespaces.MapEnumToString[(int)o];
		}

		/// <summary>
		/// Mirror of TransitionalToStrict with the roles swapped: strict dictionary in,
		/// transitional array out, and the empty string for text the strict table lacks.
		/// </summary>
		internal static string StrictToTransitional(string nm)
		{
			TOfficeNamespace o;
			if (!StrictNamespaces.MapStringToEnum.TryGetValue(nm, out o)) return "";

			return TransitionalNamespaces.MapEnumToString[(int)o];
		}

		// ReSharper restore RedundantCommaInArrayInit
	}
}
