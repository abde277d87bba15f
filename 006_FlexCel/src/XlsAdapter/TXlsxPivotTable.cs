using System.Collections.Generic;

#if (WPF)
using PresentationControls;
using InternalPresentationControlsWpf;
#if (COREWPF)
using ExcelAutomationCore;
using System.Windows.Controls;
#else
using PresentationControlsWpf.ExcelAutomation;
using System.Windows.Forms;
#endif
using PointD = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;
#elif (!COMPACTFRAMEWORK &&(!MONOTOUCH))
using System.Drawing;
using System.Windows.Forms;
#else
using System.Drawing;
#endif

namespace FlexCel.XlsAdapter
{
    internal class TXlsxPivotTableList: TXlsxPivotList<TXlsxPivotTableRecord, TXlsxPivotTable>
    {
        public TXlsxPivotTableList()
		{
		}

        internal TXlsxPivotTable Add()
        {
            List.Add(new TXlsxPivotTable());
            return List[List.Count - 1];
        }

        internal void MarkUsedCacheIds()
        {
            for (int i = List.Count - 1; i >= 0; i--)
            {
                if (List[i].Cache == null) List.RemoveAt(i); else List[i].Cache.HasRefs = true;
            }
      
        }

    }

    internal sealed class TXlsxPivotTable : TXlsxPivot<TXlsxPivotTableRecord>
    {
        private TXlsxPivotCache FCache;

        public TXlsxPivotTable()
		{
		}

        internal override TXlsxPivot<TXlsxPivotTableRecord> CreateNewList()
        {
            TXlsxPivotTable Result = new TXlsxPivotTable();
            Result.FCache = FCache;
            return Result;
        }

        internal TXlsxPivotCache Cache
        {
            get
            {
                return FCache;
            }
        }

        internal override long CacheId
        {
            get
            {
                if (FCache == null) return TXlsxPivotCache.InvalidCacheID; else return FCache.CacheId;
            }
        }

        internal void ReadPivotTable(TOpenXmlReader DataStream, TXlsxPivotCacheList PivotCacheList)
        {
            LoadAtts(DataStream, true);
            long cId = DataStream.GetAttributeAsLong(XlsxStructureConstants.CacheId, TXlsxPivotCache.InvalidCacheID);
            if (cId >= 0) FCache = PivotCacheList.FindCacheFromDisk(cId);

            if (DataStream.IsSimpleTag) //Nothing to process, only close the current tag.
            {
                DataStream.NextTag();
                return;
            }
            string ss = DataStream.RecordRawName();
            if (!DataStream.NextTag()) return; //skip StartElement


            while (!DataStream.AtEndElement(ss))
            {
                string name = DataStream.RecordName();
                switch (name)
                {
                    case XlsxStructureConstants.location:
                        ReadLocation(DataStream);
                        break;

                    default:
                        FRecords.Add(new TXlsxPivotTableRecord(DataStream));
                        break;
                }
            }
        }

        private void ReadLocation(TOpenXmlReader DataStream)
        {
            FRecords.Add((TXlsxPivotTableRecord)TXlsxPivotLocationRecord.Load(DataStream));
        }
    }

    internal class TXlsxPivotTableRecord : TXlsxPivotRecord
    {
        internal TXlsxPivotTableRecord(TOpenXmlReader aXml)
            :base(aXml)
        {
        }
    }

}
