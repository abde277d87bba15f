//See dcoumentation in TxlsWorkbook class

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	#region TFormatRecord
	/// <summary>
	/// Holds one number-format entry as a numeric id plus its format string. It is read from raw
	/// record bytes or built from a string, and written back either as a BIFF Format record or into
	/// the pxl stream.
	/// </summary>
	internal class TFormatRecord: TBaseRecord
    {
        /// <summary>
        /// The id is written as a 16-bit word, so both save paths throw when it falls outside
        /// 0..0xFFFF.
        /// </summary>
        private readonly int FFormatId;
        private readonly string FFormatDef;

		/// <summary>
		/// The first word of the record bytes is the id. The format string is decoded by
		/// StrOps.GetSimpleString, starting at offset 2.
		/// </summary>
		internal TFormatRecord(int aId, byte[] aData): base ()
		{
			FFormatId = BitOps.GetWord(aData, 0);
            StrOps.GetSimpleString(false, aData, 2, false, 2, out FFormatDef, out _);
		}

		/// <summary>
		/// A null or longer-than-255 string throws unless RecoveryMode is set. In recovery mode the
		/// problem is only reported to trace listeners, and the string is still stored below. A
		/// negative id throws in either mode.
		/// </summary>
		internal TFormatRecord(string Fmt, int NewID, bool RecoveryMode, string FileName): base ()
		{
            if (Fmt == null || Fmt.Length > 255)
            {
                if (RecoveryMode)
                {
                    if (FlexCelTrace.HasListeners)
                    {
                        // This local only supplies the text for the trace message, with null shown
                        // as an empty string; the field is assigned later.
                        string FFormatDef = Fmt == null ? "" : Fmt;
                        FlexCelTrace.Write(new TRecoveryInvalidFormat(XlsMessages.GetString(XlsErr.ErrorInvalidFormat), FileName, FFormatDef));
                    }
                }
                else XlsMessages.ThrowException(XlsErr.ErrorInvalidFormat, Fmt);
            }
            if (NewID < 0) XlsMessages.ThrowException(XlsErr.ErrorInvalidFormat);

            FFormatId = NewID;
            FFormatDef = Fmt;
		}

        internal int FormatId
        {
            get  {return FFormatId;}
        }

        internal string FormatDef
        {
            get  {return FFormatDef;}
        }

		#region Save
        /// <summary>
        /// The id range is checked before base.SaveToPxl is called, so a bad id throws before this
        /// method writes anything.
        /// </summary>
        internal override void SaveToPxl(TPxlStream PxlStream, int Row, TPxlSaveData SaveData)
		{
            if (FFormatId < 0 || FFormatId > 0xFFFF) XlsMessages.ThrowException(XlsErr.ErrorInvalidFormat);
			
            base.SaveToPxl(PxlStream, Row, SaveData);

            PxlStream.WriteByte(0x26);
            PxlStream.WriteString8(FormatDef);
		}

		/// <summary>
		/// Copies go through the string constructor with recovery mode on. Copying an over-long
		/// format therefore only traces instead of throwing; a negative id still throws.
		/// </summary>
		protected override TBaseRecord DoCopyTo( TSheetInfo SheetInfo)
		{
			return new TFormatRecord(FormatDef, FormatId, true, "");
		}

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
            //Can not write the last char of a very uncommon string in Excel 97-2003 Spanish:
            //http://support.microsoft.com/kb/308396/es
            //However this causes no trouble.

            if (FFormatId < 0 || FFormatId > 0xFFFF) XlsMessages.ThrowException(XlsErr.ErrorInvalidFormat);

            // The string is encoded with a 16-bit length prefix. Its full encoded size is measured
            // first so the buffer can be allocated exactly.
            TExcelString XlsFormatDef = new TExcelString(TStrLenLength.is16bits, FormatDef, null, false);
            byte[] XlsFormatBuff = new byte[XlsFormatDef.TotalSize()];
            XlsFormatDef.CopyToPtr(XlsFormatBuff, 0);
            
            // The declared record length is 2 bytes for the id plus the encoded string. This must
            // equal TotalSizeNoHeaders, which computes the same sum.
            Workbook.WriteHeader((ushort)TBiffRecordId.Format, (ushort)(XlsFormatBuff.Length + 2));
					
            Workbook.Write16((ushort)FFormatId);
            Workbook.Write(XlsFormatBuff, 0, XlsFormatBuff.Length);
		}

        /// <summary>
        /// Returns 2 for the id plus the encoded string size. For example, an encoded size of 10
        /// gives 12 here, and TotalSize adds the 4-byte header for 16.
        /// </summary>
        internal override int TotalSizeNoHeaders()
        {
            TExcelString XlsFormatDef = new TExcelString(TStrLenLength.is16bits, FormatDef, null, false);
            return 2 + XlsFormatDef.TotalSize();
        }

        internal override int TotalSize()
        {
            return 4 + TotalSizeNoHeaders();
        }
		#endregion

		internal override int GetId
		{
			get
			{
				return (int)TBiffRecordId.Format;
			}				
		}

        /// <summary>
        /// Two format records are equal only when both the id and the string match; GetHashCode
        /// combines the same two values so hashing agrees with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            TFormatRecord fmt = obj as TFormatRecord;
            if (fmt == null) return false;
            return fmt.FFormatDef == FFormatDef && fmt.FFormatId == FFormatId;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHash(FFormatId, FFormatDef.GetHashCode());
        }
	}
	#endregion

}
