/*
 * Represents one sheet row: its height, default XF, outline level, and the hidden, collapsed and
 * custom flags. Most flags sit in the single byte OptionFlags1. Thick-border, phonetic, autofit
 * and merged-cell marks live in a separate flag set, and XFPlusFlags packs the first three into
 * the saved XF word. Rows are written only through the overload that takes a column span. The
 * plain SaveToStream override throws. Autofit limits and KeepTogether live only in memory and are
 * never written.
 */
using System;
using FlexCel.Core;
using XFT = System.UInt16;

namespace FlexCel.XlsAdapter
{
    #region TRowRecord
    internal class TRowRecord : TBaseRowColRecord
    {

        #region Variables
        internal UInt16 FHeight;
        internal UInt16 Reserved;
        /// <summary>
        /// Bits 0-3 hold the outline level, 0x10 collapsed, 0x20 hidden, 0x40 custom height and
        /// 0x80 custom XF.
        /// </summary>
        private byte OptionFlags1;
        private int FXF;

        private TRowRecordBoolFlags BoolFlags;

        internal TFutureStorage FutureStorage;
        #endregion
        #region Not saved/read from file

        internal double AutofitAdjustment;
        internal int AutofitAdjustmentFixed; //-1= >0 DifferentFonts, 0=0 AllFonts in same height.
        internal int MinHeight;      //For autofitting rows. Minimum allowed Height.
        internal int MaxHeight;      //For autofitting rows. Maximum allowed Height. Set it to <= 0 to ignore it.
        internal int KeepTogether;   //for sheet formatting. Will stop page breaks form hapenning inside the next n rows.
        #endregion

        #region Creators
        internal TRowRecord(int aXF, bool CustomXF, int aHeight, bool CustomHeight,
            bool Collapsed, bool Hidden, int OutlineLevel, bool aPhonetic, bool aThickTop, bool aThickBot)
        {
            // An XF outside MinXF..MaxXFDefs, or one not marked custom, falls back to OneXF.
            if (aXF < XlsConsts.MinXF || aXF > XlsConsts.MaxXFDefs || !CustomXF) FXF = XlsConsts.OneXF;
            else FXF = aXF;

            // The height is clamped to MinRowHeight..MaxRowHeight and then goes through the Height
            // setter.
            if (aHeight < XlsConsts.MinRowHeight) Height = XlsConsts.MinRowHeight;
            else if (aHeight > XlsConsts.MaxRowHeight) Height = (UInt16)XlsConsts.MaxRowHeight;
            else Height = (UInt16)aHeight;

            OptionFlags1 = (byte)((Collapsed? 0x10 : 0) | (Hidden? 0x20: 0)
                | (CustomHeight? 0x40: 0) | (CustomXF? 0x80: 0));

            // Must follow the OptionFlags1 assignment, because it keeps the upper four bits
            // already set there.
            SetRowOutlineLevel(OutlineLevel);
            ThickTop = aThickTop;
            ThickBottom = aThickBot;
            Phonetic = aPhonetic;
        }


        /// <summary>
        /// FXF starts at OneXF, but the XF getter still returns DefXF because the 0x80 bit stays
        /// clear.
        /// </summary>
        internal TRowRecord(int DefaultHeight, bool IsAutomatic)
        {
            Height = (ushort)DefaultHeight;
            OptionFlags1 = IsAutomatic? (byte)0x40: (byte)0x00;
            FXF = XlsConsts.OneXF;
        }

        #endregion

        private void SetBoolFlag(TRowRecordBoolFlags bf, bool value)
        {
            if (value) BoolFlags |= bf;
            else BoolFlags &= ~bf;
        }

        internal bool ThickTop
        {
            get {return (BoolFlags & TRowRecordBoolFlags.ThickTop) > TRowRecordBoolFlags.None;}
            set {SetBoolFlag(TRowRecordBoolFlags.ThickTop, value);}
        }

        internal bool ThickBottom
        {
            get {return (BoolFlags &TRowRecordBoolFlags.ThickBottom) > TRowRecordBoolFlags.None;}
            set {SetBoolFlag(TRowRecordBoolFlags.ThickBottom, value);}
        }

        internal bool Phonetic
        {
            get {return (BoolFlags & TRowRecordBoolFlags.Phonetic) > TRowRecordBoolFlags.None;}
            set {SetBoolFlag(TRowRecordBoolFlags.Phonetic, value);}
        }

        internal bool MarkForAutofit
        {
            get {return (BoolFlags & TRowRecordBoolFlags.MarkForAutofit) > TRowRecordBoolFlags.None;}
            set {SetBoolFlag(TRowRecordBoolFlags.MarkForAutofit, value);}
        }

        internal bool HasMergedCell
        {
            get {return (BoolFlags & TRowRecordBoolFlags.HasMergedCell) > TRowRecordBoolFlags.None;}
            set {SetBoolFlag(TRowRecordBoolFlags.HasMergedCell, value);}
        }

        internal override int GetId
        {
            get {return XlsConsts.ROW;}
        }

        /// <summary>
        /// Without the 0x80 bit the stored FXF is ignored and DefXF is reported. Setting a value
        /// turns the bit on.
        /// </summary>
        internal int XF
        {
            get
            {
                if (IsFormatted()) return FXF;
                return XlsConsts.DefXF;
            }
            set
            {
                OptionFlags1 |= 0x80;
                FXF = value;
            }
        }

        internal UInt16 Height
        {
            get
            {
                return FHeight;
            }
            // Clamps to 1..MaxRowHeight. For example, 0 becomes 1.
            set
            {
                if (value > XlsConsts.MaxRowHeight) value = (UInt16)XlsConsts.MaxRowHeight;
                if (value < 1) value = 1;
                FHeight = value;
            }
        }

        internal void ManualHeight()
        {
            OptionFlags1 |= 0x40;
        }

        internal void AutoHeight()
        {
            OptionFlags1 &= 0xBF;
        }

        /// <summary>
        /// Rows at outline level 0 are never touched. Take level 2. A row at level 3 gets the
        /// collapsed bit, and if it is a node, the mode decides whether it is hidden. A node at
        /// level 1 loses collapsed and gains hidden. Any other row below the level has both bits
        /// cleared.
        /// </summary>
        internal void Collapse(int level, TCollapseChildrenMode CollapseChildren, bool IsNode)
        {
            int rowLevel = GetRowOutlineLevel();
            if (rowLevel == 0) return;
            bool above = rowLevel >= level;
            if (above)
            {
                OptionFlags1 |= 0x10;
                if (IsNode)
                {
                    if (CollapseChildren == TCollapseChildrenMode.Hide) OptionFlags1 |= 0x20;
                    if (CollapseChildren == TCollapseChildrenMode.Visible) OptionFlags1 &= 0xDF;
                }
            }
            else
            {
                if (IsNode && rowLevel == level - 1) OptionFlags1 = (byte)((OptionFlags1 & 0xEF) | 0x20);   //if node, we need to expand it to show the expanding button, and hide its children.
                else OptionFlags1 = (byte)(OptionFlags1 & 0xEF & 0xDF);
            }
        }

        internal void Hide(bool Value)
        {
            if (Value) OptionFlags1 |= 0x20;
            else OptionFlags1 &= 0xDF;
        }

        internal bool IsAutoHeight()
        {
            return (OptionFlags1 & 0x40) == 0x00;
        }

        internal bool IsCollapsed()
        {
            return (OptionFlags1 & 0x10)== 0x10;
        }

        internal bool IsHidden()
        {
            return (OptionFlags1 & 0x20)== 0x20;
        }

        internal bool IsFormatted()
        {
            return (OptionFlags1 & 0x80) == 0x80;
        }

        /// <summary>
        /// A row counts as modified if it has a custom height, if its hidden bit differs from
        /// DefaultIsZero, or if its height differs from the default. For example, height 255
        /// against default 255, not hidden and DefaultIsZero false, with 0x40 clear, gives false.
        /// </summary>
        internal bool IsModified(int DefaultRowHeight, bool DefaultIsZero)
        {
            bool h0 = (OptionFlags1 & 0x20) > 0;
            bool dh0 = (DefaultIsZero != h0);
            return ((OptionFlags1 & 0x40) > 0 || dh0 || Height != DefaultRowHeight); //Automatic, Hidden, UnSynced.
        }

        internal int GetOptions()
        {
            return (UInt16)(OptionFlags1 | 0x00/*reserved. always 0*/);
        }

        internal void SetOptions(int value)
        {
            OptionFlags1 = (byte)(value & 0xff);
        }

        /// <summary>
        /// Keeps the upper flag bits and stores only the low four bits of Level, so 17 becomes 1.
        /// </summary>
        internal void SetRowOutlineLevel(int Level)
        {
            OptionFlags1 = (byte)((OptionFlags1 & 0xf0) | (Level & 0x0f));
        }

        internal int GetRowOutlineLevel()
        {
            return OptionFlags1 &0x0f;
        }

        /// <summary>
        /// Limits the saved span to aMinCol..aMaxCol+1, with the end one past the last column. For
        /// example, aMinCol 2, aMaxCol 9, rMinCol 0 and rMaxCol 20 save 2 and 10. If the start
        /// passes the end, it is pulled down to the end.
        /// </summary>
        internal void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, int aMinCol, int aMaxCol, int Row, UInt32 rMinCol, UInt32 rMaxCol)
        {
            if (rMinCol < aMinCol) rMinCol = (ushort)aMinCol;
            if (rMaxCol > aMaxCol + 1) rMaxCol = (ushort)(aMaxCol + 1);
            if (rMinCol > rMaxCol) rMinCol = rMaxCol;

            SaveToStream(DataStream, SaveData, Row, rMinCol, rMaxCol);
        }

        protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
        {
            TRowRecord a = (TRowRecord)base.DoCopyTo(SheetInfo);
            return a;
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
            FlxMessages.ThrowException(FlxErr.ErrInternal); //this is never called. This is just here for the language.
        }

        internal void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row, uint rMinCol, uint rMaxCol)
        {
            Workbook.WriteHeader(XlsConsts.ROW, (ushort)TotalSizeNoHeaders()); //RECORD ID
            Workbook.WriteRow(Row); //row
            Workbook.Write16((ushort)rMinCol); //colMic, First defined column.
            Workbook.Write16((ushort)rMaxCol); //colMac, Last defined column.

            ushort rowHeight = Height;
            // FHeight is an internal field that can be written without the setter's clamp, so the
            // value is limited again here.
            if (rowHeight > XlsConsts.MaxRowHeight) //this only happens if the spreadsheet lost its space record, and therefore its default row height.
            {
                rowHeight = (ushort)XlsConsts.MaxRowHeight;
            }

            Workbook.Write16(rowHeight); //height or spacing
            Workbook.Write16(0x0000); //Reserved
            Workbook.Write16(Reserved); //reserved.
            Workbook.Write16((ushort)GetOptions()); //options

            // Unformatted rows always save DefXF. Formatted rows map their stored XF to its BIFF8
            // index, which CheckXF validates before the flags are added.
            int sxf = IsFormatted()? SaveData.GetBiff8FromCellXF(FXF): Biff8Utils.DefXF;

            Biff8Utils.CheckXF(sxf);
            Workbook.Write16(XFPlusFlags(sxf));
        }

        /// <summary>
        /// Adds the thick-top (0x1000), thick-bottom (0x2000) and phonetic (0x4000) bits to the XF.
        /// For example, XF 15 with only ThickTop gives 15 + 0x1000 = 4111.
        /// </summary>
        internal ushort XFPlusFlags(int Biff8XF)
        {
            return (ushort)(Biff8XF + (ThickTop ? 0x1000 : 0x0000) + (ThickBottom? 0x2000 : 0x0000) + (Phonetic? 0x4000: 0x0000));
        }


        internal override byte GetPxlId()
        {
            return TExcelPixelTokens.Clear;
        }
        internal override int TotalSizeNoHeaders()
        {
            return base.TotalSizeNoHeaders() + 14;
        }

        /// <summary>
        /// FutureStorage is passed by reference so the helper can assign the field.
        /// </summary>
        internal void AddFutureStorage(TFutureStorageRecord R)
        {
            TFutureStorage.Add(ref FutureStorage, R);
        }
    }
    #endregion
}
