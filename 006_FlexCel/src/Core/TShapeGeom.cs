/*
 * Models a custom shape geometry as lists of adjust values, guides, adjust handles and connection
 * sites, an optional text rectangle, and paths whose drawing actions (move, line, arc, cubic and
 * quadratic Bezier) take their coordinates from TShapeGuide objects. Copying goes top-down:
 * TShapeGeom.Clone creates the new geometry first and hands it as the target to the Clone of every
 * guide, handle, connection, path, action and point. Paths, actions and points compare by value,
 * element by element and in order, so two separately built geometries with the same drawing steps
 * are equal.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Core
{
	//see 20.1.9.11 custGeom
	internal class TShapeGeom
	{
		private readonly string FName;

		internal readonly TShapeGuideList AvList; //Adjust Value List (2)
		internal readonly TShapeGuideList GdList; //Shape Guide List (3)
		internal readonly TShapeAdjustHandleList AhList; //Shape Adjust Handle List (4). Handles are allways written in the same order, so we can just read and write a list.
		internal readonly TShapeConnectionList ConnList; //Shape Connection Site List (5). Same as AhList
		/// <summary>
		/// Not readonly and starts as null, so code that reads it must allow for a geometry with no
		/// text rectangle.
		/// </summary>
		internal TShapeTextRect TextRect; //(6)  limited to one box.
		internal readonly TShapePathList PathList; //Shape Path list (7)

		/// <summary>
		/// Every list starts empty and TextRect stays null; the caller fills them after
		/// construction.
		/// </summary>
		public TShapeGeom(string aName)
		{
			FName = aName;
			AvList = new TShapeGuideList();
			GdList = new TShapeGuideList();
			AhList = new TShapeAdjustHandleList();
			ConnList = new TShapeConnectionList();
			PathList = new TShapePathList();
		}

		public string Name { get { return FName; } }

		/// <summary>
		/// Passing the geometry's own AvList makes the reference check in the overload below false,
		/// so no adjust value is replaced and the copy is exact.
		/// </summary>
		internal TShapeGeom Clone()
		{
			return Clone(AvList);
		}

		/// <summary>
		/// The result always keeps this geometry's adjust value names and order; NewAv only
		/// supplies replacement values for names that already exist here. Guides in NewAv with no
		/// match here are ignored.
		/// </summary>
		internal TShapeGeom Clone(TShapeGuideList NewAv)
		{
			TShapeGeom ret = new TShapeGeom(Name);
			foreach (TShapeGuide s in AvList)
			{
				TShapeGuide tgt = s;
				// This compares list references, not contents, so even an equal but separate list
				// goes through the name lookup.
				if (AvList != NewAv)
				{
					// Example: if AvList holds adj1 and adj2 and NewAv holds only adj2, the copy
					// gets adj1 from this geometry and adj2 from NewAv.
					TShapeGuide target = FindGuide(NewAv, s.Name);
					if (target != null) tgt = target;					
				}
				ret.AvList.Add(tgt.Clone(ret));
			}

			foreach (TShapeGuide s in GdList)
			{
				ret.GdList.Add(s.Clone(ret));
			}

			foreach (TShapeAdjustHandle s in AhList)
			{
				ret.AhList.Add(s.Clone(ret));
			}

			foreach (TShapeConnection s in ConnList)
			{
				ret.ConnList.Add(s.Clone(ret));
			}

			// A missing text rectangle stays null in the copy instead of being created.
			if (TextRect != null) ret.TextRect = TextRect.Clone(ret);

			foreach (TShapePath s in PathList)
			{
				ret.PathList.Add(s.Clone(ret));
			}
			return ret;
		}

		private static TShapeGuide FindGuide(TShapeGuideList GuideList, string GuideName)
		{
			// A guide with a null name never matches, so the caller keeps its own guide.
			if (GuideName == null) return null;
			foreach (TShapeGuide s in GuideList)
			{
				if (s.Name == GuideName) return s;
			}
			return null;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Only the name and the paths feed the hash; the guide, handle and connection lists
			// are left out.
			return HashCoder.GetHashObj(Name, PathList);
		}
	}

	internal class TShapePathList: List<TShapePath>
	{
		/// <summary>
		/// Compares two shape paths.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Two lists are equal only when they have the same count and each pair of paths at the
			// same index is equal, so order matters.
			TShapePathList l = obj as TShapePathList;
			if (l == null) return false;
			if (l.Count != Count) return false;
			for (int i = 0; i < Count; i++)
			{
				if (!Equals(this[i], l[i])) return false;
			}
			return true;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			//GetHashCode is redefined so Equals can be implemented.
			return base.GetHashCode();
		}
	}

	//see 20.1.9.11 path
	internal class TShapePath
	{
		internal bool ExtrusionOk;
		internal TPathFillMode PathFill;
		internal bool PathStroke;
		internal int Width;
		internal int Height;

		internal List<TShapeAction> Actions;

		public TShapePath()
		{
			Actions = new List<TShapeAction>();
		}

		/// <summary>
		/// Compares two shape paths.
		/// </summary>
		public override bool Equals(object obj)
		{
			TShapePath p = obj as TShapePath;
			if (p == null) return false;
			if (ExtrusionOk != p.ExtrusionOk
				|| PathFill != p.PathFill
				|| PathStroke != p.PathStroke
				|| Width != p.Width
				|| Height != p.Height) return false;

			// Actions are compared in order, so the same steps in a different sequence make the
			// paths unequal.
			if (Actions.Count != p.Actions.Count) return false;
			for(int i = 0; i < Actions.Count;i++)
			{
				if (!Equals(Actions[i], p.Actions[i])) return false;
			}
			return true;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			//GetHashCode is redefined so Equals can be implemented.
			return HashCoder.GetHashObj(ExtrusionOk, PathFill, PathStroke, Width, Height, Actions);
		}

		public TShapePath Clone(TShapeGeom TargetShape)
		{
			TShapePath ret = new TShapePath();
			ret.ExtrusionOk = ExtrusionOk;
			ret.PathFill = PathFill;
			ret.PathStroke = PathStroke;
			ret.Width = Width;
			ret.Height = Height;
			// Each action is cloned against the target geometry rather than copied by reference.
			if (Actions != null)
				foreach (TShapeAction a in Actions)
					ret.Actions.Add(a.Clone(TargetShape));
			return ret;
		}
	}

	/// <summary>
	/// Each subclass sets ActionType in its constructor; the Bezier base class uses it to tell
	/// cubic from quadratic actions.
	/// </summary>
	internal abstract class TShapeAction
	{
		internal TShapeActionType ActionType;

		public abstract TShapeAction Clone(TShapeGeom TargetShape);
	}

	internal class TShapeActionMoveTo : TShapeAction
	{
		//see 20.1.9.11 moveTo, lnTo
		internal TShapePoint Target;

		internal TShapeActionMoveTo(TShapePoint aTarget)
		{
			ActionType = TShapeActionType.MoveTo;
			Target = aTarget;
		}

        /// <summary>
        /// Equality depends only on the target point and uses the TShapePoint == operator.
        /// </summary>
        public override bool Equals(object obj)
        {
			TShapeActionMoveTo other = obj as TShapeActionMoveTo;
			if (other == null) return false;
			return other.Target == Target;
		}

        public override int GetHashCode()
        {
			return HashCoder.GetHashObj(Target);
        }

        public override TShapeAction Clone(TShapeGeom TargetShape)
        {
			return new TShapeActionMoveTo(Target.Clone(TargetShape));
        }
    }

	internal class TShapeActionLineTo : TShapeAction
	{
		//see 20.1.9.11 moveTo, lnTo
		internal TShapePoint Target;

		internal TShapeActionLineTo(TShapePoint aTarget)
		{
			ActionType = TShapeActionType.LineTo;
			Target = aTarget;
		}

        public override bool Equals(object obj)
        {
			TShapeActionLineTo other = obj as TShapeActionLineTo;
			if (other == null) return false;
			return other.Target == Target;
        }

        public override int GetHashCode()
        {
			return HashCoder.GetHashObj(Target);
		}

        public override TShapeAction Clone(TShapeGeom TargetShape)
        {
			return new TShapeActionLineTo(Target.Clone(TargetShape));
		}
    }

	internal class TShapeActionArcTo : TShapeAction
	{
		//see 20.1.9.11 arcTo

		internal TShapeGuide HeightRadius;
		internal TShapeGuide WidthRadius;

		internal TShapeGuide StartAngle;

		internal TShapeGuide SwingAngle;
		
	
		internal TShapeActionArcTo()
		{
			ActionType = TShapeActionType.ArcTo;
		}

        /// <summary>
        /// The static object.Equals is used so that two null guides count as equal and a null
        /// against a non-null guide counts as unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
			TShapeActionArcTo other = obj as TShapeActionArcTo;
			if (other == null) return false;
			if (!Equals(HeightRadius, other.HeightRadius)) return false;
			if (!Equals(WidthRadius, other.WidthRadius)) return false;
			if (!Equals(StartAngle, other.StartAngle)) return false;
			if (!Equals(SwingAngle, other.SwingAngle)) return false;
			return true;
		}

        public override int GetHashCode()
        {
			return HashCoder.GetHashObj(HeightRadius, WidthRadius, StartAngle, SwingAngle);
		}

        /// <summary>
        /// Guides that are null stay null in the copy, so an arc may be cloned even when only some
        /// of its parameters are set.
        /// </summary>
        public override TShapeAction Clone(TShapeGeom TargetShape)
        {
			TShapeActionArcTo ret = new TShapeActionArcTo();
			if (HeightRadius != null) ret.HeightRadius = HeightRadius.Clone(TargetShape);
			if (WidthRadius != null) ret.WidthRadius = WidthRadius.Clone(TargetShape);
			if (StartAngle != null) ret.StartAngle = StartAngle.Clone(TargetShape);
			if (SwingAngle != null) ret.SwingAngle = SwingAngle.Clone(TargetShape);
			return ret;
		}
    }

	internal abstract class TShapeActionBezierTo : TShapeAction
	{
		//see 20.1.9.11 cubicBezTo, quadBezTo
		internal TShapePoint[] Target;

		internal TShapeActionBezierTo(TShapePoint[] aTarget)
		{
			Target = aTarget;
		}


        public override bool Equals(object obj)
        {
			TShapeActionBezierTo other = obj as TShapeActionBezierTo;
			// Cubic and quadratic actions share this method, so the ActionType check keeps a cubic
			// curve from equalling a quadratic one with the same points.
			if (other == null || ActionType != other.ActionType) return false;
			// A null target array equals only another null array, never an empty one.
			if (other.Target == null) return Target == null;
			if (Target == null) return false;
			if (Target.Length != other.Target.Length) return false;
			for (int i = 0; i < Target.Length; i++)
				if(Target[i] != other.Target[i]) return false;
			return true;
		}

        public override int GetHashCode()
        {
			return HashCoder.GetHashObj(Target);
        }

		/// <summary>
		/// When Target is null, Bez keeps the null array it was constructed with; otherwise it gets
		/// a new array of cloned points of the same length.
		/// </summary>
		internal TShapeActionBezierTo CloneTo(TShapeActionBezierTo Bez, TShapeGeom TargetShape)
		{
			if (Target != null)
			{
				Bez.Target = new TShapePoint[Target.Length];
				for (int i = 0; i < Target.Length; i++)
				{
					Bez.Target[i] = Target[i].Clone(TargetShape);
				}
			}
			return Bez;
		}
	}

	internal class TShapeActionCubicBezierTo : TShapeActionBezierTo
	{
		internal TShapeActionCubicBezierTo(TShapePoint[] aTarget): base(aTarget)
        {
			ActionType = TShapeActionType.CubicBezierTo;
		}

        public override TShapeAction Clone(TShapeGeom TargetShape)
        {
			// The constructor gets null so CloneTo can allocate and fill the point array itself.
			return CloneTo(new TShapeActionCubicBezierTo(null), TargetShape);
        }
    }

	internal class TShapeActionQuadBezierTo : TShapeActionBezierTo
	{
		internal TShapeActionQuadBezierTo(TShapePoint[] aTarget) : base(aTarget)
        {
			ActionType = TShapeActionType.QuadBezierTo;
		}

        public override TShapeAction Clone(TShapeGeom TargetShape)
        {
			return CloneTo(new TShapeActionQuadBezierTo(null), TargetShape);
        }
    }

	internal partial struct TShapePoint
    {
		internal TShapeGuide x;
		internal TShapeGuide y;

		internal TShapePoint(TShapeGuide ax, TShapeGuide ay)
        {
			x = ax;
			y = ay;
        }

		/// <summary>
		/// Starts from a default point, so a null coordinate stays null in the copy instead of
		/// being cloned.
		/// </summary>
		internal TShapePoint Clone(TShapeGeom TargetShape)
		{
			TShapePoint ret = new TShapePoint();
			if (x != null) ret.x = x.Clone(TargetShape);
			if (y != null) ret.y = y.Clone(TargetShape);
			return ret;
		}
        public override bool Equals(object obj)
        {
			if (!(obj is TShapePoint)) return false;
            // Boxed values of other types return false before the unboxing cast, so the cast
            // cannot throw.
            return (TShapePoint)obj == this;
        }

        public static bool operator !=(TShapePoint o1, TShapePoint o2)
        {
            // Defined as the negation of ==, so the two operators always give opposite results.
            return o1 == o2 == false;
        }

		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(x, y);
		}
	}
}
