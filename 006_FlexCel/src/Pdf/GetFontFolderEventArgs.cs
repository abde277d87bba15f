using System;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	/// <summary>
	/// Arguments passed on OnGetFontFolder
	/// </summary>
	public class GetFontFolderEventArgs: EventArgs
	{
		private bool FApplied;
		private string FFontFolder;
		[Borrower]
		private readonly FlexCel.Core.TUIFont FFont;

		/// <summary>
		/// The constructor for the class.
		/// </summary>
		/// <param name="aFont">The font to get the path for.</param>
		/// <param name="aPath">Path to the font folder determined by FlexCel.</param>
		public GetFontFolderEventArgs(FlexCel.Core.TUIFont aFont, string aPath)
		{
			// Without Applied, a new FontPath still reaches the global handler, which may replace
			// it.
			FApplied = false;
			FFont = aFont;
			// Preloaded with the folder already determined, so a handler can read it and only
			// override it when needed.
			FFontFolder = aPath;
		}

		/// <summary>
		/// Gets or sets the path to the folder where fonts are located.
		/// </summary>
		/// <remarks>You need to set the "Applied" property to true.</remarks>
		public string FontPath
		{
			get {return FFontFolder;}
			set {FFontFolder = value;}
		}

		/// <summary>
		/// Set to true if you set FontPath Property.
		/// </summary>
		public bool Applied
		{
			get{return FApplied;}
			set{FApplied = value;}
		}

		/// <summary>
		/// Returns the font the path is requested for.
		/// </summary>
		public FlexCel.Core.TUIFont InputFont
		{
			get {return FFont;}
		}
	}
}
