/*
 * Collects the fonts, images, patterns, transparency states and functions that one page uses, then
 * writes them as the page's resource dictionary. Each Add method keeps its list sorted and free of
 * duplicates by binary search with the default comparer, so the element types must be comparable.
 * SaveResources runs after the adds and hands the collections to TPdfResources in a fixed order
 * inside a single dictionary.
 */
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;
using System.Drawing;

namespace FlexCel.Pdf
{
	#region TPdfPageResources
	/// <summary>
	/// Handles all resources used by a page. This will include fonts, images and shapes on a page.
	/// </summary>
	internal class TPdfPageResources
	{
		private readonly TPdfFontList Fonts = new TPdfFontList();
		private readonly List<TPdfImage> Images = new List<TPdfImage>();
		private readonly List<TPdfHatch> HatchPatterns = new List<TPdfHatch>();
		private readonly List<TPdfImageTexture> ImageTexturePatterns = new List<TPdfImageTexture>();
		private readonly List<TPdfGradient> GradientPatterns = new List<TPdfGradient>();
        private readonly List<TPdfFunction> Functions = new List<TPdfFunction>();
		private readonly List<TPdfTransparency> GStates = new List<TPdfTransparency>();

        public TPdfPageResources()
		{	
		}

		public void AddFont(string key, TPdfFont fnt)
		{
			Fonts[key] = fnt;
		}

		internal void AddImage(TPdfImage SearchImage)
		{
			// A null comparer means the element's default comparison; a negative result is the
			// bitwise complement of the insertion index, e.g. -3 means insert at 2, keeping the
			// list sorted.
			int FoundPos = Images.BinarySearch(0, Images.Count, SearchImage, null);
			// A non-negative result means an equal image is already listed, so adding it again
			// changes nothing.
			if(FoundPos < 0)
			{
				Images.Insert(~FoundPos, SearchImage);
			}
		}

		internal void AddPattern(TPdfHatch SearchPattern)
		{
			int FoundPos = HatchPatterns.BinarySearch(0, HatchPatterns.Count, SearchPattern, null);
			if(FoundPos < 0)
			{
				HatchPatterns.Insert(~FoundPos, SearchPattern);
			}
		}

		internal void AddImageTexturePattern(TPdfImageTexture SearchPattern)
		{
			int FoundPos = ImageTexturePatterns.BinarySearch(0, ImageTexturePatterns.Count, SearchPattern, null);
			if(FoundPos < 0)
			{
				ImageTexturePatterns.Insert(~FoundPos, SearchPattern);
			}
		}

		internal void AddGradientPattern(TPdfGradient SearchGradient)
		{
			//Gradients don't need to be in order, so we could just insert them on top.
			int FoundPos = GradientPatterns.BinarySearch(0, GradientPatterns.Count, SearchGradient, null);
			if(FoundPos < 0)
			{
				// Keeping the list sorted still lets the binary search reject a gradient equal to
				// one already added.
				GradientPatterns.Insert(~FoundPos, SearchGradient);
			}
		}

		internal void AddGState(TPdfTransparency SearchTransparency)
		{
			int FoundPos = GStates.BinarySearch(0, GStates.Count, SearchTransparency, null);
			if(FoundPos < 0)
			{
				GStates.Insert(~FoundPos, SearchTransparency);
			}
		}

        internal void AddFunction(TPdfFunction SearchFunction)
        {
            int FoundPos = Functions.BinarySearch(0, Functions.Count, SearchFunction, null);
            if (FoundPos < 0)
            {
                Functions.Insert(~FoundPos, SearchFunction);
            }
        }

		/// <summary>
		/// PatternColorSpaceId is passed by ref so SavePatterns can read and update the caller's
		/// value.
		/// </summary>
		internal void SaveResources(TPdfStream DataStream, TXRefSection XRef, ref int PatternColorSpaceId)
		{
			//  /Resources <<
			//    /Font <<
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.ResourceDictionary));
			// Fonts, images, patterns and graphics states are all written inside the one
			// dictionary opened here and closed at the end.
			TDictionaryRecord.BeginDictionary(DataStream);
			TPdfResources.SaveFonts(DataStream, XRef, Fonts);
			TPdfResources.SaveImages(DataStream, XRef, Images);
            TPdfResources.SavePatterns(DataStream, XRef, HatchPatterns, ImageTexturePatterns, GradientPatterns, ref PatternColorSpaceId);
			TPdfResources.SaveGStates(DataStream, XRef, GStates);

			TDictionaryRecord.EndDictionary(DataStream);  //		  >>
		}
	}
	#endregion
}
