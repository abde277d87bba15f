namespace A
{
	public static class NameFormat
	{
		/// <summary>
		/// Puts the name into the format's placeholder.
		/// </summary>
		public static string Apply(string format, string name)
		{
			return string.Format(format, name);
		}
	}
}
