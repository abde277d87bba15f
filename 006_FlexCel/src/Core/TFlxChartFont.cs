#region Using directives
using System;


#endregion


namespace FlexCel.Core
{
    /// <summary>
    /// Enhances an existing FlxFont to be able to scale fonts and set fonts as "Calculated" fonts on charts and print settings.
    /// </summary>
    /// <remarks>
    /// Charts do not scale properly when zoomed inside Excel, nor do they allow
    /// fine-grained formatting of their fonts.<br/>
    /// TFlxChartFont solves this issue, by storing the <b>Scale</b> of the font, additionally to the font itself.<br/>
    /// Instead of setting the size of the font, its scale is set, and the font will grow/shrink as the scale changes. The resolution of 
    /// a font using the scale is 1/100 of the base size of the font (ie, can have 101 different sizes between a font that is not 
    /// scaled(1.00) and a 0.01 scaled one).<br/>
    /// The font size specified in the <see cref="Font"/> member is considered the "base size" for this font. In a chart, for example, 
    /// this might correspond to a 10 point font, as TFlxChartFont only stores the scale, not the old font, so that information is not
    /// saved. If you don't want this behavior (or, for example, want to only set fonts that are 100 points), then set 
    /// <see cref="IsCalculated"/> to <b>False</b>.
    /// </remarks>
    /// <example>
    /// Axis with small font, using steps of 1/100 of the default:
    /// <code>
    /// //Set the axis font to a size equal to 75% of Arial 12 (9 points).
    /// Workbook.BeginChartEdit(1);
    /// TCategoryAxis xAxis = (TCategoryAxis) Workbook.GetChartAxis(-1, TAxisType.Category);
    /// xAxis.Font.Scale = 0.75;
    /// xAxis.Font.Font = new TFlxFont("Arial", 12);
    /// Workbook.EndChartEdit();
    /// </code>
    /// </example>
    /// <example>
    /// Absolute font:
    /// <code>
    /// //Set the axis font to Arial 20
    /// Workbook.BeginChartEdit(1);
    /// TCategoryAxis xAxis = (TCategoryAxis) Workbook.GetChartAxis(-1, TAxisType.Category);
    /// xAxis.Font.Scale = 1;
    /// xAxis.Font.Font = new TFlxFont("Arial", 20);
    /// xAxis.Font.IsCalculated = false;
    /// Workbook.EndChartEdit();
    /// </code>
    /// </example>
    public class TFlxChartFont: ICloneable
    {
        private double FScale;
        private bool FIsCalculated;
        private TFlxFont FFont;
 
        ///<summary>
        ///Initializes a new instance of the <see cref="TFlxChartFont"/> class with default parameters.
        ///</summary>
        public TFlxChartFont()
        {
            // This constructor leaves Scale at 0 and IsCalculated at false, unlike every other
            // constructor, which sets Scale to 1 and IsCalculated to true. Clone depends on this
            // and overwrites both afterwards.
            FFont = new TFlxFont();
        }

        ///<summary>
        ///Initializes a new instance of the <see cref="TFlxChartFont"/> class with the specified <paramref name="aFont"/>.
        ///</summary>
        ///<param name="aFont">The font object.</param>
        public TFlxChartFont(TFlxFont aFont)
        {
            // The font is kept by reference without cloning, so later changes to aFont affect this
            // chart font.
            FFont = aFont;
            FScale = 1;
            FIsCalculated = true;
        }

        ///<summary>
        ///Initializes a new instance of the <see cref="TFlxChartFont"/> class with the specified name and size.
        /// It also sets the font as calculated and scale = 1. It's equivalent to call <see cref="TFlxChartFont(string ,int ,bool )"/> with aCalculated=true.
        ///</summary>
        ///<param name="aName">The font name.</param>
        ///<param name="Size20">The font size in 20th of points.</param>
        public TFlxChartFont(string aName, int Size20)
        {
            FFont = new TFlxFont(aName, Size20);
            FScale = 1;
            // This makes the font calculated by default, so the effective size is Size20 times
            // Scale. For example, 240 times 0.75 gives 180 twentieths, which is 9 points.
            FIsCalculated = true;
        }

        ///<summary>
        ///Initializes a new instance of the <see cref="TFlxChartFont"/> class with the specified name and size.
        ///</summary>
        ///<param name="aName">The font name.</param>
        ///<param name="Size20">The font size in 20th of points.</param>
        ///<param name="aIsCalculated">
        /// Indicates that the font size should be calculated from its original size.
        /// If <b>true</b>,the size of the font will depend on <see cref="Scale"/>, otherwise, the font will always be <paramref name="Size20" />. 
        /// Set to true for most charts, and false only if you really need to specify an absolute size. <br/><b>Caution:</b> If you set this parameter to
        /// <b>false</b> and then save the file as an XLS file, some aplications (like Excel) will not be able to read the file in XLS format.</param>
        public TFlxChartFont(string aName, int Size20, bool aIsCalculated)
        {
            FFont = new TFlxFont(aName, Size20);
            FScale = 1;
            // When this is false, the size is fixed at Size20 and Scale is ignored.
            FIsCalculated = aIsCalculated;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="TFlxChartFont"/> class with the specified parameters.
        /// </summary>
        /// <param name="aName">The font name.</param>
        /// <param name="Size20">The font size in 20th of points.</param>
        /// <param name="aColor">The font color.</param>
        /// <param name="aStyle">The font style.</param>
        /// <param name="aUnderline">The font underline type.</param>
        /// <param name="aScheme">The font scheme</param>
        ///<exception cref="EFlxBadIndexException">aSize is outside the admited range (1..8192).</exception>
        ///<exception cref="ArgumentNullException">aName == null.</exception>
        public TFlxChartFont(string aName,int Size20, TExcelColor aColor, TFlxFontStyles aStyle, 
            TFlxUnderline aUnderline, TFontScheme aScheme)
        {
            // The two zeros are passed straight to TFlxFont and are not exposed by this class.
            FFont = new TFlxFont(aName, Size20, aColor, aStyle, aUnderline, 0,0, aScheme);
            FScale = 1;
            FIsCalculated = true;
        }

        /// <summary>
        /// Scale of the font, relative to the base size given in <see cref="Font"/>.
        /// </summary>
        public double Scale
        {
            get { return FScale; }
            // The value is stored unchecked. The documented steps of 1/100 are not enforced here.
            set { FScale = value; }
        }

        /// <summary>
        /// The font Object.
        /// </summary>
        public TFlxFont Font
        {
            get { return FFont; }
            // This setter stores the reference without cloning it.
            set {FFont = value;}
        }

    	/// <summary>
		/// Indicates that the font size should be calculated from scale.
		/// </summary>
        /// <remarks>
        /// If <b>true</b>,the size of the font will depend on <see cref="Scale"/>, otherwise, the font will always be <see cref="TFlxFont.Size20"/>. 
        /// Set to true for most charts, and false only if you really need to specify an absolute size.</remarks>
        public bool IsCalculated
        {
            get { return FIsCalculated; }
            set { FIsCalculated = value; }
        }

        #region ICloneable Members
        ///<summary>
        ///Creates a new object that is a copy of the current instance.
        ///</summary>
        ///<returns>
        ///A new object that is a copy of this instance.
        ///</returns>
        public object Clone()
        {
            // This starts from the parameterless constructor, so each field it sets to a default
            // is then overwritten below.
            TFlxChartFont Result = new TFlxChartFont();
            Result.Scale = Scale;
            // The font is deep-cloned so the copy and the original can be edited independently. A
            // null font stays null on the copy, since the constructor's default font is replaced
            // only when a font exists.
            if (FFont != null) Result.FFont = (TFlxFont)FFont.Clone();
            Result.FIsCalculated = this.FIsCalculated;


            return Result;
        }

        #endregion
    }
}
