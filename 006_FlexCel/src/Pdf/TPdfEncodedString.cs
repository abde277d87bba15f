/*
 * Holds text already encoded to font bytes, split into segments. Each segment carries its bytes
 * and em-based metrics: placement offsets, plus expected width and height and the adjustments
 * applied to them. A string built from one byte array has a single segment with only its expected
 * width set.
 */
using System.Collections.Generic;

namespace FlexCel.Pdf
{
	internal struct TPdfEncodedStringSegment
	{
		public readonly byte[] Data;
		public readonly double XPlacementEm;
		public readonly double YPlacementEm;
        public readonly double ExpectedWidthEm;
		public readonly double DeltaWidthEm;
        public readonly double ExpectedHeightEm;
        public readonly double DeltaHeightEm;

        public TPdfEncodedStringSegment(byte[] aData, double aExpectedWidthEm)
		{
			Data = aData;
			XPlacementEm = 0;
			YPlacementEm = 0;
			ExpectedWidthEm = aExpectedWidthEm;
			DeltaWidthEm = 0;
            ExpectedHeightEm = 0;
            DeltaHeightEm = 0;
		}

        public TPdfEncodedStringSegment(byte[] aData, double aXPlacementEm, double aYPlacementEm, 
            double aExpectedWidthEm, double aDeltaWidthEm, double aExpectedHeightEm, double aDeltaHeightEm)
		{
			Data = aData;
			XPlacementEm = aXPlacementEm;
			YPlacementEm = aYPlacementEm;
			ExpectedWidthEm = aExpectedWidthEm;
			DeltaWidthEm = aDeltaWidthEm;
		    ExpectedHeightEm = aExpectedHeightEm;
		    DeltaHeightEm = aDeltaHeightEm;
		}

		/// <summary>
		/// Width after adjustment: expected 0.5 em with delta -0.05 em gives 0.45 em.
		/// </summary>
		public double ActualWidthEm { get { return ExpectedWidthEm + DeltaWidthEm; } }

        public double ActualHeightEm { get { return ExpectedHeightEm + DeltaHeightEm; } }
    }

	internal class TPdfEncodedString
	{

		/// <summary>
		/// Only the list reference is readonly, so segments can still be added after construction.
		/// </summary>
		public readonly List<TPdfEncodedStringSegment> Segments;

		public TPdfEncodedString()
		{
			Segments = new List<TPdfEncodedStringSegment>();
		}

		public TPdfEncodedString(byte[] aData, double ExpectedWidthEm)
		{
			Segments = new List<TPdfEncodedStringSegment>(2);
			Segments.Add(new TPdfEncodedStringSegment(aData, ExpectedWidthEm));
		}
	}
}
