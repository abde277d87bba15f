/*
 * Stores a fixed alpha value for a picture transform and orders, compares and hashes transforms by
 * first deferring to the base transform, then to the alpha.
 */
namespace FlexCel.Core
{
	public class TAlphaModFixBlipTransform : TBlipTransform
	{
		private readonly double FAlpha;

		public TAlphaModFixBlipTransform(double aAlpha): base(TBlipTransformType.AlphaModFix)
		{
			FAlpha = aAlpha;
		}

		public double Alpha
		{
			get { return FAlpha; }
		}

		public override TBlipTransform Clone()
		{
			// A shallow copy suffices because the only own field is a readonly double.
			return (TBlipTransform) this.MemberwiseClone();
		}

		public override int CompareTo(TBlipTransform blipTransform)
		{
			int ret = base.CompareTo(blipTransform);
			if (ret != 0) return ret;

			TAlphaModFixBlipTransform n = blipTransform as TAlphaModFixBlipTransform;
			// When the base comparison ties but the other object is not this type, this one sorts
			// after it.
			if (n == null) return 1;

			ret = Alpha.CompareTo(n.Alpha);
			if (ret != 0) return ret;

			return 0;
		}

		public override bool Equals(object obj)
		{
			if (base.Equals(obj) != true) return false;

			TAlphaModFixBlipTransform n = obj as TAlphaModFixBlipTransform;
			if (n == null) return false;

			return (Alpha == n.Alpha);
		}

		public override int GetHashCode()
		{
			// Mixing the base hash with the alpha keeps the hash consistent with Equals.
			return HashCoder.GetHash(base.GetHashCode(), Alpha.GetHashCode());
		}

	}
}
