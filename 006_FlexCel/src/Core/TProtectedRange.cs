using System;
using System.Globalization;
using FlexCel.Core;

namespace FlexCel.Core
{
	/// <summary>
	/// Holds information about a protected range of cells.
	/// </summary>
	public sealed partial class TProtectedRange
	{
		private string FPassword;
		private TXlsCellRange[] FRanges;

		private string FName;
		private string FPasswordHash;

		private string FEncryptionAlgorithm;

		private string FSecurityDescriptorXLSX;
		private byte[] FSecurityDescriptorXLS;

		/// <summary>
		/// Creates a new <see cref="TProtectedRange"/> object.
		/// </summary>
		public TProtectedRange()
		{
		}

		/// <summary>
		/// Creates a new <see cref="TProtectedRange"/> object.
		/// </summary>
		/// <param name="aName">Name of the protected range.</param>
		/// <param name="aPassword">Password that protects it.</param>
		/// <param name="aRanges">One or more ranges protected by this password.</param>
		public TProtectedRange(string aName, string aPassword, params TXlsCellRange[] aRanges)
		{
			Password = aPassword;
			FName = aName;
			Ranges = aRanges;
		}

		/// <summary>
		/// Gets or sets the password that protects the ranges.
		/// </summary>
		/// <remarks>The hash of this password can be read with <see cref="PasswordHash"/>.</remarks>
		public string Password
		{
			get {return FPassword;}
			set
			{
				FPassword = value;
				// An empty or null password stores HashNull instead of hashing, so clearing the
				// password also resets PasswordHash.
				if (string.IsNullOrEmpty(FPassword)) FPasswordHash = HashNull;
				else FPasswordHash = CalcHash(FPassword);
			}
		}

		private string CalcHash(string aPassword)
		{
			// The XOR hash is written as at least four uppercase hex digits with the invariant
			// culture, so the text does not depend on the current locale.
			return string.Format(CultureInfo.InvariantCulture, "{0:X4}", FlexCel.XlsAdapter.TXorEncryption.CalcHash(aPassword));
		}

		/// <summary>
		/// Gets or sets the hash of a password used to protect the ranges.
		/// </summary>
		/// <remarks>The hash should be in hex format and 4 letters.</remarks>
		public string PasswordHash
		{
			get {return FPasswordHash;}
			set 
			{
				FPasswordHash = value;
				// Setting a hash directly drops the plain password, because the stored password
				// could no longer be proven to match the new hash.
				FPassword = null;
			}
		}

		/// <summary>
		/// Gets or sets the algorithm used to encript the password.
		/// </summary>
		/// <remarks>This value can be null if the algorithm is unknown or is the old Xor algorithm as defined in the OpenXml.
		/// For Xlsx the string can be found at: https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.spreadsheet.protectedrange.algorithmnameattribute?view=openxml-2.8.1#:~:text=The%20legal%20string%20used%20to,2%20(.NET%204.0).
		/// For Xls at: https://msdn.microsoft.com/en-us/library/cc313054(v=office.12).aspx</remarks>
		public string EncryptionAlgorithm
		{
			get { return FEncryptionAlgorithm; }
			set { FEncryptionAlgorithm = value; }
		}

		#region Protected range
		/// <summary>
		/// Gets or sets the ranges protected by <see cref="Password"/>.
		/// </summary>
		public TXlsCellRange[] Ranges
		{
			get {return FRanges;}
			set 
			{
				// A null array throws, but an empty array is accepted and gives a range list with
				// no cells.
				if (value == null)
					FlxMessages.ThrowException(FlxErr.ErrArrayCantBeNull, "Ranges");
				FRanges = new TXlsCellRange[value.Length];
				for (int i = 0; i < FRanges.Length; i++)
				{
					if (value[i] == null)
						FlxMessages.ThrowException(FlxErr.ErrArrayCantBeNull, "Ranges[" + i.ToString(CultureInfo.CurrentCulture) + "]");
					// Each range is cloned so that later changes to the caller's array or its
					// ranges do not reach this object.
					FRanges[i] = (TXlsCellRange)value[i].Clone();
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the name of the protected range.
		/// </summary>
		public string Name
		{
			get {return FName;}
			set {FName = value;}
		}

		/// <summary>
		/// Gets or sets the security descriptor on an Xlsx file.
		/// </summary>
		public string SecurityDescriptorXLSX
		{
			get {return FSecurityDescriptorXLSX;}
			set {FSecurityDescriptorXLSX = value;}
		}

		/// <summary>
		/// Gets or sets the security descriptor of an Xls file.
		/// </summary>
		public byte[] SecurityDescriptorXLS
		{
			get {return FSecurityDescriptorXLS;}
			set 
			{
				if (value == null)
				{
					FSecurityDescriptorXLS = null;
				}
				else
				{
					FSecurityDescriptorXLS = new byte[value.Length];
					// The bytes are copied in both directions of ownership: the setter copies
					// here, and Clone reuses this setter.
					Array.Copy(value, FSecurityDescriptorXLS, value.Length);
				}
			}
		}

		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		public TProtectedRange Clone()
		{
			var ret = (TProtectedRange)MemberwiseClone();
			// MemberwiseClone shares the array references, so the setters are called again to give
			// the copy its own arrays.
			if (Ranges != null) ret.Ranges = Ranges;
			if (SecurityDescriptorXLS != null) ret.SecurityDescriptorXLS = SecurityDescriptorXLS;
			return ret;
		}

		private bool SameRanges(TXlsCellRange[] a1, TXlsCellRange[] a2)
		{
			// A null array and an empty array count as the same set of ranges.
			if (a1 == null)
				return (a2 == null || a2.Length == 0) ? true : false;

			if (a2 == null)
				return a1.Length == 0 ? true: false;

			if (a1.Length != a2.Length) return false;
			for (int i = 0; i < a1.Length; i++)
				if (!Equals(a1[i], a2[i])) return false;
			return true;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(FPassword, GetRangeHash(), FName, FPasswordHash, FEncryptionAlgorithm, FSecurityDescriptorXLSX, FSecurityDescriptorXLS);
		}

		private int GetRangeHash()
		{
			// Empty or null ranges share one fixed hash, matching SameRanges, where null and empty
			// compare equal.
			if (FRanges == null || FRanges.Length == 0) return 36;
			int[] hashes = new int[FRanges.Length];
			for (int i = 0; i < FRanges.Length; i++)
			{
				hashes[i] = FRanges[i].GetHashCode();
			}
			return HashCoder.GetHash(hashes);
		}
	}

	/// <summary>
	/// Represents a list of ranges, that can be protected with passwords.
	/// </summary>
	internal sealed partial class TProtectedRangeList
	{
		private readonly System.Collections.Generic.Dictionary<string, TProtectedRange> FDict;
		private readonly System.Collections.Generic.List<TProtectedRange> FList;

		/// <summary>
		/// Creates a new empty <see cref="TProtectedRangeList"/> object.
		/// </summary>
		public TProtectedRangeList()
		{
			// Names are keyed ignoring case, so "Area" and "AREA" cannot both be added.
			FDict = new System.Collections.Generic.Dictionary<string, TProtectedRange>(StringComparer.OrdinalIgnoreCase);
			FList = new System.Collections.Generic.List<TProtectedRange>();
		}

		/// <summary>
		/// Removes all protected ranges.
		/// </summary>
		public void Clear()
		{
			FList.Clear();
			FDict.Clear();
		}

		/// <summary>
		/// Removes a range at a specified index
		/// </summary>
		/// <param name="index">Index of protected range to remove.</param>
		public void Delete(int index)
		{
			// Only the name is used to find the dictionary entry, so the dictionary and the list
			// stay in step only while names are unique.
			bool removed = FDict.Remove(FList[index].Name);
			FList.RemoveAt(index);
		}

		/// <summary>
		/// Adds a new protected range.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown when range has binary security descriptor</exception>
		/// <exception cref="ArgumentException"> Thrown when a range with the same name already exists.</exception>
		public void Add(TProtectedRange range)
		{
			// Passing int.MaxValue as the index means no existing entry is being replaced.
			TProtectedRange ac = Validate(range, int.MaxValue);
			FList.Add(ac);
			// Dictionary.Add throws on a duplicate name after the list has already grown, so the
			// two collections can then differ in count.
			FDict.Add(ac.Name, ac);
		}

		/// <summary>
		/// Returns the number of ranges listed in in list.
		/// </summary>
		public int Count => FList.Count;

		/// <summary>
		/// Provides access to ProtectedRanges by index.
		/// </summary>
		public TProtectedRange this[int index]
		{
			// A clone is returned, so editing the result does not change the stored entry or its
			// dictionary key.
			get { return FList[index].Clone(); }
			set
			{
				TProtectedRange ac = Validate(value, index);
				// The old name is removed before the new one is added, so replacing an entry with
				// one of the same name does not clash with itself.
				bool removed = FDict.Remove(FList[index].Name);
				FList[index] = ac;
				FDict.Add(ac.Name, ac);
			}
		}

		internal TProtectedRangeList Clone()
		{
			var ret = new TProtectedRangeList();
			foreach (var item in FList)
			{
				// Add validates and stores each item again, which also rebuilds the name
				// dictionary for the copy.
				ret.Add(item);
			}
			return ret;
		}
	}
}
