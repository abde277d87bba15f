/*
 * Pairs two cell ranges, ArrayRange and TableRange, in one value-type struct.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    struct TArrayAndTableFmlaData
    {
        internal TXlsCellRange ArrayRange;

        internal TXlsCellRange TableRange;
    }
}
