/*
 * Splits records that pack several cells of one row into one cell per call, and wraps a lone cell
 * record with its row so it can be saved. Callers call ExtractOneRecord while Eof is false.
 * CurrentCol starts at zero and advances on each call, shifting both the column and the per-cell
 * slot read from Data. Slots start at byte 4 after the first-column word at byte 2.
 */
using FlexCel.Core;
namespace FlexCel.XlsAdapter
{
	internal abstract class TMultipleValueRecord: TxBaseRecord
	{
		protected int CurrentCol;

		[Borrower]
		protected TBiff8XFMap XFMap;
		internal TMultipleValueRecord(int aId, byte[] aData, TBiff8XFMap aXFMap, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{
			XFMap = aXFMap;
		}

		internal abstract bool Eof();

		internal abstract TCell ExtractOneRecord();
	}

	internal class TMulBlankRecord: TMultipleValueRecord
	{
		internal TMulBlankRecord(int aId, byte[] aData, TBiff8XFMap aXFMap, TContinueRecord aContinueRec): base(aId, aData, aXFMap, aContinueRec)
		{
		}

		/// <summary>
		/// Each blank takes a 2-byte XF slot; with Data.Length 12, cells come out for CurrentCol 0,
		/// 1 and 2, then 4+4*2=12 ends it.
		/// </summary>
		internal override bool Eof()  {return checked(4 + (CurrentCol + 1) * 2) >= Data.Length;}


		internal override TCell ExtractOneRecord()
		{
			TCell Result = new TCell(checked(GetWord(2) + CurrentCol), XFMap.GetCellXF2007(GetWord(checked(4 + CurrentCol * 2))), TBlankRecord.Instance);
			CurrentCol = checked(CurrentCol + 1);
			return Result;
		}
	}

	internal class TMulRKRecord: TMultipleValueRecord
	{
        /// <summary>
        /// Each RK slot holds a 2-byte XF word followed by a 4-byte value.
        /// </summary>
        private readonly int SizeOfRK = 6;
		internal TMulRKRecord(int aId, byte[] aData, TBiff8XFMap aXFMap, TContinueRecord aContinueRec): base(aId, aData, aXFMap, aContinueRec)
		{
		}

		internal override bool Eof() {return checked(4 + (CurrentCol + 1) * SizeOfRK) >= Data.Length;}


		internal override TCell ExtractOneRecord()
		{
			// Rebuilds a standalone 10-byte RK record (row, column, XF, value) so TRKRecord can
			// parse this one cell.
			int DataSize = 10;
			byte[] NewData = new byte[DataSize];

			BitOps.SetWord(NewData, 0, checked(GetWord(0)));
			BitOps.SetWord(NewData, 2, checked(GetWord(2) + CurrentCol));
			BitOps.SetWord(NewData, 4, GetWord(checked(4 + CurrentCol * SizeOfRK)));
			BitOps.SetCardinal(NewData, 6, GetCardinal(checked(6 + CurrentCol * SizeOfRK)));

			TCell Result = new TCell(checked(GetWord(2) + CurrentCol), XFMap.GetCellXF2007(GetWord(checked(4 + CurrentCol * SizeOfRK))), new TRKRecord(NewData));
			CurrentCol = checked(CurrentCol + 1);
			return Result;
		}
	}

    internal class TCellRecordWrapper: TBaseRecord
    {
        internal readonly int FRow;
        internal readonly TCellRecord CellRecord;

        internal TCellRecordWrapper(TCellRecord aCellRecord, int aRow)
        {
            FRow = aRow;
            CellRecord = aCellRecord;
        }

        internal override int GetId{get {return CellRecord.GetId;}}

        internal override int TotalSize()
        {
            return CellRecord.TotalSize();
        }

        internal override int TotalSizeNoHeaders()
        {
            return CellRecord.TotalSizeNoHeaders();
        }

        /// <summary>
        /// The Row argument is ignored; the stored FRow is written instead.
        /// </summary>
        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
            CellRecord.SaveToStream(Workbook, SaveData, FRow);
        }

        protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
        {
            return new TCellRecordWrapper((TCellRecord)Clone(CellRecord, SheetInfo), FRow);
        }


    }
}
