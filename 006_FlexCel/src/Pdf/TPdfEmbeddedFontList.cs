/*
 * Keeps the fonts a PDF embeds, keyed by their PDF font name, and builds entries from loaded
 * TrueType data. Add loads and parses the font bytes, works out which requested bold or italic
 * effects the font lacks and must be simulated, and returns the entry for the prefixed name,
 * creating it only the first time. The static helpers build a fonts folder path next to the
 * running assembly and normalise directory separators in a path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using FlexCel.Core;
using FlexCel.Pdf;
namespace FlexCel.Pdf
{
	/// <summary>
	/// Stores all the fonts defined on a document.
	/// </summary>
	internal sealed partial class TPdfEmbeddedFontList: Dictionary<string, TPdfEmbeddedFont>
	{
		private static bool WithoutGetFolderPathPermissions = Boolean.Parse("True");
		private static bool WithoutGetUserFolderPathPermissions = Boolean.Parse("True");
		private static readonly Dictionary<string, TChunkByteArray> FontCache = new Dictionary<string, TChunkByteArray>();
		private static readonly Lock FontCacheAccess = new Lock();
		public TPdfEmbeddedFontList()
		{
			
		}

		public TPdfEmbeddedFont Add(TUIFont aFont, TFontEvents FontEvents, bool Subset, TPdfType aPdfType, out TUIFontStyle AdditionalStyle)
		{
			// The font is loaded and parsed on every call, even when its name is already listed,
			// because the key is only known after parsing.
			TChunkByteArray FontTable = LoadFont(aFont, FontEvents);

			TPdfTrueType aPdfFont = new TPdfTrueType(new TFontDataReader(FontTable), aFont.Name);

			// AdditionalStyle gets only the styles asked for in aFont that the real font flags
			// lack; a bold request on a font already flagged bold adds nothing.
			AdditionalStyle = TUIFontStyle.None;
			TUIFontStyle RealStyle = TTrueTypeInfo.GetStyle(aPdfFont.FontFlags);
			if (aFont.Italic && (RealStyle & TUIFontStyle.Italic) != TUIFontStyle.Italic) AdditionalStyle |= TUIFontStyle.Italic; //remember to skew if needed.
			if (aFont.Bold && (RealStyle & TUIFontStyle.Bold) != TUIFontStyle.Bold) AdditionalStyle |= TUIFontStyle.Bold; //remember to double struck if needed.

			string PdfFontName = aPdfFont.UniqueFontName;
			if (Subset) PdfFontName = PdfTokens.EmbededSubsetFontPrefix + PdfFontName;
			else PdfFontName = PdfTokens.EmbededFontPrefix + PdfFontName;

			TPdfEmbeddedFont aPdfEmbeddedFont;
			// A hit returns the existing entry, so the aPdfType of the first caller for this name
			// is kept; Subset already changes the key through its prefix.
			if (TryGetValue(PdfFontName, out aPdfEmbeddedFont)) return aPdfEmbeddedFont;

			aPdfEmbeddedFont = new TPdfEmbeddedFont(Subset, aPdfFont, aPdfType);
			this[PdfFontName] = aPdfEmbeddedFont;
			return aPdfEmbeddedFont;
		}

		private static string MakeHash(string name, TUIFontStyle style)
		{
			string Result = name;

			if ((style & TUIFontStyle.Bold) != 0) Result += "Bold";
			else Result += "Normal";

			if ((style & TUIFontStyle.Italic) != 0) Result += "Bold";
			else Result += "Normal";

			return Result;
		}

		private static string GetLocalFontPath(string Local_FontPath)
		{
			string Result = FlexCel.Core.AssemblyLocator.GetLocation();

			// An empty assembly location falls back to the base directory as is; otherwise its
			// folder is used, which can be null for a root, leaving Local_FontPath unchanged.
			if (string.IsNullOrEmpty(Result)) Result = AppContext.BaseDirectory;
			else Result = Path.GetDirectoryName(Result);
			if (Result != null)
			{
				Local_FontPath = Path.Combine(Result, TPdfTokens.GetString(TPdfToken.FontsFolder));
			}

			return Local_FontPath;
		}


		private static string AddSlashes(string FontPath)
		{
			StringBuilder Result = new StringBuilder();
			bool FirstOne = true;

			// With '/', "/usr//share/x" keeps the leading root and drops the empty piece, giving
			// "/usr/share/x".
			if (FontPath.StartsWith(Path.DirectorySeparatorChar.ToString())) Result.Append(Path.DirectorySeparatorChar);

			foreach (string s in FontPath.Split(new char[] { Path.DirectorySeparatorChar }))
			{
				// Empty pieces from leading or doubled separators are dropped; a leading root
				// separator is kept above.
				if (string.IsNullOrEmpty(s)) continue;

				if (FirstOne == false)
				{
					Result.Append(Path.DirectorySeparatorChar);
				}

				FirstOne = false;

				Result.Append(s);

				if (s.StartsWith(TPdfTokens.GetString(TPdfToken.FontsFolder), StringComparison.OrdinalIgnoreCase) || s[s.Length - 1] == Path.DirectorySeparatorChar)
				{
					Result.Append(Path.DirectorySeparatorChar);
				}
			}

			return Result.ToString();
		}
	}
}
