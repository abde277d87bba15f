/*
 * Passes a record's id, data and continuation straight to TxBaseRecord, adding nothing.
 */
namespace FlexCel.XlsAdapter
{
	internal class TClrtClientRecord: TxBaseRecord
	{
		#region Constructors
		internal TClrtClientRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		#endregion

	}
}
