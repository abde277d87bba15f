using System;
using System.Linq;

namespace FlexCel.Core
{
	/// <summary>
	/// Defines a rectangle relative to another rectangle. 
	/// </summary>
	/// <remarks>A rectangle is defined by its offset from the top left corner, a height an a width. All values in the rectangle are required to be positive and in the [0..1] range.</remarks>
	public struct TDrawingRelativeRect: IComparable
	{
		/// <summary>
		/// Each side is an offset from the matching side of the base rect, so Right and Bottom are
		/// measured from the far edges.
		/// </summary>
		private readonly double FLeft;
		private readonly double FTop;
		private readonly double FRight;
		private readonly double FBottom;

		/// <summary>
		/// Creates a new instance of the class. All values are relative to a rectangle.
		/// </summary>
		/// <param name="aLeft">Offset between the left side of the rectangle and the left of its base item.</param>
		/// <param name="aTop">Offset between the top side of the rectangle and the Top of its base item.</param>
		/// <param name="aRight">Offset between the right side of the rectangle and the Right of its base item.</param>
		/// <param name="aBottom">Offset between the Bottom side of the rectangle and the Bottom of its base item.</param>
		public TDrawingRelativeRect(double aLeft, double aTop, double aRight, double aBottom)
		{
			FLeft = aLeft;
			FTop = aTop;
			FRight = aRight;
			FBottom = aBottom;
		}

		/// <summary>
        /// Position from the left side of the rect to the left of the base rect. All values are relative to a rectangle.
        /// </summary>
        public double Left
		{
			get { return FLeft; }
		}

		/// <summary>
        /// Position from the top side of the rect to the top of the base rect. All values are relative to a rectangle.
        /// </summary>
        public double Top
		{
			get { return FTop; }
		}

		/// <summary>
        /// Position from the right side of the rect to the right of the base rect. All values are relative to a rectangle.
        /// </summary>
        public double Right
		{
			get { return FRight; }
		}

		/// <summary>
        /// Position from the bottom side of the rect to the bottom of the base rect. All values are relative to a rectangle.
        /// </summary>
        public double Bottom
		{
			get { return FBottom; }
		}

		/// <summary>
        /// Returns the height of the rectangle. All values are relative to a rectangle.
        /// </summary>
        public double Height
		{
			// Height and Width are one minus both insets of that direction. With Top 0.2 and
			// Bottom 0.5 Height is 0.3, and it can be negative because the constructor checks
			// nothing.
			get { return 1 - FTop - FBottom; }
		}

		/// <summary>
        /// Returns the width of the rectangle. All values are relative to a rectangle.
		/// </summary>
		public double Width
		{
			get { return 1 - FLeft - FRight; }
		}

		/// <summary>
		/// Compares for equality to another rectangle.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingRelativeRect)) return false;
			return (TDrawingRelativeRect)obj == this;
		}

		/// <summary>
		/// Gets the hash code of the rectangle.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash uses the same four fields that operator == compares, so equal rects hash
			// alike.
			return HashCoder.GetHash(FTop.GetHashCode(), FLeft.GetHashCode(), FBottom.GetHashCode(), FRight.GetHashCode());
		}

		/// <summary>
		/// Compares two rectangles for equality.
		/// </summary>
		/// <param name="b1"></param>
		/// <param name="b2"></param>
		/// <returns></returns>
		public static bool operator ==(TDrawingRelativeRect b1, TDrawingRelativeRect b2) 
		{
			// Exact double comparison: results of different arithmetic that should match can still
			// be unequal.
			if (b1.FTop != b2.FTop) return false;
			if (b1.FLeft != b2.FLeft) return false;
			if (b1.FBottom != b2.FBottom) return false;
			if (b1.FRight != b2.FRight) return false;
			return true;
		}

		/// <summary>
		/// Compares two rectangles for inequality.
		/// </summary>
		/// <param name="b1"></param>
		/// <param name="b2"></param>
		/// <returns></returns>
		public static bool operator !=(TDrawingRelativeRect b1, TDrawingRelativeRect b2) 
		{
			return (b1==b2) == false;
		}

		#region IComparable Members

		/// <summary>
		/// Compares two rectangles.
		/// </summary>
		/// <returns>Less than 0 if this is smaller, 0 if both are the same, greater than 0 if this is greater.</returns>
		public int CompareTo(object obj)
		{
			// Any object that is not a TDrawingRelativeRect, null included, sorts before this one.
			if (!(obj is TDrawingRelativeRect)) return 1;
			TDrawingRelativeRect o2 = (TDrawingRelativeRect)obj;

			int i;
			// Order is left, top, right and then bottom. It only needs to be total and consistent
			// with ==.
			i = FLeft.CompareTo(o2.FLeft); 
			if (i != 0) return i;
			i = FTop.CompareTo(o2.FTop); 
			if (i != 0) return i;
			i = FRight.CompareTo(o2.FRight); 
			if (i != 0) return i;
			i = FBottom.CompareTo(o2.FBottom); 
			if (i != 0) return i;
			return 0;
		}

		#endregion
	}
}
