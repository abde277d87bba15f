/*
 * Exposes the workbook window record's words as properties: position, size, options, active sheet,
 * first visible tab, selected tab count and tab ratio. Both save paths first pass the width and
 * height through MakePositiveNotZero. The BIFF path skips the record when it is excluded and
 * zeroes byte 9. The Pxl path writes only the first 8 bytes.
 */
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	#region TWindow1Record
	///<summary>
	///Sizes of the Excel window, active sheet (internal reference), and many options.
	///</summary>
	internal class TWindow1Record:TxBaseRecord
	{

		internal TWindow1Record(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// Position words are read as signed 16-bit values, so a stored 0xFFFF reads as -1 and a
		/// negative value round-trips.
		/// </summary>
		internal int xWin
		{
			get
			{return unchecked((short)GetWord(0));}
			set 
			{SetWord(0, unchecked((ushort)value));}
		}

		internal int yWin
		{
			get 
			{return unchecked((short)GetWord(2));}
			set 
			{SetWord(2, unchecked((ushort)value));}
		}

		internal int dxWin
		{
			get 
			{return MakePositiveNotZero(4);}
			set 
			{SetWord(4, value);}
		}

		internal int dyWin
		{
			get 
			{return MakePositiveNotZero(6);}
			set 
			{SetWord(6, value);}
		}

		/// <summary>
		/// Returns the word at offset p, or 1 when it is zero or less, so a size never reads as
		/// zero.
		/// </summary>
		private int MakePositiveNotZero(int p)
		{
			int W = GetWord(p);
			if (W > 0) 
				return W;
			else
				return 1;
		}

		internal int Options
		{
			get
			{return GetWord(8);}
			set
			{SetWord(8, value);}
		}

		internal int ActiveSheet
		{
			get 
			{return GetWord(10);}
			// Setting the active sheet also moves the first visible tab to 0 and sets the selected
			// tab count to 1.
			set 
			{SetWord(10, value); SetWord(12, 0); SetWord(14, 1);}
		}

		internal int FirstSheetVisible
		{
			get 
			{return GetWord(12);}
			set 
			{
				SetWord(12, value);
			}
		}

		internal int TabsSelected
		{
			get
			{return GetWord(14);}
			set
			{SetWord(14, value);}
		}

		internal int TabRatio
		{
			get
			{
				return GetWord(16);
			}

			set
			{
				SetWord(16, value);
			}
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int  Row)
		{
			if ((SaveData.ExcludedRecords & TXlsBiffRecords.Window1) > 0)
				return;

			// Assigning each size to itself stores the MakePositiveNotZero result, turning 0 into
			// 1 before writing.
			dxWin = dxWin;
			dyWin = dyWin; //make it positive if it's negative.

			// Byte 9 is the high byte of the Options word, so only its low eight bits are kept.
			Data[9] = 0; //hide the rest.

			base.SaveToStream (Workbook, SaveData, Row);
		}

		internal override void SaveToPxl(TPxlStream PxlStream, int Row, TPxlSaveData SaveData)
		{
			dxWin = dxWin;
			dyWin = dyWin; //make it positive if it's negative.

			base.SaveToPxl(PxlStream, Row, SaveData);

			PxlStream.WriteByte((byte)IDs.Window1);
			PxlStream.Write16(8);
			// Only the position and size words go to Pxl.
			PxlStream.Write(Data, 0, 8);
		}

		internal TFutureStorage FutureStorage;

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		/// <summary>
		/// The hidden and very-hidden bits are kept exclusive: setting one clears the other, and
		/// Visible clears both. Other values leave Options unchanged.
		/// </summary>
		internal void SetSheetVisible(TXlsSheetVisible Value)
		{
			const int hidden = 0x0001;
			const int veryHidden = 0x0002;

			switch (Value) 
			{
				case TXlsSheetVisible.Hidden:
					Options = (Options & ~veryHidden) | hidden;
					break;

				case TXlsSheetVisible.VeryHidden:
					Options = (Options & ~hidden) | veryHidden;
					break;

				case TXlsSheetVisible.Visible:
					Options &= ~(veryHidden | hidden);
					break;
			}			
		}
	}


	#endregion
}
