namespace FlexCel.XlsAdapter
{
    using FlexCel.Core;

    internal class TCrtMlFrtRecord : TxBaseRecord
    {
        internal TCrtMlFrtRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal ChartStyle CheckStyle(ChartStyle OldStyle)
        {
            // A length over 35 keeps the word at offset 34 inside the data; for example, a stored
            // 2 yields style number 1922.
            if (Data.Length > 35 && ChainType == 3)
                if (GetWord(30) == 0x0898)
                {
                    return new ChartStyle(1920 + GetWord(34));
                }

            return OldStyle;
        }

        internal TChartMarkerType CalcMarkerType(TChartMarkerType mt)
        {
            // An exact length of 38 makes the word at offset 36 the record's last two bytes; any
            // value outside 9 to 0x12 leaves mt unchanged.
            if (Data.Length == 38 && GetWord(30) == 0x0897)
            {
                int num = GetWord(34);
                if (num == 4150)
                {
                    switch (GetWord(36))
                    {
                        case 9:
                            return TChartMarkerType.TCMT_None;

                        case 10:
                            return TChartMarkerType.TCMT_Square;

                        case 11:
                            return TChartMarkerType.TCMT_Diamond;

                        case 12:
                            return TChartMarkerType.TCMT_Triangle;

                        case 13:
                            return TChartMarkerType.TCMT_X;

                        case 14:
                            return TChartMarkerType.TCMT_Star;

                        case 15:
                            return TChartMarkerType.TCMT_Dash;

                        case 0x10:
                            return TChartMarkerType.TCMT_Circle;

                        case 0x11:
                            return TChartMarkerType.TCMT_Plus;

                        case 0x12:
                            return TChartMarkerType.TCMT_AutoMarker;
                    }
                }
            }

            return mt;
        }

        internal int ChainSize
        {
            get { return GetWord(32); }
        }

        internal int ChainType
        {
            get { return GetWord(28); }
        }

        public bool? NoMultiLevelLabels()
        {
            if (ChainType != 4)
            {
                return null;
            }

            // A total larger than the whole record is rejected before any option is read.
            long nextOptionRec = GetCardinal(52);
            if (nextOptionRec > Data.Length)
            {
                return null;
            }

            long optionRecCount = 0;
            int currOptionRef = 56;
            // Only the first option is examined. Code 2166 returns whether the byte three past its
            // start equals 1, and any other code gives null. A total of zero skips the loop and
            // also gives null.
            while (optionRecCount < nextOptionRec)
            {
                if (currOptionRef + 2 > Data.Length)
                {
                    return null;
                }
                int optionCode = GetWord(currOptionRef);
                if (optionCode == 2166)
                {
                    if (currOptionRef + 4 > Data.Length)
                    {
                        return null;
                    }
                    return Data[currOptionRef + 3] == 1;
                }

                return null;
            }

            return null;
        }

        public TPlotEmptyCells? PlotEmptyCells()
        {
            if (ChainType != 5)
            {
                return null;
            }

            long optionCount = GetCardinal(52);
            if (optionCount > Data.Length)
            {
                return null;
            }

            long optionLength = 0;
            int num3 = 56;
            // optionLength counts consumed bytes against the total read at offset 52, and num3 is
            // the read position; each known code advances both by that option's size.
            while (optionLength < optionCount)
            {
                if (num3 + 2 > Data.Length)
                {
                    return null;
                }
                int optionCode = GetWord(num3);
                int num5;
                int num6;
                switch (optionCode)
                {
                    case 0x827:
                    case 0x828:
                        if (num3 + 4 > Data.Length)
                        {
                            return null;
                        }
                        // The size is the length word plus 2; for example, a length word of 6
                        // advances 8 bytes.
                        num5 = GetWord(num3 + 2) + 2;
                        optionLength += num5;
                        num3 += num5;
                        break;

                    case 0x82a:
                        if (num3 + 4 > Data.Length)
                        {
                            return null;
                        }
                        // Two bytes per counted item plus a four-byte head; for example, 3 items
                        // advance 10 bytes.
                        num6 = (GetWord(num3 + 2) * 2) + 4;
                        optionLength += num6;
                        num3 += num6;
                        break;

                    case 0x82b:
                        if (num3 + 6 > Data.Length)
                        {
                            return null;
                        }
                        // The word after the code decides the answer; values other than 0 or 1
                        // skip this six-byte option and keep scanning.
                        switch (GetWord(num3 + 2))
                        {
                            case 0:
                                return TPlotEmptyCells.Gaps;

                            case 1:
                                return TPlotEmptyCells.Connect;

                            default:
                                optionLength += 6;
                                num3 += 6;
                                break;
                        }
                        break;

                    case 0x88d:
                        optionLength += 2;
                        num3 += 2;
                        break;

                    case 0x88e:
                        optionLength += 4;
                        num3 += 4;
                        break;

                    // An unrecognised code has no known size, so scanning stops with null.
                    default:
                        return null;
                }
            }

            return null;
        }
    }
}
