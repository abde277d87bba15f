#if FRAMEWORK40 && !COMPACTFRAMEWORK
#else
using System;
#endif
using System.Collections.Generic;
using System.Text;

namespace FlexCel.Core
{
	/// <summary>
	/// Keeps the position of the wildcard character and of the separators found in a format string, and keeps them
	/// updated when characters in the format string are inserted or removed.
	/// </summary>
	public class TAdaptativeFormats
	{
		private TCharAndPos[] FSeparators;
		private int FWildcardPos = -1;

		/// <summary>
		/// Constructs a new instance of a TAdaptativeFormats.
		/// </summary>

		public TAdaptativeFormats()
		{
		}

		/// <summary>
		/// Some format types may define a special character that needs to be replaced with the formatted string before rendering. Think about the character "@" on text or the number format "General"
		/// WildcardPos contains the position in the original format string, where this wildcard character was found.
		/// </summary>
		public int WildcardPos
		{
			get { return FWildcardPos; }
			set { FWildcardPos = value; }
		}

		/// <summary>
		/// Locations on the format string where separators where detected. These may include decimal or thousand separators, etc.
		/// </summary>
		public TCharAndPos[] Separators 
		{
			get {	return FSeparators;}
			set { FSeparators = value;}
		}

		/// <summary>
		/// Returns true if this instance does not contain any adaptable information.
		/// </summary>
		public bool IsEmpty { get { return WildcardPos < 0 && (Separators == null || Separators.Length == 0); } }


		/// <summary>
		/// This method replaces the characters of the given string at the separator positions with the stored separators.
		/// </summary>
		/// <param name="s">Original string</param>
		/// <returns>Original string with the separators applied</returns>
		public string ApplySeparators(string s)
		{
			if (Separators == null || Separators.Length == 0) return s;

			StringBuilder sb = new StringBuilder(s);

			foreach (TCharAndPos cp in Separators)
			{
				if (cp.Char == null) 
				{
					continue;
				}
				for(int i = 0; i < cp.Char.Length;i++)
				{
					//This can go beyound sb.Length in some cases
					if (cp.Pos + i >= sb.Length) break;
					sb[cp.Pos + i] = cp.Char[i];
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Adds a new TCharAndPos struct to the point indicated by pos. If there is already a TCharAndPos with the same position, it
		/// is substituted with the given one
		/// </summary>
		/// <param name="Format">Full format string.</param>
		/// <param name="fp">Position of the char with respect to Format</param>
		/// <param name="sp">Position to insert the separator. This is not the same position as fp, as new chars are added and there are more things to consider.</param>
		public void AddSeparator(string Format, int fp, int sp)
		{
			if (string.IsNullOrEmpty(Format)) return;

			if (fp >= Format.Length) return;
			string s = string.Empty + Format[fp];

			if (CharUtils.IsSurrogatePair(Format, fp)) s += Format[fp + 1];

			AddSeparator(s, sp);
		}

		/// <summary>
		/// Adds a new TCharAndPos struct to the point indicated by sp. If there is already a TCharAndPos with the same position, it
		/// is substituted with the given parameter.
		/// </summary>
		/// <param name="sep">String to view instead of the character the user typed at this place.</param>
		/// <param name="sp">Position to insert the separator. This is not the same position as fp, as new chars are added and there are more things to consider.</param>
		public void AddSeparator(string sep, int sp)
		{
			int Index = -1;
			int Appended = 0;
			if (Separators == null)
			{
				Separators = new TCharAndPos[1];
				Index = 0;
			}
			else
			{
				TCharAndPos[] NewSep = new TCharAndPos[Separators.Length + 1];
				for (int i = 0; i < Separators.Length; i++)
				{
					if (Separators[i].Pos == sp) //Already have a separator for this char.
					{
						Separators[i].Char = sep;
						return;
					}
					if (Separators[i].Pos > sp && Index < 0) 
					{
						Index = i;
						Appended = 1;
					}
					NewSep[i + Appended] = Separators[i];
				}
				if (Appended == 0) 
				{
					Index = Separators.Length;
				}
				Separators = NewSep;
			}
			Separators[Index] = new TCharAndPos();
			Separators[Index].Pos = sp;
			Separators[Index].Char = sep;
		}


		/// <summary>
		/// Adds the wildcard and the separators of another instance, moving their positions by offset.
		/// </summary>
		internal void Mix(TAdaptativeFormats NewAdaptativeFormats, int offset)
		{
			if (WildcardPos < 0 && NewAdaptativeFormats.WildcardPos >= 0) WildcardPos = NewAdaptativeFormats.WildcardPos + offset;

			int to;
			TCharAndPos[] NewSep;

			if (Separators == null || Separators.Length == 0)
			{
				if (NewAdaptativeFormats.Separators == null || NewAdaptativeFormats.Separators.Length == 0) return;
				NewSep = (TCharAndPos[])NewAdaptativeFormats.Separators.Clone();
				to = 0;
			}
			else
			{
				to = Separators.Length;

				if (NewAdaptativeFormats.Separators == null || NewAdaptativeFormats.Separators.Length == 0) return;
				NewSep = new TCharAndPos[Separators.Length + NewAdaptativeFormats.Separators.Length];
			}

			for (int i = 0; i < to; i++)
			{
				NewSep[i] = Separators[i];
			}

			for (int i = to; i < NewSep.Length; i++)
			{
				NewSep[i].Char = NewAdaptativeFormats.Separators[i - to].Char;
				NewSep[i].Pos = NewAdaptativeFormats.Separators[i - to].Pos + offset;
			}

			Separators = NewSep;
		}

		/// <summary>
		/// Updates all the positions in AdaptativeFormat when a character in the format string at the given point is deleted.
		/// </summary>
		/// <param name="pos">Position of the removed char.</param>
		/// <param name="len">Length of the removed char(es)</param>
		internal void RemovedPosition(int pos, int len)
		{
			if (WildcardPos >= 0)
			{
				if (WildcardPos >= pos && WildcardPos < pos + len)
				{
					WildcardPos = -1;
				}
				else if(WildcardPos > pos) WildcardPos -= len;
			}

			if (Separators == null) return;

			for (int i = Separators.Length - 1; i >= 0;i--)
			{
				if (Separators[i].Pos < pos) return; //The rest of the positions will be smaller, so there is no need to go on.

				if (Separators[i].Pos < pos + len)
				{
					if (Separators.Length ==1) Separators = null;
					else
					{
						TCharAndPos[] NewSep= new TCharAndPos[Separators.Length - 1];
						for (int j = 0; j < i; j++) NewSep[j] = Separators[j];
						for (int j = i + 1; j < Separators.Length; j++) NewSep[j - 1] = Separators[j];
						Separators = NewSep;
					}
					continue;
				}
				Separators[i].Pos -= len;  
			}
		}

		/// <summary>
		/// Updates all the separators in AdaptativeFormat when a new character is inserted in the format string.
		/// </summary>
		/// <param name="p">Position of the inserted character</param>
		internal void InsertedPosition(int p)
		{
			InsertedPosition(p, 1);
		}

		internal void InsertedPosition(int p, int ofs)
		{
			if (WildcardPos >= 0 && WildcardPos >= p )
			{
				WildcardPos += ofs;
			}

			if (Separators == null) return;

			for (int i = Separators.Length - 1; i >= 0;i--)
			{
				if (Separators[i].Pos < p) return; //The rest of the positions will be smaller, so there is no need to go on.

				Separators[i].Pos += ofs;  
			}		
		}

		/// <summary>
		/// Copies the subset of an adaptative format class that is between two points in the format string. WildcardPos may disappear if its outside this range.
		/// </summary>
		internal TAdaptativeFormats CopyTo(int start, int TextLen)
		{
			TAdaptativeFormats Result = new TAdaptativeFormats();
			if (WildcardPos >= start && WildcardPos < start + TextLen)
			{
				Result.WildcardPos = WildcardPos - start;
			}
			if (Separators != null)
			{
				int sc = 0;
				foreach (TCharAndPos cp in Separators)
				{
					if (cp.Pos >= start) 
					{
						if (cp.Pos < start + TextLen) sc++;
						else break;
					}
				}

				if (sc > 0)
				{
					Result.Separators = new TCharAndPos[sc];

					sc = 0;
					foreach (TCharAndPos cp in Separators)
					{
						if (cp.Pos >= start) 
						{
							if (cp.Pos < start + TextLen)
							{
								Result.Separators[sc].Pos = cp.Pos - start;
								Result.Separators[sc].Char = cp.Char;
								sc++;
							}
							else break;
						}
					}
				}
			}

			return Result;
		}

		/// <summary>
		/// Copies the subset of an adaptative format class that is between two points in the format string. WildcardPos may disappear if its outside this range.
		/// </summary>
		internal static TAdaptativeFormats CopyTo(TAdaptativeFormats AdaptFormat, int idx, int TextLen)
		{
			if (AdaptFormat == null) return null;
			return AdaptFormat.CopyTo(idx, TextLen);
		}
	}
}
