using System;

namespace FlexCel.Pdf
{
	/// <summary>
	/// Argument passed to the GetFontData event.
	/// </summary>
	public class GetFontDataEventArgs: EventArgs
	{
		private bool FApplied;
		/// <summary>
		/// Stays null until a handler supplies data.
		/// </summary>
		private byte[] FFontData;
		private readonly FlexCel.Core.TUIFont FFont;

		/// <summary>
		/// The constructor for the class.
		/// </summary>
		/// <param name="aFont">The font to check for.</param>
		public GetFontDataEventArgs(FlexCel.Core.TUIFont aFont)
		{
			// Starts false, so the dispatcher also asks the global handler unless a per-instance
			// handler marks the request as handled.
			FApplied = false;
			FFont = aFont;
		}

		/// <summary>
		/// The embedded font data.
		/// </summary>
		public byte[] FontData
		{
			get {return FFontData;}
			set {FFontData = value;}
		}

		/// <summary>
		/// Set Applied to true if you set FontData.
		/// </summary>
		public bool Applied
		{
			get{return FApplied;}
			set{FApplied = value;}
		}

		/// <summary>
		/// The font to check for.
		/// </summary>
		public FlexCel.Core.TUIFont InputFont
		{
			get {return FFont;}
		}
	}
}
