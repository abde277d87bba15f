using System;

namespace FlexCel.Core
{
    /// <summary>
    /// Defines the theme colors for a XLS or PDF document.
    /// </summary>
    public class TThemeColorScheme
	{
		#region Standard Colors
		/// <summary>
		/// Palette in slot order: light1, dark1, light2, dark2, accent1 to accent6, hlink, fhlink.
		/// The indexer maps a TPrimaryThemeColor to its position here, so the order must match that
		/// enum.
		/// </summary>
		private static readonly TDrawingColor[] StandardColors = new TDrawingColor[]
			{
				TDrawingColor.FromSystem(TSystemColor.clrWindow), //Light1				0xFF
				TDrawingColor.FromSystem(TSystemColor.clrWindowText), //Dark1			0x00
				TUIColor.FromArgb(0xee,0xec,0xe1), //light2			0xFF
				TUIColor.FromArgb(0x1f,0x49,0x7d), //dark2			0x00
				TUIColor.FromArgb(0x4f,0x81,0xbd), //accent1
				TUIColor.FromArgb(0xc0,0x50,0x4d), //accent2
				TUIColor.FromArgb(0x9b,0xbb,0x59), //accent3
				TUIColor.FromArgb(0x80,0x64,0xa2), //accent4
				TUIColor.FromArgb(0x4b,0xac,0xc6), //accent5
				TUIColor.FromArgb(0xf7,0x96,0x46), //accent6
				TUIColor.FromArgb(0x00,0x00,0xff), //hlink
				TUIColor.FromArgb(0x80,0x00,0x80) //fhlink
			};
		#endregion

		internal TDrawingColor[] Colors;
		string FName;
	
		/// <summary>
		/// Creates an instance of the theme color scheme class.
		/// </summary>
		public TThemeColorScheme()
		{
			Name = "";
			// Clone so that setting a slot never writes into the shared static defaults.
			Colors = (TDrawingColor[])StandardColors.Clone();
		}

        /// <summary>
        /// The name of the color scheme. Box 2020 for example. 
        /// </summary>
        public string Name
        {
            get { return FName; }
            set { FName = value; }
        }

        /// <summary>
        /// Resets the theme to the default values for Excel 2007.
        /// </summary>
		public void Reset()
		{
            Name = "";
			Colors = (TDrawingColor[])StandardColors.Clone();
		}

		/// <summary>
		/// Gets or sets the color associated with the specified slot.
		/// </summary>
		public TDrawingColor this[TPrimaryThemeColor themeColor]
		{
			get
			{
				// The length check keeps a defined enum value that lies past the end of Colors
				// from reading out of range.
				if (!PlatformSpecific.EnumIsDefined(themeColor) || themeColor < 0 || themeColor >= (TPrimaryThemeColor)Colors.Length) FlxMessages.ThrowException(FlxErr.ErrInternal, "Can't Get theme color.");
				return Colors[(int)themeColor];
			}
			set
			{
				if (!PlatformSpecific.EnumIsDefined(themeColor) || themeColor < 0 || themeColor >= (TPrimaryThemeColor)Colors.Length) FlxMessages.ThrowException(FlxErr.ErrInternal, "Can't Set theme color.");
				// System colors are refused here, so only the standard defaults can hold them.
				if (value.ColorType == TDrawingColorType.System) FlxMessages.ThrowException(FlxErr.ErrInternal);

				Colors[(int)themeColor] = value;
			}
		}		

		internal bool IsStandard2007
		{
			get
			{
				if (Name != "") return false;
				// A palette of a different length is treated as standard, not compared.
				if (Colors.Length != StandardColors.Length) return true;

				for (int i = 0; i < StandardColors.Length; i++)
				{
					if (!StandardColors[i].Equals(Colors[i])) return false;
				}
				return true;
			}
		}

		internal TThemeColorScheme Clone()
		{
			TThemeColorScheme result = new TThemeColorScheme();
            result.Name = Name;
            // The array is copied, but the TDrawingColor entries in it are shared by assignment.
            result.Colors = (TDrawingColor[])Colors.Clone();
			return result;
		}
	}
}
