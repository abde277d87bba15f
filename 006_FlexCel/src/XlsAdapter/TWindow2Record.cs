/*
 * Keeps a sheet's window settings as separate fields rather than a byte buffer: a flags word,
 * first visible row and column, gridline color and two zoom values. Len, either 10 or 18, decides
 * whether the zoom part is read and written. Most flag properties go through Flags, which for a
 * chart reports only two stored bits plus 0x80. SaveToStream rebuilds the BIFF record from the
 * fields. SaveToPxl writes a short form with the first row, the first column and the frozen state.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TWindow2Record
	///<summary>
	///This record is used to write the worksheet properties after the window is created.
	///</summary>
	internal class TWindow2Record: TBaseRecord
	{
		internal int Id;
		private int FFlags;
		internal int FirstRow;
		internal int FirstCol;
		private TExcelColor FGridLinesColor;
		internal int ScaleInPageBreakPreview;
		internal int ScaleInNormalView;
		internal int Reserved;
		/// <summary>
		/// Payload size without the header: 10 for the short form, 18 when zoom values are present.
		/// </summary>
		internal int Len;

		internal bool InChart;	//Part of a chart

		/// <summary>
		/// A new record shows gridlines and headings with automatic gridline color; ShortVersion
		/// picks the 10-byte payload over the 18-byte one.
		/// </summary>
		internal TWindow2Record(bool ShortVersion)
		{
			Id =(int)IDs.Window2;
			Flags = (int)(TSheetOptions.AutomaticGridLineColors | TSheetOptions.ShowGridLines | TSheetOptions.ShowRowAndColumnHeaders);
			FGridLinesColor = TExcelColor.FromBiff8ColorIndex(64);
			if (ShortVersion) Len = 0xA;
			else Len = 0x12;
		}

		internal TWindow2Record(int aId, byte[] aData)
		{
			Id = aId;
			Flags = BitOps.GetWord(aData, 0);
			FirstRow = BitOps.GetWord(aData, 2);
			FirstCol = BitOps.GetWord(aData, 4);
			FGridLinesColor = TExcelColor.FromBiff8ColorIndex(BitOps.GetWord(aData, 6));

            // A short payload leaves both zoom values at 0, which means no zoom is stored.
            if (aData.Length > 10)
			{
				ScaleInPageBreakPreview = BitOps.GetWord(aData, 10);
				ScaleInNormalView = BitOps.GetWord(aData, 12);
				Reserved = BitOps.GetWord(aData, 14);
			}
			Len = aData.Length;

			// Only 10-byte and 18-byte payloads are accepted; other sizes throw after the fields
			// have been read.
			if (Len != 10 && Len != 18) XlsMessages.ThrowException(XlsErr.ErrInvalidWindowRecord);
		}

		internal override int GetId
		{
			get
			{
				return Id;
			}
		}

		/// <summary>
		/// The copy has the Selected bit cleared in its stored flags.
		/// </summary>
		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			TWindow2Record res = (TWindow2Record)MemberwiseClone();
			res.Selected = false;
			return res;
		}

		internal int Flags
		{
			get
			{
				// For a chart, only bits 0x02 and 0x20 of the stored flags are reported, with 0x80
				// added; for example, stored 0x06B6 reads as 0xA2. The setter still stores every
				// bit.
				if (InChart) return 0x80 | FFlags & 0x22;
				return FFlags;
			}
			set
			{
				FFlags = value;
			}
		}

		internal TSheetOptions Options
		{
			get
			{
				// The mask 0x3f6 covers bits 1, 2 and 4 to 9. The setter keeps bits 0 and 3 and
				// the higher bits as Flags reports them.
				return (TSheetOptions)(Flags & 0x3f6);
			}
			set
			{
				TSheetOptions newOpt = (TSheetOptions)((int)value & 0x3f6);
				TSheetOptions Other = (TSheetOptions)(Flags & (~0x3f6));
				Flags = (int)Other | (int)newOpt;
			}
		}

		internal int RawOptions
		{
			get
			{
				return Flags;
			}
			set
			{
				Flags = value;
			}
		}

		internal bool IsFrozenButNoSplit
		{
			get
			{
				return ((TSheetFlag)Flags & TSheetFlag.FrozenButNoSplit) > 0;
			}

			set
			{
				if (value)
					Flags = Flags | (int)TSheetFlag.FrozenButNoSplit;
				else
					Flags = Flags & ~(int)TSheetFlag.FrozenButNoSplit;
			}
		}

		internal bool IsFrozen
		{
			get
			{
				return ((TSheetFlag)Flags & TSheetFlag.Frozen) > 0;
			}
			
			set
			{
				if (value)
					Flags |= (int)TSheetFlag.Frozen;
				else
					Flags &= ~(int)TSheetFlag.Frozen;
			}
		}

		internal bool Selected
		{
			get
			{
				return ((TSheetFlag)Flags & TSheetFlag.Selected) > 0;
			}
			set
			{
				// Unlike the other flag setters, this changes FFlags directly and does not read
				// back through the chart filter in Flags.
				if (value)
					FFlags |= (int)TSheetFlag.Selected;
				else
					FFlags &= ~(int)TSheetFlag.Selected;
			}
		}

		//Zoom goes from 10 to 400; 0 means no zoom value in the sheet.
		internal int SheetZoomNormalView
		{
			get {return ScaleInNormalView;}
			set
			{
				// 0 is kept as no zoom; other values clamp to 10..400, so 5 becomes 10 and 500
				// becomes 400.
				if (value == 0)
					ScaleInNormalView = 0;
				else if (value < 10)
					ScaleInNormalView = 10;
				else if (value > 400)
					ScaleInNormalView = 400;
				else
					ScaleInNormalView = value;
			}
		}

		//Zoom goes from 10 to 400; 0 means no zoom value in the sheet.
		internal int SheetZoomPageBreakPreview
		{
			get {return ScaleInPageBreakPreview;}
			set
			{
				// Same rule as the normal view zoom: 0 stays 0, other values clamp to 10..400.
				if (value == 0)
					ScaleInPageBreakPreview = 0;
				else if (value < 10)
					ScaleInPageBreakPreview = 10;
				else if (value > 400)
					ScaleInPageBreakPreview = 400;
				else
					ScaleInPageBreakPreview = value;
			}
		}

		internal bool ShowGridLines
		{
			get
			{
				return ((TSheetFlag)Flags & TSheetFlag.DispGridLines) > 0;
			}
			set
			{
				if (value)
					Flags |= (int)TSheetFlag.DispGridLines;
				else
					Flags = Flags & ~(int)TSheetFlag.DispGridLines;
			}
		}

		internal bool ShowGridHeadings
		{
			get
			{
				return ((TSheetFlag)Flags & TSheetFlag.DispRowColHeadings) > 0;
			}
			set
			{
				if (value)
					Flags = Flags | (int)TSheetFlag.DispRowColHeadings;
				else
					Flags = Flags & ~ (int)TSheetFlag.DispRowColHeadings;
			}
		}

		internal bool ShowFormulaText
		{
			get
			{
				return ((TSheetFlag)Flags & TSheetFlag.DispFormula) > 0;
			}
			set
			{
				if (value)
					Flags |= (int)TSheetFlag.DispFormula;
				else
					Flags = Flags & ~(int)TSheetFlag.DispFormula;
			}
		}

		internal bool HideZeroValues
		{
			get
			{
				// The logic is inverted: a set ZeroValues bit means zeros are shown, so zeros are
				// hidden only when the bit is clear.
				return (Flags & (int)TSheetOptions.ZeroValues) == 0;
			}
			set
			{
				if (value == false)
					Flags |= (int)TSheetOptions.ZeroValues;
				else
					Flags = Flags & ~ (int)TSheetOptions.ZeroValues;
			}
		}
		
		/// <summary>
		/// While the automatic-color bit is set, the stored color is ignored and the same index-64
		/// color the constructor uses is returned.
		/// </summary>
		internal TExcelColor GetGridLinesColor(ExcelFile xls)
		{
			if ((FFlags & (int)TSheetFlag.AutoGridColor) > 0) return TExcelColor.FromBiff8ColorIndex(64);
			return FGridLinesColor;
		}

        /// <summary>
        /// Clearing the automatic bit makes GetGridLinesColor return this color from then on.
        /// </summary>
        internal void SetGridLinesColor(TExcelColor aColor)
		{
			FGridLinesColor = aColor;
			Flags = Flags & ~(int)TSheetFlag.AutoGridColor;
		}

		internal override void SaveToPxl(TPxlStream PxlStream, int Row, TPxlSaveData SaveData)
		{
			base.SaveToPxl(PxlStream, Row, SaveData);

			PxlStream.WriteByte((byte)IDs.Window2);
			PxlStream.Write16((ushort)FirstRow);
			// The first column is cut to a single byte in the Pxl form.
			PxlStream.WriteByte((byte)FirstCol);
			
			// Pxl flags: bit 0 is always set, 4 marks frozen panes and 8 marks frozen without
			// split.
			ushort pxlFlags = 1; //Unprotected
			if (IsFrozen) pxlFlags |= 4;
			if (IsFrozenButNoSplit) pxlFlags |= 8;
			PxlStream.Write16(pxlFlags);
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			// Writes FFlags rather than Flags, so the stored bits go out unfiltered even for a
			// chart.
			Workbook.WriteHeader((ushort)Id, (ushort)Len);
			Workbook.Write16((ushort)FFlags);
			Workbook.Write16((ushort)FirstRow);
			Workbook.Write16((ushort)FirstCol);
			// With automatic color, the grid automatic index is written instead of the stored
			// color.
			if ((FFlags & (int)TSheetFlag.AutoGridColor) > 0) Workbook.Write16((ushort)TAutomaticColor.Grid);
			else Workbook.Write16((ushort)FGridLinesColor.GetBiff8ColorIndex(SaveData.Palette, TAutomaticColor.Grid));
			Workbook.Write16((ushort)0);	//Reserved
			// The zoom block follows only in the 18-byte form, matching the Len already written in
			// the header.
			if (Len == 18)
			{
				Workbook.Write16((ushort)ScaleInPageBreakPreview);	//Zoom in preview mode
				Workbook.Write16((ushort)ScaleInNormalView);
				Workbook.Write16((ushort)Reserved);	//Reserved
				Workbook.Write16((ushort)0);	//Reserved
			}
		}

		/// <summary>
		/// Adds the 4-byte id and length header to Len.
		/// </summary>
		internal override int TotalSize()
		{
			return TotalSizeNoHeaders() + 4;
		}

		internal override int TotalSizeNoHeaders()
		{
			return Len; 
		}

		private const TSheetOptions AllOptions = TSheetOptions.ShowFormulaText | 
			TSheetOptions.ShowGridLines | 
			TSheetOptions.ShowRowAndColumnHeaders | 
			TSheetOptions.ZeroValues | 
			TSheetOptions.AutomaticGridLineColors | 
			TSheetOptions.RightToLeft | 
			TSheetOptions.OutlineSymbols | 
			TSheetOptions.PageBreakView;

	}
	#endregion
}
