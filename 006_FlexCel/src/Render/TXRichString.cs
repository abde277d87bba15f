/*
 * Holds one piece of text produced when a string is split. It keeps the text, whether it was
 * split, its measured X and Y extents and its adaptive formats, and lists of pieces record whether
 * words were broken. The remaining types are named collections keyed by long.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Render
{
	/// <summary>
	/// Used as output on SplitString.
	/// </summary>
	internal class TXRichString
	{
		internal TTextAndUnicodeInfo s;
		internal bool Split;
		internal double XExtent, YExtent;
		internal readonly TAdaptativeFormats AdaptFormat;

		internal TXRichString(TTextAndUnicodeInfo aString, bool aSplit, double aXExtent, double aYExtent, TAdaptativeFormats aAdaptFormat)
		{
			s = aString;
			Split = aSplit;
			XExtent = aXExtent;
			YExtent = aYExtent;
			AdaptFormat = aAdaptFormat;
		}
		
	}

	internal class TXRichStringList: List<TXRichString>
	{
		public bool BreaksWords;
	}

	internal class TFloatList: List<double>
	{
	}


	internal class TSpawnedCellList: Dictionary<long, object>
	{
		internal TSpawnedCellList(): base(){}
	}

	internal class TCellMergedCache: Dictionary<long, TXlsCellRange>
	{
		internal TCellMergedCache(): base(){}
	}

}
