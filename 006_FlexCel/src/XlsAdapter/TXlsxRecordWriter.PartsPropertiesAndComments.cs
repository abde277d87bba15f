/*
 * Writes the parts of an xlsx package that lie outside the cell grid: external workbook, OLE and
 * DDE links, connections, XML maps, query tables, VBA parts, core, extended and custom file
 * properties, sheet comments, and the opening of legacy VML drawing parts. Most writers follow the
 * same sequence: create a part with CreatePart, create a relationship to it from the workbook, a
 * sheet or a null source, then write that part's XML through DataStream. All the methods share the
 * writer's DataStream, Globals, FileProps and xls. Counters passed by ref (TotalQueryCount,
 * DrawingId) keep part names unique across sheets. WriteCoreFileProperties must run before the
 * extended properties are written, because the latter read FileProps.Core without a null check.
 */
using System;
using System.Text;
using FlexCel.Core;
using System.Xml;
using System.Security.Cryptography;
using System.IO;
using System.Globalization;

namespace FlexCel.XlsAdapter
{
#region TXlsxRecordWriter
	internal partial class TXlsxRecordWriter
	{
		#region External Links
		/// <summary>
		/// Writes one externalBook element and an external relationship to the linked file. A book
		/// name equal to the reference-error text is used as the target unchanged. Any other name
		/// is escaped first. The same string goes to CreateRelationshipToUri and to
		/// WriteRelationship.
		/// </summary>
		private void WriteExternalBooks(TSupBookRecord SupBookRecord)
		{
			DataStream.WriteStartElement("externalBook");
			string bookName= SupBookRecord.BookName();
			string externalFileName;
			if (bookName == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrRef))
			{
				externalFileName = bookName;
				DataStream.CreateRelationshipToUri(externalFileName, TTargetMode.External, OpenXmlNamespaces.externalRelationshipType);
			}
		    else
			{
				StringBuilder sb = new StringBuilder();
				bool isWebURI = bookName.StartsWith("http", StringComparison.OrdinalIgnoreCase);
				bool isExternalURI = isWebURI ||
				                     (bookName.Length >= 2 && bookName[1] == ':');

				if (isExternalURI && !isWebURI)
				{
                    sb.Append("file:///");
				}

                foreach (char ch in bookName)
				{
					switch(ch)
					{
						case '\\':
						case ':':
						case '*':
						case '[':
						case ']':
						case '\"':
						case '#':
							if (ch == ':' && isWebURI)
							{
								sb.Append(ch);
								break;
							}
							sb.Append('#');
							sb.Append(((int)ch).ToString("X2", CultureInfo.InvariantCulture));
							break;

						default:
						// Spaces are escaped only in relative names. Drive paths and web URIs keep
						// them as they are.
						if (!isExternalURI && ch == ' ')
						{
							sb.Append("%20");
							break;
						}

						sb.Append(ch);
							break;
					}
				}
                externalFileName = sb.ToString();
                DataStream.CreateRelationshipToUri(externalFileName, TTargetMode.External, OpenXmlNamespaces.externalRelationshipType);
			}

			// Points the open externalBook element at the relationship just created. This call and
			// the one before it must get the same externalFileName, or the id and target will not
			// match.
			DataStream.WriteRelationship(TOpenXmlNamespaces.RelMainNamespace, DataStream.CurrentUri, externalFileName);

			// sheetNames is written before definedNames, and both go inside externalBook before it
			// is closed.
			WriteExternalSheetNames(SupBookRecord);
			WriteExternalDefinedNames(SupBookRecord);
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Writes one definedName for every entry in FExternNameList. An empty list still produces
		/// an empty definedNames element.
		/// </summary>
		private void WriteExternalDefinedNames(TSupBookRecord SupBook)
		{
			DataStream.WriteStartElement("definedNames");
			for(int i = 0; i<SupBook.FExternNameList.Count; i++)
			{
				TExternNameRecord ExternName = (SupBook.FExternNameList[i]);
				DataStream.WriteStartElement("definedName");
				DataStream.WriteAtt("name", ExternName.Name);
                // SheetIndexInOtherFile is one-based, with 0 meaning a workbook-level name. For
                // example, 3 is written as sheetId 2, and 0 omits the attribute.
                if (ExternName.SheetIndexInOtherFile > 0) DataStream.WriteAtt("sheetId", ExternName.SheetIndexInOtherFile - 1);
				DataStream.WriteEndElement();
			}
			DataStream.WriteEndElement();
		}

		private void WriteExternalSheetNames(TSupBookRecord SupBook)
		{
            // Add-in books get no sheetNames element at all.
            if (SupBook.IsAddin) return;
			DataStream.WriteStartElement("sheetNames");
			int SheetCount = SupBook.SheetCount();

			for (int i = 0; i < SheetCount; i++)
			{
				DataStream.WriteStartElement("sheetName");
				DataStream.WriteAtt("val", SupBook.SheetName(i, Globals));
				DataStream.WriteEndElement();
			}

			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Only the first extern name decides whether every item in the book is written as DDE or
		/// as OLE. A book with no extern names writes nothing.
		/// </summary>
		private void WriteOleOrDDELink(string OleOrDdeLink, TSupBookRecord SupBookRecord)
		{
			if (SupBookRecord.FExternNameList.Count == 0) return;
			TExternNameRecord ExternName = (SupBookRecord.FExternNameList[0]);
			if (ExternName.IsDdeLink)
				WriteDdeLink(OleOrDdeLink, SupBookRecord);
			else
				WriteOleLink(OleOrDdeLink, SupBookRecord);
		}

		/// <summary>
		/// Splits OleOrDdeLink at its first space: the text before it is the service and the text
		/// after it is the topic. For example, "Excel Book1.xls" gives service "Excel" and topic
		/// "Book1.xls".
		/// </summary>
		private void WriteDdeLink(string OleOrDdeLink, TSupBookRecord SupBookRecord)
		{
			DataStream.WriteStartElement("ddeLink");
			int space = OleOrDdeLink.IndexOf((char)32);
			string topic = string.Empty;
			// With no space, IndexOf returns -1, so the topic becomes the whole string. A trailing
			// space leaves the topic empty.
			if (space + 1 < OleOrDdeLink.Length) topic = OleOrDdeLink.Substring(space + 1);
			DataStream.WriteAtt("topic", topic);

			// Clamping -1 to 0 makes the service empty instead of passing a negative length to
			// Substring.
			if (space < 0) space = 0;
			string ddeService = OleOrDdeLink.Substring(0, space);
			DataStream.WriteAtt("ddeService", ddeService);

			DataStream.WriteStartElement("ddeItems");

			for (int i = 0; i < SupBookRecord.FExternNameList.Count; i++)
			{
				TExternNameRecord ExternName = (SupBookRecord.FExternNameList[i]);
				DataStream.WriteStartElement("ddeItem");
				// Each flag is tested as a single bit of OptionFlags, and a false flag is left out
				// because it equals the attribute default.
				int OptionFlags = ExternName.OptionFlags;
				DataStream.WriteAtt("name", ExternName.Name);
				// The third argument is the default value of the attribute, which is false.
				DataStream.WriteAtt("advise", ((OptionFlags & (int)TExternName.TOptionFlags.ddeOleAutoUpdate) > 0), false);
				DataStream.WriteAtt("preferPic", ((OptionFlags & (int)TExternName.TOptionFlags.ddeOleAsPicture) > 0), false);
				DataStream.WriteAtt("ola", ((OptionFlags & (int)TExternName.TOptionFlags.ddeIsoLink) > 0), false);
				DataStream.WriteEndElement();
			}

			DataStream.WriteEndElement();

			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Writes oleLink with its progId and external relationship, then one oleItem for every
		/// extern name. advise and preferPic use the same bits as DDE items, and icon uses
		/// OleLinkWithIconLabel.
		/// </summary>
		private void WriteOleLink(string OleOrDdeLink, TSupBookRecord SupBookRecord)
		{
			DataStream.WriteStartElement("oleLink");
			WriteOleOrDdeRelationship(OleOrDdeLink, "progId");


			DataStream.WriteStartElement("oleItems");

			for (int i = 0; i < SupBookRecord.FExternNameList.Count; i++)
			{
				TExternNameRecord ExternName = (SupBookRecord.FExternNameList[i]);
				DataStream.WriteStartElement("oleItem");
				int OptionFlags = ExternName.OptionFlags;
				DataStream.WriteAtt("name", ExternName.Name);
				DataStream.WriteAtt("advise", ((OptionFlags & (int)TExternName.TOptionFlags.ddeOleAutoUpdate) > 0), false);
				DataStream.WriteAtt("preferPic", ((OptionFlags & (int)TExternName.TOptionFlags.ddeOleAsPicture) > 0), false);
				DataStream.WriteAtt("icon", ((OptionFlags & (int)TExternName.TOptionFlags.OleLinkWithIconLabel) > 0), false);
				DataStream.WriteEndElement();
			}
			DataStream.WriteEndElement();
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Uses the same first-space split as DDE links: the part after the space becomes the
		/// external target and the part before it becomes the attribute named by ProgIdName. With
		/// no space, the whole string is the target and the progId is empty.
		/// </summary>
		private void WriteOleOrDdeRelationship(string OleOrDdeLink, string ProgIdName)
		{
			int space = OleOrDdeLink.IndexOf((char)32);
			string oleLink = string.Empty;
			if (space + 1 < OleOrDdeLink.Length)
			{
				oleLink = OleOrDdeLink.Substring(space + 1);
			}

			// The target used here must match the r:id written just below, since both come from
			// the same oleLink string.
			DataStream.CreateRelationshipToUri(oleLink, TTargetMode.External, OpenXmlNamespaces.OleRelationshipType);
			DataStream.WriteRelationship(TOpenXmlNamespaces.RelMainNamespace, DataStream.CurrentUri, oleLink);

			if (space < 0) space = 0;
			string progId = OleOrDdeLink.Substring(0, space);
			DataStream.WriteAtt(ProgIdName, progId);
		}
        #endregion

		#region Connections
		/// <summary>
		/// Copies the connections XML held in Globals.XlsxConnections into its own part without
		/// parsing it. Nothing is created when that string is null or empty.
		/// </summary>
		internal void WriteConnections()
		{
			if (string.IsNullOrEmpty(Globals.XlsxConnections)) return;
			DataStream.CreatePart(TOpenXmlNamespaces.ConnectionsURI.ToString(), TOpenXmlNamespaces.CTConnections);
			DataStream.CreateRelationshipFromUri(TOpenXmlNamespaces.WorkbookURI.ToString(), OpenXmlNamespaces.ConnectionsRelationshipType);
			DataStream.WriteRaw(Globals.XlsxConnections);
		}
		#endregion

		#region XmlMap

		/// <summary>
		/// Skips the part and its workbook relationship when the map is empty, so no empty MapInfo
		/// part is produced.
		/// </summary>
		internal void WriteXmlMap()
		{
            if (Globals.XmlMap.IsEmpty) return;
			DataStream.CreatePart(TOpenXmlNamespaces.XmlMapURI.ToString(), TOpenXmlNamespaces.CTXmlMap);
			DataStream.CreateRelationshipFromUri(TOpenXmlNamespaces.WorkbookURI.ToString(), OpenXmlNamespaces.XmlMapRelationshipType);
			WriteActualXmlMap(Globals.XmlMap);
		}

		/// <summary>
		/// Writes MapInfo in the main namespace, with every schema first and every map after.
		/// Schema and binding bodies held as XML text are written raw inside their elements.
		/// </summary>
		private void WriteActualXmlMap(TXmlMap xmlMap)
		{
			DataStream.WriteStartElement("MapInfo", "", false, TOpenXmlNamespaces.GetNamespaces(false).MainNamespace);
			DataStream.WriteAtt("SelectionNamespaces", xmlMap.SelectionNamespaces, false);

			for (int i = 0; i < xmlMap.SchemaCount; i++)
			{
				TXmlMapSchema schema = xmlMap.GetSchema(i);
				DataStream.WriteStartElement("Schema", false);

				DataStream.WriteAtt("ID", schema.Id);
				DataStream.WriteAtt("SchemaRef", schema.SchemaRef);
				DataStream.WriteAtt("Namespace", schema.Namespace);
				DataStream.WriteAtt("SchemaLanguage", schema.Language);

				if (!string.IsNullOrEmpty(schema.Xml))
				{
					DataStream.WriteRaw(schema.Xml);
				}

				DataStream.WriteEndElement();
			}

			for (int i = 0; i < xmlMap.MapCount; i++)
			{
				TXmlMapMap map = xmlMap.GetMap(i);
				DataStream.WriteStartElement("Map", false);
				DataStream.WriteAtt("ID", map.ID);
				DataStream.WriteAtt("Name", map.Name);
				DataStream.WriteAtt("RootElement", map.RootElement);
                DataStream.WriteAtt("SchemaID", map.SchemaID);
				// The WriteAttTF calls write the map's boolean settings. These settings are always
				// written, unlike the WriteAtt boolean overloads with a default.
				DataStream.WriteAttTF("ShowImportExportValidationErrors", map.ShowImportExportValidationErrors);
				DataStream.WriteAttTF("AutoFit", map.AutoFit);
				DataStream.WriteAttTF("Append", map.Append);
				DataStream.WriteAttTF("PreserveSortAFLayout", map.PreserveSortAFLayout);
				DataStream.WriteAttTF("PreserveFormat", map.PreserveFormat);

				TXmlMapDataBinding b = map.DataBinding;
				DataStream.WriteStartElement("DataBinding", false);
				DataStream.WriteAtt("DataBindingName", b.DataBindingName);
				DataStream.WriteAttTF("FileBinding", b.FileBinding);
				DataStream.WriteAtt("ConnectionID", b.ConnectionID);
				DataStream.WriteAtt("FileBindingName", b.FileBindingName);
				// The load mode enum is written as its integer value.
				DataStream.WriteAtt("DataBindingLoadMode", (int)b.DataBindingLoadMode);

				if (!string.IsNullOrEmpty(b.Xml))
				{
					DataStream.WriteRaw(b.Xml);
				}

				DataStream.WriteEndElement();
				DataStream.WriteEndElement();
			}
			DataStream.WriteEndElement();
		}
		#endregion

		#region QueryTable
		/// <summary>
		/// Creates one query table part for each query table on the sheet, each with a relationship
		/// from the sheet. TotalQueryCount is shared across sheets and incremented before use, so
		/// numbering starts at 1. For example, two tables on the first sheet get 1 and 2, and the
		/// next sheet's first table gets 3.
		/// </summary>
		private void WriteQueryTableParts(TSheet aSheet, int SheetId, TSheetRelationship SheetRel, ref int TotalQueryCount)
		{
			for (int i = 0; i < aSheet.XlsxQueryTable.Count; i++)
			{
				TotalQueryCount++;
				string QueryTableUri = TOpenXmlNamespaces.QueryTableBaseURI + TotalQueryCount.ToString(CultureInfo.InvariantCulture) + ".xml";
				DataStream.CreatePart(QueryTableUri, TOpenXmlNamespaces.CTQueryTable);
				DataStream.CreateRelationshipFromUri(SheetRel.Uri, OpenXmlNamespaces.QueryTableRelationshipType);
				WriteQueryTablePart(aSheet.XlsxQueryTable[i]);
			}
		}

		/// <summary>
		/// The stored text is written raw as the whole content of the part.
		/// </summary>
		private void WriteQueryTablePart(TXlsxQueryTable XlsxQueryTable)
		{
			DataStream.WriteRaw(XlsxQueryTable.Text);
		}
		#endregion

		#region Macros
		/// <summary>
		/// Writes nothing unless the workbook has macros and MacroEnabled is true. Each stored
		/// parts-and-relationships set is then written under the workbook URI.
		/// </summary>
		private void WriteMacros(bool MacroEnabled)
		{
			if (!xls.HasMacros() || MacroEnabled != true) return;
			TPartsAndRelationships[] vba = xls.GetMacroData();
			if (vba == null || vba.Length == 0) return;
			foreach (TPartsAndRelationships p in vba)
			{
				DataStream.WriteAllParts(TOpenXmlNamespaces.WorkbookURI.ToString(), p, false);
			}
		}
		#endregion

		#region File Properties
		/// <summary>
		/// Skipped when there is no custom property set or it holds no properties. As with the core
		/// and extended parts, the relationship is created from a null source rather than from the
		/// workbook.
		/// </summary>
		private void WriteCustomFileProperties()
		{
			if (FileProps.Custom == null || FileProps.Custom.HasProps() == false) return;
			DataStream.CreatePart(TOpenXmlNamespaces.CustomFilePropsURI.ToString(), TOpenXmlNamespaces.CTCustomProperties);
			DataStream.CreateRelationshipFromUri(null, OpenXmlNamespaces.CustomFilePropsRelationshipType);
			DataStream.WriteStartDocument("Properties", null, OpenXmlNamespaces.CustomFilePropsNamespace);

			// The vt prefix is declared on the root element so the typed values that Custom.Save
			// writes can use it.
			DataStream.WriteAtt("xmlns", "vt", null, OpenXmlNamespaces.PropertiesVTypeNamespace);
			FileProps.Custom.Save(DataStream);
			DataStream.WriteEndDocument();
		}

		/// <summary>
		/// When no core properties were loaded, they are built from xls and stored in FileProps.
		/// This guarantees that WriteActualExtendedFileProperties later finds a non-null
		/// FileProps.Core.
		/// </summary>
		private void WriteCoreFileProperties()
		{
			if (FileProps.Core == null) FileProps.Core=TCoreFileProps.FromOle2(xls);

			DataStream.CreatePart(TOpenXmlNamespaces.CoreFilePropsURI.ToString(), TOpenXmlNamespaces.CTCore);
			DataStream.CreateRelationshipFromUri(null, TOpenXmlNamespaces.PackageRelationshipNamespace);
			DataStream.WriteStartDocument("coreProperties", "",
				"http://schemas.openxmlformats.org/package/2006/metadata/core-properties");

			// Declares the dc, dcmitype, dcterms and xsi prefixes that the child elements and the
			// xsi:type on the dates depend on.
			DataStream.WriteAtt("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
			DataStream.WriteAtt("xmlns", "dcmitype", null, "http://purl.org/dc/dcmitype/");
			DataStream.WriteAtt("xmlns", "dcterms", null, "http://purl.org/dc/terms/");
			DataStream.WriteAtt("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");

			WriteActualCoreFileProperties();
			DataStream.WriteEndDocument();
		}

        private void WriteActualCoreFileProperties()
        {
            if (FileProps.Core != null)
            {
                WriteElementNotNull("title", "dc", FileProps.Core.Title);
                WriteElementNotNull("subject", "dc", FileProps.Core.Subject);
                WriteElementNotNull("creator", "dc", FileProps.Core.Creator);
                WriteElementNotNull("keywords", "", FileProps.Core.Keywords);
                WriteElementNotNull("description", "dc", FileProps.Core.Description);
                // Falls back to Creator when no last modifier is recorded. The element is omitted
                // when the chosen value is null or empty.
                if (FileProps.Core.HasLastModified) WriteElementNotNull("lastModifiedBy", "", FileProps.Core.LastModifiedBy);
                else WriteElementNotNull("lastModifiedBy", "", FileProps.Core.Creator);
                // lastPrinted is written only when a date exists, as ISO 8601 text.
                if (FileProps.Core.LastPrintedDate.HasValue) WriteElementNotNull("lastPrinted", "", FlxDateTime.ToISO8601(FileProps.Core.LastPrintedDate.Value));

                // The current time is read once, so when neither date is set, created and modified
                // get the same value.
                DateTime utcCreationTime = GetUtcCreationTime();


                DateTime creationDate = (FileProps.Core.HasCreationDate && FileProps.Core.CreationDate != null) ? FileProps.Core.CreationDate.Value : utcCreationTime;
                WriteElementDate("created", "dcterms", creationDate);


                DateTime modifiedDate = (FileProps.Core.HasModifiedDate && FileProps.Core.ModifiedDate != null) ? FileProps.Core.ModifiedDate.Value : utcCreationTime;
                WriteElementDate("modified", "dcterms", modifiedDate);

                WriteElementNotNull("version", "", FileProps.Core.Version);
                WriteElementNotNull("category", "", FileProps.Core.Category);
                WriteElementNotNull("contentStatus", "", FileProps.Core.Status);
            }
        }

		/// <summary>
		/// Returns the current UTC time on each call.
		/// </summary>
		private DateTime GetUtcCreationTime()
		{
			return DateTime.UtcNow;
		}

		/// <summary>
		/// As with the core part, extended properties are built from xls when none were loaded.
		/// </summary>
		private void WriteExtendedFileProperties()
		{
			if (FileProps.Extended == null) FileProps.Extended=TExtendedFileProps.FromOle2(xls);

			DataStream.CreatePart(TOpenXmlNamespaces.ExtendedFilePropsURI.ToString(), TOpenXmlNamespaces.CTExtendedProperties);
			DataStream.CreateRelationshipFromUri(null, OpenXmlNamespaces.ExtendedFilePropsRelationshipType);
			DataStream.WriteStartDocument("Properties", null, OpenXmlNamespaces.ExtendedFilePropsNamespace);
			DataStream.WriteAtt("xmlns", "vt", null, OpenXmlNamespaces.PropertiesVTypeNamespace);
			WriteActualExtendedFileProperties();
			DataStream.WriteEndDocument();
		}

		private void WriteActualExtendedFileProperties()
		{
			// The Application element falls back to "Microsoft Excel" when no creating application
			// is recorded.
			string appID = (FileProps.Core.HasNameOfCreatingApplication && FileProps.Core.NameOfCreatingApplication != null) ? FileProps.Core.NameOfCreatingApplication : "Microsoft Excel";
			DataStream.WriteElement("Application", appID);

			// DocSecurity must be written before the heading pairs and part titles, in the order
			// this method fixes.
			DataStream.WriteElement("DocSecurity", GetDocSecurity());
			WriteHeadingPairs();
			WriteTitlesOfParts();
			
			if (FileProps.Extended != null)
			{
				WriteElementNotNull("Template", FileProps.Extended.Template);
				WriteElementNotNull("Manager", FileProps.Extended.Manager);
				WriteElementNotNull("Company", FileProps.Extended.Company);
				WriteElementNotNull("HyperlinkBase", FileProps.Extended.HyperlinkBase);
			}
			WriteElementNotNull("AppVersion", GetAppVersion());
		}

		/// <summary>
		/// Formats the library assembly version as two-digit major and four-digit minor. For
		/// example, 7.1 gives "07.0001".
		/// </summary>
		private string GetAppVersion()
		{
			Version version = AssemblyHelper.GetFlexCelAssembly().GetName().Version;

			return version.Major.ToString("00") + "." + version.Minor.ToString("0000");
		}

		/// <summary>
		/// Null or empty values produce no element at all, instead of an empty one.
		/// </summary>
		private void WriteElementNotNull(string name, string value)
		{
			if (string.IsNullOrEmpty(value) == false) DataStream.WriteElement(name, value, false);
		}

	    /// <summary>
	    /// Same rule as the two-argument overload, but it writes the element with a namespace
	    /// prefix such as "dc".
	    /// </summary>
	    private void WriteElementNotNull(string name, string prefix, string value)
	    {
	        if (string.IsNullOrEmpty(value) == false)
	        {
	            DataStream.WriteStartElement(name, prefix, false);
	            DataStream.WriteString(value, false);
	            DataStream.WriteEndElement();
	        }
	    }

	    /// <summary>
	    /// Dates carry xsi:type="dcterms:W3CDTF" and ISO 8601 text. This relies on the xsi and
	    /// dcterms prefixes declared in WriteCoreFileProperties.
	    /// </summary>
	    private void WriteElementDate(string name, string prefix, DateTime date)
	    {
	        DataStream.WriteStartElement(name, prefix, false);
	        DataStream.WriteAtt("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance", "dcterms:W3CDTF");
	        DataStream.WriteString(FlxDateTime.ToISO8601(date), false);
	        DataStream.WriteEndElement();
	    }


		/// <summary>
		/// Writes a two-entry variant vector: the label "Worksheets" and the number of visible
		/// sheets. That number must equal the size of the TitlesOfParts vector written next.
		/// </summary>
		private void WriteHeadingPairs()
		{
            DataStream.WriteStartElement("HeadingPairs");
			int fps = 2; //Worksheets and titles.
			

			DataStream.WriteStartElement("vector", "vt", false);
			DataStream.WriteAtt("baseType", "variant");
			DataStream.WriteAtt("size", fps);

			DataStream.WriteStartElement("variant", "vt", false);
			DataStream.WriteStartElement("lpstr", "vt", false);
            DataStream.WriteString("Worksheets");
			DataStream.WriteEndElement();
			DataStream.WriteEndElement();

			DataStream.WriteStartElement("variant", "vt", false);
			DataStream.WriteStartElement("i4", "vt", false);
            // Only visible sheets are counted, matching the names WriteTitlesOfParts lists.
            DataStream.WriteString(xls.SheetCountVisible.ToString());
			DataStream.WriteEndElement();
			DataStream.WriteEndElement();

			DataStream.WriteEndElement();

			DataStream.WriteEndElement();
		}

		private void WriteTitlesOfParts()
		{
			DataStream.WriteStartElement("TitlesOfParts");

			DataStream.WriteStartElement("vector", "vt", false);
			DataStream.WriteAtt("baseType", "lpstr");
			DataStream.WriteAtt("size", xls.SheetCountVisible);

			// Sheet indexes are one-based. Only visible sheets are listed; hidden and very hidden
			// ones are skipped, as they are not in the size.
			for (int i = 1; i <= xls.SheetCount; i++)
			{
				if (xls.GetSheetVisible(i) != TSheetVisible.Visible) continue;
				DataStream.WriteStartElement("lpstr", "vt", false);
				DataStream.WriteString(xls.GetSheetName(i), false);
				DataStream.WriteEndElement();
			}

			DataStream.WriteEndElement();
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Builds a bit mask: 1 for a workbook password, 2 for recommend read-only, and 4 for a
		/// shared workbook password. For example, a password plus read-only gives "3".
		/// </summary>
		private string GetDocSecurity()
		{
			int res = 0;
			if (xls.Protection.HasWorkbookPassword) res |= 1;
			if (xls.Protection.RecommendReadOnly) res |= 2;
			if (xls.Protection.HasSharedWorkbookPassword) res |= 4;
			return res.ToString();
		}
		#endregion

		#region Notes
		/// <summary>
		/// The part name comes from SheetId, so SheetId 2 gives CommentsBaseURI plus "2.xml". The
		/// relationship is created from the sheet's own URI.
		/// </summary>
		private void WriteCommentPart(TSheet aSheet, int SheetId, TSheetRelationship SheetRel, TNoteAuthorList CommentAuthors)
		{
			string CommentUri = TOpenXmlNamespaces.CommentsBaseURI + SheetId.ToString(CultureInfo.InvariantCulture) + ".xml";
			DataStream.CreatePart(CommentUri, TOpenXmlNamespaces.CTComments);
			DataStream.CreateRelationshipFromUri(SheetRel.Uri, OpenXmlNamespaces.CommentsRelationshipType);
			DataStream.WriteStartDocument("comments", false);
			WriteActualComments(aSheet, CommentAuthors);
			DataStream.WriteEndDocument();
		}

		private void WriteActualComments(TSheet aSheet, TNoteAuthorList Authors)
		{
			// The authors list must come first, because each comment's authorId is looked up in
			// the same TNoteAuthorList.
			WriteAuthors(Authors);
			WriteCommentList(aSheet, Authors);
			WriteComments_ExtLst(aSheet.Notes);
		}

		private void WriteAuthors(TNoteAuthorList Authors)
		{
			DataStream.WriteStartElement("authors", false);
			WriteActualAuthors(Authors);
			DataStream.WriteEndElement();
		}


		private void WriteActualAuthors(TNoteAuthorList Authors)
		{
			// The order here sets the index of each author, so it must agree with the ids
			// Authors.GetId returns for the comments.
			foreach (string s in Authors.AuthorsById())
			{
				DataStream.WriteElement("author", s);
			}
		}

		private void WriteCommentList(TSheet aSheet, TNoteAuthorList Authors)
		{
			DataStream.WriteStartElement("commentList", false);

			// Notes are grouped by zero-based row index i. Each entry in a row is a note cell
			// carrying its own column.
			for (int i = 0; i < aSheet.Notes.Count; i++)
			{
				TNoteRecordList nrl = aSheet.Notes.Notes(i);
				for (int j = 0; j < nrl.Count; j++)
				{
                    TCell nr = nrl[j];
					WriteOneComment(Authors, i, nr);
				}
			}
			DataStream.WriteEndElement();
		}

        private void WriteOneComment(TNoteAuthorList Authors, int row, TCell nr)
        {
            TNoteRecord n = nr.AsNote;
            DataStream.WriteStartElement("comment");
	        // Converts zero-based row and column to a one-based address. For example, row 0 and
	        // column 2 become C1.
	        DataStream.WriteAttAsAddress("ref", new TCellAddress(row + 1, nr.Col + 1));
            DataStream.WriteAtt("authorId", Authors.GetId(n.GetAuthor()));
            // shapeId is written only when producing the strict namespace set.
            if (OpenXmlNamespaces.IsStrict) DataStream.WriteAtt("shapeId", (int)n.GetOpt().ShapeId());
            WriteCommentText(n);

            WriteCommentPr(n);

			DataStream.WriteEndElement();
		}


        private void WriteCommentText(TNoteRecord nr)
        {
            DataStream.WriteStartElement("text", false);
            DataStream.WriteRichText(nr.GetText(), xls, ConvertIndexedColorsToRGB);
            DataStream.WriteEndElement();
        }


	    /// <summary>
	    /// Always writes an empty commentPr element, whatever the note holds.
	    /// </summary>
	    private void WriteCommentPr(TNoteRecord nr)
	    {
	        DataStream.WriteStartElement("commentPr");
	        DataStream.WriteEndElement();
		}

        /// <summary>
        /// Writes the notes' stored future data as the extension list, after the comment list.
        /// </summary>
        private void WriteComments_ExtLst(TNoteList Notes)
        {
            DataStream.WriteFutureStorage(Notes.FutureStorage);
        }
        #endregion

        #region LegacyDrawings

        /// <summary>
        /// Writes one VML part, for header and footer images when HF is true and for ordinary
        /// drawing objects otherwise. DrawingId is shared by ref; the current value names the part
        /// and is then incremented. For example, 1 gives LegacyDrawingBaseURI plus "1.vml", and the
        /// next call uses 2.
        /// </summary>
        private void WriteLegacyDrawingPart(bool HF, TSheet aSheet, ref int DrawingId, TSheetRelationship SheetRel)
		{
			string LegDrawUri = GetLegDrawURI(DrawingId);
			DrawingId++;

			DataStream.CreatePart(LegDrawUri, TOpenXmlNamespaces.LegacyDrawing);
			DataStream.CreateRelationshipFromUri(SheetRel.Uri, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing");

			DataStream.WriteStartDocument("xml", null, null);
			DataStream.WriteAtt("xmlns", "v", null, "urn:schemas-microsoft-com:vml");
			DataStream.WriteAtt("xmlns", "o", null, "urn:schemas-microsoft-com:office:office");

			DataStream.WriteAtt("xmlns", "x", null, "urn:schemas-microsoft-com:office:excel");

			DataStream.WriteStartElement("shapelayout", "o", false);
			DataStream.WriteAtt("v", "ext", null, "edit");

			DataStream.WriteStartElement("idmap", "o", false);
			DataStream.WriteAtt("v", "ext", "urn:schemas-microsoft-com:vml", "edit");
			TDrawing aDrawing = HF ? aSheet.HeaderImages : aSheet.Drawing; 
			// idmap data lists the shape clusters used by whichever drawing HF selects.
			DataStream.WriteAtt("data", CalcIdData(aDrawing));
			DataStream.WriteEndElement(); // idmap

			DataStream.WriteEndElement(); // shapelayout

			// The namespace prefixes declared above must already be on the root element before the
			// shapes are written.
			if (HF) WriteLegacyDrawingHFObjects(aSheet);
			else WriteLegacyDrawingObjects(aSheet);
			DataStream.WriteEndDocument();
		}

		private static string GetLegDrawURI(int DrawingId)
		{
			return TOpenXmlNamespaces.LegacyDrawingBaseURI + DrawingId.ToString(CultureInfo.InvariantCulture) + ".vml";
		}

		/// <summary>
		/// Joins the used cluster numbers with commas. For example, [1, 3] gives "1,3" and [4]
		/// gives "4", while an empty array gives an empty string.
		/// </summary>
		private string CalcIdData(TDrawing Drawing)
		{
			int[] res = Drawing.GetUsedClusters();

			if (res.Length == 1) return res[0].ToString(CultureInfo.InvariantCulture);

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < res.Length; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(res[i].ToString(CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Temporarily makes "v" the default prefix so elements written by the helpers land in the
		/// VML namespace. The finally block restores the old prefix even if writing throws, so
		/// later parts are not affected.
		/// </summary>
		private void WriteLegacyDrawingObjects(TSheet aSheet)
		{
			string oldPrefix = DataStream.DefaultNamespacePrefix;
			DataStream.DefaultNamespacePrefix = "v";

			try
			{
				WriteLegacyComments(aSheet);
				WriteLegacyObjects(aSheet);
			}
			finally
			{
				DataStream.DefaultNamespacePrefix = oldPrefix;
			}
		}

		/// <summary>
		/// Same prefix switch and restore as WriteLegacyDrawingObjects, but writes the header and
		/// footer preamble and images instead.
		/// </summary>
		private void WriteLegacyDrawingHFObjects(TSheet aSheet)
		{
			string oldPrefix = DataStream.DefaultNamespacePrefix;
			DataStream.DefaultNamespacePrefix = "v";
			try
			{
				WriteLegacyDrawingHFPreamble(aSheet);
				WriteLegacyHFObjects(aSheet);
			}
			finally
			{
				DataStream.DefaultNamespacePrefix = oldPrefix;
			}
		}

        #endregion

    }
    #endregion
}
