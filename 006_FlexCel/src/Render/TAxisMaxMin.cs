/*
 * Holds one axis scale as plain numbers: maximum, minimum, major and minor units, and the value
 * where the other axis crosses.
 */
namespace FlexCel.Render
{
	internal struct TAxisMaxMin
	{
		public double Max;
		public double Min;
		public double Major;
		public double Minor;
		public double CrossValue;
		
		public TAxisMaxMin(double aMax, double aMin, double aMajor, double aMinor, double aCrossValue)
		{
			Max = aMax;
			Min = aMin;
			Major = aMajor;
			Minor = aMinor;
			CrossValue = aCrossValue;
		}
	}

}
