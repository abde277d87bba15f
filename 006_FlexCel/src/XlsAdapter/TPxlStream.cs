/*
 * Writes raw bytes, little-endian 16-bit values and UTF-16 strings prefixed by their code-unit
 * count to a wrapped stream, while TPxlSaveData holds workbook globals for saving, exposing the
 * workbook as the palette and mapping cell XF indexes.
 */
using System;
using System.IO;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
  internal class TPxlStream
  {
    [Borrower]
    internal Stream St;
    internal TPxlStream(Stream aSt)
    {

      St = aSt;
    }

    internal void WriteByte(byte data)
    {
      St.WriteByte(data);
    }

    internal void Write(byte[] data, int Start, int Count)
    {
      St.Write(data, Start, Count);
    }

    internal void Write16(ushort data)
    {
      // Low byte first, so 0x1234 is written as 0x34 then 0x12.
      St.Write(new byte[] {(byte)(data & 255), (byte)((data >> 8) & 255)}, 0, 2);
    }

    internal void WriteString8(string s)
    {
      byte[] st = Encoding.Unicode.GetBytes(s);
      // The prefix counts UTF-16 code units, and more than 255 throws OverflowException before any
      // string byte is written.
      St.WriteByte(checked((byte)(st.Length / 2)));
      St.Write(st, 0, st.Length);
    }

    internal void WriteString16(string s)
    {
      byte[] st = Encoding.Unicode.GetBytes(s);
      Write16(checked((ushort) (st.Length / 2)));
      St.Write(st, 0, st.Length);
    }

  }

  internal class TPxlSaveData
  {
    [Borrower]
    internal TWorkbookGlobals Globals;

    internal TPxlSaveData(TWorkbookGlobals aGlobals)
    {
      Globals = aGlobals;
    }

    internal IFlexCelPalette Palette
    {
        get
        {
          return Globals == null? null: Globals.Workbook;
        }
    }

    internal ushort GetBiff8FromCellXF(int XF)
    {
      // Negative or too-large indexes fall back to XF 0.
      if (XF < 0 || XF > Globals.CellXF.Count) XF = 0;
      return checked((ushort)XF);
    }

  }
}
