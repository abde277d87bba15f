/*
 * Keeps the up-to-three rules of one conditional format that went out as plain CF records, with
 * its record id, so CFEx records can be written after all formats; SetRule fills a slot and CFPos
 * finds a rule's slot by reference, or -1.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TPendingCFEx
	{
		public int nID;
		internal TConditionalFormatDXF CF;
		internal TConditionalFormatRuleDXF Rule0;
		internal TConditionalFormatRuleDXF Rule1;
		internal TConditionalFormatRuleDXF Rule2;

		internal void SetRule(int Pos, TConditionalFormatRuleDXF aRule)
		{
			switch (Pos)
			{
				case 0:
					Rule0 = aRule;
					break;
				case 1:
					Rule1 = aRule;
					break;
				case 2:
					Rule2 = aRule;
					break;
				default:
					FlxMessages.ThrowException(FlxErr.ErrInternal);
					break;
			}
		}

		internal int CFPos(TConditionalFormatRuleDXF aRule)
		{
			if (aRule == Rule0) return 0;
			if (aRule == Rule1) return 1;
			if (aRule == Rule2) return 2;
			return -1;
		}

		internal TPendingCFEx Clone()
		{
			return (TPendingCFEx)MemberwiseClone();
		}
	}
}
