using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace FlexCel.Pdf
{
    /// <summary>
	/// Writes the document catalog of a PDF file.
	/// </summary>
    internal static class TDocumentCatalogRecord
	{

#if (FRAMEWORK30)
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
#endif        
internal static void SaveToStream(TPdfStream DataStream, TXRefSection XRef, 
			int CatalogId, 
			int PagesId, 
			int BookmarksId, 
			int AcroFormId,
			int PermsId,
			int StructTreeRootId,
			TPdfToken PageLayout,
			TPdfToken PageLayoutDisplay,
			string OpenAction,
			bool Marked,
			bool EmbedColorProfile,
			TPdfType PdfType,
			TPdfProperties Properties,
			string FileId,
			DateTime ModDate,
			int NamesId,
            int AFId)
		{
			TIndirectRecord.SaveHeader(XRef, DataStream, CatalogId);
			TDictionaryRecord.BeginDictionary(DataStream);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Type, TPdfToken.Catalog);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Pages, TIndirectRecord.GetCallObj(PagesId));
			if (BookmarksId >= 0) 
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.Outlines, TIndirectRecord.GetCallObj(BookmarksId));
			}

			if (PageLayout != TPdfToken.NoPageLayout) 
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.PageLayout, PageLayout);
			}

			if (PageLayoutDisplay != TPdfToken.NoPageMode) 
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.PageMode, PageLayoutDisplay);
			}

			if (OpenAction != null) 
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.OpenAction, OpenAction);
			}

            if (AcroFormId >= 0)
            {
                TDictionaryRecord.SaveKey(DataStream, TPdfToken.AcroForm, TIndirectRecord.GetCallObj(AcroFormId));
            }

			if (PermsId >= 0)
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.Perms, TIndirectRecord.GetCallObj(PermsId));
			}
			if (NamesId >= 0)
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.Names, TIndirectRecord.GetCallObj(NamesId));
			}

            if (AFId >= 0)
            {
                TDictionaryRecord.SaveKey(DataStream, TPdfToken.AF, TIndirectRecord.GetCallObj(AFId));
            }

			if (Marked && StructTreeRootId >= 0)
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.StructTreeRoot, TIndirectRecord.GetCallObj(StructTreeRootId));
			}

			if (Marked)
			{
				TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.MarkInfo));
				TDictionaryRecord.BeginDictionary(DataStream);
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.Marked, "true");
				TDictionaryRecord.EndDictionary(DataStream);
			}

			int OutputIntentsId = -1;
			if (EmbedColorProfile)
			{
				OutputIntentsId = XRef.GetNewObject();
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.OutputIntents, TIndirectRecord.GetCallObj(OutputIntentsId));
			}

			int MetadataId = XRef.GetNewObject();
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Metadata, TIndirectRecord.GetCallObj(MetadataId));
			if (!string.IsNullOrEmpty(Properties.Language)) 
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, TPdfToken.Lang, Properties.Language);
			}
			TDictionaryRecord.EndDictionary(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);

			if (EmbedColorProfile) DoEmbedColorProfile(DataStream, XRef, OutputIntentsId);
			SaveXMLMetadata(DataStream, XRef, MetadataId, PdfType, Properties, FileId, ModDate, Marked);
		}

		
		/// <summary>
		/// Writes the output intents array, which references an embedded sRGB color profile.
		/// </summary>
		private static void DoEmbedColorProfile(TPdfStream DataStream, TXRefSection XRef, int OutputIntentsId)
		{
			int ProfileId = XRef.GetNewObject();
			TIndirectRecord.SaveHeader(XRef, DataStream, OutputIntentsId);
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.StartArray));
			TDictionaryRecord.BeginDictionary(DataStream);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Type, TPdfToken.OutputIntent);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.S, TPdfToken.GTSPDFA1);
			TDictionaryRecord.SaveUnicodeKey(DataStream, TPdfToken.OutputConditionIdentifier, TPdfTokens.GetString(TPdfToken.sRGBIEC6196621));
			TDictionaryRecord.SaveUnicodeKey(DataStream, TPdfToken.RegistryName, "http://www.color.org");
			TDictionaryRecord.SaveUnicodeKey(DataStream, TPdfToken.Info, "IEC 61966-2.1 Default RGB colour space - sRGB");
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.DestOutputProfile, TIndirectRecord.GetCallObj(ProfileId));
			TDictionaryRecord.EndDictionary(DataStream);
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.EndArray));
			TIndirectRecord.SaveTrailer(DataStream);

			SaveColorProfileStream(DataStream, XRef, ProfileId);
		}

		private static void SaveColorProfileStream(TPdfStream DataStream, TXRefSection XRef, int DestOutputProfileId)
		{
			TIndirectRecord.SaveHeader(XRef, DataStream, DestOutputProfileId);
			TDictionaryRecord.BeginDictionary(DataStream);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.N, 3);
			byte[] ColorProfile = GetColorProfileData();

			TPdfBaseRecord.WriteLine(DataStream,
				TPdfTokens.GetString(TPdfToken.Length) + " " +
				ColorProfile.Length.ToString());

			TStreamRecord.SetFlateDecode(DataStream);
			TDictionaryRecord.EndDictionary(DataStream);
			TStreamRecord.BeginSave(DataStream);
			bool Comp = DataStream.Compress;
			try
			{
				DataStream.Compress = false;
				DataStream.Write(ColorProfile);
			}
			finally
			{
				DataStream.Compress = Comp;
			}

			TStreamRecord.EndSave(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);
		}

		private static byte[] GetColorProfileData()
		{
			using (Stream s = FlexCel.Core.AssemblyHelper.GetFlexCelAssembly().GetManifestResourceStream("FlexCel.Resources.PdfSRGB_V4_ICC_preference_displayclass.icc"))
			{
				if (s == null) FlexCel.Core.FlxMessages.ThrowException(FlexCel.Core.FlxErr.ErrInternal);
				byte[] ColorProfile = new byte[s.Length];
				FlexCel.Core.Sh.Read(s, ColorProfile, 0, ColorProfile.Length);
				return ColorProfile;
			}
		}


		private static void SaveXMLMetadata(TPdfStream DataStream, TXRefSection XRef, int MetadataId, 
			TPdfType PdfType, TPdfProperties Properties, string FileId, DateTime ModDate, bool Marked)
		{
			TIndirectRecord.SaveHeader(XRef, DataStream, MetadataId);

			int MetadataObject = XRef.GetNewObject();

			TStreamRecord.BeginSave(DataStream, MetadataObject, 
				true, 
				new TPdfToken[] {TPdfToken.Filter, TPdfToken.Type},
				new string[] {TPdfTokens.GetString(TPdfToken.FlateDecode), TPdfTokens.GetString(TPdfToken.Metadata)});

			long Start = DataStream.Position;
			bool Comp = DataStream.Compress;
			try
			{
				DataStream.Compress = true;
				SaveActualXMLMetaData(DataStream, Properties, PdfType, FileId, ModDate, Marked);
			}
			finally
			{
				DataStream.Compress = Comp;
			}
			long End = DataStream.Position;

			TStreamRecord.EndSave(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);

			TIndirectRecord.SaveHeader(XRef, DataStream, MetadataObject);
			TPdfBaseRecord.WriteLine(DataStream, (End - Start).ToString(CultureInfo.InvariantCulture));
			TIndirectRecord.SaveTrailer(DataStream);
		}

		private static void SaveActualXMLMetaData(TPdfStream DataStream, TPdfProperties Properties, TPdfType PdfType, string FileId, DateTime ModDate, bool Marked)
		{
			byte[] Padding;
            using (XmlWriter xml = XMP.GetWriter(DataStream))
            {
                XMP.StartXMP(xml);
                string rdf = XMP.StartDescription(xml, "pdf", "http://ns.adobe.com/pdf/1.3/");
                if (!string.IsNullOrEmpty(TInfoRecord.GetProducer())) xml.WriteElementString("Producer", rdf, TInfoRecord.GetProducer());
                if (!string.IsNullOrEmpty(Properties.Keywords))
                {
                    xml.WriteElementString("Keywords", rdf, Properties.Keywords);
                }
                xml.WriteEndElement();

                string dc = XMP.StartDescription(xml, "dc", "http://purl.org/dc/elements/1.1/");
                xml.WriteElementString("format", dc, "application/pdf");

                XMP.WriteAltText(Properties.Title, "title", xml, "http://www.w3.org/1999/02/22-rdf-syntax-ns#", dc);
                XMP.WriteAltText(Properties.Subject, "description", xml, "http://www.w3.org/1999/02/22-rdf-syntax-ns#", dc);
                XMP.WriteSeqText(Properties.Author, "creator", xml, "http://www.w3.org/1999/02/22-rdf-syntax-ns#", dc);
                xml.WriteEndElement();

                string xmp = XMP.StartDescription(xml, "xmp", "http://ns.adobe.com/xap/1.0/");

                XMP.WriteElementDate(xml, "CreateDate", xmp, ModDate);
                XMP.WriteElementDate(xml, "ModifyDate", xmp, ModDate);
                XMP.WriteElementDate(xml, "MetadataDate", xmp, ModDate);
                if (!string.IsNullOrEmpty(Properties.Creator)) xml.WriteElementString("CreatorTool", xmp, Properties.Creator);
                xml.WriteEndElement();

                string xmpMM = XMP.StartDescription(xml, "xmpMM", "http://ns.adobe.com/xap/1.0/mm/");
                if (!string.IsNullOrEmpty(FileId))
                {
                    xml.WriteElementString("InstanceID", xmpMM, "uuid:" + FileId);
                    xml.WriteElementString("DocumentID", xmpMM, "uuid:" + FileId);
                }
                xml.WriteStartElement("History", xmpMM);
                xml.WriteStartElement("Seq", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                xml.WriteStartElement("li", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                xml.WriteAttributeString("xmlns", "stEvt", null, "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#");
                xml.WriteAttributeString("rdf", "parseType", null, "Resource");
                xml.WriteElementString("action", "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#", "converted");

                Guid FlexCelId = TTrailerSection.GetNewFileId();
                if (PdfType == TPdfType.Standard)
                {
                    xml.WriteElementString("instanceID", "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#", "uuid:" + FlexCelId.ToString("N"));
                }
                XMP.WriteElementDate(xml, "when", "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#", ModDate);
                xml.WriteElementString("softwareAgent", "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#", "FlexCel");

                string CreatorTool = TInfoRecord.GetProducer();
                if (string.IsNullOrEmpty(CreatorTool)) CreatorTool = "";
                xml.WriteElementString("changed", "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#", CreatorTool);

                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();

                switch (PdfType)
                {
                    case TPdfType.Standard:
                        break;
                    case TPdfType.PDFA1:
                        WritePDFAMetaData(xml, "http://www.w3.org/1999/02/22-rdf-syntax-ns#", Marked, 1);
                        break;
                    case TPdfType.PDFA2:
                        WritePDFAMetaData(xml, "http://www.w3.org/1999/02/22-rdf-syntax-ns#", Marked, 2);
                        break;
                    case TPdfType.PDFA3:
                        WritePDFAMetaData(xml, "http://www.w3.org/1999/02/22-rdf-syntax-ns#", Marked, 3);
                        break;
                    default:
                        System.Diagnostics.Debug.Assert(false); //Should not happen
                        break;
                }
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            Padding = new byte[2 * 1024]; //PDF/A puts a limit of 2k bytes per line. 
			for (int i = 0; i < Padding.Length - 1; i++)
            {
                Padding[i] = 32;
            }
            Padding[Padding.Length - 1] = (byte)'\n';
            for (int i = 0; i < 1; i++)
            {
                DataStream.Write(Padding);
            }
			XMP.WriteTrailer(DataStream);
		}

		private static void WritePDFAMetaData(XmlWriter xml, string rdf, bool Marked, int level)
		{
            string pdfaid = XMP.StartDescription(xml, "pdfaid", "http://www.aiim.org/pdfa/ns/id/");
            xml.WriteElementString("part", pdfaid, level.ToString(CultureInfo.InvariantCulture));
            if (Marked)
            {
                xml.WriteElementString("conformance", pdfaid, "A");
            }
            else
            {
                xml.WriteElementString("conformance", pdfaid, "B");
            }
            xml.WriteEndElement();
		}
	}
}
