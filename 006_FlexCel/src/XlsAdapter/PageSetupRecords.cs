/*
 * Reads and writes the page setup records of a sheet in the binary workbook format. Most savers
 * are static: each writes a record header with its id and payload length, then the payload, so the
 * size given to WriteHeader must match the bytes written after it. The setup record instead keeps
 * its bytes in Data and exposes fields as properties over fixed offsets. A flag bit in the word at
 * offset 10 marks the print options as not yet set; getters then return defaults, and setters
 * first call InitPrintOptions to fill them in. Extended header and footer data is parsed per
 * custom view and written back only when its flags differ from the defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Handles the extended header and footer record, which ties even-page and first-page texts and
	/// four layout flags to a custom view named by a GUID.
	/// </summary>
	internal class THeaderFooterExtRecord : TNotStorableRecord
	{
		public THeaderFooterExtRecord() : base() {}

		/// <summary>
		/// Layout as read here: a 16-byte GUID at offset 12, a flag byte at 28, four 16-bit
		/// character counts at 30, 32, 34 and 36, and the strings packed back to back from offset
		/// 38. Target stays null when the data is shorter than 38 bytes or no custom view matches
		/// the GUID, and HeaderAndFooter then keeps its defaults.
		/// </summary>
		internal static void Parse(byte[] Data, TSheet ws, out FlexCel.Core.THeaderAndFooter HeaderAndFooter, out TPageSetup Target)
		{
			HeaderAndFooter = new FlexCel.Core.THeaderAndFooter();
			Target = null;

			byte[] IdBuf = new byte[16];
			// 38 bytes cover the fixed part through the last count, so shorter data cannot hold
			// the GUID and flags.
			if (Data.Length < 38) return;

			System.Array.Copy(Data, 12, IdBuf, 0, 16);
			Guid Id = new Guid(IdBuf);
			Target = ws.GetCustomViewSetup(Id);
			// With no matching view there is nothing to apply the settings to, so parsing stops
			// before the flags are read.
			if (Target == null) return;

			// Bit 0 means even pages differ, bit 1 means the first page differs, bit 2 means scale
			// with document, and bit 3 means align with margins; SaveRecord writes them in the
			// same order.
			byte flags = Data[28];
			HeaderAndFooter.DiffEvenPages = ((flags & 0x1) > 0);
			HeaderAndFooter.DiffFirstPage = ((flags & 0x2) > 0);
			HeaderAndFooter.ScaleWithDoc = ((flags & 0x4) > 0);
			HeaderAndFooter.AlignMargins = ((flags & 0x8) > 0);

			long evenHeaderSize = 0;
			long evenfooterSize = 0;
			string Res = null;

			// Strings exist only past the fixed 38 bytes, and each starts where the previous one
			// ended, so the byte sizes returned by GetSimpleString are added into the next offset.
			if (Data.Length > 38)
			{
				if (HeaderAndFooter.DiffEvenPages)
				{
					int hCount = BitOps.GetWord(Data, 30);
					if (hCount > 0)
					{
						StrOps.GetSimpleString(false, Data, 38, false, hCount, out Res, out evenHeaderSize);
						HeaderAndFooter.EvenHeader = Res;
					}
					
					hCount = BitOps.GetWord(Data, 32);
					if (hCount > 0)
					{
						// Example: an even header that took 12 bytes puts the even footer at
						// offset 50.
						StrOps.GetSimpleString(false, Data, 38 + (int)evenHeaderSize, false, hCount, out Res, out evenfooterSize);
						HeaderAndFooter.EvenFooter = Res;
					}
				}

				// When even pages do not differ, evenHeaderSize and evenfooterSize stay 0, so the
				// first-page strings are read from offset 38.
				if (HeaderAndFooter.DiffFirstPage)
				{
					long firstHeaderSize = 0;
					int hCount = BitOps.GetWord(Data, 34);
					if (hCount > 0)
					{
						StrOps.GetSimpleString(false, Data, 38 + (int)(evenHeaderSize + evenfooterSize), false, hCount, out Res, out firstHeaderSize);
						HeaderAndFooter.FirstHeader = Res;
					}

					long firstfooterSize = 0;
					hCount = BitOps.GetWord(Data, 36);
					if (hCount > 0)
					{
						StrOps.GetSimpleString(false, Data, 38 + (int)(evenHeaderSize + evenfooterSize + firstHeaderSize), false, hCount, out Res, out firstfooterSize);
						HeaderAndFooter.FirstFooter = Res;
					}
				}
			}

		}

		/// <summary>
		/// Returns the encoded size of one string as the TotalSize of a TExcelString with a 16-bit
		/// length, or 0 for null or empty text, and throws past MaxPageStringLen. It must agree
		/// with the bytes GetOneString writes, or the declared record length will not match the
		/// payload.
		/// </summary>
		private static int SizeOneString(string Text)
		{
			if (Text == null || Text.Length == 0) return 0;
			if (Text.Length > xLinsLimits.MaxPageStringLen)
				XlsMessages.ThrowException(XlsErr.ExcelHeaderFooterSizeLimit, Text, xLinsLimits.MaxPageStringLen);
				
			TExcelString ES = new TExcelString(TStrLenLength.eSixteenBits, Text, null, true);
			return ES.TotalSize();
		}


		/// <summary>
		/// The record is needed only when a flag differs from its default: even or first pages
		/// differ, margins are aligned, or scaling with the document is off.
		/// </summary>
		internal static bool NeedsToSave(FlexCel.Core.THeaderAndFooter HeaderAndFooter)
		{
			if (HeaderAndFooter.DiffEvenPages || HeaderAndFooter.DiffFirstPage || HeaderAndFooter.AlignMargins || !HeaderAndFooter.ScaleWithDoc) return true;
			return false;
		}

		internal static int StandardSize(FlexCel.Core.THeaderAndFooter HeaderAndFooter)
		{
			if (NeedsToSave(HeaderAndFooter) == false) return 0;

			// The 4 is the record header written by WriteHeader and the 38 is the fixed part that
			// Parse reads; SaveRecord subtracts the 4 again to get the payload length.
			return 4 + 38 //standard headers
				+ SizeOneString(HeaderAndFooter.EvenHeader) + SizeOneString(HeaderAndFooter.EvenFooter)
				+ SizeOneString(HeaderAndFooter.FirstHeader) + SizeOneString(HeaderAndFooter.FirstFooter);
		}

		/// <summary>
		/// Encodes one string and returns the length of ES.Data through CharCount, which is written
		/// as that string's count field; null or empty text gives an empty array and a count of 0.
		/// </summary>
		private static byte[] GetOneString(string Text, out int CharCount)
		{
			CharCount = 0;
			if (Text == null || Text.Length == 0) return ArrayHelper.Empty<byte>();
			if (Text.Length > xLinsLimits.MaxPageStringLen)
				XlsMessages.ThrowException(XlsErr.ExcelHeaderFooterSizeLimit, Text, xLinsLimits.MaxPageStringLen);

			TExcelString ES = new TExcelString(TStrLenLength.eSixteenBits, Text, null, true);
			CharCount = ES.Data.Length;
			byte[] Ret = new byte[ES.TotalSize()];
			ES.CopyToPtr(Ret, 0);
			return Ret;
		}

		internal static void SaveRecord(IDataStream DataStream, Guid CustomView, FlexCel.Core.THeaderAndFooter HeaderAndFooter)
		{
			if (NeedsToSave(HeaderAndFooter) == false) return;

			// NeedsToSave has already passed, so Size is positive and the subtraction leaves only
			// the payload length.
			int Size = StandardSize(HeaderAndFooter);
			if (Size > 0) Size -= 4;

			DataStream.WriteHeader((ushort)Xlr.Header_FooterExt, (ushort)Size);
			// The payload starts with the record id repeated, then 10 zero bytes, which puts the
			// GUID at offset 12 where Parse expects it.
			DataStream.Write16((ushort)Xlr.Header_FooterExt);
			DataStream.Write(new byte[10], 10);
			DataStream.Write(CustomView.ToByteArray(), 16);
			// Only the first four bits can be set; the word is written as 16 bits at offsets 28
			// and 29, so the counts follow at 30.
			int Flags = BitOps.GetBool(new bool[]{HeaderAndFooter.DiffEvenPages, HeaderAndFooter.DiffFirstPage, HeaderAndFooter.ScaleWithDoc, HeaderAndFooter.AlignMargins,
													 false, false, false, false, false, false, false, false, false, false, false, false, });
			
			DataStream.Write16((ushort)Flags);
			
			int evenHeaderSize, evenfooterSize, firstHeaderSize, firstfooterSize;
			byte[] evenHeader = GetOneString(HeaderAndFooter.EvenHeader, out evenHeaderSize);
			byte[] evenfooter = GetOneString(HeaderAndFooter.EvenFooter, out evenfooterSize);
			byte[] firstHeader = GetOneString(HeaderAndFooter.FirstHeader, out firstHeaderSize);
			byte[] firstfooter = GetOneString(HeaderAndFooter.FirstFooter, out firstfooterSize);
			
			DataStream.Write16((ushort)evenHeaderSize);
			DataStream.Write16((ushort)evenfooterSize);
			DataStream.Write16((ushort)firstHeaderSize);
			DataStream.Write16((ushort)firstfooterSize);
			
			// Strings follow in the order even header, even footer, first header, first footer,
			// which matches the offsets Parse adds up; empty strings add no bytes.
			DataStream.Write(evenHeader, evenHeader.Length);
			DataStream.Write(evenfooter, evenfooter.Length);
			DataStream.Write(firstHeader, firstHeader.Length);
			DataStream.Write(firstfooter, firstfooter.Length);
		}
	}

	internal class TPrintGridLinesRecord : TBoolRecord
	{
		public TPrintGridLinesRecord() : base() {}
		/// <summary>
		/// Writes a two-byte payload of 1 or 0; the centering and print headings records below
		/// follow the same pattern.
		/// </summary>
		internal static void SaveRecord(IDataStream DataStream, bool PrintGridLines)
		{
			DataStream.WriteHeader((ushort)Xlr.PrintGridlines, (ushort)2);
			if (PrintGridLines) DataStream.Write16(1);
			else DataStream.Write16(0);
		}

	}

	internal abstract class TMarginRecord: TDoubleRecord
	{
		protected TMarginRecord(): base() {}

		/// <summary>
		/// A negative margin writes no record at all, and StandardSize returns 0 for it to match;
		/// other values are clamped into MinMargin..MaxMargin and stored as an 8-byte double.
		/// </summary>
		protected static void SaveMargins(Xlr Id,  IDataStream DataStream, double Margin)
		{
			if (Margin < 0) return;

			if (Margin < xlsConstants.MinMargin) Margin = xlsConstants.MinMargin;
			if (Margin > xlsConstants.MaxMargin) Margin = xlsConstants.MaxMargin;

			DataStream.WriteHeader((ushort)Id, (ushort)8);
			DataStream.Write(BitConverter.GetBytes(Margin), 8);
		}
		
		internal static int StandardSize(double Margin)
		{
			if (Margin < 0) return 0;

			// 12 is the 4-byte record header plus the 8-byte double.
			return 12;
		}
	}

	/// <summary>
	/// Each margin subclass only chooses the record id that it passes to SaveMargins.
	/// </summary>
	internal class TLeftMarginRecord: TMarginRecord
	{
		public TLeftMarginRecord() : base() {}
		internal static void SaveRecord(IDataStream DataStream, double Margin)
		{
			TMarginRecord.SaveMargins(Xlr.LeftMargin, DataStream, Margin);
		}
	}

	internal class TRightMarginRecord: TMarginRecord
	{
		public TRightMarginRecord() : base() {}
		internal static void SaveRecord(IDataStream DataStream, double Margin)
		{
			TMarginRecord.SaveMargins(Xlr.RightMargin, DataStream, Margin);
		}

	}

	internal class TTopMarginRecord: TMarginRecord
	{
		public TTopMarginRecord() : base() {}
		internal static void SaveRecord(IDataStream DataStream, double Margin)
		{
			TMarginRecord.SaveMargins(Xlr.TopMargin, DataStream, Margin);
		}

	}

	internal class TBottomMarginRecord: TMarginRecord
	{
		public TBottomMarginRecord() : base() {}
		internal static void SaveRecord(IDataStream DataStream, double Margin)
		{
			TMarginRecord.SaveMargins(Xlr.BottomMargin, DataStream, Margin);
		}
	}

	/// <summary>
	/// Views the setup record bytes as 16-bit words at offset 0 (paper size), 2 (scale), 4 (first
	/// page number), 6 and 8 (fit width and height), 10 (option flags), 12 and 14 (resolutions) and
	/// 32 (copies), with doubles at 16 and 24 for the header and footer margins.
	/// </summary>
	internal class TSetupRecord : TxBaseRecord
	{
		internal TSetupRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec) {}

		internal int PaperSize
		{
			get
			{
				// While options are uninitialized, each getter returns the value InitPrintOptions
				// would write: paper size 9, scale 100, resolutions 600, and one copy.
				if (PrintOptionsNotInit) return 9;
					else return GetWord(0);
			}
			set
			{
				InitPrintOptions();
				SetWord(0, value);
			}
		}

		internal TPrintErrors PrintErrors
		{
			get
			{
				if (PrintOptionsNotInit) return TPrintErrors.AsDisplayed;
				// Bits 2 and 3 of byte 11 hold the error print mode; the four possible values are
				// all mapped, so default covers 3.
				int PE = (Data[11] >> 2) & 0x3;
				switch (PE)
				{
					case 0: //Normal, like displayed.
						return TPrintErrors.AsDisplayed;
					case 1: //BLANK: print errors as blanks
						return TPrintErrors.AsBlanks;
					case 2: //DASH: print errors as "--"
						return TPrintErrors.AsDashes;
					default: //NA print errors as #N/A
						return TPrintErrors.AsNA;

				}
			}
			set
			{
				InitPrintOptions();
				// Both bits are cleared first with mask 0xC so the new mode is not ORed onto the
				// old one; AsDisplayed leaves them at 0.
				Data[11] = (byte)(Data[11] & ~0xC);
				switch (value)
				{
					case TPrintErrors.AsDisplayed: //Normal, like displayed.
						break;
					case TPrintErrors.AsBlanks: //BLANK: print errors as blanks
						Data[11] = (byte)(Data[11] | (1 << 2));
						break;
					case TPrintErrors.AsDashes: //DASH: print errors as "--"
						Data[11] = (byte)(Data[11] | (2 << 2));
						break;
					case TPrintErrors.AsNA: //NA print errors as #N/A
						Data[11] = (byte)(Data[11] | (3 << 2));
						break;
				}
			}
		}

		internal TPrintComments PrintComments
		{
			get
			{
				if (PrintOptionsNotInit) return TPrintComments.None;
				int Value = GetWord(10);
				// Bit 0x20 turns comment printing on, and bit 0x200 then chooses the end of the
				// sheet over printing in place.
				if ((Value & 0x20) > 0)	//Print Notes
				{
					if ((Value & 0x200) > 0) return TPrintComments.AtEndOfSheet;	//Print at the end of sheet.
					return TPrintComments.AsDisplayed;							//same as in the sheet.
				}
				return TPrintComments.None;										//Don't print
			}
			set
			{
				InitPrintOptions();
				switch (value)
				{
					case TPrintComments.None:
						SetWord(10, GetWord(10) & ~0x20 & ~0x200); 
						break;
					case TPrintComments.AtEndOfSheet:
						SetWord(10, GetWord(10) | 0x20 | 0x200);
						break;
					case TPrintComments.AsDisplayed:
						SetWord(10, (GetWord(10) | 0x20) & ~0x200);
						break;
				}
			}
		}

		/// <summary>
		/// For internal use only. Gets or sets the scale for printing a worksheet.
		/// </summary>
		internal int Scale
		{
			get
			{
				if (PrintOptionsNotInit) return 100;
				return GetWord(2);
			}
			set
			{
				// The range check runs before InitPrintOptions, so an out-of-range value throws
				// without changing Data.
				if (value < ExcelBounds.MinScale || value > ExcelBounds.MaxScale)
					XlsMessages.ThrowException(XlsErr.ExcelPrintScaleLimit, value, ExcelBounds.MinScale, ExcelBounds.MaxScale);
				
				InitPrintOptions();
				SetWord(2, value);
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		internal int? PageStart
		{
			get
			{
				// The stored page number counts only when bit 0x80 of the flag word is set, and
				// the word is read back as a signed short.
				if (!PageStartInitialized) return null;
				return (short)GetWord(4);
			}
			set
			{
				// Setting null clears only the flag and leaves the stored number in place;
				// accepted values run from 1 to 32767.
				if (!value.HasValue)
				{
					PageStartInitialized = false;
					return;
				}

				if (value < 1 || value > 32767)
					XlsMessages.ThrowException(XlsErr.ExcelPageStartLimit, value, (short)1, (short)32767);

				PageStartInitialized = true;
				SetWord(4, value.Value);
			}
		}


		private bool PageStartInitialized
		{
			get 
			{
				return (GetWord(10) & 0x80) > 0;
			}
			set
			{
				if (value) SetWord(10, GetWord(10) | 0x80);
				else SetWord(10, GetWord(10) & ~0x80);
			}
		}


		internal bool GetPageLandscape(bool DefaultLandscape)
		{
			if (PrintOptionsNotInit) return DefaultLandscape;
			// Bit 0x2 set means portrait, so landscape is reported when the bit is clear;
			// uninitialized options return the caller's default.
			return (GetWord(10) & 0x2) == 0;// NOT PageLandscape is 0 in XLS
		}

		internal void SetPageLandscape(bool value)
		{
			InitPrintOptions();
			if (value == false) SetWord(10, GetWord(10) | 0x2);// NOT PageLandscape is 0 in XLS
			else SetWord(10, GetWord(10) & ~0x2);
		}

		/// <summary>
		/// Fit width and fit height ignore the uninitialized flag and are read and written
		/// directly; values from 0 to 32767 are accepted.
		/// </summary>
		internal int FitWidth
		{
			get
			{
				return GetWord(6);				
			}
			set
			{
				if (value < 0 || value > 32767)
					XlsMessages.ThrowException(XlsErr.ExcelPageFitLimit, value, (int)0, 32767);
				SetWord(6, value);
			}
		}

		internal int FitHeight
		{
			get
			{
				return GetWord(8);				
			}
			set
			{
				if (value < 0 || value > 32767)
					XlsMessages.ThrowException(XlsErr.ExcelPageFitLimit, value, (int)0, 32767);
				SetWord(8, value);
			}
		}

		public bool PrintOptionsNotInit
		{
			get
			{
				// Bit 0x4 of the flag word set means the print options have not been initialized.
				return (GetWord(10) & 4) > 0;
			}
		}

		/// <summary>
		/// Defaults are written only when the options are uninitialized, and bit 0x40 is set to
		/// mark the orientation as not chosen. Bit 0x4 is then cleared in every case, so later
		/// calls keep existing values.
		/// </summary>
		public void InitPrintOptions()
		{	
			if (PrintOptionsNotInit)
			{
				SetWord(0, 9);			//PaperSize
				SetWord(2, 100);		//Scale
				SetWord(10, GetWord(10) | 0x40); //Orientation not set.
				SetWord(12, 600);		//HPrintRes
				SetWord(14, 600);		//VPrintRes
				SetWord(32, 1);			//Copies
			}
			SetWord(10, GetWord(10) & ~0x4);// NoPls, plsrec will be inited with the default values.
		}

		public void UnInitPrintOptions()
		{
			SetWord(10, GetWord(10) | 4);
		}


		/// <summary>
		/// Uninitialized options are filled with defaults and then marked uninitialized again, so
		/// the record still reports them as unset. When bit 0x40 says no orientation was chosen,
		/// bit 0x2 is set to match DefaultPortrait. Example: flags 0x04 become 0x44, and with
		/// DefaultPortrait true the result is 0x46.
		/// </summary>
		internal int GetPrintOptions(bool DefaultPortrait)
		{
			if (PrintOptionsNotInit) 
			{
				InitPrintOptions();
				UnInitPrintOptions();
			}
			
			int val = GetWord(10);

			if (DefaultPortrait)
			{
				if ((val & 0x40) == 0x40) val |= 0x2;

			}
			else
			{
				if ((val & 0x40) == 0x40) val &= ~0x2;
			}
			
			return val;
		}

		internal void SetPrintOptions(int value)
		{
			// Bit 0x4 is always cleared, so writing the options marks them as initialized.
			SetWord(10, value & ~4);
		}
	
		internal int HPrintRes
		{
			get
			{
				if (PrintOptionsNotInit) return 600;
				return GetWord(12);
			}
			set 
			{
				if (value < ExcelBounds.MinHPrintRes || value > ExcelBounds.MaxHPrintRes)
					XlsMessages.ThrowException(XlsErr.ExcelPrintResLimit, value, ExcelBounds.MinHPrintRes, ExcelBounds.MaxHPrintRes);
				
				InitPrintOptions();
				SetWord(12, value);			
			}
		}

		internal int VPrintRes
		{
			get
			{
				if (PrintOptionsNotInit) return 600;
				return GetWord(14);
			}
			set 
			{
				if (value < ExcelBounds.MinVPrintRes || value > ExcelBounds.MaxVPrintRes)
					XlsMessages.ThrowException(XlsErr.ExcelPrintResLimit, value, ExcelBounds.MinVPrintRes, ExcelBounds.MaxVPrintRes);
				
				InitPrintOptions();
				SetWord(14, value);			
			}
		}

		internal double HeaderMargin
		{
			get
			{
				// The header and footer margins are raw doubles at offsets 16 and 24, with no
				// default and no range check.
				return BitConverter.ToDouble(Data, 16);
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(Data, 16);
			}
		}

		internal double FooterMargin
		{
			get
			{
				return BitConverter.ToDouble(Data, 24);
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(Data, 24);
			}
		}
		
		internal int Copies
		{
			get 
			{
				if (PrintOptionsNotInit) return 1;
				return GetWord(32);
			}
			set
			{
				if (value < ExcelBounds.MinCopies || value > ExcelBounds.MaxCopies)
					XlsMessages.ThrowException(XlsErr.ExcelPrintCopiesLimit, value, ExcelBounds.MinCopies, ExcelBounds.MaxCopies);

				InitPrintOptions();
				SetWord(32, value);
			}
		}

		/// <summary>
		/// Writes resolution words of 72 and 72|256, then replaces the whole flag word with 0x40.
		/// This leaves bit 0x4 clear, so the options count as initialized with no orientation
		/// chosen.
		/// </summary>
		internal void InitXlsx()
		{
			SetWord(12, 72);
			SetWord(14, 72 | 256);
			SetWord(10, (1 << 6) | (0 << 2));
		}
	}

	internal class TPlsRecord : TxBaseRecord
	{
		internal TPlsRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec) {}

		
		/// <summary>
		/// Splits a long byte array into a Pls record followed by a chain of Continue records, each
		/// holding at most TDrawBase.MaxDataBlock bytes. The first continue is attached to Rec, and
		/// later ones are added with AddContinue; LastContinue then moves to its ContinueRec so the
		/// next block goes at the end. Example: 2.5 blocks of data give a Pls record and two
		/// continues.
		/// </summary>
		internal static TPlsRecord FromLongData(byte[] Pls)
		{
			TPlsRecord Rec = null;
			
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Pls))
			{
				byte[] NextBlock = GetNextBlock(ms);
				Rec = new TPlsRecord((int)Xlr.Pls, NextBlock, null);

				TContinueRecord LastContinue = null;
				while (ms.Position < ms.Length)
				{
					NextBlock = GetNextBlock(ms);
					if (LastContinue == null)
					{
						LastContinue = new TContinueRecord((int)Xlr.Continue, NextBlock, null); //cannot use base id (Xlr.pls), because it could go after another pls record.
						Rec.ContinueRec = LastContinue;
					}
					else
					{
						LastContinue.AddContinue(new TContinueRecord((int)Xlr.Continue, NextBlock , null));
						LastContinue = LastContinue.ContinueRec;

					}
				}
			}

			return Rec;
			
		}

		private static byte[] GetNextBlock(System.IO.MemoryStream ms)
		{
			// The last block takes whatever is left, so it may be shorter than the others; an
			// empty Pls array gives a zero-length first block.
			byte[] NextBlock = new byte[Math.Min(TDrawBase.MaxDataBlock, ms.Length - ms.Position)];
			FlexCel.Core.Sh.Read(ms, NextBlock, 0, NextBlock.Length);
			return NextBlock;
		}
	}
	
	internal class TPrintHeadersRecord : TBoolRecord
	{
		public TPrintHeadersRecord() : base() {}
		internal static void SaveRecord(IDataStream DataStream, bool PrintHeaders)
		{
			DataStream.WriteHeader((ushort)Xlr.PrintHeadings, (ushort)2);
			if (PrintHeaders) DataStream.Write16((ushort)1);
			else DataStream.Write16((ushort)0);
		}
	}

	internal class THCenterRecord : TBoolRecord
	{
		public THCenterRecord() : base() {}
		internal static void SaveRecord(IDataStream DataStream, bool Centered)
		{
			DataStream.WriteHeader((ushort)Xlr.HCenter, (ushort)2);
			if (Centered) DataStream.Write16((ushort)1);
			else DataStream.Write16((ushort)0);
		}
	}

	internal class TVCenterRecord : TBoolRecord
	{
		public TVCenterRecord() : base() {}
		internal static void SaveRecord(IDataStream DataStream, bool Centered)
		{
			DataStream.WriteHeader((ushort)Xlr.VCenter, (ushort)2);
			if (Centered) DataStream.Write16((ushort)1);
			else DataStream.Write16((ushort)0);
		}
	}

	/// <summary>
	/// Holds the sheet option flags; a default struct has every flag false, so Init sets the four
	/// that default to true.
	/// </summary>
	internal struct TWsBool
	{
		internal bool ShowAutoBreaks;
		internal bool Dialog;
		internal bool ApplyStyles;
		internal bool RowSumsBelow;
		internal bool ColSumsRight;
		internal bool FitToPage;
		internal bool DspGuts;
		internal bool SyncHoriz;
		internal bool SyncVert;
		internal bool AltExprEval;
		internal bool AltFormulaEntry;

		internal void Init()
		{
			ShowAutoBreaks = true;// Display automatic page breaks
			RowSumsBelow = true; // Summary rows below details
			ColSumsRight = true; // Summary columns right of details
			DspGuts = true;	// Display outline symbols
		}
	}

	internal class TWsBoolRecord: TNotStorableRecord
	{
		public TWsBoolRecord() : base() {}

		/// <summary>
		/// Reads bits from the first two bytes only; bits 1 to 3 of byte 0 and bits 1 and 3 of byte
		/// 1 are not read, and SaveWsBool writes false in those same positions.
		/// </summary>
		internal static TWsBool GetData(byte[] Data)
		{
			TWsBool WsBool;
			
			WsBool.ShowAutoBreaks = (Data[0] & 0x1) > 0;// Display automatic page breaks
			WsBool.Dialog = (Data[0] & 0x10) > 0;// Sheet is a dialogsheet
			WsBool.ApplyStyles = (Data[0] & 0x20) > 0;// Outline symbol levels styles are applied automatically
			WsBool.RowSumsBelow = (Data[0] & 0x40) > 0;// Summary rows below details
			WsBool.ColSumsRight = (Data[0] & 0x80) > 0;// Summary columns right of details
			WsBool.FitToPage = (Data[1] & 0x1) > 0;	// FitToPage
			WsBool.DspGuts = (Data[1] & 0x4) > 0;	//  Display outline symbols
			WsBool.SyncHoriz = (Data[1] & 0x10) > 0;	// Scroll sheets horizontally together
			WsBool.SyncVert = (Data[1] & 0x20) > 0;		// Scroll sheets vertically together
			WsBool.AltExprEval = (Data[1] & 0x40) > 0; // Alternative formula evaluation
			WsBool.AltFormulaEntry = (Data[1] & 0x80) > 0; // Alternative formula entry

			return WsBool;
		}

		internal static long StandardSize()
		{
			// 6 is the 4-byte record header plus the 2-byte flag word.
			return 6;
		}

		internal static void SaveWsBool(IDataStream DataStream, TWsBool WsBool)
		{
			DataStream.WriteHeader((ushort)Xlr.WsBool, (ushort)2);
			DataStream.Write16((ushort)BitOps.GetBool(new bool[] {WsBool.ShowAutoBreaks, false, false, false, WsBool.Dialog, WsBool.ApplyStyles, WsBool.RowSumsBelow,
																 WsBool.ColSumsRight, WsBool.FitToPage, false, WsBool.DspGuts, false, WsBool.SyncHoriz, WsBool.SyncVert,
																 WsBool.AltExprEval, WsBool.AltFormulaEntry}));
		}
	}

	internal class TAutoFilterInfoRecord : TWordRecord
	{
		public TAutoFilterInfoRecord() : base() {}
		/// <summary>
		/// Writes the drop-down count as one 16-bit word after a two-byte header.
		/// </summary>
		internal static void SaveRecord(IDataStream DataStream, int DropDownCount)
		{
			DataStream.WriteHeader((ushort)Xlr.AutoFilterInfo, (ushort)2);
			DataStream.Write16((ushort)DropDownCount);
		}
	}

	internal class TAutoFilterRecord : TxBaseRecord
	{		
		internal TAutoFilterRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec) {}
	}
}
