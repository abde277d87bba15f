using System;

using System.Drawing;
using FlexCel.Core;
using FlexCel.Render;

#pragma warning disable 1591

namespace FlexCel.Core
{
	/// <summary>
	/// Defines a scRGB color.
	/// </summary>
	/// <remarks>
	/// A scRGB color represents a color in a RGB color space that does not depend on the output device. You can use scRGB colors
	/// to eliminate color conversion problems that can occur when you map a color in a bitmap to the palette of a monitor or output device.
	/// </remarks>
	public struct TScRGBColor : System.IComparable
	{
		private readonly double FscR;
		private readonly double FscG;
		private readonly double FscB;

		/// <summary>
		/// Converts a TUIColor structure into a TScRGBColor Structure.
		/// </summary>
		public TScRGBColor(TUIColor RGBColor)
		{
			FscR = RGBtoSRGB(RGBColor.Rd());
			FscG = RGBtoSRGB(RGBColor.Gd());
			FscB = RGBtoSRGB(RGBColor.Bd());
		}

		/// <summary>
		/// Converts a Color structure into a TScRGBColor Structure.
		/// </summary>
		public TScRGBColor(Color RGBColor)
		{
			// The byte is scaled to 0..1 before linearizing. Example: 128 / 255 ≈ 0.502 gives
			// about 0.216.
			FscR = RGBtoSRGB(RGBColor.R / 255f);
			FscG = RGBtoSRGB(RGBColor.G / 255f);
			FscB = RGBtoSRGB(RGBColor.B / 255f);
		}

		/// <summary>
		/// Takes Red, Green and Blue values from 0 to 1 and converts them to a valid scRGB Color.
		/// </summary>
		public TScRGBColor(double scRed, double scGreen, double scBlue)
		{
			// Values are stored exactly as given, without clamping. Clamping happens only when R,
			// G or B convert back to bytes.
			FscR = scRed;
			FscG = scGreen;
			FscB = scBlue;
		}

		/// <summary>
		/// Gets the scRGB Red value, between 0 and 1. This is not the red value you need to paint the color in a monitor.
		/// You need to call SRGBtoRGB to convert it to an equivalent 0 and 1 red value for the monitor.
		/// </summary>
		public double ScR
		{
			get{return FscR;}
		}

		/// <summary>
		/// Gets the scRGB Green value, between 0 and 1. This is not the green value you need to paint the color in a monitor.
		/// You need to call SRGBtoRGB to convert it to an equivalent 0 and 1 green value for the monitor.
		/// </summary>
		public double ScG
		{
			get{return FscG;}
		}

		/// <summary>
		/// Gets the scRGB Blue value, between 0 and 1. This is not the blue value you need to paint the color in a monitor.
		/// You need to call SRGBtoRGB to convert it to an equivalent 0 and 1 blue value for the monitor.
		/// </summary>
		public double ScB
		{
			get{return FscB;}
		}

		/// <summary>
		/// Gets the Red component value of the scRGB color structure.
		/// </summary>
		public byte R
		{
			get{return To255(SRGBtoRGB(FscR));}
		}

		/// <summary>
		/// Gets the Green component value of the scRGB color structure.
		/// </summary>
		public byte G
		{
			get{return To255(SRGBtoRGB(FscG));}
		}

		/// <summary>
		/// Gets the Blue component value of the scRGB color structure.
		/// </summary>
		public byte B
		{
			get{return To255(SRGBtoRGB(FscB));}
		}

		internal static byte To255(double p)
		{
			if (p < 0f) p = 0f;
			if (p > 1f) p = 1f;
			// After the clamp, p * 255 lies in 0..255, so the checked cast cannot overflow.
			// Math.Round rounds halves to even. Example: 0.5 gives 127.5, which becomes 128.
			return checked((byte)Math.Round(p * 255f));
		}


		/// <summary>
		/// Converts a RGB TUIColor structure to a TScRGBColor structure.
		/// </summary>
		/// <param name="aColor">TUIColor structure to convert to TScRGBColor.</param>
		/// <returns>The converted TUIColor structure.</returns>
		public static implicit operator TScRGBColor(TUIColor aColor)
		{
			return new TScRGBColor(aColor);
		}

		/// <summary>
		/// Converts a TScRGBColor structure into TUIColor structure.
		/// </summary>
		/// <param name="aColor">TScRGBColor structure to convert to TUIColor.</param>
		/// <returns>The converted TScRGBColor structure.</returns>
		public static implicit operator TUIColor(TScRGBColor aColor)
		{
			// Goes through R, G and B, so components outside 0..1 are clamped here.
			return TUIColor.FromArgb(aColor.R, aColor.G, aColor.B);
		}

		/// <summary>
		/// Converts a RGB System.Drawing.Color structure to a TScRGBColor structure.
		/// </summary>
		/// <param name="aColor">System.Drawing.Color structure to convert to TScRGBColor.</param>
		/// <returns>The converted System.Drawing.Color structure.</returns>
		public static implicit operator TScRGBColor(Color aColor)
		{
			return new TScRGBColor(aColor);
		}

		/// <summary>
		/// Converts a TScRGBColor structure into System.Drawing.Color structure.
		/// </summary>
		/// <param name="aColor">TScRGBColor structure to convert to System.Drawing.Color.</param>
		/// <returns>The converted TScRGBColor structure.</returns>
		public static implicit operator Color(TScRGBColor aColor)
		{
			return Color.FromArgb(aColor.R, aColor.G, aColor.B);
		}

		/// <summary>
		/// Represents an empty TScRGBColor structure.
		/// </summary>
		public static TScRGBColor Empty
		{
			// Same value as default(TScRGBColor): linear black.
			get{return new TScRGBColor(0f, 0f, 0f);}
		}

		private static double CheckBounds01(double value)
		{
			if (value < 0f) return 0f;
			else if (value > 1f) return 1f;
			else return value;
		}

		/// <summary>
		/// Converts a color (red, green or blue) component from a sRGB (device dependent) space to a scRGB (device independent ) space.
		/// </summary>
		/// <param name="component">Red, green or blue intensity on the sRGB space, between 0 and 1.</param>
		/// <returns>A value corresponding to red, green or blue in the scRGB space.</returns>
		public static double RGBtoSRGB(double component)
		{
			// Input is clamped first, so out-of-range values map to 0 or 1 and never reach
			// Math.Pow with a negative base.
			double componentb = CheckBounds01(component);

			// Gamma-encoded value to linear light. Values at or below 0.04045 use the straight
			// segment. Example: 0.5 gives ((0.5 + 0.055) / 1.055)^2.4 ≈ 0.214.
			if (componentb > 0.04045f) return Math.Pow((componentb + 0.055) / 1.055, 2.4);
			else return (componentb / 12.92);
		}

		/// <summary>
		/// Converts a color (red, green or blue) component from a scRGB (device independent) space to a sRGB (device dependent) space.
		/// </summary>
		/// <param name="component">Red, green or blue intensity on the scRGB space, between 0 and 1.</param>
		/// <returns>A value corresponding to red, green or blue in a sRGB space.</returns>
		public static double SRGBtoRGB(double component)
		{
			double componentb = CheckBounds01(component);

			// Linear light back to gamma-encoded, using the inverse of RGBtoSRGB. 0.0031308 is
			// about 0.04045 / 12.92, so the two pieces meet at the same point in both directions.
			if (componentb <= 0.0031308)
			{
				return componentb * 12.92;
			}
			else return 1.055 * Math.Pow(componentb, 1 / 2.4) - 0.055;
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">The object to compare with the current instance.</param>
		/// <returns>true if obj and this instance are the same type and represent the same value; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TScRGBColor)) return false;
			return (((TScRGBColor)obj) == this);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			return HashCoder.GetHash(FscR.GetHashCode(), FscG.GetHashCode(), FscB.GetHashCode());
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified TScRGBColor structure.
		/// </summary>
		public static bool operator ==(TScRGBColor o1,TScRGBColor o2)
		{
			// Exact double comparison: two colors built from slightly different inputs are
			// different keys.
			return (o1.FscR== o2.FscR && o1.FscG == o2.FscG && o1.FscB == o2.FscB);
		}

		/// <summary>
		/// Returns a value indicating whether this instance is not equal to a specified TScRGBColor structure.
		/// </summary>
		public static bool operator !=(TScRGBColor o1,TScRGBColor o2)
		{
			return (o1 == o2) == false;
		}

		/// <summary>
		/// Returns a value indicating whether this instance is greater than a specified TScRGBColor structure.
		/// </summary>
		public static bool operator >(TScRGBColor o1, TScRGBColor o2)
		{
			return (o1.CompareTo(o2) > 0);
		}

		/// <summary>
		/// Returns a value indicating whether this instance is less than a specified TScRGBColor structure.
		/// </summary>
		public static bool operator <(TScRGBColor o1, TScRGBColor o2)
		{
			return (o1.CompareTo(o2) < 0);
		}

		/// <summary>
		/// Compares this instance to a specified object and returns an integer that indicates whether this instance is less than, equal to, or greater than the specified object.
		/// </summary>
		public int CompareTo(object obj)
		{
			// A null or any other type always sorts before this instance.
			if (!(obj is TScRGBColor)) return 1;
			TScRGBColor anotherColor = (TScRGBColor)obj;
			// Ordering is by the linear red, then green, then blue components.
			int res = FscR.CompareTo(anotherColor.FscR);

			if (res != 0) return res;

			res = FscG.CompareTo(anotherColor.FscG);

			if (res != 0) return res;

			res = FscB.CompareTo(anotherColor.FscB);
	
			if (res != 0) return res;

			return 0;
		}
	}

	/// <summary>
	/// Defines an Lab color.
	/// </summary>
	/// <remarks>
	/// An Lab color represents a color in a perceptually uniform color space that does not depend on the output device.
	/// You can use a Lab color to quickly compare two colors to see if they are visually equal.
	/// </remarks>
	public struct TLabColor : System.IComparable
	{
		private readonly double FL0;
		private readonly double Fa0;
		private readonly double Fb0;
		/// <summary>
		/// The source bytes are kept so that converting back to RGB returns exactly the original
		/// color, without inverting the Lab math.
		/// </summary>
		private readonly byte FR;
		private readonly byte FG;
		private readonly byte FB;
		#region Constructors
		/// <summary>
		/// Converts a TUIColor structure into a TLabColor Structure.
		/// </summary>
		public TLabColor(TUIColor rGBColor)
		{
			CalcLab(rGBColor.R, rGBColor.G, rGBColor.B, out FL0, out Fa0, out Fb0);
			FR = rGBColor.R;
			FG = rGBColor.G;
			FB = rGBColor.B;
		}

		/// <summary>
		/// Converts a Color structure into a TLabColor Structure.
		/// </summary>
		public TLabColor(Color rGBColor)
		{
			CalcLab(rGBColor.R, rGBColor.G, rGBColor.B, out FL0, out Fa0, out Fb0);
			FR = rGBColor.R;
			FG = rGBColor.G;
			FB = rGBColor.B;
		}
		#endregion

		/// <summary>
		/// Gets the L value for this color.
		/// </summary>
		public double L0
		{
			get{return FL0;}
		}

		/// <summary>
		/// Gets the a value for this color.
		/// </summary>
		public double a0
		{
			get{return Fa0;}
		}

		/// <summary>
		/// Gets the b value for this color.
		/// </summary>
		public double b0
		{
			get{return Fb0;}
		}

		/// <summary>
		/// Gets the Red component value of the scRGB color structure.
		/// </summary>
		public byte R
		{
			get{return FR;}
		}

		/// <summary>
		/// Gets the Green component value of the scRGB color structure.
		/// </summary>
		public byte G
		{
			get{return FG;}
		}

		/// <summary>
		/// Gets the Blue component value of the scRGB color structure.
		/// </summary>
		public byte B
		{
			get{return FB;}
		}

		#region Operators
		/// <summary>
		/// Converts a RGB TUIColor structure to a TLabColor structure.
		/// </summary>
		/// <param name="aColor">TUIColor structure to convert to TLabColor.</param>
		/// <returns>The converted TUIColor structure.</returns>
		public static implicit operator TLabColor(TUIColor aColor)
		{
			return new TLabColor(aColor);
		}

		/// <summary>
		/// Converts a TLabColor structure into TUIColor structure.
		/// </summary>
		/// <param name="aColor">TLabColor structure to convert to TUIColor.</param>
		/// <returns>The converted TLabColor structure.</returns>
		public static implicit operator TUIColor(TLabColor aColor)
		{
			return TUIColor.FromArgb(aColor.R, aColor.G, aColor.B);
		}

		/// <summary>
		/// Gives the RGB representation of this color.
		/// </summary>
		public TUIColor ToColor()
		{
			return TUIColor.FromArgb(R, G, B);
		}


		/// <summary>
		/// Converts a RGB TUIColor structure to a TLabColor structure.
		/// </summary>
		/// <param name="aColor">TUIColor structure to convert to TLabColor.</param>
		/// <returns>The converted TUIColor structure.</returns>
		public static implicit operator TLabColor(Color aColor)
		{
			return new TLabColor(aColor);
		}

		/// <summary>
		/// Converts a TLabColor structure into TUIColor structure.
		/// </summary>
		/// <param name="aColor">TLabColor structure to convert to TUIColor.</param>
		/// <returns>The converted TLabColor structure.</returns>
		public static implicit operator Color(TLabColor aColor)
		{
			return Color.FromArgb(aColor.R, aColor.G, aColor.B);
		}
		#endregion

		private static void CalcXYZ(byte aFR, byte aFG, byte aFB, out double X, out double Y, out double Z)
		{
			double Fr = TScRGBColor.RGBtoSRGB(aFR / 255f);
			double Fg = TScRGBColor.RGBtoSRGB(aFG / 255f);
			double Fb = TScRGBColor.RGBtoSRGB(aFB / 255f);

			X = Fr * 0.412453f + Fg * 0.357580f + Fb * 0.180423f;
			Y = Fr * 0.212671f + Fg * 0.715160f + Fb * 0.072169f;
			Z = Fr * 0.019334f + Fg * 0.119193f + Fb * 0.950227f;
		}

		private static double flab(double xyz)
		{
			// Above 0.008856 the cube root is used; below it, a straight line starting at 16/116.
			if (xyz > 0.008856f) return Math.Pow(xyz, 1f / 3);
			else return 7.787f * xyz + 16f / 116;
		}

		private static void CalcLab(byte aFR, byte aFG, byte aFB, out double L, out double a, out double b)
		{
			CalcXYZ(aFR, aFG, aFB, out double X, out double Y, out double Z);

			double fx = flab(X / 0.950505f);
			// A value of Y = 1 gives fy = 1 and L = 100.
			double fy = flab(Y / 1);
			double fz = flab(Z / 1.08908f);

			// For black, X, Y and Z are 0, so every f value is 16/116 and L, a and b are all 0.
			// This matches default(TLabColor), whose bytes are also 0.
			L = 116 * fy - 16;
			a = 500 * (fx - fy);
			b = 200 * (fy - fz);
		}

		#region ICompare and Equals
		/// <summary>
		/// Calculates the distance between two colors. Use this method to compare two colors to see if they are visually equal.
		/// If this value is low (&lt; 1) they are almost the same, if it is high (&gt; 50), ther are not.
		/// DistanceSquared is the square of the distance between colors. It is cheaper to compute, so it can be used to compare if bigger
		/// sizes are closer.
		/// </summary>
		/// <param name="Color2">Color to compare to.</param>
		/// <returns>The distance between two colors.</returns>
		public double DistanceSquared(TLabColor Color2)
		{
			// Both factors are 1 whatever the signs, so this is the plain squared Euclidean
			// distance in Lab.
			double contribb = b0 * Color2.b0 > 0 ? 1 : 1;
			double contriba = a0 * Color2.a0 > 0 ? 1 : 1;

			double DeltaL = Color2.L0 - L0;
			double Deltaa = Color2.a0 - a0;
			double Deltab = Color2.b0 - b0;

			// No square root is taken, so take one before comparing with the thresholds in the
			// summary. Ordering by this value matches ordering by the true distance. Example:
			// deltas (3, 4, 0) give 25, a distance of 5.
			return Math.Pow(DeltaL, 2) + contriba * Math.Pow(Deltaa, 2) + contribb * Math.Pow(Deltab, 2);
		}
			
			/// <summary>
			/// Calculates the CMC l:c color distance squared. This color difference formula is the one recommended by the CIE.
			/// </summary>
			/// <param name="Color2">Color to compare to.</param>
			/// <param name="l">This value depends on the application and sample size being used during the evaluation. A value of 2 means "acceptable", 1 means "imperceptible".</param>
			/// <param name="c">This value depends on the application and sample size being used during the evaluation. A value of 2 means "acceptable", 1 means "imperceptible".</param>
			/// <returns>The color distance.</returns>
			/// <remarks>If you don't know what to use, set l:c to 2:1 for fabrics and samples being evaluated visually at the same time. Set to 1:1 if you are running a tester. This works better for textures, emphasizing differences in color not texture.</remarks>
		public double CMCSquared(TLabColor Color2, int l, int c)
		{
			double C1 = Math.Pow(a0, 2) + Math.Pow(b0, 2);
			double aC1 = Math.Sqrt(C1);
			double aC2 = Math.Sqrt(Math.Pow(Color2.a0, 2) + Math.Pow(Color2.b0, 2));
			double DeltaC = (aC1 - aC2) * (aC1 - aC2);
			// The squared hue difference is the squared a-b difference minus the squared chroma
			// difference.
			double DeltaH1 = Math.Pow(a0 - Color2.a0, 2) + Math.Pow(b0 - Color2.b0, 2) - DeltaC;
			double DeltaL = L0 - Color2.L0;
			// Hue angle in degrees, moved into [0, 360). A gray color (a = b = 0) gets
			// Math.Atan2(0, 0) = 0, so it always takes the second branch below.
			double aC = Math.Atan2(b0, a0) * 360f / (2 * Math.PI);
			if (aC < 0) aC += 360;
			if (aC >= 360) aC -= 360;
			double c1pow4 = C1 * C1;
			double T;
			// C1 is already chroma squared, so C1 * C1 is chroma to the fourth power. F goes from
			// 0 for gray toward 1 for highly saturated colors.
			double F = Math.Sqrt(c1pow4 / (c1pow4 + 1900));
			// The hue interval 164..345 degrees picks one of the two T weightings. Both ends are
			// inclusive.
			if (aC >= 164 && aC <= 345)
			{
				T = 0.56f + 0.2f * Math.Abs(Math.Cos((aC + 168) * (2 * Math.PI) / 360f));
			}
			else
			{
				T = 0.36f + 0.4f * Math.Abs(Math.Cos((aC + 35) * (2 * Math.PI) / 360f));
			}

			double F1 = T;

			// Below L = 16 the lightness weight is the fixed 0.511 instead of the rational
			// expression.
			double S1 = L0 < 16 ? 0.511f : (0.040975f * L0 / (1 + 0.01765f * L0));
			double S2 = 0.0638f * aC1 / (1 + 0.0131f * aC1) + 0.638f;
			double S3 = S2 * (F * F1 + 1 - F);

			// l and c divide the lightness and chroma terms. A zero for either makes that term
			// infinity, or NaN when its delta is also zero.
			return Math.Pow(DeltaL / (l * S1), 2) + DeltaC / Math.Pow(c * S2, 2) + DeltaH1 / Math.Pow(S3, 2);
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">The object to compare with the current instance.</param>
		/// <returns>true if obj and this instance are the same type and represent the same value; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TLabColor)) return false;
			return (((TLabColor)obj) == this);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			return HashCoder.GetHash(FL0.GetHashCode(), Fa0.GetHashCode(), Fb0.GetHashCode());
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified TLabColor structure.
		/// </summary>
		public static bool operator ==(TLabColor o1,TLabColor o2)
		{
			// Only the Lab values are compared. Because they are computed from the stored bytes,
			// colors built from equal bytes compare equal. GetHashCode uses the same three fields,
			// which keeps it consistent with ==.
			return (o1.FL0== o2.FL0 && o1.Fa0 == o2.Fa0 && o1.Fb0 == o2.Fb0);
		}

		/// <summary>
		/// Returns a value indicating whether this instance is not equal to a specified TLabColor structure.
		/// </summary>
		public static bool operator !=(TLabColor o1,TLabColor o2)
		{
			return (o1 == o2) == false;
		}

		/// <summary>
		///  Returns a value indicating whether this instance is greater than a specified TLabColor structure.
		/// </summary>
		public static bool operator >(TLabColor o1, TLabColor o2)
		{
			return (o1.CompareTo(o2) > 0);
		}

		/// <summary>
		/// Returns a value indicating whether this instance is less than a specified TLabColor structure.
		/// </summary>
		public static bool operator <(TLabColor o1, TLabColor o2)
		{
			return (o1.CompareTo(o2) < 0);
		}

		/// <summary>
		/// Compares this instance to a specified object and returns an integer that indicates whether this instance is less than, equal to, or greater than the specified object.
		/// </summary>
		public int CompareTo(object obj)
		{
			// A null or any other type always sorts before this instance.
			if (!(obj is TLabColor)) return 1;
			TLabColor anotherColor = (TLabColor)obj;
			// Ordering is by L, then a, then b, so lighter colors sort after darker ones whatever
			// their hue.
			int res = FL0.CompareTo(anotherColor.FL0);

			if (res != 0) return res;

			res = Fa0.CompareTo(anotherColor.Fa0);

			if (res != 0) return res;

			res = Fb0.CompareTo(anotherColor.Fb0);
	
			if (res != 0) return res;

			return 0;
		}
		#endregion
	}
}    
#pragma warning restore 1591
