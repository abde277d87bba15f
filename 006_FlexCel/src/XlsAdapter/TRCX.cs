/*
 * Holds a row, a column and an rXF value in public fields.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TRCX
	{
		#region Private Fields
		public int rRow;
		public int rCol;
		public int rXF;
		#endregion

		public TRCX()
		{
		}
	}
}
