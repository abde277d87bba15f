/*
 * Reads DrawingML text run properties and the workbook theme from an XML reader into FlexCel's
 * drawing and theme objects. Each element reader follows one pattern: a self-closing tag is
 * stepped over, otherwise the raw tag name is saved and children are read until the matching end
 * element. Children that are not understood are either skipped by reading their XML or, in the
 * theme readers, saved on the TThemeRecord as future storage. ReadTheme is the entry point for
 * themes, and GetDrawingColor is shared by run highlights and theme color slots.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal partial class TXlsxDrawingLoader
	{
		private TDrawingTextProperties ReadRPr()
		{
			TMutableDrawingTextProperties tProps = TMutableDrawingTextProperties.Empty;
			// Empty attribute set used only as the source of defaults for the attributes read with
			// non-nullable getters.
			TDrawingTextAttributes tAttr = TDrawingTextAttributes.Empty;
			
			// Nullable getters leave an absent attribute as null, so it can be told apart from an
			// explicit value; the remaining attributes fall back to the defaults in tAttr.
			tProps.FAttributes = new TDrawingTextAttributes (
				DataStream.GetAttributeAsNullableBool("kumimoji"), 
				DataStream.GetAttribute("lang", tAttr.Lang), 
				DataStream.GetAttribute("altLang", tAttr.AltLang), 
				DataStream.GetAttributeAsNullableInt("sz"), 
				DataStream.GetAttributeAsNullableBool("b"),
				DataStream.GetAttributeAsNullableBool("i"),
				GetUnderline(DataStream.GetAttribute("u")),
				GetStrike(DataStream.GetAttribute("strike")),
				DataStream.GetAttributeAsNullableInt("kern"),
				GetCap(DataStream.GetAttribute("cap")),
				DataStream.GetAttributeAsNullableDrawingCoord("spc"),
				DataStream.GetAttributeAsNullableBool("normalizeH"),
				DataStream.GetAttributeAsNullablePercent("baseline"),
				DataStream.GetAttributeAsNullableBool("noProof"),
				DataStream.GetAttributeAsBool("dirty", tAttr.Dirty),
				DataStream.GetAttributeAsBool("err", tAttr.Err),
				DataStream.GetAttributeAsBool("smtClean", tAttr.SmartTagClean),
				DataStream.GetAttributeAsInt("smtId", tAttr.SmartTagId),
				DataStream.GetAttribute("bmk", tAttr.BookmarkLinkTarget));
			
			// A self-closing rPr has only attributes, so the reader moves past it and returns what
			// was read.
			if (DataStream.IsSimpleTag)
			{
				bool b1 = DataStream.NextTag();
				return tProps.GetProps();
			}

			// The raw name is saved before advancing so the loop can detect this element's own end
			// tag.
			string tagName = DataStream.RecordRawName();
			if (DataStream.NextTag() != true) return tProps.GetProps();

			while (!DataStream.AtEndElement(tagName))
			{
				TFillStyle fillStyle;
				// Fill children are tried first; a true result means the child was read as a fill
				// and the switch is skipped for it.
				if (ReadEG_Fill(out fillStyle)) { tProps.FFill = fillStyle; continue; }

				switch (DataStream.RecordName())
				{
					case "ln": tProps.FLine = ReadLineStyle(); break;
					// effectLst and effectDag share one TEffectProperties, created on first use,
					// so both can be set on the same run.
					case "effectLst": EnsurePropEffects(ref tProps); tProps.FEffects.EffectLst = ReadEffectLst(); break;
					case "effectDag": EnsurePropEffects(ref tProps); tProps.FEffects.EffectDag = ReadEffectDag(); break;
					case "highlight": tProps.FHighlight = GetDrawingColor(); break;
					// Line and fill children are merged into one underline, so each keeps the half
					// that an earlier child already set.
					case "uLnTx": case "uLn": tProps.FUnderline = ReadEG_TextUnderlineLine(tProps.FUnderline); break;
					case "uFillTx": case "uFill": tProps.FUnderline = ReadEG_TextUnderlineFill(tProps.FUnderline); break;
					case "latin" : tProps.FLatin = ReadThemeTextFont(); break;
					case "ea" : tProps.FEastAsian = ReadThemeTextFont(); break;
					case "cs" : tProps.FComplexScript = ReadThemeTextFont(); break;
					case "sym" : tProps.FSymbol = ReadThemeTextFont(); break;
					case "hlinkClick" : tProps.FHyperlinkClick = ReadHlink(); break;
					case "hlinkMouseOver" : tProps.FHyperlinkMouseOver = ReadHlink(); break;
					case "rtl": tProps.FRightToLeft = ReadRtl(); break;
					default:
						// Reading the unknown child's XML moves the reader past it, so the loop
						// keeps advancing.
						DataStream.GetXml();
						break;
				}
			}

			return tProps.GetProps();
		}

		/// <summary>
		/// The effect DAG is kept as raw XML and not parsed further.
		/// </summary>
		private TEffectContainer ReadEffectDag()
		{
			return new TEffectContainer(DataStream.GetXml());
		}

		/// <summary>
		/// Passed by ref so that the new container is stored in the caller's variable.
		/// </summary>
		private static void EnsurePropEffects(ref TMutableDrawingTextProperties Props)
		{
			if (Props.FEffects == null)
				Props.FEffects = new TEffectProperties();
		}

		/// <summary>
		/// For example, a uFill followed by uLn gives an underline with the new line XML and the
		/// fill XML from the uFill.
		/// </summary>
		private TDrawingUnderline ReadEG_TextUnderlineLine(TDrawingUnderline OldUnderline)
		{
			string xmlLine = DataStream.GetXml();
			if (OldUnderline != null) return new TDrawingUnderline(xmlLine, OldUnderline.xmlFill);
			return new TDrawingUnderline(xmlLine, null);
		}

		private TDrawingUnderline ReadEG_TextUnderlineFill(TDrawingUnderline OldUnderline)
		{
			string xmlFill = DataStream.GetXml();
			if (OldUnderline != null) return new TDrawingUnderline(OldUnderline.xmlLine, xmlFill);
			return new TDrawingUnderline(null, xmlFill);
		}

		/// <summary>
		/// A missing val attribute counts as right-to-left; FinishTag then consumes the rest of the
		/// element.
		/// </summary>
		private bool ReadRtl()
		{
			bool ret = DataStream.GetAttributeAsBool("val", true);
			DataStream.FinishTag();
			return ret;
		}

		/// <summary>
		/// Maps the underline attribute text to the enum; an absent attribute (null) or an unknown
		/// value gives null, leaving the underline style unset.
		/// </summary>
		private TDrawingUnderlineStyle? GetUnderline(string p)
		{
			switch (p)
			{
				case "dash": return TDrawingUnderlineStyle.Dash;
				case "dashHeavy": return TDrawingUnderlineStyle.DashHeavy;
				case "dbl": return TDrawingUnderlineStyle.Double;
				case "dashLong": return TDrawingUnderlineStyle.DashLong;
				case "dashLongHeavy": return TDrawingUnderlineStyle.DashLongHeavy;
				case "dotDash": return TDrawingUnderlineStyle.DotDash;
				case "dotDashHeavy": return TDrawingUnderlineStyle.DotDashHeavy;
				case "dotDotDash": return TDrawingUnderlineStyle.DotDotDash;
				case "dotDotDashHeavy": return TDrawingUnderlineStyle.DotDotDashHeavy;
				case "dotted": return TDrawingUnderlineStyle.Dotted;
				case "dottedHeavy": return TDrawingUnderlineStyle.DottedHeavy;
				case "heavy": return TDrawingUnderlineStyle.Heavy;
				case "none": return TDrawingUnderlineStyle.None;
				case "sng": return TDrawingUnderlineStyle.Single;
				case "wavy": return TDrawingUnderlineStyle.Wavy;
				case "wavyDbl": return TDrawingUnderlineStyle.WavyDouble;
				case "wavyHeavy": return TDrawingUnderlineStyle.WavyHeavy;
				case "words": return TDrawingUnderlineStyle.Words;
				default: return null;
			}
		}

		/// <summary>
		/// Same mapping for strike; values other than the three listed give null.
		/// </summary>
		private TDrawingTextStrike? GetStrike(string p)
		{
			switch (p)
			{
				case "noStrike": return TDrawingTextStrike.NoStrike;
				case "dblStrike": return TDrawingTextStrike.Double;
				case "sngStrike": return TDrawingTextStrike.Single;
				default: return null;
			}
		}

		/// <summary>
		/// Same mapping for capitalization; values other than the three listed give null.
		/// </summary>
		private TDrawingTextCapitalization? GetCap(string p)
		{
			switch (p)
			{
				case "none": return TDrawingTextCapitalization.None;
				case "small": return TDrawingTextCapitalization.Small;
				case "all": return TDrawingTextCapitalization.All;
				default: return null;
			}
		}

		#region Shape
		/// <summary>
		/// Returns the text of the current element as a string.
		/// </summary>
		private string ReadT()
		{
			string ret = DataStream.ReadValueAsString();
			return ret;
		}
		#endregion
		#region Theme

		/// <summary>
		/// In a package the theme is a separate part: with no theme part the record is left
		/// unchanged, and otherwise the reader switches to that part. Without a package the stream
		/// is read as a theme document, with the drawing namespace as default. Only theme elements
		/// are read; other top-level elements are skipped.
		/// </summary>
		internal void ReadTheme(TThemeRecord ThemeRecord, bool IsPackage)
		{
			if (IsPackage)
			{
				if (DataStream.HasTheme() == false) return;

				DataStream.PushPart();
				DataStream.SelectTheme();
			}
			else DataStream.DefaultNamespace = this.OpenXmlNamespaces.DrawingNamespace;

			while (DataStream.NextTag())
			{
				switch (DataStream.RecordName())
				{
					case "theme": ReadActualTheme(ThemeRecord); break;
					default:
						DataStream.GetXml();
						break;
				}
			}

			// Returns the reader to the part that was current before PushPart; it runs only in
			// package mode, matching the push.
			if (IsPackage) DataStream.PopPart();
		}

		/// <summary>
		/// The theme name is read before the simple-tag check, so it is set even for an empty theme
		/// element. Children other than themeElements are kept as future storage on the record.
		/// </summary>
		private void ReadActualTheme(TThemeRecord ThemeRecord)
		{
			TTheme tTheme = ThemeRecord.Theme;	
			tTheme.Name = DataStream.GetAttribute("name");
			
			if (DataStream.IsSimpleTag)
			{
				bool b = DataStream.NextTag();
				return;
			}
			
			string tagName = DataStream.RecordRawName();
			if (DataStream.NextTag() != true) return;

			while (!DataStream.AtEndElement(tagName))
			{
				switch (DataStream.RecordName())
				{
					case "themeElements": ReadThemeElements(ThemeRecord, tTheme.Elements); break;
					default: ThemeRecord.AddFutureStorage(new TFutureStorageRecord(DataStream)); break;

				}
			}
		}

		/// <summary>
		/// Reads the color, font and format schemes into Elements; any other child is kept as
		/// element-level future storage.
		/// </summary>
		private void ReadThemeElements(TThemeRecord ThemeRecord, TThemeElements Elements)
		{
			if (DataStream.IsSimpleTag)
			{
				bool b = DataStream.NextTag();
				return;
			}
			
			string tagName = DataStream.RecordRawName();
			if (DataStream.NextTag() != true) return;
			ThemeRecord.FutureStorage = null;

			while (!DataStream.AtEndElement(tagName))
			{
				switch (DataStream.RecordName())
				{
					case "clrScheme": ReadClrScheme(ThemeRecord, Elements.ColorScheme); break;
					case "fontScheme": ReadFontScheme(ThemeRecord, Elements.FontScheme); break;
					case "fmtScheme": ReadFmtScheme(ThemeRecord, Elements.FormatScheme); break;
					default: ThemeRecord.AddElementsFutureStorage(new TFutureStorageRecord(DataStream)); break;

				}
			}
		}

		/// <summary>
		/// Each of the twelve known slot names fills its primary theme color; unknown children are
		/// kept as color future storage.
		/// </summary>
		private void ReadClrScheme(TThemeRecord ThemeRecord, TThemeColorScheme ColorScheme)
		{
			ColorScheme.Name = DataStream.GetAttribute("name");
			

			if (DataStream.IsSimpleTag)
			{
				bool b = DataStream.NextTag();
				return;
			}
			
			string tagName = DataStream.RecordRawName();
			if (DataStream.NextTag() != true) return;

			while (!DataStream.AtEndElement(tagName))
			{

				switch (DataStream.RecordName())
				{
					case "dk1": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Dark1); break;
					case "lt1": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Light1); break;
					case "dk2": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Dark2); break;
					case "lt2": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Light2); break;
					case "accent1": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Accent1); break;
					case "accent2": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Accent2); break;
					case "accent3": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Accent3); break;
					case "accent4": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Accent4); break;
					case "accent5": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Accent5); break;
					case "accent6": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Accent6); break;
					case "hlink": ReadThemedColor(ColorScheme, TPrimaryThemeColor.Hyperlink); break;
					case "folHlink": ReadThemedColor(ColorScheme, TPrimaryThemeColor.FollowedHyperlink); break;
					default: ThemeRecord.AddColorFutureStorage(new TFutureStorageRecord(DataStream)); break;

				}
			}
		}

		/// <summary>
		/// The slot element is passed to GetDrawingColor, and the color it builds from the slot's
		/// child replaces that slot in the scheme.
		/// </summary>
		private void ReadThemedColor(TThemeColorScheme ColorScheme, TPrimaryThemeColor ThemeColor)
		{
			TDrawingColor color = GetDrawingColor();
			ColorScheme[ThemeColor] = color;
		}


		/// <summary>
		/// These two overloads pass the instance's palette and reader to the static version; this
		/// one discards the HasColor flag.
		/// </summary>
		private TDrawingColor GetDrawingColor()
		{
			bool isEmpty;
			return GetDrawingColor(xls, this.DataStream, out isEmpty);
		}

		private TDrawingColor GetDrawingColor(out bool HasColor)
		{
			return GetDrawingColor(xls, this.DataStream, out HasColor);
		}

		/// <summary>
		/// HasColor is set to true only when the element has children; a self-closing or empty
		/// element returns TUIColor.Empty with HasColor false. For every child, including names not
		/// in the switch, ReadColorTransform is called and its result is added to the current
		/// color.
		/// </summary>
		private static TDrawingColor GetDrawingColor(IFlexCelPalette xls, TOpenXmlReader DataStream, out bool HasColor)
		{
			HasColor = false;
			TDrawingColor color = TUIColor.Empty;
			
			if (DataStream.IsSimpleTag)
			{
				bool b = DataStream.NextTag();
				return color;
			}
			
			string tagName = DataStream.RecordRawName();
			if (DataStream.NextTag() != true) return color;

			while (!DataStream.AtEndElement(tagName))
			{
				switch (DataStream.RecordName())
				{
					case "scrgbClr": color = ReadScrgbClr(DataStream); break;
					case "srgbClr": color = ReadSrgbClr(xls, DataStream); break;
					case "hslClr": color = ReadHslClr(DataStream); break;
					case "sysClr": color = ReadSysClr(DataStream); break;
					case "schemeClr": color = ReadSchemeClr(DataStream); break;
					case "prstClr": color = ReadPrstClr(DataStream); break;
				}
				color = TDrawingColor.AddTransform(color, ReadColorTransform(DataStream));
			}
			HasColor = true;
			return color;
		}

		/// <summary>
		/// The r, g and b attributes are read as percentages and passed to the scRGB color.
		/// </summary>
		private static TDrawingColor ReadScrgbClr(TOpenXmlReader DataStream)
		{
			double r = DataStream.GetAttributeAsPercent("r");
			double g = DataStream.GetAttributeAsPercent("g");
			double b = DataStream.GetAttributeAsPercent("b");

			return TDrawingColor.FromScRgb(new TScRGBColor(r, g, b));
		}

		/// <summary>
		/// A numeric val_srgbClr attribute is read as a palette index. A negative index becomes an
		/// indexed solid palette color, and one above 64 is reduced by 64 (70 becomes 6) before it
		/// is resolved through the xls palette. Otherwise the hex val attribute is used, so
		/// "FF0000" gives 0xFF0000 as the ARGB value.
		/// </summary>
		private static TDrawingColor ReadSrgbClr(IFlexCelPalette xls, TOpenXmlReader DataStream)
		{
			string idx = DataStream.GetAttribute(val_srgbClr, string.Empty);
			int iIdx;
			if (!string.IsNullOrEmpty(idx))
			{
				if (PlatformSpecific.TryParse(idx, out iIdx))
				{
					if (iIdx < 0) return TDrawingColor.IndexedSolidPalette(iIdx);

					if (iIdx > 64) iIdx -= 64;
					return TExcelColor.FromIndex(iIdx).ToColor(xls);
				}
			}

			// A missing val reads as 0, which still passes the non-negative check below.
			long color = DataStream.GetAttributeAsHex("val", 0);
			if (color >= 0) return (TDrawingColor)TUIColor.FromArgb((int)color);

			return TUIColor.Empty;
		}
		#endregion
	}
}
