/*
 * Caches the results of lookup scans over a cell range, so later searches in the same range can
 * skip rows already read. TLookupCache maps a key built from the sheet, the bounds and the scan
 * direction to a TLookupCacheValue. That value remembers the first row where each value was seen
 * and how far the scan got. When approximate matches are needed, each value is also filed by type:
 * numbers and strings go into lazily sorted lists, and booleans into their first row.
 * FindLargerOrSmaller then finds the nearest smaller or larger value, ordering numbers before
 * strings, strings before FALSE and FALSE before TRUE.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
    /// <summary>
    /// Sort and search entry for strings. Comparison, equality and hashing all use only Key,
    /// without regard to case, so Position just travels along as the row where the string was
    /// found.
    /// </summary>
    internal struct TStringAndInt: IComparable<TStringAndInt>
    {
        public string Key;
        public int Position;

        public TStringAndInt(string aKey, int aPosition)
        {
            Key = aKey;
            Position = aPosition;
        }

        public int CompareTo(TStringAndInt other)
        {
            return string.Compare(Key, other.Key, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TStringAndInt)) return false;
            return string.Equals(((TStringAndInt)obj).Key, Key, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // ReSharper disable AssignNullToNotNullAttribute
            if (Key == null) return 0;
            // ReSharper restore AssignNullToNotNullAttribute
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Key);
        }
    }

	#region TLookupCacheValue
	[Alias("Object", "TFormulaValue")]
	internal partial class TLookupCacheValue
	{
		#region Variables
		/// <summary>
		/// Starts one row before the first row of the range, meaning nothing has been scanned yet;
		/// AddVal moves it forward as the scan proceeds.
		/// </summary>
		public int LastRowScanned;

		public Dictionary<object, int> Values;
		#endregion

		#region Private Vars

		private List<TDoubleAndInt> SortedDoubles;
		bool SortedDoublesSorted;
		/// <summary>
		/// int.MaxValue marks that no FALSE (or TRUE) has been seen; otherwise it holds the first
		/// row where that value appeared.
		/// </summary>
		int FalsePos = int.MaxValue;
		int TruePos = int.MaxValue;

		private List<TStringAndInt> SortedStrings;
		bool SortedStringsSorted;
		private readonly bool FHasNearest;
		#endregion

		#region Constructors
		public TLookupCacheValue(int aRow, bool aHasNearest)
		{
			LastRowScanned = aRow - 1;
			Values = new Dictionary<object, int>(new TLookupCacheValueComparer());
			FHasNearest = aHasNearest;
		}
		#endregion

		/// <summary>
		/// Returns the nearest cached value not above (IsLarger false) or not below (IsLarger true)
		/// val, and sets NearestPos to its row. When no value of the same type fits, it crosses
		/// into the neighbouring type. A null result with NearestPos 0 means nothing suitable was
		/// found, as happens for null or unsupported types.
		/// </summary>
		internal object FindLargerOrSmaller(object val, bool IsLarger, out int NearestPos)
		{
			if (val == null)
			{
				NearestPos = 0;
				return null;
			}

			if (val is double)
			{
				if (SortedDoubles != null)
				{
					int i = BinarySearchDoubles(new TDoubleAndInt((double)val, 0), IsLarger);
					// A negative index only comes from a smaller search with nothing at or below
					// val, and numbers are the lowest type, so there is nothing smaller.
					if (i < 0)
					{
						return SmallerThanNumber(out NearestPos);
					}
					else if (i < SortedDoubles.Count)
					{
						NearestPos = SortedDoubles[i].Position;
						double d = SortedDoubles[i].Key;

						return d;
					}
				}
				else 
				{
					// With no numbers cached, a smaller search has nothing below, while a larger
					// search moves on to strings.
					if (!IsLarger)
					{
						return SmallerThanNumber(out NearestPos);
					}
				}

				return BiggerThanNumber(out NearestPos);
			}

			string s = val as string;
			if (s != null)
			{
				if (SortedStrings != null)
				{
					int i = BinarySearchStrings(new TStringAndInt(s, 0), IsLarger);
					if (i < 0)
					{
						return SmallerThanString(out NearestPos);
					}
					else if (i < SortedStrings.Count)
					{
						NearestPos = SortedStrings[i].Position;
						TStringAndInt key = SortedStrings[i];

						return key.Key;
					}
				}
				else
				{
					if (!IsLarger)
					{
						return SmallerThanString(out NearestPos);
					}
				}
				return BiggerThanString(out NearestPos);
			}
			
			// A bool matches itself when present. Otherwise TRUE looks down to FALSE, and FALSE
			// looks up to TRUE. TRUE is the top type, so a larger search for it ends with null; a
			// smaller search that finds no bool falls back to the largest string or number.
			if (val is bool)
			{
				if ((bool)val)
				{
					if (TruePos < int.MaxValue)
					{
						NearestPos = TruePos;
						return true;
					}
					else if (IsLarger) 
						return BiggerThanBool(out NearestPos);
					else if (FalsePos < int.MaxValue)
					{
						NearestPos = FalsePos;
						return false;
					}
				}
				else
				{
					if (FalsePos < int.MaxValue)
					{
						NearestPos = FalsePos;
						return false;
					}
					else if (IsLarger)
					{
						if (TruePos < int.MaxValue)
						{
							NearestPos = TruePos;
							return true;
						}
						else return BiggerThanBool(out NearestPos);
					}
				}

				return SmallerThanBool(out NearestPos);
			}

			NearestPos = 0;
			return null;
        }

		/// <summary>
		/// The next type above numbers is strings, so this returns the smallest string, or else the
		/// first FALSE or TRUE.
		/// </summary>
		private object BiggerThanNumber(out int NearestPos)
		{
			if (SortedStrings?.Count > 0)
			{
				SortStrings();
				NearestPos = SortedStrings[0].Position;
				TStringAndInt key = SortedStrings[0];

				return key.Key;
			}
			return BiggerThanString(out NearestPos);
		}

		private object BiggerThanString(out int NearestPos)
		{
			if (FalsePos < int.MaxValue)
			{
				NearestPos = FalsePos;
				return false;
			}
			else if (TruePos < int.MaxValue)
			{
				NearestPos = TruePos;
				return true;
			}
		  
			return BiggerThanBool(out NearestPos);
		}

		private static object BiggerThanBool(out int NearestPos)
		{
			NearestPos = 0;
			return null;
		}

		private static object SmallerThanNumber(out int NearestPos)
		{
			NearestPos = 0;
			return null;
		}

		/// <summary>
		/// The next type below strings is numbers, so this returns the largest number, or null if
		/// there are none.
		/// </summary>
		private object SmallerThanString(out int NearestPos)
		{
			if (SortedDoubles?.Count > 0)
			{
				SortDoubles();
				NearestPos = SortedDoubles[SortedDoubles.Count - 1].Position;
				double d = SortedDoubles[SortedDoubles.Count - 1].Key;

				return d;
			}

			return SmallerThanNumber(out NearestPos);
		}

		private object SmallerThanBool(out int NearestPos)
		{
			if (SortedStrings?.Count > 0)
			{
				SortStrings();
				NearestPos = SortedStrings[SortedStrings.Count - 1].Position;
				TStringAndInt key = SortedStrings[SortedStrings.Count - 1];

				return key.Key;
			}
			return SmallerThanString(out NearestPos);
		}

		/// <returns>A negative value if not found. The negated value points to the element that is smaller (if larger is false) or larger (if larger is true)</returns>
		internal int BinarySearchDoubles(TDoubleAndInt doubleAndInt, bool IsLarger)
		{
			SortDoubles();
			int i = SortedDoubles.BinarySearch(doubleAndInt);
			if (i >= 0)
			{
				return CalcFirst(doubleAndInt.Key, i);
			}
			
			if (IsLarger)
			{
				return ~i;
			}
			
			int kthSmall = ~i - 1;
			if (kthSmall < 0) return kthSmall;
			return CalcFirst(SortedDoubles[kthSmall].Key, kthSmall);
        }

		/// <summary>
		/// Walks left while the previous key equals Key, so that among duplicates the earliest
		/// position in sorted order is used.
		/// </summary>
		private int CalcFirst(double Key, int index)
		{
			while (index - 1 >= 0 && SortedDoubles[index - 1].Key == Key)
			{
				index--;
			}
			return index;
        }

		/// <returns>A negative value if not found. The negated value points to the element that is smaller (if larger is false) or larger (if larger is true)</returns>
		internal int BinarySearchStrings(TStringAndInt stringAndInt, bool IsLarger)
		{
			SortStrings();
			int i = SortedStrings.BinarySearch(stringAndInt);
			if (i >= 0)
			{
				return CalcFirst(stringAndInt.Key, i);
			}

			if (IsLarger)
			{
				return ~i;
            }
 
			int kthSmall = ~i - 1;
			if (kthSmall < 0) return kthSmall;
			return CalcFirst(SortedStrings[kthSmall].Key, kthSmall);
		}

		/// <summary>
		/// Sorting is deferred until a search needs it and is skipped while no value has been added
		/// since the last sort, so a run of adds costs one sort.
		/// </summary>
		private void SortDoubles()
		{
			if (SortedDoublesSorted == false)
			{
				MergeSort.Sort<TDoubleAndInt>(SortedDoubles);
				SortedDoublesSorted = true;
            }
		}

		private void SortStrings()
		{
            if (SortedStringsSorted == false)
			{
				MergeSort.Sort<TStringAndInt>(SortedStrings);
				SortedStringsSorted = true;
			}
		}

		#region Condition Ops
		private void AddDouble(double cv, int r)
		{
			if (SortedDoubles == null)
			{
				SortedDoubles = new List<TDoubleAndInt>();
			}
			SortedDoubles.Add(new TDoubleAndInt(cv, r));
			SortedDoublesSorted = false;
        }

		private void AddString(string cv, int r)
		{
			if (SortedStrings == null)
			{
				SortedStrings = new List<TStringAndInt>();
			}
			SortedStrings.Add(new TStringAndInt(cv, r));
			SortedStringsSorted = false;
        }

		private void AddBool(bool cv, int r)
		{
			if (TruePos == int.MaxValue && cv) TruePos = r;
			if (FalsePos == int.MaxValue && !cv) FalsePos = r;
		}

		/// <summary>
		/// Values that are not a number, string or bool are ignored here, so they can only be found
		/// by exact match in Values.
		/// </summary>
		internal void AddSortedValue(object cv, int r)
		{
			if (cv is double)
			{
				AddDouble((double)cv, r);
			}

			if (cv is string s)
			{
				AddString(s, r);
			}
			
			if (cv is bool)
			{
				AddBool((bool)cv, r);
			}
        }

		#endregion

        internal bool HasNearest()
        {
			return FHasNearest;
        }
    }
	#endregion

	#region TSearchCacheKey & Cache
	[Alias("Object", "TFormulaValue")]
	internal class TLookupCache
	{
		#region Variables
		private readonly Dictionary<TLookupCacheKey, TLookupCacheValue> List = new Dictionary<TLookupCacheKey, TLookupCacheValue>();
		#endregion

		#region Constructors
		public TLookupCache()
		{
		}
		#endregion

		#region Methods
		internal bool TryGetValue(int Sheet, int Row1, int Col1, int Row2, int Col2, object SP, bool ReverseOrder, out int r0)
		{
			r0 = 0;
			// A null search value never matches, because AddVal never stores null values.
			if (SP == null) return false;

			TLookupCacheValue ar;
			if (!List.TryGetValue(new TLookupCacheKey(Sheet, Row1, Col1, Row2, Col2, ReverseOrder), out ar)) return false;
			return ar.Values.TryGetValue(SP, out r0);
		}

		internal int GetLastRowScanned(int Sheet, int Row1, int Col1, int Row2, int Col2, bool ReverseOrder, int DefautValue)
		{
			TLookupCacheValue ar;
			if (!List.TryGetValue(new TLookupCacheKey(Sheet, Row1, Col1, Row2, Col2, ReverseOrder), out ar)) return DefautValue;
			return ar.LastRowScanned;
        }

		internal object SmallerOrLargerValueScanned(int Sheet, int Row1, int Col1, int Row2, int Col2, bool ReverseOrder, object val, bool IsLarger, out int NearestPos)
		{
			TLookupCacheValue ar;
			TLookupCacheKey k = new TLookupCacheKey(Sheet, Row1, Col1, Row2, Col2, ReverseOrder);
			if (List.TryGetValue(k, out ar))
			{
				return ar.FindLargerOrSmaller(val, IsLarger, out NearestPos);
            }
			NearestPos = 0;
			return null;
        }

		internal void AddVal(int Sheet, int Row1, int Col1, int Row2, int Col2, bool ReverseOrder, int r, object cv, int RowScanned, bool ReportLargerOrSmaller)
		{
			if (cv == null) 
			{
				return;
			}

			//There is no point in scanning small ranges. The overhead is not worth and we also waste memory.
			if (Row2 - Row1 < 3) return;
            TLookupCacheValue ar;
			TLookupCacheKey k = new TLookupCacheKey(Sheet, Row1, Col1, Row2, Col2, ReverseOrder);
			if (!List.TryGetValue(k, out ar))
			{
				// The entry's nearest flag is fixed when it is created, so if a later call wants
				// nearest data, it is added to the sorted lists but HasNearest stays false;
				// EnsureNearest handles that case.
				ar = new TLookupCacheValue(Row1, ReportLargerOrSmaller);
				List[k] = ar;
			}
			if (!ar.Values.ContainsKey(cv)) ar.Values[cv] = r; //Store first ocurrence.
			// Updated on every call, even for duplicate values, so it tracks the furthest row read
			// rather than the last new value.
			ar.LastRowScanned = RowScanned;

			if (ReportLargerOrSmaller)
			{
				ar.AddSortedValue(cv, r);
			}
        }

		/// <summary>
		/// An entry built without sorted data cannot answer smaller or larger queries, so it is
		/// removed, and the next scan recreates it from scratch.
		/// </summary>
		internal void EnsureNearest(int Sheet, int Row1, int Col1, int Row2, int Col2, bool ReverseOrder)
		{
			TLookupCacheValue ar;
			TLookupCacheKey k = new TLookupCacheKey(Sheet, Row1, Col1, Row2, Col2, ReverseOrder);
			if (List.TryGetValue(k, out ar))
			{
				if (!ar.HasNearest())
				{
					//Recalc everytime we need a match of type larger or smaller.
					List.Remove(k);
				}
			}
        }
		#endregion
	}
	#endregion
}
