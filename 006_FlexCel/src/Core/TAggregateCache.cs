/*
 * Caches the results of range aggregate calculations so that evaluating the same range again in
 * the same calculation context can reuse them. TCacheRange is the dictionary key: it combines the
 * sheet and cell bounds, the calculation flags and an optional average value. TAggregateCache
 * keeps one dictionary per aggregate function, indexed by the function enum. Start must run before
 * anything is stored; before Start or after Stop, lookups miss and Add does nothing. Ranges
 * computed under what-if, data table or circular reference conditions are marked Ignore and are
 * never stored or read.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
	internal struct TCacheRange
	{
		private readonly int Sheet1;
		private readonly int Sheet2;
		private readonly int Row1;
		private readonly int Col1;
		private readonly int Row2;
		private readonly int Col2;
        /// <summary>
        /// Packs the error and visibility flags into bits: 1 or 2 for whether errors are ignored,
        /// plus 4 for ignoring hidden rows and 8 inside a subtotal. For example, ignoring errors
        /// within a subtotal gives 1 | 8 = 9, so the same range under other flags gets a different
        /// key.
        /// </summary>
        private readonly int State;
        private readonly double Avg; //Only used with TAverageValues. If this value is not 0, the hashcode changes. This is used so we do not break the formula + value on cache equality (Set cache range must resemble whole operation, not only part of it).
		internal readonly bool Ignore;

		public TCacheRange(int aSheet1, int aSheet2, int aRow1, int aCol1, int aRow2, int aCol2, TCalcState aCalcState)
			:this(aSheet1, aSheet2, aRow1, aCol1, aRow2, aCol2, 0, aCalcState)
		{}

		public TCacheRange(int aSheet1, int aSheet2, int aRow1, int aCol1, int aRow2, int aCol2, double aAvg, TCalcState aCalcState)
		{
			Sheet1 = aSheet1;
			Sheet2 = aSheet2;
			Row1 = aRow1;
			Col1 = aCol1;
			Row2 = aRow2;
			Col2 = aCol2;
			
			if (aCalcState.IgnoreErrors) State = 1;
			else State = 2;
			
			if (aCalcState.IgnoreHidden) State |= 4;			
			if (aCalcState.InSubTotal) State |= 8;
			
			Ignore = false;
			// Any what-if cell, data table input cell or circular reference makes the result
			// depend on more than the range, so such keys are flagged to bypass the cache
			// entirely.
			if (aCalcState.WhatIfCol != 0 || aCalcState.WhatIfRow != 0 || aCalcState.WhatIfSheet != 0 || aCalcState.TableColCell.Col != 0 || aCalcState.TableColCell.Row != 0 || aCalcState.TableRowCell.Col != 0 || aCalcState.TableRowCell.Row != 0 || aCalcState.HasCircularRefs) Ignore = true;
			Avg = aAvg;
		}

		
		/// <summary>
		/// Compares every field except Ignore, matching GetHashCode, so two keys that differ only
		/// in Ignore are treated as the same key.
		/// </summary>
		public static bool operator==(TCacheRange a, TCacheRange b)
		{
			return a.Sheet1 == b.Sheet1 && a.Sheet2 == b.Sheet2 && a.Row1 == b.Row1 && a.Col1 == b.Col1 && a.Row2 == b.Row2 && a.Col2 == b.Col2 && a.Avg == b.Avg && a.State == b.State;
		}

		public static bool operator!=(TCacheRange a, TCacheRange b)
		{
			return !(a == b);
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(Sheet1, Sheet2, Row1, Col1, Row2, Col2, Avg.GetHashCode(), State);
		}

		
		public override bool Equals(object obj)
		{
			if (!(obj is TCacheRange)) return false;
			return (TCacheRange)obj == this;
		}

	}

	internal class TAggregateCache
	{
		/// <summary>
		/// Limit per function dictionary. Once a dictionary holds this many entries, Add neither
		/// inserts new keys nor overwrites existing ones.
		/// </summary>
		private const int MaxCacheEntries = 2000;

		private Dictionary<TCacheRange, double>[] CacheDbl;
		private Dictionary<TCacheRange, TAverageValue>[] CacheAvg;

		public TAggregateCache()
		{
		}

		#region Methods
		/// <summary>
		/// The sizes match the number of TAggregateFunctionDbl and TAggregateFunctionAvg values
		/// used as indexes; each dictionary is created lazily on its first Add.
		/// </summary>
		internal void Start()
		{
			CacheDbl = new Dictionary<TCacheRange,double>[7];
			CacheAvg = new Dictionary<TCacheRange, TAverageValue>[6];
		}

		internal void Stop()
		{
			CacheDbl = null;
			CacheAvg= null;
		}

		internal bool TryGetValue(TAggregateFunctionDbl Func, TCacheRange Range, out double ResultValue)
		{
			// A miss is reported when the key is flagged Ignore, the cache is stopped, or nothing
			// was ever added for this function; ResultValue is then 0.
			if (!Range.Ignore && CacheDbl != null && CacheDbl[(int)Func] != null)
			{
				return CacheDbl[(int)Func].TryGetValue(Range, out ResultValue);
            }

			ResultValue = 0;
			return false;
		}

		internal bool TryGetValue(TAggregateFunctionAvg Func, TCacheRange Range, out TAverageValue ResultValue)
		{
			if (!Range.Ignore && CacheAvg != null && CacheAvg[(int)Func] != null)
			{
				return CacheAvg[(int)Func].TryGetValue(Range, out ResultValue);
			}

			ResultValue = null;
			return false;
		}

		internal void Add(TAggregateFunctionDbl Func, TCacheRange Range, double Value)
		{
			if (!Range.Ignore && CacheDbl != null)
			{
				// Creating the dictionary here means TryGetValue must tolerate null slots for
				// functions that were never cached.
				if (CacheDbl[(int)Func] == null) CacheDbl[(int)Func] = new Dictionary<TCacheRange, double>();
				if (CacheDbl[(int)Func].Count < MaxCacheEntries)
				{
					CacheDbl[(int)Func][Range] = Value;
				}
			}
        }

		internal void Add(TAggregateFunctionAvg Func, TCacheRange Range, TAverageValue Value)
		{
			if (!Range.Ignore && CacheAvg != null)
			{
				if (CacheAvg[(int)Func] == null) CacheAvg[(int)Func] = new Dictionary<TCacheRange, TAverageValue>();
				if (CacheAvg[(int)Func].Count < MaxCacheEntries)
				{
					CacheAvg[(int)Func][Range] = Value;
				}
			}
		}
		#endregion
	}
}
