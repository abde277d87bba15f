/*
 * Holds a workbook's custom table styles in their xlsx form and converts them to and from the
 * public TCustomTableStyle model. The list keeps records in insertion order and also indexes them
 * by name, ignoring case. Every change updates both structures. A style record holds at most one
 * element per TTableStyleType. Each element stores a section size and an index into the workbook's
 * DXF list. Writing a public style builds one DXF per section and registers it in Globals.DXF.
 * Reading one resolves each index back through Globals.DXF, so both directions need the same
 * Globals.
 */
using System;
using System.Collections.Generic;

using FlexCel.Core;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.XlsAdapter
{
    #region Class
    class TXlsxTableStyleRecordList
    {
        /// <summary>
        /// Keeps positional order for Count, the indexer and RemoveAt. FLookup must always map to
        /// the same instances that are stored here.
        /// </summary>
        private readonly List<TXlsxTableStyleRecord> FList = new List<TXlsxTableStyleRecord>();
        /// <summary>
        /// Case-insensitive, so "Style1" and "STYLE1" are the same key.
        /// </summary>
        private readonly Dictionary<string, TXlsxTableStyleRecord> FLookup = new Dictionary<string, TXlsxTableStyleRecord>(StringComparer.OrdinalIgnoreCase);

        internal string DefaultTableStyle;
        internal string DefaultPivotStyle;

        public TXlsxTableStyleRecordList()
        {
        }

        /// <summary>
        /// Does not check names. If a record's name matches an existing one ignoring case, it is
        /// still appended, and the lookup then points to the new record.
        /// </summary>
        internal void Add(TXlsxTableStyleRecord rec)
        {
            FList.Add(rec);
            FLookup[rec.Name] = rec;
        }

        internal bool TryGetValue(string name, out TXlsxTableStyleRecord tablestyle)
        {
            return FLookup.TryGetValue(name, out tablestyle);
        }

        internal bool ContainsName(string name)
        {
            return FLookup.ContainsKey(name);
        }

        public int Count => FList.Count;

        public TXlsxTableStyleRecord this[int index] => FList[index];

        /// <summary>
        /// Returns null for an unknown name. Otherwise it builds a new public object on every call,
        /// so changing the result does not change the stored record.
        /// </summary>
        internal TCustomTableStyle GetTableStyle(string name, TWorkbookGlobals Globals)
        {
            if (!FLookup.TryGetValue(name, out TXlsxTableStyleRecord tablestyle)) return null;
            return tablestyle.ToCustomTableStyle(Globals);
        }

        internal TCustomTableStyle GetTableStyle(int index, TWorkbookGlobals Globals)
        {
            return FList[index].ToCustomTableStyle(Globals);
        }

        /// <summary>
        /// Replaces an existing style at its current position, or appends a new one when the name
        /// is not found. The replacement is always rebuilt from the public object, which also
        /// registers its DXFs in Globals.
        /// </summary>
        internal void SetTableStyle(TCustomTableStyle aTableStyle, TWorkbookGlobals Globals)
        {
            ValidateName(aTableStyle.Name);
            if (FLookup.TryGetValue(aTableStyle.Name, out TXlsxTableStyleRecord tablestyle))
            {
                for (int i = FList.Count - 1; i >= 0; i--)
                {
                    if (FList[i] == tablestyle)
                    {
                        var updated = TXlsxTableStyleRecord.FromCustomTableStyle(aTableStyle, Globals);
                        FList[i] = updated;
                        // Removes the key by the old record's name and then adds the new one. A
                        // change in letter case, such as "style1" replaced by "Style1", therefore
                        // leaves the lookup keyed by the new spelling.
                        FLookup.Remove(tablestyle.Name);
                        FLookup[updated.Name] = updated;
                        break;
                    }
                }
            }
            else
            {
                Add(TXlsxTableStyleRecord.FromCustomTableStyle(aTableStyle, Globals));
            }
        }

        /// <summary>
        /// Rejects null or empty names, and names longer than 255 characters.
        /// </summary>
        private static void ValidateName(string aName)
        {
            if (string.IsNullOrEmpty(aName)) FlxMessages.ThrowException(FlxErr.ErrBadTableStyleName);
            if (aName.Length > 255) FlxMessages.ThrowException(FlxErr.ErrBadTableStyleName, 255);
        }

        /// <summary>
        /// Keeps the style's position in the list and replaces the record with a renamed copy whose
        /// elements are cloned. The DXF indexes are unchanged, so no new DXFs are added to Globals.
        /// </summary>
        internal void Rename(string oldName, string newName)
        {
            ValidateName(newName);
            if (!FLookup.TryGetValue(oldName, out TXlsxTableStyleRecord tablestyle)) FlxMessages.ThrowException(FlxErr.ErrTableStyleNotFoundD, oldName);
            // This check runs before any change, so a failed rename leaves both structures as they
            // were. Because the lookup ignores case, renaming "Style1" to "STYLE1" is reported as
            // a duplicate.
            if (FLookup.ContainsKey(newName)) FlxMessages.ThrowException(FlxErr.ErrTableStyleIsDuplicatedD, newName);

            for (int i = 0; i < FList.Count; i++)
            {
                if (FList[i] == tablestyle)
                {
                    var updated = tablestyle.WithNewName(newName);
                    FList[i] = updated;
                    var del = FLookup.Remove(oldName);
                    FLookup[newName] = updated;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the name before removing the record, because FList[index] is no longer valid
        /// afterwards.
        /// </summary>
        internal void RemoveAt(int index)
        {
            string name = FList[index].Name;
            var del = FLookup.Remove(name);
            FList.RemoveAt(index);
        }

        /// <summary>
        /// Reports ErrTableStyleNotFoundD through FlxMessages.ThrowException for an unknown name.
        /// Otherwise it removes the key, then removes the matching instance from the list by
        /// reference.
        /// </summary>
        internal void Remove(string name)
        {
            if (!FLookup.TryGetValue(name, out TXlsxTableStyleRecord tablestyle)) FlxMessages.ThrowException(FlxErr.ErrTableStyleNotFoundD, name);
            var del = FLookup.Remove(name);
            for (int i = FList.Count - 1; i >= 0; i--)
            {
                if (FList[i] == tablestyle)
                {
                    FList.RemoveAt(i);
                    break;
                }
            }
        }

        internal void Clear()
        {
            FList.Clear();
            FLookup.Clear();
        }
    }
    #endregion

    #region Records
    /// <summary>
    /// One table style in xlsx form. Elements is indexed by the int value of TTableStyleType, and a
    /// null slot means that style part is not defined.
    /// </summary>
    class TXlsxTableStyleRecord
    {
        internal readonly string Name;
        internal readonly bool CanBeUsedAsPivot;
        internal readonly bool CanBeUsedAsTable;

        /// <summary>
        /// The array has one slot per TTableStyleType value, so casting any value in that range
        /// gives a valid index.
        /// </summary>
        private readonly TXlsxTableStyleElementRecord[] Elements = new TXlsxTableStyleElementRecord[PlatformSpecific.EnumGetValues<TTableStyleType>().Length];
        private int FElementCount = 0;

        public TXlsxTableStyleRecord(string aName, bool aCanBeUsedAsPivot, bool aCanBeUsedAsTable)
        {
            Name = aName;
            CanBeUsedAsPivot = aCanBeUsedAsPivot;
            CanBeUsedAsTable = aCanBeUsedAsTable;
        }

        public int ElementCount => FElementCount;

        /// <summary>
        /// The second argument is passed on as the element's Size.
        /// </summary>
        internal void AddElement(TTableStyleType aTableStyleType, int aDXF_unused_guard, int aDXF)
        {
            AddElementInternal(aTableStyleType, aDXF_unused_guard, aDXF);
        }

        /// <summary>
        /// Skips the element in three cases: a negative DXF index, a type outside the array, or a
        /// slot that is already filled. For duplicate types the first element wins, and
        /// FElementCount counts only stored elements.
        /// </summary>
        private void AddElementInternal(TTableStyleType aTableStyleType, int aSize, int aDXF)
        {
            if (aDXF < 0) return;
            if (aTableStyleType < 0 || (int)aTableStyleType >= Elements.Length) return;
            if (Elements[(int)aTableStyleType] != null) return;
            Elements[(int)aTableStyleType] = new TXlsxTableStyleElementRecord(aTableStyleType, aSize, aDXF);
            FElementCount++;
        }

        /// <summary>
        /// Returns the number of slots, not the number of defined elements. ElementCount gives that
        /// number.
        /// </summary>
        internal int AllElements()
        {
            return Elements.Length;
        }

        internal TXlsxTableStyleElementRecord Element(TTableStyleType tst)
        {
            return Elements[(int)tst];
        }

        /// <summary>
        /// Creates a public section only for slots that have an element. Each element then fills
        /// its section from Globals.DXF.
        /// </summary>
        internal TCustomTableStyle ToCustomTableStyle(TWorkbookGlobals Globals)
        {
            var res = new TCustomTableStyle();
            res.Name = Name;
            res.CanBeUsedAsPivotTable = CanBeUsedAsPivot;
            res.CanBeUsedAsTable = CanBeUsedAsTable;
            for (int i = 0; i < PlatformSpecific.EnumGetValues<TTableStyleType>().Length; i++)
            {
                if (Elements[i] == null) continue;
                res.CreateSection((TTableStyleType)i);
                Elements[i].ToCustomTableStyle(res[(TTableStyleType)i], Globals);
            }

            return res;
        }

        /// <summary>
        /// Builds a record from every section of the public style. A null section gives a null
        /// slot, and every other section adds a DXF to Globals. FElementCount counts the slots that
        /// are not null.
        /// </summary>
        internal static TXlsxTableStyleRecord FromCustomTableStyle(TCustomTableStyle aTableStyle, TWorkbookGlobals Globals)
        {
            var res = new TXlsxTableStyleRecord(aTableStyle.Name, aTableStyle.CanBeUsedAsPivotTable, aTableStyle.CanBeUsedAsTable);
            for (int i = 0; i < PlatformSpecific.EnumGetValues<TTableStyleType>().Length; i++)
            {
                TTableStyleType tst = (TTableStyleType)i;
                res.Elements[i] = TXlsxTableStyleElementRecord.FromCustomTableStyle(tst, aTableStyle[tst], Globals);
                if (res.Elements[i] != null) res.FElementCount++;
            }

            return res;
        }

        /// <summary>
        /// The new record gets a different name, but its elements are clones of this record's
        /// elements, so both records share the same DXF indexes and section sizes.
        /// </summary>
        internal TXlsxTableStyleRecord WithNewName(string newName)
        {
            var res = new TXlsxTableStyleRecord(newName, CanBeUsedAsPivot, CanBeUsedAsTable);
            for (int i = 0; i < Elements.Length; i++)
            {
                if (Elements[i] != null) res.Elements[i] = Elements[i].Clone();
                res.FElementCount = FElementCount;
            }

            return res;
        }
    }

    /// <summary>
    /// One style part: its type, its section size, and DXF, an index into Globals.DXF that gives
    /// the formatting.
    /// </summary>
    class TXlsxTableStyleElementRecord
    {
        internal readonly TTableStyleType TableStyleType;
        internal readonly int Size;
        internal readonly int DXF;

        public TXlsxTableStyleElementRecord(TTableStyleType aTableStyleType, int aSize, int aDXF)
        {
            TableStyleType = aTableStyleType;
            Size = aSize;
            DXF = aDXF;
        }

        public TXlsxTableStyleElementRecord Clone()
        {
            return new TXlsxTableStyleElementRecord(TableStyleType, Size, DXF);
        }

        /// <summary>
        /// A null section means the part is absent, so no element is created and no DXF is
        /// registered.
        /// </summary>
        internal static TXlsxTableStyleElementRecord FromCustomTableStyle(TTableStyleType TableStyleType, TCustomTableStyleSection section, TWorkbookGlobals Globals)
        {
            if (section == null) return null;
            return new TXlsxTableStyleElementRecord(TableStyleType, section.SectionSize, GetFormatDXF(section.Format, Globals));
        }

        /// <summary>
        /// Builds a differential format from the public format. The font part is copied only when
        /// HasFontBlock is set, with name and size marked as not applied. Fill is always copied
        /// when FormatDef is not null. Borders, including the inside vertical and horizontal lines,
        /// are copied only when HasBorderBlock is set. When FormatDef is null, an empty DXF is
        /// still registered.
        /// </summary>
        private static int GetFormatDXF(TTableFormat FormatDef, TWorkbookGlobals Globals)
        {
            TDXFRecord dxf = new TDXFRecord();

            if (FormatDef != null)
            {
                if (FormatDef.HasFontBlock)
                {
                    dxf.Font = new TFlxFont(MinExcelFontSize,
                        0,
                        FormatDef.Font.Color,
                        FormatDef.Font.Style,
                        FormatDef.Font.Underline,
                        0, 0, TFontScheme.None);

                    dxf.ApplyFont = new TFlxApplyFont();
                    dxf.ApplyFont.Name = false;
                    dxf.ApplyFont.Size20 = false;
                    dxf.ApplyFont.Color = FormatDef.ApplyFont.Color;
                    dxf.ApplyFont.StyleEx = GetApplyFontStyle(FormatDef.ApplyFont.BoldAndItalic, FormatDef.ApplyFont.Strikeout);//Not sure about this.
                    dxf.ApplyFont.Underline = FormatDef.ApplyFont.Underline;
                }

                dxf.ApplyFill = new TCondFmtApplyFill(FormatDef.ApplyFill.Pattern, FormatDef.ApplyFill.FgColor, FormatDef.ApplyFill.BgColor);
                dxf.Fill = FormatDef.Fill.Clone();

                if (FormatDef.HasBorderBlock)
                {
                    dxf.ApplyBorders = new TFlxApplyBorders();
                    dxf.Borders = new TFlxBorders();

                    dxf.ApplyBorders.Top = FormatDef.ApplyBorders.Top;
                    dxf.Borders.Top = FormatDef.Borders.Top;

                    dxf.ApplyBorders.Left = FormatDef.ApplyBorders.Left;
                    dxf.Borders.Left = FormatDef.Borders.Left;

                    dxf.ApplyBorders.Bottom = FormatDef.ApplyBorders.Bottom;
                    dxf.Borders.Bottom = FormatDef.Borders.Bottom;

                    dxf.ApplyBorders.Right = FormatDef.ApplyBorders.Right;
                    dxf.Borders.Right = FormatDef.Borders.Right;

                    dxf.InsideBorders = new TFlxOutsideBorders();
                    dxf.InsideBorders.HasVertical = FormatDef.ApplyBorders.InsideVertical;
                    dxf.InsideBorders.Vertical = FormatDef.Borders.InsideVertical;
                    dxf.InsideBorders.HasHorizontal = FormatDef.ApplyBorders.InsideHorizontal;
                    dxf.InsideBorders.Horizontal = FormatDef.Borders.InsideHorizontal;
                }
            }

            // The returned value is stored as the element's DXF and later used by
            // ConvertFormatToPublic to index Globals.DXF.
            return Globals.DXF.AddIfNotExists(dxf, out bool added);
        }

        /// <summary>
        /// Combines the two apply flags into style flags. BoldAndItalic sets only Bold. For
        /// example, (true, true) gives Bold | StrikeOut, and (false, false) gives 0.
        /// </summary>
        private static TFlxFontStyles GetApplyFontStyle(bool applyFontStyleBoldAndItalic, bool applyFontStyleStrikeout)
        {
            TFlxFontStyles res = 0;

            if (applyFontStyleBoldAndItalic)
            {
                res |= TFlxFontStyles.Bold;
            }

            if (applyFontStyleStrikeout) res |= TFlxFontStyles.StrikeOut;
            return res;
        }

        /// <summary>
        /// Sets SectionSize even when DXF is negative and the format is left unchanged.
        /// </summary>
        internal void ToCustomTableStyle(TCustomTableStyleSection section, TWorkbookGlobals Globals)
        {
            ConvertFormatToPublic(DXF, section.Format, Globals);
            section.SectionSize = this.Size;
        }

        /// <summary>
        /// Reverses GetFormatDXF. The font part is copied only when the DXF has both ApplyFont and
        /// Font. Fill is always replaced. Borders are copied only when the DXF has both
        /// ApplyBorders and Borders, and the inside lines come from InsideBorders.
        /// </summary>
        private static void ConvertFormatToPublic(int DxfId, TTableFormat Format, TWorkbookGlobals Globals)
        {
            if (DxfId < 0) return;
            TDXFRecord dxf = Globals.DXF[DxfId];
            if (dxf.ApplyFont != null && dxf.Font != null)
            {
                Format.ApplyFont.Color = dxf.ApplyFont.Color;
                Format.Font.Color = dxf.Font.Color;
                // The public BoldAndItalic and Strikeout apply flags are read back from the
                // combined style flags that GetApplyFontStyle builds.
                Format.ApplyFont.BoldAndItalic = dxf.ApplyFont.HasStyleBoldAndItalic();
                Format.ApplyFont.Strikeout = dxf.ApplyFont.HasStyleStrikeout();
                Format.Font.Style = dxf.Font.Style;
                Format.ApplyFont.Underline = dxf.ApplyFont.Underline;
                Format.Font.Underline = dxf.Font.Underline;
            }

            Format.ApplyFill = new TTableApplyFill(dxf.ApplyFill.Pattern, dxf.ApplyFill.FgColor, dxf.ApplyFill.BgColor);
            Format.Fill = dxf.Fill.Clone();

            if (dxf.ApplyBorders != null && dxf.Borders != null)
            {
                Format.ApplyBorders.Left = dxf.ApplyBorders.Left;
                Format.Borders.Left = dxf.Borders.Left;

                Format.ApplyBorders.Right = dxf.ApplyBorders.Right;
                Format.Borders.Right = dxf.Borders.Right;

                Format.ApplyBorders.Top = dxf.ApplyBorders.Top;
                Format.Borders.Top = dxf.Borders.Top;

                Format.ApplyBorders.Bottom = dxf.ApplyBorders.Bottom;
                Format.Borders.Bottom = dxf.Borders.Bottom;

                Format.ApplyBorders.InsideVertical = dxf.InsideBorders.HasVertical;
                Format.Borders.InsideVertical = dxf.InsideBorders.Vertical;
                Format.ApplyBorders.InsideHorizontal = dxf.InsideBorders.HasHorizontal;
                Format.Borders.InsideHorizontal = dxf.InsideBorders.Horizontal;
            }
        }
    }
    #endregion
}
