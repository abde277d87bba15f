/*
 * Shared static helpers for stripping quotes, comparing arrays and memory ranges, inspecting URIs,
 * testing types and checking numbers. No method keeps state, so they can be called in any order.
 * The boolean comparers treat a null array as equal to an empty one. The integer comparers sort
 * null before any non-null array, then order by length first and element by element after that.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.IO;
using FlexCel.Core.FormulaParser;

namespace FlexCel.Core
{
    [Keep]
    internal static class FlxUtils
    {
		public static bool IsMonoRunning()
		{
			// Detection rests only on whether the type "Mono.Runtime" can be resolved.
			return Type.GetType("Mono.Runtime") != null;
		}

		/// <summary>
		/// Returns a non quoted version of S. Returns the same string if S is not quoted
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		internal static string UnQuote(string QuotedString, char quote)
		{
			if (QuotedString.Length < 2) return QuotedString;
			if (QuotedString[0] != quote) return QuotedString;

			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			// Doubled quotes become one quote, and text after the closing quote is kept; with
			// quote '"', the input "a""b"x yields a"bx. The loop stops one char early so the
			// lookahead at i+1 stays in range.
			int i = 1;
			for (; i < QuotedString.Length - 1; i++)
			{
				if (QuotedString[i] == quote){ 
					if (QuotedString[i+1] == quote) 
						i++; 
					else break; 
				}
				ret.Append(QuotedString[i]);
			}
			if (i + 1< QuotedString.Length) ret.Append(QuotedString.Substring(i + 1));
			return ret.ToString();
		}


		/// <summary>
		/// Returns a non quoted version of the TRichString S. Returns the same string if S is not quoted
		/// </summary>
		/// <param name="QuotedString"></param>
		/// <returns></returns>
		internal static TRichString UnQuoteRich(TRichString QuotedString, char quote)
		{



			if (QuotedString.Length < 2) return QuotedString;
			if (QuotedString[0] != quote) return QuotedString;

			TRichString ret = new TRichString();
			// lastpos marks the start of the run still to be copied. Each quote flushes that run,
			// and for a doubled quote lastpos points at the second quote, so that quote opens the
			// next run.
			int lastpos = 1;
			for (int pos = 1; pos < QuotedString.Length; pos ++)
			{
				if (QuotedString[pos] == quote)
				{
					if (pos > lastpos) ret += QuotedString.Substring(lastpos, pos - lastpos);
					lastpos = pos + 1;

					if (pos >= QuotedString.Length - 1 || QuotedString[pos + 1] != quote)
						break;
					else
						pos++;
				}
			}
			// Any text after the closing quote is appended as is.
			if (lastpos < QuotedString.Length) ret += QuotedString.Substring(lastpos);
			return ret;
		}

		/// <summary>
		/// Ordinal compare of ascii strings
		/// </summary>
		/// <param name="a1"></param>
		/// <param name="a2"></param>
		internal static bool CompareMem(byte[] a1, byte[] a2)
		{
			if (a1 == null)
				if (a2 == null || a2.Length == 0) return true;
				else return false;
			if (a2 == null)
				if (a1.Length == 0) return true;
				else return false;
			if (a1.Length != a2.Length) return false;
			for (int i = 0; i < a1.Length; i++) if (a1[i] != a2[i]) return false;
			return true;
		}

		/// <summary>
		/// Not ignorecase compare of Ascii strings.
		/// </summary>
		/// <param name="a1"></param>
		/// <param name="a2"></param>
		internal static bool CompareMem(byte[] a1, byte[] a2, int a2Pos)
		{
			for (int i = 0; i < a1.Length; i++) if (a1[i] != a2[i + a2Pos]) return false;
			return true;
		}
		/// <summary>
		/// Returns false instead of throwing when either range runs past the end of its array.
		/// </summary>
		internal static bool CompareMem(byte[] a1, int a1Pos, byte[] a2, int a2Pos, int len)
		{
			if (a1Pos + len > a1.Length) return false;
			if (a2Pos + len > a2.Length) return false;
			for (int i = 0; i < len; i++) if (a1[i + a1Pos] != a2[i + a2Pos]) return false;
			return true;
		}

		/// <summary>
		/// Nulls sort first, and two nulls are equal.
		/// </summary>
		internal static int CompareObjects(IComparable a1, IComparable a2)
		{
            if (a1 == null)
            {
                if (a2 == null) return 0;
                else return -1;
            }
            else if (a2 == null) return 1;
			return a1.CompareTo(a2);
		}

		internal static bool SameArray<T>(T[] a1, T[] a2) 
		{
			if (a1 == null)
				if (a2 == null || a2.Length == 0) return true;
				else return false;
			if (a2 == null)
				if (a1.Length == 0) return true;
				else return false;
			if (a1.Length != a2.Length) return false;
			for (int i = 0; i < a1.Length; i++) if (!object.Equals(a1[i], a2[i])) return false;
			return true;
		}

		internal static int CompareArray<T>(T[] a1, T[] a2) where T:IComparable
		{
			if (a1 == null)
				if (a2 == null) return 0; 
				else return -1;
			if (a2 == null) return 	1;

			int ret = a1.Length.CompareTo(a2.Length);
			if (ret != 0) return ret;
			
			for (int i = 0; i < a1.Length; i++)
			{
				// A null element sorts before a non-null one; two nulls count as equal and the
				// scan goes on.
				if (a1[i] == null)
				{
					if (a2[i] != null) return -1;
				}
				else
				{
					ret = a1[i].CompareTo(a2[i]);
					if (ret != 0) return ret;
				}
			}
			return 0;
		}

		internal static double MathMod(double a, double b)
		{
			// The result takes the sign of b, unlike %: MathMod(-1, 3) gives (-1 + 3) % 3 = 2.
			return (a % b + b) % b;
		}

		internal static int CompareArray(int[] a1, int[] a2)
		{
			if (a1 == null)
				if (a2 == null) return 0; 
				else return -1;
			if (a2 == null) return 	1;

			int ret = a1.Length.CompareTo(a2.Length);
			if (ret != 0) return ret;
			
			for (int i = 0; i < a1.Length; i++)
			{
				ret = a1[i].CompareTo(a2[i]);
				if (ret != 0) return ret;
			}
			return 0;
		}

		internal static int CompareArray(byte[] a1, byte[] a2)
		{
			if (a1 == null)
				if (a2 == null) return 0; 
				else return -1;
			if (a2 == null) return 	1;

			int ret = a1.Length.CompareTo(a2.Length);
			if (ret != 0) return ret;
			
			for (int i = 0; i < a1.Length; i++)
			{
				ret = a1[i].CompareTo(a2[i]);
				if (ret != 0) return ret;
			}
			return 0;
		}

		internal static int CompareArray(double[] a1, double[] a2)
		{
			if (a1 == null)
				if (a2 == null) return 0; 
				else return -1;
			if (a2 == null) return 	1;

			int ret = a1.Length.CompareTo(a2.Length);
			if (ret != 0) return ret;
			
			for (int i = 0; i < a1.Length; i++)
			{
				ret = a1[i].CompareTo(a2[i]);
				if (ret != 0) return ret;
			}
			return 0;
		}


		[SecuritySafeCritical]
		internal static bool HasUnmanagedPermissions()
		{
			
			SecurityPermission unManagedPermission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
			try
			{
				// Demand throws SecurityException when the permission is missing, and that is
				// turned into false.
				unManagedPermission.Demand();
			}
			catch(SecurityException)
			{
				return false;
			}
			return true;
		}

		internal static void TryDelete(string fileName)
		{
			try
			{
				// Only IOException is swallowed; other exceptions still reach the caller.
				if (fileName != null) File.Delete(fileName);
			}
			catch(IOException)
			{
			}
		}

		/// <summary>
		/// Rounds the tint so comparison is reliable.
		/// </summary>
		internal static double RoundForCompare(double tint)
		{
			// Rounding to 8 decimals lets tints computed by different routes compare equal.
			return Math.Round(tint, 8);
		}

		/// <summary>
		/// Finds the position in s where the scheme delimiter is (doesn't return the length).
		/// Returns a negative value if it can not find it.
		/// </summary>
		internal static int SchemeDelimiterPos([Keep]string s)
		{
			int pos = s.IndexOf(Uri.SchemeDelimiter, StringComparison.OrdinalIgnoreCase);
			if (pos < 0) return pos;

			return pos + Uri.SchemeDelimiter.Length;
		}

		internal static bool IsRootUri(string s)
		{
			int ls1 = s.IndexOfAny(new char[] { '/', '\\', '#' });
			if (ls1 < 0) ls1 = s.Length - 1;
			// A name counts as a root when no dot appears from index 1 up to the first separator:
			// "localhost/x" gives true, "a.com/x" gives false.
			return s.IndexOf('.', 1, ls1) <= 0;
		}

		private static string GetLinkRoot(string linkbase)
		{
			int posSlash = SchemeDelimiterPos(linkbase);
			if (posSlash < 0) { posSlash = 0; }
			int pos = linkbase.IndexOfAny(new char[] { '/', '\\', '#' }, posSlash);					
			if (pos > 0) 
			{
				return linkbase.Substring(0, pos);
			}
			return linkbase;
		}

		[Keep]
		public static bool IsType<T>(object v, out T Converted) where T:class
		{
			Converted = v as T;
			return Converted != null;
		}

		[Keep]
		public static bool IsValType<T>(object v, out T Converted) where T:struct
		{
			if (v is T)
			{
				Converted = (T)v;
				return true;
			}
			else
			{
				// On failure Converted is default(T).
				Converted = new T();
				return false;
			}
		}

		public static bool IsSubnormal(double d)
		{
			// Zero also has all exponent bits clear, so it is excluded first. Any other value with
			// a zero exponent field is subnormal.
			if(d == 0.0) return false;
			Int64 l1 = BitConverter.DoubleToInt64Bits(d);
			Int64 l2 = l1 & 0x7ff0000000000000L;
			return l2 == 0;
			
		}

    }
}
