/*
 * Reads and writes the records that describe user-editable protected ranges, converting between
 * raw record bytes and TProtectedRange. GetProtectedRange reads the parts in order while threading
 * one offset. ReadRanges sets that offset past the range list, ReadPassHash reads relative to it,
 * ReadName moves it past the name, and ReadSecurityDescriptor takes the bytes that remain.
 * Biff8Size computes the saved size, and SaveRecord writes the fields back, converting the
 * password hash from hex text.
 */
using System;
using FlexCel.Core;
using System.Globalization;

namespace FlexCel.XlsAdapter
{
    internal class TSheetProtectUserRangesRecord : TNotStorableRecord
    {
        public TSheetProtectUserRangesRecord()
        {
        }

        /// <summary>
        /// Matches only when the word at offset 0 is 432 and the word at offset 11 is 2056.
        /// </summary>
        internal static bool IsProtectUserRangeRecord(byte[] adata)
        {
            if (BitOps.GetWord(adata, 0) != 432) return false;
            return BitOps.GetWord(adata, 11) == 2056;
        }

        internal static TProtectedRange GetProtectedRange(byte[] adata, TContinueRecord continues)
        {
            TProtectedRange p = new TProtectedRange();
            // The starting 24 is overwritten, because ReadRanges always assigns tpos through its
            // out parameter.
            int tpos = 24;
            p.Ranges = ReadRanges(adata, continues, out tpos);
            p.PasswordHash = ReadPassHash(adata, continues, tpos);
            // ReadName must run before ReadSecurityDescriptor, since it is the step that moves
            // tpos past the name.
            p.Name = ReadName(adata, continues, ref tpos);
            p.SecurityDescriptorXLS = ReadSecurityDescriptor(adata, continues, tpos);
            return p;
        }

        private static TXlsCellRange[] ReadRanges(byte[] adata, TContinueRecord continues, out int tpos)
        {
            // The range count is the word at offset 18, and entries start at offset 22, 8 bytes
            // each. The words at +2 and +6 go through the Biff8 row and column expansion.
            int count = BitOps.GetWord(adata, 18);
            TXlsCellRange[] ranges = new TXlsCellRange[count];
            for (int i = 0; i < count; i++)
            {
                int ax = 22 + i * 8;
                ranges[i] = new TXlsCellRange(BitOps.GetWord(adata, ax), BitOps.GetWord(adata, ax + 4), Biff8Utils.ExpandBiff8Row(BitOps.GetWord(adata, ax + 2)), Biff8Utils.ExpandBiff8Col(BitOps.GetWord(adata, ax + 6)));
            }

            // Resume offset past the range list: 20 plus 8 per range, e.g. two ranges give 36.
            tpos = 20 + count * 8;
            return ranges;
        }

        private static string ReadPassHash(byte[] adata, TContinueRecord continues, int tpos)
        {
            // The hash is a 32-bit value 6 bytes after tpos. Zero gives null; any other value
            // becomes lowercase hex without leading zeros, so 0x1A2B becomes "1a2b".
            long hash = BitOps.GetCardinal(adata, tpos + 6);
            if (hash == 0) return null;
            return string.Format(CultureInfo.InvariantCulture, "{0:x}", hash);
        }

        private static string ReadName(byte[] adata, TContinueRecord continues, ref int tpos)
        {
            // The name starts 10 bytes after tpos, and tpos then advances by the count that
            // GetSimpleString reports.
            tpos += 10;
            string s;
            long charsRead;
            StrOps.GetSimpleString(true, adata, tpos, false, 0, out s, out charsRead);
            tpos += (int)charsRead;
            return s;
        }

        private static byte[] ReadSecurityDescriptor(byte[] adata, TContinueRecord continues, int tpos)
        {
            // When no bytes remain after the name, the result is null rather than an empty array.
            if ((tpos >= adata.Length ? 1 : 0) != 0)
                return null;

            byte[] result = new byte[adata.Length - tpos];
            Array.Copy(adata, tpos, result, 0, result.Length);
            return result;
        }

        internal static int Biff8Size(TProtectedRange protectedRange)
        {
            TExcelString expandedName = new TExcelString(TStrLenLength.ssTwoBytes, protectedRange.Name, null, isShortString: true);
            int ranges = protectedRange.Ranges == null ? 0 : protectedRange.Ranges.Length;
            int rangesSize = protectedRange.SecurityDescriptorXLS == null ? 0 : protectedRange.SecurityDescriptorXLS.Length;
            // Worked size: two ranges, a name whose encoded size is 10 and no descriptor give 32 +
            // 16 + 8 + 10 = 66.
            return 32 + ranges * 8 + 8 + expandedName.TotalSize() + rangesSize;
        }

        internal static void SaveRecord(IDataStream DataStream, TProtectedRange protectedRange)
        {
            byte[] zeros = new byte[4];
            DataStream.WriteHeader(2151, (ushort)(Biff8Size(protectedRange) - 4));
            DataStream.Write32(2151);
            DataStream.Write(zeros, 4);
            DataStream.Write16(7);
            DataStream.Write(zeros, 4);
            int ranges = protectedRange.Ranges == null ? 0 : protectedRange.Ranges.Length;
            DataStream.Write16((ushort)ranges);
            DataStream.Write(zeros, 2);
            if (protectedRange.Ranges != null)
            {
                for (int i = 0; i < protectedRange.Ranges.Length; i++)
                {
                    // Top and left are only checked before writing, while bottom and right are
                    // checked and contracted to their Biff8 form, matching the words that
                    // ReadRanges expands.
                    Biff8Utils.CheckRow(protectedRange.Ranges[i].Top);
                    DataStream.Write16((ushort)protectedRange.Ranges[i].Top);
                    DataStream.Write16((ushort)Biff8Utils.CheckAndContractBiff8Row(protectedRange.Ranges[i].Bottom));
                    Biff8Utils.CheckCol(protectedRange.Ranges[i].Left);
                    DataStream.Write16((ushort)protectedRange.Ranges[i].Left);
                    DataStream.Write16((ushort)Biff8Utils.CheckAndContractBiff8Col(protectedRange.Ranges[i].Right));
                }
            }
            int rangesSize = protectedRange.SecurityDescriptorXLS == null || protectedRange.SecurityDescriptorXLS.Length == 0 ? 4 : 8;
            DataStream.Write32(rangesSize);
            // The hash text is parsed back as hex, the inverse of ReadPassHash. Null or empty text
            // writes 0, and text that is not hex makes uint.Parse throw.
            uint hash = string.IsNullOrEmpty(protectedRange.PasswordHash) ? 0u : uint.Parse(protectedRange.PasswordHash, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            DataStream.Write32(hash);
            TExcelString expandedName = new TExcelString(TStrLenLength.ssTwoBytes, protectedRange.Name, null, isShortString: true);
            byte[] titleBuf = new byte[expandedName.TotalSize()];
            expandedName.CopyToPtr(titleBuf, 0);
            DataStream.Write(titleBuf, titleBuf.Length);

            if (protectedRange.SecurityDescriptorXLS != null)
            {
                DataStream.Write(protectedRange.SecurityDescriptorXLS, protectedRange.SecurityDescriptorXLS.Length);
            }

        }
    }
}
