/*
 * Record types for drawing data in the xls stream. Each passes its id, data and continue record
 * straight to TxBaseRecord and adds no members of its own. The types only tell drawing group
 * records apart from drawing records; TDrawingGroup.LoadFromStream, for example, takes a
 * TBaseDrawingGroupRecord.
 */
namespace FlexCel.XlsAdapter
{
	#region TXlsEscherRecord
	internal class TXlsEscherRecord : TxBaseRecord
	{
		internal TXlsEscherRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec) {}
	}
	#endregion

	#region TBaseDrawingGroupRecord
	/// <summary>
	/// Base for drawing group records, the type the drawing group loader starts reading from.
	/// </summary>
	internal class TBaseDrawingGroupRecord : TXlsEscherRecord
	{
		internal TBaseDrawingGroupRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec){}
	}
	#endregion

	#region TDrawingGroupRecord
	internal class TDrawingGroupRecord : TBaseDrawingGroupRecord 
	{
		internal TDrawingGroupRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec){}
	}
	#endregion

	#region TBaseDrawingRecord
	/// <summary>
	/// Base for per-sheet drawing records, kept separate from the drawing group branch.
	/// </summary>
	internal class TBaseDrawingRecord : TXlsEscherRecord
	{
		internal TBaseDrawingRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec){}
	}
	#endregion

	#region TDrawingRecord
	internal class TDrawingRecord : TBaseDrawingRecord 
	{
		internal TDrawingRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec){}
	}
	#endregion
}
