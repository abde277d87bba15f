/*
 * Extension that returns the text with parentheses, commas, full stops, double quotes, colons and
 * hyphens each swapped for a space, keeping its length; null or empty input returns unchanged.
 */
using System.Runtime.CompilerServices;
using System.Text;

namespace SpreadSheetReport.Options;

public static class CommaSpaceForCells
{
	public static string AddCommaSpace(this string input)
	{
		if (string.IsNullOrEmpty(input))
		{
			return input;
		}
		StringBuilder stringBuilder = new StringBuilder(input);
		stringBuilder.Replace('(', ' ');
		stringBuilder.Replace(')', ' ');
		stringBuilder.Replace(',', ' ');
		stringBuilder.Replace('.', ' ');
		stringBuilder.Replace('"', ' ');
		stringBuilder.Replace(':', ' ');
		stringBuilder.Replace('-', ' ');
		return stringBuilder.ToString();
	}
}
