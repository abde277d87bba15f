namespace FlexCel.Core
{
    /// <summary>
    /// Specifies which formatting a cell has.
    /// </summary>
    public class TTableFormat
    {
        /// <summary>
        /// What block of formatting aplies.
        /// </summary>
        public TTableApplyFont ApplyFont;

        /// <summary>
        /// Format to apply.
        /// </summary>
        public TTableFont Font;

        /// <summary>
        /// What block of formatting aplies.
        /// </summary>
        public TTableApplyFill ApplyFill;

        /// <summary>
        /// Format to apply.
        /// </summary>
        public TFlxFillPattern Fill;

        /// <summary>
        /// What block of formatting aplies.
        /// </summary>
        public TTableApplyBorders ApplyBorders;

        /// <summary>
        /// Format to apply.
        /// </summary>
        public TTableBorders Borders;
		
		/// <summary>
		/// Creates a new TTableFormat structure.
		/// </summary>
        public TTableFormat()
        {
        }

        /// <summary>
        /// Returns true if there is formatting for fonts.
        /// </summary>
        public bool HasFontBlock
        {
            get
            {
				return !(ApplyFont.IsEmpty);
            }
        }

        /// <summary>
        /// Returns true if there is formatting for borders.
        /// </summary>
        public bool HasBorderBlock
        {
            get
            {
				return !(ApplyBorders.IsEmpty);
            }
        }

        /// <summary>
        /// Returns true if there is formatting for fill.
        /// </summary>
        public bool HasFillBlock
        {
            get
            {
				return !(ApplyFill.IsEmpty);
            }
        }

        /// <summary>
        /// Returns a new instance ofthis object.
        /// </summary>
        public TTableFormat Clone()
        {
            // MemberwiseClone copies the fields one by one, so the Apply flags and the Font, Fill
            // and Borders values are copied as they are; any of them that is a reference type
            // stays shared with the original.
            return (TTableFormat)MemberwiseClone();
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            int hhash = ApplyFont.GetHashCode();
            // Each font part only adds to the hash when its Apply flag is set, so a font value
            // that is not applied has no effect on the hash.
            int hcolor = ApplyFont.Color ? Font.Color.GetHashCode() : 0;
            // Bold, italic and strikeout all come from Font.Style, so the style hash is taken if
            // either of those flags is set.
            int hfontstyle = (ApplyFont.BoldAndItalic || ApplyFont.Strikeout) ? Font.Style.GetHashCode() : 0;
            int hunderline = ApplyFont.Underline ? Font.Underline.GetHashCode() : 0;

            // Fill.GetHashCode is always added below, whether or not ApplyFill says the fill
            // applies, unlike the font and border parts.
            int fill = ApplyFill.GetHashCode();

            int border = ApplyBorders.GetHashCode();
            // Each border side adds to the hash only when its side is applied; otherwise it adds
            // 0.
            int borderLeft = ApplyBorders.Left ? Borders.Left.GetHashCode() : 0;
            int borderRight = ApplyBorders.Right ? Borders.Right.GetHashCode() : 0;
            int borderTop = ApplyBorders.Top ? Borders.Top.GetHashCode() : 0;
            int borderBottom = ApplyBorders.Bottom ? Borders.Bottom.GetHashCode() : 0;
            int borderInsideV = ApplyBorders.InsideVertical ? Borders.InsideVertical.GetHashCode() : 0;
            int borderInsideH = ApplyBorders.InsideHorizontal ? Borders.InsideHorizontal.GetHashCode() : 0;

            // All thirteen parts are combined in this fixed order, so reordering them changes
            // every hash value.
            return HashCoder.GetHash(hhash, hcolor, hfontstyle, hunderline, 
                fill, Fill.GetHashCode(),
                border, borderLeft, borderRight, borderTop, borderBottom, borderInsideV, borderInsideH);
        }
    }
}
