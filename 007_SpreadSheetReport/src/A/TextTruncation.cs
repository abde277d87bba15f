namespace A
{
	public static class TextTruncation
	{
		/// <summary>
		/// Cuts the text to at most the given number of characters, e.g. for a sheet name.
		/// </summary>
		public static string Truncate(string text, int maxLength)
		{
			return text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}
	}
}
