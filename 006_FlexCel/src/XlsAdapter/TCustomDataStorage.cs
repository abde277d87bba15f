/*
 * Holds a custom XML data part as raw bytes, along with its property parts, and converts between
 * that stored form and a TCustomXmlPart made from an id, an XML string and schema URIs. One
 * constructor wraps bytes already read from a package part. The other encodes a string into bytes
 * and builds a datastoreItem property XML holding the id and schema references. ToCustomXmlPart
 * goes the other way: it decodes the bytes back to text and reads the id and schemas from the
 * first property entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal partial class TCustomDataStorage
    {
        #region Variables
        internal byte[] XML;
        internal string PartUri;
        /// <summary>
        /// ParseProps reads only the first entry; the Guid constructor adds exactly one.
        /// </summary>
        internal List<TCustomDataStorageProp> CustomDataStorageProps;
        #endregion

        internal TCustomDataStorage(string aPartUri, byte[] aXml)
        {
            PartUri = aPartUri;
            XML = aXml;
            CustomDataStorageProps = new List<TCustomDataStorageProp>();
        }

        public TCustomDataStorage(Guid aId, string aXml, string[] Schemas, TOpenXmlNamespaces OpenXmlNamespaces)
        {
            XML = XMLStringToByteArray(aXml);

            PartUri = null;
            CustomDataStorageProps = new List<TCustomDataStorageProp>();
            TCustomDataStorageProp p = new TCustomDataStorageProp(null, GetPropXml(aId, Schemas, OpenXmlNamespaces));
            CustomDataStorageProps.Add(p);
        }

        private string GetPropXml(Guid aId, string[] Schemas, TOpenXmlNamespaces OpenXmlNamespaces)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Encoding = new UTF8Encoding(false);
            ws.OmitXmlDeclaration = false;
            using (XmlWriter w = XmlWriter.Create(sb, ws))
            {
                // Passing true writes standalone="yes" in the XML declaration.
                w.WriteStartDocument(true);
                w.WriteStartElement(TRuntimeOpenXmlUtils.RootPrefix, "datastoreItem", OpenXmlNamespaces.CustomXmlNamespace);
                // The "B" format writes the guid in braces with hyphens, the same text that
                // ParseProps later feeds to new Guid.
                w.WriteAttributeString(TRuntimeOpenXmlUtils.RootPrefix, "itemID", OpenXmlNamespaces.CustomXmlNamespace, aId.ToString("B"));

                w.WriteStartElement(TRuntimeOpenXmlUtils.RootPrefix, "schemaRefs", OpenXmlNamespaces.CustomXmlNamespace);
                // With null Schemas an empty schemaRefs element is still written.
                if (Schemas != null)
                {
                    for (int i = 0; i < Schemas.Length; i++)
                    {
                        w.WriteStartElement(TRuntimeOpenXmlUtils.RootPrefix, "schemaRef", OpenXmlNamespaces.CustomXmlNamespace);
                        w.WriteAttributeString(TRuntimeOpenXmlUtils.RootPrefix, "uri", OpenXmlNamespaces.CustomXmlNamespace, Schemas[i]);
                        w.WriteEndElement();
                    }
                }
                w.WriteEndElement();

                w.WriteEndElement();
                w.WriteEndDocument();
            }

            return sb.ToString();
        }

        internal string XMLAsString()
        {
            int startpos;
            // Decoding starts at startpos as reported by the helper, so bytes before it are not
            // turned into text; UTF-8 without a byte order mark is the fallback passed in.
            Encoding enc = XmlDeclUtil.GetEncodingFromBytes(XML, new UTF8Encoding(false), out startpos);

            return enc.GetString(XML, startpos, XML.Length - startpos);
        }

        static byte[] XMLStringToByteArray(string aXml)
        {
            Encoding defaultEncoding = new UTF8Encoding(false);
            // aXml is passed by ref, so the string that gets encoded is whatever the helper leaves
            // in it, in the encoding it returns.
            Encoding enc = XmlDeclUtil.GetEncodingFromXmlDeclaration(ref aXml, defaultEncoding);
            return enc.GetBytes(aXml);
        }

        internal TCustomXmlPart ToCustomXmlPart()
        {
            Guid id;
            string[] Schemas;
            ParseProps(out id, out Schemas);
            return new TCustomXmlPart(id, XMLAsString(), Schemas);
        }

        private void ParseProps(out Guid Id, out string[] Schemas)
        {
            // These defaults are what callers get when there are no property entries or the root
            // is not datastoreItem; in those cases Schemas stays null rather than empty.
            Id = Guid.NewGuid();
            Schemas = null;
            if (CustomDataStorageProps.Count == 0)
            {
                return;
            }

            string PropXml = CustomDataStorageProps[0].XML;
            List<string> Refs = new List<string>();
            using (StringReader sr = new StringReader(PropXml))
            {
                using (XmlReader r = TOpenXmlReader.GetReader(sr))
                {
                    bool success = TOpenXmlReader.ReadNext(r);
                    if (r.LocalName != "datastoreItem") return;
                    string id = r.GetAttribute("itemID", r.NamespaceURI);
                    if (id == null)
                    {
                        // Some property parts carry the identifier as "ID" instead of "itemID";
                        // both are read from the custom XML namespace of datastoreItem.
                        id = r.GetAttribute("ID", r.NamespaceURI);
                    }

                    // new Guid throws a FormatException if the attribute text is not a valid guid.
                    if (id != null) Id = new Guid(id);
                    success = TOpenXmlReader.ReadNext(r);
                    // Each branch must move the reader forward or the loop never ends;
                    // ReadOuterXml skips any other element together with its subtree.
                    while (r.EOF == false)
                    {
                        if (r.LocalName == "schemaRefs")
                        {
                            ReadSchemaRefs(r, Refs);
                        }
                        else
                        {
                            string outside = r.ReadOuterXml();
                        }
                    }
                }
            }
            // Returns an empty array when the root was found but no schemaRefs element was
            // present.
            Schemas = Refs.ToArray();

        }
    }

    /// <summary>
    /// A property part entry holding either XML text or binary content with its content type,
    /// depending on which constructor filled it.
    /// </summary>
    internal class TCustomDataStorageProp
    {
        internal string XML;
        internal string PartUri;
        internal byte[] Bin;
        internal string ContentType;

        internal TCustomDataStorageProp(string aPartUri, string aXml)
        {
            PartUri = aPartUri;
            XML = aXml;
        }

        internal TCustomDataStorageProp(string aPartUri, byte[] aBin, string aContentType)
        {
            PartUri = aPartUri;
            Bin = aBin;
            ContentType = aContentType;
        }
    }
}
