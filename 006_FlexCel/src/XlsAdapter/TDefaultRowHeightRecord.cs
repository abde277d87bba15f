/*
 * Wraps the default row height record as a four-byte payload: a flags word at offset 0 and a
 * height word at offset 2. A new record starts with a height of 255. Heights are clamped when set.
 * The Pxl form carries the height word only.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TDefaultRowHeightRecord: TxBaseRecord
	{
		internal TDefaultRowHeightRecord(int aId, byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec)
		{
		}
        const ushort DefaultRowHeight = 255; //In unscaled twips.

		internal TDefaultRowHeightRecord():base((ushort)IDs.DefRowHeight, new byte[4], null)
		{
			Height = DefaultRowHeight;
		}


		internal int Height
		{
			get
			{
				return GetWord(2);
			}
			set
			{
				// Negative heights store 0 and heights above FlxConsts.MaxRowHeight store that
				// maximum, so the word always stays in range.
				if (value < 0)
				{
					SetWord(2, 0);
				}
				else if (value > FlxConsts.MaxRowHeight)
				{
					SetWord(2, FlxConsts.MaxRowHeight);
				}
				else
					SetWord(2, value);
				}
		}

		internal int Flags
		{
			get
			{
				return GetWord(0);
			}
			set
			{
				SetWord(0, value);
			}
		}

		internal override void SaveToPxl(TPxlStream PxlStream, int Row, TPxlSaveData SaveData)
		{
			base.SaveToPxl(PxlStream, Row, SaveData);

			PxlStream.WriteByte((byte)IDs.DefRowHeight);
			// The announced length is 4 when either of the two low flag bits is set and 2
			// otherwise; in both cases only the height word follows.
			if ((Data[0] & 3) != 0)	//Autofit or change height: Set always height zone.
				PxlStream.Write16(4);
			else 
				PxlStream.Write16(2);
			PxlStream.Write(Data, 2, 2);
		}
	}
}
