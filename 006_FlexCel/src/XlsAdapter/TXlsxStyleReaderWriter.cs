/*
 * Converts font, color and border formatting between FlexCel's in-memory style records and the XML
 * of an xlsx styles part. The readers walk the child elements of the element the stream starts on,
 * one at a time, until its matching end element. They set fields on the font or border as they go
 * and, when an apply record is passed, flag which properties appeared. The writers go the other
 * way, emitting child elements in a fixed order, with the apply flags marking properties that were
 * explicitly set. Font and border reading both call the color reader, and border writing reuses
 * the color writer for each drawn edge.
 */
using System;
using FlexCel.Core;


using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal static partial class TXlsxFontReaderWriter
	{
		#region Reader

		////DataStream is at the <font tag
		internal static void ReadFont(TOpenXmlReader DataStream, TFlxFont Font, TFlxApplyFont applyFont) 
		{
			// Keeps the element name before the stream moves, so the loop below can stop at the
			// matching end element rather than at some child's end.
			string fontTag = DataStream.RecordRawName();
			// A self-closing font element has no children, so the stream just moves past it and
			// Font is left as it was.
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			
			// If no further tag can be read, nothing is left to parse and the method returns with
			// Font partly filled or untouched.
			bool readATag = DataStream.NextTag();
			if (readATag == false) return;

			while (DataStream.AtEndElement(fontTag) == false)
			{
				// Known elements are closed after the switch, but the default branch skips its
				// element together with its children, so it clears this flag to avoid finishing
				// twice.
				bool NeedsFinishTag = true;
                 				
				switch (DataStream.RecordName())
				{
					case "b":
						// A missing val counts as true, so a bare b element turns bold on and val
						// false turns it off. Either way bold is flagged in applyFont, so an
						// explicit "not bold" is still recorded as set.
						bool b = DataStream.GetAttributeAsBool("val", true);
						if (b) Font.Style |= TFlxFontStyles.Bold; else Font.Style &= ~TFlxFontStyles.Bold;
						if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Bold; 
						break;

					case "charset":
						// The checked cast throws an OverflowException for values outside 0 to 255
						// instead of wrapping them.
						Font.CharSet = checked((byte)DataStream.GetAttributeAsInt("val", 0));
						if (applyFont != null) applyFont.CharSet = true; 
						break;

					case "color":
						// The color is read with FontColor as its automatic meaning; border colors
						// use CellBorder instead.
						Font.Color = TXlsxColorReaderWriter.GetColor(DataStream, TAutomaticColor.FontColor);
						if (applyFont != null) applyFont.Color = true; 
						break;

					case "i":
						bool i = DataStream.GetAttributeAsBool("val", true);
						if (i) Font.Style |= TFlxFontStyles.Italic; else Font.Style &= ~TFlxFontStyles.Italic;
						if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Italic; 
						break;

					case "family":
						Font.Family = checked((byte)DataStream.GetAttributeAsInt("val", 0));
						if (applyFont != null) applyFont.Family = true; 
						break;

					case "outline":
						bool outline = DataStream.GetAttributeAsBool("val", true);
						if (outline) Font.Style |= TFlxFontStyles.Outline; else Font.Style &= ~TFlxFontStyles.Outline;
						if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Outline; 
						break;

					case "shadow":
						bool shadow = DataStream.GetAttributeAsBool("val", true);
						if (shadow) Font.Style |= TFlxFontStyles.Shadow; else Font.Style &= ~TFlxFontStyles.Shadow;
						if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Shadow; 
						break;

					case "condense":
						bool condense = DataStream.GetAttributeAsBool("val", true);
						if (condense) Font.Style |= TFlxFontStyles.Condense; else Font.Style &= ~TFlxFontStyles.Condense;
						if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Condense; 
						break;

					case "extend":
						bool extend = DataStream.GetAttributeAsBool("val", true);
						if (extend) Font.Style |= TFlxFontStyles.Extend; else Font.Style &= ~TFlxFontStyles.Extend;
						if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Extend; 
						break;

					case "name":
						Font.Name = DataStream.GetAttribute("val");
						if (applyFont != null) applyFont.Name = true; 
						break;

					case "scheme":
						string aScheme = DataStream.GetAttribute("val");
						Font.Scheme = GetFontScheme(aScheme);
						if (applyFont != null) applyFont.Scheme = true; 
						break;

					case "strike":
						bool s = DataStream.GetAttributeAsBool("val", true);
						if (s) Font.Style |= TFlxFontStyles.Strikeout; else Font.Style &= ~TFlxFontStyles.Strikeout;
						if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Strikeout; 
						break;

					case "sz":
						// Size is stored in twentieths of a point, for example val 11 gives 220
						// and val 10.5 gives 210. A missing val gives 10, so 200. Math.Round
						// rounds halves to even, and the checked cast throws if the result
						// overflows an int.
						Font.Size20 = checked((int)Math.Round(DataStream.GetAttributeAsDouble("val", 10) * 20));
						if (applyFont != null) applyFont.Size20 = true; 
						break;

					case "u":
                        // A missing val is null and, like any unlisted value, falls to the
                        // default, so a bare u element means single underline.
                        string underline = DataStream.GetAttribute("val");
                        switch(underline)
                        {
                            case "none":
								Font.Underline = TFlxUnderline.None;
								break;

                            case "single":
								Font.Underline = TFlxUnderline.Single;
								break;

							case "double":
								Font.Underline = TFlxUnderline.Double;
								break;

							case "singleAccounting":
								Font.Underline = TFlxUnderline.SingleAccounting;
								break;

							case "doubleAccounting":
								Font.Underline = TFlxUnderline.DoubleAccounting;
								break;

                            default:
								Font.Underline = TFlxUnderline.Single;
								break;
                        }

						if (applyFont != null) applyFont.Underline = true; 
						break;

					case "vertAlign":
						// Superscript and subscript only set their own bit.
						string va = DataStream.GetAttribute("val");
						switch(va)
						{
							case "superscript":
								Font.Style |= TFlxFontStyles.SuperScript;
								if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.SuperScript; 
								break;

							case "subscript":
								Font.Style |= TFlxFontStyles.Subscript;
								if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Subscript; 
								break;

							// Any other value, such as baseline or a missing val, clears both bits
							// and flags both as applied. WriteFontVertAlign turns that back into a
							// baseline element.
							default:
								Font.Style &= ~(TFlxFontStyles.Subscript | TFlxFontStyles.SuperScript);
								if (applyFont != null) applyFont.StyleEx |= TFlxFontStyles.Subscript | TFlxFontStyles.SuperScript; 
								break;
						}
						break;


					default:
						// Unrecognised font children are consumed with everything inside them, so
						// unknown markup does not stop the loop.
						DataStream.FinishTagAndIgnoreChildren();
						NeedsFinishTag = false;
						break;
				}


				if (NeedsFinishTag)
				{
					DataStream.FinishTag();
				}
			}		
		}

		/// <summary>
		/// Null or unrecognised scheme strings map to None.
		/// </summary>
		internal static TFontScheme GetFontScheme(string s)
		{
			switch (s)
			{
				case "major":
					return TFontScheme.MajorFont;

				case "minor":
					return TFontScheme.MinorFont;

				default:
					return TFontScheme.None;
			}
		}

		#endregion

		#region Writer

		internal static void WriteFont(IFlexCelPalette Xls, TOpenXmlWriter DataStream, TFlxFont Font, bool InStyles, TFlxApplyFont Apply, bool ConvertIndexedColorsToRGB)
		{
			// The && checks below rely on forced being false when Apply is null, so Apply is never
			// dereferenced in that case.
			bool forced = Apply != null;

			// The second argument is true only when an apply record flags this style bit; the
			// third is whether the font itself has the bit.
			DataStream.WriteOptionalElement("b", forced && (Apply.StyleEx & TFlxFontStyles.Bold) != 0, (Font.Style & TFlxFontStyles.Bold) != 0);
			DataStream.WriteOptionalElement("i", forced && (Apply.StyleEx & TFlxFontStyles.Italic) != 0, (Font.Style & TFlxFontStyles.Italic) != 0);
			DataStream.WriteOptionalElement("strike", forced && (Apply.StyleEx & TFlxFontStyles.Strikeout) != 0, (Font.Style & TFlxFontStyles.Strikeout) != 0);
			DataStream.WriteOptionalElement("outline", forced && (Apply.StyleEx & TFlxFontStyles.Outline) != 0, (Font.Style & TFlxFontStyles.Outline) != 0);
			DataStream.WriteOptionalElement("shadow", forced && (Apply.StyleEx & TFlxFontStyles.Shadow) != 0, (Font.Style & TFlxFontStyles.Shadow) != 0);
			DataStream.WriteOptionalElement("condense", forced && (Apply.StyleEx & TFlxFontStyles.Condense) != 0, (Font.Style & TFlxFontStyles.Condense) != 0);
			DataStream.WriteOptionalElement("extend", forced && (Apply.StyleEx & TFlxFontStyles.Extend) != 0, (Font.Style & TFlxFontStyles.Extend) != 0);

			// The calls run in a fixed order, and the child elements are written in that same
			// order.
			WriteFontUnderline(DataStream, Font, Apply, forced);
			WriteFontVertAlign(DataStream, Font, Apply, forced);
			

			WriteFontSize(DataStream, Font, Apply);
			WriteFontColor(Xls, DataStream, Font, Apply, ConvertIndexedColorsToRGB);
			WriteFontName(DataStream, Font, InStyles, Apply);
			WriteFontFamily(DataStream, Font, Apply, forced);
			WriteFontCharSet(DataStream, Font, Apply, forced);
			WriteFontScheme(DataStream, Font, Apply, forced);
		}

		private static void WriteFontVertAlign(TOpenXmlWriter DataStream, TFlxFont Font, TFlxApplyFont Apply, bool Forced)
		{
			// Subscript is tested first, so a font with both bits set is written as subscript
			// only.
			if (((Font.Style & TFlxFontStyles.Subscript) != 0))
			{
				DataStream.WriteStartElement("vertAlign");
				DataStream.WriteAtt("val", "subscript");
				DataStream.WriteEndElement();
			}
			else
			{
				if (((Font.Style & TFlxFontStyles.SuperScript) != 0))
				{
					DataStream.WriteStartElement("vertAlign");
					DataStream.WriteAtt("val", "superscript");
					DataStream.WriteEndElement();
				}
				else
					if(Forced && ((Apply.StyleEx & (TFlxFontStyles.SuperScript | TFlxFontStyles.Subscript)) != 0))
				{
					DataStream.WriteStartElement("vertAlign");
					DataStream.WriteAtt("val", "baseline");
					DataStream.WriteEndElement();
				}
			}
		}

		#endregion
	}

	internal static partial class TXlsxColorReaderWriter
    {
		#region Writer

		internal static void WriteColor(IFlexCelPalette xls, TOpenXmlWriter DataStream, TExcelColor aColor, bool ConvertIndexedToRGB)
        {
			// A zero tint writes no tint attribute at all.
			if (aColor.Tint != 0) DataStream.WriteAtt("tint", aColor.Tint);

			switch(aColor.ColorType)
			{
				case TColorType.RGB:
					DataStream.WriteAttHexColor("rgb", aColor.RGB, false);
					break;

				case TColorType.Theme:
					DataStream.WriteAtt("theme", (int)aColor.ThemeAsByte());
					break;

				case TColorType.Indexed:
					if (ConvertIndexedToRGB)
					{
						// The indexed color is turned into an actual color through ToColor with
						// the given palette, and its ARGB value is written as rgb.
						DataStream.WriteAttHexColor("rgb", (uint)aColor.ToColor(xls, Colors.Black).ToArgb(), false);
					}
					else
					{
						// The stored index is written offset by 8, for example InternalIndex 2
						// gives indexed="10".
						DataStream.WriteAtt("indexed", aColor.InternalIndex + 8);
					}
					break;

				// Any type not matched above, including automatic, is written as auto="true".
				default: //Automatic
					DataStream.WriteAtt("auto", true, false);
					break;
			}



        }

		#endregion
    }


	internal static class TXlsxBorderReaderWriter
	{

		#region Reader

		private static void LoadBorder(TOpenXmlReader DataStream, ref TFlxOneBorder aBorder)
		{
			// The style is changed only when the attribute is present; a missing attribute keeps
			// the border's existing style.
			string s = DataStream.GetAttribute("style");
			if (s != null) aBorder.Style = GetBorderStyle(s);

			string borderName = DataStream.RecordRawName();
            // A self-closing border element carries no color child.
            if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag(); //simply ignore a empty diagonal tag.
				return;
			}

			bool readATag = DataStream.NextTag();
			if (readATag == false) return;

			while (DataStream.AtEndElement(borderName) == false)
			{
				switch (DataStream.RecordName())
				{
					case "color":
						// FinishTag closes the color element after its attributes are read; other
						// children are consumed whole by GetXml.
						aBorder.Color = TXlsxColorReaderWriter.GetColor(DataStream, TAutomaticColor.CellBorder);
						DataStream.FinishTag();
						break;

					default:
						DataStream.GetXml();
						break;
				}
			}		

		}

		/// <summary>
		/// Unrecognised style strings map to None, so the border is treated as not drawn.
		/// </summary>
		private static TFlxBorderStyle GetBorderStyle(string Style)
		{
			switch(Style)
			{
				case "thin":
					return TFlxBorderStyle.Thin;

				case "medium":
					return TFlxBorderStyle.Medium;

				case "dashDot":
					return TFlxBorderStyle.DashDot;

				case "hair":
					return TFlxBorderStyle.Hair;

				case "dashDotDot":
					return TFlxBorderStyle.DashDotDot;

				case "slantDashDot":
					return TFlxBorderStyle.SlantDashDot;

				case "dotted":
					return TFlxBorderStyle.Dotted;

				case "mediumDashDotDot":
					return TFlxBorderStyle.MediumDashDotDot;

				case "mediumDashDot":
					return TFlxBorderStyle.MediumDashDot;

				case "mediumDashed":
					return TFlxBorderStyle.MediumDashed;

				case "dashed":
					return TFlxBorderStyle.Dashed;

				case "thick":
					return TFlxBorderStyle.Thick;

				case "double":
					return TFlxBorderStyle.Double;

				default:
					return TFlxBorderStyle.None;
			}

		}

		#endregion

		#region Writer

		/// <summary>
		/// None and any value not listed both give "none", so this never returns null.
		/// </summary>
		private static string GetBorderString(TFlxBorderStyle Border)
		{

			switch(Border)
			{
				case TFlxBorderStyle.Thin:
					return "thin";

				case TFlxBorderStyle.Medium:
					return "medium";

				case TFlxBorderStyle.DashDot:
					return "dashDot";

				case TFlxBorderStyle.Hair:
					return "hair";

				case TFlxBorderStyle.DashDotDot:
					return "dashDotDot";

				case TFlxBorderStyle.SlantDashDot:
					return "slantDashDot";

				case TFlxBorderStyle.Dotted:
					return "dotted";

				case TFlxBorderStyle.MediumDashDotDot:
					return "mediumDashDotDot";

				case TFlxBorderStyle.MediumDashDot:
					return "mediumDashDot";

				case TFlxBorderStyle.MediumDashed:
					return "mediumDashed";

				case TFlxBorderStyle.Dashed:
					return "dashed";

				case TFlxBorderStyle.Thick:
					return "thick";

				case TFlxBorderStyle.Double:
					return "double";

				case TFlxBorderStyle.None:
					return "none";

				default:
					return "none";
			}
		}

		internal static void SaveToXml(IFlexCelPalette Xls, TOpenXmlWriter DataStream, TFlxBorders border, TFlxApplyBorders apply, TFlxOutsideBorders outborders, bool dxf, bool ConvertIndexedColorsToRGB, bool IsStrict)
		{

			// Diagonal_Both sets both diagonalUp and diagonalDown to true, Diagonal_UpRight only
			// the first, Diagonal_DownRight only the second. apply.DiagonalStyle is passed with
			// each.
			DataStream.WriteAtt("diagonalUp", (border.DiagonalStyle == TFlxDiagonalBorder.Diagonal_UpRight || border.DiagonalStyle == TFlxDiagonalBorder.Diagonal_Both) == true, false, apply.DiagonalStyle);
			DataStream.WriteAtt("diagonalDown", (border.DiagonalStyle == TFlxDiagonalBorder.Diagonal_DownRight || border.DiagonalStyle == TFlxDiagonalBorder.Diagonal_Both) == true, false, apply.DiagonalStyle);

			// In strict mode the left and right edges use the element names start and end.
			string leftName = IsStrict ? "start" : "left";
			string rightName = IsStrict ? "end" : "right";

			WriteBorder(Xls, DataStream, leftName, border.Left, apply.Left, dxf, ConvertIndexedColorsToRGB);
			WriteBorder(Xls, DataStream, rightName, border.Right, apply.Right, dxf, ConvertIndexedColorsToRGB);
			WriteBorder(Xls, DataStream, "top", border.Top, apply.Top, dxf, ConvertIndexedColorsToRGB);
			WriteBorder(Xls, DataStream, "bottom", border.Bottom, apply.Bottom, dxf, ConvertIndexedColorsToRGB);
			WriteBorder(Xls, DataStream, "diagonal", border.Diagonal, apply.Diagonal, dxf, ConvertIndexedColorsToRGB);

			// Vertical and horizontal edges are written only when outside borders are given, and
			// their Has flags act as the forced flag.
			if (outborders != null)
			{
				WriteBorder(Xls, DataStream, "vertical", outborders.Vertical, outborders.HasVertical, dxf, ConvertIndexedColorsToRGB);
				WriteBorder(Xls, DataStream, "horizontal", outborders.Horizontal, outborders.HasHorizontal, dxf, ConvertIndexedColorsToRGB);
			}
		}

		private static void WriteBorder(IFlexCelPalette Xls, TOpenXmlWriter DataStream, string tag, TFlxOneBorder Border, bool Forced, bool dxf, bool ConvertIndexedColorsToRGB)
		{
			// The flag passed is true except for a dxf border edge that is not forced.
			DataStream.WriteStartElement(tag, !dxf || Forced);
			// A None edge gets no style attribute and no color child, so it comes out as an empty
			// element.
			if (Border.Style != TFlxBorderStyle.None)
			{
				DataStream.WriteAtt("style", GetBorderString(Border.Style));

				DataStream.WriteStartElement("color");
				TXlsxColorReaderWriter.WriteColor(Xls, DataStream, Border.Color, ConvertIndexedColorsToRGB);
				DataStream.WriteEndElement();
			}

			DataStream.WriteEndElement();
		}


		#endregion
	}
	
}
