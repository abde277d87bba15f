//See dcoumentation in TxlsWorkbook class

using System;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    #region TStyleRecord
    /// <summary>
    /// A workbook style: name, XF index, built-in id and level, flags, and optional XF properties.
    /// It is read from a BIFF Style record, optionally completed by AddStyleEx, and saved as a
    /// Style record followed by StyleEx data when NeedsStyleEx is true. Ordering is by name,
    /// ignoring case under the current culture.
    /// </summary>
    internal class TStyleRecord: TBaseRecord, IComparable<TStyleRecord>
    {
        #region Private Fields
            private string FName;
            /// <summary>
            /// This is the style's XF index in the workbook; on save it is mapped through
            /// SaveData.StylesSavedAtPos.
            /// </summary>
            internal int XF;
            /// <summary>
            /// 0xFF marks a user-defined style. Values 0..0x7f are saved in the compact built-in
            /// form; anything above 0x7f also needs StyleEx data.
            /// </summary>
            internal int BuiltinId;
            internal int iLevel;
            internal bool Hidden;
            internal bool CustomBuiltin;
            private TStyleCategory Category;
            internal byte[] XFProps;
            /// <summary>
            /// When set, the record writes nothing and reports a size of zero.
            /// </summary>
            internal bool IgnoreIt;
            internal TFutureStorage FutureStorage;
        #endregion


        internal TStyleRecord(string aName, int aXF, int aBuiltInId, int aLevel, bool aHidden, bool aCustombuiltIn, TStyleCategory aCategory): base()
        {
            FName = ValidateName(aName);
            XF = aXF;
            BuiltinId = aBuiltInId;
            iLevel = aLevel;
            Hidden = aHidden;
            CustomBuiltin = aCustombuiltIn;
            Category = aCategory;
        }


        /// <summary>
        /// The XF is the low 12 bits of the first word, remapped through XFMap when one is given.
        /// The 0x80 bit of byte 1 marks a built-in style, whose id and level come from bytes 2 and
        /// 3, with a level of 0xFF turned into 0. Otherwise id and level are set to 0xFF and the
        /// name is read from offset 2, as a BIFF5 string when CodePage is given.
        /// </summary>
        internal TStyleRecord(int aId, byte[] aData, TBiff8XFMap XFMap, Encoding CodePage) : base ()
        {
            XF = BitOps.GetWord(aData, 0) & 0xFFF;
            if (XFMap != null) XF = XFMap.GetStyleXF2007(XF);
            if ((aData[1] & 0x80) != 0)
            {
                BuiltinId = aData[2];
                iLevel = aData[3];
                if (iLevel == 0xFF) iLevel = 0;
                FName = TBuiltInStyles.GetName(aData[2], aData[3]);
            }
            else
            {
                BuiltinId = 0xFF;
                iLevel = 0xFF;

                if (CodePage != null)
                {
                    FName = StrOps.GetBiff5String(false, aData, 2, CodePage);
                }
                else
                {
                    StrOps.GetSimpleString(false, aData, 2, false, 2, out FName, out _);
                }
            }
        }



        #region IComparable Members

        /// <summary>
        /// A null other sorts before this record. Names are compared ignoring case under the
        /// current culture.
        /// </summary>
        public int CompareTo(TStyleRecord other)
        {
            if (other == null) return 1;
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region Properties
        /// <summary>
        /// The StyleEx data is applied only when its name matches exactly, with case significant.
        /// The built-in id becomes 0xFF when the StyleEx is not built in, and XFProps may end up
        /// null.
        /// </summary>
        internal void AddStyleEx(TStyleExRecord aStyleExt)
        {
            if (FName != aStyleExt.Name) return; //ignore mismatched record.
            Hidden = aStyleExt.Hidden;
            CustomBuiltin = aStyleExt.CustomBuitIn;
            Category = (TStyleCategory)aStyleExt.Category;
            if (aStyleExt.IsBuiltIn)
                BuiltinId= aStyleExt.BuiltInId;
            else
                BuiltinId =  0xFF;

            XFProps = aStyleExt.XFProps;
        }

        [Keep]
        internal string Name
        {
            get {return FName;}
            // ValidateName throws on an invalid name, so the assignment happens only for a name
            // that passes.
            set {string tmp = ValidateName(value); FName=value;}
        }

        internal void AddFutureStorage(TFutureStorageRecord R)
        {
            TFutureStorage.Add(ref FutureStorage, R);
        }

        /// <summary>
        /// A negative level is saved as 7.
        /// </summary>
        internal int iLevelBiff8
        {
            get
            {
                return iLevel < 0 ? 7 : iLevel;
            }
        }
        #endregion

        #region Factory
        internal static TStyleRecord CreateBuiltIn(int StyleId, int XF, int LevelId)
        {
            // The name and category come from the built-in tables; the style starts neither hidden
            // nor custom.
            return new TStyleRecord(TBuiltInStyles.GetName((byte)StyleId, LevelId), XF, StyleId, LevelId, false, false, TBuiltInStyles.GetCategory(StyleId));
        }

        internal static TStyleRecord CreateUserDefined(string Name, int XF, bool Hidden)
        {
            // User-defined styles use 0xFF for both id and level, with no category.
            return new TStyleRecord(Name, XF, 0xFF, 0xFF, Hidden, false, TStyleCategory.None);
        }

        internal static TStyleRecord CreateFromXlsx(string aName, int aXF, int aBuiltInId, int aLevel, bool aHidden, bool aCustombuiltIn)
        {
            TStyleCategory aCategory = TBuiltInStyles.GetCategory(aBuiltInId);
            return new TStyleRecord(NormalizedName(aBuiltInId, aName, aLevel), aXF, aBuiltInId, aLevel, aHidden, aCustombuiltIn, aCategory);
        }

        /// <summary> Makes Name preserve between cases from the name stored in built in enums, but keep the same name from user defined styles.
        /// </summary>
        internal static string NormalizedName(int aBuiltinId, string aName, int aLevel)
        {
            // A non-negative built-in id takes the name from the built-in table for that id and
            // level; a negative id keeps the given name.
            return aBuiltinId >= 0 ? TBuiltInStyles.GetName((byte)aBuiltinId, aLevel) : aName;
        }

        /// <summary>
        /// Returns the name unchanged when valid; otherwise it throws with the error and parameters
        /// found by ValidateNameNoError.
        /// </summary>
        internal static string ValidateName(string Name)
        {
            FlxErr err;
            object[] parms;
            var res = ValidateNameNoError(Name, out err, out parms);
            if (res == null) FlxMessages.ThrowException(err, parms);
            return res;
        }

        internal static string ValidateNameNoError(string Name)
        {
            FlxErr err;
            object[] parms;
            return ValidateNameNoError(Name, out err, out parms);
        }

        /// <summary>
        /// A null name gives TooShortStyleName. An empty name, or a single character below 0x20,
        /// gives InvalidName. More than 255 characters gives TooLongStyleName with 255 as the
        /// parameter. Only a name that passes all checks is returned.
        /// </summary>
        internal static string ValidateNameNoError(string Name, out FlxErr Error, out object[] ErrorParams)
        {
            ErrorParams = null;
            if (Name == null) { Error = FlxErr.TooShortStyleName; return null; }
            if (Name.Length == 0 || IsInternal(Name)) { Error = FlxErr.InvalidName; return null; }
            //Long internal names could still exist, but we can not create them in FlexCel. This is done because  all our record cloning operations use GetSize + CopyToPtr , and the name is saved in GetSize using an 8 bit length field.
            //To allow long names we should overload TotalSize and CopyToPtr in all records cloned for copy-paste. That is a TStyleRecord, TNameRecord, and possibly some others.
            if (Name.Length > 255) { Error = FlxErr.TooLongStyleName; ErrorParams = new object[] { 255 }; return null; }
            Error = FlxErr.ErrorOK;
            return Name;
        }

        private static bool IsInternal(string Name)
        {
            return Name.Length == 1 && Name[0]<0x20;
        }
        #endregion

        #region Save
        protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
        {
            // MemberwiseClone copies fields shallowly, so the XFProps array and FutureStorage are
            // shared between the copy and the original.
            return (TStyleRecord)MemberwiseClone();
        }
        #endregion

        internal override int GetId
        {
            get
            {
                return (int)TBiffRecordId.Style;
            }
        }

        internal bool IsBiff8BuiltIn
        {
            get
            {
                return BuiltinId >= 0 && BuiltinId <= 0x7f;
            }
        }

        #region Save
		/// <summary>
		/// The header length comes from StyleSize. The saved XF position is checked and written
		/// with the high bit set for compact built-ins; after the id/level word or the name, the
		/// StyleEx data follows when needed.
		/// </summary>
		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
            if (IgnoreIt) return;
            Workbook.WriteHeader((ushort)TBiffRecordId.Style, (ushort)StyleSize());
            int xf = SaveData.StylesSavedAtPos[XF];
            Biff8Utils.CheckXF(xf);
            int xfCellType = IsBiff8BuiltIn ? 0x8000 : 0;
            Workbook.Write16((ushort)(xf | xfCellType));

            if (IsBiff8BuiltIn)
            {
                ushort iLevelCorr = IsBiff8BuiltIn ? (ushort)BuiltinId : (ushort)0xFF;
                // Only ids 1 and 2 carry a level in the high byte; every other built-in writes
                // 0xFF there. For example, id 1 at level 2 writes 0x0201.
                if (BuiltinId == 1 || BuiltinId == 2) iLevelCorr |= (ushort)(iLevelBiff8 << 8);
                else iLevelCorr |= 0xFF00;
                Workbook.Write16(iLevelCorr);
            }
            else
            {
                // A user-defined name is written as a string with a 16-bit length prefix, matching
                // the size StyleSize reports.
                TExcelString XlsName = new TExcelString(TStrLenLength.is16bits, FName, null, false);
                int len = XlsName.TotalSize();
                byte[] tmp = new byte[len];
                XlsName.CopyToPtr(tmp, 0, false);

                Workbook.Write(tmp, tmp.Length);
            }

            if (NeedsStyleEx) WriteStyleEx(Workbook);
		}
        #endregion

        internal bool NeedsStyleEx
        {
            get
            {
                // StyleEx data is needed for built-in ids above the compact range, or whenever XF
                // properties exist.
                return BuiltinId > 0x7f || XFProps != null;
            }
        }

        private void WriteStyleEx(IDataStream Workbook)
        {
            // The length must equal SizeExNoHeaders: 18 fixed bytes (2 + 10 + 2 + 2 + 2), plus the
            // UTF-16 name, plus the XF bytes.
            Workbook.WriteHeader((ushort)TBiffRecordId.ContinueBigRecord, (ushort)SizeExNoHeaders);
            Workbook.Write16(0x812);
            Workbook.Write(new byte[10], 10);
            // Flags: bit 0 built-in, bit 1 hidden, bit 2 custom built-in; the category is the
            // high byte.
            Workbook.Write16((ushort)(BitOps.GetBool(new bool[] { IsBuiltInStyle(), Hidden, CustomBuiltin }) | ((int)Category << 8)));
            // The built-in id goes in the low byte and the level in the high byte; user-defined
            // styles write 0xFF as the id.
            Workbook.Write16((ushort)(BuiltinId | (iLevelBiff8 << 8)));

            byte[] bName = Encoding.Unicode.GetBytes(FName);
            // The count written here is in characters, while the following write is in bytes.
            Workbook.Write16((ushort)(bName.Length/2));
            Workbook.Write(bName, bName.Length);

            // Without XF properties, 4 zero bytes are written, which is the 4 SizeExNoHeaders
            // assumes.
            if (XFProps != null) Workbook.Write(XFProps, XFProps.Length);
            else Workbook.Write(new byte[4], 0, 4);

        }

        internal int SizeEx
        {
            get
            {
                return SizeExNoHeaders + 4;
            }
        }

        internal int SizeExNoHeaders
        {
            get
            {
                // This 4 must match the bytes written without XFProps; SaveToStream writes 4
                // there, so the two should be kept in step when changing either.
                int szXf = XFProps == null? 4: XFProps.Length;
                int szName = Encoding.Unicode.GetByteCount(FName);
                // Example: the name "Good" is 8 bytes and no XFProps gives 18 + 8 + 4 = 30.
                return 18 + szName + szXf;
            }
        }

        private int StyleSize()
        {
            // A compact built-in is 4 bytes: the XF word plus the id/level word. Otherwise the
            // size is 2 plus the encoded name.
            if (IsBiff8BuiltIn) return 4;
            TExcelString XlsName = new TExcelString(TStrLenLength.is16bits, FName, null, false);
            return 2 + XlsName.TotalSize();
        }

        internal override int TotalSize()
        {
            if (IgnoreIt) return 0;
            // Counts the Style record with its 4-byte header, plus the StyleEx data including its
            // own header; an ignored record counts 0.
            return StyleSize() + 4 + (NeedsStyleEx ? SizeEx : 0);
        }

        internal override int TotalSizeNoHeaders()
        {
            if (IgnoreIt) return 0;
            // Same sum as TotalSize without either header.
            return StyleSize() + (NeedsStyleEx ? SizeExNoHeaders : 0);
        }

        #region IComparable Members

        /// <summary>
        /// Uses the same ordering as the generic CompareTo, with a non-style object sorting first.
        /// </summary>
        public int CompareTo(object obj)
        {
            TStyleRecord SR = obj as TStyleRecord;
            if (SR == null) return 1;
            return string.Compare(Name, SR.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        internal bool IsBuiltInStyle()
        {
            // Any id below 0xFF counts as built in, including those above 0x7f that need StyleEx.
            return BuiltinId < 0xFF;
        }
    }
    #endregion


}
