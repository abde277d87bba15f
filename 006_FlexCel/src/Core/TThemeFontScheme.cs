using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.Core
{
	/// <summary>
	/// Holds a pair made of a script tag and the typeface used for that script.
	/// </summary>
	internal struct TFontScriptDef
	{
		internal readonly string Script;
		internal readonly string TypeFace;

		internal TFontScriptDef(string aScript, string aTypeFace)
		{
			Script = aScript;
			TypeFace = aTypeFace;
		}
	}

	/// <summary>
	/// Describes the font scheme of a theme.
	/// </summary>
	public class TThemeFontScheme 
	{
		private TThemeFont FMajorFont;
		private TThemeFont FMinorFont;

		private string FName;

		/// <summary>
		/// Creates a new set of Theme Fonts.
		/// </summary>
		public TThemeFontScheme()
		{
			FName = "";
			// These setters treat null as a request for the built-in default, so after
			// construction both fonts hold the standard script tables and are not null.
			MajorFont = null;  
			MinorFont = null;
			
		}
		#region Static Members
		/// <summary>
		/// The major scripts.
		/// </summary>
		private static readonly TFontScriptDef[] MajorScripts = CreateMajorScripts();

		/// <summary>
		/// The minor scripts.
		/// </summary>
		private static readonly TFontScriptDef[] MinorScripts = CreateMinorScripts();

		/// <summary>
		/// Scripts of the major font of the standard theme.
		/// </summary>
		private static readonly StringStringHashtable MajorDef = CreateMajorDef();

		/// <summary>
		/// Scripts of the minor font of the standard theme.
		/// </summary>
		private static readonly StringStringHashtable MinorDef = CreateMinorDef();

		private static StringStringHashtable CreateMinorDef()
		{
			StringStringHashtable minor = new StringStringHashtable();
			foreach (TFontScriptDef def in MinorScripts)
			{
				minor[def.Script] = def.TypeFace;
			}
		    return minor;
		}

		private static TFontScriptDef[] CreateMinorScripts()
		{
			// The array size must match the number of entries filled in below; a slot left over
			// would be a default struct with a null script tag.
			TFontScriptDef[] minorScr = new TFontScriptDef[30];
			minorScr[0] = new TFontScriptDef("Jpan", "Yu Gothic");
			minorScr[1] = new TFontScriptDef("Hang", "맑은 고딕");
			// Non-Latin typeface names are kept exactly as they are written, because lookups and
			// standard checks compare them as exact strings.
			minorScr[2] = new TFontScriptDef("Hans", "微软雅黑");
			minorScr[3] = new TFontScriptDef("Hant", "新細明體");
			minorScr[4] = new TFontScriptDef("Arab", "Times New Roman");
			minorScr[5] = new TFontScriptDef("Hebr", "Times New Roman");
			minorScr[6] = new TFontScriptDef("Thai", "Tahoma");
			minorScr[7] = new TFontScriptDef("Ethi", "Nyala");
			minorScr[8] = new TFontScriptDef("Beng", "Vrinda");
			minorScr[9] = new TFontScriptDef("Gujr", "Shruti");
			minorScr[10] = new TFontScriptDef("Khmr", "DaunPenh");
			minorScr[11] = new TFontScriptDef("Knda", "Tunga");
			minorScr[12] = new TFontScriptDef("Guru", "Raavi");
			minorScr[13] = new TFontScriptDef("Cans", "Euphemia");
			minorScr[14] = new TFontScriptDef("Cher", "Plantagenet Cherokee");
			minorScr[15] = new TFontScriptDef("Yiii", "Microsoft Yi Baiti");
			minorScr[16] = new TFontScriptDef("Tibt", "Microsoft Himalaya");
			minorScr[17] = new TFontScriptDef("Thaa", "MV Boli");
			minorScr[18] = new TFontScriptDef("Deva", "Mangal");
			minorScr[19] = new TFontScriptDef("Telu", "Gautami");
			minorScr[20] = new TFontScriptDef("Taml", "Latha");
			minorScr[21] = new TFontScriptDef("Syrc", "Estrangelo Edessa");
			minorScr[22] = new TFontScriptDef("Orya", "Kalinga");
			minorScr[23] = new TFontScriptDef("Mlym", "Kartika");
			minorScr[24] = new TFontScriptDef("Laoo", "DokChampa");
			minorScr[25] = new TFontScriptDef("Sinh", "Iskoola Pota");
			minorScr[26] = new TFontScriptDef("Mong", "Mongolian Baiti");
			// The minor and major tables are not the same everywhere; for example here Viet uses
			// Times New Roman, while the major table uses Arial.
			minorScr[27] = new TFontScriptDef("Viet", "Times New Roman");
			minorScr[28] = new TFontScriptDef("Uigh", "Microsoft Uighur");
			minorScr[29] = new TFontScriptDef("Geor", "Sylfaen");
			return minorScr;
		}

		private static StringStringHashtable CreateMajorDef()
		{
			StringStringHashtable major = new StringStringHashtable();
			foreach (TFontScriptDef def in MajorScripts)
			{
				major[def.Script] = def.TypeFace;
			}
            return major;
		}

		private static TFontScriptDef[] CreateMajorScripts()
		{
			TFontScriptDef[] majorScr = new TFontScriptDef[30];
			majorScr[0] = new TFontScriptDef("Jpan", "Yu Gothic Light");
			majorScr[1] = new TFontScriptDef("Hang", "맑은 고딕");
			majorScr[2] = new TFontScriptDef("Hans", "微软雅黑 Light");
			majorScr[3] = new TFontScriptDef("Hant", "新細明體");
			majorScr[4] = new TFontScriptDef("Arab", "Times New Roman");
			majorScr[5] = new TFontScriptDef("Hebr", "Times New Roman");
			majorScr[6] = new TFontScriptDef("Thai", "Tahoma");
			majorScr[7] = new TFontScriptDef("Ethi", "Nyala");
			majorScr[8] = new TFontScriptDef("Beng", "Vrinda");
			majorScr[9] = new TFontScriptDef("Gujr", "Shruti");
			majorScr[10] = new TFontScriptDef("Khmr", "MoolBoran");
			majorScr[11] = new TFontScriptDef("Knda", "Tunga");
			majorScr[12] = new TFontScriptDef("Guru", "Raavi");
			majorScr[13] = new TFontScriptDef("Cans", "Euphemia");
			majorScr[14] = new TFontScriptDef("Cher", "Plantagenet Cherokee");
			majorScr[15] = new TFontScriptDef("Yiii", "Microsoft Yi Baiti");
			majorScr[16] = new TFontScriptDef("Tibt", "Microsoft Himalaya");
			majorScr[17] = new TFontScriptDef("Thaa", "MV Boli");
			majorScr[18] = new TFontScriptDef("Deva", "Mangal");
			majorScr[19] = new TFontScriptDef("Telu", "Gautami");
			majorScr[20] = new TFontScriptDef("Taml", "Latha");
			majorScr[21] = new TFontScriptDef("Syrc", "Estrangelo Edessa");
			majorScr[22] = new TFontScriptDef("Orya", "Kalinga");
			majorScr[23] = new TFontScriptDef("Mlym", "Kartika");
			majorScr[24] = new TFontScriptDef("Laoo", "DokChampa");
			majorScr[25] = new TFontScriptDef("Sinh", "Iskoola Pota");
			majorScr[26] = new TFontScriptDef("Mong", "Mongolian Baiti");
			majorScr[27] = new TFontScriptDef("Viet", "Arial");
			majorScr[28] = new TFontScriptDef("Uigh", "Microsoft Uighur");
			majorScr[29] = new TFontScriptDef("Geor", "Sylfaen");
			return majorScr;
		}

		private static TThemeFont CreateDefaultMajorFont()
		{
			TThemeFont maj = new TThemeFont();
			maj.Latin = new TThemeTextFont("Calibri Light", "2F0F0302020204030204", TPitchFamily.Variable | TPitchFamily.Swiss, TFontCharSet.ANSI);
			// The East Asian and complex script fonts start with an empty typeface and no panose;
			// per-script fonts come from the script table instead.
			maj.EastAsian = new TThemeTextFont(String.Empty, null, TPitchFamily.None, TFontCharSet.Default);
			maj.ComplexScript = new TThemeTextFont(String.Empty, null, TPitchFamily.None, TFontCharSet.Default);
			// Scripts are added in the order of the array, and that order is the one
			// GetFontScripts will later report.
			foreach (TFontScriptDef def in MajorScripts)
			{
				maj.AddFont(def.Script, def.TypeFace);
			}
			return maj;
		}

		private static TThemeFont CreateDefaultMinorFont()
		{
			TThemeFont min = new TThemeFont();
			min.Latin = new TThemeTextFont("Calibri", "2F0F0502020204030204", TPitchFamily.Variable | TPitchFamily.Swiss, TFontCharSet.ANSI);
			min.EastAsian = new TThemeTextFont(String.Empty, null, TPitchFamily.None, TFontCharSet.Default);
			min.ComplexScript = new TThemeTextFont(String.Empty, null, TPitchFamily.None, TFontCharSet.Default);
			foreach (TFontScriptDef def in MinorScripts)
			{
				min.AddFont(def.Script, def.TypeFace);
			}
			return min;
		}
		#endregion

		/// <summary>
		/// Name of theme font scheme.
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
		/// Font for major themes.
		/// </summary>
		public TThemeFont MajorFont
		{
			get
			{
				return FMajorFont;
			}
			set
			{
				// Setting null does not store null; it builds a new default major font, so this
				// property is never null after a set.
				if (value == null) FMajorFont = CreateDefaultMajorFont();
				else FMajorFont = value;
			}
		}

		/// <summary>
		/// Font for minor themes.
		/// </summary>
		public TThemeFont MinorFont
		{
			get
			{
				return FMinorFont;
			}
			set
			{
				if (value == null) FMinorFont = CreateDefaultMinorFont();
				else FMinorFont = value;
			}
		}

		internal TThemeFontScheme Clone()
		{
			TThemeFontScheme ret = new TThemeFontScheme();
			ret.Name = Name;
			// This writes the fields directly, skipping the setters, so a null font stays null and
			// is not turned into the default.
			ret.FMajorFont = FMajorFont == null? null: FMajorFont.Clone();
			ret.FMinorFont = FMinorFont == null? null: FMinorFont.Clone();
			return ret;

		}

		/// <summary>
		/// Returns true only if every script in the font exists in the given default table with
		/// exactly the same typeface. A font with fewer scripts than the table can still count as
		/// standard, and a font with no scripts always counts as standard.
		/// </summary>
		private static bool IsScriptStandard(TThemeFont MFont, StringStringHashtable MDef)
		{
			string[] FontScripts = MFont.GetFontScripts();
			foreach (string scriptTag in FontScripts)
			{
				string MajorFontTypeface;
				if (!MDef.TryGetValue(scriptTag, out MajorFontTypeface))
					return false;

				if (MajorFontTypeface != MFont.GetFont(scriptTag))
					return false;
			}
			return true;
		}

    }

	/// <summary>
	/// A theme font
	/// </summary>
	public partial class TThemeFont
	{
		private TThemeTextFont FLatin;
		private TThemeTextFont FEastAsian;
		private TThemeTextFont FComplexScript;
		/// <summary>
		/// FFontCollection maps each script to its typeface, and FOrderedFonts keeps the scripts in
		/// the order they were added. The two must be kept in step.
		/// </summary>
		private readonly StringStringHashtable FFontCollection;
		private readonly List<string> FOrderedFonts;
		
		/// <summary>
		/// Creates a new theme font.
		/// </summary>
		public TThemeFont()
		{
			FFontCollection = new StringStringHashtable(); 
			FOrderedFonts = new List<string>(); 
		}

		/// <summary>
		/// Creates a new theme font.
		/// </summary>
		/// <param name="aLatin">Font for Latin.</param>
		/// <param name="aEastAsian">Font for EastAsian.</param>
		/// <param name="aComplexScript">Font for CopmplexScript.</param>

        public TThemeFont(TThemeTextFont aLatin, TThemeTextFont aEastAsian, TThemeTextFont aComplexScript) : this()
        {
            Latin = aLatin;
            EastAsian = aEastAsian;
            ComplexScript = aComplexScript;
        }

		/// <summary>
		/// Font for latin.
		/// </summary>
		public TThemeTextFont Latin
		{
			get
			{
				return FLatin;
			}
			set
			{
				FLatin = value;
			}
		}

		/// <summary>
		/// Font for East Asian.
		/// </summary>
		public TThemeTextFont EastAsian
		{
			get
			{
				return FEastAsian;
			}
			set
			{
				FEastAsian = value;
			}
		}

		/// <summary>
		/// Font for complex scripts.
		/// </summary>
		public TThemeTextFont ComplexScript
		{
			get
			{
				return FComplexScript;
			}
			set
			{
				FComplexScript = value;
			}
		}

		/// <summary>
		/// Returns a font for a specific script.
		/// </summary>
		/// <param name="script">Script to get the font from</param>
		/// <returns>Font or null if there is no font defined for that script.</returns>
		public string GetFont(string script)
		{
			string font;
			return FFontCollection.TryGetValue(script, out font) ? font : null;
		}

		/// <summary>
		/// Removes all fonts from the theme.
		/// </summary>
		public void ClearFonts()
		{
			FFontCollection.Clear();
			// Both collections are cleared together so that the order list does not keep scripts
			// that are no longer in the map.
			FOrderedFonts.Clear();
		}

        /// <summary>
        /// Returns a list with the script tags in the order they apear in the font collection.
        /// </summary>
        public string[] GetFontScripts()
		{
			// The array is sized from the map but filled from the order list. This relies on both
			// holding the same number of scripts.
			String [] ret = new string[FFontCollection.Count];
			int i =0;
			foreach (string s in FOrderedFonts)
			{
				ret[i] = s;
				i++;
			}
            return ret;
		}

		/// <summary>
		/// Returns a copy of this instance.
		/// </summary>
		public TThemeFont Clone()
		{
			TThemeFont ret = new TThemeFont();
			// TThemeTextFont is a struct, so these assignments copy the values; only the script
			// entries need to be added again.
			ret.Latin = Latin;
			ret.EastAsian = EastAsian;
			ret.ComplexScript = ComplexScript; 
			// Fonts are added again in their recorded order so the clone reports its scripts in
			// the same order.
			foreach (string k in FOrderedFonts)
			{
				ret.AddFont(k, FFontCollection[k]);
			}
            return ret;
		}

		private static bool SameFontCollection(StringStringHashtable f1, StringStringHashtable f2)
		{
			// Two null collections count as the same; only one being null counts as different.
			if (f1 == null) return f2 == null;
			if (f2 == null) return false;
			if (f1.Count != f2.Count) return false;

			foreach (string s in f1.Keys)
			{
				if (!f2.ContainsKey(s)) return false;
				if (f2[s] != f1[s]) return false;
			}
                return true;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// The ordered script list is passed as an object, so the list's own hash, not its
			// contents, is what gets combined.
			return HashCoder.GetHashObj(new object[] { Latin, EastAsian, ComplexScript, FOrderedFonts });
		}
	}


	/// <summary>
	/// A font for a specific text part in a theme.
	/// </summary>
	public struct TThemeTextFont: IComparable, IComparable<TThemeTextFont>
	{
		private readonly string FTypeface;
		private readonly string FPanose;
		private readonly TPitchFamily FPitch;
		private readonly TFontCharSet FCharSet;

		/// <summary>
		/// Creates a new TThemeTextFont.
		/// </summary>
        public TThemeTextFont(string aTypeface)
        {
            FTypeface = aTypeface;
            FPanose = "";
            FPitch = TPitchFamily.Default;
            FCharSet = TFontCharSet.Default;
        }
		/// <summary>
		/// Creates a new TThemeTextFont.
		/// </summary>
        public TThemeTextFont(string aTypeface, string aPanose, TPitchFamily aPitch, TFontCharSet aCharSet)
        {
            FTypeface = aTypeface;
            FPanose = aPanose;
            FPitch = aPitch;
            FCharSet = aCharSet;
        }

		/// <summary>
		/// Typeface name inside the theme. Can be "+mj-lt","+mn-lt","+x-mj,etc.
		/// </summary>
		public string Typeface
		{
			get
			{
				return FTypeface;
			}
		}

		private TThemeTextFont? GetThemeFontFromTypeFace(TThemeFont font)		
        {
            // The non-short-circuit | evaluates both sides. A typeface such as "+mj-lt" is cut
            // after its 4-character prefix, which leaves "lt".
            if (FTypeface.Length < 4 | font == null) return null;
            

            // Only the suffixes "lt", "ea" and "cs" map to a theme text font; any other suffix
            // gives null, and the caller then keeps the raw typeface.
            switch (FTypeface.Substring(4))
            {
                case "lt":
                    return font.Latin;
                case "ea":
                    return font.EastAsian;
                case "cs":
                    return font.ComplexScript;
                default:
                    return null;
            }
        }
		/// <summary>
		/// Returns the typeface name of this font.
		/// </summary>
		/// <param name="xls">ExcelFile needed to read the name of the font if it is a theme font.</param>
		public string TypefaceName(ExcelFile xls)
		{
			// Without a workbook there is no theme to resolve against, so the stored typeface is
			// returned as it is, including theme references such as "+mn-lt".
			if (FTypeface == null || xls == null) return FTypeface;
			TFontScheme scheme = Scheme;
			if (scheme > TFontScheme.None)
			{

				TThemeTextFont? tf = GetThemeFontFromTypeFace(xls.GetThemeFont(scheme));
                if (!tf.HasValue) return FTypeface;
                TThemeTextFont tf2 = tf.Value;
                return tf2.FTypeface;
			}
			return FTypeface;
		}

		/// <summary>
		/// Font scheme use to apply the font to this theme
		/// </summary>
		public TFontScheme Scheme
		{
			get
			{
				// The prefix is checked ordinally. "+mj-" means major and "+mn-" means minor;
				// anything else is an ordinary, non-theme typeface.
				if (FTypeface.StartsWith("+mj-", StringComparison.Ordinal)) return TFontScheme.Major;
				if (FTypeface.StartsWith("+mn-", StringComparison.Ordinal)) return TFontScheme.Minor;
				return TFontScheme.None;
			}
		}

		/// <summary>
		/// Typeface panose information.
		/// </summary>
		public string Panose
		{
			get
			{
				return FPanose;
			}
		}

		/// <summary>
		/// Specifies the pitch of the intended font as well as its family generics.
		/// </summary>
		public TPitchFamily Pitch
		{
			get
			{
				return FPitch;
			}
		}

		/// <summary>
		/// The character set to be associated with this typeface.
		/// </summary>
		public TFontCharSet CharSet
		{
			get
			{
				return FCharSet;
			}
		}

		private static bool EqualTypeFace(string Typeface, string DefTypeFace)
		{
			// Null and empty typefaces are treated as equal here.
			if (Typeface == null) Typeface = string.Empty;
			if (DefTypeFace == null) DefTypeFace = string.Empty;
			return Typeface == DefTypeFace;
		}

		/// <summary>
		/// Compares this font to another font
		/// </summary>
		/// <param name="obj">The font to compare to.</param>
        public int CompareTo(TThemeTextFont obj)
		{
			// Fields are compared in this order: typeface, panose, pitch, then character set. This
			// order sets how fonts sort.
			int tmp = FlxUtils.CompareObjects(Typeface, obj.Typeface);
			if (tmp != 0) return tmp;

			tmp = FlxUtils.CompareObjects(Panose, obj.Panose);
			if (tmp != 0) return tmp;

			tmp = ((int)Pitch).CompareTo((int)obj.Pitch);
			if (tmp != 0) return tmp;

			tmp = ((int)CharSet).CompareTo((int)obj.CharSet); 
			if (tmp != 0) return tmp;

			return 0;
		}
		/// <summary>
		/// Compares this font to another font
		/// </summary>
		/// <param name="obj">The font to compare to.</param>
		public int CompareTo(object obj)
		{
			// Comparing with anything that is not a TThemeTextFont, including null, puts this font
			// after it.
			if (!(obj is TThemeTextFont))
				return 1;

			return this.CompareTo((TThemeTextFont)obj);
		}


        /// <inheritdoc />
		public override int GetHashCode()
		{
			// This calls GetHashCode on Typeface directly, so it needs it to be non-null;
			// a null Panose hashes as 0.
			return HashCoder.GetHash(Typeface.GetHashCode(), Panose == null ? 0 : Panose.GetHashCode(), Pitch.GetHashCode(), CharSet.GetHashCode());
		}
        /// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (!(obj is TThemeTextFont)) return false;
			// Equality is defined as CompareTo returning 0, so Equals, ==, < and > always agree
			// with each other.
			return (TThemeTextFont)obj == this;
		}
        /// <inheritdoc />
		public static bool operator == (TThemeTextFont f1, TThemeTextFont f2)
		{
			return f1.CompareTo(f2) == 0;
		}
        /// <inheritdoc />
		public static bool operator != (TThemeTextFont f1, TThemeTextFont f2)
		{
			return f1 == f2 == false;
		}
        /// <inheritdoc />
		public static bool operator > (TThemeTextFont o1, TThemeTextFont o2)
		{
			return o1.CompareTo(o2) > 0;
		}
        /// <inheritdoc />
		public static bool operator < (TThemeTextFont o1, TThemeTextFont o2)
		{
			return o1.CompareTo(o2) < 0;
		}


	}
}
