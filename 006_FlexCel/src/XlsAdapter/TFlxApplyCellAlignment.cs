/*
 * Holds nine boolean flags with the same names as the fields of TFlxCellAlignment, and gives them
 * value equality. The == operator compares all nine, != negates it, Equals defers to ==, and
 * GetHashCode combines the same nine values, so equal values hash alike.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal struct TFlxApplyCellAlignment
	{
		internal bool HAlignment;
		internal bool VAlignment;
		internal bool Rotation;
		internal bool WrapText;
		internal bool Indent;
		internal bool JustLast;
		internal bool ShrinkToFit;
		internal bool IReadOrder;
		internal bool RelativeIndent;


		public static bool operator ==(TFlxApplyCellAlignment o1, TFlxApplyCellAlignment o2)
		{

			return (o1.HAlignment == o2.HAlignment &&
					o1.VAlignment == o2.VAlignment && 
					o1.Rotation == o2.Rotation && 
					o1.WrapText == o2.WrapText && 
					o1.Indent == o2.Indent && 
					o1.JustLast == o2.JustLast && 
					o1.ShrinkToFit == o2.ShrinkToFit &&
					o1.IReadOrder == o2.IReadOrder && 
					o1.RelativeIndent == o2.RelativeIndent);
		}

		public static bool operator !=(TFlxApplyCellAlignment o1, TFlxApplyCellAlignment o2)
		{
			return !(o1 == o2);
		}

		public override bool Equals(object obj)
		{
			TFlxApplyCellAlignment R;
			// When FlxUtils.IsValType reports false, Equals returns false. Otherwise == decides,
			// so Equals and == never disagree.
			if (!FlxUtils.IsValType(obj, out R)) return false;
			return R == this;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(
				HAlignment,
				VAlignment,
				Rotation,
				WrapText,
				Indent,
				JustLast,
				ShrinkToFit,
				IReadOrder,
				RelativeIndent);
		}
	}
}
