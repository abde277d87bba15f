using FlexCel.Core;
#if (WPF)
using Brushes = FlexCel.Render.FlexCelBrushes;
using Pens = FlexCel.Render.FlexCelPens;
using SolidBrush = FlexCel.Render.FlexCelBrush;
using Pen = FlexCel.Render.FlexCelPen;
using Bitmap = FlexCel.Render.FlexCelBitmap;
#else
using System.Drawing;
#endif

namespace FlexCel.XlsAdapter
{
    internal class TNameCmtRecord: TBaseRecord
    {
        public string Comment;
        public string Name;

        #region Tools
        internal TNameCmtRecord(int aId, byte[] aData)
        {
            long Pos;

            StrOps.GetSimpleString(false, aData, 12, false, BitOps.GetWord(aData, 8), out Name, out Pos);

            StrOps.GetSimpleString(false, aData, 12 + (int)Pos, false, BitOps.GetWord(aData, 10), out Comment, out Pos);
        }

        protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
        {
            return null;
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
        }


        internal override int TotalSize()
        {
            return 4 + TotalSizeNoHeaders();
        }

        internal override int TotalSizeNoHeaders()
        {
            return 12;
        }


        internal override int GetId
        {
            get
            {
                return (int)TBIFFRecord.NameCmt;
            }
        }
        #endregion
    }
}
