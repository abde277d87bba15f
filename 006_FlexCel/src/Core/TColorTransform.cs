using System;
using System.Linq;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents a transformation from a base color to another.
	/// </summary>
	public struct TColorTransform
	{
		private readonly TColorTransformType FColorTransformType;
		private readonly double FValue;

		/// <summary>
		/// Creates a new instance of a ColorTransform class.
		/// </summary>
		public TColorTransform(TColorTransformType aColorTransformType, double aValue)
		{
			FColorTransformType = aColorTransformType;
			FValue = aValue;
		}	

		/// <summary>
		/// Defines the transformation used.
		/// </summary>
		public TColorTransformType ColorTransformType
		{
			get { return FColorTransformType; }
		}

		/// <summary>
		/// Used together with transform to define the operation.
		/// </summary>
		public double Value
		{
			get { return FValue; }
		}

		/// <summary>
		/// Compares two colors to see if they are the same.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TColorTransform)) return false;
			return (TColorTransform)obj == this;
		}

		/// <summary>
		/// Gets a hash code of the class.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHash(((int)FColorTransformType).GetHashCode(), FValue.GetHashCode());
		}

		/// <summary>
		/// Compares two colors for equality.
		/// </summary>
		public static bool operator ==(TColorTransform o1, TColorTransform o2)
		{
			return o1.ColorTransformType == o2.ColorTransformType && o1.Value == o2.Value;
		}

		/// <summary>
		/// Compares two colors for inequality.
		/// </summary>
		public static bool operator !=(TColorTransform o1, TColorTransform o2)
		{
			return !(o1 == o2);
		}

		/// <summary>
        /// Applies the transformation to color c.
		/// </summary>
		public TUIColor Transform(TUIColor c)
		{
			// Converted once up front; the HSL cases convert separately because only some
			// transforms need HSL.
			TScRGBColor scColor = (TScRGBColor)c;
			THSLColor hsl;

			byte alpha = c.A;

			switch (ColorTransformType)
			{
				case TColorTransformType.Tint:
					// Tint blends toward white: with Value 0.25, a channel of 0.4 becomes 0.4*0.25
					// + 0.75 = 0.85.
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR * Value + (1 - Value), scColor.ScG * Value + (1 - Value), scColor.ScB * Value + (1 - Value)));
				case TColorTransformType.Shade:
					// Shade blends toward black: with Value 0.5, a channel of 0.4 becomes 0.2.
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR * Value, scColor.ScG * Value, scColor.ScB * Value));

				case TColorTransformType.Complement:
					hsl = (THSLColor)c;
					// Hue is in the 0..1 range here, so adding 0.5 is a half turn.
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue + 0.5f, hsl.Sat, hsl.Lum));

				case TColorTransformType.Inverse:
					return TUIColor.FromArgb(alpha, new TScRGBColor(1 - scColor.ScR, 1 - scColor.ScG, 1 - scColor.ScB));

				case TColorTransformType.Gray:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue, 0, hsl.Lum));

				//Alpha transforms always accumulate so there is no problem by converting them to byte.
				case TColorTransformType.Alpha:
					// Alpha is absolute: Value 0.5 gives Math.Round(127.5) = 128, because
					// Math.Round rounds halves to even.
					return TUIColor.FromArgb((int)Math.Round(Value * 255), c);
				case TColorTransformType.AlphaOff:
					// Only the upper end is capped at 255; nothing here caps a negative offset at
					// 0.
					return TUIColor.FromArgb(Math.Min(255, (int)Math.Round((alpha / 255.0 + Value) * 255)), c);
				case TColorTransformType.AlphaMod:
					return TUIColor.FromArgb(Math.Min(255, (int)Math.Round(alpha * Value)), c);

				case TColorTransformType.Hue:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(Value, hsl.Sat, hsl.Lum));
				case TColorTransformType.HueOff:
					hsl = (THSLColor)c;
					// The offset is clamped rather than wrapped, so 0.9 + 0.3 gives 0.999999
					// instead of 0.2.
					double hue = hsl.Hue + Value;
					if (hue < 0) hue = 0; //docs are not clear on what is the valid hue range, but it looks like it is bounded.
					if (!(hue < 1)) hue = 0.999999; //If we make it 1 it will go to 0.
					return TUIColor.FromArgb(alpha, new THSLColor(hue, hsl.Sat, hsl.Lum));
				case TColorTransformType.HueMod:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue * Value, hsl.Sat, hsl.Lum));

				case TColorTransformType.Sat:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue, Value, hsl.Lum));
				case TColorTransformType.SatOff:
					hsl = (THSLColor)c;
					// The offset and Mod cases do no clamping here; any limits are left to the
					// color constructors.
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue, hsl.Sat + Value, hsl.Lum));
				case TColorTransformType.SatMod:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue, hsl.Sat * Value, hsl.Lum));

				case TColorTransformType.Lum:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue, hsl.Sat, Value));
				case TColorTransformType.LumOff:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue, hsl.Sat, hsl.Lum + Value));
				case TColorTransformType.LumMod:
					hsl = (THSLColor)c;
					return TUIColor.FromArgb(alpha, new THSLColor(hsl.Hue, hsl.Sat, hsl.Lum * Value));

				case TColorTransformType.Red:
					return TUIColor.FromArgb(alpha, new TScRGBColor(Value, scColor.ScG, scColor.ScB));				
				case TColorTransformType.RedOff:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR + Value, scColor.ScG, scColor.ScB));
				case TColorTransformType.RedMod:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR * Value, scColor.ScG, scColor.ScB));

				case TColorTransformType.Green:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR, Value, scColor.ScB));
				case TColorTransformType.GreenOff:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR, scColor.ScG + Value, scColor.ScB));
				case TColorTransformType.GreenMod:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR, scColor.ScG * Value, scColor.ScB));

				case TColorTransformType.Blue:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR, scColor.ScG, Value));
				case TColorTransformType.BlueOff:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR, scColor.ScG, scColor.ScB + Value));
				case TColorTransformType.BlueMod:
					return TUIColor.FromArgb(alpha, new TScRGBColor(scColor.ScR, scColor.ScG, scColor.ScB * Value));

				case TColorTransformType.Gamma:
					// Gamma works from the stored 0..255 channels, while InvGamma uses the
					// converted scRGB values.
					return TUIColor.FromArgb(alpha, (int)TScRGBColor.To255(TScRGBColor.SRGBtoRGB(c.Rd())), (int)TScRGBColor.To255(TScRGBColor.SRGBtoRGB(c.Gd())), (int)TScRGBColor.To255(TScRGBColor.SRGBtoRGB(c.Bd())));
				case TColorTransformType.InvGamma:
					return TUIColor.FromArgb(alpha, (int)TScRGBColor.To255(scColor.ScR), (int)TScRGBColor.To255(scColor.ScG), (int)TScRGBColor.To255(scColor.ScB));
				default:
					return c;
			}
		}

		/// <summary>
		/// Orders by transform type first and then by value, so sorted lists group the same kind of
		/// transform together.
		/// </summary>
		internal int CompareTo(TColorTransform other)
		{
			int i;
			i = ((int)ColorTransformType).CompareTo((int)other.ColorTransformType);
			if (i != 0) return i;
			i = Value.CompareTo(other.Value);
			if (i != 0) return i;			
			
			return 0;
		}
	}
}
