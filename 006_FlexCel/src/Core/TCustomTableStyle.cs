using System;
using FlexCel.Core;

namespace FlexCel.Core
{
    /// <summary>
    /// Represents a table style.
    /// </summary>
    public class TCustomTableStyle
    {
        /// <summary>
        /// Name of this Style.
        /// </summary>
        private string FName;

        /// <summary>
        /// True if the style can be used in pivot tables.
        /// </summary>
        private bool FCanBeUsedAsPivotTable;

        /// <summary>
        /// True if the style can be used in tables.
        /// </summary>
        private bool FCanBeUsedAsTable;

        /// <summary>
        /// A section of the table with some format.
        /// </summary>
        private readonly TCustomTableStyleSection[] Sections = new TCustomTableStyleSection[Enum.GetValues(typeof(TTableStyleType)).Length];

        #region Public Members
        /// <summary>
        /// Creates a new instance of CustomTableStyle.
        /// </summary>
        public TCustomTableStyle()
        {
        }

        /// <summary>
        /// The name of this Style.
        /// </summary>
        public string Name
        {
            get
            {
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        /// <summary>
        /// True if the style can be used in pivot tables.
        /// </summary>
        public bool CanBeUsedAsPivotTable
        {
            get
            {
                return FCanBeUsedAsPivotTable;
            }
            set
            {
                FCanBeUsedAsPivotTable = value;
            }
        }

        /// <summary>
        /// True if the style can be used in tables.
        /// </summary>
        public bool CanBeUsedAsTable
        {
            get
            {
                return FCanBeUsedAsTable;
            }
            set
            {
                FCanBeUsedAsTable = value;
            }
        }

        /// <summary>
        /// Number of sections in this style.
        /// </summary>
        public int SectionCount
        {
            get
            {
                return Sections.Length;
            }
        }

        /// <summary>
        /// A section from a pivot table with formatting for that section.
        /// </summary>
        public TCustomTableStyleSection this[TTableStyleType section]
        {
            // A section that was never created, or was deleted, comes back as null here and does
            // not throw.
            get
            {
                CheckSection(section);
                return Sections[(int)section];
            }
        }


        private void CheckSection(TTableStyleType section)
        {
            // Casting to int lets values outside the enum, such as negative numbers, be rejected
            // before they index the array. For example, with 5 enum values, valid indexes are 0 to
            // 4.
            if ((int)section < 0 || (int)section >= SectionCount)
            {
                // The message arguments are the bad value as text, the bad value as a number, and
                // the valid range from 0 to SectionCount - 1.
                FlxMessages.ThrowException(FlxErr.ErrInvalidTableSectionFormat, new object[] { FlxConvert.ToString((int)section), (int)section, 0, SectionCount - 1 });
            }
        }

        /// <summary>
        /// Creates a new <see cref="TCustomTableStyleSection"/> in a <see cref="TCustomTableStyle"/>.
        /// </summary>
        /// <param name="section">Section to be created.</param>
        public void CreateSection(TTableStyleType section)
        {
            CheckSection(section);
            // This replaces any section already in that slot with a new empty one, so its earlier
            // format is lost.
            Sections[(int)section] = new TCustomTableStyleSection();
        }

        /// <summary>
        /// Deletes a <see cref="TCustomTableStyleSection"/> in a <see cref="TCustomTableStyle"/>.
        /// </summary>
        /// <param name="section">Section to be deleted.</param>
        public void DeleteSection(TTableStyleType section)
        {
            CheckSection(section);
            Sections[(int)section] = null;
        }
        #endregion

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            TCustomTableStyle t = obj as TCustomTableStyle;
            if (t == null) return false;
            // Names are compared ordinally, so names that differ only in case count as different
            // styles.
            if (!string.Equals(Name, t.Name, StringComparison.Ordinal)) return false;
            if (CanBeUsedAsPivotTable != t.CanBeUsedAsPivotTable) return false;
            if (CanBeUsedAsTable != t.CanBeUsedAsTable) return false;

            for (int i = 0; i < SectionCount; i++)
            {
                // object.Equals lets a slot that is null on both sides count as equal, while null
                // against a created section counts as different.
                if (!object.Equals(Sections[i], t.Sections[i])) return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null name adds 0 to the hash.
            int ret = (object)Name == null ? 0 : Name.GetHashCode();
            int hsections = 0;

            for (int i = 0; i < SectionCount; i++)
            {
                // Empty slots are skipped. The index i goes into the incremental hash so that the
                // same section in a different slot gives a different hash.
                if (Sections[i] != null)
                    hsections = HashCoder.IncrementalHash(hsections, Sections[i].GetHashCode(), i);
            }

            return HashCoder.GetHash(ret, CanBeUsedAsPivotTable.GetHashCode(), CanBeUsedAsTable.GetHashCode(), hsections);
        }

        /// <summary>
        /// Returns a copy of this instanse.
        /// </summary>
        public TCustomTableStyle Clone()
        {
            TCustomTableStyle ret = new TCustomTableStyle();
            ret.Name = Name;
            ret.CanBeUsedAsPivotTable = CanBeUsedAsPivotTable;
            ret.CanBeUsedAsTable = CanBeUsedAsTable;
            for (int i = 0; i < SectionCount; i++)
            {
                // Only created sections are copied, each as a deep clone, so empty slots stay null
                // in the copy.
                if (Sections[i] != null)
                    ret.Sections[i] = Sections[i].Clone();
            }
            return ret;
        }
    }
}
