/*
 * Holds three dictionary-based containers for report bands. The first maps rich-string keys to
 * cell values and disposes those values. The second maps sheet numbers to bands. The third maps
 * indexes to booleans. The last two indexers return a default value for a missing key instead of
 * throwing.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Report
{
	using FlexCel.Core;

	class TBandImages : Dictionary<TRichString, TOneCellValue>, IDisposable
	{
		public TBandImages() : base()
		{
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Null entries are skipped, so the dictionary can hold null placeholders.
			foreach (TOneCellValue value in Values)
			{
				if (value != null) value.Dispose();
			}
			GC.SuppressFinalize(this);
		}

		#endregion
	}

	class TBandSheetList: Dictionary<int, TBand>, IDisposable
	{
		public TBandSheetList(): base()
		{
		}

		public new TBand this[int index]
		{
			// A missing sheet index reads as null, so callers should test for null rather than
			// catch an exception.
			get {if (!TryGetValue(index, out TBand result)) return null; return result; }
			set { base[index] = value; }
		}

		#region IDisposable Members

		/// <summary>
		/// The bands are not disposed here; only finalization is suppressed.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		#endregion
	}


	class TBoolArray : Dictionary<int, bool>
	{

		public TBoolArray() : base()
		{
		}

		public new bool this[int index] 
		{
			// An index that was never set reads as a fixed default value.
			get {if (!TryGetValue(index, out bool result)) return A.BPB.T(169486) != 0; return result;}
			set {base[index] = value;}
		}
	}
}
