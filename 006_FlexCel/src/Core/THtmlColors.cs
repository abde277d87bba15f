/*
 * Converts colors between HTML text and TUIColor values, and reads and writes the 7-character
 * color tokens used in header text. The string-to-color GetColor accepts #RGB, #RRGGBB or one of
 * sixteen basic color names. The color-to-string GetColor writes a name for those sixteen colors
 * and #RRGGBB otherwise. ReadHeaderColor also moves a caller-owned position past the token it
 * reads.
 */
#region Uses

using System;
using System.Drawing;
using System.Globalization;

#endregion

namespace FlexCel.Core
{
    /// <summary>
	/// Defines an MS Html color to html color converter. Can be used independently of FlexCelHtmlExport.
	/// </summary>
    public static class THtmlColors
	{
		/// <summary>
		/// Gets a System.Drawing.Color from an Excel Color string.
		/// </summary>
		/// <returns>A color object.</returns>
		/// <param name="Value">Excel color string (#RRGGBB or word representation)</param>
        public static TUIColor GetColor(string Value)
		{
			if (Value == null || Value.Length == 0) return TUIColor.Empty;

			if (Value[0] == '#') 
			{
				int[] s = new int[3];
				// p walks the hex digits after '#'; each component takes a high nibble (shift 4)
				// and then a low nibble (shift 0).
				int p = 1;
				for (int n = 0; n < 3; n++)
				{
					for (int j = 4; j >= 0; j -= 4)
					{
						// Short input leaves the remaining nibbles at zero, so "#FF" gives red
						// 255, green 0, blue 0.
						if (p >= Value.Length) break;

						if (Char.IsDigit(Value[p]))
						{
							s[n] += (Value[p] - '0') << j;
						}
						else if (Value[p] >= 'A' && Value[p] <= 'F')
						{
							s[n] += (Value[p] - 'A' + 10) << j;
						}
						else if (Value[p] >= 'a' && Value[p] <= 'f')
						{
							s[n] += (Value[p] - 'a' + 10) << j;
						}
						else return TUIColor.Empty;

						// In the four-character form the pointer does not move after the high
						// nibble, so each digit is used twice: "#F0A" gives 255, 0, 170.
						if (Value.Length != 4 || j != 4) p++;
					}
				}
				return TUIColor.FromArgb(s[0], s[1], s[2]);
			}
			else
			{
				// Names match case-insensitively, and any other word gives TUIColor.Empty.
				switch (Value.ToLowerInvariant())
				{
					case "black": return Colors.Black;
					case "green": return Colors.Green;
					case "silver": return Colors.Silver;
					case "lime": return Colors.Lime;
					case "gray": return Colors.Gray;
					case "olive": return Colors.Olive;
					case "white": return Colors.White;
					case "yellow": return Colors.Yellow;
					case "maroon": return Colors.Maroon;
					case "navy": return Colors.Navy;
					case "red": return Colors.Red;
					case "blue": return Colors.Blue;
					case "purple": return Colors.Purple;
					case "teal": return Colors.Teal;
					case "fuchsia": return Colors.Fuchsia;
					case "aqua": return Colors.Aqua;
					default:
						return TUIColor.Empty;
				}
			}
		}

		/// <summary>
		/// Gets an Excel Color string from a System.Drawing.Color.
		/// </summary>
		/// <param name="Value">Color to convert.</param>
		/// <returns>A string representing the color.</returns>
        public static string GetColor(TUIColor Value)
		{
			if (Value == Colors.Black) return "black";
			if (Value == Colors.Green) return "green";
			if (Value == Colors.Silver) return "silver";
			if (Value == Colors.Lime) return "lime";
			if (Value == Colors.Gray) return "gray";
			if (Value == Colors.Olive) return "olive";
			if (Value == Colors.White) return "white";
			if (Value == Colors.Yellow) return "yellow";
			if (Value == Colors.Maroon) return "maroon";
			if (Value == Colors.Navy) return "navy";
			if (Value == Colors.Red) return "red";
			if (Value == Colors.Blue) return "blue";
			if (Value == Colors.Purple) return "purple";
			if (Value == Colors.Teal) return "teal";
			if (Value == Colors.Fuchsia) return "fuchsia";
			if (Value == Colors.Aqua) return "aqua";

			// Colors other than the sixteen named ones are written as uppercase #RRGGBB, and the
			// alpha channel is dropped.
			return "#" + 
				Value.R.ToString("X2", CultureInfo.InvariantCulture) + 
				Value.G.ToString("X2", CultureInfo.InvariantCulture) + 
				Value.B.ToString("X2", CultureInfo.InvariantCulture);
		}

		internal static TExcelColor ReadHeaderColor(string aText, ref int p)
		{
			// On entry p points at the character before the token. The token is the seven
			// characters after it, and if fewer remain, p moves to the end and Automatic is
			// returned.
			p++;
			if (p + 6 >= aText.Length)
			{
				p = aText.Length;
				return TExcelColor.Automatic;
			}

			string color = aText.Substring(p, 7);
			p += 6;

            // A sign at index 3 marks a theme color: characters 1-2 are the decimal theme index
            // and characters 3-6 are a signed value in hundredths, so "#05-025" gives theme 5 with
            // tint -0.25. Otherwise characters 1-6 are read as hex RGB, and character 0 is skipped
            // in both cases.
            if (color[3] == '+' || color[3] == '-')
            {
				return TExcelColor.FromTheme((TThemeColor)Convert.ToInt32(color.Substring(1, 2), CultureInfo.InvariantCulture), Convert.ToInt32(color.Substring(3), CultureInfo.InvariantCulture) / 100d);
            }
            else return TExcelColor.FromArgb((byte)PlatformSpecific.HexToNumber(color.Substring(1, 2)), (byte)PlatformSpecific.HexToNumber(color.Substring(3, 2)), (byte)PlatformSpecific.HexToNumber(color.Substring(5, 2)), 0);
		}

		internal static string WriteHeaderColor(IFlexCelPalette xls, TExcelColor aColor)
		{
			// The color is resolved through the palette, so a theme color and its tint are written
			// as their RGB result.
			TUIColor c = aColor.ToColor(xls);
			
			return "#" + string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);
		}
	}
}
