/*
 * Tracks, for a fixed count of names, whether each name is referenced and how far its index shifts
 * as earlier names are marked for deletion. It also carries the reference and name lists it
 * borrows for the caller.
 */
namespace FlexCel.XlsAdapter
{
	internal class TDeletedRanges
	{
		#region Private fields
		readonly bool[] Refs;
		/// <summary>
		/// Index shift for each name. Marking a name lowers the shift of that name and of every
		/// name after it by one.
		/// </summary>
		readonly int[] Offs;
		[FlexCel.Core.Borrower]
		internal readonly TReferences References;
		[FlexCel.Core.Borrower]
		internal readonly TNameRecordList Names;
		readonly int NameLength;
		internal bool Update;

		#endregion

		#region Constructors
		internal TDeletedRanges(int NameCount, TReferences aReferences, TNameRecordList aNames)
		{
			Refs = new bool[NameCount];
			Offs = new int[NameCount];
			NameLength = NameCount;
			References = aReferences;
			Names = aNames;
			Update = false;
		}
		#endregion

		#region Methods, Properties, Indexers
		internal bool Referenced(int i)
		{
			return Refs[i];
		}

		internal void Reference(int i)
		{
			Refs[i] = true;
		}

		internal bool NeedsUpdate
		{
			get
			{
				// The last entry drops by one on every AddNameForDelete call, so it is nonzero
				// exactly when some name has been marked.
				if (NameLength <= 0) return false;
				int i = NameLength - 1;
				if (i < 0) return false;
				return Offs[i] != 0;
			}
		}

		internal void AddNameForDelete(int n)
		{
			// Example: with 4 names, marking name 1 gives offsets 0,-1,-1,-1, and then marking
			// name 3 gives 0,-1,-1,-2.
			for (int i = n; i < NameLength; i++)
			{
				Offs[i] = Offs[i] - 1;
			}
		}

		internal int Offset(int n)
		{
			return Offs[n];
		}
		internal int NameCount
		{
			get {return NameLength;}
		}
		#endregion
	}
}
