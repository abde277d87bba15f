/*
 * Writes one page object into the PDF stream: a dictionary linking to the parent page list and the
 * page's content object, with its size, annotations and resources. The header is saved under the
 * id held in TPageInfo. PatternColorSpaceId is passed by reference into SaveResources, so any
 * value it sets reaches the caller.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using FlexCel.Core;

namespace FlexCel.Pdf
{
    /// <summary>
	/// Writes a page object of a PDF file.
	/// </summary>
    internal static class TPageRecord
	{
		internal static void SaveToStream(TPdfStream DataStream, int PageListId, TPageInfo PageInfo, TAcroFormRecord AcroForm, TXRefSection XRef, int PageNumber, int PageCount, ref int PatternColorSpaceId)
		{
			TIndirectRecord.SaveHeader(XRef, DataStream, PageInfo.Id);
			TDictionaryRecord.BeginDictionary(DataStream);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Type, TPdfToken.Page);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Parent, TIndirectRecord.GetCallObj(PageListId));
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.ContentsRef, TIndirectRecord.GetCallObj(PageInfo.Contents.Id));
			// The media box starts at 0 0. Width and height come from PageSize, multiplied by
			// PointsPerInch and divided by UserSpaceUnit.
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.MediaBox, TPdfTokens.GetString(TPdfToken.StartArray) + " 0 0 " + 
				PdfConv.CoordsToString(PageInfo.Contents.PageSize.Width * PdfConv.PointsPerInch / PdfConv.UserSpaceUnit) + " " +
				PdfConv.CoordsToString(PageInfo.Contents.PageSize.Height * PdfConv.PointsPerInch / PdfConv.UserSpaceUnit) +
				TPdfTokens.GetString(TPdfToken.EndArray));
			// Annots is written only when HasAnnots reports annotations for this page number and
			// page count.
			if (PageInfo.Annots.HasAnnots(AcroForm, PageNumber, PageCount)) TDictionaryRecord.SaveKey(DataStream, TPdfToken.Annots, PageInfo.Annots.GetCallArray(DataStream, XRef, AcroForm, PageNumber, PageCount));
			PageInfo.PageResources.SaveResources(DataStream, XRef, ref PatternColorSpaceId);
			
			if (PageInfo.StructParents >= 0) TDictionaryRecord.SaveKey(DataStream, TPdfToken.StructParents, PageInfo.StructParents);
			// Tabs is written only when the stream's PDF version is above Version13.
			if (DataStream.PdfVersion > TPdfVersion.Version13) TDictionaryRecord.SaveKey(DataStream, TPdfToken.Tabs, "S");
			TDictionaryRecord.EndDictionary(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);
		}

	}
}
