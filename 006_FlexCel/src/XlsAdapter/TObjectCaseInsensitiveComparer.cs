/*
 * Equality comparer for object keys: strings match ordinally ignoring case, and hashes follow the
 * same rule; any other value uses default equality.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
	internal class TObjectCaseInsensitiveComparer: EqualityComparer<object>
	{
		public TObjectCaseInsensitiveComparer()
		{
		}

		public override bool Equals(object x, object y)
		{
			string sx = x as string;
			if (sx != null)
			{
				string sy = y as string;
				// A string never equals a non-string here.
				if (sy == null) return false;
				return string.Equals(sx, sy, StringComparison.OrdinalIgnoreCase);
			}
			return EqualityComparer<object>.Default.Equals(x, y);
		}

		public override int GetHashCode(object obj)
		{
			string sx = obj as string;
			if (sx != null)
			{
				return StringComparer.OrdinalIgnoreCase.GetHashCode(sx);
			}
			return EqualityComparer<object>.Default.GetHashCode(obj);
		}



	}
}
