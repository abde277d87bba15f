/*
 * Builds the HTML markup that switches from one font to another inside rich text, either as plain
 * HTML tags or as CSS span styles, depending on THtmlStyle. DiffFont writes the opening markup and
 * keeps the matching closing tags in a caller-owned StringBuilder. Each call first writes out the
 * closes still pending from the previous call, and CloseDiffFont returns whatever is pending at
 * the end. DiffFontCss builds the CSS declarations, and all color text comes from THtmlColors.
 */
using System;
using System.Text;
using System.Globalization;

namespace FlexCel.Core
{
	/// <summary>
	/// Create HTML tags.
	/// </summary>
	public static partial class THtmlTagCreator
	{
		private static string FormatStr(string s, params object[] p)
		{
			// Invariant culture makes font sizes use '.' as the decimal separator whatever the
			// thread culture.
			return string.Format(CultureInfo.InvariantCulture, s, p);
		}

		/// <summary>
		/// Gets a string Html tag.
		/// </summary>
		/// <param name="aColor">Color tag.</param>
		/// <param name="htmlStyle">Style that we are using</param>
		/// <returns>An html tag.</returns>
		public static string StartFontColor(TUIColor aColor, THtmlStyle htmlStyle)
		{
			if (htmlStyle == THtmlStyle.HTML)
			{
				return FormatStr("<font color=\"{0}\">", THtmlColors.GetColor(aColor));
			}
			else
			{
				return FormatStr("<span style=\"color:{0}\">", THtmlColors.GetColor(aColor));
			}
		}

		/// <summary>
		/// Gets a string Html tag.
		/// </summary>
		/// <param name="htmlStyle">Style that we are using</param>
		/// <returns>An html tag.</returns>
		public static string EndFontColor(THtmlStyle htmlStyle)
		{
			if (htmlStyle == THtmlStyle.HTML)
			{
				return "</font>";
			}
			else
				return "</span>";
		}

		internal static string DiffFont(ExcelFile xls, TFlxFont originalFont, TFlxFont nextFont, THtmlVersion htmlVersion, THtmlStyle htmlStyle, ref StringBuilder tagsToClose, IHtmlFontEvent OnHtmlFont, bool MsFormat, bool IncludeFmtInCell, double origFontScale, double nextFontScale)
		{
			if (htmlStyle == THtmlStyle.HTML)
			{
				// The closes pending from the previous run go first in the output, so every tag
				// the previous call opened is closed before new ones open. tagsToClose is then
				// emptied to collect this run's closes.
				StringBuilder closeTags = new StringBuilder(tagsToClose.ToString());
				tagsToClose.Length = 0;

				DoFont(xls, originalFont, nextFont, tagsToClose, MsFormat, closeTags, origFontScale, nextFontScale);

				// Tags open only for styles that nextFont adds over originalFont. Each closing tag
				// is inserted at the front so closes come out in reverse order: italic plus bold
				// gives "<i><b>" and "</b></i>".
				if ((originalFont.Style & TFlxFontStyle.Italic) == 0 && (nextFont.Style & TFlxFontStyle.Italic) != 0)
				{
					closeTags.Append("<i>");
					tagsToClose.Insert(0, "</i>");
				}

				if ((originalFont.Style & TFlxFontStyle.Bold) == 0 && (nextFont.Style & TFlxFontStyle.Bold) != 0)
				{
					closeTags.Append("<b>");
					tagsToClose.Insert(0, "</b>");
				}

				if ((originalFont.Style & TFlxFontStyle.StrikeOut) == 0 && (nextFont.Style & TFlxFontStyle.StrikeOut) != 0)
				{
					closeTags.Append("<s>");
					tagsToClose.Insert(0, "</s>");
				}

				if (originalFont.Underline == TFlxUnderline.None && nextFont.Underline != TFlxUnderline.None)
				{
					closeTags.Append("<u>");
					tagsToClose.Insert(0, "</u>");
				}

				// In HTML mode, sub- and superscript are written only when IncludeFmtInCell is
				// set; the CSS branch always writes them.
				if (IncludeFmtInCell)
					DoSubAndSuperscript(originalFont, nextFont, tagsToClose, closeTags);

				return closeTags.ToString();
			}
			else
			{
				StringBuilder Result = new StringBuilder();
				DiffFontCss(xls, originalFont, nextFont, OnHtmlFont, Result, origFontScale, nextFontScale);
				// When there is any CSS declaration, one span carries them all, opened before and
				// closed after any sub or sup tags.
				if (Result.Length > 0)
				{
					StringBuilder UTF8Result = new StringBuilder(tagsToClose.ToString() + FormatStr("<span style=\"{0}\">", Result.ToString()));
					
					tagsToClose.Length = 0;
					tagsToClose.Append("</span>");

					DoSubAndSuperscript(originalFont, nextFont, tagsToClose, UTF8Result);

					return UTF8Result.ToString();
				}
				else
				{
					Result.Append(tagsToClose.ToString());
					tagsToClose.Length = 0;
					DoSubAndSuperscript(originalFont, nextFont, tagsToClose, Result);
					return Result.ToString();
				}
			}
		}

		private static void DoSubAndSuperscript(TFlxFont originalFont, TFlxFont nextFont, StringBuilder tagsToClose, StringBuilder Result)
		{
			// Only nextFont is checked, so sub or sup opens for every run that has it, even when
			// originalFont has it too.
			bool isSub = (nextFont.Style & TFlxFontStyle.Subscript) != 0;
			if (isSub)
			{
				Result.Append("<sub>");
				tagsToClose.Insert(0, "</sub>");
			}

			bool isSuper = (nextFont.Style & TFlxFontStyle.Superscript) != 0;
			if (isSuper)
			{
				Result.Append("<sup>");
				tagsToClose.Insert(0, "</sup>");
			}
		}

		internal static void DiffFontCss(ExcelFile xls, TFlxFont originalFont, TFlxFont nextFont, IHtmlFontEvent OnHtmlFont, StringBuilder Result, double origFontScale, double nextFontScale)
		{
			// Bold and italic are written in both directions, so turning either off writes
			// "normal".
			if ((originalFont.Style & TFlxFontStyle.Bold) != (nextFont.Style & TFlxFontStyle.Bold)) Result.Append(FormatStr("font-weight:{0};", (nextFont.Style & TFlxFontStyle.Bold) == 0 ? "normal" : "bold"));
			if ((originalFont.Style & TFlxFontStyle.Italic) != (nextFont.Style & TFlxFontStyle.Italic)) Result.Append(FormatStr("font-style:{0};", (nextFont.Style & TFlxFontStyle.Italic) == 0 ? "normal" : "italic"));
			bool hasUnderline = nextFont.Underline != TFlxUnderline.None;
			bool hasStrikeThrough = (nextFont.Style & TFlxFontStyle.StrikeOut) != 0;
			// The decoration is written whenever nextFont has underline or strikeout, even if
			// originalFont has the same. Going from decorated to plain writes nothing.
			if (hasStrikeThrough || hasUnderline)
			{
				string line = string.Empty;
				if (hasStrikeThrough) line += "line-through ";
				if (hasUnderline) line += "underline";
				if (line.Length > 0) Result.Append(FormatStr("text-decoration:{0};", line));
				// For single or double underline without strikeout, the standard decoration is
				// kept and given a line style that matches the underline kind.
				if ((nextFont.Underline == TFlxUnderline.Single || nextFont.Underline == TFlxUnderline.Double) && !hasStrikeThrough)
				{
					Result.Append(FormatStr("text-decoration-style:{0};", nextFont.Underline == TFlxUnderline.Double ? "double" : "solid"));
					Result.Append(FormatStr("text-underline-style:{0};", nextFont.Underline == TFlxUnderline.Double ? "double" : "solid"));
				}
			}
			// Sizes are compared after scaling, so a change of scale alone also emits a font-size;
			// Size20 is in twentieths, so 220 at scale 1 gives 11pt.
			if (originalFont.Size20 * origFontScale != nextFont.Size20 * nextFontScale) Result.Append(FormatStr("font-size:{0}pt;", nextFont.Size20 / 20.0 * nextFontScale));
			if (originalFont.Name != nextFont.Name) 
			{
				HtmlFontEventArgs FontArgs = new HtmlFontEventArgs(xls, nextFont, nextFont.Name);
				// A name with a space is quoted before OnHtmlFont runs, so the handler sees the
				// quoted value.
				if (FontArgs.FontFamily != null && FontArgs.FontFamily.IndexOf(' ') >= 0) FontArgs.FontFamily = "\"" + FontArgs.FontFamily + "\"";				
				if (OnHtmlFont != null) OnHtmlFont.DoHtmlFont(FontArgs);
				Result.Append(FormatStr("font-family:{0};", FontArgs.FontFamily));
			}
			// The color is resolved through the workbook palette with black passed as the
			// fallback, then written as a name or #RRGGBB.
			if (originalFont.Color != nextFont.Color) Result.Append(FormatStr("color:{0};", THtmlColors.GetColor(nextFont.Color.ToColor(xls, Colors.Black))));
		}

		internal static string CloseDiffFont(StringBuilder tagsToClose)
		{
			// The pending closes are returned, but tagsToClose is not cleared.
			return tagsToClose.ToString();
		}
	}
}
