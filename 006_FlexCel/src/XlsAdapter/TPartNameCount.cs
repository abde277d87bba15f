/*
 * Seven integer counters, one per part kind; a new instance starts every counter at 0.
 */
namespace FlexCel.XlsAdapter
{
	struct TPartNameCount
	{
		internal int Pivot;
		internal int Query;
		internal int Timeline;
		internal int Controls;
		internal int Slicer;
		internal int Table;
		internal int TableSingleCell;
	}
}
