//See dcoumentation in TxlsWorkbook class

using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    #region TStyleRecordList
    /// <summary>
    /// Keeps the workbook's styles in a list that is sorted lazily for binary search. A
    /// case-insensitive ordinal dictionary gives fast lookup by name, and the style with XF 0 is
    /// tracked separately. OnAdd and OnDelete keep both the dictionary and that tracked style in
    /// step with the list.
    /// </summary>
    internal class TStyleRecordList: TBaseRecordList<TStyleRecord>
    {
        #region Private Fields
        private bool FSorted;
        [Borrower]
        private TStyleRecord Normal;
        private readonly Dictionary<string, TStyleRecord> StylesByName;
        #endregion

        internal TStyleRecordList(): base ()
        {
            FSorted = false;
            StylesByName = new Dictionary<string, TStyleRecord>(StringComparer.OrdinalIgnoreCase);
        }

        internal override void OnAdd(TStyleRecord r, int index)
        {
            if (r.XF == 0) Normal = r;
            // A later style with the same name, ignoring case, replaces the earlier one in the
            // dictionary.
            StylesByName[r.Name] = r;
            if (FSorted) FSorted = false;
        }

        internal override void OnDelete(TStyleRecord r, int index)
        {
            if (r.XF == 0) Normal = null;
            bool removed = StylesByName.Remove(r.Name);
        }

        private bool Find(string name, out TStyleRecord style)
        {
            return StylesByName.TryGetValue(name, out style) ;
        }

        #region Sorting and Finding
        internal virtual void Sort()
        {
            // Orders by CompareTo, which ignores case under the current culture, while the
            // dictionary compares names ordinally.
            MergeSort.Sort(FList);
            FSorted = true;
        }

        internal void SortOptional()
        {
            if (FSorted == false) Sort();
        }
        #endregion

        #region Find

        /// <summary>
        /// Sorts first if needed. When the record is not found, the bitwise complement turns the
        /// BinarySearch result into the insertion point, so -3 becomes 2.
        /// </summary>
        internal bool Find(TStyleRecord aRecord, out int Index)
        {
            if (FSorted == false) Sort();

            Index = FList.BinarySearch(aRecord);
            bool Found = (Index >= 0);
            if (Index < 0) Index = ~Index;

            return Found;
        }
        #endregion

        internal void AddStyleEx(TStyleExRecord StyleExRecord)
        {
            TStyleRecord StyleRecord;
            // StyleEx data whose name matches no style is dropped.
            if (Find(StyleExRecord.Name, out StyleRecord))
            {
                StyleRecord.AddStyleEx(StyleExRecord);
            }
        }

        #region Styles
        internal string GetStyleName(int Index)
        {
            if (Index < 0 || Index >= Count) FlxMessages.ThrowException(FlxErr.ErrorInvalidExtFormat, Index);
            return this[Index].Name;
        }

        internal string GetStyleNameFromXF(int XF)
        {
            // XF 0 is answered from the tracked Normal style. Other XFs are scanned from the end,
            // so the last style added with that XF wins.
            if (XF == 0)
            {
                if (Normal != null) return Normal.Name;
                return null;
            }

            for (int i = Count - 1; i >= 0; i--)
            {
                TStyleRecord sty = this[i];
                if (sty.XF == XF) return sty.Name;
            }

            return null;
        }

        internal int GetStyle(int Index)
        {
            if (Index < 0 || Index >= Count) FlxMessages.ThrowException(FlxErr.ErrorInvalidExtFormat, Index);
            return this[Index].XF;
        }

        internal int GetStyle(string Name)
        {
            // Invalid names return -1 here instead of throwing.
            string StyleName = TStyleRecord.ValidateNameNoError(Name);
            if (StyleName == null) return -1;

            TStyleRecord T;

            if (Find(StyleName, out T))
            {
               return T.XF;
            }
            return -1;
        }

        /// <summary>
        /// Both names are validated first. NewName must not already exist, OldName must exist,
        /// NewName must not be a built-in name, and the found style must not be built in. The
        /// rename and dictionary rekeying happen only after all checks pass.
        /// </summary>
        internal void RenameStyle(string OldName, string NewName)
        {
            OldName = TStyleRecord.ValidateName(OldName);
            NewName = TStyleRecord.ValidateName(NewName);

            TStyleRecord T;
            if (Find(NewName, out T))
            {
                FlxMessages.ThrowException(FlxErr.StyleAlreadyExists, NewName);
            }

            if (!Find(OldName, out T))
            {
                FlxMessages.ThrowException(FlxErr.StyleNotFound, OldName);
            }
            
            if (TBuiltInStyles.GetIdAndLevel(NewName, out _) >= 0)
                FlxMessages.ThrowException(FlxErr.ReservedStyle, NewName);

            if (T.IsBuiltInStyle())
                FlxMessages.ThrowException(FlxErr.ReserveBuiltInStyle, OldName);

            // Renaming changes the sort key, so the list is marked unsorted here.
            T.Name = NewName;
            FSorted = false;

            bool removed = StylesByName.Remove(OldName);

            StylesByName[NewName] = T;
        }

        internal bool HasStyle(string Name)
        {
            TStyleRecord T;
            return Find(Name, out T);
        }

        internal void SetStyle(string Name0, int XF)
        {
            string Name = TStyleRecord.ValidateName(Name0);
            TStyleRecord Sty = null;

            int pos;
            // The probe record exists only to search the sorted list by name. A found style is
            // repointed to XF, loses its XF properties, and has IgnoreIt cleared so it is saved
            // again.
            if (Find(TStyleRecord.CreateUserDefined(Name, 0, false), out pos))
            {
                Sty = this[pos];
                Sty.XF = XF;
                Sty.XFProps = null;
                Sty.IgnoreIt = false;
            }
            else
            {
                int Level;
                int BuiltinId = TBuiltInStyles.GetIdAndLevel(Name, out Level);
                // When no style matches, a name found among the global built-in names is inserted
                // as a built-in style; any other name becomes a user-defined style at the search
                // position.
                if (TBuiltInStyles.IsBuiltInGlobal(BuiltinId))
                {
                    Insert(pos, TStyleRecord.CreateBuiltIn(BuiltinId, XF, Level));
                }
                else
                {
                    Insert(pos, TStyleRecord.CreateUserDefined(Name, XF, false));
                }
            }
        }

        internal void DeleteStyle(string Name0, TXFRecordList CellXFList)
        {
            string Name = TStyleRecord.ValidateName(Name0);
            int pos;

            if (Find(TStyleRecord.CreateUserDefined(Name, 0, false), out pos))
            {
                TStyleRecord S = this[pos];
                // Built-in styles cannot be deleted.
                if (S.IsBuiltInStyle())
                    FlxMessages.ThrowException(FlxErr.ReserveBuiltInStyle, Name);

                Delete(pos);
                // After removal, cell formats that pointed at the deleted style's XF are updated
                // through UpdateChangedStyleInCellXF.
                CellXFList.UpdateChangedStyleInCellXF(S.XF, null, false);
            }
            else
            {
                FlxMessages.ThrowException(FlxErr.StyleNotFound, Name);
            }

        }
        #endregion
        internal void AddBiff8Outlines()
        {
            // Runs 36 times. The offset from 0x40 gives id (offset % 7) + 1 and level offset / 7.
            // For example, i = 0x48 gives id 2, level 1 and XF 0x48.
            for (int i = 0x40; i < 0x64; i++)
            {
                string StyleName = TBuiltInStyles.GetName((byte)((i - 0x40) % 0x07 + 1), (i - 0x40) / 0x07);
                int XF = GetStyle(StyleName);
                if (XF < 0) 
                {
                    TStyleRecord SR = TStyleRecord.CreateBuiltIn((i - 0x40) % 0x07 + 1, i, (i - 0x40) / 0x07);
                    // Missing entries are added only as placeholders: IgnoreIt keeps them out of
                    // the saved output until SetStyle clears it.
                    SR.IgnoreIt = true;
                    Add(SR);
                }
            }
       }
    }
    #endregion

}
