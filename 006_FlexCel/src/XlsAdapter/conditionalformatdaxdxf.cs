using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Stored icon-set settings. Values[0] is an implicit 0% threshold that is not part of the
    /// public form.
    /// </summary>
    internal class TConditionalFormatDefIconSetDXF
    {
        public TConditionalFormatValueListDXF Values;
        public TCondFmtIconSet IconSet;
        public TConditionalFormatCustomIconDef[] CustomIcons;
        public bool Reverse;
        public bool ShowValues;

        public TConditionalFormatDefIconSetDXF()
        {
            Values = new TConditionalFormatValueListDXF();
        }

        public bool IsCustom { get { return CustomIcons != null && CustomIcons.Length > 0; } }

        public TConditionalFormatDefIconSetDXF Clone(TSheetInfo SheetInfo)
        {
            // The custom icon array is copied, so changing the clone's array never changes this
            // one.
            TConditionalFormatDefIconSetDXF res = (TConditionalFormatDefIconSetDXF)MemberwiseClone();
            res.Values = Values.Clone(SheetInfo);

            if (CustomIcons != null)
            {
                res.CustomIcons = new TConditionalFormatCustomIconDef[CustomIcons.Length];
                Array.Copy(CustomIcons, res.CustomIcons, CustomIcons.Length);
            }
            return res;
        }

        /// <summary>
        /// Custom icons are not part of equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            TConditionalFormatDefIconSetDXF cm = obj as TConditionalFormatDefIconSetDXF;
            if (cm == null) return false;
            if (!cm.Values.Equals(Values)) return false;
            if (cm.IconSet != IconSet) return false;
            if (cm.Reverse != Reverse) return false;
            if (cm.ShowValues != ShowValues) return false;
            return true;
        }

        public override int GetHashCode()
        {
            int rv = Reverse ? 1 : 0;
            int rs = ShowValues ? 1 : 0;
          
            return HashCoder.GetHash(Values.GetHashCode(), (int)IconSet, rv, rs);
        }

        internal bool HasExternRefs()
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].HasExternRefs) return true;
            }
            return false;
        }

        internal TConditionalIconSetRule ToPublicIconSet(ICellList CellList, TConditionalIconSetRule Rule)
        {
            var fd = Rule.FormatDef;
            // Offset 1 drops the implicit first threshold. For example, 3 stored values give 2
            // public ones.
            if (Values != null) Values.CopyTo(CellList, fd.Values, 1);
            fd.IconSet = IconSet;

            if (CustomIcons != null)
            {
                fd.CustomIcons = new TConditionalFormatCustomIconDef[CustomIcons.Length];
                Array.Copy(CustomIcons, fd.CustomIcons, CustomIcons.Length);
            }

            fd.Reverse = Reverse;
            fd.ShowValues = ShowValues;
            return Rule;
        }

        internal static TConditionalFormatDefIconSetDXF FromPublicIconSet(ExcelFile xls, TConditionalFormatDef formatDef)
        {
            var res = new TConditionalFormatDefIconSetDXF();
            TConditionalFormatDefIconSet iconset = formatDef as TConditionalFormatDefIconSet;
            if (iconset == null) return res;

            // Adds the implicit 0% first threshold before the public values, which CopyTo drops
            // again with offset 1.
            res.Values.Add(new TConditionalFormatValueObjectDXF(false, TCfvoType.Percent, new TParsedTokenList(new TBaseParsedToken[] { new TIntDataToken(0) }), false));
            res.Values.CopyFrom(xls, iconset.Values, false);
            res.IconSet = iconset.IconSet;

            if (iconset.CustomIcons != null)
            {
                res.CustomIcons = new TConditionalFormatCustomIconDef[iconset.CustomIcons.Length];
                Array.Copy(iconset.CustomIcons, res.CustomIcons, iconset.CustomIcons.Length);
            }

            res.Reverse = iconset.Reverse;
            res.ShowValues = iconset.ShowValues;

            return res;
        }

        internal void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
        {
            if (Values == null) return;
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].Value != null) 
                    TTokenManipulator.UpdateDeletedRanges(Values[i].Value, DeletedRanges);
            }
        }
    }

    /// <summary>
    /// A list of thresholds paired with colors. Clone gives independent copies of both lists.
    /// </summary>
    internal class TConditionalFormatValueAndColorListDXF
    {
        public TConditionalFormatValueListDXF Values = new TConditionalFormatValueListDXF();
        public TConditionalFormatColorList Colors = new TConditionalFormatColorList();

        public TConditionalFormatValueAndColorListDXF()
        {
			
        }       

        public TConditionalFormatValueAndColorListDXF Clone(TSheetInfo SheetInfo)
        {
            TConditionalFormatValueAndColorListDXF res = (TConditionalFormatValueAndColorListDXF)MemberwiseClone();
            res.Values = Values.Clone(SheetInfo);
            res.Colors = Colors.Clone();
            return res;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHash(Values.GetHashCode(), Colors.GetHashCode());
        }
    }
}
