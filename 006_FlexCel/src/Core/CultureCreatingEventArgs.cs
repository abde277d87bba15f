using System.Globalization;

#if (WPF)
using Shape = System.Windows.Shapes.Path;
#else
#endif
using System.Drawing.Printing;

namespace FlexCel.Core
{
	/// <summary>
	/// Arguments for <see cref="FlxConvert.CultureCreating"/> event.
	/// </summary>
	public class CultureCreatingEventArgs
	{
		private int FLanguageCode;
		private CultureInfo FCulture;

        /// <summary>
        /// Creates a new instance of <see cref="CultureCreatingEventArgs"/>.
        /// </summary>
        public CultureCreatingEventArgs(int aLanguageCode, CultureInfo aCulture)
        {
            FLanguageCode = aLanguageCode;
            FCulture = aCulture;
        }

		/// <summary>
		/// Language that is going to be created.
		/// </summary>
		public int LanguageCode 
		{
			get {return FLanguageCode;}
		}

		/// <summary>
		/// CultureInfo that should be returned by the event.
		/// </summary>
		public CultureInfo Culture 
		{
			get {return FCulture;}
            set { FCulture = value; }
		}

	}
}
