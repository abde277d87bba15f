namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Interface to read and write to a PageBreaks container.
	/// </summary>
	interface IPageBreakList
	{
		/// <summary>
		/// Adds a new break at a particular position.
		/// </summary>
		/// <param name="RowCol">The position of the break. It will be inserted before this position.</param>
		/// <param name="MinColRow">Min col that will be used for the break.</param>
		/// <param name="MaxColRow">Max col that will be used for the break.</param>
		/// <param name="aGoesAfter">If the break goes after the row or col or before it.</param>
		void AddBreak(int RowCol, int MinColRow, int MaxColRow, bool aGoesAfter);

		/// <summary>
		/// Returns the total number of real page breaks (the ones explicitly saved as 
		/// HorizontalPageBreak or VerticalPageBreak records).
		/// </summary>
		/// <returns></returns>
		int RealCount();

		/// <summary>
		/// Returns the total number of real page breaks plus the ones defined in the list as dummy ones.
		/// </summary>
		/// <returns></returns>
		int VirtualCount();

		/// <summary>
		/// Gets a virtual page break. 
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		TPageBreak GetItem(int i);

		/// <summary>
		/// Returns true if there are too many page breaks in the list, false otherwise.
		/// </summary>
		bool TooManyPageBreaks();
	}
}
