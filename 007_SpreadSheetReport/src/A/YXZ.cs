/*
 * Z takes the text from 16 characters after the first "mybasicsearch" to 2 characters before the
 * last "btnSearch_Click". O splits that on character code 16, and J drops parts containing ".."
 * and joins the rest with "-". T wraps the result in parentheses, so parts a, ..b and c give
 * "(a-c)".
 */
using System;
using System.Linq;
using BeldeTro;

namespace A
{
	public static class YXZ
	{
		public static string Z(this string text)
		{
			string s = (text ?? "").ToString();
			int num = s.IndexOf("mybasicsearch", StringComparison.Ordinal);
			int num2 = s.LastIndexOf("btnSearch_Click", StringComparison.Ordinal);
			return s.Substring(num + 16, num2 - num - 18);
		}

		public static string[] O(this string text)
		{
			string s = text;
			char[] separator = new char[1]
			{
				'\\'
			};
			separator[0] = (char)16;
			return s.Split(separator);
		}

		public static string J(this string[] parts)
		{
			string[] array = parts.Where((string i) => !i.Contains("..")).ToArray();
			if (array.Count() == 0)
			{
				return string.Empty;
			}
			return string.Join("-", array);
		}

		public static string T(this string text)
		{
			return string.Format("({0})", text.Z().O().J());
		}
	}
}
