// Neutral stand-in for the missing reader of the hidden string and number tables (KLZ.JB, behind ResourceStrings
// and ResourceNumbers). The tables' resources are not in the repository and nothing is decoded: it returns a
// zero-filled table, so every string read from it is empty and every number is 0.
using System.IO;

namespace A
{
	static class KLZ
	{
		/// <summary>Large enough for every offset the callers read (the highest is below 6,200).</summary>
		const int TableSize = 1 << 16;

		internal static byte[] JB(long key, Stream resource)
		{
			return new byte[TableSize];
		}
	}
}
