/*
 * Keeps the group-wide shape id bookkeeping. The header holds the highest shape id (offset 0), the
 * cluster count (4), a drawing counter (8) and a shape counter (12). It is followed by 8-byte
 * clusters, each holding an owning drawing id and a used-id count and covering 1024 ids. Drawings
 * get an id and a first cluster from GetNewDgIdAndCluster, request further ids through AddImage
 * and free their clusters through DestroyClusters. A zero owner id marks a slot free, and free
 * slots are reused before the array grows.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{

    /// <summary>
    /// This class defines the DGG record, which contains information about the number of Drawing groups and shapes in the workbook..
    /// </summary>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherDggRecord"]/desc/*'/>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherDggRecord"]/include/*'/>
    internal class TEscherDggRecord : TEscherDataRecord
    {

        internal TEscherDggRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
            : base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
        {
            Init();
        }

        internal TEscherDggRecord(TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
            : base(new TEscherRecordHeader(EscherConstants.Dgg, EscherConstants.DggInst_0, FlxConvert.ToUInt32(EscherConstants.DggSize)), aDwgGroupCache, aDwgCache, aParent)
        {
            Init();
            // A new record starts with highest id 1024, no clusters, drawing counter 2 and shape
            // counter 1, and holds only the 16 header bytes.
            BitOps.SetCardinal(Data, 0, 1024);
            BitOps.SetCardinal(Data, 4, 0);
            BitOps.SetCardinal(Data, 8, 2);
            BitOps.SetCardinal(Data, 12, 1);
            LoadedDataSize = 16;
        }

        private void Init()
        {
            if (DwgGroupCache.Dgg == null) DwgGroupCache.Dgg = this;
            else XlsMessages.ThrowException(XlsErr.ErrBadDggData);
        }

        internal override void Destroy()
        {
            base.Destroy();
            DwgGroupCache.Dgg = null;
        }

        protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
        {
            TEscherDggRecord Result = (TEscherDggRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);
            Result.Init();
            return Result;
        }

        private long DwgSaved
        {
            get
            {
                return BitOps.GetCardinal(Data, 8);
            }
            set
            {
                BitOps.SetCardinal(Data, 8, value);
            }
        }

        private void GetNewCluster(ref int DgId, bool GetNewId, long ShapeCount, out long FirstShapeId)
        {
            // FreePos 0 means no free slot has been found yet; slot offsets start at 16, hence the
            // FreePos < 16 tests.
            int FreePos = 0;
            if (GetNewId)
            {
                DgId = 1;
                // For a new id, takes the first free slot and one past the largest drawing id
                // present; for example, ids 1 and 3 give 4.
                for (int i = 16; i + 4 < Data.Length; i += 8)
                {
                    long Largest = BitOps.GetCardinal(Data, i);
                    if (FreePos < 16 && Largest == 0) FreePos = i;

                    if (Largest >= DgId) DgId = (int)(Largest + 1);
                }
            }
            else
            {
                // Scans down from the last slot and takes the first free one it meets, stopping at
                // the drawing's own cluster, so a free slot below that cluster is not reused.
                for (int i = Data.Length - 8; i >= 12; i -= 8)
                {
                    long Largest = BitOps.GetCardinal(Data, i);
                    if (FreePos < 16 && Largest == 0) FreePos = i;

                    if (Largest == DgId) break;
                }
            }

            // When there is no free slot, the array grows by one 8-byte cluster at its end and the
            // cluster count is incremented.
            if (FreePos < 12)
            {
                byte[] TmpData = new byte[Data.Length + 8];
                Array.Copy(Data, 0, TmpData, 0, Data.Length);
                FreePos = Data.Length;
                Data = TmpData;
                TotalDataSize += 8;
                LoadedDataSize += 8;
                BitOps.IncCardinal(Data, 4, 1);
            }


            BitOps.SetCardinal(Data, FreePos, DgId);
            BitOps.SetCardinal(Data, FreePos + 4, ShapeCount);
            // Slot offsets map to 1024-id blocks: offset 16 gives 1024 and offset 24 gives 2048.
            FirstShapeId = ((FreePos - 12) / 8 + 1) * 1024;
        }


        /// <summary>
        /// Returns a unique dgId.
        /// </summary>
        internal void GetNewDgIdAndCluster(out int DgId, out long FirstShapeId)
        {
            DgId = 1;
            GetNewCluster(ref DgId, true, 1, out FirstShapeId);
            long v = DwgSaved;
            DwgSaved = v + 1;
        }

        private void AddNewCluster(int DgId, long ShapeCount, out long FirstShapeId)
        {
            GetNewCluster(ref DgId, false, ShapeCount, out FirstShapeId);
        }

        internal void DestroyClusters(int DgId)
        {
            for (int i = 16; i + 4 < Data.Length; i += 8)
            {
                if (BitOps.GetCardinal(Data, i) == DgId)
                {
                    // Only the owner id is zeroed, which marks the slot free for GetNewCluster.
                    BitOps.SetCardinal(Data, i, 0);
                }
            }
            long v = DwgSaved;
            DwgSaved = v - 1;
        }

        internal long AddImage(int DgId, long LastImageId)
        {
            long Result = 0;

            // The cluster holding the last id is found by division; for example, 2050 / 1024 - 1 =
            // slot 1 at offset 24. Ids below 1024 give offset 8 and fail the range check.
            int Pos = (int)(LastImageId / 1024) - 1;

            int DgIdPos = 16 + Pos * 8;
            if (DgIdPos >= 0x10 && DgIdPos <= Data.Length - 4)
            {
                long OldDgId = BitOps.GetCardinal(Data, DgIdPos);
                if (OldDgId == DgId)
                {
                    long OldShapeCount = BitOps.GetCardinal(Data, DgIdPos + 4);
                    if (OldShapeCount < 1024)
                    {
                        // The new id is the cluster base plus its used count, and then the count
                        // grows; for example, base 1024 with 2 used gives 1026.
                        Result = (Pos + 1) * 1024 + BitOps.GetCardinal(Data, DgIdPos + 4);
                        BitOps.IncCardinal(Data, DgIdPos + 4, 1);
                    }
                }
            }

            // A result under 1024 means no usable cluster was found, so a new one is claimed with
            // one id used and its base id is returned.
            if (Result < 0x400)
            {
                AddNewCluster(DgId, 1, out Result);
            }
            BitOps.IncCardinal(Data, 12, 1);
            long LastShapeId = BitOps.GetCardinal(Data, 0);
            // The highest-id field is kept at one past the largest id issued.
            if (Result + 1 > LastShapeId) BitOps.SetCardinal(Data, 0, Result + 1);

            return Result;
        }

        internal void RemoveImage(int DgId)
        {
            BitOps.IncCardinal(Data, 12, -1);
            //LastId does not change, otherwise we can have problems with some images being identical after the drawing is written to excel.
        }

        internal bool IsEmpty()
        {
            return DwgSaved <= 1;
        }
    }
}
