using System;
using System.Linq;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents the coordinate of a point in a physical space. The value may be internally stored in EMU (English Metric Units).
	/// </summary>
	public struct TDrawingCoordinate: IComparable
	{

		#region Public Constants

		/// <summary>
		/// Multiply by this number to convert from cm to EMU.
		/// </summary>
		public const double CmToEmu = 360000d;
		/// <summary>
		/// Multiply by this number to convert from inches to EMU.
		/// </summary>
		public const double InchesToEmu = 914400d;
		/// <summary>
		/// Multiply by this number to convert from points to EMU.
		/// </summary>
		public const double PointsToEmu = 12700d;
		/// <summary>
		/// Multiply by this number to convert from pc to EMU.
		/// </summary>
		public const double PcToEmu = 152400d;
		/// <summary>
		/// Multiply by this number to convert from pi to EMU.
		/// </summary>
		public const double PiToEmu = 152400d;


		#endregion
	
		private readonly long FEmu;

		private TDrawingCoordinate(double aMeasure, TDrawingUnit DrawingUnit)
		{
			switch (DrawingUnit)
			{
				case TDrawingUnit.emu:
					// checked makes a value too large for a long throw OverflowException instead
					// of wrapping silently.
					FEmu = checked((long)Math.Round(aMeasure));
					break;
				case TDrawingUnit.cm:
					FEmu = checked((long)Math.Round(aMeasure * CmToEmu));
					break;
				case TDrawingUnit.mm:
					// Each mm is a tenth of CmToEmu, so 1 mm gives 36000 EMU.
					FEmu = checked((long)Math.Round(aMeasure * CmToEmu / 10));
					break;
				case TDrawingUnit.inches:
					FEmu = checked((long)Math.Round(aMeasure * InchesToEmu));
					break;
				case TDrawingUnit.pt:
					FEmu = checked((long)Math.Round(aMeasure * PointsToEmu));
					break;
				case TDrawingUnit.pc:
					FEmu = checked((long)Math.Round(aMeasure * PcToEmu));
					break;
				case TDrawingUnit.pi:
					FEmu = checked((long)Math.Round(aMeasure * PiToEmu));
					break;
				// If ThrowException returns normally, the coordinate still ends at 0 because a
				// struct must assign every field.
				default:
					FlxMessages.ThrowException(FlxErr.ErrInternal);
					FEmu = 0;
					break;
			}
		}

		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class. 
		/// </summary>
		/// <param name="aEmu"></param>
		public TDrawingCoordinate(long aEmu)
		{
			FEmu = aEmu;
		}

		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class from a measurement in cm.
		/// </summary>
		public static TDrawingCoordinate FromCm(double p)
		{
			return new TDrawingCoordinate(p, TDrawingUnit.cm);
		}

		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class from a measurement in mm.
		/// </summary>
		public static TDrawingCoordinate FromMm(double p)
		{
			return new TDrawingCoordinate(p, TDrawingUnit.mm);
		}


		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class from a measurement in inches.
		/// </summary>
		public static TDrawingCoordinate FromInches(double p)
		{
			return new TDrawingCoordinate(p, TDrawingUnit.inches);
		}

		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class from a measurement in points.
		/// </summary>
		public static TDrawingCoordinate FromPoints(double p)
		{
			return new TDrawingCoordinate(p, TDrawingUnit.pt);
		}

		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class from a measurement in pixels.
		/// </summary>
		internal static TDrawingCoordinate FromPixels(double p)
		{
			// Pixels are taken at 96 per inch: 96 px is 1 inch, or 914400 EMU.
			return new TDrawingCoordinate(p / 96, TDrawingUnit.inches);
		}

		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class from a measurement in pi.
		/// </summary>
		internal static TDrawingCoordinate FromPi(double p)
		{
			return new TDrawingCoordinate(p, TDrawingUnit.pi);
		}

		/// <summary>
		/// Creates a new instance of a TDrawingCoordinate class from a measurement in pc.
		/// </summary>
		internal static TDrawingCoordinate FromPc(double p)
		{
			return new TDrawingCoordinate(p, TDrawingUnit.pc);
		}

		/// <summary>
		/// Returns the measurement in EMU.
		/// </summary>
		public long Emu
		{
			get
			{
				return FEmu;
			}
		}

		/// <summary>
		/// Returns the measurement in cm.
		/// </summary>
		public double Cm
		{
			get
			{
				// All readings divide the stored integer EMU, so any rounding happened once, at
				// construction.
				return FEmu / CmToEmu;
			}
		}

		/// <summary>
		/// Returns the measurement in inches.
		/// </summary>
		public double Inches
		{
			get
			{
				return FEmu / InchesToEmu;
			}
		}

		/// <summary>
		/// Returns the measurement in points.
		/// </summary>
		public double Points
		{
			get
			{
				return FEmu / PointsToEmu;
			}
		}
		
		/// <summary>
		/// Returns the measurement in pixels.
		/// </summary>
		public double Pixels
		{
			get
			{
				// Divides first and then scales: 9525 EMU gives 1 pixel.
				return FEmu / InchesToEmu * 96;
			}
		}

		/// <summary>
        /// Compares this structure with another.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingCoordinate)) return false;
			return (TDrawingCoordinate)obj == this;
		}

		/// <summary>
		/// Gets the hash code of the structure.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash is taken from FEmu alone, the same value that == compares.
			return FEmu.GetHashCode();
		}

		/// <summary>
		/// Compares two structures for equality.
		/// </summary>
		public static bool operator ==(TDrawingCoordinate b1, TDrawingCoordinate b2) 
		{
			return b1.FEmu == b2.FEmu;
		}

		/// <summary>
		/// Compares two structures for inequality.
		/// </summary>
		public static bool operator !=(TDrawingCoordinate b1, TDrawingCoordinate b2) 
		{
			return (b1==b2) == false;
		}

		/// <summary>
		/// Converts the object to a string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Always printed in cm, whatever unit the value was built from.
			return Cm.ToString() + "cm";
		}

		#region IComparable Members

		/// <summary>
		/// Compares two coordinates.
		/// </summary>
		public int CompareTo(object obj)
		{
			// Anything that is not a coordinate, null included, sorts before this one.
			if (!(obj is TDrawingCoordinate)) return 1;
			TDrawingCoordinate o2 = (TDrawingCoordinate)obj;

			int i;
			i = FEmu.CompareTo(o2.FEmu);
			if (i != 0) return i;
			return 0;
		}

		#endregion
	}
}
