/*
 * Tracks one drawing's shape count (offset 0) and last issued shape id (offset 4), and keeps them
 * in step with the group's DGG record. New shape ids come from the DGG clusters, and destroying or
 * copying the drawing frees or claims clusters there. Only one DG record may be registered per
 * drawing cache.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// This class defines the DG record, which contains the number of shapes in a Drawing group.
    /// </summary>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherDgRecord"]/desc/*'/>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherDgRecord"]/include/*'/>
    internal class TEscherDgRecord: TEscherDataRecord
    {
        internal TEscherDgRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
            : base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
        {
            Init();
        }

        /// <summary>
        /// The drawing id goes in the header's upper bits (DgId &lt;&lt; 4), and the last-id field
        /// is FirstId + 1, for example 1025 for a cluster starting at 1024.
        /// </summary>
        internal TEscherDgRecord(long ShapeCount, int DgId, long FirstId, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
            : base(new TEscherRecordHeader(DgId << 4, EscherConstants.DgInst_0, FlxConvert.ToUInt32(EscherConstants.DgSize)), aDwgGroupCache, aDwgCache, aParent)
        {
            Init();
            BitOps.SetCardinal(Data, 0, ShapeCount);
            BitOps.SetCardinal(Data, 4, FirstId + 1);
            LoadedDataSize = TotalDataSize;
        }

        private void Init()
        {
            if (DwgCache.Dg == null) DwgCache.Dg = this;
            else XlsMessages.ThrowException(XlsErr.ErrBadDgData);
        }

        internal override void Destroy()
        {
            // The DGG clusters owned by this drawing's instance id are freed before the base
            // teardown runs.
            DwgGroupCache.Dgg.DestroyClusters(Instance());
            base.Destroy();
            DwgCache.Dg = null;
        }

        protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
        {
            TEscherDgRecord Result = (TEscherDgRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);
            Result.Init();
            // A copied drawing starts with no shapes and gets a fresh drawing id and cluster, so
            // its ids do not clash with the source's.
            BitOps.SetCardinal(Result.Data, 0, 0);
            int DgId;
            long FirstId;
            Result.DwgGroupCache.Dgg.GetNewDgIdAndCluster(out DgId, out FirstId);
            Result.Pre = DgId << 4;
            BitOps.SetCardinal(Result.Data, 4, FirstId + 1);
            return Result;
        }

        internal long IncMaxShapeId()
        {
            BitOps.IncCardinal(Data, 0, 1);
            long Last = BitOps.GetCardinal(Data, 4);
            // The DGG derives the next id from the last one. With last id 1025 in an owned cluster
            // with 2 ids used, it returns 1024 + 2 = 1026. A full or foreign cluster yields the
            // base id of a newly claimed cluster.
            long Result = DwgGroupCache.Dgg.AddImage(Instance(), Last);
            BitOps.SetCardinal(Data, 4, Result);
            return Result;
        }

        internal void DecShapeCount()
        {
            BitOps.IncCardinal(Data, 0, -1);
            DwgGroupCache.Dgg.RemoveImage(Instance());
        }

    }
}
