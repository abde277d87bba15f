/*
 * Holds per-evaluation state for database functions: the criteria table from FillCriteria plus
 * running totals, with the standard-deviation subclass starting in mean-gathering mode.
 */
namespace FlexCel.Core
{
	internal class TDbState
	{
		internal TCriteria[][] Criteria;
		internal int Count;
		internal double Sum;
		internal bool First;
		internal object Value;

		public TDbState()
		{
			First = true;
		}
	}

	internal class TDbStDevState: TDbState
	{
		internal double Avg;
		internal double AvgSum;
		internal bool CalculatingAverage;
		public TDbStDevState()
		{
			CalculatingAverage = true;
		}
	}
}
