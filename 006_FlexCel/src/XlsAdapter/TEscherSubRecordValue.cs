/*
 * Wraps one escher property value as a tagged union: a number, a BSE reference, a byte array with
 * a set-blip flag, or one of two empty kinds. The constructors fix the kind, and the As accessors
 * throw when a value is read as the wrong kind, so callers check the Is properties first. Copying,
 * equality and hashing all follow the kind tag.
 */
using FlexCel.Core;
using System;

namespace FlexCel.XlsAdapter
{
	internal class TEscherSubRecordValue
	{
		/// <summary>
		/// Selects which of the other fields carries meaning; the rest keep their default values.
		/// </summary>
		private readonly TEscherSubRecordValueType FValueType;
		private readonly int FNumber;
		private readonly byte[] FByteArray;
		private readonly TEscherBSERecord FBSE;

		public TEscherSubRecordValue(bool Blip)
		{
			if (Blip)
				FValueType = TEscherSubRecordValueType.EmptyBlip;
			else
				FValueType = TEscherSubRecordValueType.Empty;
		}

		public TEscherSubRecordValue(int a)
		{
			FValueType = TEscherSubRecordValueType.Number;
			FNumber = a;
		}

		public TEscherSubRecordValue(TEscherBSERecord a)
		{
			FValueType = TEscherSubRecordValueType.BSE;
			FBSE = a;
		}

		public TEscherSubRecordValue(bool aSetBlip, byte[] aData)
		{
			FValueType = TEscherSubRecordValueType.ComplexData;
			FByteArray = aData;
			// For complex data, FNumber is reused as the set-blip flag, stored as 1 or 0 and read
			// back by AsComplexDataSetBlip.
			if (aSetBlip) FNumber = 1; else FNumber = 0;
		}

		public TEscherSubRecordValue(TEscherSubRecordValue a)
		{
			FValueType = a.FValueType;
			FNumber = a.FNumber;
			FBSE = a.FBSE;
			if (a.FByteArray != null)
			{
				// The byte array is copied so the clone owns its data, while the BSE stays shared
				// by reference.
				FByteArray = new byte[a.FByteArray.Length];
				a.FByteArray.CopyTo(FByteArray, 0);
			}
		}

		private void CheckValueType(TEscherSubRecordValueType vt)
		{
			// The message carries the expected and the actual kind names, so reading AsNumber on a
			// BSE value reports Number against BSE.
			if (FValueType != vt)
				FlxMessages.ThrowException(FlxErr.ErrBadRecordVersion, PlatformSpecific.EnumGetName(vt), PlatformSpecific.EnumGetName(FValueType));
		}

		public static TEscherSubRecordValue EmptyBlip
		{
			get
			{
				// Returns a new instance on each call, not a shared one.
				return new TEscherSubRecordValue(true);
			}
		}

		public int AsNumber
		{
			get
			{
				CheckValueType(TEscherSubRecordValueType.Number);
				return FNumber;
			}
		}

		public TEscherBSERecord AsBSE
		{
			get
			{
				CheckValueType(TEscherSubRecordValueType.BSE);
				return FBSE;
			}
		}

		public byte[] AsComplexDataArray
		{
			get
			{
				CheckValueType(TEscherSubRecordValueType.ComplexData);
				return FByteArray;
			}
		}

		public bool AsComplexDataSetBlip
		{
			get
			{
				CheckValueType(TEscherSubRecordValueType.ComplexData);
				return FNumber > 0;
			}
		}

		public bool IsNumber
		{
			get
			{
				return FValueType == TEscherSubRecordValueType.Number;
			}
		}

		public bool IsBSE
		{
			get
			{
				return FValueType == TEscherSubRecordValueType.BSE;
			}
		}

		public bool IsComplexData
		{
			get
			{
				return FValueType == TEscherSubRecordValueType.ComplexData;
			}
		}

		public bool IsEmptyBlip
		{
			get
			{
				return FValueType == TEscherSubRecordValueType.EmptyBlip;
			}
		}

		public TEscherSubRecordValue Clone()
		{
			return new TEscherSubRecordValue(this);
		}

		/// <summary>
		/// Equality compares the value kind and its contents: the number, the BSE, or the byte array
		/// reference and set-blip flag.
		/// </summary>
		public override bool Equals(object obj)
		{
			TEscherSubRecordValue AsV = obj as TEscherSubRecordValue;
			if (AsV == null) return false;

			// Values of different kinds are never equal, so each case below only compares
			// contents.
			if (FValueType != AsV.FValueType) return false;
			switch (FValueType)
			{
				case TEscherSubRecordValueType.Empty:
					return AsV.FValueType == TEscherSubRecordValueType.Empty;

				case TEscherSubRecordValueType.Number:
					return AsV.IsNumber && FNumber == AsV.FNumber;

				case TEscherSubRecordValueType.BSE:
					return AsV.IsBSE && object.Equals(FBSE, AsV.FBSE);

				case TEscherSubRecordValueType.ComplexData:
					return AsV.IsComplexData && FNumber == AsV.FNumber && FByteArray == AsV.FByteArray;

				case TEscherSubRecordValueType.EmptyBlip:
					return AsV.IsEmptyBlip;
			}

			return false;
		}

		public override int GetHashCode()
		{
			switch (FValueType)
			{
				case TEscherSubRecordValueType.Empty:
					return 0;

				case TEscherSubRecordValueType.Number:
					return HashCoder.GetHash(FNumber);

				case TEscherSubRecordValueType.BSE: 
					// Uses the BSE's own hash, which matches the object.Equals comparison of the
					// BSE in Equals.
					return AsBSE.GetHashCode();

				case TEscherSubRecordValueType.ComplexData:
					// Hashes the array reference, consistent with the reference comparison in
					// Equals.
					return AsComplexDataArray.GetHashCode();

				case TEscherSubRecordValueType.EmptyBlip:
					return 1;

				default:
					// Fallback for any kind not listed above.
					return HashCoder.GetHash((int)FValueType);
			}
		}

	}
}
