using System;
using System.Runtime.CompilerServices;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.XlsAdapter;

namespace FlexCel.Core
{
	/// <summary>
	/// A palette with no colours and an empty theme. Every lookup misses: index lookups give -1,
	/// colour lookups give TUIColor.Empty, and the count and version are 0.
	/// </summary>
	internal class TDummyFlexCelPalette : IFlexCelPalette
	{
        private TDummyFlexCelPalette(){ }

        public static TDummyFlexCelPalette Instance = new TDummyFlexCelPalette();

        private static readonly TTheme EmptyTheme = new TTheme();

        public TThemeColor NearestColorTheme(TUIColor value, out double tint)
        {
            tint = 0; return TThemeColor.None;
        }

        public int NearestColorIndex(TUIColor value)
        {
            return -1;
        }

        public TDrawingColor GetColorTheme(TThemeColor themeIndex)
        {
            return TUIColor.Empty;
        }

        public TUIColor GetColorPalette(int index)
        {
            return TUIColor.Empty;
        }

        public int ColorPaletteCount
        {
            get { return 0; }
        }

        public bool PaletteContainsColor(TExcelColor value)
        {
            return false;
        }

        /// <summary>
        /// Returns a new theme on each call, so a caller may change it without touching the shared
        /// EmptyTheme.
        /// </summary>
        public TTheme GetTheme()
        {
            return new TTheme();
        }
        /// <summary>
        /// Returns the shared instance. Changes made through this reference are seen by every later
        /// caller.
        /// </summary>
        public TTheme GetThemeNoClone()
        {
            return EmptyTheme;
        }

        public int GetColorPaletteVersion()
        {
            return 0;
        }
    }

    internal struct TColorIndexCache
    {
        internal TExcelColor LastColorStored; //Used to cache last search
        internal int LastColorInPalette;      //Used to cache last search
        internal TDrawingColor LastColorInTheme;    //Used to cache last search
        internal int Index;                   //Used to cache last search
        internal int PaletteVersion;

        /// <summary>
        /// Each check is cheap and can fail early. The palette version is tested first, so any
        /// palette edit voids the cached entry before the palette is read. The index is
        /// range-checked before GetColorPalette is called.
        /// </summary>
        internal bool ColorIsValid(TExcelColor aColor, IFlexCelPalette xls)
        {
            if (PaletteVersion != xls.GetColorPaletteVersion()) return false;
            // An Index of -1 maps to TbColors.Length, which the next range check rejects, so a
            // cache with Index -1 always reports invalid.
            int i = Index == -1 ? TExcelPalette.TbColors.Length : Index;
            if (i < 0 || i >= TExcelPalette.TbColors.Length) return false; //Invalid index.

            if (LastColorStored != aColor) return false;

            TUIColor uiColorInPalette = xls.GetColorPalette(i);
            // Only theme colours depend on the current theme, so only they must also match the
            // theme colour seen when the cache was filled.
            if (aColor.ColorType == TColorType.ThemeColor)
            {
                if (xls.GetColorTheme(aColor.Theme) != LastColorInTheme) return false;
            }

            // Valid only if the palette slot still holds the same ARGB value that was cached, even
            // when version, index and colour all match.
            return uiColorInPalette.ToArgb() == LastColorInPalette;
        }
    }

    /// <summary>
    /// Represents a stop in a gradient.
    /// </summary>
    public struct TGradientStop : IComparable
    {
        private double FPosition;
        private TExcelColor FColor;

    /// <summary>
    /// Initializes a new instance of the <see cref="TGradientStop"/> class.
    /// </summary>
    /// <param name="aPosition">Position of the stop, from 0 to 1. A value of 0 will be in the left of the shape, 0.5 means the middle of the shape, and 1 the right end of the shape. Positions between 0 and 1 will be mapped in between those values.</param>
    /// <param name="aColor">A color.</param>
        public TGradientStop(double aPosition, TExcelColor aColor)
        {
            FPosition = 0;
            FColor = aColor;

            Position = aPosition;
            Color = aColor;
        }

    /// <summary>
    /// Position of the stop, from 0 to 1. A value of 0 will be in the left of the shape, 0.5 means the middle of the shape, and
    /// 1 the right end of the shape. Positions between 0 and 1 will be mapped in between those values.
    /// </summary>
        public double Position
        {
            get {return FPosition;}
            set
            {
                // Positions outside [0, 1] throw; 0 and 1 themselves are allowed. NaN passes,
                // because both comparisons are false for it.
                if (value < 0 || value > 1)
                {
                    FlxMessages.ThrowException(FlxErr.ErrInvalidRange, "Position", value, 0, 1);
                }
                FPosition = value;
            }
        }

    /// <summary>
    /// A color for a gradient stop.
    /// </summary>
        public TExcelColor Color
        {
            get {return FColor;}
            set {FColor = value;}
        }

    /// <summary>
    /// Compares equality of this gradient stop with certain object.
    /// </summary>
    /// <param name="obj">A <see cref="TGradientStop"/> to compare.</param>
    /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (!(obj is TGradientStop)) return false;
            return (TGradientStop)obj == this;
        }

    /// <summary>
    /// Gets a hash code that represents the current instance.
    /// </summary>
    /// <returns>A hash code for this instance. This hash code is appropriate for use in a hashing algorithm and data structures such as a hash table.</returns>
        public override int  GetHashCode()
        {
            return HashCoder.GetHash(Position.GetHashCode(), Color.GetHashCode());
        }

    /// <summary>
    /// Determines whether two specified gradient stops have the same position and color.
    /// </summary>
    /// <param name="o1">The first gradient stop to compare.</param>
    /// <param name="o2">The second gradient stop to compare.</param>
    /// <returns>true if the o1 and o2 parameters represent the same position and color; otherwise, false.</returns>
        public static bool operator ==(TGradientStop o1, TGradientStop o2)
        {
            return o1.CompareTo(o2) == 0;
        }

    /// <summary>
    /// Determines whether two specified gradient stops do not have the same position and color.
    /// </summary>
    /// <param name="o1">The first gradient stop to compare.</param>
    /// <param name="o2">The second gradient stop to compare.</param>
    /// <returns>true if the o1 and o2 parameters represent different positions or colors; otherwise, false.</returns>
        public static bool operator != (TGradientStop o1, TGradientStop o2)
        {
            return o1 == o2 == false;
        }

    /// <summary>
    /// Compares two <see cref="TGradientStop"/> 
    /// </summary>
    /// <param name="o1">The first TGradientStop.</param>
    /// <param name="o2">The second TGradientStop.</param>
    /// <returns>true if o1 is greater or closer to 1 than o2.</returns>
        public static bool operator>(TGradientStop o1, TGradientStop o2)
        {
            return o1.CompareTo(o2) > 0;
        }

    /// <summary>
    /// Compares two <see cref="TGradientStop"/> 
    /// </summary>
    /// <param name="o1">The first TGradientStop.</param>
    /// <param name="o2">The second TGradientStop.</param>
    /// <returns>true if o1 is closer to 0 than o2.</returns>
        public static bool operator <(TGradientStop o1, TGradientStop o2)
        {
            return o1.CompareTo(o2) < 0;
        }

        #region IComparable Members

        /// <summary>
        /// Compares this to another object.
        /// </summary>
        /// <param name="obj">A <see cref="TGradientStop"/> to compare.</param>
        /// <returns>1 if this object is greater or closer to 1 than obj, 0 if they are the same, - 1 if this object is closer to 0 than obj.</returns>
        public int CompareTo(object obj)
        {
            if (!(obj is TGradientStop)) return 1;
            TGradientStop g = (TGradientStop)obj;

            int compRes = Position.CompareTo(g.Position);
            if (compRes != 0) return compRes;

            compRes = Color.CompareTo(g.Color);
            if (compRes != 0) return compRes;

            return 0;
        }
        #endregion
    }

    /// <summary>
    /// Base class for all gradients. 
    /// </summary>
    /// <example>
    /// <para><code>C#</code></para>
    /// <code>
    /// using (ExcelFile xls = new XlsFile(@"Test.xlsx", true))
    /// using (ExcelImageFormat img = new ExcelImageFormat())
    /// {
    ///     TGradientStop[] Stops = new TGradientStop[5];
    ///     Stops[0] = new TGradientStop(0, TExcelColor.FromArgb(0x000000)); //black
    ///     Stops[1] = new TGradientStop(0.25, TExcelColor.FromArgb(0xFF0000)); //red
    ///     Stops[2] = new TGradientStop(0.5, TExcelColor.FromArgb(0xFFFF00)); //yellow
    ///     Stops[3] = new TGradientStop(0.75, TExcelColor.FromArgb(0x00FF00)); //green
    ///     Stops[4] = new TGradientStop(1, TExcelColor.FromArgb(0x0000FF)); //blue
    /// 
    ///     TExcelLinearGradient Gr = new TExcelLinearGradient(Stops, -40);
    /// 
    ///     img.ShapeDefaultFill = new TShapeFill(Gr);
    ///     xls.Recalc();
    /// 
    ///     xls.PageScale = 400;
    ///     xls.Save(@"Gradient.png", img);
    /// }
    /// </code>
    /// </example>
    /// <example>
    /// <para><code>VB</code></para>
    /// <code>
    /// Using xls As ExcelFile = New XlsFile("Test.xlsx", True)
    /// Using img As New ExcelImageFormat()
    ///     Dim Stops(4) As TGradientStop
    ///     Stops(0) = New TGradientStop(0, TExcelColor.FromArgb(&amp;H000000)) 'black
    ///     Stops(1) = New TGradientStop(0.25, TExcelColor.FromArgb(&amp;HFF0000)) 'red
    ///     Stops(2) = New TGradientStop(0.5, TExcelColor.FromArgb(&amp;HFFFF00)) 'yellow
    ///     Stops(3) = New TGradientStop(0.75, TExcelColor.FromArgb(&amp;H00FF00)) 'green
    ///     Stops(4) = New TGradientStop(1, TExcelColor.FromArgb(&amp;H0000FF)) 'blue
    /// 
    ///     Dim Gr As New TExcelLinearGradient(Stops, -40)
    ///
    ///     img.ShapeDefaultFill = New TShapeFill(Gr)
    ///     xls.Recalc()
    /// 
    ///     xls.PageScale = 400
    ///     xls.Save("Gradient.png", img)
    /// End Using
    /// End Using
    /// </code>
    /// </example>
    
    public abstract class TExcelGradient
    {
        /// <summary>
        /// Internal use. Gets the type of this gradient.
        /// </summary>
        protected TGradientType FGradientType;
        TGradientStop[] FStops;

        /// <summary>
        /// Creates a new instance of <see cref="TExcelGradient"/>.
        /// </summary>
        protected TExcelGradient()
        {
        }

        /// <summary>
        /// Gets the type of this gradient.
        /// </summary>
        public TGradientType GradientType
        {
            get {return FGradientType;}
        }

        /// <summary>
        /// Gets or Sets the stops that form this gradient.
        /// </summary>
        public TGradientStop[] Stops
        {
            get {return FStops;}
            set {FStops = value;}
        }

        /// <summary>
        /// Creates a clone of this object.
        /// </summary>
        /// <returns></returns>
        public TExcelGradient Clone()
        {
            TExcelGradient Result = (TExcelGradient)MemberwiseClone();
            if (Stops != null) Result.Stops = (TGradientStop[])Stops.Clone();
            return Result;
        }

        /// <summary>
        /// Returns true if both objects are TExcelGradient, and have the same values.
        /// </summary>
        /// <param name="obj">The object to compare with this one.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            TExcelGradient g = obj as TExcelGradient;
            if (g == null) return false;

            if (GradientType != g.GradientType) return false;
            if (Stops == null) 
            {
                return g.Stops == null;
            }
            
            if (g.Stops == null) return false;

            if (Stops.Length != g.Stops.Length) return false;

            for (int i = 0; i < Stops.Length; i++)
            {
                if (Stops[i] != g.Stops[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a hash code that represents the current instance.
        /// </summary>
        /// <returns>A hash code for this instance. This hash code is appropriate for use in a hashing algorithm and data structures such as a hash table.</returns>
        public override int GetHashCode()
        {
            // A null array and an empty array both hash to 0. That is allowed, since unequal
            // objects may share a hash.
            int StopsHash = Stops == null? 0 : StopsGetHashCode();
            return HashCoder.GetHash(GradientType.GetHashCode(), StopsHash);
        }

        /// <summary>
        /// Each stop is chained into the running hash, so the result depends on the order of the
        /// stops, just as Equals does.
        /// </summary>
        private int StopsGetHashCode()
        {
            int Result = 0;
            for (int i = 0; i < Stops.Length; i++)
            {
                Result = HashCoder.GetHashObj(Result, Stops[i]);
            }
            return Result;
        }


    }

    /// <summary>
    /// Represents a simple Linear Gradient. 
    /// </summary>
    /// <example>
    /// <para><code>C#</code></para>
    /// <code>
    /// using (ExcelFile xls = new XlsFile(@"Test.xlsx", true))
    /// using (ExcelImageFormat img = new ExcelImageFormat())
    /// {
    ///     TGradientStop[] Stops = new TGradientStop[5];
    ///     Stops[0] = new TGradientStop(0, TExcelColor.FromArgb(0x000000)); //black
    ///     Stops[1] = new TGradientStop(0.25, TExcelColor.FromArgb(0xFF0000)); //red
    ///     Stops[2] = new TGradientStop(0.5, TExcelColor.FromArgb(0xFFFF00)); //yellow
    ///     Stops[3] = new TGradientStop(0.75, TExcelColor.FromArgb(0x00FF00)); //green
    ///     Stops[4] = new TGradientStop(1, TExcelColor.FromArgb(0x0000FF)); //blue
    /// 
    ///     TExcelLinearGradient Gr = new TExcelLinearGradient(Stops, -40);
    /// 
    ///     img.ShapeDefaultFill = new TShapeFill(Gr);
    ///     xls.Recalc();
    /// 
    ///     xls.PageScale = 400;
    ///     xls.Save(@"Gradient.png", img);
    /// }
    /// </code>
    /// </example>
    /// <example>
    /// <para><code>VB</code></para>
    /// <code>
    /// Using xls As ExcelFile = New XlsFile("Test.xlsx", True)
    /// Using img As New ExcelImageFormat()
    ///     Dim Stops(4) As TGradientStop
    ///     Stops(0) = New TGradientStop(0, TExcelColor.FromArgb(&amp;H000000)) 'black
    ///     Stops(1) = New TGradientStop(0.25, TExcelColor.FromArgb(&amp;HFF0000)) 'red
    ///     Stops(2) = New TGradientStop(0.5, TExcelColor.FromArgb(&amp;HFFFF00)) 'yellow
    ///     Stops(3) = New TGradientStop(0.75, TExcelColor.FromArgb(&amp;H00FF00)) 'green
    ///     Stops(4) = New TGradientStop(1, TExcelColor.FromArgb(&amp;H0000FF)) 'blue
    /// 
    ///     Dim Gr As New TExcelLinearGradient(Stops, -40)
    ///
    ///     img.ShapeDefaultFill = New TShapeFill(Gr)
    ///     xls.Recalc()
    /// 
    ///     xls.PageScale = 400
    ///     xls.Save("Gradient.png", img)
    /// End Using
    /// End Using
    /// </code>
    /// </example>
    public class TExcelLinearGradient :TExcelGradient
    {
        private double FRotationAngle;

    /// <summary>
    /// Creates a new instance of <see cref="TExcelLinearGradient"/>.
    /// </summary>
        public TExcelLinearGradient()
        {
            FGradientType = TGradientType.TLinearGradient;
        }

    /// <summary>
    /// Creates a new instance of <see cref="TExcelLinearGradient"/>.
    /// </summary>
    /// <param name="aStops">An array of color stops to create the gradient.</param>
    /// <param name="aRotationAngle">An angle in degrees for the gradient rotation.</param>
        public TExcelLinearGradient(TGradientStop[] aStops, double aRotationAngle)
            : this()
        {
            if (aStops != null) Stops = (TGradientStop[])aStops.Clone();
            FRotationAngle = aRotationAngle;
        }

    /// <summary>
    /// Gets or sets the rotation angle of this gradient. Values are expressed in degrees, and rotation is counterclockwise.
    /// </summary>
        public double RotationAngle
        {
            get {return FRotationAngle;}
            set {FRotationAngle = value;}
        }

    /// <summary>
    /// Returns true if both objects are TExcelGradient, and have the same values.
    /// </summary>
    /// <param name="obj">The object to compare with this one.</param>
    /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj) == false) return false;
            TExcelLinearGradient g = obj as TExcelLinearGradient;
            if (g == null) return false;

            if (RotationAngle != g.RotationAngle) return false;

            return true;
        }

    /// <summary>
    /// Gets a hash code that represents the current instance.
    /// </summary>
    /// <returns>A hash code for this instance. This hash code is appropriate for use in a hashing algorithm and data structures such as a hash table.</returns>
        public override int GetHashCode()
        {
            return HashCoder.GetHash(base.GetHashCode(), RotationAngle.GetHashCode());
        }
    }
}
