/*
 * Represents a cell with rich text, kept as raw record bytes: a string with a 16-bit length at
 * offset 6, followed by a table of formatting runs. GetValue decodes both parts into a
 * TRichString. The binary save copies the bytes from offset 6 unchanged, and the xlsx save writes
 * the parsed string as an inline string.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
 internal sealed class TRStringRecord: TCellRecord
    {
        byte[] Data;

        #region Constructors
        internal TRStringRecord(byte[] aData)
        {
            Data = aData;
        }

        #endregion

        #region Abstract Members

        /// <summary>
        /// Gets the record Id of this record.
        /// </summary>
        internal override int GetId {
            get {return xlr.RSTRING;}
        }

        internal override byte GetPxlId()
        {
            return (byte)oe.LABEL;
        }

        internal override object GetValue(ICellList Cells, ref TWState WState)
        {
            TxBaseRecord Rec = new TxBaseRecord(GetId, Data, null);
            int CChar = 6;
            // CChar starts at 6, and TExcelString advances it past the string, so the next read
            // lands on the run count.
            TExcelString Res = new TExcelString(TStrLenLength.Bit16, ref Rec, ref CChar);
            byte[] B = new byte[2];
            BitOpsXls.ReadMem(ref Rec, ref CChar, B);
            // The run count is a 16-bit word, and each run then takes two more words, its first
            // character and its font index; a count of 3 reads 12 more bytes.
            TRTFRun[] R = new TRTFRun[BitOps.GetWord(B, 0)];
            
            for (int i = 0; i < R.Length; i++)
            {
                BitOpsXls.ReadMem(ref Rec, ref CChar, B);
                R[i].FirstChar = BitOps.GetWord(B, 0);
                BitOpsXls.ReadMem(ref Rec, ref CChar, B);
                R[i].FontIndex = BitOps.GetWord(B, 0);
            }

            // Font indexes are resolved against the workbook reached through Cells.Globals, so
            // Cells must provide its globals here.
            return new TRichString(Res.Data, R, Cells.Globals.Workbook); 
        }

        internal override double GetNumericValue(out TCellType CellType, out TFlxFormulaErrorValue Err)
        {
            CellType = TCellType.String;
            Err = TFlxFormulaErrorValue.ErrNA;
            // Same rule as a plain label: an empty string gives 0.0 and any other text gives 1.0.
            return StrOps.GetStrLen(false, Data, 6, false, 0) == 0? 0.0: 1.0;
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
            Workbook.Write(Data, 6, Data.Length - 6); //Save data with original format.
        }

        internal override int TotalSizeNoHeaders()
        {
            return base.TotalSizeNoHeaders() + Data.Length - 6;
        }

        internal override void SaveToXlsx(TOpenXmlWriter DataStream, int Row, TCellList CellList, TXlsxSaveData SaveData)
        {
            TxBaseRecord Rec = new TxBaseRecord(GetId, Data, null);
            int Pos = 6;
            TExcelString Str = new TExcelString(TStrLenLength.Bit16, ref Rec, ref Pos);

            DataStream.WriteAtt("t", "inlineStr");
            DataStream.WriteStartElement("is");

            DataStream.WriteRichText(Str, CellList.Workbook, SaveData.ConvertIndexedColorsToRGB);
            DataStream.WriteEndElement();
        }
        #endregion
    }
}
