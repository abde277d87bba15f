namespace A
{
	public static class YLZ
	{
		/// <summary>
		/// Puts the name into the format's placeholder.
		/// </summary>
		public static string Z(string format, string name)
		{
			return string.Format(format, name);
		}
	}
}
