using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// A dictionary that holds the colors of the fonts, cells, etc, used in a file.
	/// </summary>
	internal class TUsedColorDictionary
	{
		/// <summary>
		/// Maps a color to whether it was seen as an indexed (palette) color; keys are the distinct
		/// colors used.
		/// </summary>
		private readonly Dictionary<int, bool> Dict;
		
		/// <summary>
		/// Creates a new UsedColorDictionary
		/// </summary>
		public TUsedColorDictionary()
		{
			Dict = new Dictionary<int, bool>();
		}


		public bool this[int aColor]
		{
			get
			{
				// Throws KeyNotFoundException for a color never added; the setter adds it instead.
				return Dict[aColor];
			}
			set
			{
				Dict[aColor] = value;
			}
		}


		#region AddColor
		internal void AddColor(int aColor, bool IsIndexed)
		{
			// An indexed sighting always overwrites, so once a color is marked indexed a later
			// non-indexed add never clears it.
			if (IsIndexed || !Dict.ContainsKey(aColor))
			{
				Dict[aColor] = IsIndexed;
			}

		}
		#endregion

		#region Enumerator
		public IEnumerator<int> GetEnumerator()
		{
			return Dict.Keys.GetEnumerator();
		}
		#endregion
	}
}
