/*
 * Collects pivot caches as they are read from an xlsx stream: Load parses one cache, marks it as a
 * timeline or a pivot-table cache, appends it to List, and indexes it by its CacheId so the saving
 * code can find it later.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    class TXlsxPivotCacheList: TXlsxPivotList<TXlsxPivotCacheRecord, TXlsxPivotCache>
    {
        private readonly Dictionary<long, TXlsxPivotCache> FCacheIdsOnDisk ;

        internal TXlsxPivotCacheList()
        {
            FCacheIdsOnDisk = new Dictionary<long, TXlsxPivotCache>();
        }

        internal void Load(TOpenXmlReader DataStream, bool IsTimeline)
        {
            TXlsxPivotCache rec = TXlsxPivotCache.Load(DataStream);
            if (IsTimeline) rec.IsTimeline = true; else rec.IsPivotTable = true;
            this.List.Add(rec);
            // If a later cache has the same CacheId, it replaces the earlier one here, but both
            // stay in List.
            FCacheIdsOnDisk[rec.CacheId] = rec;
        }

        /// <summary>
        /// This function should only be used while saving if the records were not loaded on disk
        /// </summary>
        internal TXlsxPivotCache FindCacheFromDisk(long cid)
        {
            if (!FCacheIdsOnDisk.TryGetValue(cid, out TXlsxPivotCache cache)) return null;
            return cache;
        }

        internal int Count => List.Count;
    }
}
