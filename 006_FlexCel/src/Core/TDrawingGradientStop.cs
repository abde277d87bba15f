using System;
using System.Linq;

namespace FlexCel.Core
{
	/// <summary>
	/// Defines a point in a gradient fill.
	/// </summary>
	public struct TDrawingGradientStop: IComparable, IComparable<TDrawingGradientStop>
    {
		double FPosition;
		TDrawingColor FColor;

	
		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		/// <param name="aPosition">A number from 0 to 1 representing the position in the gradient where a color should start.</param>
		/// <param name="aColor">Drawing color to be used from the gradient point on.</param>
		public TDrawingGradientStop(double aPosition, TDrawingColor aColor)
		{
			// The field must be set before the property setter can run in a struct constructor.
			// Going through Position then applies the 0..1 range check.
			FPosition = 0;
			FColor = aColor;
			Position = aPosition;
		}

		/// <summary>
		/// A number from 0 to 1 representing the position in the gradient where a color should start.
		/// </summary>
		public double Position
		{
			get { return FPosition; }
			set 
			{
				// Both ends are included, so 0 and 1 are valid and only values outside them throw.
				if (value < 0 || value > 1) FlxMessages.ThrowException(FlxErr.ErrInvalidValue, "Position", value, 0, 1);
				FPosition = value;
			}
		}

		/// <summary>
		/// Drawing color to be used from the gradient point on. It can be a theme color.
		/// </summary>
		public TDrawingColor Color
		{
			get { return FColor; }
			set { FColor = value; }
		}

		#region IComparable Members

		/// <summary>
		/// Compares two gradient stops.
		/// </summary>
		/// <returns>Less than 0 if this is smaller than the other argument, 0 if both are equal or greater than 0 if this is greater.</returns>
		/// <remarks>The order is defined first by the position of the color and then by the actual color.</remarks>
		public int CompareTo(object obj)
		{
			if (!(obj is TDrawingGradientStop)) return 1;
			TDrawingGradientStop o2 = (TDrawingGradientStop)obj;

			int i;
			i = Position.CompareTo(o2.Position); 
			if (i != 0) return i;
			// Equal positions are broken by color, so two stops at one position still sort in a
			// fixed order.
			i = Color.CompareTo(o2.Color); 
			if (i != 0) return i;
			return 0;
		}

		#endregion

		#region IComparable<TDrawingGradientStop> Members

		/// <summary>
		/// Compares two gradient stops.
		/// </summary>
		/// <returns>Less than 0 if this is smaller than the other argument, 0 if both are equal or greater than 0 if this is greater.</returns>
		/// <remarks>The order is defined first by the position of the color and then by the actual color.</remarks>
		public int CompareTo(TDrawingGradientStop o2)
		{
			int i;
			i = Position.CompareTo(o2.Position);
			if (i != 0) return i;
			i = Color.CompareTo(o2.Color);
			if (i != 0) return i;
			return 0;
		}

		#endregion

		/// <summary>
		/// Compares two gradient stops to see if they have the same color and position.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingGradientStop)) return false;
			return (TDrawingGradientStop)obj == this;
		}

		/// <summary>
		/// Gets a hash code of the object.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHash(Position.GetHashCode(), Color.GetHashCode());
		}
		
		/// <summary>
		/// Compares two gradient stops for equality.
		/// </summary>
		public static bool operator ==(TDrawingGradientStop o1, TDrawingGradientStop o2)
		{
			// Equality is defined through CompareTo, so == agrees with the ordering and with the
			// hash of position and color.
			return o1.CompareTo(o2) == 0;
		}

		/// <summary>
		/// Compares two gradient stops for inequality.
		/// </summary>
		public static bool operator !=(TDrawingGradientStop o1, TDrawingGradientStop o2)
		{
			return (o1==o2) == false;
		}

		/// <summary>
		/// Compares two gradient stops to see if o1 is greater than o2.
		/// </summary>
		public static bool operator >(TDrawingGradientStop o1, TDrawingGradientStop o2)
		{
			return o1.CompareTo(o2) > 0;
		}

		/// <summary>
		/// Compares two gradient stops to see if o1 is less than o2.
		/// </summary>
		public static bool operator <(TDrawingGradientStop o1, TDrawingGradientStop o2)
		{
			return o1.CompareTo(o2) < 0;
		}
	}
}
