/*
 * Pairs a page's content object id with that page's paper size.
 */
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TPageContents
	{
		internal int Id;
		internal TPaperDimensions PageSize;

		internal TPageContents(int aId, TPaperDimensions aPageSize)
		{
			Id = aId;
			PageSize = aPageSize;
		}
	}
}
