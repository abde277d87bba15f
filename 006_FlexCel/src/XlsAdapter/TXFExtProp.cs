/*
 * Pairs a property kind with raw bytes. TXFExtType values run from 4 to 15, skipping 12, so 0 has
 * no name.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	enum TXFExtType{
		CellFgColor = 4,
		CellBgColor = 5,
		CellGradient = 6,
		TopBorderColor = 7,
		BottomBorderColor = 8,
		LeftBorderColor = 9,
		RightBorderColor = 10,
        DiagBorderColor = 11,
        TextColor = 13,
        FontScheme = 14,
        Indent = 15,
    }

	struct TXFExtProp{

		internal TXFExtType PropType;
		internal byte[] Data;
	}
}
