/*
 * Holds a cell string directly in memory instead of as raw record bytes. It can report its value
 * and a numeric weight, but it cannot be saved, because both save methods throw ErrInvalidCall.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal sealed class TxLabelRecord : TCellRecord
    {
        string Value;

        internal TxLabelRecord(string aValue)
        {
            Value = aValue;
        }

        internal override int GetId
        {
            get { return xlr.LABEL; }
        }


        internal override byte GetPxlId()
        {
            return (byte)oe.LABEL;
        }

        internal override object GetValue(ICellList Cells, ref TWState WState)
        {
            return Value; 
        }

        internal override double GetNumericValue(out TCellType CellType, out TFlxFormulaErrorValue Err)
        {
            CellType = TCellType.String;
            Err = TFlxFormulaErrorValue.ErrNA;
            // Null or empty text gives 0.0 and any other text 1.0, the same result the byte-based
            // label records give.
            return string.IsNullOrEmpty(Value)? 0.0: 1.0;
        }

        internal override void SaveToXlsx(TOpenXmlWriter DataStream, int Row, TCellList CellList, TXlsxSaveData SaveData)
        {
            // Writing to xlsx is rejected, so such a cell has to be turned into another record
            // type before it is saved.
            FlxMessages.ThrowException(FlxErr.ErrInvalidCall);
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
            FlxMessages.ThrowException(FlxErr.ErrInvalidCall);
        }
    }
}
