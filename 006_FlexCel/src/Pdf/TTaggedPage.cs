/*
 * Collects tagged table cells and pictures on one page and writes their structure elements on
 * Save. Cells must arrive with consecutive mcids starting at StartMcid, and never in a row before
 * the first row. CellsPerRow counts cells per row, relative to FirstRow. Save allocates one object
 * per cell, registers each row with the worksheet and attaches pictures to the worksheet element.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TTaggedPage
	{
		readonly List<TTaggedImage> TaggedImages = new List<TTaggedImage>();
		readonly List<int> CellsPerRow = new List<int>();
		int CellCount = 0;
		int FirstRow = 0;
		int StartMcid = 0;
		public TTaggedPage()
		{
		}

		internal void AddPicture(int mcid, string altText, TTagType aTagType)
		{
			TaggedImages.Add(new TTaggedImage(mcid, altText, aTagType));
		}

		internal void AddCell(int row, int col, int mcid)
		{
			if (CellCount == 0) //This page has no tables in it before
			{
				StartMcid = mcid;
				FirstRow = row;
			}
			else
			{
				// With StartMcid 10 and 3 cells so far, the next mcid must be 13, and any other
				// value throws an internal error.
				if ((StartMcid + CellCount) != mcid)
                    FlxMessages.ThrowException(FlxErr.ErrInternal);

				if (row < FirstRow)
                    FlxMessages.ThrowException(FlxErr.ErrInternal);
			}
			CellCount++;

			int rowsToAdd = CellsPerRow.Count;
			// Grows the list to cover this row. With FirstRow 5 and row 8, indexes 0 to 3 exist
			// afterward.
			while (rowsToAdd <= row - FirstRow)
			{
				CellsPerRow.Add(0);
				rowsToAdd++;
			}
			CellsPerRow[row - FirstRow]++;
		}

		internal void Save(TTaggedWorksheet Worksheet, IPdfPageTagger tagger)
		{
			if (Worksheet.IsTable)
			{
				int tableObjId = tagger.GetObjectIds(CellCount);
				int cell = 0;
				for (int i = 0; i < CellsPerRow.Count; i++)
				{
					Worksheet.AddRow(tableObjId + cell, FirstRow + i, CellsPerRow[i]);
					for (int j = 0; j < CellsPerRow[i]; j++)
					{
						// The parent is that row's element, found from RowObjId as the base for
						// row 1. With RowObjId 100, FirstRow 3 and i 0, the parent is 102.
						tagger.AddContentTag(tableObjId + cell, Worksheet.RowObjId() + FirstRow - 1 + i, StartMcid + cell, "Table_Row_Cell", null);
						cell++;
					}
				}
			}

			// Picture ids are allocated whether or not the sheet is a table. The range is recorded
			// so the worksheet lists these pictures as its children.
			int firstPictureObj = tagger.GetObjectIds(TaggedImages.Count);
			for (int i = 0; i < TaggedImages.Count; i++)
			{
				tagger.AddContentTag(firstPictureObj + i, Worksheet.ObjId, TaggedImages[i].Mcid, TaggedImages[i].TagName, TaggedImages[i].AltText);
			}
			Worksheet.AddObjIdRange(new TObjIdRange(firstPictureObj, TaggedImages.Count));
		}
	}
}
