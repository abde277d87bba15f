using System;



namespace FlexCel.Core
{
	#region TExcelRectangularGradient
	/// <summary>
	/// A Rectangular gradient fill that starts in the middle and goes in a rectangular style to the given colors.
	/// Values are percentages (from 0=Left to 1=Right) from the center of the range.
	/// </summary>
	public class TExcelRectangularGradient: TExcelGradient
	{
		#region Private Fields

		private double FTop;
		private double FLeft;
		private double FBottom;
		private double FRight;

		#endregion

		/// <summary>
		/// Constructs an empty TExcelRectangularGradient.
		/// </summary>
		public TExcelRectangularGradient():base()
		{
			FGradientType = TGradientType.Rectangular;
		}

		/// <summary>
		/// Constructs a TExcelRectangularGradient with aTop, aLeft, aBottom, aRight percent offset and the given stops.
		/// </summary>
		/// <param name="aStops"></param>
		/// <param name="aTop"></param>
		/// <param name="aLeft"></param>
		/// <param name="aBottom"></param>
		/// <param name="aRight"></param>
		public TExcelRectangularGradient(TGradientStop[] aStops, double aTop, double aLeft, double aBottom, double aRight):this()
		{
			// Clone copies the array, so later replacing elements in the caller's array doesn't
			// change these stops. A null array leaves Stops as the base constructor set it.
			if (aStops != null) Stops = (TGradientStop[])aStops.Clone();
			// Assigning through the properties, not the fields, makes the constructor enforce the
			// same 0–1 range as later edits.
			Top = aTop;
			Left = aLeft;
			Bottom = aBottom;
			Right = aRight;
		}

		/// <summary>
		/// Both bounds are inclusive, so 0 and 1 are accepted. The field is written through ref
		/// only after the range check, which lets the four setters share one check.
		/// </summary>
		private void Set01Value(double value, ref double prop, string propname)
		{
			if (value < 0 || value > 1)
				FlxMessages.ThrowException(
					FlxErr.ErrInvalidRadialGradient,
					propname,
					value,
					0,
					1);

			prop = value;
		}

		/// <summary>
		/// Top offset of the gradient rectangle (from 0 to 1).
		/// </summary>
		public double Top
		{
			get {return FTop;}
			set
			{
				Set01Value(value, ref FTop, "Top");
			}
		}

		/// <summary>
		/// Left offset of the gradient rectangle (from 0 to 1).
		/// </summary>
		public double Left
		{
			get {return FLeft;}
			set
			{
				Set01Value(value, ref FLeft, "Left");
			}
		}

		/// <summary>
		/// Bottom offset of the gradient rectangle (from 0 to 1).
		/// </summary>
		public double Bottom
		{
			get {return FBottom;}
			set
			{
				Set01Value(value, ref FBottom, "Bottom");
			}
		}

		/// <summary>
		/// Right offset of the gradient rectangle (from 0 to 1).
		/// </summary>
		public double Right
		{
			get {return FRight;}
			set
			{
				Set01Value(value, ref FRight, "Right");
			}
		}

		/// <summary>
		/// Compares two gradients.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// The base comparison runs first. The cast then rejects any object that isn't
			// rectangular, even if base equality passed.
			if (base.Equals(obj) == false) return false;

			TExcelRectangularGradient f = obj as TExcelRectangularGradient;
			if (f == null) return false;

			// Doubles are compared exactly, so 0.5 and 0.5000001 make the gradients unequal.
			if (FTop != f.FTop) return false;
			if (FLeft != f.FLeft) return false;
			if (FBottom != f.FBottom) return false;
			if (FRight != f.FRight) return false;

			return true;
		}

		/// <summary>
		/// Gets a hashcode given the object's fields.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash combines the base hash with the same four offsets Equals compares, so equal
			// gradients always hash equally.
			return HashCoder.GetHash(
					base.GetHashCode(),
					FTop.GetHashCode(),
					FLeft.GetHashCode(),
					FBottom.GetHashCode(),
					FRight.GetHashCode());
		}

	}
	#endregion
}
