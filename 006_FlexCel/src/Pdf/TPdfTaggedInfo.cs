/*
 * Holds per-glyph character data and per-string analysis for PDF text output. PdfStringInfo scans
 * the string once, flagging characters outside Win1252 as needing tags and flagging Khmer
 * characters. Khmer text is sent through the shaper, which also returns the GPOS and GSUB
 * features. Other text is rendered unchanged, with no features.
 */
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal struct PdfCharInfo
	{
		public ushort Glyph;
		public UnicodeList Character;
		public PdfCharInfo(ushort aGlyph, int aCharacter)
		{
			this.Glyph = aGlyph;
			this.Character = new UnicodeList(aCharacter);
		}

		public PdfCharInfo(ushort aGlyph, UnicodeList aUnicodeList)
		{
			this.Glyph = aGlyph;
			this.Character = aUnicodeList;
		}
	}

	internal struct PdfStringInfo
	{
		public readonly string OrigText;
		public string RenderText;
		public TTFFeatures[] GPosFeatures;
		public TTFFeatures[] GSubFeatures;
		public PdfStringFlags Flags;

		public PdfStringInfo(string s)
		{
			OrigText = s;
			Flags = AnalyzeFlags(s);
			// The shaper is used only when the Khmer bit is set.
			if (((int)Flags & (int)(PdfStringFlags.Khmer)) > (int)PdfStringFlags.None)
			{
				RenderText = KhmerShaper.Shape(s, out GPosFeatures, out GSubFeatures);
			}
			else
			{
				RenderText = OrigText;
				GPosFeatures = null;
				GSubFeatures = null;
			}
		}

		
		public bool NeedsUnicode
		{
			get { return ((int)Flags & (int)PdfStringFlags.MustApplyTags) > 0; }
		}

		public bool HasKhmer
		{
			get { return ((int)Flags & (int)PdfStringFlags.Khmer) > 0; }
		}

		static PdfStringFlags AnalyzeFlags(string s)
		{
			PdfStringFlags f = PdfStringFlags.None;
			for (int i = 0; i < s.Length; i++)
			{
				if (CharUtils.IsWin1252(s[i]) == false) f |= PdfStringFlags.MustApplyTags;
                if (KhmerShaper.HasKhmer(s[i])) f |= PdfStringFlags.Khmer;

				// Scanning stops early once every flag is set, since no later character can change
				// the result.
				if ((int)(f) == (int)(PdfStringFlags.All)) return f;
			}
			return f;
		}
	}
}
