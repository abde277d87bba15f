/*
 * Wraps two raw workbook records, a country record and a code page record, that keep their bytes
 * as read; the country record saves them through the base record unchanged.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TCountryRecord : TxBaseRecord
	{
		internal TCountryRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec) {}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			base.SaveToStream(Workbook, SaveData, Row);
		}

	}
	internal class TCodePageRecord : TxBaseRecord
	{
		internal TCodePageRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec) {}
	}
}
