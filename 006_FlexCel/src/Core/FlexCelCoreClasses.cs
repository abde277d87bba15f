/*
 * Reads and writes the zip-based package layout of spreadsheet files: a content-types part, parts
 * stored as zip entries, and "_rels" parts that list each part's relationships. On the read side,
 * TPackageReader opens a TZippyReader. It loads [Content_Types].xml into TContentTypes on first
 * need and caches one TRelationshipDict per part URI, including "" for the package root. It hands
 * out TPackagePartReader objects that carry a part's stream, content type and relations. On the
 * write side, TPackageWriter collects content types and relationships while parts are created, and
 * only in Close writes the .rels files and then [Content_Types].xml before disposing the zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FlexCel.Core;
using System.Text;

namespace FlexCel.Core
{
	/// <summary>
	/// Relationships of one part, keyed by Id with the default case-sensitive string comparer, so a
	/// repeated Id makes Add throw.
	/// </summary>
	internal class TRelationshipDict : Dictionary<string, TRelationship>
	{
		public TRelationshipDict(){}
	}

	internal class TRelationshipList : List<TRelationship>
	{
		public TRelationshipList(){}
	}


	/// <summary>
	/// Orders relationships by Id, ignoring case and culture, so output does not depend on
	/// dictionary order.
	/// </summary>
	internal class TRelationshipComparer: IComparer<TRelationship>
	{
		public TRelationshipComparer() {}

		public int Compare(TRelationship x, TRelationship y)
		{
			return String.Compare(x.Id, y.Id, StringComparison.OrdinalIgnoreCase);
		}
	}


	internal static class TPackageHelper
	{
		public const string ContentTypeFileName = "[Content_Types].xml";

		/// <summary>
		/// Removes one leading '/' to turn a part URI into a zip entry name; null or empty input is
		/// returned unchanged.
		/// </summary>
		public static string Uri2ZipFileName(string uri)
		{
			if (!string.IsNullOrEmpty(uri) && uri[0] == '/') 
				return uri.Substring(1);
			return uri;
		}
		/// <summary>
		/// Only the text after the last '/' is searched for a dot, so a dot in a folder name is
		/// ignored. For "xl/workbook.xml" lastSlash is 2 and the backward search covers indices 14
		/// down to 2, finding the dot at 11 and returning "xml". For "a.b/c" it returns "".
		/// </summary>
		public static String GetExtension(string s)
		{
			if (String.IsNullOrEmpty(s)) return "";

			int lastSlash = s.LastIndexOf('/');
			if (lastSlash < 0)
			{
				lastSlash = 0;
			}
			int dot = s.LastIndexOf('.', s.Length - 1, s.Length - lastSlash);
			if (dot < 0) return ""; 
			return s.Substring(dot + 1);
		}


		public static string MakeAbsolute(string reluri)
		{
			if (reluri.StartsWith("/", StringComparison.Ordinal)) return reluri;
			return "/" + reluri;
		}

		/// <summary>
		/// Inserts "_rels/" before the file name and appends ".rels". For example
		/// "/xl/workbook.xml" becomes "xl/_rels/workbook.xml.rels". The empty root URI gives
		/// "_rels/.rels".
		/// </summary>
		public static string GetRelationsPath(string s)
		{
			int index = s.LastIndexOf('/');
			if (index < 0) index = -1;

			String Result = s.Substring(0, index + 1) + "_rels" + "/" + s.Substring(index + 1) + ".rels";
			Result = Uri2ZipFileName(Result);
			return Result;
		}


	}


	internal class TPackagePartReader: IDisposable
	{
		readonly string FUri;
		readonly string FContentType;
		readonly Stream FStream;
		readonly TRelationshipDict Relations;

		public TPackagePartReader(Stream aStream, string aUri, string aContentType, TRelationshipDict aRelations)
		{
			FStream = aStream;
			FUri = aUri;
			FContentType = aContentType;
			Relations = aRelations;
		}

		/// <summary>
		/// Advances past every node that is not a start or end tag (text, comments, declarations).
		/// It returns false only when the input is exhausted.
		/// </summary>
		internal static bool NextTag(XmlReader xlReader)
		{
			bool Result = xlReader.Read();
			while (Result && (xlReader.NodeType != XmlNodeType.Element 
				&& xlReader.NodeType != XmlNodeType.EndElement))
			{
				Result = xlReader.Read();
			}
			return Result;
		}


		/// <summary>
		/// Fills RelList from a .rels stream. The root must be "Relationships", and every child
		/// must be "Relationship", or an exception is raised.
		/// </summary>
		internal static void ReadRelationships(Stream St, TRelationshipDict RelList)
		{

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;

			using (XmlReader xlReader = XmlReader.Create(St, settings))
			{
				xlReader.MoveToContent();
				if (xlReader.LocalName != "Relationships") FlxMessages.ThrowException(FlxErr.ErrInvalidRelationshipsXml);
			
				// A self-closing root has no children, and reading further would move past the
				// document.
				if (xlReader.IsEmptyElement) return;
				bool Result = NextTag(xlReader);

				while (xlReader.LocalName != "Relationships")
				{
					if (xlReader.LocalName != "Relationship")
					{
						FlxMessages.ThrowException(FlxErr.ErrInvalidRelationshipsXml);
					}
				
					TRelationship Rel;
					Rel.Id  = xlReader.GetAttribute("Id");
					Rel.Target = xlReader.GetAttribute("Target");
					// A missing or other TargetMode attribute counts as Internal.
					if (xlReader.GetAttribute("TargetMode") == "External") Rel.TargetMode = TTargetMode.External; 
					else Rel.TargetMode = TTargetMode.Internal;

					Rel.RelType = xlReader.GetAttribute("Type", "");

					// Entries without an Id are dropped. A duplicate Id throws from
					// Dictionary.Add.
					if (Rel.Id != null) RelList.Add(Rel.Id, Rel);
			
					Result = NextTag(xlReader);
					// Reaching the root's closing tag ends the list. A non-empty Relationship
					// leaves the reader on its own end tag, which the next line steps over.
					if (xlReader.LocalName == "Relationships") break;

					if (xlReader.NodeType == XmlNodeType.EndElement) Result = xlReader.Read();
				
				}

			}
		}


		public TRelationship GetRelationship(string RelId)
		{
			return Relations[RelId];
		}
		public bool TryGetRelationship(string RelId, out TRelationship Rel)
		{
			return Relations.TryGetValue(RelId, out Rel);
		}

		/// <summary>
		/// Returns a sorted copy, so callers can change the array without touching the cached
		/// dictionary.
		/// </summary>
		public TRelationship[] GetAllRelations()
		{
			TRelationship[] Result = new TRelationship[Relations.Count];
			Relations.Values.CopyTo(Result, 0);
			Array.Sort(Result, new TRelationshipComparer());
			return Result;
		}



		public TRelationship[] GetRelationshipsByType(string relType)
		{
			return GetRelationshipsByType(relType, Relations);
		}

		/// <summary>
		/// Counts the matches in a first pass to size the array exactly, then fills it in a second
		/// pass with the same test. Both passes must keep the same condition or the array size and
		/// fill would disagree.
		/// </summary>
		public static TRelationship[] GetRelationshipsByType(string relType, TRelationshipDict Rels)
		{
			int n = 0;

			foreach (TRelationship Rel in Rels.Values)
			{
				if (Rel.RelType == relType && !string.Equals(Rel.Target, "Internal", StringComparison.OrdinalIgnoreCase)) n++;
			}

			TRelationship[] Result = new TRelationship[n];
			n = 0;
		
			foreach (TRelationship Rel in Rels.Values)
			{
				if (Rel.RelType == relType && !string.Equals(Rel.Target, "Internal", StringComparison.OrdinalIgnoreCase))
				{
					Result[n] = Rel;
					n++;
				}
			}
		
			return Result;
		}


		public Stream GetStream()
		{
			return FStream;
		}

		public string Uri
		{
			get {return FUri;}
		}
		public string ContentType
		{
			get {return FContentType;}
		}
	
		#region IDisposable Members

		/// <summary>
		/// Disposing the part reader closes the zip entry stream it was given.
		/// </summary>
		public void Dispose()
		{
			if (FStream != null)
				FStream.Dispose();
		}

		#endregion
	}

	internal partial class TContentTypes
	{
		Dictionary<string, string> DefaultContentTypes;
		Dictionary<string, string> OverrideContentTypes;

		public TContentTypes(){}
	
		/// <summary>
		/// Override entries keyed by part name win over Default entries keyed by extension. Both
		/// lookups ignore case. ReadContentTypes must have run first, or the dictionaries are null.
		/// </summary>
		public string GetContentType(string uri)
		{
			string CType;
			if (OverrideContentTypes.TryGetValue(MakeAbsolute(uri), out CType)) return CType;
			if (DefaultContentTypes.TryGetValue(TPackageHelper.GetExtension(uri), out CType)) return CType;

			FlxMessages.ThrowException(FlxErr.ErrCantFindContentType);
			return "";
		}


		/// <summary>
		/// Loads only once: a second call returns at once because DefaultContentTypes is already
		/// set. Duplicate extensions or part names throw from Dictionary.Add.
		/// </summary>
		public void ReadContentTypes(Stream st)
		{
			if (DefaultContentTypes != null) return;

			DefaultContentTypes = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
			OverrideContentTypes = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;

			using (XmlReader xlReader =  XmlReader.Create(st, settings))
			{
				bool Result = TPackagePartReader.NextTag(xlReader);

				if (xlReader.LocalName != "Types")
					FlxMessages.ThrowException(FlxErr.ErrInvalidContentTypes);
			
				Result = TPackagePartReader.NextTag(xlReader);
				while (xlReader.LocalName != "Types")
				{
					if (xlReader.LocalName == "Default")
						DefaultContentTypes.Add(xlReader.GetAttribute("Extension"), xlReader.GetAttribute("ContentType"));
					else if (xlReader.LocalName == "Override")
						OverrideContentTypes.Add(MakeAbsolute(xlReader.GetAttribute("PartName")), xlReader.GetAttribute("ContentType"));
					else FlxMessages.ThrowException(FlxErr.ErrInvalidContentTypes);
			
					// Default and Override elements normally self-close. When one does not, this
					// extra step skips its end tag before moving to the next sibling or the
					// closing "Types" tag.
					if (!xlReader.IsEmptyElement) Result = TPackagePartReader.NextTag(xlReader);
					Result = TPackagePartReader.NextTag(xlReader);
				}
			}
		}
		
		internal bool Loaded()
		{
			return DefaultContentTypes != null;
		}
	}

	internal class TPackageReader: IDisposable
	{
		readonly TZippyReader Zip;

		/// <summary>
		/// Cache of relationships per part URI, where "" stands for the package root. Parts with no
		/// .rels file get an empty dictionary, so the zip is not searched again.
		/// </summary>
		readonly Dictionary<string, TRelationshipDict> Relations;

		readonly TContentTypes ContentTypes;

		readonly Stream BufferedStream;
	
		public TPackageReader(Stream s)
		{
			Zip = new TZippyReader(true);
			this.BufferedStream = s;
		
			Zip.Open(BufferedStream, true);
		
			ContentTypes = new TContentTypes();
			Relations = new Dictionary<string, TRelationshipDict>();
			
		}
	
		private void LoadRelationships()
		{
			const string NoUri = "";
			if (Relations.ContainsKey(NoUri)) return;
			
			TRelationshipDict Rels = null;
			LoadRelationships(TPackageHelper.GetRelationsPath(NoUri), ref Rels);
			Relations.Add(NoUri, Rels);
		}
	
		/// <summary>
		/// Only fills Rels when it comes in null. If the .rels entry is absent the result stays an
		/// empty dictionary rather than null.
		/// </summary>
		private void LoadRelationships(string uri, ref TRelationshipDict Rels)
		{
			if (Rels == null)
			{
				Rels = new TRelationshipDict();
				if (Zip.FileExists(TPackageHelper.Uri2ZipFileName(uri)))
				{
					using (Stream Src = Zip.GetFile(TPackageHelper.Uri2ZipFileName(uri)))
					{
						TPackagePartReader.ReadRelationships(Src, Rels);
					}
				}
			}
		}
	
		public TRelationshipDict GetRelations(string PartUri)
		{
			TRelationshipDict TempRels;
			if (Relations.TryGetValue(PartUri, out TempRels)) return TempRels;
		
			TempRels = null;
			LoadRelationships(TPackageHelper.GetRelationsPath(PartUri), ref TempRels);
			Relations.Add(PartUri, TempRels);
			return TempRels;
		}
	
		public TRelationship[] GetRelationshipsByType(string uri, string rtype)
		{
			return TPackagePartReader.GetRelationshipsByType(rtype, GetRelations(uri));
		}

		public TRelationship GetRelationship(string uri, string relid)
		{
			return GetRelations(uri)[relid];
		}

		/// <summary>
		/// Returns null when the zip has no such entry. Content types are loaded before the lookup
		/// because GetContentType depends on them.
		/// </summary>
		public TPackagePartReader GetPart(string uri)
		{

			
			string filename = TPackageHelper.Uri2ZipFileName(uri);
			ReadContentTypes();
			if ((!Zip.FileExists(filename))) return null;


			Stream s = Zip.GetFile(filename);
			return new TPackagePartReader(s, uri, GetContentType(uri), GetRelations(uri));
		}

		private void ReadContentTypes()
		{
			if (ContentTypes.Loaded()) return;
		
			using (Stream St = Zip.GetFile(TPackageHelper.ContentTypeFileName)) 
			{
				ContentTypes.ReadContentTypes(St);
			}
		}

		private string GetContentType(string aUri)
		{
			return ContentTypes.GetContentType(aUri);
		}

		/// <summary>
		/// Returns the first root relationship of the given type, with its target made absolute, or
		/// null. Which entry comes first follows the dictionary's enumeration order.
		/// </summary>
		public string GetRelationshipByType(string rel)
		{

			LoadRelationships();
			TRelationshipDict Rels = Relations[""];

			foreach (TRelationship Rel in Rels.Values){
				if(Rel.RelType == rel)
				{
					return TPackageHelper.MakeAbsolute(Rel.Target);
				}
			}
			return null;
		}
	
		public bool PartExists(string uri)
		{
			string filename = TPackageHelper.Uri2ZipFileName(uri);
			return Zip.FileExists(filename);
		}


		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Disposes the zip; parts already handed out own their own streams.
		/// </summary>
		public void Close()
		{
			if (Zip != null) Zip.Dispose();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
		}

		#endregion
	}

	internal struct TContentType
	{
#pragma warning disable 0649
		public string PartUri;
		public string ContentType;
#pragma warning restore 0649

		public TContentType(string aPartUri, string aContentType)
		{
			PartUri = aPartUri;
			ContentType = aContentType;
		}
	}

	internal class TContentTypeList
	{
		readonly List<TContentType> FData;

		public TContentTypeList()
		{
			FData = new List<TContentType>();
		}

		public void Add(string aPartUri, string aContentType)
		{
			FData.Add(new TContentType(aPartUri, aContentType));
		}

		/// <summary>
		/// Writes a Default element only the first time an extension is seen, and records it in
		/// Extensions so later parts with the same extension add nothing.
		/// </summary>
		private static void SaveOneDefault(XmlWriter xml, Dictionary<string, string>Extensions, string ctype, string ext)
		{
			if (!Extensions.ContainsKey(ext))
			{
				Extensions.Add(ext, ctype);

				xml.WriteStartElement("Default");
				xml.WriteAttributeString("Extension", ext);
				xml.WriteAttributeString("ContentType", ctype);
				xml.WriteEndElement();
			}
		}
	}

	internal class TPackagePartWriter
	{
		readonly Stream FStream;
		readonly string FContentType;
		readonly string FPartUri;

		/// <summary>
		/// Creating the writer immediately opens a new zip entry named after the part URI.
		/// </summary>
		public TPackagePartWriter(string aPartUri, string aContentType, TZippyWriter aZip)
		{
			FStream = aZip.Add(TPackageHelper.Uri2ZipFileName(aPartUri));
			FPartUri = aPartUri;
			FContentType = aContentType;
		}


		public string ContentType
		{
			get {return FContentType;}
		}

		public string Uri
		{
			get {return FPartUri;}
		}
		public Stream GetStream()
		{
			return FStream;
		}
	}

	internal class TPackageWriter: IDisposable
	{
		readonly  TZippyWriter Zip;

		readonly TContentTypeList ContentTypes;
		/// <summary>
		/// Relationships to write, grouped by source part URI; each group becomes one .rels entry
		/// when the writer is closed.
		/// </summary>
		readonly Dictionary<string, TRelationshipList> Relations;

		public TPackageWriter(Stream st)
		{
			Zip = new TZippyWriter();
			Zip.CreateZip(st, true);
		
			ContentTypes = new TContentTypeList();
			Relations = new Dictionary<string, TRelationshipList>();
		
		}

		private void WriteContentTypes()
		{
			Stream St = Zip.Add(TPackageHelper.ContentTypeFileName);
			ContentTypes.Save(St);
		}
	
		private void WriteRelations()
		{
			foreach (string Uri in Relations.Keys)
			{
				WriteRelation(Uri, Relations[Uri]);
			}
		}
	
		private void WriteRelation(string SourceUri, TRelationshipList RelList)
		{
			// Empty lists produce no .rels entry.
			if (RelList.Count == 0) return;
		
			Stream St = Zip.Add(TPackageHelper.GetRelationsPath(SourceUri));
			SaveRelation(St, RelList);
		
		}


		private static void SaveRelation(Stream st, TRelationshipList RelList)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			// UTF8Encoding(true) makes the XML writer emit a byte-order mark.
			settings.Encoding = new UTF8Encoding(true);

			using (XmlWriter xml = XmlWriter.Create(st, settings))
			{
				xml.WriteStartDocument(false);
				xml.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");

				foreach (TRelationship r in RelList)
				{
					xml.WriteStartElement("Relationship");
					xml.WriteAttributeString("Id", r.Id);
					xml.WriteAttributeString("Type", r.RelType);
					xml.WriteAttributeString("Target", r.Target);
					// The TargetMode attribute is written only for External, matching
					// ReadRelationships, which treats its absence as Internal.
					if (r.TargetMode == TTargetMode.External)
					{
						xml.WriteAttributeString("TargetMode", "External");
					}
					xml.WriteEndElement();
				}
				xml.WriteEndElement();
				xml.WriteEndDocument();
			}
		}

		public TPackagePartWriter CreatePart(string PartUri, string ContentType)
		{
			ContentTypes.Add(PartUri, ContentType);
			return new TPackagePartWriter(PartUri, ContentType, Zip);
		}

		/// <summary>
		/// Also registers the source's .rels path with the relationships content type, once for
		/// each call, so that the content-types part lists it.
		/// </summary>
		public void CreateRelationship(string SourceUri, string TargetUri, TTargetMode TargetMode, string RelationshipType, string RelId)
		{

			if (!Relations.ContainsKey(SourceUri)) Relations.Add(SourceUri, new TRelationshipList());
		
			TRelationship Rel;
			Rel.Id = RelId;
			Rel.Target = TargetUri;
			Rel.RelType = RelationshipType;
			Rel.TargetMode  = TargetMode;
		
			Relations[SourceUri].Add(Rel);

			ContentTypes.Add(TPackageHelper.GetRelationsPath(SourceUri), XlsxContentTypes.RelContentType);
		}


		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}


		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
		}

		#endregion

		/// <summary>
		/// Order matters: relationships and content types are only known after all parts are
		/// created, so they are written last, and the zip must still be open for both. Parts or
		/// relationships added after Close are never saved.
		/// </summary>
		public void Close()
		{
			WriteRelations();
			WriteContentTypes();  
			if (Zip != null) Zip.Dispose();
		}
	}

	internal static class MD5CryptoServiceProvider
	{
		/// <summary>
		/// Only the name "MD5" is accepted; any other name throws NotSupportedException.
		/// </summary>
		internal static MD5 Create(string hashName)
		{
			if (hashName == "MD5") return new MD5();
			throw new NotSupportedException();
		}

		internal static MD5 Create()
		{
			return new MD5();
		}
	}

}
