/*
 * Writes XMP metadata for a PDF through an XmlWriter over the PDF data stream. GetWriter builds
 * the writer, StartXMP opens the packet and the xmpmeta and RDF elements, and StartDescription
 * opens an rdf:Description. The Write helpers then emit properties. WriteTrailer appends the
 * closing tags for those three elements as raw bytes, outside the writer.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

namespace FlexCel.Pdf
{
    internal class XMP
    {
        public const string rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        public const string pdf = "http://ns.adobe.com/pdf/1.3/";
        public const string dc = "http://purl.org/dc/elements/1.1/";
        public const string xmp = "http://ns.adobe.com/xap/1.0/";
        public const string xmpMM = "http://ns.adobe.com/xap/1.0/mm/";
        public const string pdfaid = "http://www.aiim.org/pdfa/ns/id/";
        public const string xmpRights = "http://ns.adobe.com/xap/1.0/rights/";

        /// <summary>
        /// The "s" format is the sortable yyyy-MM-ddTHH:mm:ss pattern, written without any
        /// time-zone offset.
        /// </summary>
        public static void WriteElementDate(XmlWriter xml, string name, string ns, DateTime local_dt)
        {
            xml.WriteElementString(name, ns, local_dt.ToString("s"));
        }

        /// <summary>
        /// Emits the property as an rdf:Alt holding one li tagged xml:lang x-default. An empty or
        /// null value writes nothing at all.
        /// </summary>
        public static void WriteAltText(string PropValue, string xmlname, XmlWriter xml, string rdf, string dc)
        {
            if (!string.IsNullOrEmpty(PropValue))
            {
                xml.WriteStartElement(xmlname, dc);
                xml.WriteStartElement("Alt", rdf);
                xml.WriteStartElement("li", rdf);
                xml.WriteAttributeString("xml", "lang", null, "x-default");
                xml.WriteValue(PropValue);
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
        }

        public static void WriteSeqText(string PropValue, string xmlname, XmlWriter xml, string rdf, string dc)
        {
            WriteSeqBagText("Seq", PropValue, xmlname, xml, rdf, dc);
        }

        public static void WriteBagText(string PropValue, string xmlname, XmlWriter xml, string rdf, string dc)
        {
            WriteSeqBagText("Bag", PropValue, xmlname, xml, rdf, dc);
        }

        /// <summary>
        /// Shared by Seq and Bag, which differ only in the container element name. Empty values are
        /// skipped, like in WriteAltText.
        /// </summary>
        private static void WriteSeqBagText(string seq, string PropValue, string xmlname, XmlWriter xml, string rdf, string dc)
        {
            if (!string.IsNullOrEmpty(PropValue))
            {
                xml.WriteStartElement(xmlname, dc);
                xml.WriteStartElement(seq, rdf);
                xml.WriteStartElement("li", rdf);
                xml.WriteValue(PropValue);
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
        }

        public static void WriteTrailer(TPdfStream DataStream)
        {
            // The closing tags are written straight to the stream, so any pending XmlWriter output
            // must be flushed first or the order would break.
            DataStream.Write(Encoding.UTF8.GetBytes(@"</rdf:Description></rdf:RDF></x:xmpmeta>"));
        }

        internal static XmlWriter GetWriter(TPdfStream DataStream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // CloseOutput is false so disposing the writer leaves the PDF stream open. UTF-8
            // without a BOM and no XML declaration keep the packet free of a prefix.
            settings.CloseOutput = false;
            settings.Encoding = new UTF8Encoding(false);
            settings.OmitXmlDeclaration = true;
            settings.NewLineChars = TPdfTokens.NewLine;
            return XmlWriter.Create(DataStream.GetDataStream(), settings);
        }

        internal static void StartXMP(XmlWriter xml)
        {
            xml.WriteProcessingInstruction("xpacket", @"begin=""ï¿½"" id=""W5M0MpCehiHzreSzNTczkc9d""");
            xml.WriteStartElement("x", "xmpmeta", "adobe:ns:meta/");
            xml.WriteStartElement("rdf", "RDF", rdf);
        }

        internal static string StartDescription(XmlWriter xml, string prefix, string ns)
        {
            xml.WriteStartElement("rdf", "Description", rdf);
            // An empty rdf:about attribute marks the description as applying to the document
            // itself.
            xml.WriteAttributeString("about", rdf, "");
            // Declares the caller's prefix on this element; the namespace is returned so callers
            // can pass it to the Write helpers.
            xml.WriteAttributeString("xmlns", prefix, null, ns);
            return ns;
        }
    }
}
