/*
 * A small value type that pairs one record with its column and XF index, packed into a single
 * uint. Sheet code asks it for the record's type, value and size. It writes the record to BIFF8,
 * pixel or xlsx streams, passing its own column and XF where the record needs them. Changes never
 * edit a TCell in place: ChangeXF, ChangeCol, IncCol and Clone each build a new struct around the
 * same record or a cloned one.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    using XFT = System.UInt16;

    #region TCell
    internal struct TCell
    {
#region Variables
        /// <summary>
        /// Column sits in bits 16-29 and XF in bits 0-15. For example, column 3 with XF 15 is
        /// stored as 0x0003000F.
        /// </summary>
        private uint ColAndXF;
        private TBaseRowColRecord Value;
#endregion

#region Creators
        public TCell(int aCol, int aXF, TBaseRowColRecord aValue)
        {
            // Only 14 bits of the column survive the mask, so columns range from 0 to 16383. The
            // XF keeps 16 bits.
            ColAndXF = (uint)(((UInt16)aCol & 0x3fff) << 16 | (ushort)aXF & 0xffff);
            Value = aValue;
        }

        /// <summary>
        /// A sentinel that IsEmpty recognises by its packed column/XF pair or by its null record.
        /// </summary>
        public static TCell Empty = new TCell(XlsConsts.MaxCol, XlsConsts.MaxXFDefs, null);
        #endregion


#region Public

        public int Col
        {
            get
            {
                return (int)((ColAndXF >> 16) & 0x3fff);
            }
        }

        public int XF
        {
            get
            {
                return (int)((ColAndXF) & 0xffff);
            }
        }

        public TFormulaRecord AsFormula
        {
            get
            {
                return Value as TFormulaRecord;
            }
        }

        /// <summary>
        /// A hard cast, unlike AsFormula and AsLabel: a record of another type throws rather than
        /// returning null.
        /// </summary>
        public TNoteRecord AsNote
        {
            get
            {
                return (TNoteRecord) Value;
            }
        }

        private TCellRecord AsCell
        {
            get
            {
                return (TCellRecord) Value;
            }
        }

        public TSSTEntry AsLabel
        {
            get
            {
                return Value as TSSTEntry;
            }
        }

        public bool IsCell
        {
            get
            {
                return Value is TCellRecord;
            }
        }

        public bool IsBlank
        {
            get
            {
                return Value is TBlankRecord;
            }
        }

        public bool IsRK
        {
            get
            {
                return Value is TRKRecord;
            }
        }

        #endregion

        /// <summary>
        /// The clone keeps the packed column and XF and copies only the record.
        /// </summary>
        internal TCell Clone(TSheetInfo SheetInfo)
        {
            return new TCell { ColAndXF = ColAndXF, Value = (TBaseRowColRecord)TBaseRecord.Clone(Value, SheetInfo)};
        }

        internal TCell Clone(TSheetInfo SheetInfo, int DestCol)
        {
            return new TCell(DestCol, XF, (TBaseRowColRecord)TBaseRecord.Clone(Value, SheetInfo));
        }

        internal TCell Clone(TSheetInfo SheetInfo, int DestCol, int DestXF)
        {
            return new TCell(DestCol, DestXF, (TBaseRowColRecord)TBaseRecord.Clone(Value, SheetInfo));
        }

        internal static TCell CreateBlank(int aCol, int aXF)
        {
            return new TCell(aCol, aXF, TBlankRecord.Instance);
        }

        internal TCell ChangeXF(int aXF)
        {
            return new TCell(Col, aXF, Value);
        }

        internal TCell ChangeCol(int aCol)
        {
            return new TCell(aCol, XF, Value);
        }

        internal TCell IncCol(int Count)
        {
            // The addition is checked, so an int overflow throws. The constructor still masks the
            // result to 14 bits.
            return new TCell(checked(Col + Count), XF, Value);
        }

        /// <summary>
        /// Checks the row and column ranges first. A NaN value is written as a BLANK record instead
        /// of its own record.
        /// </summary>
        internal void SaveToStream (IDataStream Workbook,  TSaveData SaveData, int Row, int SaveXF)
        {
            Biff8Utils.CheckRow(Row);
            Biff8Utils.CheckCol(Col);

            if (Value.IsNaN)
            {
                WriteNaN(Workbook, SaveData, Row, SaveXF);
                return;
            }

            Workbook.WriteHeader((ushort)Value.GetId, (ushort)Value.TotalSizeNoHeaders());
            // Row in the low word, column in the high one. For example, row 5, column 2 gives 5 +
            // 2*65536 = 131077.
            Workbook.Write32((ushort)Row + (ushort)Col*(uint)65536);
            // The SaveXF mode picks the cell's mapped XF or the default XF. Any other mode writes
            // no XF word, and the record continues directly with the value data.
            if (SaveXF == Biff8Utils.SaveAsXF) Workbook.Write16(SaveData.GetBiff8FromCellXF(XF));
            else if (SaveXF == Biff8Utils.SaveAsDefaultXF) Workbook.Write16(Biff8Utils.DefXF);

            Value.SaveToStream(Workbook, SaveData, Row);
        }

        /// <summary>
        /// Writes a 6-byte BLANK record: row, column, then an XF word. Unlike SaveToStream, it
        /// writes a zero word for any other mode, so the size always matches the declared 6.
        /// </summary>
        private void WriteNaN(IDataStream Workbook, TSaveData SaveData, int Row, int SaveXF)
        {
            Workbook.WriteHeader(513, 6); //BLANK
            Workbook.Write32((ushort)Row + (ushort)Col*(uint)65536);
            if (SaveXF == Biff8Utils.SaveAsXF) Workbook.Write16(SaveData.GetBiff8FromCellXF(XF));
            else if (SaveXF == Biff8Utils.SaveAsDefaultXF) Workbook.Write16(Biff8Utils.DefXF);
            else Workbook.Write16(Biff8Utils.Zero16);
        }

        /// <summary>
        /// Rows above 0xffff are rejected. Columns above 0xff are rejected only for a non-empty
        /// cell.
        /// </summary>
        internal bool PxlRecordIsValid(int Row)
        {
            if (Row > 0xffff
                || (!IsEmpty && Col > 0xff)) return false;
            return true;
        }

        /// <summary>
        /// Cells that fail PxlRecordIsValid are skipped without writing anything. Formulas write
        /// their own layout, which includes column and XF. Other cells write an id byte and a
        /// 16-bit row, an optional column byte, an optional XF, and then their data.
        /// </summary>
        internal void SaveToPxl(TPxlStream PxlStream, int Row, TPxlSaveData SaveData, bool SaveCol, int SaveXF)
        {
            if (!PxlRecordIsValid(Row))
            {
                return;
            }

            if (Value.GetPxlId() == TExcelPixelTokens.Formula)
            {
                ((TFormulaRecord)Value).SaveToPxl(PxlStream, Row, Col, XF, SaveData);
            }
            else
            {
                PxlStream.WriteByte(Value.GetPxlId());       // ***** Cell Header
                PxlStream.Write16(checked((ushort)Row));//      ' Row Index
                if (SaveCol) PxlStream.WriteByte(checked((byte)Col));  //  ' Column Index

                if (SaveXF == Biff8Utils.SaveAsXF)PxlStream.Write16(SaveData.GetBiff8FromCellXF(XF));

                Value.SaveToPxl(PxlStream, Row, SaveData);
            }
        }

        /// <summary>
        /// SaveFirstMul, SaveMidMul and SaveLastMul let several adjacent cells share one joined
        /// record. The first call writes the row, column and total size, the middle calls add each
        /// cell's part, and the last call writes the closing column. They must run in that order.
        /// </summary>
        internal void SaveFirstMul(IDataStream Workbook, TSaveData SaveData, int Row, int JoinedRecordSize)
        {
            AsCell.SaveFirstMul(Workbook, SaveData, Row, Col, XF, JoinedRecordSize);
        }

        internal void SaveMidMul(IDataStream Workbook, TSaveData SaveData)
        {
            AsCell.SaveMidMul(Workbook, XF, SaveData);
        }

        internal void SaveLastMul(IDataStream Workbook, TSaveData SaveData)
        {
            AsCell.SaveLastMul(Workbook, Col, XF, SaveData);
        }

        public bool IsEmpty
        {
            // True for the Empty sentinel's packed value or for any cell without a record.
            get { return ColAndXF == XlsConsts.MaxCol*65536 + XlsConsts.MaxXFDefs || Value == null; }
        }

        internal void ArrangeCopyRange(TXlsCellRange SourceRange, int Row, int RowOffset, int ColOffset, TSheetInfo SheetInfo)
        {
            Value.ArrangeCopyRange(SourceRange, Row, RowOffset, ColOffset, SheetInfo);
        }

        internal void FreeRec()
        {
            Value.FreeRec();
        }

        internal int TotalSize()
        {
            return Value.TotalSize();
        }

        internal int TotalSizeNoHeaders()
        {
            return Value.TotalSizeNoHeaders();
        }

        internal bool AllowCopyOnOnlyFormula
        {
            get {return Value.AllowCopyOnOnlyFormula;}
        }

        public bool HasValue
        {
            get { return Value != null; }
        }

        public bool NullValue
        {
            get { return Value == null; }
        }

        /// <summary>
        /// AsCell is a hard cast, so these accessors need a TCellRecord, and a note or other record
        /// throws.
        /// </summary>
        [return: Alias("TCellValue")]
        internal object GetValue(ICellList aCellList, ref TWState WState)
        {
            return AsCell.GetValue(aCellList, ref WState);
        }

        internal double GetNumericValue(out TCellType CellType, out TFlxFormulaErrorValue Err)
        {
            return AsCell.GetNumericValue(out CellType, out Err);
        }

        internal void SaveToXlsx(TOpenXmlWriter DataStream, int Row, TCellList CellList, TXlsxSaveData SaveData)
        {
            AsCell.SaveToXlsx(DataStream, Row, CellList, SaveData);
        }

        internal int TotalSizeFirst()
        {
            return AsCell.TotalSizeFirst();
        }

        internal int TotalSizeMid()
        {
            return AsCell.TotalSizeMid();
        }

        internal int TotalSizeLast()
        {
            return AsCell.TotalSizeLast();
        }

        public bool IsxLabel()
        {
            return Value.GetId == TExcelTokens.Lbl;
        }

    }
    #endregion
}
