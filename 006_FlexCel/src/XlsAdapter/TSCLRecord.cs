using System;

namespace FlexCel.XlsAdapter
{
	internal class TSCLRecord: TxBaseRecord
	{
		internal TSCLRecord(int aId, byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec)
		{
		}

		internal TSCLRecord(int aZoom):base((int)IDs.SCL, new byte[4], null)
		{
			Zoom = aZoom;
		}

		internal int Zoom
		{
			get 
			{
				// Zoom is the ratio of word 0 to word 2. For example, 3/4 rounds to 75. A zero
				// denominator gives 100, avoiding a division by zero.
				if (GetWord(2) == 0) return 100; //A Zoom of 0 means no SCL nor zoom was saved. excel assumes 100% in this case.
				return (int)Math.Round(100.0 * GetWord(0) / GetWord(2));
			}
			set 
			{
				// Always stores zoom over 100, with zoom clamped to 10..400.
				int zoom = 100;
				if (value < 10) zoom = 10;
				else if (value > 400) zoom = 400;
				else zoom = value;

				SetWord(0, zoom);
				SetWord(2, 100);
			}
		}

	}
}
