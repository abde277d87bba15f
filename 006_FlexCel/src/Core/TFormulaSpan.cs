using System;

namespace FlexCel.Core
{
	/// <summary>
	/// Holds information about how a SharedFormula is set.
	/// </summary>
	public struct TFormulaSpan
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TFormulaSpan"/> struct.
		/// </summary>
		/// <param name="aRowSpan">The number of rows this formula spans.</param>
		/// <param name="aColSpan">The number of columns this formula spans.</param>
		/// <param name="aIsTopLeft">True if this is the TopLeft cell of a formula (parent in xml nomenclature).</param>
		public TFormulaSpan(int aRowSpan, int aColSpan, bool aIsTopLeft)
		{
			// Spans are stored minus one so that a default-constructed struct, with all fields
			// zero, reads as a 1x1 top-left cell. Example: RowSpan 3 is stored as 2.
			FRowSpan = aRowSpan - 1;
			FColSpan = aColSpan - 1;
			// Stored negated for the same reason: the default false field means IsTopLeft is true.
			FIsNotTopLeft = aIsTopLeft == false;
		}

		/// <summary>
		/// The number of rows the formula spans.
		/// </summary>
		public int RowSpan
		{
			get{return FRowSpan + 1;}
			set {FRowSpan = value - 1;}
		}

		/// <summary>
		/// The number of columns the formula spans.
		/// </summary>
		public int ColSpan
		{
			get{return FColSpan + 1;}
			set {FColSpan = value - 1;}
		}

		/// <summary>
		/// True if this is the TopLeft cell of a formula (parent in xml nomenclature).
		/// </summary>
		public bool IsTopLeft
		{
			get {return FIsNotTopLeft == false;}
			set {FIsNotTopLeft = value == false;}
		}

		/// <summary>
		/// True if this is a normal cell.
		/// </summary>
		public bool IsOneCell
		{
			// A span of 1x1 is a normal cell; a span of 0 or less also counts as one cell here.
			get {return !(RowSpan > 1 || ColSpan > 1);}
		}

		private int FRowSpan;
		private int FColSpan;
		private bool FIsNotTopLeft;

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			if (!(obj is TFormulaSpan)) return false;
			// Unboxes and compares through the public properties, so the result matches operator
			// ==.
			return (TFormulaSpan)obj == this;
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"></see> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override int GetHashCode()
		{
			// Hashes the same three values that operator == compares, so equal spans always hash
			// alike.
			return HashCoder.GetHash(RowSpan, ColSpan, IsTopLeft.GetHashCode());
		}

		/// <summary>
		/// Returns true if the TFormulaSpans are equals.
		/// </summary>
		/// <param name="o1"></param>
		/// <param name="o2"></param>
		/// <returns></returns>
		public static bool operator == (TFormulaSpan o1, TFormulaSpan o2)
		{
			return (o2.RowSpan == o1.RowSpan && o2.ColSpan == o1.ColSpan && o2.IsTopLeft == o1.IsTopLeft);
		}

		/// <summary>
		/// Returns true if the TFormulaSpans are diferent
		/// </summary>
		/// <param name="o1"></param>
		/// <param name="o2"></param>
		/// <returns></returns>
		public static bool operator != (TFormulaSpan o1, TFormulaSpan o2)
		{
			return !(o1 == o2);
		}
	}
}
