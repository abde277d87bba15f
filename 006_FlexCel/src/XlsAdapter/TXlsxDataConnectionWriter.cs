/*
 * Turns a collection of data connections into the text of an Open XML connections part. The public
 * WriteConnections builds a TOpenXmlWriter over an in-memory stream, writes the root element, then
 * one connection element per item. Each connection element gets its attributes and then optional
 * child elements for database, OLAP, web query, text import and parameter settings. Small switch
 * helpers turn enum values into their XML tag strings and return null for values they do not map.
 * The result is the written bytes, decoded back into a string.
 */
using System;
using System.Text;
using FlexCel.Core;
using System.IO;
using System.Xml;

namespace FlexCel.XlsAdapter
{
	#region Private Classes
	/// <summary>
	/// Holds no fields, so calls share no state and one instance can write any number of
	/// collections.
	/// </summary>
	internal class TXlsxDataConnectionWriter
	{
		public TXlsxDataConnectionWriter()
		{
		}

		/// <summary>
		/// A null or empty collection returns an empty string rather than a part with an empty root
		/// element.
		/// </summary>
		public string WriteConnections(FlexCel.Core.TDataConnections Connections, bool StrictOpenXml)
		{
			if (Connections == null || Connections.Count == 0) return string.Empty;
			using (MemoryStream DataStream = new MemoryStream())
			{
				// The namespace set depends on StrictOpenXml, and the debug-line flag comes from
				// TExcelFile.UseDebugLines.
				TOpenXmlWriter xml = new TOpenXmlWriter(null, TExcelFile.UseDebugLines, false, TOpenXmlNamespaces.GetNamespaces(StrictOpenXml));

				// UTF8Encoding(false) means the part is written without a byte order mark.
				xml.CreatePart(DataStream, new UTF8Encoding(false));
				WritePart(xml, Connections);
				// Flush has to come before the stream is read below, or output still held by the
				// writer could be missing from the returned string.
				xml.Flush();
				return xml.Encoding.GetString(DataStream.ToArray(), 0, (int)DataStream.Length);
			}
		}


		/// <summary>
		/// Start, content and end are written in this order so that every connection element sits
		/// inside the root element.
		/// </summary>
		private void WritePart(TOpenXmlWriter DataStream, FlexCel.Core.TDataConnections Connections)
		{
			DataStream.WriteStartDocument(XlsxTag.Connections, true);

			WriteConnections(DataStream, Connections);

			DataStream.WriteEndDocument();
		}

		/// <summary>
		/// Each item gets its own connection element, which is opened before WriteOneConnection
		/// adds attributes to it and closed after.
		/// </summary>
		private void WriteConnections(TOpenXmlWriter DataStream, FlexCel.Core.TDataConnections Connections)
		{
			for (int i = 0; i < Connections.Count; i++)
			{
				DataStream.WriteStartElement(XlsxTag.Connection);
					WriteOneConnection(DataStream, Connections[i]);
				DataStream.WriteEndElement();
			}
		}

		/// <summary>
		/// All attributes are written first, followed by the child elements in this order: dbPr,
		/// olapPr, webPr, textPr, parameters.
		/// </summary>
		private void WriteOneConnection(TOpenXmlWriter DataStream, FlexCel.Core.TDataConnection Connection)
		{
			DataStream.WriteAtt(XlsxTag.ID, Connection.ID, 0);
			DataStream.WriteAtt(XlsxTag.SourceFile, Connection.SourceFile);
			DataStream.WriteAtt(XlsxTag.OdcFile, Connection.OdcFile);
			DataStream.WriteAtt(XlsxTag.Keepalive, Connection.KeepAlive, false);
			DataStream.WriteAtt(XlsxTag.Interval, Connection.Interval, 0);
			DataStream.WriteAtt(XlsxTag.Name, Connection.Name);
			DataStream.WriteAtt(XlsxTag.Description, Connection.Description);
			// Enum values such as ConnectionType are written as their integer values, not as
			// names.
			DataStream.WriteAtt(XlsxTag.Type, (int)Connection.ConnectionType, 0);
			DataStream.WriteAtt(XlsxTag.Reconnection, (int)Connection.ReconnectionMethod, (int)TDataConnectionReconnectionMethod.Prompt);
			// Unlike the attributes around it, RefreshedVersion is written without a comparison
			// value.
			DataStream.WriteAtt(XlsxTag.RefreshedVersion, (int)Connection.RefreshedVersion);
			DataStream.WriteAtt(XlsxTag.MinRefreshableVersion, (int)Connection.MinRefreshableVersion, (int)TDataConnectionMinRefreshableVersion.Excel97);
			DataStream.WriteAtt(XlsxTag.SavePassword, Connection.SavePassword, false);
			DataStream.WriteAtt(XlsxTag.New, Connection.IsNew, false);
			DataStream.WriteAtt(XlsxTag.Deleted, Connection.Deleted, false);
			DataStream.WriteAtt(XlsxTag.OnlyUseConnectionFile, Connection.OnlyUseConnectionFile, false);
			DataStream.WriteAtt(XlsxTag.Background, Connection.Background, false);
			DataStream.WriteAtt(XlsxTag.RefreshOnLoad, Connection.RefreshOnLoad, false);
			DataStream.WriteAtt(XlsxTag.SaveData, Connection.SaveData, false);
			// If GetCredentials has no mapping for the value, null is passed here as the attribute
			// value.
			DataStream.WriteAtt(XlsxTag.Credentials, GetCredentials(Connection.Credentials));
			DataStream.WriteAtt(XlsxTag.SingleSignOnId, Connection.SingleSignOnId);

			// The dbPr element may be skipped unless the connection is Odbc or OleDb and has
			// neither web query nor text import properties. For example, an OleDb connection with
			// no DbProperties and no web or text settings still gets a dbPr element with empty
			// connection and command attributes. An Odbc connection that has text import
			// properties and no DbProperties gets none.
			WriteDbPr(DataStream, Connection.DbProperties, (Connection.ConnectionType != TDataConnectionType.Odbc && Connection.ConnectionType != TDataConnectionType.OleDb) || Connection.WebQueryProperties != null || Connection.TextImportProperties != null);
				WriteOlapPr(DataStream, Connection.OlapProperties);
				WriteWebPr(DataStream, Connection.WebQueryProperties);
				WriteTextPr(DataStream, Connection.TextImportProperties);
				WriteParameters(DataStream, Connection.Parameters);
		}

		/// <summary>
		/// Returns without writing only when there are no properties and the caller allows
		/// skipping. Otherwise an element is always written.
		/// </summary>
		private void WriteDbPr(TOpenXmlWriter DataStream, TDataConnectionDbProperties dbProperties, bool CanBeSkipped)
		{
			if (dbProperties == null && CanBeSkipped) return;
			DataStream.WriteStartElement(XlsxTag.DbPr);
			if (dbProperties == null)
			{
				// With no properties, only empty connection and command attributes are written.
				// ServerCommand and CommandType are left out.
				DataStream.WriteAtt(XlsxTag.Connection, "", false);
				DataStream.WriteAtt(XlsxTag.Command, "", false);
			}
			else
			{
				DataStream.WriteAtt(XlsxTag.Connection, dbProperties.Connection, false);
				DataStream.WriteAtt(XlsxTag.Command, dbProperties.Command, false);
				DataStream.WriteAtt(XlsxTag.ServerCommand, dbProperties.ServerCommand);
				// CommandType is written with 2 as its comparison value, unlike the false used for
				// the two attributes above.
				DataStream.WriteAtt(XlsxTag.CommandType, dbProperties.CommandType, 2);
			}

			DataStream.WriteEndElement();
		}

		private void WriteOlapPr(TOpenXmlWriter DataStream, TDataConnectionOlapProperties olapProperties)
		{
			// The olapPr element is written only when OLAP properties are present.
			if (olapProperties == null) return;

			DataStream.WriteStartElement(XlsxTag.OlapPr);
			DataStream.WriteAtt(XlsxTag.Local, olapProperties.Local, true);
			DataStream.WriteAtt(XlsxTag.LocalConnection, olapProperties.LocalConnection);
			DataStream.WriteAtt(XlsxTag.LocalRefresh, olapProperties.LocalRefresh, false);
			DataStream.WriteAtt(XlsxTag.SendLocale, olapProperties.SendLocale, false);
			DataStream.WriteAtt(XlsxTag.RowDrillCount, olapProperties.RowDrillCount, 1000);
			DataStream.WriteAtt(XlsxTag.ServerFill, olapProperties.ServerFill, true);
			DataStream.WriteAtt(XlsxTag.ServerNumberFormat, olapProperties.ServerNumberFormat, false);
			DataStream.WriteAtt(XlsxTag.ServerFont, olapProperties.ServerFont, false);
			DataStream.WriteAtt(XlsxTag.ServerFontColor, olapProperties.ServerFontColor, false);
			DataStream.WriteEndElement();
		}

		private void WriteWebPr(TOpenXmlWriter DataStream, TDataConnectionWebQueryProperties webQueryProperties)
		{
			// The webPr element is written only when web query properties are present.
			if (webQueryProperties == null) return;

			DataStream.WriteStartElement(XlsxTag.WebPr);
			DataStream.WriteAtt(XlsxTag.Xml, webQueryProperties.Xml, false);
			DataStream.WriteAtt(XlsxTag.SourceData, webQueryProperties.SourceData, false);
			DataStream.WriteAtt(XlsxTag.PreFix, webQueryProperties.ParsePre, false);
			DataStream.WriteAtt(XlsxTag.ConsecutiveDelimiters, webQueryProperties.ConsecutiveDelimiters, false);
			DataStream.WriteAtt(XlsxTag.FirstRow, webQueryProperties.FirstRow, false);
			DataStream.WriteAtt(XlsxTag.Xl97, webQueryProperties.Xl97, false);
			DataStream.WriteAtt(XlsxTag.TextDates, webQueryProperties.TextDates, false);
			DataStream.WriteAtt(XlsxTag.Xl2000, webQueryProperties.Xl2000, false);
			DataStream.WriteAtt(XlsxTag.Url, webQueryProperties.Url);
			DataStream.WriteAtt(XlsxTag.PostData, webQueryProperties.Post);
			DataStream.WriteAtt(XlsxTag.HtmlTables, webQueryProperties.HtmlTables, false);
			DataStream.WriteAtt(XlsxTag.HtmlFormat, GetHtmlFormat(webQueryProperties.HtmlFormat));
			DataStream.WriteAtt(XlsxTag.EditPage, webQueryProperties.EditPage);
			// Tables is read with no null check, so it must hold a collection. A tables child is
			// written only when that collection has entries.
			if (webQueryProperties.Tables.Count > 0)
			{
				DataStream.WriteStartElement(XlsxTag.Tables);
				WriteTables(DataStream, webQueryProperties.Tables);
				DataStream.WriteEndElement();
			}

			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Only Rtf and All have tags. Any other format returns null.
		/// </summary>
		private string GetHtmlFormat(TDataConnectionHtmlFormat htmlFormat)
		{
			switch (htmlFormat)
			{
				case TDataConnectionHtmlFormat.Rtf:
					return XlsxTag.RtfHtmlFormat;
				case TDataConnectionHtmlFormat.All:
					return XlsxTag.AllHtmlFormat;
			}
			return null;
		}

		private void WriteTextPr(TOpenXmlWriter DataStream, TDataConnectionTextImportProperties textImportProperties)
		{
			if (textImportProperties == null) return;

			DataStream.WriteStartElement(XlsxTag.TextPr);
			DataStream.WriteAtt(XlsxTag.Prompt, textImportProperties.PromptForFileName, false);
			DataStream.WriteAtt(XlsxTag.FileType, GetFileType(textImportProperties.FileType));
			DataStream.WriteAtt(XlsxTag.CharacterSet, textImportProperties.CharacterSet);
			DataStream.WriteAtt(XlsxTag.FirstRow, textImportProperties.FirstRow, 0);
			DataStream.WriteAtt(XlsxTag.SourceFile, textImportProperties.SourceFile);
			DataStream.WriteAtt(XlsxTag.Delimited, textImportProperties.IsDelimited, false);
			// A decimal separator of exactly "." is not written. Any other value is passed on, so
			// "," is written as-is, and so is a null separator, because null also differs from
			// ".".
			if (textImportProperties.DecimalSeparator != ".") 
				DataStream.WriteAtt(XlsxTag.DecimalPoint, textImportProperties.DecimalSeparator);
			// In the same way, the thousands separator is written only when it is not exactly ",".
			if (textImportProperties.ThousandsSeparator != ",")
				DataStream.WriteAtt(XlsxTag.ThousandsSeparator, textImportProperties.ThousandsSeparator);
			// Tab is the only delimiter flag here whose comparison value is true.
			DataStream.WriteAtt(XlsxTag.Tab, textImportProperties.TabIsDelimiter, true);
			DataStream.WriteAtt(XlsxTag.Space, textImportProperties.SpaceIsDelimiter, false);
			DataStream.WriteAtt(XlsxTag.Comma, textImportProperties.CommaIsDelimiter, false);
			DataStream.WriteAtt(XlsxTag.Semicolon, textImportProperties.SemicolonIsDelimiter, false);
			DataStream.WriteAtt(XlsxTag.ConsecutiveDelimiters, textImportProperties.ConsecutiveDelimiters, false);
			DataStream.WriteAtt(XlsxTag.Qualifier, GetQualifier(textImportProperties.Qualifier));
			DataStream.WriteAtt(XlsxTag.Delimiter, textImportProperties.Delimiter);
			// A textFields element is written only when there is at least one field. Its count
			// attribute is added by WriteTextFields.
			if (textImportProperties.TextFields.Count > 0)
			{
				DataStream.WriteStartElement(XlsxTag.TextFields);
				WriteTextFields(DataStream, textImportProperties.TextFields);
				DataStream.WriteEndElement();
			}
			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Only SingleQuote and None map to tags. Any other qualifier returns null.
		/// </summary>
		private string GetQualifier(TDataConnectionQualifier qualifier)
		{
			switch (qualifier)
			{
				case TDataConnectionQualifier.SingleQuote:
					return XlsxTag.SingleQuote;
				case TDataConnectionQualifier.None:
					return XlsxTag.None;
			}
			return null;
		}

		/// <summary>
		/// Maps four file types to tags. Any other value returns null.
		/// </summary>
		private string GetFileType(TDataConnectionFileType fileType)
		{
			switch (fileType)
			{
				case TDataConnectionFileType.Mac:
					return XlsxTag.Mac;
				case TDataConnectionFileType.Dos:
					return XlsxTag.Dos;
				case TDataConnectionFileType.Linux:
					return XlsxTag.Linux;
				case TDataConnectionFileType.Other:
					return XlsxTag.Others;
			}
			return null;
		}

		/// <summary>
		/// Must be called right after the textFields element is opened, because the count attribute
		/// goes on that open element before any textField children.
		/// </summary>
		private void WriteTextFields(TOpenXmlWriter DataStream, TDataConnectionTextFields TextFields)
		{
			DataStream.WriteAtt(XlsxTag.Count, TextFields.Count);

			for (int i = 0; i < TextFields.Count; i++)
			{
				TDataConnectionTextField fld = TextFields[i];

				DataStream.WriteStartElement(XlsxTag.TextField);
				WriteTextField(DataStream, fld);
				DataStream.WriteEndElement();
			}
		}

		private void WriteTextField(TOpenXmlWriter DataStream, TDataConnectionTextField fld)
		{
			DataStream.WriteAtt(XlsxTag.Type, GetFieldType(fld.FieldType));
			// Position is written with 0 as its comparison value. The field type comes from
			// GetFieldType and may be null.
			DataStream.WriteAtt(XlsxTag.Position, fld.Position,0);
		}

		/// <summary>
		/// Maps nine field types to their tags. Any value not listed returns null.
		/// </summary>
		private string GetFieldType(TDataConnectionFieldType fieldType)
		{
			switch (fieldType)
			{
				case TDataConnectionFieldType.Text:
					return XlsxTag.Text;
				case TDataConnectionFieldType.Mdy:
					return XlsxTag.Mdy;
				case TDataConnectionFieldType.Dmy:
					return XlsxTag.Dmy;
				case TDataConnectionFieldType.Ymd:
					return XlsxTag.Ymd;
				case TDataConnectionFieldType.Myd:
					return XlsxTag.Myd;
				case TDataConnectionFieldType.Dym:
					return XlsxTag.Dym;
				case TDataConnectionFieldType.Ydm:
					return XlsxTag.Ydm;
				case TDataConnectionFieldType.Skip:
					return XlsxTag.Skip;
				case TDataConnectionFieldType.Emd:
					return XlsxTag.Emd;
			}
			return null;
		}

		private void WriteParameters(TOpenXmlWriter DataStream, TDataConnectionParameters parameters)
		{
			// A null or empty parameter collection writes nothing, so no empty parameters element
			// is produced.
			if (parameters == null || parameters.Count == 0) return;
			DataStream.WriteStartElement(XlsxTag.Parameters);
			// The count attribute is written before the parameter children, while the parameters
			// element is still open.
			DataStream.WriteAtt(XlsxTag.Count, parameters.Count);
			for (int i = 0; i < parameters.Count; i++)
			{
				WriteParameter(DataStream, parameters[i]);
			}
			DataStream.WriteEndElement();
		}


		private void WriteParameter(TOpenXmlWriter DataStream, TDataConnectionParameter param)
		{
			DataStream.WriteStartElement(XlsxTag.Parameter);

			DataStream.WriteAtt(XlsxTag.Name, param.Name);
			DataStream.WriteAtt(XlsxTag.SqlType, param.SqlType, 0);
			DataStream.WriteAtt(XlsxTag.ParameterType, GetParameterType(param.ParameterType));
			DataStream.WriteAtt(XlsxTag.RefreshOnChange, param.RefreshOnChange, false);
			DataStream.WriteAtt(XlsxTag.Prompt, param.Prompt);
			// The comparison value passed is always the opposite of the value itself. For example,
			// true is written with false and false is written with true.
			if (param.AsBoolean != null)
				DataStream.WriteAtt(XlsxTag.Boolean, param.AsBoolean.Value, !param.AsBoolean.Value);
			// Each typed value is checked on its own. If more than one of AsBoolean, AsDouble,
			// AsInteger, AsString and AsCell is set, all of them are written on the same
			// parameter.
			if (param.AsDouble != null)
				DataStream.WriteAtt(XlsxTag.Double, param.AsDouble.Value);
			if (param.AsInteger != null)
				DataStream.WriteAtt(XlsxTag.Integer, param.AsInteger.Value);
			// Null or empty strings are skipped, for both AsString and AsCell.
			if (!string.IsNullOrEmpty(param.AsString))
				DataStream.WriteAtt(XlsxTag.String, param.AsString);
			if (!string.IsNullOrEmpty(param.AsCell))
				DataStream.WriteAtt(XlsxTag.Cell, param.AsCell);

			DataStream.WriteEndElement();
		}

		/// <summary>
		/// Only Value and Cell map to tags. Any other parameter type returns null.
		/// </summary>
		private string GetParameterType(TDataConnectionParameterType parameterType)
		{
			switch (parameterType)
			{
				case TDataConnectionParameterType.Value:
					return XlsxTag.Value;
				case TDataConnectionParameterType.Cell:
					return XlsxTag.Cell;
			}
			return null;
		}

		/// <summary>
		/// Maps None, Stored and Prompt to tags. Any other credential method returns null.
		/// </summary>
		private string GetCredentials(TDataConnectionCredentialMethod credentials)
		{
			switch (credentials)
			{
				case TDataConnectionCredentialMethod.None:
					return XlsxTag.None;
				case TDataConnectionCredentialMethod.Stored:
					return XlsxTag.Stored;
				case TDataConnectionCredentialMethod.Prompt:
					return XlsxTag.Prompt;
			}
			return null;
		}
	}

	#endregion
}
