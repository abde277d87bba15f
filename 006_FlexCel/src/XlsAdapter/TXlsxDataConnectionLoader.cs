/*
 * Turns the XML text of an xlsx connections part into a TDataConnections collection by recursive
 * descent over a single TOpenXmlReader. The public ReadConnections wraps the string in an
 * in-memory reader. Each private Read method then handles one element level: it reads the current
 * element's attributes and, unless the element is self-closing, walks its children, passing known
 * names down to the next method and other children to GetXml. All levels share the same reader, so
 * each method must leave it past the element it was given before its caller's loop tests again.
 * The small Get methods map attribute strings to enumeration values, falling back to Unknown.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{

	internal class TXlsxDataConnectionLoader
	{
		public TXlsxDataConnectionLoader()
		{
		}
		
		/// <summary>
		/// Returns null for a null or empty string, and otherwise a collection that stays empty
		/// when no connections element is found. StrictOpenXml is only forwarded to the reader
		/// factory, and the namespace set on the reader comes from that reader's own
		/// OpenXmlNamespaces.
		/// </summary>
		public TDataConnections ReadConnections(string xmlconn, bool StrictOpenXml)
		{
			if (string.IsNullOrEmpty(xmlconn)) return null;

			// Encoding.Unicode produces UTF-16 little-endian bytes, two per character for most
			// text, so a 10-character string becomes a 20-byte stream. Both using blocks dispose
			// the reader and the stream even if parsing throws.
			using (System.IO.Stream DataStream = new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(xmlconn)))
			{
				using (TOpenXmlReader DataReader = TOpenXmlReader.CreateFromSimpleStream(DataStream, StrictOpenXml))
				{
					// The default namespace is set before any tag is read, so it is in place for
					// every RecordName comparison made further down.
					DataReader.DefaultNamespace = DataReader.OpenXmlNamespaces.MainNamespace;
					return ReadConnectionList(DataReader);
				}
			}
		}
		
		/// <summary>
		/// Scans the top-level tags. Every connections element adds its entries to the same result,
		/// so two such elements would merge into one collection.
		/// </summary>
		private TDataConnections ReadConnectionList(TOpenXmlReader DataStream)
		{
			TDataConnections ResultValue = new TDataConnections();

			while (DataStream.NextTag())
			{
				switch (DataStream.RecordName())
				{
					case "connections":
						ReadConnections(DataStream, ResultValue);
						break;
					default:
						// GetXml is the only call in this branch, so it is what moves the reader
						// past an unrecognized element before the loop tests again; the returned
						// text is not kept.
						string xml = DataStream.GetXml();
						continue;
				}
			}
			return ResultValue;
		}

		/// <summary>
		/// Private overload of ReadConnections that fills an existing collection instead of
		/// creating one. A self-closing element has no children, so stepping to the next tag is all
		/// it needs.
		/// </summary>
		private void ReadConnections(TOpenXmlReader DataStream, TDataConnections Connections)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			// The raw name is captured while the reader is still on the parent start tag. After
			// NextTag the reader sits on a child, and the parent's name is what the loop condition
			// is tested against.
			string startTag = DataStream.RecordRawName();			
			// If no tag follows the start tag, the method returns with nothing added.
			if (DataStream.NextTag() == false) return;
			while (DataStream.AtEndElement(startTag))
			{
				switch (DataStream.RecordName())
				{
					case "connection":
						// Connections are added in document order, and ReadConnection is expected
						// to leave the reader on the tag after the connection element.
						Connections.Add(ReadConnection(DataStream));
						break;

					default:
						string xml = DataStream.GetXml();
						continue;
				}
			}
		}

		/// <summary>
		/// Builds one connection from its attributes and its optional child property elements.
		/// Every attribute is read first, while the reader is still on the connection start tag,
		/// because the later IsSimpleTag and NextTag calls move it away.
		/// </summary>
		private TDataConnection ReadConnection(TOpenXmlReader DataStream)
		{
			TDataConnection ResultValue = new TDataConnection();
			// The id and interval attributes default to 0 when absent.
			ResultValue.ID = DataStream.GetAttributeAsLong("id", 0);
			ResultValue.SourceFile = DataStream.GetAttribute("sourceFile");
			ResultValue.OdcFile = DataStream.GetAttribute("odcFile");
			ResultValue.KeepAlive = DataStream.GetAttributeAsBool("keepAlive", false);
			ResultValue.Interval = DataStream.GetAttributeAsLong("interval", 0);
			ResultValue.Name = DataStream.GetAttribute("name");
			ResultValue.Description = DataStream.GetAttribute("description");
			// The numeric type and reconnection values are cast straight to the enumerations. An
			// absent attribute becomes the member with value 0, and an unlisted number becomes an
			// unnamed enum value rather than an error.
			ResultValue.ConnectionType = (TDataConnectionType)DataStream.GetAttributeAsLong("type", 0);
			ResultValue.ReconnectionMethod = (TDataConnectionReconnectionMethod)DataStream.GetAttributeAsLong("reconnectionMethod", 0);
			// In the default unchecked context a cast to byte keeps only the low 8 bits, so a
			// stored 300 would read as 44; an absent attribute gives 0.
			ResultValue.RefreshedVersion = (byte)DataStream.GetAttributeAsInt("refreshedVersion", 0);
			ResultValue.MinRefreshableVersion = (byte)DataStream.GetAttributeAsInt("minRefreshableVersion", 0);
			ResultValue.SavePassword = DataStream.GetAttributeAsBool("savePassword", false);
			ResultValue.IsNew = DataStream.GetAttributeAsBool("new", false);
			ResultValue.Deleted = DataStream.GetAttributeAsBool("deleted", false);
			ResultValue.OnlyUseConnectionFile = DataStream.GetAttributeAsBool("onlyUseConnectionFile", false);
			ResultValue.Background = DataStream.GetAttributeAsBool("background", false);
			ResultValue.RefreshOnLoad = DataStream.GetAttributeAsBool("refreshOnLoad", false);		
			ResultValue.SaveData = DataStream.GetAttributeAsBool("saveData", false);
			// Credentials is stored as text and mapped by GetCredentials, unlike the numeric
			// attributes above.
			ResultValue.Credentials = GetCredentials(DataStream);
			ResultValue.SingleSignOnId = DataStream.GetAttribute("singleSignOnId");
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return ResultValue;
			}

			string startTag = DataStream.RecordRawName();			
			if (DataStream.NextTag() == false) return ResultValue;
			// Each recognized child assigns a new property object to ResultValue, so if a child
			// name repeats, the last occurrence wins.
			while (DataStream.AtEndElement(startTag))
			{
				switch (DataStream.RecordName())
				{
					case "dbPr":
						ReadDbPr(DataStream, ResultValue);
						break;
					
					case "olapPr":
						ReadOlapPr(DataStream, ResultValue);
						break;

					case "webPr":
						ReadWebPr(DataStream, ResultValue);
						break;

					case "textPr":
						ReadTextPr(DataStream, ResultValue);
						break;

					case "parameters":
						ReadParameters(DataStream, ResultValue);
						break;

					default:
						string xml = DataStream.GetXml();
						continue;
				}
			}
			return ResultValue;		
		}

		/// <summary>
		/// Matching is exact and case-sensitive. Any other text, or a null value, falls to Unknown,
		/// because a C# string switch sends null to default.
		/// </summary>
		private static TDataConnectionCredentialMethod GetCredentials(TOpenXmlReader DataStream)
		{
			switch (DataStream.GetAttribute("credentials"))
			{
				case "integrated":
					return TDataConnectionCredentialMethod.Integrated;
				case "stored":
					return TDataConnectionCredentialMethod.Stored;
				case "prompt":
					return TDataConnectionCredentialMethod.Prompt;
				case "none":
					return TDataConnectionCredentialMethod.None;
				default:
					return TDataConnectionCredentialMethod.Unknown;
			}
		}

		/// <summary>
		/// Reads only attributes, and FinishTagAndIgnoreChildren then skips whatever the element
		/// contains. An absent commandType reads as -1, not 0.
		/// </summary>
		private void ReadDbPr(TOpenXmlReader DataStream, TDataConnection ResultValue)
		{
			ResultValue.DbProperties = new TDataConnectionDbProperties();
			ResultValue.DbProperties.Connection = DataStream.GetAttribute("connection");
			ResultValue.DbProperties.Command = DataStream.GetAttribute("command");
			ResultValue.DbProperties.ServerCommand = DataStream.GetAttribute("serverCommand");
			ResultValue.DbProperties.CommandType = (int)DataStream.GetAttributeAsLong("commandType", -1);
			DataStream.FinishTagAndIgnoreChildren();
		}

		private void ReadOlapPr(TOpenXmlReader DataStream, TDataConnection ResultValue)
		{
			ResultValue.OlapProperties = new TDataConnectionOlapProperties();
			ResultValue.OlapProperties.Local = DataStream.GetAttributeAsBool("local", false);
			ResultValue.OlapProperties.LocalConnection = DataStream.GetAttribute("localConnection");
			ResultValue.OlapProperties.LocalRefresh = DataStream.GetAttributeAsBool("localRefresh", false);
			ResultValue.OlapProperties.SendLocale = DataStream.GetAttributeAsBool("sendLocale", false);
			ResultValue.OlapProperties.RowDrillCount = DataStream.GetAttributeAsInt("rowDrillCount", 0);
			// serverFill and the three server formatting flags below it default to true when
			// absent, while the other flags here default to false.
			ResultValue.OlapProperties.ServerFill= DataStream.GetAttributeAsBool("serverFill", true);
			ResultValue.OlapProperties.ServerNumberFormat = DataStream.GetAttributeAsBool("serverNumberFormat", true);
			ResultValue.OlapProperties.ServerFont = DataStream.GetAttributeAsBool("serverFont", true);
			ResultValue.OlapProperties.ServerFontColor= DataStream.GetAttributeAsBool("serverFontColor", true);
			DataStream.FinishTagAndIgnoreChildren();
		}

		private void ReadWebPr(TOpenXmlReader DataStream, TDataConnection ResultValue)
		{
			// Unlike dbPr and olapPr, webPr can hold a tables child, so this method walks its
			// children instead of calling FinishTagAndIgnoreChildren.
			ResultValue.WebQueryProperties = new TDataConnectionWebQueryProperties();
			ResultValue.WebQueryProperties.Xml = DataStream.GetAttributeAsBool("xml", false);
			ResultValue.WebQueryProperties.SourceData = DataStream.GetAttributeAsBool("sourceData", false);
			ResultValue.WebQueryProperties.ParsePre = DataStream.GetAttributeAsBool("parsePre", false);
			// The attribute named "consecutive" fills ConsecutiveDelimiters.
			ResultValue.WebQueryProperties.ConsecutiveDelimiters = DataStream.GetAttributeAsBool("consecutive", false);
			ResultValue.WebQueryProperties.FirstRow = DataStream.GetAttributeAsBool("firstRow", false);
			ResultValue.WebQueryProperties.Xl97 = DataStream.GetAttributeAsBool("xl97", false);
			ResultValue.WebQueryProperties.TextDates = DataStream.GetAttributeAsBool("textDates", false);
			ResultValue.WebQueryProperties.Xl2000 = DataStream.GetAttributeAsBool("xl2000", false);
			ResultValue.WebQueryProperties.Url = DataStream.GetAttribute("url");
			ResultValue.WebQueryProperties.Post = DataStream.GetAttribute("post");
			ResultValue.WebQueryProperties.HtmlTables = DataStream.GetAttributeAsBool("htmlTables", false);
			ResultValue.WebQueryProperties.HtmlFormat = GetHtmlFormat(DataStream);
			ResultValue.WebQueryProperties.EditPage = DataStream.GetAttribute("editPage");
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string startTag = DataStream.RecordRawName();			
			if (DataStream.NextTag() == false) return;
			while (DataStream.AtEndElement(startTag))
			{
				switch (DataStream.RecordName())
				{
					case "tables":
						ReadTables(DataStream, ResultValue.WebQueryProperties);
						break;
					
					default:
						string xml = DataStream.GetXml();
						continue;
				}
			}			
		}

		/// <summary>
		/// Same exact-match rule as GetCredentials: anything other than none, rtf or all yields
		/// Unknown.
		/// </summary>
		private static TDataConnectionHtmlFormat GetHtmlFormat(TOpenXmlReader DataStream)
		{
			switch (DataStream.GetAttribute("htmlFormat"))
			{
				case "none":
					return TDataConnectionHtmlFormat.None;
				case "rtf":
					return TDataConnectionHtmlFormat.Rtf;
				case "all":
					return TDataConnectionHtmlFormat.All;
				default:
					return TDataConnectionHtmlFormat.Unknown;
			}
		}

		/// <summary>
		/// Each recognized child appends one table entry, in document order. An x14:tableSelection
		/// child appends an entry with nothing set here. The s child sets TableName and the x child
		/// sets TableIndex from attribute v, so s v="Sales" followed by x v="2" gives two entries,
		/// the second with index 2. An x without v gives index 0.
		/// </summary>
		private void ReadTables(TOpenXmlReader DataStream, TDataConnectionWebQueryProperties WebQueryProperties)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string startTag = DataStream.RecordRawName();			
			if (DataStream.NextTag() == false) return;
			while (DataStream.AtEndElement(startTag))
			{
				switch (DataStream.RecordName())
				{
					case "x14:tableSelection":
						WebQueryProperties.Tables.Add(new TDataConnectionTable());
						DataStream.FinishTagAndIgnoreChildren();
						break;

					case "s":
						WebQueryProperties.Tables.Add(new TDataConnectionTable());
						WebQueryProperties.Tables[WebQueryProperties.Tables.Count-1].TableName = DataStream.GetAttribute("v");
						DataStream.FinishTagAndIgnoreChildren();
						break;

					case "x":
						WebQueryProperties.Tables.Add(new TDataConnectionTable());
						WebQueryProperties.Tables[WebQueryProperties.Tables.Count-1].TableIndex = DataStream.GetAttributeAsInt("v", 0);
						DataStream.FinishTagAndIgnoreChildren();
						break;

					default:
						string xml = DataStream.GetXml();
						continue;
				}
			}						
		}

		/// <summary>
		/// Missing attributes fall back to the defaults given here: first row 1, delimited true,
		/// tab as a delimiter true, and false for the other delimiter flags.
		/// </summary>
		private void ReadTextPr(TOpenXmlReader DataStream, TDataConnection ResultValue)
		{
			ResultValue.TextImportProperties = new TDataConnectionTextImportProperties();
			ResultValue.TextImportProperties.PromptForFileName = DataStream.GetAttributeAsBool("prompt", false);
			ResultValue.TextImportProperties.FileType = GetFileType(DataStream);
			// CharacterSet keeps the codePage text as read, without conversion.
			ResultValue.TextImportProperties.CharacterSet= DataStream.GetAttribute("codePage");
			ResultValue.TextImportProperties.FirstRow = DataStream.GetAttributeAsInt("firstRow", 1);
			ResultValue.TextImportProperties.SourceFile = DataStream.GetAttribute("sourceFile");
			ResultValue.TextImportProperties.IsDelimited = DataStream.GetAttributeAsBool("delimited", true);
			ResultValue.TextImportProperties.DecimalSeparator = DataStream.GetAttribute("decimal");
			// The decimal and thousands separators fall back to "." and "," when the attribute is
			// missing or empty, so neither is left empty after this method.
			if (string.IsNullOrEmpty(ResultValue.TextImportProperties.DecimalSeparator)) ResultValue.TextImportProperties.DecimalSeparator = ".";
			ResultValue.TextImportProperties.ThousandsSeparator = DataStream.GetAttribute("thousands");
			if (string.IsNullOrEmpty(ResultValue.TextImportProperties.ThousandsSeparator)) ResultValue.TextImportProperties.ThousandsSeparator = ",";
			ResultValue.TextImportProperties.TabIsDelimiter = DataStream.GetAttributeAsBool("tab", true);
			ResultValue.TextImportProperties.SpaceIsDelimiter = DataStream.GetAttributeAsBool("space", false);
			ResultValue.TextImportProperties.CommaIsDelimiter = DataStream.GetAttributeAsBool("comma", false);
			ResultValue.TextImportProperties.SemicolonIsDelimiter = DataStream.GetAttributeAsBool("semicolon", false);
			ResultValue.TextImportProperties.ConsecutiveDelimiters = DataStream.GetAttributeAsBool("consecutive", false);
			ResultValue.TextImportProperties.Qualifier = GetQualifier(DataStream);
			ResultValue.TextImportProperties.Delimiter = DataStream.GetAttribute("delimiter");
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string startTag = DataStream.RecordRawName();			
			if (DataStream.NextTag() == false) return;
			while (DataStream.AtEndElement(startTag))
			{
				switch (DataStream.RecordName())
				{
					case "textFields":
						// ReadTextFields appends to the TextFields collection of the object
						// created at the top of this method; this method does not allocate that
						// collection.
						ReadTextFields(DataStream, ResultValue.TextImportProperties.TextFields);
						break;

					default:
						string xml = DataStream.GetXml();
						continue;
				}
			}			
		}

		/// <summary>
		/// An unmatched or null textQualifier maps to Unknown.
		/// </summary>
		private static TDataConnectionQualifier GetQualifier(TOpenXmlReader DataStream)
		{
			switch (DataStream.GetAttribute("textQualifier"))
			{
				case "none":
					return TDataConnectionQualifier.None;
				case "singleQuote":
					return TDataConnectionQualifier.SingleQuote;
				case "doubleQuote":
					return TDataConnectionQualifier.DoubleQuote;
				default:
					return TDataConnectionQualifier.Unknown;
			}
		}

		/// <summary>
		/// Maps the fileType codes exactly. For example, "msDos" gives MsDos, but "MSDOS" gives
		/// Unknown because the matching is case-sensitive.
		/// </summary>
		private static TDataConnectionFileType GetFileType(TOpenXmlReader DataStream)
		{
			switch (DataStream.GetAttribute("fileType"))
			{
				case "win":
					return TDataConnectionFileType.Windows;
				case "mac":
					return TDataConnectionFileType.Macintosh;
				case "msDos":
					return TDataConnectionFileType.MsDos;
				case "os2":
					return TDataConnectionFileType.Os2;
				case "other":
					return TDataConnectionFileType.Other;
				default:
					return TDataConnectionFileType.Unknown;
			}
		}

		/// <summary>
		/// Only textField children are collected; any other child goes through GetXml.
		/// </summary>
		private void ReadTextFields(TOpenXmlReader DataStream, TDataConnectionTextFields TextFields)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string startTag = DataStream.RecordRawName();			
			if (DataStream.NextTag() == false) return;
			while (DataStream.AtEndElement(startTag))
			{
				switch (DataStream.RecordName())
				{
					case "textField":
						ReadTextField(DataStream, TextFields);
						break;
					default:
						string xml = DataStream.GetXml();
						continue;
				}
			}			
		}

		/// <summary>
		/// Appends a new field first and then fills the last element, so the entry is already in
		/// the collection while its attributes are read. A missing position gives 0.
		/// </summary>
		private void ReadTextField(TOpenXmlReader DataStream, TDataConnectionTextFields TextFields)
		{
			TextFields.Add(new TDataConnectionTextField());
			TDataConnectionTextField ResultValue =  TextFields[TextFields.Count - 1];

			ResultValue.FieldType = GetFieldType(DataStream.GetAttribute("type"));
			ResultValue.Position = DataStream.GetAttributeAsInt("position", 0);

			DataStream.FinishTagAndIgnoreChildren();
		}

		/// <summary>
		/// Date-order codes are accepted in all-lowercase and all-uppercase forms. The codes
		/// general, text and skip are accepted only in lowercase, and EMD only in uppercase, so a
		/// mixed-case value such as "Mdy" gives Unknown.
		/// </summary>
		private TDataConnectionFieldType GetFieldType(string v)
		{
			switch (v)
			{
				case "general":
					return TDataConnectionFieldType.General;
				case "text":
					return TDataConnectionFieldType.Text;
				case "mdy":
				case "MDY":
					return TDataConnectionFieldType.Mdy;
				case "dmy":
				case "DMY":
					return TDataConnectionFieldType.Dmy;
				case "ymd":
				case "YMD":
					return TDataConnectionFieldType.Ymd;
				case "myd":
				case "MYD":
					return TDataConnectionFieldType.Myd;
				case "dym":
				case "DYM":
					return TDataConnectionFieldType.Dym;
				case "ydm":
				case "YDM":
					return TDataConnectionFieldType.Ydm;
				case "skip":
					return TDataConnectionFieldType.Skip;
				case "EMD":
					return TDataConnectionFieldType.EMD;
				default:
					return TDataConnectionFieldType.Unknown;
			}	
		}

		/// <summary>
		/// Parameters is replaced with a new collection before the self-closing check, so even an
		/// empty parameters element leaves a non-null, empty collection.
		/// </summary>
		private void ReadParameters(TOpenXmlReader DataStream, TDataConnection ResultValue)
		{
			ResultValue.Parameters = new TDataConnectionParameters();
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string startTag =  DataStream.RecordRawName();			
			if (DataStream.NextTag() == false) return;
			while (DataStream.AtEndElement(startTag))
			{
				switch (DataStream.RecordName())
				{
					case "parameter":
						ReadParameter(DataStream, ResultValue.Parameters);
						break;
					default:
						string xml = DataStream.GetXml();
						continue;
				}
			}			
		}

		/// <summary>
		/// Each typed value is set only when its attribute exists, so a missing attribute leaves
		/// null rather than the read default. For example, integer="0" gives AsInteger 0, while no
		/// integer attribute gives null.
		/// </summary>
		private void ReadParameter(TOpenXmlReader DataStream, TDataConnectionParameters Parameters)
		{
			Parameters.Add(new TDataConnectionParameter());
			TDataConnectionParameter ResultValue = Parameters[Parameters.Count - 1];
			ResultValue.Name = DataStream.GetAttribute("name");
			ResultValue.SqlType = DataStream.GetAttributeAsInt("sqlType", 0);
			ResultValue.ParameterType = GetParameterType(DataStream);
			ResultValue.RefreshOnChange = DataStream.GetAttributeAsBool("refreshOnChange", false);
			ResultValue.Prompt = DataStream.GetAttribute("prompt");
			ResultValue.AsBoolean = DataStream.HasAttribute("boolean") ? DataStream.GetAttributeAsBool("boolean", false) : (bool?)null;
			ResultValue.AsDouble = DataStream.HasAttribute("double") ? DataStream.GetAttributeAsDouble("double", 0) : (double?)null;
			ResultValue.AsInteger = DataStream.HasAttribute("integer") ? DataStream.GetAttributeAsInt("integer", 0) : (int?)null;
			ResultValue.AsString = DataStream.HasAttribute("string") ? DataStream.GetAttribute("string") : null;
			ResultValue.AsCell = DataStream.HasAttribute("cell") ? DataStream.GetAttribute("cell") : null;
			DataStream.FinishTagAndIgnoreChildren();	
		}

		/// <summary>
		/// An unmatched or null parameterType maps to Unknown.
		/// </summary>
		private static TDataConnectionParameterType GetParameterType(TOpenXmlReader DataStream)
		{
			switch (DataStream.GetAttribute("parameterType"))
			{
				case "prompt":
					return TDataConnectionParameterType.prompt;
				case "formula":
					return TDataConnectionParameterType.formula;
				case "cell":
					return TDataConnectionParameterType.cell;
				default:
					return TDataConnectionParameterType.Unknown;
			}	
		}
	}
}
