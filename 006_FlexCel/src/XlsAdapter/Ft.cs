/*
 * Named codes for the Ft enum. End is 0 and the rest run from 0x04 to 0x15, leaving 0x01 to 0x03
 * unassigned.
 */
namespace FlexCel.XlsAdapter
{
	enum Ft
	{
        End = 0x00,
        Macro = 0x04,
        Button = 0x05,
        Gmo = 0x06,
        Cf = 0x07,
        PioGrbit = 0x08,
        PictFmla = 0x09,
        Cbls = 0x0a,
        Rbo = 0x0b,
        Sbs = 0x0C,
        Nts = 0x0D,
        SbsFmla = 0x0E,
        GboData = 0x0F,
        EdoData = 0x10,
        RboData = 0x11,
        CblsData = 0x12,
        LbsData = 0x13,
        CblsFmla= 0x14,
		Cmo = 0x15
		

	}
}
