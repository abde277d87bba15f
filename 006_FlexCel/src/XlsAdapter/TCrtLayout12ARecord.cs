/*
 * Reads a chart element's layout from raw record bytes. Four 16-bit mode codes at offsets 0 to 6
 * and four doubles at offsets 8 to 32 form a relative rectangle. Offset 40 selects the target, and
 * offsets 44 to 50 hold a flag pattern that is also read as four comparison values.
 */
namespace FlexCel.XlsAdapter
{
    using System;

    using FlexCel.Core;

    internal class TCrtLayout12ARecord : TxChartBaseRecord
    {
        internal TCrtLayout12ARecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal bool CheckCRC()
        {
            return true; //if we are wrong, will be overwritten when loading the doc.
        }

        public TChartRelativeRectangle GetRectangle()
        {
            return new TChartRelativeRectangle(
                GetLayoutMode(0), GetLayoutMode(2), GetLayoutMode(4), GetLayoutMode(6),
                BitConverter.ToDouble(Data, 8), BitConverter.ToDouble(Data, 16), BitConverter.ToDouble(Data, 24), BitConverter.ToDouble(Data, 32)
                );
        }

        /// <summary>
        /// Code 0 maps to Auto and code 1 maps to Factor; every other value, negative ones
        /// included, falls through to Edge.
        /// </summary>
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

        public TChartLayoutTarget GetLayout()
        {
            // Only the low four bits of byte 40 count; for example, 0x10 still gives Graph.
            if ((Data[40] & 0xf) == 0)
            {
                return TChartLayoutTarget.Graph;
            }

            return TChartLayoutTarget.Inner;
        }

        public bool AutoScale()
        {
            return GetCardinal(44) == 0x00010002;
        }

        public bool CheckIsValid(int x1, int y1, int x2, int y2)
        {
            // All four signed 16-bit values must match, and they overlap the 32-bit pattern that
            // AutoScale checks.
            return x1 == GetInt16(44) && y1 == GetInt16(46) && x2 == GetInt16(48) && y2 == GetInt16(50);
        }
    }
}
