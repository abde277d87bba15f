using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
	#region Effects

	/// <summary>
	/// The glow effect causes an object to appear to be outlined in a color and blurred.
	/// </summary>
	public class TGlowEffect: TDrawingEffect, IComparable, IComparable<TGlowEffect>
	{
		private readonly TDrawingColor FGlowColor;
		private readonly long FRadius;

		public TGlowEffect(TDrawingColor aGlowColor, long aRadius)
		{
			FGlowColor = aGlowColor;
			FRadius = aRadius;
		}

		/// <summary>
		/// Color of the glow.
		/// </summary>
		public TDrawingColor GlowColor
		{
			get { return FGlowColor; }
		}

		/// <summary>
		/// Radius of the glow.
		/// </summary>
		public long Radius
		{
			get { return FRadius; }
		}

		public TGlowEffect Clone()
		{
			TGlowEffect clone = new TGlowEffect(GlowColor, Radius);
			return clone;
		}

		/// <summary>
		/// Compares this instance with an object
		/// </summary>
		/// <param name="other">An object to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(object other)
		{
			// A null or an object of another type becomes null through the cast and compares as
			// greater, so Equals returns false for it.
			return CompareTo(other as TGlowEffect);
		}

		/// <summary>
		/// Compares this instance with another
		/// </summary>
		/// <param name="other">A TGlowEffect to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(TGlowEffect other)
		{
			// Reference equality is checked first so that comparing an instance with itself skips
			// the field comparison.
			if (this == other) return 0;
			if (other == null) return 1;
			int result;

			// Fields are compared in a fixed order, and the first difference decides the result;
			// the glow color must not be null, or this call throws.
			result = GlowColor.CompareTo(other.GlowColor);
			if (result != 0) return result;
			
			result = Radius.CompareTo(other.Radius);
			if (result != 0) return result;
				
			return 0;
		}

		protected bool Equals(TGlowEffect other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			// The hash combines the same fields that CompareTo uses, so instances that compare
			// equal also hash equal and can share one entry in a hash table.
			return HashCoder.GetHash(GlowColor.GetHashCode(), Radius.GetHashCode());
		}
	}
	/// <summary>
	/// The inner shadow effect causes an object to appear to be recessed from the background via a shadow contained within the object.
	/// </summary>
	public class TInnerShadowEffect: TDrawingEffect, IComparable, IComparable<TInnerShadowEffect>
	{
		private readonly TDrawingColor FShadowColor;
		private readonly long FBlurRadius;
		private readonly long FDistance;
		private readonly double FDirection;

		public TInnerShadowEffect(TDrawingColor aShadowColor, long aBlurRadius, long aDistance, double aDirection)
		{
			FShadowColor = aShadowColor;
			FBlurRadius = aBlurRadius;
			FDistance = aDistance;
			FDirection = aDirection;
		}

		/// <summary>
		/// Color of the shadow.
		/// </summary>
		public TDrawingColor ShadowColor
		{
			get { return FShadowColor; }
		}
		/// <summary>
		/// Blur radius of the shadow.
		/// </summary>
		public long BlurRadius
		{
			get { return FBlurRadius; }
		}
		/// <summary>
		/// Distance of the shadow from the object.
		/// </summary>
		public long Distance
		{
			get { return FDistance; }
		}
		/// <summary>
		/// Direction in which the shadow is offset.
		/// </summary>
		public double Direction
		{
			get { return FDirection; }
		}

		public TInnerShadowEffect Clone()
		{
			TInnerShadowEffect clone = new TInnerShadowEffect(ShadowColor, BlurRadius, Distance, Direction);
			return clone;
		}

		/// <summary>
		/// Compares this instance with an object
		/// </summary>
		/// <param name="other">An object to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(object other)
		{
			return CompareTo(other as TInnerShadowEffect);
		}

		/// <summary>
		/// Compares this instance with another
		/// </summary>
		/// <param name="other">A TInnerShadowEffect to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(TInnerShadowEffect other)
		{
			if (this == other) return 0;
			if (other == null) return 1;
			int result;

			// Field order sets the sort priority: color first, then blur radius, distance and
			// direction.
			result = ShadowColor.CompareTo(other.ShadowColor);
			if (result != 0) return result;
			
			result = BlurRadius.CompareTo(other.BlurRadius);
			if (result != 0) return result;
			
			result = Distance.CompareTo(other.Distance);
			if (result != 0) return result;
			
			// Doubles are compared with CompareTo, so NaN equals NaN here and sorts below every
			// other number, unlike the == operator.
			result = Direction.CompareTo(other.Direction);
			if (result != 0) return result;
				
			return 0;
		}

		protected bool Equals(TInnerShadowEffect other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(ShadowColor.GetHashCode(), BlurRadius.GetHashCode(), Distance.GetHashCode(), Direction.GetHashCode());
		}
	}
	/// <summary>
	/// The outer shadow effect causes an object to appear to be behind the object.
	/// </summary>
	public class TOuterShadowEffect: TDrawingEffect, IComparable, IComparable<TOuterShadowEffect>
	{
		private readonly TDrawingColor FShadowColor;
		private readonly long FBlurRadius;
		private readonly long FDistance;
		private readonly double FDirection;
		private readonly double FHorizontalScalingFactor;
		private readonly double FVerticalScalingFactor;
		private readonly double FHorizontalSkew;
		private readonly double FVerticalSkew;
		private readonly TDrawingRectAlign FShadowAlignment;
		private readonly bool FRotateWithShape;

		public TOuterShadowEffect(TDrawingColor aShadowColor, long aBlurRadius, long aDistance, double aDirection, double aHorizontalScalingFactor, double aVerticalScalingFactor, double aHorizontalSkew, double aVerticalSkew, TDrawingRectAlign aShadowAlignment, bool aRotateWithShape)
		{
			FShadowColor = aShadowColor;
			FBlurRadius = aBlurRadius;
			FDistance = aDistance;
			FDirection = aDirection;
			FHorizontalScalingFactor = aHorizontalScalingFactor;
			FVerticalScalingFactor = aVerticalScalingFactor;
			FHorizontalSkew = aHorizontalSkew;
			FVerticalSkew = aVerticalSkew;
			FShadowAlignment = aShadowAlignment;
			FRotateWithShape = aRotateWithShape;
		}

		/// <summary>
		/// Color of the shadow.
		/// </summary>
		public TDrawingColor ShadowColor
		{
			get { return FShadowColor; }
		}
		/// <summary>
		/// Blur radius of the shadow.
		/// </summary>
		public long BlurRadius
		{
			get { return FBlurRadius; }
		}
		/// <summary>
		/// Distance of the shadow from the object.
		/// </summary>
		public long Distance
		{
			get { return FDistance; }
		}
		/// <summary>
		/// Direction in which the shadow is offset.
		/// </summary>
		public double Direction
		{
			get { return FDirection; }
		}
		/// <summary>
		/// Horizontal scaling factor of the shadow.
		/// </summary>
		public double HorizontalScalingFactor
		{
			get { return FHorizontalScalingFactor; }
		}
		/// <summary>
		/// Vertical scaling factor of the shadow.
		/// </summary>
		public double VerticalScalingFactor
		{
			get { return FVerticalScalingFactor; }
		}
		/// <summary>
		/// Horizontal skew of the shadow.
		/// </summary>
		public double HorizontalSkew
		{
			get { return FHorizontalSkew; }
		}
		/// <summary>
		/// Vertical skew of the shadow.
		/// </summary>
		public double VerticalSkew
		{
			get { return FVerticalSkew; }
		}
		/// <summary>
		/// Alignment of the shadow.
		/// </summary>
		public TDrawingRectAlign ShadowAlignment
		{
			get { return FShadowAlignment; }
		}
		/// <summary>
		/// Specifies whether the shadow should rotate with the shape.
		/// </summary>
		public bool RotateWithShape
		{
			get { return FRotateWithShape; }
		}

		public TOuterShadowEffect Clone()
		{
			TOuterShadowEffect clone = new TOuterShadowEffect(ShadowColor, BlurRadius, Distance, Direction, HorizontalScalingFactor, VerticalScalingFactor, HorizontalSkew, VerticalSkew, ShadowAlignment, RotateWithShape);
			return clone;
		}

		/// <summary>
		/// Compares this instance with an object
		/// </summary>
		/// <param name="other">An object to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(object other)
		{
			return CompareTo(other as TOuterShadowEffect);
		}

		/// <summary>
		/// Compares this instance with another
		/// </summary>
		/// <param name="other">A TOuterShadowEffect to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(TOuterShadowEffect other)
		{
			if (this == other) return 0;
			if (other == null) return 1;
			int result;

			// All ten fields take part, so two shadows that differ only in alignment or rotation
			// are distinct formats.
			result = ShadowColor.CompareTo(other.ShadowColor);
			if (result != 0) return result;

			result = BlurRadius.CompareTo(other.BlurRadius);
			if (result != 0) return result;

			result = Distance.CompareTo(other.Distance);
			if (result != 0) return result;

			result = Direction.CompareTo(other.Direction);
			if (result != 0) return result;

			result = HorizontalScalingFactor.CompareTo(other.HorizontalScalingFactor);
			if (result != 0) return result;

			result = VerticalScalingFactor.CompareTo(other.VerticalScalingFactor);
			if (result != 0) return result;

			result = HorizontalSkew.CompareTo(other.HorizontalSkew);
			if (result != 0) return result;

			result = VerticalSkew.CompareTo(other.VerticalSkew);
			if (result != 0) return result;

			result = ShadowAlignment.CompareTo(other.ShadowAlignment);
			if (result != 0) return result;

			result = RotateWithShape.CompareTo(other.RotateWithShape);
			if (result != 0) return result;

			return 0;
		}

		protected bool Equals(TOuterShadowEffect other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			// Enums are cast to int for hashing, which keeps the value stable across runs.
			return HashCoder.GetHash(ShadowColor.GetHashCode(), BlurRadius.GetHashCode(), Distance.GetHashCode(), Direction.GetHashCode(), HorizontalScalingFactor.GetHashCode(), VerticalScalingFactor.GetHashCode(), HorizontalSkew.GetHashCode(), VerticalSkew.GetHashCode(), (int)ShadowAlignment, RotateWithShape.GetHashCode());
		}
	}
	/// <summary>
	/// The preset shadow effect causes an object to appear to have a shadow to a predefined specifications.
	/// </summary>
	public class TPresetShadowEffect: TDrawingEffect, IComparable<TPresetShadowEffect>, IComparable
	{
		private readonly TDrawingColor FShadowColor;
		private readonly TPresetShadowEffectType FShadowType;
		private readonly long FDistance;
		private readonly double FDirection;

		public TPresetShadowEffect(TDrawingColor aShadowColor, TPresetShadowEffectType aShadowType, long aDistance, double aDirection)
		{
			FShadowColor = aShadowColor;
			FShadowType = aShadowType;
			FDistance = aDistance;
			FDirection = aDirection;
		}

		public TDrawingColor ShadowColor
		{
			get
			{
				return FShadowColor;
			}
		}

		public TPresetShadowEffectType ShadowType
		{
			get
			{
				return FShadowType;
			}
		}

		public long Distance
		{
			get { return FDistance; }
		}

		public double Direction
		{
			get { return FDirection; }
		}

		public TPresetShadowEffect Clone()
		{
			TPresetShadowEffect clone = new TPresetShadowEffect(ShadowColor, ShadowType, Distance, Direction);
			return clone;
		}

		/// <summary>
		/// Compares this instance with an object
		/// </summary>
		/// <param name="other">An object to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(object other)
		{
			return CompareTo(other as TPresetShadowEffect);
		}

		/// <summary>
		/// Compares this instance with another
		/// </summary>
		/// <param name="other">A TPresetShadowEffect to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(TPresetShadowEffect other)
		{
			if (this == other) return 0;
			if (other == null) return 1;
			int result;

			result = ShadowColor.CompareTo(other.ShadowColor);
			if (result != 0) return result;

			// Enum CompareTo orders by the underlying numeric value of the preset type.
			result = ShadowType.CompareTo(other.ShadowType);
			if (result != 0) return result;

			result = Distance.CompareTo(other.Distance);
			if (result != 0) return result;

			result = Direction.CompareTo(other.Direction);
			if (result != 0) return result;

			return 0;
		}

		protected bool Equals(TPresetShadowEffect other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(ShadowColor.GetHashCode(), (int)ShadowType, Distance.GetHashCode(), Direction.GetHashCode());
		}
	}
	/// <summary>
	/// The reflection effect causes an object to appear to be reflected on a surface.
	/// </summary>
	public class TReflectionEffect: TDrawingEffect, IComparable<TReflectionEffect>, IComparable
	{
		private readonly long FBlurRadius;
		private readonly double FStartAlpha;
		private readonly double FStartPos;
		private readonly double FEndAlpha;
		private readonly double FEndPos;
		private readonly long FDistance;
		private readonly double FDirection;
		private readonly double FFadeDirection;
		private readonly double FHorizontalScalingFactor;
		private readonly double FVerticalScalingFactor;
		private readonly double FHorizontalSkew;
		private readonly double FVerticalSkew;
		private readonly TDrawingRectAlign FShadowAlignment;
		private readonly bool FRotateWithShape;

		public TReflectionEffect(long aBlurRadius, double aStartAlpha, double aStartPos, double aEndAlpha, double aEndPos, long aDistance, double aDirection, double aFadeDirection, double aHorizontalScalingFactor, double aVerticalScalingFactor, double aHorizontalSkew, double aVerticalSkew, TDrawingRectAlign aShadowAlignment, bool aRotateWithShape)
		{
			FBlurRadius = aBlurRadius;
			FStartAlpha = aStartAlpha;
			FStartPos = aStartPos;
			FEndAlpha = aEndAlpha;
			FEndPos = aEndPos;
			FDistance = aDistance;
			FDirection = aDirection;
			FFadeDirection = aFadeDirection;
			FHorizontalScalingFactor = aHorizontalScalingFactor;
			FVerticalScalingFactor = aVerticalScalingFactor;
			FHorizontalSkew = aHorizontalSkew;
			FVerticalSkew = aVerticalSkew;
			FShadowAlignment = aShadowAlignment;
			FRotateWithShape = aRotateWithShape;
		}

		public long BlurRadius
		{
			get
			{
				return FBlurRadius;
			}
		}

		public double StartAlpha
		{
			get
			{
				return FStartAlpha;
			}
		}

		public double StartPos
		{
			get { return FStartPos; }
		}

		public double EndAlpha
		{
			get { return FEndAlpha; }
		}

		public double EndPos
		{
			get { return FEndPos; }
		}

		public long Distance
		{
			get { return FDistance; }
		}

		public double Direction
		{
			get { return FDirection; }
		}

		public double FadeDirection
		{
			get { return FFadeDirection; }
		}

		public double HorizontalScalingFactor
		{
			get { return FHorizontalScalingFactor; }
		}

		public double VerticalScalingFactor
		{
			get { return FVerticalScalingFactor; }
		}

		public double HorizontalSkew
		{
			get { return FHorizontalSkew; }
		}

		public double VerticalSkew
		{
			get { return FVerticalSkew; }
		}

		public TDrawingRectAlign ShadowAlignment
		{
			get { return FShadowAlignment; }
		}

		public bool RotateWithShape
		{
			get { return FRotateWithShape; }
		}

		public TReflectionEffect Clone()
		{
			TReflectionEffect clone = new TReflectionEffect(BlurRadius, StartAlpha, StartPos, EndAlpha, EndPos, Distance, Direction, FadeDirection, HorizontalScalingFactor, VerticalScalingFactor, HorizontalSkew, VerticalSkew, ShadowAlignment, RotateWithShape);
			return clone;
		}
		
		/// <summary>
		/// Compares this instance with an object
		/// </summary>
		/// <param name="other">An object to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(object other)
		{
			return CompareTo(other as TReflectionEffect);
		}

		/// <summary>
		/// Compares this instance with another
		/// </summary>
		/// <param name="other">A TReflectionEffect to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(TReflectionEffect other)
		{
			// The reflection has no color, so comparison starts with the blur radius; every one of
			// the fourteen fields takes part.
			if (this == other) return 0;
			if (other == null) return 1;
			int result;

			result = BlurRadius.CompareTo(other.BlurRadius);
			if (result != 0) return result;

			result = StartAlpha.CompareTo(other.StartAlpha);
			if (result != 0) return result;

			result = StartPos.CompareTo(other.StartPos);
			if (result != 0) return result;

			result = EndAlpha.CompareTo(other.EndAlpha);
			if (result != 0) return result;

			result = EndPos.CompareTo(other.EndPos);
			if (result != 0) return result;

			result = Distance.CompareTo(other.Distance);
			if (result != 0) return result;

			result = Direction.CompareTo(other.Direction);
			if (result != 0) return result;

			result = FadeDirection.CompareTo(other.FadeDirection);
			if (result != 0) return result;

			result = HorizontalScalingFactor.CompareTo(other.HorizontalScalingFactor);
			if (result != 0) return result;

			result = VerticalScalingFactor.CompareTo(other.VerticalScalingFactor);
			if (result != 0) return result;

			result = HorizontalSkew.CompareTo(other.HorizontalSkew);
			if (result != 0) return result;

			result = VerticalSkew.CompareTo(other.VerticalSkew);
			if (result != 0) return result;

			result = ShadowAlignment.CompareTo(other.ShadowAlignment);
			if (result != 0) return result;

			result = RotateWithShape.CompareTo(other.RotateWithShape);
			if (result != 0) return result;

			return 0;
		}

		protected bool Equals(TReflectionEffect other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(BlurRadius.GetHashCode(), StartAlpha.GetHashCode(), StartPos.GetHashCode(), EndAlpha.GetHashCode(), EndPos.GetHashCode(), Distance.GetHashCode(), Direction.GetHashCode(), FadeDirection.GetHashCode(), HorizontalScalingFactor.GetHashCode(), VerticalScalingFactor.GetHashCode(), HorizontalSkew.GetHashCode(), VerticalSkew.GetHashCode(), (int)ShadowAlignment, RotateWithShape.GetHashCode());
		}
	}
	/// <summary>
	/// The soft edges effect causes the edges of an object to be blurred and softened.
	/// </summary>
	public class TSoftEdgesEffect: TDrawingEffect, IComparable, IComparable<TSoftEdgesEffect>
	{
		private readonly long FRadius;

		public TSoftEdgesEffect(long aRadius)
		{
			FRadius = aRadius;
		}

		/// <summary>
		/// Radius of the soft edges.
		/// </summary>
		public long Radius
		{
			get { return FRadius; }
		}
		
		public TSoftEdgesEffect Clone()
		{
			TSoftEdgesEffect clone = new TSoftEdgesEffect(Radius);
			return clone;
		}

		/// <summary>
		/// Compares this instance with an object
		/// </summary>
		/// <param name="other">An object to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(object other)
		{
			return CompareTo(other as TSoftEdgesEffect);
		}

		/// <summary>
		/// Compares this instance with another
		/// </summary>
		/// <param name="other">A TSoftEdgesEffect to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(TSoftEdgesEffect other)
		{
			if (this == other) return 0;
			if (other == null) return 1;
			int result;
			
			result = Radius.CompareTo(other.Radius);
			if (result != 0) return result;
				
			return 0;
		}

		protected bool Equals(TSoftEdgesEffect other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			// With one field, its hash is used directly; equal radii give equal hashes.
			return Radius.GetHashCode();
		}
	}
	/// <summary>
	/// The effect container effect allows defining an effect formatting block of multiple arbitrary effects defined within a block style.
	/// </summary>
	public class TEffectContainer: TDrawingEffect, IComparable, IComparable<TEffectContainer>
	{
		internal readonly string Xml;

		internal TEffectContainer(string aXml)
		{
			Xml = aXml;
		}

		public TEffectContainer Clone()
		{
			TEffectContainer clone = new TEffectContainer(Xml);
			return clone;
		}

		public int CompareTo(object other)
		{
			return CompareTo(other as TEffectContainer);
		}

		/// <summary>
		/// Ordering: a null other sorts before this, a null Xml sorts before any non-null Xml, and
		/// two non-null strings compare ordinally, so culture never affects the result.
		/// </summary>
		public int CompareTo(TEffectContainer other)
		{
			if (other == this) return 0;
			if (other == null) return 1;

			if (Xml == null)
			{
				if (other.Xml == null)
				{
					return 0;
				}
				return -1;
			}
			// When other.Xml is null, the ordinal compare returns a positive value, which agrees
			// with the rule that null sorts first.
			return string.Compare(Xml, other.Xml, StringComparison.Ordinal);
		}

		/// <summary>
		/// Ordinal equality matches the ordinal ordering in CompareTo, so Equals and CompareTo
		/// agree; other must not be null here.
		/// </summary>
		protected bool Equals(TEffectContainer other)
		{
			return string.Equals(Xml, other.Xml, StringComparison.Ordinal);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requiring the exact runtime type means an instance of a derived type never equals a
			// base-type instance.
			if (obj.GetType() != GetType()) return false;
			return Equals((TEffectContainer) obj);
		}

		public override int GetHashCode()
		{
			// Hashing only the Xml string keeps equal containers on equal hashes; a null Xml
			// hashes to 0.
			return Xml != null ? Xml.GetHashCode() : 0;
		}
	}
	#endregion
	#region EffectList

	/// <summary>
	/// The complete list of effects that an object has assigned to it.
	/// </summary>
	public class TEffectList: IComparable<TEffectList>, IComparable
	{
		private TBlurEffect FBlur;
		private TFillOverlayEffect FFillOverlay;
		private TGlowEffect FGlow;
		private TInnerShadowEffect FInnerShadow;
		private TOuterShadowEffect FOuterShadow;
		private TPresetShadowEffect FPresetShadow;
		private TReflectionEffect FReflection;
		private TSoftEdgesEffect FSoftEdges;

		public TEffectList()
		{
		}
		
		/// <summary>
		/// Creates a new effect list with the given effects.
		/// </summary>
		/// <param name="aBlur">The blur effect.</param>
		/// <param name="aFillOverlay">The fill overlay effect.</param>
		/// <param name="aGlow">The glow effect.</param>
		/// <param name="aInnerShadow">The inner shadow effect.</param>
		/// <param name="aOuterShadow">The outer shadow effect.</param>
		/// <param name="aPresetShadow">The preset shadow effect.</param>
		/// <param name="aReflection">The reflection effect.</param>
		/// <param name="aSoftEdges">The soft edges effect.</param>
		public TEffectList(TBlurEffect aBlur, TFillOverlayEffect aFillOverlay, TGlowEffect aGlow, TInnerShadowEffect aInnerShadow, TOuterShadowEffect aOuterShadow, TPresetShadowEffect aPresetShadow, TReflectionEffect aReflection, TSoftEdgesEffect aSoftEdges)
		{
			Blur = aBlur;
			FillOverlay = aFillOverlay;
			Glow = aGlow;
			InnerShadow = aInnerShadow;
			OuterShadow = aOuterShadow;
			PresetShadow = aPresetShadow;
			Reflection =  aReflection;
			SoftEdges = aSoftEdges;
		}

		/// <summary>
		/// The blur effect causes an object to appear out of focus.
		/// </summary>
		public TBlurEffect Blur
		{
			get { return FBlur; }
			set { FBlur = value; }
		}
		/// <summary>
		/// The fill overlay effect adds a color blend on top of a shape (overlaying its original properties).
		/// </summary>
		public TFillOverlayEffect FillOverlay
		{
			get { return FFillOverlay; }
			set { FFillOverlay = value; }
		}
		/// <summary>
		/// The glow effect causes an object to appear to be outlined in a color and blurred.
		/// </summary>
		public TGlowEffect Glow
		{
			get { return FGlow; }
			set { FGlow = value; }
		}
		/// <summary>
		/// The inner shadow effect causes an object to appear to be recessed from the background via a shadow contained within the object.
		/// </summary>
		public TInnerShadowEffect InnerShadow
		{
			get { return FInnerShadow; }
			set { FInnerShadow = value; }
		}
		/// <summary>
		/// The outer shadow effect causes an object to appear to be behind the object.
		/// </summary>
		public TOuterShadowEffect OuterShadow
		{
			get { return FOuterShadow; }
			set { FOuterShadow = value; }
		}
		/// <summary>
		/// The preset shadow effect causes an object to appear to have a shadow to a predefined specifications.
		/// </summary>
		public TPresetShadowEffect PresetShadow
		{
			get { return FPresetShadow; }
			set { FPresetShadow = value; }
		}
		/// <summary>
		/// The reflection effect causes an object to appear to be reflected on a surface.
		/// </summary>
		public TReflectionEffect Reflection
		{
			get { return FReflection; }
			set { FReflection = value; }
		}
		/// <summary>
		/// The soft edges effect causes the edges of an object to be blurred and softened.
		/// </summary>
		public TSoftEdgesEffect SoftEdges
		{
			get { return FSoftEdges; }
			set { FSoftEdges = value; }
		}

		public TEffectList Clone()
		{
			// A fresh list is filled only where this list has an effect, so unset effects stay
			// null in the copy and no effect object is shared.
			TEffectList clone = new TEffectList();
			if (Blur != null) clone.Blur = Blur.Clone();
			if (FillOverlay != null) clone.FillOverlay = FillOverlay.Clone();
			if (Glow != null) clone.Glow = Glow.Clone();
			if (InnerShadow != null) clone.InnerShadow = InnerShadow.Clone();
			if (OuterShadow != null) clone.OuterShadow = OuterShadow.Clone();
			if (PresetShadow != null) clone.PresetShadow = PresetShadow.Clone();
			if (Reflection != null) clone.Reflection = Reflection.Clone();
			if (SoftEdges != null) clone.SoftEdges = SoftEdges.Clone();
			return clone;
		}

		/// <summary>
		/// Compares this instance with an object
		/// </summary>
		/// <param name="other">An object to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(object other)
		{
			return CompareTo(other as TEffectList);
		}

		/// <summary>
		/// Compares this instance with another
		/// </summary>
		/// <param name="other">A TEffectList to compare.</param>
		/// <returns>1 if this is greater than other,  0 if it is  equal and -1 if it is less</returns>
		public int CompareTo(TEffectList other)
		{
			if (this == other) return 0;
			if (other == null) return 1;
			int result;

			// CompareObjects is used for every slot because any effect may be null; the slot order
			// sets the sort priority, starting with blur.
			result = FlxUtils.CompareObjects(Blur, other.Blur);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FillOverlay, other.FillOverlay);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(Glow, other.Glow);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(InnerShadow, other.InnerShadow);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(OuterShadow, other.OuterShadow);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(PresetShadow, other.PresetShadow);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(Reflection, other.Reflection);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(SoftEdges, other.SoftEdges);
			if (result != 0) return result;

			return 0;
		}

		protected bool Equals(TEffectList other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			// The hash covers the same eight slots that CompareTo checks, including null ones.
			return HashCoder.GetHashObj(Blur, FillOverlay, Glow, InnerShadow, OuterShadow, PresetShadow, Reflection, SoftEdges);
		}
	}

	/// <summary>
	/// Contains the properties of the effect/effect list.
	/// </summary>
	public partial class TEffectProperties: IComparable, IComparable<TEffectProperties>
	{
		private TEffectList FEffectLst;
		private TEffectContainer FEffectDag;

		public TEffectProperties()
		{
		}

		public TEffectList EffectLst
		{
			get
			{
				return FEffectLst;
			}
			set
			{
				FEffectLst = value;
				// Setting a list drops any container, so an effect-properties object holds at most
				// one of the two; the rule keeps HasEffects and IsDag consistent.
				FEffectDag = null;
			}
		}

		public TEffectContainer EffectDag
		{
			get
			{
				return FEffectDag;
			}
			set
			{
				// Setting a container drops any list; the two forms exclude each other, and
				// assigning null here leaves neither set.
				FEffectDag = value;
				FEffectLst = null;
			}
		}

		public bool HasEffects
		{
			get
			{
				return FEffectDag != null || FEffectLst != null;
			}
		}

		public bool IsDag
		{
			get
			{
				return FEffectDag != null;
			}
		}

		public TEffectProperties Clone()
		{
			TEffectProperties clone = new TEffectProperties();
			if (EffectLst != null) clone.EffectLst = EffectLst.Clone();
			// The order of these two lines is irrelevant only because a source object never holds
			// both forms; each setter clears the other field, so if both were ever set, only the
			// container would survive in the clone.
			if (EffectDag != null) clone.EffectDag = EffectDag.Clone();
			return clone;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			TEffectProperties other = obj as TEffectProperties;
			if (other == null) return false;
			// This call selects the protected Equals(TEffectProperties) overload declared
			// elsewhere in the class, not this override.
			return Equals(other);
		}

		public override int GetHashCode()
		{
			// The hash uses the raw fields; since only one of them is set, the other contributes
			// its null value.
			return HashCoder.GetHashObj(FEffectLst, FEffectDag);
		}

		public int CompareTo(object other)
		{
			return CompareTo(other as TEffectProperties);
		}

		public int CompareTo(TEffectProperties other)
		{
			if (this == other) return 0;
			if (other == null) return 1;
			int result;

			// The list is compared before the container, so two properties objects both holding
			// only containers are ordered by their XML.
			result = FlxUtils.CompareObjects(EffectLst, other.EffectLst);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(EffectDag, other.EffectDag);
			if (result != 0) return result;

			return 0;
		}
	}

	/// <summary>
	/// Collection of effect properties. Corresponds to the XLSX's CT_EffectStyle complex type.
	/// </summary>
	public partial class TEffectStyle
	{
		private TEffectProperties FProperties;
		private string FScene3D;
		private string FShape3D;

		public TEffectStyle()
		{
		}

		public string Scene3D
		{
			get
			{
				return FScene3D;
			}
			set
			{
				FScene3D = value;
			}
		}

		public string Shape3D
		{
			get
			{
				return FShape3D;
			}
			set
			{
				FShape3D = value;
			}
		}

		public TEffectProperties Properties
		{
			get
			{
				return FProperties;
			}
		}

		public TEffectStyle Clone()
		{
			TEffectStyle clone = new TEffectStyle();
			// The properties field is copied directly because Properties has no setter; a style
			// without properties stays without them in the clone instead of gaining an empty one.
			if (FProperties != null) clone.FProperties = FProperties.Clone();
			clone.Scene3D = Scene3D;
			clone.Shape3D = Shape3D;
			return clone;
		}
		
		public override bool Equals(object obj)
		{
			// A null or a different type is never equal; the typed Equals overload decides
			// otherwise.
			TEffectStyle other = obj as TEffectStyle;
			if (other == null) return false;
			return Equals(other);
		}

		public override int GetHashCode()
		{
			// The hash covers the properties and both 3D strings, so styles that differ only in
			// their 3D XML hash apart.
			return HashCoder.GetHashObj(FProperties, FScene3D, FShape3D);
		}

		/// <summary>
		/// Creates the properties on first use so callers can write effects without a null check;
		/// calling it again keeps the existing object.
		/// </summary>
		public void EnsureProperties()
		{
			if (FProperties == null)
			{
				FProperties = new TEffectProperties();
			}
		}

		/// <summary>
		/// Creating a list through the EffectLst setter also clears any container already present
		/// on the properties, so a style that held a container loses it only when no list existed.
		/// </summary>
		public void EnsureEffectLst()
		{
			EnsureProperties();
			if (FProperties.EffectLst == null)
			{
				FProperties.EffectLst = new TEffectList();
			}
		}

		/// <summary>
		/// Each step is null-checked because a style may lack properties, and properties may hold a
		/// container instead of a list.
		/// </summary>
		public bool HasOuterShadowEffect()
		{
			return Properties != null && Properties.EffectLst != null && Properties.EffectLst.OuterShadow != null;
		}

	}

	/// <summary>
	/// List of EffectStyle items.
	/// </summary>
	public class TEffectStyleList
	{
		private readonly List<TEffectStyle> FEffectCollection;

		public TEffectStyleList()
		{
			FEffectCollection = new List<TEffectStyle>();
		}

		public TEffectStyleList Clone()
		{
			TEffectStyleList clone = new TEffectStyleList();
			// Each style is cloned, so the copy shares no style objects with the source; a null
			// entry in the list would throw here.
			for (int i = 0; i < FEffectCollection.Count; i++) 
			{
				clone.FEffectCollection.Add(FEffectCollection[i].Clone());
			}

			return clone;
		}

		public int Count { get { return FEffectCollection.Count; } }

		public TEffectStyle Last
		{
			get
			{
				// Returns null for an empty list instead of throwing, so callers must check before
				// using the result.
				if (Count == 0) return null;
				return FEffectCollection[FEffectCollection.Count -1];
			}
		}

		public TEffectStyle this[TFormattingType index]
		{
			// The formatting type is used directly as a list position, so the styles must be added
			// in the order of that enumeration; an index past Count throws
			// ArgumentOutOfRangeException.
			get { return FEffectCollection[(int)index]; }
			set { FEffectCollection[(int)index] = value; }
		}

		public void Clear()
		{
			FEffectCollection.Clear();
		}

		public void Add(TEffectStyle effect)
		{
			FEffectCollection.Add(effect);
		}
	}

	#endregion

	#region Theme Elements

    /// <summary>
    /// Holds the color scheme, font scheme and format scheme of a theme.
    /// </summary>
    public class TThemeElements
    {
        TThemeColorScheme FColorScheme;
        TThemeFontScheme FFontScheme;
        TThemeFormatScheme FFormatScheme;
        

        public TThemeElements()
        {
            FColorScheme = new TThemeColorScheme();
            FFontScheme = new TThemeFontScheme();
            FFormatScheme = new TThemeFormatScheme();
        }

        public TThemeColorScheme ColorScheme { get { return FColorScheme; } }

        public TThemeFontScheme FontScheme { get { return FFontScheme; } }

        public TThemeFormatScheme FormatScheme { get { return FFormatScheme; } }

        public TThemeElements Clone()
        {
            // The constructor already builds fresh schemes, which are then replaced by clones of
            // this instance's schemes.
            TThemeElements clone = new TThemeElements();
            clone.FColorScheme = FColorScheme.Clone();
            clone.FFontScheme = FFontScheme.Clone();
            clone.FFormatScheme = FFormatScheme.Clone();
            return clone;
        }

    }
    #endregion

}
