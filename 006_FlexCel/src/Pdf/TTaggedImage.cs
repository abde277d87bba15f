/*
 * Records the marked-content id, alt text and tag type of one picture on a tagged page. Charts are
 * tagged as Formula and every other type as Figure.
 */
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TTaggedImage
	{
		public readonly int Mcid;
		public readonly string AltText;
		public readonly TTagType TagType;

		public TTaggedImage(int aMcid, string aAltText, TTagType aTagType)
		{
			Mcid = aMcid;
			AltText = aAltText;
			TagType = aTagType;
		}

		public string TagName
		{
			get { return GetTagName(TagType); }
		}

		public static string GetTagName(TTagType TagType)
		{
			switch (TagType)
			{
				case TTagType.Chart: return "Formula";
				default: return "Figure";
			}
		}
	}
}
