/*
 * Keeps a raw record as loaded and adds nothing to its base class.
 */
namespace FlexCel.XlsAdapter
{
	internal class TFrtInfoRecord: TxBaseRecord 
	{
		internal TFrtInfoRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
	}
}
