/*
 * Deduplicates clipping regions for SVG output. TSVGClip holds a clip's type, style and point
 * arrays, with equality defined over those values. TSVGClipList stores each distinct clip once and
 * returns a numbered name built from its id prefix. Adding an equal clip again returns the name it
 * already got instead of storing a new entry. TSVGState pairs a nesting level with a transform
 * matrix.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.Render
{
	internal struct TSVGState
	{
		public int Level;
		public double[] Matrix;
		public TSVGState(int aLevel, double[] aMatrix)
		{
			Level = aLevel;
			Matrix = aMatrix;
		}

	}

	internal struct TSVGClip
	{
		public TSVGClipType ClipType;
		public TClippingStyle ClippingStyle;
		public TPointF[][] Points;

		public TSVGClip(TSVGClipType aClipType, TClippingStyle aClippingStyle, TPointF[][] aPoints)
		{
			ClipType = aClipType;
			ClippingStyle = aClippingStyle;
			Points = aPoints;
		}

		public static bool operator ==(TSVGClip a, TSVGClip b)
		{
			if (a.ClipType != b.ClipType) return false;
			if (a.ClippingStyle != b.ClippingStyle) return false;
			// Inner point arrays are compared by reference, so two clips count as equal only when
			// they share the very same inner arrays.
			if (a.Points.Length != b.Points.Length) return false;


			for (int i = 0; i < a.Points.Length; i++)
			{
				if (a.Points[i] != b.Points[i]) return false;
			}

			return true;
		}

		public static bool operator !=(TSVGClip a, TSVGClip b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is TSVGClip)) return false;
			return (TSVGClip)obj == this;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(HashCoder.GetHashObj(Points), (int)ClipType);
		}

	}

	internal class TSVGClipList
	{
		private readonly string IdPrefix;

		private readonly Dictionary<TSVGClip, int> ClipFinder = new Dictionary<TSVGClip, int>();
		private readonly List<TSVGClip> Clips = new List<TSVGClip>();

		internal TSVGClipList(string aIdPrefix)
		{
			if (aIdPrefix == null) IdPrefix = "";
			else IdPrefix = aIdPrefix;
		}

		internal string Add(TSVGClip clip)
		{
			int index;
			if (ClipFinder.TryGetValue(clip, out index)) return ClipName(index);

			Clips.Add(clip);
			// Stored numbers start at 1: the first clip gets number 1 and the name prefix plus
			// "cp1", so this[0] matches ClipName(1).
			ClipFinder[clip] = Clips.Count;
			return ClipName(Clips.Count);
		}


		public string ClipName(int index)
		{
			return  IdPrefix + "cp" + index.ToString("g");
		}

		public int Count
		{
			get
			{ 
				return Clips.Count;
			}
		}

		public TSVGClip this[int index]
		{
			get
			{
				return Clips[index];
			}
		}

	}

}
