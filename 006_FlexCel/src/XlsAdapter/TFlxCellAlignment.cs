/*
 * Stores a cell's alignment settings (horizontal and vertical alignment, rotation, wrap, indent,
 * shrink to fit and read order) as a value type compared field by field. The ==, Equals and
 * GetHashCode members all use the same nine fields, so equal values always get equal hashes.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal struct TFlxCellAlignment
	{
		internal THFlxAlignment HAlignment;
		internal TVFlxAlignment VAlignment;
		internal byte Rotation;
		internal bool WrapText;
		internal byte Indent;
		internal bool JustLast;
		internal bool ShrinkToFit;
		internal byte IReadOrder;
		internal int RelativeIndent;


		public static bool operator ==(TFlxCellAlignment o1, TFlxCellAlignment o2)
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

		public static bool operator !=(TFlxCellAlignment o1, TFlxCellAlignment o2)
		{
			return !(o1 == o2);
		}

		public override bool Equals(object obj)
		{
			TFlxCellAlignment R;
			// When FlxUtils.IsValType reports false, Equals returns false. Otherwise the ==
			// operator decides.
			if (!FlxUtils.IsValType(obj, out R)) return false;
			return R == this;
		}

		public override int GetHashCode()
		{
			// Both enum fields are cast to int before hashing, so the hash follows their numeric
			// values.
			return HashCoder.GetHashObj(
				(int)HAlignment,
				(int)VAlignment,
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
