/*
 * Holds workbook records that have no binary form, and keeps unrecognised XML so it can be written
 * back to an xlsx file unchanged. TFutureStorageRecord copies the element node by node when it is
 * built. Any element carrying a relationship id has the related part's bytes, content type and
 * relationship loaded, and the id is swapped for a numbered placeholder. On save,
 * WriteFutureStorage creates a part and relationship for each stored part and puts the new ids
 * back before writing the raw XML. TFutureStorage is a lazily created list of such records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using FlexCel.Core;
using System.IO;
using System.Globalization;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Base for records that exist only in the xlsx path: they write nothing, report zero size and
	/// id, and copy by a shallow MemberwiseClone.
	/// </summary>
	internal class TXlsxBaseRecord:TBaseRecord
	{
		public TXlsxBaseRecord():base()
		{
		}

		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			return (TBaseRecord)MemberwiseClone();
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
		}

		internal override int TotalSize()
		{
			return 0;
		}

		internal override int TotalSizeNoHeaders()
		{
			return 0;
		}

		internal override int GetId
		{
			get { return 0; }
		}
	}

	//No need to be a Flxrecord
	internal class TFutureRelatedParts
	{
		internal byte[] Data;
		internal TRelationship Relationship;
		internal string ContentType;

		public TFutureRelatedParts(byte[] relatedData, string relatedContentType, TRelationship relatedRelationship)
		{
			Data = relatedData;
			ContentType = relatedContentType;
			Relationship = relatedRelationship;
		}

	}

	internal partial class TFutureStorageRecord : TXlsxBaseRecord
	{
		private string Xml;
		private TFutureRelatedParts[] RelatedParts;
		private const string RelGuid = "{98B6D385-556A-493D-95BD-CEBA4CE4A6F6}";

		internal TFutureStorageRecord(TOpenXmlReader doc) : base()
		{
			if (doc == null) 
			{
				Xml = null; //Save a null xml to track down problems.
				return;
			}

			Xml = RemoveIncompatible(doc, doc.GetXml());

		}

		/// <summary>
		/// Copies the node the reader is on to the writer, then advances the reader one node, so
		/// the caller loops until EOF.
		/// </summary>
		private void WriteShallowNode(TOpenXmlReader doc, XmlReader reader, XmlWriter writer, List<TFutureRelatedParts> RelatedPartsList)
		{
			switch (reader.NodeType)
			{
				case XmlNodeType.Element:
					writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
					{
						string rId = reader.GetAttribute(TOpenXml4Net.R_ID, doc.OpenXmlNamespaces.RelationshipNamespace);
						// The related part is fetched now, while the reader still knows the
						// current part, and its target is resolved against that part.
						if(!string.IsNullOrEmpty(rId))
						{
							string relContentType;
							TRelationship rel;
							byte[] relatedData = doc.GetRelationshipDataById(rId, CurrentPart, CurrentSheet, doc.OpenXmlNamespaces.RelationshipNamespace, out relContentType, out rel);
							rel.Target = doc.ResolvePartUriFromCurrentPart(rel.Target);
							RelatedPartsList.Add(new TFutureRelatedParts(relatedData, relContentType, rel));
							// The 1-based count passed here is the number WriteFutureStorage looks
							// for after R_ID when it puts the new relationship id back.
							WriteAttributesRId(reader, writer, RelatedPartsList.Count, doc.OpenXmlNamespaces.RelationshipNamespace);
						}
						else
						{
							writer.WriteAttributes(reader, false);
						}
						// An empty element produces no EndElement node, so it must be closed here.
						if (reader.IsEmptyElement) writer.WriteEndElement();

						break;
					}
				case XmlNodeType.Text:
					writer.WriteString(reader.Value);
					break;
				case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
					writer.WriteWhitespace(reader.Value);
					break;
				case XmlNodeType.CDATA:
					writer.WriteCData(reader.Value);
					break;
				case XmlNodeType.EntityReference:
					writer.WriteEntityRef(reader.Name);
					break;
				case XmlNodeType.XmlDeclaration:
				case XmlNodeType.ProcessingInstruction:
					writer.WriteProcessingInstruction(reader.Name, reader.Value);
					break;
				case XmlNodeType.DocumentType:
					writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
					break;
				case XmlNodeType.Comment:
					writer.WriteComment(reader.Value);
					break;
				case XmlNodeType.EndElement:
					writer.WriteFullEndElement();
					break;
			}
			reader.Read();
		}

		private string RemoveIncompatible(TOpenXmlReader doc, string aXml)
		{
			List<TFutureRelatedParts> RelatedPartsList = new List<TFutureRelatedParts>();
			// On null or empty XML, RelatedParts is left null, which WriteFutureStorage checks
			// for.
			if (string.IsNullOrEmpty(aXml)) return aXml;
			using (StringReader stringReader = new StringReader(aXml))
			using (XmlReader xlReader = TOpenXmlReader.GetReader(stringReader))
			using(StringWriter writerString = new StringWriter(CultureInfo.InvariantCulture))
			{
				var settings = new XmlWriterSettings();
				settings.Encoding = new UTF8Encoding(false);
				settings.OmitXmlDeclaration = true;
				// Fragment conformance lets the copied text hold several top-level nodes and no
				// declaration.
				settings.ConformanceLevel = ConformanceLevel.Fragment;
				settings.CloseOutput = true; //So the underlying TextWriter is closed.

				using(var writer = XmlWriter.Create(writerString, settings))
				{
					if (!xlReader.Read()) return "";
					while (!xlReader.EOF) 
					{ 
						WriteShallowNode(doc, xlReader, writer, RelatedPartsList);
					}
				}

				RelatedParts = RelatedPartsList.ToArray();

				// Read after the XmlWriter block, so the writer has been disposed and flushed into
				// the StringWriter.
				return writerString.ToString();
			}
		}

		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			// MemberwiseClone shares the RelatedParts array with the copy; only Xml is replaced.
			TBaseRecord aClonedBaseRecord = base.DoCopyTo(SheetInfo);
			((TFutureStorageRecord)aClonedBaseRecord).Xml = AdaptCloneFutureRecord(Xml);

			return aClonedBaseRecord;
		}

		/// <summary>
		/// Joins the attributes as name="value" pairs separated by spaces and moves the reader back
		/// to the element.
		/// </summary>
		private static string GetAttributes(XmlReader xlReader)
		{
			string RetVal = "";
			if (xlReader.HasAttributes)
				while (xlReader.MoveToNextAttribute())
				{
					if (RetVal != "") RetVal += " ";

					RetVal += xlReader.Name + "=\"" + xlReader.Value + "\"";
				}
			xlReader.MoveToElement();
			return RetVal;
		}

		/// <summary>
		/// Defaults for records with no enclosing ext list; TWorkbookOrSheetExtLstRecord returns
		/// the values it was built with.
		/// </summary>
		internal virtual TParentTag ParentTag()
		{
			return new TParentTag();
		}

		internal virtual string ExtUri()
		{
			return null;
		}

		public void WriteFutureStorage(TOpenXmlWriter DataStream)
		{
			string OutXml = Xml;
			if (RelatedParts != null)			{
				for (int i = 0; i < RelatedParts.Length; i++)
				{
					TFutureRelatedParts rp = RelatedParts[i];
					// Parts missing data, target or content type are skipped, and their
					// placeholder stays in the XML.
					if (rp.Data == null || rp.Relationship.Target == null || rp.ContentType == null) continue;
					var uri = DataStream.CreateUniqueUri(rp.Relationship.Target);
					string rId = rp.Relationship.Id;
					// The relationship is created with the stored id as the desired one; the id
					// returned is the one written back.
					rId = DataStream.CreateRelationshipToUriWithUriDesiredRId(DataStream.CurrentUri, uri, rp.Relationship.TargetMode, rp.Relationship.RelType, uri, rId);

					DataStream.PushWritePart(uri, rp.ContentType, rp.Data);

					// For example, the second stored part replaces the quoted R_ID followed by 2
					// with the quoted returned id.
					OutXml = OutXml.Replace("\"" + TOpenXml4Net.R_ID + (i + 1).ToString() + "\"", "\"" + rId + "\"");
				}
			}
			DataStream.WriteRaw(OutXml);
		}
	}

	internal class TWorkbookOrSheetExtLstRecord : TFutureStorageRecord
	{
		readonly TParentTag FParentTag;
		readonly string FUri;

		internal TWorkbookOrSheetExtLstRecord(TOpenXmlReader aXml, string aParentTag, string aNamespacePrefix, string aNamespace, TXlsxAttribute[] aParentAtts, string aUri)
			: base(aXml)
		{
			FParentTag.Name = aParentTag;
			FParentTag.NamespacePrefix = aNamespacePrefix;
			FParentTag.Namespace = aNamespace;
			FParentTag.Atts = aParentAtts;

			FUri = aUri;
		}

		internal override TParentTag ParentTag()
		{
			return FParentTag;
		}

		internal override string ExtUri()
		{
			return FUri;
		}
	}

	internal class TFutureStorage
	{
		readonly List<TFutureStorageRecord> FList; 

		private TFutureStorage()
		{
			FList = new List<TFutureStorageRecord>();
		}

		/// <summary>
		/// Fs is created only on the first non-null record, so a storage that never gets a record
		/// stays null.
		/// </summary>
		internal static void Add(ref TFutureStorage Fs, TFutureStorageRecord R)
		{
			if (R == null) return;
			if (Fs == null) Fs = new TFutureStorage();
			Fs.FList.Add(R);
		}

		internal int Count { get { return FList.Count; } }

		internal TFutureStorageRecord this[int index] { get { return FList[index]; } }

		public override bool Equals(object obj)
		{
			TFutureStorage o = obj as TFutureStorage;
			if (o == null) return false;
			if(FList.Count != o.FList.Count) return false;

			for(int i = 0; i < FList.Count; i++)
			{
				// Records are compared in order, so the same records in another order are not
				// equal.
				if (!object.Equals(FList[i], o.FList[i])) return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal TFutureStorage Clone()
		{
			TFutureStorage f = new TFutureStorage();
			foreach(TFutureStorageRecord r in FList)
			{
				// Each record is copied through TBaseRecord.Clone with no sheet info.
				f.FList.Add((TFutureStorageRecord)TBaseRecord.Clone(r, null));
			}
			return f;
		}

		internal static TFutureStorage Clone(TFutureStorage aFutureStorage)
		{
			if (aFutureStorage == null) return null;
			return aFutureStorage.Clone();
		}
	}
}
