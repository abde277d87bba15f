/*
 * Extracts an Escher OPT shape-properties record from a gel-frame chart record. The Escher data
 * starts after a 4-byte header and may carry on into the records that follow. ShapeProperties
 * builds the OPT header from the bytes after that header. GetEscherOptRecord then keeps feeding
 * data until the OPT reports itself loaded, advancing the caller's Next index through NextRecords.
 */
using System;

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Container for shape options.
    /// </summary>
    internal class TChartGelFrameRecord: TxChartBaseRecord
    {
        internal TChartGelFrameRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal TEscherOPTRecord ShapeProperties(TChartBaseRecordList NextRecords, ref int Next, TBaseRecordLoader RecordLoader)
        {
            TxBaseRecord MyRecord = this;
            // Loading from this record begins at offset 4, so the header bytes are never fed to
            // the OPT; the copy below is only used to build the OPT header.
            int aPos = 4; //start in the end of the ftgel header.

            byte[] RecordData = new byte[Data.Length - 4];
            Array.Copy(Data, 4, RecordData, 0, Data.Length - 4);

            TEscherOPTRecord retVal = GetEscherOptRecord(NextRecords, ref Next, RecordLoader, RecordData, ref MyRecord, ref aPos);

            return retVal;
        }

        private static TEscherOPTRecord GetEscherOptRecord(TChartBaseRecordList NextRecords,
            ref int Next, TBaseRecordLoader RecordLoader,
            byte[] RecordData, ref TxBaseRecord MyRecord, ref int aPos)
        {
            TEscherOPTRecord Opt;
            Opt = new TEscherOPTRecord(new TEscherRecordHeader(RecordData));

            while (Opt.Loaded() == false)
            {
                TEscherLoader.LoadDataRecord(Opt, Opt.GetData(), ref MyRecord, ref aPos, false, false, RecordLoader);
                if (!Opt.Loaded())
                {
                    // This record is used up, so step to the next one and restart at offset 0.
                    // Running past the list or reaching a null entry throws ErrInternal. Next is
                    // by ref, so the caller learns how many records were consumed.
                    Next++;
                    if (Next >= NextRecords.Count) XlsMessages.ThrowException(XlsErr.ErrInternal);
                    MyRecord = (TxBaseRecord)NextRecords[Next];
                    if(MyRecord ==null) XlsMessages.ThrowException(XlsErr.ErrInternal);
                    aPos = 0;
                }
            }

            return Opt;
        }
    }
}
