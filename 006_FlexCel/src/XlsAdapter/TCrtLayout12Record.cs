/*
 * Interprets a chart label or legend layout record. Doubles at offsets 0, 8, 16 and 24 give
 * position and size, and 16-bit mode codes at offsets 36 to 42 say how each one is measured; the
 * two rectangle methods combine them. CheckCRCLabel compares a checksum built from caller values
 * with the low 16 bits stored at offset 32.
 */
namespace FlexCel.XlsAdapter
{
    using System;

    using FlexCel.Core;

    internal class TCrtLayout12Record : TxChartBaseRecord
    {
        internal TCrtLayout12Record(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal bool CheckCRCLegend()
        {
            return true; //if we are wrong, it will always be reset as the legend can't be edited.
        }

        public bool CheckCRCLabel(int x, int y, int defPos)
        {
            // Starts with all bits set and XORs in the low 16 bits of each argument; for example,
            // x=1, y=2, defPos=0 gives 0xFFFC, which must equal the stored value.
            short Crc = unchecked((short)0xffff);
            Crc ^= (short)x;
            Crc ^= (short)y;
            Crc ^= (short)defPos;

            return (Crc & 0xFFFF) == (BitOps.GetInt32(Data, 32) & 0xFFFF);
        }

        internal int LegendType()
        {
            // A record whose first three words are zero and whose fourth word is above 2 is given
            // type 5 before the bit field is read.
            if (GetWord(0) == 0 && GetWord(2) == 0 && GetWord(4) == 0 && GetWord(6) > 2)
            {
                return 5; //if the legend comes with some extra info, use type 5.
            }

            // Bits 1 to 3 of the word at offset 12, so the result ranges from 0 to 7; for example,
            // 0x000C gives 6.
            return (GetWord(12) >> 1) & 7;
        }

        internal double X1 { get { return BitConverter.ToDouble(Data, 0); } }
        internal double Y1 { get { return BitConverter.ToDouble(Data, 8); } }
        internal double DX { get { return BitConverter.ToDouble(Data, 16); } }
        internal double DY { get { return BitConverter.ToDouble(Data, 24); } }

        public TChartLayoutMode XMode { get { return GetLayoutMode(36); } }
        public TChartLayoutMode YMode { get { return GetLayoutMode(38); } }
        public TChartLayoutMode WMode { get { return GetLayoutMode(40); } }
        public TChartLayoutMode HMode { get { return GetLayoutMode(42); } }

        private TChartLayoutMode GetLayoutMode(int p0)
        {
            switch (GetInt16(p0))
            {
                case 0:
                    return TChartLayoutMode.Auto;
                case 1:
                    return TChartLayoutMode.Factor;
                default:
                    return TChartLayoutMode.Edge;
            }
        }

        public bool IsAutomaticXY()
        {
            // True if either coordinate mode is Auto; the width and height modes are not
            // consulted.
            return XMode == TChartLayoutMode.Auto || YMode == TChartLayoutMode.Auto;
        }

        public TChartRelativeRectangle GetLabelRectangle()
        {
            // A label rectangle carries only a position, so its size is zero with both size modes
            // set to Edge.
            return new TChartRelativeRectangle(XMode, YMode, TChartLayoutMode.Edge, TChartLayoutMode.Edge,
                X1, Y1, 0, 0);
        }

        public TChartRelativeRectangle GetLegendRectangle()
        {
            return new TChartRelativeRectangle(XMode, YMode, WMode, HMode,
                X1, Y1, DX, DY);
        }
    }
}
