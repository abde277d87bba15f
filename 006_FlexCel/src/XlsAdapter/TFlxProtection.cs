/*
 * Pairs the Locked and Hidden flags as a value type whose ==, != and Equals members compare just
 * these two fields, and whose GetHashCode hashes just these two.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal struct TFlxProtection
	{
		internal bool Locked;
		internal bool Hidden;

		public static bool operator ==(TFlxProtection o1, TFlxProtection o2)
		{

			return (o1.Locked == o2.Locked &&
					o1.Hidden == o2.Hidden);
		}

		public static bool operator !=(TFlxProtection o1, TFlxProtection o2)
		{
			return !(o1 == o2);
		}

		public override bool Equals(object obj)
		{
			TFlxProtection R;
			// When FlxUtils.IsValType reports false, Equals returns false. Otherwise == decides.
			if (!FlxUtils.IsValType(obj, out R)) return false;
			return R == this;
		}

		public override int GetHashCode()
		{

			return HashCoder.GetHashObj(Locked, Hidden);
		}

	}
}
