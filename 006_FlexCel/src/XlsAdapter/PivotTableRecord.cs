/*
 * Holds the records for pivot tables, pivot caches and pivot charts. Each class here passes the
 * id, data bytes and continuation record straight to TxBaseRecord and adds no state of its own.
 * TSxViewRecord is the only one that reads fields from its data, and those fields are the bounds
 * of the view's cell range.
 */
namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Shared base for the pivot record classes. It adds nothing to TxBaseRecord, so the subclasses
	/// differ only in type.
	/// </summary>
	internal class TPivotTableRecord: TxBaseRecord
	{
		#region Constructors
		internal TPivotTableRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		#endregion
	}

	internal class TSxViewRecord: TPivotTableRecord
	{
		#region Constructors
		internal TSxViewRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		#endregion

		#region Properties
		/// <summary>
		/// The range bounds are four words stored one after another at offsets 0, 2, 4 and 6. Each
		/// getter and setter reads or writes its own offset directly, so a setter changes only its
		/// own word. Nothing checks that FirstRow is no greater than LastRow, or that FirstCol is
		/// no greater than LastCol.
		/// </summary>
		internal int FirstRow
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

		internal int LastRow
		{
			get 
			{
				return GetWord(2);
			}
			set 
			{
				SetWord(2, value);
			}
		}
		internal int FirstCol
		{
			get 
			{
				return GetWord(4);
			}
			set 
			{
				SetWord(4, value);
			}
		}
		internal int LastCol
		{
			get 
			{
				return GetWord(6);
			}
			set 
			{
				SetWord(6, value);
			}
		}

		#endregion
	}

	internal class TPivotCacheRecord: TPivotTableRecord
	{
		#region Constructors
		internal TPivotCacheRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		#endregion
	}

	internal class TPivotSheetRecord: TPivotTableRecord
	{
		#region Constructors
		internal TPivotSheetRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		#endregion
	}

	internal class TSxViewLinkRecord: TPivotTableRecord
	{
		#region Constructors
		internal TSxViewLinkRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		#endregion
	}
	internal class TPivotChartBitsRecord: TPivotTableRecord
	{
		#region Constructors
		internal TPivotChartBitsRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		#endregion
	}

	internal class TChartSBaseRefRecord: TPivotTableRecord
	{
		#region Constructors
		internal TChartSBaseRefRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		#endregion
	}
}
