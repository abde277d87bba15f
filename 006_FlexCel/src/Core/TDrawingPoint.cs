namespace FlexCel.Core
{
	/// <summary>
	/// Represents the location of a point in a 2D space.
	/// </summary>
	public struct TDrawingPoint
	{
		/// <summary>
		/// Both axes are kept as EMU coordinates, so equality and hashing are exact integer
		/// comparisons.
		/// </summary>
		TDrawingCoordinate Fx;
		TDrawingCoordinate Fy;

		/// <summary>
		/// Creates a new instance of the TDrawingPoint class.
		/// </summary>
		/// <param name="aX">Horizontal coodinate.</param>
		/// <param name="aY">Vertical coordinate.</param>
		public TDrawingPoint(TDrawingCoordinate aX, TDrawingCoordinate aY)
		{
			Fx = aX;
			Fy = aY;
		}

		/// <summary>
		/// Horizontal coordinate for the left position. Left to right.
		/// </summary>
		public TDrawingCoordinate X
		{
			get { return Fx; }
			set { Fx = value; }
		}
		/// <summary>
		/// Vertical coordinate for the top position. Top to bottom.
		/// </summary>
		public TDrawingCoordinate Y
		{
			get { return Fy; }
			set { Fy = value; }
		}
		

		/// <summary>
		/// Compares two points to see if they are in the same position.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingPoint)) return false;
			return (TDrawingPoint)obj == this;
		}

		/// <summary>
		/// Returns a hash code of the object.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash combines both axes, so points that are equal always hash equally and keep
			// the Equals contract.
			return HashCoder.GetHash(Fx.GetHashCode(), Fy.GetHashCode());
		}

		/// <summary>
		/// Compares two points for equality.
		/// </summary>
		public static bool operator ==(TDrawingPoint b1, TDrawingPoint b2) 
		{
			return (b1.X == b2.X && b1.Y == b2.Y);
		}

		/// <summary>
		/// Compares two points for inequality.
		/// </summary>
		public static bool operator !=(TDrawingPoint b1, TDrawingPoint b2) 
		{
			return (b1 == b2)==false;
		}

		/// <summary>
        /// Converts the object to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The closing brace has no matching opening one, so code that parses this text must
			// not expect a pair.
			return "X=" + Fx.ToString() + ", Y=" + Fy.ToString() + "}";
		}

	

	}
}
