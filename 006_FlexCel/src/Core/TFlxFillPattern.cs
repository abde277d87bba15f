namespace FlexCel.Core
{
    /// <summary>
    /// Defines a fill pattern and it background and foreground color.
    /// </summary>
    public partial struct TFlxFillPattern
	{
        private TExcelGradient FGradient;
        private const TExcelGradient EmptyGradient = null;

        /// <summary>
        /// Excel Fill Pattern.
        /// </summary>
        public TFlxPatternStyle Pattern;

        /// <summary>
        /// Foreground pattern color.
        /// </summary>
        public TExcelColor FgColor;

        /// <summary>
        /// Background pattern color.
        /// </summary>
        public TExcelColor BgColor;

        /// <summary>
        /// Gradient of a Fill. null if this is not a gradient.
        /// </summary>
        public TExcelGradient Gradient
        {
            get
            {
                // A stale gradient can stay in FGradient after Pattern changes, so reads return
                // null unless the pattern is Gradient.
                return (Pattern == TFlxPatternStyle.Gradient) ? FGradient : null;
            }
            set
            {
                // Setting null clears the stored gradient but leaves Pattern alone, so the fill
                // keeps whatever pattern style it had.
                if (value == null) FGradient = null;
                else
                {
                    // The gradient is cloned so later changes by the caller cannot alter this
                    // fill, and setting one also switches Pattern to Gradient.
                    FGradient = value.Clone();
                    Pattern = TFlxPatternStyle.Gradient;
                }
            }
        }

        /// <summary>
        /// Compares 2 patterns.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TFlxFillPattern)) return false;
            return ((TFlxFillPattern)obj) == this;
        }

        /// <summary>
        /// Compares 2 styles
        /// </summary>
        static public bool operator !=(TFlxFillPattern f1, TFlxFillPattern f2)
        {
            return f1 == f2 == false;
        }

        public override int GetHashCode()
        {
            // All fills with no pattern hash alike, whatever their colours, which matches equality
            // that ignores colours for such fills.
            if (Pattern == TFlxPatternStyle.None) return Pattern.GetHashCode();

            int pattHash;
            // A gradient fill hashes by its gradient only, so its FgColor and BgColor do not
            // affect the hash.
            if (Gradient != null) pattHash = Gradient.GetHashCode();
            else pattHash = HashCoder.GetHash(FgColor.GetHashCode(), BgColor.GetHashCode());

            return HashCoder.GetHash(Pattern.GetHashCode(), pattHash);

        }

        public TFlxFillPattern Clone()
        {
            TFlxFillPattern result = (TFlxFillPattern)this.MemberwiseClone();
            // A memberwise copy would share the gradient object, so it is assigned again through
            // the setter to get a clone.
            result.Gradient = Gradient; //to make sure to clone possibly empty flgradients.
            // The setter can change Pattern when a gradient is present, so the original Pattern is
            // restored afterwards.
            result.Pattern = Pattern;
            return result;
        }
    }
}
