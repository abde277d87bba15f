/*
 * Holds the sheet ranges that formulas point to, without duplicates. A range is either inside this
 * workbook, given by first and last sheet indexes, or in another file, given by a file name and
 * sheet names. AddExternSheet returns the index of an equal entry if one exists and appends a new
 * entry otherwise. AddReference lets each entry register itself in a TReferences object and return
 * the resulting index.
 */
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Stores a list of TExternSheetEntry. Internal use
	/// </summary>
	internal class TExternSheetList: List<TExternSheetEntry>
	{
		#region Properties

		/// <summary>
		///Returns the index of the added or existing external sheet
		/// </summary>
		internal int AddExternSheet(int aFirstSheet, int aLastSheet)
		{
			// This is a linear scan, and the first equal entry wins. External entries never match
			// here, because their LocalEquals always returns false.
			for (int i = 0; i < this.Count; i++)
				if (this[i].LocalEquals(aFirstSheet, aLastSheet)) return i;

			Add(new TExternSheetLocalEntry(aFirstSheet, aLastSheet));
			// The new entry is the last one, so on an empty list the result is 0.
			return Count - 1;
		}

		internal int AddExternSheet(string aFileName, string aFirstSheet, string aLastSheet)
		{
			// Local entries never match here, because their ExtEquals always returns false.
			for (int i = 0; i < this.Count; i++)
				if (this[i].ExtEquals(aFileName, aFirstSheet, aLastSheet)) return i;

			Add(new TExternSheetExternEntry(aFileName, aFirstSheet, aLastSheet));
			return Count - 1;
		}
		#endregion

       public TExternSheetList()
        {
        }
    }

	/// <summary>
	/// Represents an entry in the list
	/// </summary>
	internal abstract class TExternSheetEntry
	{
		/// <summary>
		/// These equality checks let the list reuse an existing entry instead of appending a
		/// duplicate.
		/// </summary>
		internal abstract bool LocalEquals (int aFirstSheet, int aLastSheet);
		internal abstract bool ExtEquals(string aFileName, string aFirstSheet, string aLastSheet);

		/// <summary>
		/// Returns the index that TReferences assigns for this entry's sheet range.
		/// </summary>
		internal abstract int AddReference(int LocalSheetCount, TReferences References);
	}

	internal class TExternSheetLocalEntry: TExternSheetEntry
	{
		internal int FirstSheet;
		internal int LastSheet;

		internal TExternSheetLocalEntry(int aFirstSheet, int aLastSheet)
		{
			FirstSheet = aFirstSheet;
			LastSheet = aLastSheet;
		}

        #region Methods
        internal override bool LocalEquals(int aFirstSheet, int aLastSheet)
        {
            return FirstSheet == aFirstSheet && LastSheet == aLastSheet;
		}
        internal override bool ExtEquals(string aFileName, string aFirstSheet, string aLastSheet)
        {
            return false;
        }

		internal override int AddReference(int LocalSheetCount, TReferences References)
		{
			// LocalSheetCount is passed through to References.AddSheet together with the sheet
			// indexes.
			return References.AddSheet(LocalSheetCount, FirstSheet, LastSheet);
		}
		#endregion
	}

	internal partial class TExternSheetExternEntry: TExternSheetEntry
	{
		internal string FileName;
		internal string FirstSheet;
		internal string LastSheet;

		internal TExternSheetExternEntry(string aFileName, string aFirstSheet, string aLastSheet)
		{
			FileName = aFileName;
			FirstSheet = aFirstSheet;
			LastSheet = aLastSheet;
		}

		#region Methods
		internal override bool LocalEquals(int aFirstSheet, int aLastSheet)
		{
			// An entry that refers to another file never equals a local sheet range.
			return false;
		}

		internal override int AddReference(int LocalSheetCount, TReferences References)
		{
			// LocalSheetCount is not used for entries that refer to another file.
			return References.AddSheetFromExternalFile(FileName, FirstSheet, LastSheet);
		}
		#endregion
	}

}
