/*
 * Group-shape anchor record that adds nothing of its own. Both constructors pass their arguments
 * straight to the shared anchor base, which stores, loads and saves the coordinates.
 */
using FlexCel.Core; 

namespace FlexCel.XlsAdapter 
{
	internal class TEscherSpgrRecord : TEscherBaseChildAnchorRecord
	{
		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		internal TEscherSpgrRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent):base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
		{

		}

		/// <summary>
		/// The height comes before the width, matching the base constructor.
		/// </summary>
		internal TEscherSpgrRecord(TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent, TDrawingPoint p1, long Height, long Width): base(aDwgGroupCache, aDwgCache, aParent, p1, Height, Width)
		{
		}



		#endregion

	}
}
