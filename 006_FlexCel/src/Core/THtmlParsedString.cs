#region Uses

using System;
using System.Globalization;
using System.Text;
using FlexCel.Core;
#if (COMPACTFRAMEWORK)
using FlexCel.Render;
#endif

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Represents an Html String where all tags and entities have been removed.
	/// </summary>
	/// <remarks>Use this class to process HTML strings without parsing the HTML tags or showing
	/// the &lt; and &gt; entities in the screen. It will return an string with the Html tags 
	/// removed and a TTags array with information about the tags that were removed and where
	/// were they. <seealso cref="THtmlTag"/></remarks>
	[ToStruct]
	public partial class THtmlParsedString
	{
		private string FText;
		private THtmlTag[] FTags;

		/// <summary>
		/// Creates a new instance of THtmlParsedString.
		/// </summary>
		public THtmlParsedString()
		{
			FText = string.Empty;
			FTags = ArrayHelper.Empty<THtmlTag>();
		}

		/// <summary>
		/// Creates and parses a new instance of THtmlParsedString.
		/// </summary>
		/// <param name="HtmlString">Html string to parse.</param>
		public THtmlParsedString(string HtmlString) 
			: this()
		{
			Parse(HtmlString);
		}

		/// <summary>
		/// Returns the text of the parsed Html strings.
		/// </summary>
		public string Text
		{
			get { return FText; }
		}

		/// <summary>
		/// Returns the tags that were removed from the original text.
		/// </summary>
		public THtmlTag[] Tags
		{
			get { return FTags; }
		}

		/// <summary>
		/// Parses a new string and stores the results on this instance of the class.
		/// </summary>
		/// <param name="HtmlString">Html string to parse.</param>
		public void Parse(string HtmlString)
		{
			const int EnterHtmlTag = 0;
			int State = EnterHtmlTag;
			TPositionTags PositionTags = new TPositionTags();
			try
			{
				FText = string.Empty;
				
				bool PendingWhitespace = false;

				if (HtmlString == null) return;
				
				THtmlBulletInfoList Bullets = new THtmlBulletInfoList();
				StringBuilder sb = new StringBuilder(HtmlString.Length);
				for (int i = 0; i < HtmlString.Length; i++)
				{
					switch (HtmlString[i])
					{
						case '&':
							AddEntity(PositionTags, HtmlString, sb, ref i, ref PendingWhitespace, Bullets.Indent);
							continue;
						case '<':
							AddTag(PositionTags, HtmlString, sb, ref i, ref State, ref PendingWhitespace, Bullets);
							continue;
						case ' ':
						case '\t':
						case '\n':
						case '\r':
							if (State > EnterHtmlTag)
							{
								if (HtmlString[i] != '\r') Append(sb, HtmlString[i], PositionTags, ref PendingWhitespace, Bullets.Indent);
							}
							else
							{
								if (sb.Length > 0 && sb[sb.Length - 1] != ' ' && sb[sb.Length - 1] != '\n') 
									PendingWhitespace = true;
							}
							continue;

					}

					Append(sb, HtmlString[i], PositionTags, ref PendingWhitespace, Bullets.Indent);
				}
				ReplaceNbsp(sb);
				FText = sb.ToString();
			}
			finally
			{
				FTags = PositionTags.ConvertToArray();
			}
		}

		private static void ReplaceNbsp(StringBuilder sb)
		{
			for (int i = 0; i < sb.Length; i++) if (sb[i] == '\u00A0') sb[i] = ' ';
		}

		private static void Append(StringBuilder sb, char c, 
			TPositionTags PositionTags, ref bool PendingWhitespace, int indent)
		{
			PreAppend(sb, PositionTags, ref PendingWhitespace, indent, false);
			sb.Append(c);
		}

		private static void Append(StringBuilder sb, string s, 
			TPositionTags PositionTags, ref bool PendingWhitespace, int indent)
		{
			PreAppend(sb, PositionTags, ref PendingWhitespace, indent, false);
			sb.Append(s);
		}

		private static void PreAppend(StringBuilder sb, 
			TPositionTags PositionTags, ref bool PendingWhitespace, int indent, bool ExtraEnter)
		{
			if (PendingWhitespace) sb.Append(' ');
			PendingWhitespace = false;

			bool AddIndent = false;

			if (PositionTags.LastIsBlock)
			{				
				if (sb.Length > 0 && sb[sb.Length - 1] != '\n') sb.Append('\n');
				PositionTags.LastIsBlock = false;
				AddIndent = true;
			}

			if (PositionTags.LastIsParagraph) 
			{
				if (sb.Length > 0 && sb[sb.Length - 1] != '\n') sb.Append('\n');
				PositionTags.LastIsParagraph = false;
				AddIndent = true;
			}

			if (ExtraEnter) 
			{
				sb.Append('\n');
				AddIndent = true;
			}

			if (AddIndent)
			{
				sb.Append(' ', indent);
			}
		}

		private static void AddEntity(TPositionTags PositionTags, string HtmlString, 
			StringBuilder sb, ref int i, ref bool PendingWhitespace, int indent)
		{
			int p;
			int k = i + 1;
			for (; k < HtmlString.Length && k - (i + 1) < THtmlEntities.MaxNameLength && HtmlString[k] != ';'; k++) {};
			if (k <= i + 1 || k >= HtmlString.Length || HtmlString[k] != ';' || 
				!THtmlEntities.TryNameToCode(HtmlString.Substring(i + 1, k - i - 1), out p)) 
			{
				Append(sb, HtmlString[i], PositionTags, ref PendingWhitespace, indent);
				return;
			}

			Append(sb, char.ConvertFromUtf32(p), PositionTags, ref PendingWhitespace, indent);
			i = k;
		}

		private static void WriteType1Number(StringBuilder sb, int numeral, out string len)
		{
			string s = numeral.ToString(CultureInfo.InvariantCulture);

			sb.Append(s);
			len = s;			
		}

		private static THtmlBulletType GetBulletType(string att)
		{
			switch(att)
			{
				case "1": return THtmlBulletType.ArabicNumbers;
				case "A": return THtmlBulletType.AUpperAlpha;
				case "a": return THtmlBulletType.ALowerAlpha;
				case "I": return THtmlBulletType.IUpperRoman;
				default: return THtmlBulletType.Other;
			}
		}

		private static int GetIntAttribute(string HtmlString, int startPos, string attName, int defval)
		{
			string s = GetStrAttribute(HtmlString, startPos, attName);

			if (s == "") return defval;

			int ret;
			
			if (!Int32.TryParse(s.Trim(), out ret)) return defval;

			return ret;
		}

		private static string GetStrAttribute(string HtmlString, int startPos, string attName)
		{
			bool InQuote = false;

			for (int i = startPos; i < HtmlString.Length; i++)
			{
				if (HtmlString[i] == '\"') InQuote = !InQuote;
				if (InQuote) continue;

				int valuePos;
				char endString;
				if (SameAttSubStr(HtmlString, i, attName, out valuePos, out endString))
				{
					return ReadAtt(HtmlString, valuePos, endString);
				}
				if (HtmlString[i] == '>') return "";
			}

			return "";

		}

		private static string ReadAtt(string htmlString, int valuepos, char endofstring)
		{
			for (int i = valuepos; i < htmlString.Length; i++)
			{
				if (htmlString[i] == endofstring)
				{
					return htmlString.Substring(valuepos, i - valuepos);
				}
			}

			return "";
		}

		private static string GetBullet(THtmlBulletInfoList Bullets)
		{
			switch(Bullets.Count)
			{
				case 0: return "*";
				case 1: return "o";
				default: return "-";
			}
		}

		private static bool IsTag(string HtmlString, int i, string TagId)
		{
			if (i + 1 +  TagId.Length + 1 > HtmlString.Length) return false;
			for (int j = 0; j < TagId.Length; j++)
			{
				if (Char.ToLowerInvariant(HtmlString[i + 1 + j]) != Char.ToLowerInvariant(TagId[j])) return false;
			}

			if (char.IsLetterOrDigit(HtmlString[i + 1 + TagId.Length])) return false;
			return true;
		}

	}
}
