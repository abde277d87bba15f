using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace FlexCel.Core
{
	/// <summary>
	/// Time difference to use in Date functions based on number of days. OADate is always based on 30/Dec/1899 00:00:00 (not on 01/Jan/1900 00:00:00)
	/// </summary>
    public static class FlxDateTime
	{

		/// <summary> 
		/// The minimum value of an OADate.
		/// </summary>
		public const double OADateMinAsDouble = -657435.0;

		/// <summary> 
		/// The maximum value of an OADate. 2958466 == new DateTime(9999,12,31,23,59,59,999).AddTicks(9999).ToOADate()
		/// </summary>
		 public const double OADateMaxAsDouble = 2958466.0;

		/// <summary> 
		/// The minimum value of an OADate expressed as ticks.
		/// </summary>
		private const long OADateMinAsTicks = 31241376000000000;

		/// <summary>
		/// Number of milliseconds per second.
		/// </summary>
		private const Int32 MillisPerSecond = 1000;

		/// <summary>
		/// Number of milliseconds per Minute.
		/// </summary>
		private const Int32 MillisPerMinute = 60 * MillisPerSecond;

		/// <summary>
		/// Number of milliseconds per hour.
		/// </summary>
		private const Int32 MillisPerHour = 60 * MillisPerMinute;

		/// <summary>
		///Number of millisenconds per day
		/// </summary>
		private const Int32 MillisPerDay = 24 * MillisPerHour;

		///<summary>
		///There are 10000 ticks in one millisecond
        /// </summary>
        private const long TicksPerMillisecond = 10000;

		///<summary>
		///There are 10000000 ticks in a second
        /// </summary>
        private const long TicksPerSecond = 10000000;

		///<summary>
		///There are 600000000 ticks in a minute
        /// </summary>
        private const long TicksPerMinute = 600000000;

		///<summary>
		///There are 36000000000 ticks in an hour
        /// </summary>
        private const long TicksPerHour = 36000000000;

		///<summary>
		///There are 864000000000 ticks in a day
        /// </summary>
        private const long TicksPerDay = 864000000000;

		///<summary>
		///There are 365 days in a normal year
        /// </summary>
        private const int DaysPerYear = 365;
		
		///<summary>
		///There are 1461 days in a 4 year cycle.
        /// </summary>
        private const int DaysPer4Years = DaysPerYear * 4 + 1;
		
		///<summary>
        /// There are 36524 days in a 100 year cycle.
        /// </summary> 
		private const int DaysPer100Years = DaysPer4Years * 25 - 1;
		
		///<summary>
        /// There are 146097 days in a 400 year cycle.
        /// </summary>
        private const int DaysPer400Years = DaysPer100Years * 4 + 1;
		
		///<summary> 
        /// Number of days from 1/1/0001 to 30/12/1899
        ///</summary>
        private const int DaysTo1899 = 693593;

		///<summary>
		/// Number of ticks between 1/1/0001 to 30/12/1899.
		///</summary>
		private const long DoubleDateOffset = 599264352000000000;

		///<summary>
		/// Number of Days between 01/01/0001 and 31/12/9999.
		///</summary>
		private const int DaysTo10000 = 3652059;

		///<summary>
		/// Max. millisecond value allowed for a date.
		///</summary>
		private const long MaxMillis = (long) DaysTo10000 * MillisPerDay;

		///<summary>
		///Serial number of 29/Feb/1900 in the 1900 date system.
		///</summary>
		private const long Feb29_1900 = 31L + 29L;

		///<summary>
		///Number of days between 01/01/1900 and 01/01/1904
		///</summary>
		private const long Date1904Diff = 365L * 4L + 1L + 1L;

		/// <summary>
		/// Converts a OADate to ticks. Returns false if the result date wasn't valid.
		/// </summary>
		private static bool DoubleDateToTicks(double value, out long ResultDate)
		{
			ResultDate = 0;
			if ((value >= OADateMaxAsDouble) || (value <= OADateMinAsDouble))
				return false;

			// Rounds half away from zero to the nearest millisecond, so a value such as 0.99999999
			// days becomes exactly one day and is not truncated into the previous second.
			double offset = value >= 0.0 ? 0.5 : -0.5;
			long millis = (long)(value * MillisPerDay + offset);
			if (millis < 0)
			{
				millis -= millis % MillisPerDay * 2;

			}

			// DoubleDateOffset is in ticks, so it is divided by 10000 to shift millis from the
			// 30/Dec/1899 origin to the 1/1/0001 origin that DateTime uses.
			millis += DoubleDateOffset / TicksPerMillisecond;

			// A negative result, or one at or past 1/1/10000, has no DateTime; DaysTo10000 *
			// MillisPerDay is the first excluded millisecond.
			if ((millis < 0) || (millis >= MaxMillis))
			{
				return false; //This is an illegal date.
			}


			ResultDate = millis * TicksPerMillisecond;
			return true;
		}

		/// <summary>
		/// Converts ticks to an OADate. Returns false if the result date wasn't valid.
		/// </summary>
		private static bool TicksToOADate(long value, out double ResultDate)
		{
			// Ticks of zero are DateTime.MinValue, 1/1/0001, which maps straight to the lowest
			// OADate value with no arithmetic.
			if (value == 0)
			{
				ResultDate = OADateMinAsDouble;  // Returns OADate for 0001/1/1
				return true;
			}

			const long Max = 315537897600000;
			if (value < 0) value = value + Max;

            // Whole milliseconds are measured from 30/Dec/1899, so any sub-millisecond ticks are
            // dropped here.
            long millis = (value - DoubleDateOffset) / TicksPerMillisecond;

            if (millis < 0)
            {
                long frac = millis % MillisPerDay;
                if (frac != 0)
                {
                    millis -= (MillisPerDay + frac) * 2;
                }
            }


            // For example, 1/Jan/1900 12:00 is 2 days and 43200000 ms from the origin, giving 2.5.
            ResultDate = millis / (double) MillisPerDay;
			// The value is still assigned when this returns false, so a caller that ignores the
			// result gets a number outside the valid range.
			return value >= (OADateMinAsDouble + 1) * (double) TicksPerDay;
		}

		/// <summary>
		/// Converts a DateTime to an OADate. If the dates cannot be represented as OADate, an exception is thrown.
		/// </summary>
		static public double ToOADate(DateTime value, bool Dates1904)
		{
			return ToOADate(value, Dates1904, true);
		}

		/// <summary>
		/// Converts a DateTime to an OADate. If the dates cannot be represented as OADate, an exception is thrown.
		/// </summary>
		static public double ToOADate(DateTime value, bool Dates1904, bool FirstIsDec1899)
		{
			double ResultDate;
			if (!TicksToOADate(value.Ticks, out ResultDate))
				FlxMessages.ThrowException(FlxErr.ErrOutsideTimesRange, value, 0, OADateMaxAsDouble);

			// With FirstIsDec1899 true, only serials 0 up to but not including 1 move back a day;
			// with false, serial 1 itself moves as well.
			int nonNegMax = FirstIsDec1899 ? 0 : 1; 

			// The 1904 system counts from 1/Jan/1904, 1462 days after the OADate origin, so every
			// value moves down by Date1904Diff. The 1900 system does not shift the day before
			// 1/Jan/1900.
			if (Dates1904)
				ResultDate -= Date1904Diff;
			else if (ResultDate >= 0 && ResultDate <= nonNegMax) ResultDate -= 1;
			return ResultDate;
		}

		/// <summary>
		/// Converts a DateTime to an OADate. If the dates cannot be represented as OADate, false is returned.
		/// </summary>
		static public bool TryToOADate(DateTime value, bool Dates1904, out double ResultDate)
		{
			bool Result = TicksToOADate(value.Ticks, out ResultDate);

			// Shifts the same way as ToOADate with FirstIsDec1899 left false, and does so even
			// when the conversion failed.
			if (Dates1904)
				ResultDate = ResultDate - Date1904Diff;
			else if (ResultDate >= 0 && ResultDate <=1) ResultDate = ResultDate - 1;

			return Result;
		}

		/// <summary>
		/// Converts a OADate to a DateTime. If the dates cannot be represented as OADate, an exception is thrown.
		/// </summary>
		static public DateTime FromOADate(double value, bool Dates1904)
		{
			// This undoes the shifts in ToOADate: 1904 values move up by Date1904Diff, and
			// negative 1900 values move up one day before the tick conversion.
			if(Dates1904 ) 
				value += Date1904Diff;
			else if (value < 0)
				value += 1;
			long res;
			if(!DoubleDateToTicks(value, out res))
				FlxMessages.ThrowException(FlxErr.ErrOutsideTimesRange, value, OADateMinAsDouble, OADateMaxAsDouble);
			return new DateTime(res);
		}

		/// <summary>
		/// Checks if an OADate is valid to use with <see cref="ToOADate(DateTime, bool)"/>. 
		/// </summary>
		static public bool IsValidDate(double value, bool Dates1904)
		{
			// Applies the same shift as FromOADate so the range check below tests the value
			// DoubleDateToTicks would receive.
			if (Dates1904)
				value += Date1904Diff;
			else if (value < 0) value += 1;

			if ((value >= OADateMaxAsDouble) || (value <= OADateMinAsDouble))
				return false;
			return true;
		}

				/// <summary>
		/// Converts a OADate to a DateTime. If the dates cannot be represented as OADate, false is returned.
		/// </summary>
		static public bool TryFromOADate(double value, bool Dates1904, out DateTime ResultDate)
		{
			ResultDate = DateTime.MinValue;
			if(Dates1904 ) 
				value += Date1904Diff;
			else if (value < 0)
				value += 1;

			long res;
			if(!DoubleDateToTicks(value, out res))
				return false;
			ResultDate = new DateTime(res);
			return true;
		}

		/// <summary>
		/// Converts a DateTime to an ISO8601 Date+Time expression in UTC time (without local time zone informacion).
		/// </summary>
		static public string ToISO8601(DateTime UTC_d)
		{
			// If Kind is Unspecified, ToUniversalTime treats the value as local time and converts
			// it.
			DateTime D = UTC_d.ToUniversalTime(); //Just in case
			return D.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture) + "Z";
		}

		/// <summary>
		/// Converts a OADate in local time to an ISO8601 Date+Time expression in local time.
		/// </summary>
		public static string ToISO8601Local(double OADate, bool Dates1904)
		{
			DateTime D = FromOADate(OADate, Dates1904);
			// In the 1900 system, serials below 61 are written as time only, with no date part.
			if (OADate >= 0 && OADate < 61)
			{
				return (D.ToString("HH:mm:ss.fffffff", CultureInfo.InvariantCulture));
			}

			// A whole serial number has no time part, so only the date is written.
			if (Math.Truncate(OADate) == OADate)
			{
				return (D.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			}

			return (D.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Converts an ISO date time either in UTC (with Z at the end) or on local time to an Excel OADate.
		/// </summary>
		internal static double FromISO8601Local(string ISO8601Date, bool Dates1904)
		{
			if (string.IsNullOrEmpty(ISO8601Date)) return 0;
			// The trailing Z is removed so the text is parsed as local time and no time zone
			// conversion happens. A lone "Z" is left as it is.
			if (ISO8601Date.EndsWith("Z") && ISO8601Date.Length > 1) ISO8601Date = ISO8601Date.Substring(0, ISO8601Date.Length - 1);
			DateTime D = Convert.ToDateTime(ISO8601Date, CultureInfo.InvariantCulture);
			// With no '-' there is no date, so only the fraction of a day is returned. For
			// example, "12:00:00" gives 0.5.
			bool IsTimeOnly = ISO8601Date.IndexOf('-') < 0;
			if (IsTimeOnly)
			{
				double dt = ToOADate(D, Dates1904);
				return dt - Math.Truncate(dt);
			}
			return ToOADate(D, Dates1904);
		}
	}


	/// <summary>
	/// Saves a list of cells in a formula using unsupported functions (mainly external functions like =file.xls!myfunction()).
	/// When we cannot calculate the value of a cell because of that, we need to warn the user why FlexCelCalc is not getting the true value.
	/// </summary>
	public class TUnsupportedFormulaList
	{
		internal TCellAddress CellAddress;
		private readonly List<TUnsupportedFormula> FList = new List<TUnsupportedFormula>();
		/// <summary>
		/// Used only as a set, for fast duplicate checks; FList keeps insertion order for the
		/// indexer.
		/// </summary>
		private readonly Dictionary<TUnsupportedFormula, int> UsedCells = new Dictionary<TUnsupportedFormula, int>(); //we need to prevent the same formula been added more than once.

		/// <summary>
		/// Creates a new list.
		/// </summary>
		public TUnsupportedFormulaList()
		{
		}

		/// <summary>
		/// Number of items in the list.
		/// </summary>
		public int Count
		{
			get {return FList.Count;}
		}

		/// <summary>
		/// Adds an elment to the list.
		/// </summary>
		/// <param name="fmla"></param>
		public void Add(TUnsupportedFormula fmla)
        {
            // A formula that is already listed is ignored, so Count counts each formula only once.
            if (UsedCells.ContainsKey(fmla)) return;
			UsedCells.Add(fmla, 0); //We are not using the value.
			FList.Add(fmla);
        }

		/// <summary>
		/// Indexer for the list.
		/// </summary>
		public TUnsupportedFormula this[int index]
		{
			get{return FList[index];}
			// The setter writes only to FList, so UsedCells is not updated and may still hold the
			// old value.
			set{FList[index] = value;}
		}
	}


	/// <summary>
	/// Keys match with ordinal comparison that ignores case, so "A1" and "a1" are the same entry.
	/// </summary>
	internal sealed class TCaseInsensitiveHashtableStrInt : Dictionary<string, int>
	{
		public TCaseInsensitiveHashtableStrInt(): base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// Unlike the indexer, a missing key raises a FlexCel error rather than
		/// KeyNotFoundException.
		/// </summary>
		public int GetValue(string Key)
		{
			int result = 0;
			if (!TryGetValue(Key, out result)) FlxMessages.ThrowException(FlxErr.ErrDicKeyNotFound, Key);
			return result;
		}
	}


	internal sealed class StringIntHashtable : Dictionary<string, int>
	{
		
		public StringIntHashtable() : base(StringComparer.Ordinal)
		{
		}
	}

	internal sealed class IntStringHashtable : Dictionary<int, string>
	{
		public IntStringHashtable()
		{
		}
	}

	internal sealed class StringStringHashtable : Dictionary<string, string>
	{
		public StringStringHashtable()
			: base(StringComparer.Ordinal)
		{
		}
	}

	internal class TDoubleList
	{
		private readonly List<double> FList;

		public TDoubleList()
		{
			FList = new List<double>();
		}


		public double[] ToArray()
		{
			return FList.ToArray();
		}

		public void Add(double d)
		{
			FList.Add(d);
		}

		public void AddRange(TDoubleList d)
		{
			FList.AddRange(d.FList);
		}

		public double this[int index]
		{
			get {return FList[index];}
		}

		public int Count
		{
			get{return FList.Count;}
		}

		public void Sort()
		{
			FList.Sort();
		}

	}

	/// <summary>
	/// A circular stack that keeps only the newest Capacity - 1 items, because one slot stays free
	/// so that Last == First means empty. VirtualCount keeps counting pushes past that limit.
	/// </summary>
	internal class TDropoutStack<T> 
	{
		readonly T[] Items;
		int First;
		int Last;
		int VirtualCount;

		public TDropoutStack(int Capacity)
		{
			Items = new T[Capacity];
		}

		public int StoredSize
		{
			get
			{
				if (Last >= First) return Last - First;
				return Last + Items.Length - First;
			}
		}

		void CircInc(ref int v)
		{
			v = (v + 1) % Items.Length;
		}

		void CircDec(ref int v)
		{
			v = (Items.Length + v-1) % Items.Length;
		}

		public void Push(T item)
		{
			Items[Last] = item;
			CircInc(ref Last);
			VirtualCount++;
			// The buffer has wrapped onto the oldest item, so that item is dropped by moving First
			// forward.
			if (Last == First) 
			{
				CircInc(ref First);
			}
		}

		public T Pop()
		{
			if (VirtualCount <=0) 
				FlxMessages.ThrowException(FlxErr.ErrEmptyStack);

			VirtualCount--;
			// When the stored items have all been dropped but VirtualCount is still positive, Pop
			// returns default(T) rather than an error.
			if (Last != First)
			{
				CircDec(ref Last);
				return Items[Last];
			}
			return default(T);
		}

		/// <summary>
		/// Items come out oldest first. The walk goes back from Last and must land exactly on
		/// First; otherwise the indexes are inconsistent.
		/// </summary>
		public T[] ToArray()
		{
			T[] res = new T[StoredSize];
			int f = Last;
			for (int i = res.Length-1; i >= 0; i--)
			{
				CircDec(ref f);
				res[i] = Items[f];
				if (f == First && i>0) 
					FlxMessages.ThrowException(FlxErr.ErrCorruptedStack);
			}
			if (f != First)
				FlxMessages.ThrowException(FlxErr.ErrCorruptedStack);

			return res;
		}
	}

	/// <summary>
	/// Allows to test if 2 characters are equivalent, ignoring case.
	/// </summary>
	internal class CharComparerIgnoreCaseCurrentCulture : IComparer<char>
	{
		public CharComparerIgnoreCaseCurrentCulture()
		{
		}

		public int Compare(char x, char y)
		{
            // Char.ToUpper uses the current culture, so whether two characters are equal here can
            // depend on the thread culture.
            var c = Char.ToUpper(x);
			return c.CompareTo(Char.ToUpper(y));
		}
	}

	/// <summary>
	/// A trie node. Used in functions that work with indexed strings, such that functions like TextToColumns run in linear time.
	/// </summary>
	internal class TTrieNode
	{
		/// <summary>
		/// Children are looked up with the comparer, so with the case-insensitive comparer 'a' and
		/// 'A' share one child.
		/// </summary>
		SortedList<char, TTrieNode> Children;
		bool FEof;

		public TTrieNode(IComparer<char> aComparer)
		{
			Children = new SortedList<char, TTrieNode>(aComparer);
		}
		
		public TTrieNode Add(char c)
		{
			TTrieNode Result;
			if (Children.TryGetValue(c, out Result)) return Result;
			Result = new TTrieNode(Children.Comparer);
			Children.Add(c, Result);
			return Result;
		}

		public TTrieNode Get(char c)
		{
			TTrieNode Result;
			if (Children.TryGetValue(c, out Result)) return Result;
			return null;
		}

		/// <summary>
		/// True when the path from the root to this node spells a whole delimiter.
		/// </summary>
		public bool Eof
		{
			get {return FEof;}
			set {FEof = value;}
		}
	}

	/// <summary>
	/// Structure that allows looking for a list of delimiters indexed by strings, so that the search time is close to linear.
	/// </summary>
	internal class TTrie
	{

		private IComparer<char> FComparer;
		private TTrieNode Root;
		private bool IsReversed;

		/// <summary>
		/// With aIsReversed, strings are stored last character first, so matches are found going
		/// backwards from a position.
		/// </summary>
		public TTrie(IComparer<char> aComparer, bool aIsReversed)
		{
			FComparer = aComparer;
			Root = new TTrieNode(aComparer);
			IsReversed = aIsReversed;
		}

		public TTrie(string[,] delims, bool caseSensitive, bool aIsReversed)
		{
			IComparer<char> AComparer;
			if (caseSensitive) AComparer = Comparer<char>.Default; else AComparer = new CharComparerIgnoreCaseCurrentCulture();
			FComparer = AComparer;
			IsReversed = aIsReversed;
			Root = new TTrieNode(AComparer);
			// A null delims array gives an empty trie, and GetLongestString then always returns 0.
			if (delims == null) return;
			for (int i = 0; i < delims.GetLength(0); i++)
			{
				for (int j = 0; j < delims.GetLength(1); j++)
				{
					AddString(delims[i, j]);
				}
			}
		}

		public void AddString(string s)
		{
			// Empty strings are skipped so the root is never marked Eof, which would make a
			// zero-length match count.
			if (String.IsNullOrEmpty(s)) return;
			TTrieNode N = Root;
			if (IsReversed)
			{
				for (int i = s.Length - 1; i >= 0; i--)
				{
					N = N.Add(s[i]);
				}
			}
			else
			{
				foreach (char c in s)
				{
					N = N.Add(c);
				}
			}
			N.Eof = true;
		}

		/// <summary>
		/// Returns the length of the longest delimiter starting at position, or 0 if none matches.
		/// For example, with "&lt;" and "&lt;=" and text "a&lt;=b" at position 1, the result is 2.
		/// </summary>
		public int GetLongestString(string s, int position)
		{
			if (IsReversed) return GetLongestStringInReverse(s, position);

			int Result = 0; //0 means not found.
			TTrieNode N = Root;
			for (int i = position; i < s.Length; i++)
			{
				N = N.Get(s[i]);
				if (N == null) return Result;
				// The loop keeps going after a match so that a longer delimiter is preferred over
				// one of its prefixes.
				if (N.Eof) Result = i - position+1; 
			}
			return Result;

		}

		/// <summary>
		/// Matches end at position and are read backwards. For example, with "ab" stored reversed
		/// and text "xab" at position 2, the result is 2.
		/// </summary>
		private int GetLongestStringInReverse(string s, int position)
		{
			int Result = 0; //0 means not found.
			TTrieNode N = Root;
			for (int i = position; i >= 0; i--)
			{
				N = N.Get(s[i]);
				if (N == null) return Result;
				if (N.Eof) Result = position - i+1;
			}
			return Result;
		}
	}
}
