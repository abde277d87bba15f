using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// In order to share resources of a spreadsheet, we set all of them with a unique generation,
	/// and copy generations (or resource id's), instead of copying resources when possible. Then when 
	/// we modify a resource we can easily know if it has been modified from its original value.
	/// This structure contains the generation and the level. Use it instead of int or object.
	/// If it has to be CheckDeep before the SetOption is done.
	/// </summary>
	internal struct TCopiedGen
	{
		/// <summary>
		/// Generation for the object. Always incremented by 1.
		/// </summary>
		internal long Generation;
		/// <summary>
		/// Level is incremented to 1, only when we Push.
		/// </summary>
		internal int Level;

		#region Comparer
		/// <summary>
		/// Creates a new instance of this struct.
		/// </summary>
		/// <param name="gen">newly created generation.</param>
		public TCopiedGen (int gen)
		{
			Generation = gen;
#if DEBUG
			Level = 0;
#else
			Level = -1;
#endif
		}

		/// <summary>
		/// Compares two instances for equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj) {
			TCopiedGen o;
			if (!FlexCel.Core.FlxUtils.IsValType(obj, out o)) return false;
			return o == this;
		}
		
		/// <summary>
		/// Returns a hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Checks if 2 instances are equal.
		/// </summary>
		public static bool operator==(TCopiedGen a1, TCopiedGen a2)
		{
			return (a1.Generation == a2.Generation && a1.Level == a2.Level);
		}
	
		/// <summary>
		/// Checks if 2 instances are equal.
		/// </summary>
		public static bool operator!=(TCopiedGen a1, TCopiedGen a2)
		{
			return (a1 == a2)== false;
		}
		#endregion

		/// <summary>
		/// Changes the generation.
		/// </summary>
		public void IncGeneration()
		{
			this.Generation++;
		}

		/// <summary>
		/// Increments the copy level. For example after CheckDeep.
		/// </summary>
		public void Push()
		{
			Level++;
			Generation = 0;
		}
	}
}
