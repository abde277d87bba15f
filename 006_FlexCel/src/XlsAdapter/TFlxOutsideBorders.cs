using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TFlxOutsideBorders
	/// <summary>
	/// Holds the cell borders.
	/// </summary>
#if (WPF)
	public  
#endif
	class TFlxOutsideBorders
	{
		/// <summary>
		/// Changes to the inside horizontal border.
		/// </summary>
		public TFlxOneBorder Horizontal;
		/// <summary>
		/// If true, horizontal border will be applied.
		/// </summary>
		public bool HasHorizontal;

		/// <summary>
		/// Changes to the inside vertical border.
		/// </summary>
		public TFlxOneBorder Vertical;

		/// <summary>
		/// If true, vertical border will be applied.
		/// </summary>
		public bool HasVertical;

		/// <summary>
		/// Clones this object
		/// </summary>
		/// <returns>A copy of this object.</returns>
		internal TFlxOutsideBorders Clone()
		{
			return (TFlxOutsideBorders)this.MemberwiseClone();
		}

		#region Overrides
		/// <summary>
		/// Determines whether the specified System.Object is equal to the current System.Object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			TFlxOutsideBorders o = obj as TFlxOutsideBorders;
			if (o == null) return false;

			return (Horizontal == o.Horizontal &&
				HasHorizontal == o.HasHorizontal &&
				Vertical == o.Vertical && 
				HasVertical == o.HasVertical);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(Horizontal, HasHorizontal, Vertical, HasVertical);
		}
		#endregion

		#region Misc
		/// <summary>
		/// Returns true if we should apply no borders as all option is disabled.
		/// </summary>
		/// <returns></returns>
		internal bool IsEmpty()
		{
			return (!HasHorizontal && !HasVertical);
		}
		#endregion
	}
	#endregion
}
