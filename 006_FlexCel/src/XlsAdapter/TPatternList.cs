using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
 
	/// <summary>
	/// Keeps fill patterns without duplicates and counts references per index; FList, FSearchList
	/// and RefCount grow together, so every index in FList has a matching RefCount entry.
	/// </summary>
	internal class TPatternList
	{
		//This class is used while opening files
		
		private readonly UInt32List RefCount;
		
		//This list doesn't contain the PatternIDs from the file, but they are
		//calculated as the file is read.
		private readonly List<TFlxFillPattern> FList;

		//This dictionary will be used to find quickly pattern IDs corresponding to TFlxFillPattern instances.
		//It MUST ALWAYS contain the same info as FList.
		//Comparisons for TFlxFillPattern are made by value, so two different indexes of FList can contain the same value
		//in this dictionary. In this case the last value is kept. (the one with the greater index)
		private readonly Dictionary<TFlxFillPattern, int> FSearchList;

		internal TPatternList()
		{

			FList = new List<TFlxFillPattern>();
			FSearchList = new Dictionary<TFlxFillPattern, int>();
			RefCount = new UInt32List();
		}

		internal void EnsureRequiredFills()
		{
			// Indexes R1 and R2 must hold the Gray125 and Gray0625 fills, so they are appended
			// when the list is still too short to contain them.
			if (Count <= TBuFillPatternList.R1)
			{
				TFlxFillPattern pat = new TFlxFillPattern();
				pat.Pattern = TFlxPatternStyle.Gray125;
				AddForced(pat);
			}
			if (Count <= TBuFillPatternList.R2)
			{
				TFlxFillPattern pat = new TFlxFillPattern();
				pat.Pattern = TFlxPatternStyle.Gray0625;
				AddForced(pat);
			}
		}

		internal int AddOrReplacePattern(int FillPattern, TFlxFillPattern Pattern)
		{
			// Replacing in place is allowed only when this index is referenced at most once and
			// lies past the required fills; otherwise other users of the index would see the
			// change.
			if (RefCount[FillPattern] <= 1 && FillPattern > TBuFillPatternList.R2)
			{
				//The pattern is replaced in place only if it has a single reference and isn't one of the required fills.
                TFlxFillPattern old = FList[FillPattern];
                // The dictionary may map this value to a later index holding an equal pattern, so
                // it is removed only when it points here.
                if (FSearchList[old] == FillPattern) FSearchList.Remove(old);
				FList[FillPattern] = Pattern; //the oldvalue now is removed from the list
                FSearchList[Pattern] = FillPattern;
	            RefCount[FillPattern] = 1;
                return FillPattern;
			}
			else
			{
				int nfillpatt = Add(Pattern);
				// The caller moves from the old index to the returned one, so the old index loses
				// one reference unless Add returned the same index.
				if (nfillpatt != FillPattern) RefCount[FillPattern] -= 1;
				return nfillpatt;
			}
		}


		internal TFlxFillPattern this[int index]
		{
			get {
				return FList[index]; }
		}
		

		public int Count 
		{
			get 
			{	
				return FList.Count; 
			}
		}

		public void AddForced(TFlxFillPattern aPattern)
		{
			// Whatever is passed in, slots R1 and R2 always get the required gray fills, which
			// keeps those indexes fixed.
			if (FList.Count == TBuFillPatternList.R1)
			{
				TFlxFillPattern pat = new TFlxFillPattern();
				pat.Pattern = TFlxPatternStyle.Gray125;
				FList.Add(pat);
				FSearchList[pat] = FList.Count - 1;

			}
			else if (FList.Count == TBuFillPatternList.R2)
			{
				TFlxFillPattern pat = new TFlxFillPattern();
				pat.Pattern = TFlxPatternStyle.Gray0625;
				FList.Add(pat);
				FSearchList[pat] = FList.Count - 1;

			}
			else
			{
				FList.Add(aPattern);
				FSearchList[aPattern] = FList.Count - 1;
			}

			RefCount.Add(1);
		}

		public int Add(TFlxFillPattern aPattern)
		{
			// A gradient style with no gradient data cannot be stored, so it is rejected before
			// any lookup.
			if (aPattern.Pattern == TFlxPatternStyle.Gradient && aPattern.Gradient == null)
				XlsMessages.ThrowException(XlsErr.ErrGradientDoesntExist);

			int Pos;

			if (FSearchList.TryGetValue(aPattern, out Pos))
			{
				RefCount[Pos] += 1;
				return Pos;
			}
			else
			{
				// A clone is stored so later changes to the caller's instance do not alter the
				// list; the stored clone is also used as the lookup key.
				TFlxFillPattern stored = aPattern.Clone();
				FList.Add(stored);
				FSearchList[stored] = FList.Count - 1;
				RefCount.Add(1);
				return FList.Count - 1;
			}
		}

		/// <summary>
		/// If an equal pattern sits at another index, the reference is moved there and that index
		/// is returned. The required fills are never merged.
		/// </summary>
		internal int MakeUnique(int patternId)
		{
			if (patternId <= TBuFillPatternList.R2) return patternId;
            TFlxFillPattern pat = FList[patternId];
			int Pos;
			if (FSearchList.TryGetValue(pat, out Pos))
			{
				if (Pos != patternId)
				{
					// The count is not lowered below 1, so an index that is left unused still
					// shows one reference.
					if (RefCount[patternId] > 1) RefCount[patternId] -= 1;
					RefCount[Pos] += 1;
					return Pos;
				}				
			}
			return patternId;
		}
	}
}
