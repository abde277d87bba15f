/*
 * Holds the list of BSE image records and acts as the single store for a drawing group. Creating
 * or copying it registers it in the group cache, which throws if a store is already there, and
 * destroying it clears that slot. Callers refer to images by 1-based position, so AddRef and
 * Release turn the position into a list index and forward to the BSE record. That record's Release
 * can remove it from this list once its reference count reaches zero.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// This record is a container of all bitmaps stored in the excel file (needed when writing images to excel)
    /// </summary>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherBStoreRecord"]/desc/*'/>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherBStoreRecord"]/include/*'/>
    internal class TEscherBStoreRecord: TEscherContainerRecord
    {

        internal TEscherBStoreRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
            : base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
        {
           Init();
        }

        private void Init()
        {
            if (DwgGroupCache.BStore == null)
                DwgGroupCache.BStore = this;
            else
                XlsMessages.ThrowException(XlsErr.ErrInvalidBStore);
        }

        protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
        {
            TEscherBStoreRecord Result = (TEscherBStoreRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);
            // The copy registers itself in its own group cache, so Init throws if that cache
            // already holds a store.
            Result.Init();
            return Result;
        }

        internal override void Destroy()
        {
            base.Destroy();
            DwgGroupCache.BStore = null;
        }

        internal void AddRef(int BlipPos)
        {
            // Positions are 1-based: BlipPos 1 maps to FContainedRecords[0], and 0 or any value
            // past Count throws.
            if (BlipPos < 1 || BlipPos > this.FContainedRecords.Count) XlsMessages.ThrowException(XlsErr.ErrXlsInvalidBlipRef);
            TEscherBSERecord Bse =(TEscherBSERecord)this.FContainedRecords[BlipPos-1];
            Bse.AddRef();
        }

        internal void Release(int BlipPos)
        {
            if (BlipPos < 1 || BlipPos > this.FContainedRecords.Count) XlsMessages.ThrowException(XlsErr.ErrXlsInvalidBlipRef);
            TEscherBSERecord Bse = (TEscherBSERecord)this.FContainedRecords[BlipPos - 1];
            Bse.Release();
        }


        /// <summary>
        /// Rewrites each BSE's BStorePos as its 1-based index. After a record is removed, the later
        /// ones move down: removing the first of three turns positions 2 and 3 into 1 and 2.
        /// </summary>
        internal void FixBSEPositions()
        {
            for (int i = 0; i < FContainedRecords.Count; i++)
                ((TEscherBSERecord)FContainedRecords[i]).BStorePos = i + 1;
        }

        internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData, TBreakList BreakList)
        {
            base.SaveToStream(DataStream, SaveData, BreakList);
        }

        public int Count
        {
            get
            {
                return FContainedRecords.Count;
            }
        }
    }
}
