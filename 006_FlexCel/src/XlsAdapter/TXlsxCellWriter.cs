/*
 * Writes one worksheet row as a row element of the sheet XML: row attributes first, then a c
 * element for each stored cell, then any preserved extra content. WriteRow writes nothing at all
 * when the row is not stored. For each cell, WriteCell writes the address and style, then hands
 * the value to the cell's own SaveToXlsx. It passes the 1904 date flag, whether the cell's format
 * holds a date, and the color conversion flag.
 */
using FlexCel.Core;
using System;
using System.Globalization;

namespace FlexCel.XlsAdapter
{
	internal static class TXlsxCellWriter
	{
		internal static void WriteRow(TOpenXmlWriter DataStream, 
			TSheet Worksheet, 
			TCellList Cells, int Row, bool Dates1904, bool[] FormatHasDate, bool ConvertIndexedColorsToRGB)
		{
			if (!Cells.HasRow(Row)) return;

			DataStream.WriteStartElement(SR.Element["row"]);
			// Rows are zero-based here, so internal row 0 is written as r 1.
			DataStream.WriteAtt(SR.SheetA["r"], Row + 1);
			TRowRecord row = Cells.Cells(Row).RowRecord;

			// A style index of 0 is not written.
			if (row.XF > 0) DataStream.WriteAtt(SheetSet.A["s"], row.XF);
			DataStream.WriteAtt(SheetSet.A["customFormat"], row.IsFormatted(), true);

			bool autoHeight = row.IsAutoHeight();
			// Height is written when it differs from the sheet default or the row is auto height.
			// It is capped at MaxRowHeight and divided by 20, so a stored 300 becomes ht 15.
			if (Worksheet.DefRowHeight != row.Height || autoHeight)
			{
				int rowHeightPixels = row.Height;
				if (rowHeightPixels > XlsConsts.MaxRowHeight) 
				{
					rowHeightPixels = XlsConsts.MaxRowHeight;
				}
				DataStream.WriteAtt(SR.SheetA["ht"], ((double)rowHeightPixels) / 20);
			}

			// customHeight is simply the inverse of the auto height flag.
			DataStream.WriteAtt(SR.SheetA["customHeight"], !autoHeight, true);
			DataStream.WriteAtt(SR.SheetCA["collapsed"], row.IsCollapsed(), true);
			DataStream.WriteAtt(SheetSet.A["hidden"], row.IsHidden(), true);
			int outlineLevel = row.GetRowOutlineLevel();
			// An outline level of 0 is not written.
			if (outlineLevel > 0) DataStream.WriteAtt(SR.SheetCA["outlineLevel"], outlineLevel);
			DataStream.WriteAtt(SR.SheetA["ph"], row.Phonetic, true);
			DataStream.WriteAtt(SheetSet.A["thickTop"], row.ThickTop, true);
			DataStream.WriteAtt(SR.SheetA["thickBot"], row.ThickBottom, true);

			if (Row < Cells.Count)
			{
				WriteCells(DataStream, Row, Cells.Cells(Row), Cells, Dates1904, FormatHasDate, ConvertIndexedColorsToRGB);
			}
			// Preserved content goes after the cells and before the row element closes.
			DataStream.WriteFutureStorage(row.FutureStorage);

			DataStream.WriteEndElement();
		}

		private static void WriteCells(TOpenXmlWriter DataStream, 
			int Row, TCellRecordList CellRecords, TCellList CellList, bool Dates1904, bool[] FormatHasDate, bool ConvertIndexedColorsToRGB)
		{
			for (int i = 0; i < CellRecords.Count; i++)
			{
				WriteCell(DataStream, Row, CellRecords[i], CellList, Dates1904, FormatHasDate, ConvertIndexedColorsToRGB);
			}
		}

		private static void WriteCell(TOpenXmlWriter DataStream, int Row, TCell Cell, TCellList CellList, bool Dates1904, bool[] FormatHasDate, bool ConvertIndexedColorsToRGB)
		{
			DataStream.WriteStartElement(SR.Element["c"]);
			// Column and row are both shifted to one-based before encoding, so Col 0 on Row 4
			// becomes column 1, row 5.
			string address = TCellAddress.EncodeColumn(Cell.Col + 1) + Convert.ToString(Row + 1, CultureInfo.InvariantCulture);
			DataStream.WriteAtt(SR.SheetA["r"], address);

			if (Cell.XF > 0) DataStream.WriteAtt(SheetSet.A["s"], Cell.XF);
			// hasDate stays true when there is no table, or when XF is outside the
			// table.
			bool hasDate = true;
			if (FormatHasDate != null && Cell.XF >= 0 && Cell.XF < FormatHasDate.Length) hasDate = FormatHasDate[Cell.XF];

			// The save data is built per cell because hasDate depends on this cell's own style
			// index.
			Cell.SaveToXlsx(DataStream, Row, CellList, new TXlsxSaveData(Dates1904, hasDate, ConvertIndexedColorsToRGB));

			DataStream.WriteEndElement();
		}
	}
}
