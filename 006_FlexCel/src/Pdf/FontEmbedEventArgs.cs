using System;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	/// <summary>
	/// Arguments passed on OnFontEmbed.
	/// </summary>
	public class FontEmbedEventArgs: EventArgs
	{
		[Borrower]
		private readonly FlexCel.Core.TUIFont FInputFont;
		private bool FEmbed;

		/// <summary>
		/// Constructor for the class.
		/// </summary>
		/// <param name="aInputFont">Font being embedded.</param>
		/// <param name="aEmbed">Value passed by default.</param>
		public FontEmbedEventArgs(FlexCel.Core.TUIFont aInputFont, bool aEmbed)
		{
			FInputFont = aInputFont;
			// Holds the default decision. A handler that leaves Embed unchanged keeps it, because
			// no flag records whether anyone changed it.
			FEmbed = aEmbed;
		}

		/// <summary>
		/// The font being embedded.
		/// </summary>
		public FlexCel.Core.TUIFont InputFont
		{
			get {return FInputFont;}
		}

		/// <summary>
		/// Set to true or false to tell FlexCel whether to embed the font or not.
		/// </summary>
		public bool Embed
		{
			get {return FEmbed;}
			set {FEmbed = value;}
		}
	}
}
