/*
 * Names codes from 0x0001 to 0x00E0 with explicit values. The members are not sorted by value, and
 * no two members share a value.
 */
namespace FlexCel.XlsAdapter
{
    internal enum Pxl
    {
        BLANK = 0x0001,
        BOF = 0x0009,
        BOOLERR = 0x0005,
        BOUNDSHEET = 0x0085,
        COLINFO = 0x007D,
        DEFAULTROWHEIGHT = 0x0025,
        DEFCOLWIDTH = 0x0055,
        EOF = 0x000A,
        FILEPASS = 0x002F,
        FONT = 0x0031,
        xFORMAT = 0x001E,
        FORMULA = 0x0006,
        LABEL = 0x0004,
        NAME = 0x0018,
        NUMBER = 0x0003,
        PANE = 0x41,
        ROW = 0x0008,
        SELECTION = 0x001D,
        STRING = 0x0007,
        WINDOW1 = 0x003D,
        WINDOW2 = 0x003E,
        XF = 0x00E0,
        CODEPAGE = 0x0042,
        COUNTRY = 0x008c
    }
}
