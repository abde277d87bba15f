/*
 * Represents a cell holding a plain string, kept as the raw record bytes and read from offset 6
 * when needed. GetValue and SaveToXlsx both parse that string through TExcelString. The binary
 * save copies the bytes from offset 6 unchanged, so the string is never re-encoded on a round
 * trip.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
 internal sealed class TLabelRecord: TCellRecord
    {
        byte[] Data;

        #region Constructors
        internal TLabelRecord(byte[] aData)
            :base(aData)
        {
            Data = aData;
        }

        #endregion

        #region Abstract Members

        /// <summary>
        /// Gets the record Id of this record.
        /// </summary>
        internal override int GetId {
            get {return xlr.LABEL;}
        }

        internal override byte GetPxlId()
        {
            return (byte)oe.LABEL;
        }

        internal override object GetValue(ICellList Cells, ref TWState WState)
        {
            TxBaseRecord Rec = new TxBaseRecord(GetId, Data, null);
            int Pos = 6;
            // Pos starts at 6, where TExcelString reads a 16-bit length prefix and then the text;
            // only the decoded text is returned, as a plain string.
            TExcelString Res = new TExcelString(TStrLenLength.Bit16, ref Rec, ref Pos);
            return Res.Data; 
        }

        internal override double GetNumericValue(out TCellType CellType, out TFlxFormulaErrorValue Err)
        {
            CellType = TCellType.String;
            Err = TFlxFormulaErrorValue.ErrNA;
            // Yields 0.0 when the stored length is zero and 1.0 otherwise, so an empty label
            // counts as zero and any other text as one.
            return StrOps.GetStrLen(false, Data, 6, false, 0) == 0? 0.0: 1.0;
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
            Workbook.Write(Data, 6, Data.Length - 6); //Save data with original format.
        }

        internal override int TotalSizeNoHeaders()
        {
            // Adds the string bytes after offset 6, the same span SaveToStream writes, to the size
            // the base reports.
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
